/*
 * Two cargo list kinds: SignedTransportDoc is 0 and IncidenceToLoad is 1.
 */
namespace MobileApi.Comun.Enums
{
    public enum CargoListType
    {
        SignedTransportDoc,
        IncidenceToLoad
    }
}
