/*
 * Five popup button layouts, from YesNo (0) to NoOrAcept (4).
 */
namespace MobileApi.Comun.Enums
{
    public enum PopUpButtonsType
    {
        YesNo,
        Ok,
        Cancel,
        Nothing,
        NoOrAcept
    }
}
