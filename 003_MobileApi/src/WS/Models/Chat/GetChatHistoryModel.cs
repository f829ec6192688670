/*
 * Requests one page of chat history, where Skip and Take pick the slice. It also passes NumCli,
 * the driver and vehicle ids and a picture loading flag.
 */
using System;
namespace MobileApi.WS.Models.Chat
{
    public class GetChatHistoryModel : BaseRequestModel
    {
        public int NumCli { get; set; }
        public int DriverID { get; set; }
        public int VehicleID { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public Boolean LoadPicuresWithoutThumbail { get; set; }
        public GetChatHistoryModel()
        {
        }
    }

}
