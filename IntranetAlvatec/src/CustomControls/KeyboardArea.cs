/*
 * A BoxView subtype whose empty constructor adds nothing to the base BoxView.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class KeyboardArea:BoxView
    {
        public KeyboardArea()
        {
        }
    }
}
