/*
 * Six chat handler events, numbered 0 through 5 in declared order.
 */
namespace MobileApi.Comun.Enums
{
    public enum ChatHandlerType
    {
        MarkMesaggesAsReaded,
        FocusChanged,
        MessageSended,
        PictureSended,
        LastPictureIdRecived,
        EntryFocused
    }
}
