/*
 * A View subtype with no added members or behavior beyond its base View.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class HoloView:View
    {
        public HoloView()
        {
        }
    }
}
