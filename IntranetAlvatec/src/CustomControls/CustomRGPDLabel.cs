/*
 * A Label subtype with no added members, so it behaves exactly as a Label.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomRGPDLabel:Label
    {
    }
}
