/*
 * Five kinds for this type, implicitly valued 0 through 4.
 */
namespace MobileApi.Comun.Enums
{
    public enum FenveToType
    {
        ChangeVehicleAndDriver,
        ChangeDriver,
        SendLog,
        CountryChangeNotification,
        LogTask,
    }
}
