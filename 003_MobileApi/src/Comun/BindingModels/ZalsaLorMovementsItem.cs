using MobileApi.Traducciones;
using MobileApi.WS.Models.CardsExpensesInvoices;

namespace MobileApi.Comun.BindingModels
{
    public class ZalsaLorMovementsItem
    {
        public int MovementId { get; set; }
        public string Date { get; set; }
        public string Amount { get; set; }
        public string ConceptHeader { get; set; }
        public string Concept { get; set; }
        public string LocationHeader { get; set; }
        public string Location { get; set; }
        public string ComerceHeader { get; set; }
        public string Comerce { get; set; }

        public ZalsaLorMovementsItem(AvaliableExpenseModel expense)
        {
            MovementId = expense.ID;
            Date = expense.Time.ToString("dd/MM/yyyy HH:mm");
            Amount = expense.Amount;
            ConceptHeader = Translations.Concept;
            Concept = expense.Type;
            LocationHeader = Translations.Location;
            Location = string.IsNullOrEmpty(expense.Country) ? expense.City : $"{expense.City} ({expense.Country})";
            ComerceHeader = Translations.commerce;
            Comerce = expense.Commerce;
        }
    }
}
