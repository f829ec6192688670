/*
 * File read status in three states: ImposibleRead 0, NotReaded 1, Readed 2.
 */
namespace MobileApi.Comun.Enums
{
    public enum FileReadedStatus
    {
        ImposibleRead,
        NotReaded,
        Readed
    }
}
