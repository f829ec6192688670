/*
 * Three main menu page load modes, valued 0 to 2.
 */
namespace MobileApi.Comun.Enums
{
    public enum MainMenuPageType
    {
        NormalLoading,
        ReadCard,
        SetCardHandler,
    }
}
