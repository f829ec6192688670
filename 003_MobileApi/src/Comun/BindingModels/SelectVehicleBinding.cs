/*
 * Fixed texts for the vehicle-selection screen: a header, the question, a continue button and left
 * and right line-image buttons, set once in the constructor from Translations and LocalResources.
 */
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class SelectVehicleBinding
    {
        public string Header { get; set; }

        public CustomButtonBinding Button { get; set; }

        public string Question { get; set; }

        public CustomButtonOnlyPictureBinding LeftButton { get; set; }

        public CustomButtonOnlyPictureBinding RightButton { get; set; }

        public SelectVehicleBinding()
        {
            Header = Translations.vehicle;
            Button = new CustomButtonBinding(Translations.continue_string, 80);
            Question = Translations.select_vehicle;
            LeftButton = new CustomButtonOnlyPictureBinding(LocalResources.left_line);
            RightButton = new CustomButtonOnlyPictureBinding(LocalResources.right_line);
        }
    }
}
