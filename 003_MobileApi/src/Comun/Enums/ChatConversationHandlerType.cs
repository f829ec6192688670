/*
 * Two chat conversation handler kinds; the trailing comma adds no member.
 */
namespace MobileApi.Comun.Enums
{
    public enum ChatConversationHandlerType
    {
        ControlLoaded,
        SendLog,
    }
}
