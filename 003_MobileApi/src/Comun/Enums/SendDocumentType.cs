/*
 * Two send document kinds: NormalDocument (0) and Clandestines (1).
 */
namespace MobileApi.Comun.Enums
{
    public enum SendDocumentType
    {
        NormalDocument,
        Clandestines
    }
}
