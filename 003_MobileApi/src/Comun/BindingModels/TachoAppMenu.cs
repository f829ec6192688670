/*
 * Menu with two buttons, one to view an existing report and one to request a new one, each with a
 * translated caption and an icon, created once in the constructor.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class TachoAppMenu : MenuBaseBinding
    {
        public CustomButtonWithPictureBinding ShowS3Report { get; set; }

        public CustomButtonWithPictureBinding CreateReport { get; set; }

        public TachoAppMenu()
        {
            ShowS3Report = new CustomButtonWithPictureBinding(Translations.ver_informe_s3, LocalResources.documents);
            CreateReport = new CustomButtonWithPictureBinding(Translations.obtener_informe, LocalResources.add_doc);
        }
    }
}
