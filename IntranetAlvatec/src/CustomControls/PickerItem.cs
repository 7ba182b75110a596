/*
 * Data holder that pairs an integer month with a text description; both are set after the empty
 * constructor runs.
 */
using Xamarin.Forms;
namespace IntranetAlvatec.CustomControls
{
    public class PickerItem
    {
        public PickerItem()
        {
        }

        public int Month
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }
    }
}
