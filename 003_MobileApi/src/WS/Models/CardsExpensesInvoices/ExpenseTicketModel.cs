/*
 * Pairs the file information from the base model with an integer expense ID.
 */
using MobileApi.WS.Models.Bases;

namespace MobileApi.WS.Models.CardsExpensesInvoices
{
    public class ExpenseTicketModel : BaseFileInfoModel
    {
        public int ExpenseID { get; set; }
    }
}
