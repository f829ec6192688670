/*
 * Code-behind that loads the compiled XAML header layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPageHeader : Grid
    {
        public CustomPageHeader()
        {
            // Bindings here resolve against the BindingContext inherited from the hosting page.
            InitializeComponent();
        }
    }
}
