/*
 * Fixed texts for the trailer-selection screen: a header, the question, a continue button, yes and
 * no buttons with the confirmation heading SelectTrailerHeader, and left and right line-image
 * buttons, all set once in the constructor from Translations and LocalResources.
 */
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class SelectTrailerBinding
    {
        public string Header { get; set; }

        public CustomButtonBinding Button { get; set; }

        public string Question { get; set; }

        public CustomButtonBinding YesButton { get; set; }

        public CustomButtonBinding NoButton { get; set; }

        public string SelectTrailerHeader { get; set; }

        public CustomButtonOnlyPictureBinding LeftButton { get; set; }

        public CustomButtonOnlyPictureBinding RightButton { get; set; }

        public SelectTrailerBinding()
        {
            Header = Translations.trailer;
            Button = new CustomButtonBinding(Translations.continue_string, 80);
            // Yes, No and Continue all pass the same 80 as the continue buttons on the driver and
            // vehicle screens.
            YesButton = new CustomButtonBinding(Translations.yes, 80);
            NoButton = new CustomButtonBinding(Translations.no, 80);
            SelectTrailerHeader = Translations.trailer_selection_confirmation;
            Question = Translations.select_trailer;
            LeftButton = new CustomButtonOnlyPictureBinding(LocalResources.left_line);
            RightButton = new CustomButtonOnlyPictureBinding(LocalResources.right_line);
        }
    }
}
