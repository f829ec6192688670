/*
 * Fifteen popup kinds, numbered in declared order from Warn (0) through ImagePreview (14).
 */
namespace MobileApi.Comun.Enums
{
    public enum PopUpType
    {
        Warn,
        Infor,
        Error,
        Driver,
        DriverCovid,
        Vehicle,
        Trailer,
        Loading,
        Cargo,
        Permissions,
        DriverSlot,
        RestartPermissions,
        ImiPendingCert,
        CountryChanged,
        ImagePreview,
    }
}
