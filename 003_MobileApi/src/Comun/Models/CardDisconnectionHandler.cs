/*
 * Carries a card object and a disconnection delegate together, both typed as object, so each
 * consumer must cast them to their real types.
 */
namespace MobileApi.Comun.Models
{
    public class CardDisconnectionHandler
    {
        public object ConnectedCard { set; get; }
        public object CardDisconecctionDelegate { set; get; }

        public CardDisconnectionHandler(object connectedCard, object cardDisconecctionDelegate)
        {
            ConnectedCard = connectedCard;
            CardDisconecctionDelegate = cardDisconecctionDelegate;
        }
    }
}
