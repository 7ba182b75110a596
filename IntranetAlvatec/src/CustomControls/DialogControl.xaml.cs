/*
 * A modal popup that shows an optional icon, title, message and action link with one or two
 * buttons, and reports the user's answer through a task. The caller sets the public properties
 * before the page appears. OnAppearing copies them into the controls and hides any element whose
 * text is blank. It also wires the button and close taps to complete the shared result source,
 * creating that source the first time. GetResult then hands out its task, which yields a
 * DialogService.Response value.
 */
using FFImageLoading.Svg.Forms;
using IntranetAlvatec.Services;
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogControl : PopupPage
    {
        /// <summary>
        /// Made at the end of the first OnAppearing; the handlers read it when tapped, not when they
        /// are attached.
        /// </summary>
        TaskCompletionSource<object> _resultSource;
        public string PopupTitle { get; set; }
        public string Message { get; set; }
        public string DialogActionText { get; set; }
        public System.Action DialogAction { get; set; }
        public string Icon { get; set; }
        public string AcceptButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public bool CanClose { get; set; } = true;


        public DialogControl()
        {
            InitializeComponent();
            // With background taps and the back button both ignored, the dialog can be answered
            // only through its buttons or close icon.
            CloseWhenBackgroundIsClicked = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so it neither closes the popup nor
            // completes the result.
            return true; 
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!string.IsNullOrWhiteSpace(Icon))
                imgIcon.Source = Icon;
            else imgIcon.IsVisible = false;
            if (!string.IsNullOrWhiteSpace(PopupTitle))
                lblTitle.Text = PopupTitle;
            else lblTitle.IsVisible = false;
            if (!string.IsNullOrWhiteSpace(Message))
                lblMessage.Text = Message;
            else lblMessage.IsVisible = false;

            btnAceptar.Text = AcceptButtonText;
            if (!string.IsNullOrWhiteSpace(CancelButtonText))
                btnCancelar.Text = CancelButtonText;
            else
            {
                btnCancelar.IsVisible = false;
                btnAceptar.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btnAceptar.WidthRequest = 160;
            }

            // TrySetResult keeps only the first answer. A later tap on another button, or a
            // handler attached by a later appearance, leaves the result unchanged.
            btnAceptar.Clicked += (object sender, System.EventArgs args) =>
            {
                _resultSource.TrySetResult(DialogService.Response.Confirm);
            };

            btnCancelar.Clicked += (object sender, System.EventArgs args) =>
            {
                _resultSource.TrySetResult(DialogService.Response.Cancel);
            };
            // When CanClose is false, the close icon is hidden and only the buttons can complete
            // the result.
            if (CanClose)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += (object sender, System.EventArgs args) =>
                {
                    _resultSource.TrySetResult(DialogService.Response.Close);
                };
                closeIcon.GestureRecognizers.Add(tap);
            }
            else closeIcon.IsVisible = false;

            if (string.IsNullOrEmpty(DialogActionText))
            {
                lblAction.IsVisible = false;
            }
            else
            {
                lblAction.Text = DialogActionText;
                var tapgesture = new TapGestureRecognizer();
                // Runs the caller's action without completing the result task, so any awaiting
                // caller keeps waiting.
                tapgesture.Tapped += (object sender, System.EventArgs e) =>
                {
                    DialogAction?.Invoke();
                };
                // Clearing first keeps a single tap recognizer on the label across repeated
                // appearances, so each tap runs DialogAction once.
                lblAction.GestureRecognizers.Clear();
                lblAction.GestureRecognizers.Add(tapgesture);
            }
            // GetResult must only be called after this has run. A later appearance keeps the same
            // result, so a caller already waiting on it still gets the answer.
            if (_resultSource == null)
                _resultSource = new TaskCompletionSource<object>();
            }

        /// <summary>
        /// Completing this task does not dismiss the page, because nothing in this class removes
        /// it.
        /// </summary>
        public Task<object> GetResult()
        {
            return _resultSource.Task;
        }
    }
}
