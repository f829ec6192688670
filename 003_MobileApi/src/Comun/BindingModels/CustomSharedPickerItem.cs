/*
 * One option of the shared picker's popups: its position in the picker's ItemsSource and the text shown.
 */
namespace MobileApi.Comun.BindingModels
{
    public class CustomSharedPickerItem
    {
        public int Index { get; set; }

        public string Value { get; set; }

        public CustomSharedPickerItem(int index, string value)
        {
            Index = index;
            Value = value;
        }
    }
}
