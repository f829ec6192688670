/*
 * Holds the rename-device texts: a translated alias label and a Save button with translated
 * caption and save icon, both set once in the constructor.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class EditNameBinding
    {
        public string Alias { get; set; }

        public CustomButtonWithPictureBinding Save { get; set; }

        public EditNameBinding()
        {
            Alias = Translations.device_alias;
            Save = new CustomButtonWithPictureBinding(Translations.save, LocalResources.save);
        }
    }
}
