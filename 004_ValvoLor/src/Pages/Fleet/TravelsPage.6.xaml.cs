using ValvoLor.Helpers;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet;

[XamlCompilation(XamlCompilationOptions.Compile)]
public class TravelsPage : NorleliaView
{
}
