/*
 * S3 report states with explicit, sparse values: 0, 1 and 8.
 */
namespace MobileApi.Comun.Enums
{
    public enum S3ReportState
    {
        OK = 0,
        PROCESSING_1 = 1,
        PROCESSING_8 = 8
    }
}
