/*
 * An Entry subtype with no added members, so it behaves exactly as its base Entry.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomEntry:Entry
    {
    }
}
