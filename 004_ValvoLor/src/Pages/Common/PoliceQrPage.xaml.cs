/*
 * Empty NorleliaView page whose constructor only loads a XAML layout containing a blank grid.
 */
using MobileApi.Comun.BindingModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PoliceQrPage : Helpers.NorleliaView
    {
        public PoliceQrPage()
        {
            InitializeComponent();
        }
    }
}
