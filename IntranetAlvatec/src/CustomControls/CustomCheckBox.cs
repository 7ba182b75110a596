/*
 * A CheckBox with an added plain Name string, which is not bindable and raises no change
 * notification.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomCheckBox : CheckBox
    {
        public string Name { get; set; }
    }
}
