/*
 * Four keyboard states, including forced close and focus, valued 0 to 3.
 */
namespace MobileApi.Comun.Enums
{
    public enum KeyBoardStatesEnum
    {
        Opened,
        Closed,
        ForceClose,
        ForceFocus,
    }
}
