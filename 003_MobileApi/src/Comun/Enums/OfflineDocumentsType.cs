/*
 * Two offline document kinds: Documents (0) and PostedDriver (1).
 */
namespace MobileApi.Comun.Enums
{
    public enum OfflineDocumentsType
    {
        Documents,
        PostedDriver
    }
}
