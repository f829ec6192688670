using Newtonsoft.Json;
using Plugin.BluetoothClassic.Abstractions;
using ValvoLor.Helpers;
using ValvoLor.Pages.Drivers;
using ValvoLor.Pages.Fleets;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CargoDetailsPage : NorleliaView
    {
    }
}
