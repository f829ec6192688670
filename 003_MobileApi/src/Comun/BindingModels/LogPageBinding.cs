using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class LogPageBinding
    {
        public CustomButtonBinding Button { get; set; }

        public LogPageBinding()
        {
            Button = new CustomButtonBinding(Translations.borrar);
        }
    }
}
