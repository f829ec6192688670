/*
 * Plain data record for one expense entry, holding an integer ID, a timestamp, location and
 * merchant text, and amount and type.
 */
using System;

namespace MobileApi.WS.Models.CardsExpensesInvoices
{
    public class AvaliableExpenseModel
    {
        public int ID { get; set; }
        public DateTime Time { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string Commerce { get; set; }
        /// <summary>
        /// Amount is a string, so nothing here checks or parses it as a number.
        /// </summary>
        public string Amount { get; set; }
        public string Type { get; set; }
    }
}
