/*
 * Fixed texts for the driver-selection screen: a header, the question, a card-required message, a
 * continue button and left and right picture buttons, all set once from Translations and
 * LocalResources.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class SelectDriverBinding
    {
        public string Header { get; set; }

        public CustomButtonBinding Button { get; set; }

        public string Question { get; set; }

        public string CardLoginMessage { get; set; }

        public CustomButtonOnlyPictureBinding LeftButton { get; set; }

        public CustomButtonOnlyPictureBinding RightButton { get; set; }

        public SelectDriverBinding()
        {
            Header = Translations.driver;
            Button = new CustomButtonBinding(Translations.continue_string, 80);
            Question = Translations.select_driver;
            // The side buttons carry only an image, the left and right line resources.
            LeftButton = new CustomButtonOnlyPictureBinding(LocalResources.left_line);
            RightButton = new CustomButtonOnlyPictureBinding(LocalResources.right_line);
            CardLoginMessage = Translations.requiere_tarjeta;
        }
    }
}
