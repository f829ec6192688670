namespace MobileApi.Comun.BindingModels
{
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class LogOutOrSelectDriverPageBinding : MenuBaseBinding
    {
        public CustomHeaderBinding Header { get; set; }
        public CustomButtonWithPictureBinding LogOut { get; set; }
        public CustomButtonWithPictureBinding ChangeUser { get; set; }
        public CustomButtonWithPictureBinding ChangeDriver { get; set; }

        public LogOutOrSelectDriverPageBinding()
        {
            this.Header = new CustomHeaderBinding(Translations.cambiar_conductor_usuario, LocalResources.change_driver);
            this.LogOut = new CustomButtonWithPictureBinding(Translations.logout, LocalResources.cerrar_sesion);
            this.ChangeUser = new CustomButtonWithPictureBinding(Translations.change_user, LocalResources.logout_driver);
            this.ChangeDriver = new CustomButtonWithPictureBinding(Translations.cambiar_conductor_usuario, LocalResources.change_driver);
        }
    }
}
