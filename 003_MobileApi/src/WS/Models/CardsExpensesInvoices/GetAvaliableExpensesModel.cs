/*
 * Request model that adds a card ID and Numcli to the base request fields.
 */
namespace MobileApi.WS.Models.CardsExpensesInvoices
{
    public class GetAvaliableExpensesModel : BaseRequestModel
    {
        public int CardID { get; set; }
        public int Numcli { get; set; }
    }
}
