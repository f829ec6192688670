/*
 * Two picker styles: BasicPicker (0) and PickerWithSearchBar (1).
 */
namespace MobileApi.Comun.Enums
{
    public enum CustomSharedPickerType
    {
        BasicPicker,
        PickerWithSearchBar
    }
}
