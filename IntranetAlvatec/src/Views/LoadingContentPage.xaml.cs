/*
 * Displays a caller-supplied wait message, binding the page to itself so its XAML can read
 * WaitMessage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingContentPage : ContentPage
    {
        public string WaitMessage { get; set; }
        public LoadingContentPage(string waitMsg)
        {
            this.WaitMessage = waitMsg;
            InitializeComponent();
            // WaitMessage raises no change notification, so values assigned after this binding
            // will not refresh the page.
            BindingContext = this;
        }
    }
}
