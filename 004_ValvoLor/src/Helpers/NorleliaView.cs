/*
 * A Grid with empty virtual appearing and disappearing hooks for derived views to override.
 */
using Xamarin.Forms;

namespace ValvoLor.Helpers
{
    public class NorleliaView : Grid
    {
        public NorleliaView()
        {

        }

        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisappearing()
        {
        }
    }
}
