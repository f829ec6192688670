namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Traducciones;

    public class DownloadRagePopUpBinding
    {
        public string Title { get; set; }
        public CustomButtonBinding Button { get; set; }

        public DownloadRagePopUpBinding()
        {
            this.Title = Translations.download_days_amount_since_now;
            this.Button = new CustomButtonBinding(Translations.continue_string);
        }
    }
}
