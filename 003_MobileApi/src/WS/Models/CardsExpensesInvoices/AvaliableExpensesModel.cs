/*
 * Holds a card's balance and its available expenses as a service result, with one constructor for
 * success and two for reporting errors.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.CardsExpensesInvoices
{
    public class AvaliableExpensesModel : BaseResultModel
    {
        public string CardSaldo { get; set; }
        public List<AvaliableExpenseModel> AvaliableExpenses { get; set; }

        public AvaliableExpensesModel() : base()
        {
            // Only this constructor sets Success here; the error constructors leave it to the base
            // class.
            Success = true;
        }

        public AvaliableExpensesModel(string errorMessage) : base(errorMessage)
        {

        }

        public AvaliableExpensesModel(string errorMessage, Exception ex) : base(errorMessage, ex)
        {

        }
    }
}
