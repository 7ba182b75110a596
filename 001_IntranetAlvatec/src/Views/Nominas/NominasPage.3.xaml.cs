using IntranetAlvatec.Services;
using IntranetAlvatec.Views.Popups;
using IntranetAlvatec.ViewModels.Nominas;
using IntranetAlvatec.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using IntranetAlvatec.Models;

namespace IntranetAlvatec.Views.Nominas
{
    public partial class NominasPage : ContentPage
    {
    }
}
