/*
 * Three service lifecycle states: Started, FailAtStart and Closed, valued 0 to 2.
 */
namespace MobileApi.Comun.Enums
{
    public enum ServiceState
    {
        Started,
        FailAtStart,
        Closed
    }
}
