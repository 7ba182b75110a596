/*
 * Contract for location tracking: handling update events, starting updates for an on-demand item
 * and its shift, refreshing the position and enabling a timer.
 */
using IntranetAlvatec.ViewModels.Cuadrante;
using System.Threading.Tasks;

namespace IntranetAlvatec.Classes
{
    public interface ICrossLocation
    {
        void PrintLocation(object sender, CrossLocationUpdatedEventArgs e);
        void StartLocationUpdates(CuadranteOnDemandDetailViewModel.OnDemandItem onDemandItem, Models.Api.TurnoOnDemand turno);
        Task<bool> UpdateLocation();
        void EnableTimer();
    }
}
