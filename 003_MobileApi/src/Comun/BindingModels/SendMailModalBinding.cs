/*
 * Holds the translated header, email placeholder and send button for the modal that requests
 * sending a file by email.
 */
namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Traducciones;

    public class SendMailModalBinding
    {
        public string Header { get; set; }
        public string PlaceHolder { get; set; }
        public CustomButtonBinding Button { get; set; }

        public SendMailModalBinding()
        {
            this.Header = Translations.requesting_send_via_email;
            this.PlaceHolder = Translations.email;
            // The send button is built with the send-via-email caption and the number 60.
            this.Button = new CustomButtonBinding(Translations.btn_send_via_email, 60);
        }
    }
}
