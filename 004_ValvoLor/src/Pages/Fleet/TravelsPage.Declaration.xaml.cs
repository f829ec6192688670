using ValvoLor.Helpers;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TravelsPage : NorleliaView
{
}
