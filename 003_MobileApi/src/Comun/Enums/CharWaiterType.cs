/*
 * Three chat waiter actions, implicitly valued 0 to 2 in declared order.
 */
namespace MobileApi.Comun.Enums
{
    public enum CharWaiterType
    {
        SendMesage,
        MarkAsReaded,
        Reconnect
    }
}
