/*
 * Travel page modes; NoDeclare is 0 and thus the default value.
 */
namespace MobileApi.Comun.Enums
{
    public enum TravelsPageType
    {
        NoDeclare,
        DeclareCargoLoad,
        DeclareCargoUnload,
    }
}
