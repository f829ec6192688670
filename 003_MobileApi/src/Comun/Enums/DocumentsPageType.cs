/*
 * Document page kinds with explicit values 1 to 4, so 0 names no member.
 */
namespace MobileApi.Comun.Enums
{
    public enum DocumentsPageType
    {
        Driver = 1,
        Vehicle = 2,
        Trailer = 3,
        Clandestine = 4
    }
}
