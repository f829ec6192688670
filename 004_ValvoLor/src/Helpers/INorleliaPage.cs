/*
 * Contract for a host page that navigates to NorleliaView pages, trims its navigation stack,
 * reports its main area size, orientation and bottom menu height, shows or hides its top and
 * bottom menus, and shows toasts using the ToastDuration declared in Services.
 */
using MobileApi.Comun.Enums;
namespace ValvoLor.Helpers
{
    public interface INorleliaPage
    {
        void HomeAndNavigate(NorleliaView page);
        void NavigateToMyPage(NorleliaView page);
        /// <summary>
        /// The argument is the number of pages to drop from the top of the stack, counted back from
        /// the newest page.
        /// </summary>
        void DeletePagesFromStack(int lastHowMuchPages);
        void StateChanged();
        void BackPressed();
        void DriverDataChanged();
        double MainHeight { get; }
        double MainWidth { get; }
        ScreenOrientation Orientation { get; }
        double ButtomMenuHeight { get; }
        void SetTopMenuVisibility(bool visivility);
        void SetBottomMenuVisibility(bool visivility);
        void ShowToastOnMaster(string text, Services.ToastDuration duration);


        NorleliaView GetActualPage();

    }
}
