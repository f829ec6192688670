using Xamarin.Forms;

namespace ValvoLor.Helpers.Views.PhotoCropping
{
    /// <summary>
    /// Efecto que hace llegar al elemento los toques de su vista nativa (TouchAction, en unidades de
    /// Xamarin.Forms desde su esquina superior izquierda); cada plataforma lo exporta como "ValvoLor.TouchEffect".
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("ValvoLor.TouchEffect")
        {
        }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
