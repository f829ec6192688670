/*
 * Holds driver data for the device, including card, password and verification flags. The
 * constructor marks a new instance as an unknown driver.
 */
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration.DriverModels;
using System;

namespace MobileApi.WS.Models.DeviceConfiguration
{
    public class DriverModel
    {
        public Int32 ID { get; set; }
        public String Name { get; set; }
        public String Identifier { get; set; }
        public string IdentifierFormatted { get; set; }
        public Boolean IsUnknown { get; set; }
        public DriverCardModel Card { get; set; }
        public Boolean HasPassword { get; set; }
        public Boolean HasCardVerification { get; set; }

        public String Password { get; set; }

        public DriverModel()
        {
            // A new driver has ID -1 and IsUnknown true. IsUnknown is stored, not derived, so
            // setting ID alone leaves it true. Name and the identifiers stay null, while Password
            // starts empty.
            this.ID = -1;
            this.IsUnknown = true;
            this.Card = new DriverCardModel();
            this.HasCardVerification = false;
            this.HasPassword = false;
            this.Password = String.Empty;
        }
    }
}
