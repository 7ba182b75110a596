/*
 * Derives from Button without adding members, so it behaves exactly as a Button.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomButton:Button
    {
    }
}
