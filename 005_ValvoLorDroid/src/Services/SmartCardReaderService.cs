/*
 * Registers an Android `ICardReader` with the Xamarin.Forms DependencyService and forwards each
 * call to the `SmartCardReaderOptimiced` singleton. The singleton is fetched on every call, so one
 * cleared by `DisconectCard` is rebuilt on the next use.
 */
using System.Threading.Tasks;
using ValvoLor.Readers.Card;

[assembly: Xamarin.Forms.Dependency(typeof(ValvoLor.Droid.Services.SmartCardReaderService))]
namespace ValvoLor.Droid.Services
{
    public class SmartCardReaderService : ICardReader
    {
        public Task<bool> IsReaderConnected()
        {
            return SmartCardReaderOptimiced.GetInstance().IsReaderConnected();
        }
        public Task<bool> IsCardConnected()
        {
            return SmartCardReaderOptimiced.GetInstance().IsCardConnected();
        }
        public Task<SmartCardReadingResponse> ReadCard()
        {
            return SmartCardReaderOptimiced.GetInstance().ReadCard();
        }
        /// <summary>
        /// The wrapped method is async void, so this task completes once that method reaches its
        /// first await, not when the disconnect has finished.
        /// </summary>
        public Task DisconectCard()
        {
            return Task.Run(() => { SmartCardReaderOptimiced.GetInstance().DisconectCard(); });
        }
        public Task<CardLoginModel> GetCardLoginInfo()
        {
            return SmartCardReaderOptimiced.GetInstance().GetCardLoginInfo();
        }
        /// <summary>
        /// For the same reason, completion of this task does not mean a card connection has been
        /// stored yet.
        /// </summary>
        public Task StartService()
        {
            return Task.Run(() => { SmartCardReaderOptimiced.GetInstance().StartService(); });
        }
        public Task<bool> StartDisconnectedCardHandler()
        {
            return SmartCardReaderOptimiced.GetInstance().StartDisconnectedCardHandler();
        }
    }
}
