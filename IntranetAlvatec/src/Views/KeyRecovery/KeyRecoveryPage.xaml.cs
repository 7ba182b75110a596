/*
 * Code-behind for a key recovery form that binds to the KeyRecoveryViewModel from App.Locator and
 * passes the country picker, birth date and document-type choices on to it. While the page is
 * shown, edits to the employee number, social security code and document number entries turn the
 * view model's NextEnabled flag on or off. Those text handlers are attached in OnAppearing and
 * detached in OnDisappearing, so each appearance leaves one subscription per entry.
 */
using System;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.KeyRecovery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KeyRecoveryPage : ContentPage
    {
        public KeyRecoveryPage()
        {
            InitializeComponent();

            BindingContext = App.Locator.KeyRecoveryViewModel;
        }

        /// <summary>
        /// The parameter is not used; this overload only runs the parameterless constructor.
        /// </summary>
        public KeyRecoveryPage(object parameter) : this()
        {
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = sender as Picker;
            // A null selection passes this cast and is filtered out below.
            var value = (Country)picker.SelectedItem;
            if (BindingContext != null && value != null) {
                (BindingContext as KeyRecoveryViewModel).UpdateView(value);
            }

        }

        protected override void OnAppearing()
        {
            KeyRecoveryViewModel viewModel = this.BindingContext as KeyRecoveryViewModel;
            viewModel?.OnAppearing(this);
            // Detached again in OnDisappearing; without that, each new appearance would add
            // another handler and the check would run repeatedly.
            employeeNumber.TextChanged += KeyRecoveryLabel_TextChanged;
            socialSecurityCode.TextChanged += KeyRecoveryLabel_TextChanged;
            docNumber.TextChanged += KeyRecoveryLabel_TextChanged;

            // Each appearance resets the picker to today's date minus 18 years, which replaces any
            // date picked earlier.
            datePicker.Date = DateTime.Now.AddYears(-18);
        }

        protected override void OnDisappearing()
        {
            KeyRecoveryViewModel viewModel = this.BindingContext as KeyRecoveryViewModel;
            viewModel?.OnDisappearing();

            employeeNumber.TextChanged -= KeyRecoveryLabel_TextChanged;
            socialSecurityCode.TextChanged -= KeyRecoveryLabel_TextChanged;
            docNumber.TextChanged -= KeyRecoveryLabel_TextChanged;
        }

        private void KeyRecoveryLabel_TextChanged(object sender, TextChangedEventArgs e)
        {
            KeyRecoveryViewModel viewModel = this.BindingContext as KeyRecoveryViewModel;
            // Next is enabled only when all three entries are non-empty; text made only of spaces
            // still counts as filled.
            if (!string.IsNullOrEmpty(employeeNumber.Text) && !string.IsNullOrEmpty(socialSecurityCode.Text) && !string.IsNullOrEmpty(docNumber.Text))
            {
                viewModel.NextEnabled = true;
                return;
            }
            viewModel.NextEnabled = false;
        }

        private void datePicker_DateSelected(object sender, DateChangedEventArgs e)
        {

            KeyRecoveryViewModel viewModel = this.BindingContext as KeyRecoveryViewModel;
            var datepicker = sender as DatePicker;
            DateTime date = datepicker.Date;
            viewModel.BirthDate = date;
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first selected item is used; it is written back to the CollectionView and
            // stored on the view model.
            DocumentTypeItem docTypeItem = e.CurrentSelection[0] as DocumentTypeItem;

            var viewModel = this.BindingContext as KeyRecoveryViewModel;
            var collectionView = sender as CollectionView;

            collectionView.SelectedItem = docTypeItem;
            viewModel.SelectedTipoDocumento = docTypeItem;
        }
    }
}
