/*
 * Document states; Unknown is 0 and so is the default value.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public enum DocState
    {
        Unknown,
        New,
        Obsolete,
        UpToDate,
    }
}
