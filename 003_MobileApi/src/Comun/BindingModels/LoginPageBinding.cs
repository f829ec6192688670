/*
 * Gives the login page its field labels, two continue buttons and layout spacing, all fixed in the
 * constructor from Translations strings and the device kind passed in.
 */
using MobileApi.Comun.Models;
using Xamarin.Forms;
using static MobileApi.Traducciones.Translations;

namespace MobileApi.Comun.BindingModels
{
    public class LoginPageBinding
    {
        public string Client { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public CustomButtonBinding Button { get; set; }

        public CustomButtonBinding ButtonHorizontal { get; set; }

        public Thickness HorizontalLayoutOptions { get; set; }

        public int GridRowSpacing { get; set; }

        public LoginPageBinding(FullDeviceType deviceType)
        {
            Client = CIF;
            User = user;
            Password = password;
            // The two buttons share the same caption and differ only in the number passed, 80
            // against 60.
            Button = new CustomButtonBinding(continue_string, 80);
            ButtonHorizontal = new CustomButtonBinding(continue_string, 60);

            // Only an Android tablet gets a top margin of 30 and row spacing 10; an Android phone,
            // or a tablet of any other DeviceType, gets top 10 and spacing 0.
            HorizontalLayoutOptions = deviceType.IsTablet && deviceType.DeviceType == Enums.DeviceType.Android 
                ? new Thickness(30, 30, 30, 0) 
                : new Thickness(30, 10, 30, 0);

            GridRowSpacing = deviceType.IsTablet && deviceType.DeviceType == Enums.DeviceType.Android ? 10 : 0;
        }
    }
}
