/*
 * Four location permission states, from Granted (0) through Denied (3).
 */
namespace MobileApi.Comun.Enums
{
    public enum LocationPermissions
    {
        Granted,
        OnlyInUse,
        NotAsked,
        Denied
    }
}
