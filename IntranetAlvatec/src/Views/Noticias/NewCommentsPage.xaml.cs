/*
 * Shows the comments of a news item and sends new ones. The path given to the constructor is
 * passed to the view model each time the page appears, and the view model is told when the page
 * goes away. The send handler passes on the trimmed entry text and then clears the box.
 */
using System;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Noticias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewCommentsPage : ContentPage
    {
        public NewCommentsViewModel ViewModel { get; set; }
        private object Parameter { get; set; }

        /// <summary>
        /// The path of the news item is the reference its comments are read and posted under.
        /// </summary>
        public NewCommentsPage(string path)
        {
            ViewModel = ViewModelLocator.Resolve<NewCommentsViewModel>();
            InitializeComponent();
            Parameter = path;
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(Parameter);
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }

        private void Enviar_Clicked(object sender, EventArgs e)
        {
            // Blank or whitespace-only text is not sent and stays in the box.
            if (string.IsNullOrWhiteSpace(comentario.Text))
            {
                return;
            }
            ViewModel.EnviarComentario(comentario.Text.Trim());
            comentario.Text = string.Empty;
        }
    }
}
