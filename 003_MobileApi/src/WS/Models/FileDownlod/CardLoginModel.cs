/*
 * The request pairs a driver id, defaulting to -1, with raw card bytes; the result adds HasToRead,
 * which defaults to false on a successful result.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class CardLoginRequestModel : BaseRequestModel
    {
        public int IdDriver { get; set; }
        public byte[] DriverCardData { get; set; }

        public CardLoginRequestModel()
        {
            IdDriver = -1;
            DriverCardData = null; 
        }
    }

    public class CardLoginResultModel : BaseResultModel
    {
        public bool HasToRead { get; set; }

        public CardLoginResultModel()
        {
            HasToRead = false;
        }
    }
}
