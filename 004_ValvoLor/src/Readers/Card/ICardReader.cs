/*
 * Asynchronous card reader contract: it checks reader and card presence, reads the card into a
 * SmartCardReadingResponse, gives login info and handles card disconnection.
 */
using System.Threading.Tasks;

namespace ValvoLor.Readers.Card
{
    public interface ICardReader
    {
        Task<bool> IsReaderConnected();
        Task<bool> IsCardConnected();
        Task<SmartCardReadingResponse> ReadCard();
        Task DisconectCard();
        Task StartService();
        Task<CardLoginModel> GetCardLoginInfo();
        Task<bool> StartDisconnectedCardHandler();

    }
}
