/*
 * One row of the two-column table that a popup (PopUpView) can show: a title and its value.
 */
namespace MobileApi.Comun.BindingModels
{
    public class TableItemRepeater
    {
        public string Title { get; set; }

        public string Value { get; set; }

        public TableItemRepeater(string title, string value)
        {
            Title = title;
            Value = value;
        }
    }
}
