/*
 * A Frame subtype with no added members, so it behaves exactly as a Frame.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomShadowFrame:Frame
    {
    }
}
