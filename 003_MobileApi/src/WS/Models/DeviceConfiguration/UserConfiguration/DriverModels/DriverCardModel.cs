/*
 * Holds a driver card's id and number, starting as CardID -1 and an empty number rather than null.
 */
using System;
namespace MobileApi.WS.Models.DeviceConfiguration.UserConfiguration.DriverModels
{
    public class DriverCardModel
    {
        public Int32 CardID { get; set; }
        public String CardNumber { get; set; }
        public DriverCardModel()
        {
            this.CardID = -1;
            this.CardNumber = String.Empty;
        }
    }
}
