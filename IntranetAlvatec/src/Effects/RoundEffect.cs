using Xamarin.Forms;

namespace IntranetAlvatec.Effects
{
    /// <summary>
    /// Rounds the corners of the element; the platform effect is "Alvatec.RoundEffect".
    /// </summary>
    public class RoundEffect : RoutingEffect
    {
        public RoundEffect() : base("Alvatec.RoundEffect")
        {
        }
    }
}
