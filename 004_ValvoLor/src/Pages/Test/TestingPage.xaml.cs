/*
 * Reports the page's current size and orientation through the shared page interface. The
 * navigation, menu and state hooks do nothing, and the only call with an effect passes a toast
 * request to the notification service.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Test
{   
[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestingPage : ContentPage, Helpers.INorleliaPage
    {
        public TestingPage()
        {
            InitializeComponent();

            // Each page instance gets its own binding model.
            BindingContext = new MobileApi.Comun.BindingModels.TestingPageBinding();
        }

        public double MainHeight => Height;

        public double MainWidth => Width;

        public double ButtomMenuHeight => 0;

        public MobileApi.Comun.Enums.ScreenOrientation Orientation
        {
            get
            {
                // The sizes are first checked for exact equality, so 600 by 600 gives NotAllocated,
                // while 800 wide by 600 high gives Horizontal. Before the first layout both sizes
                // are -1, which also gives NotAllocated.
                if (MainHeight == MainWidth)
                    return MobileApi.Comun.Enums.ScreenOrientation.NotAllocated;
                else
                    return MainWidth > MainHeight ? MobileApi.Comun.Enums.ScreenOrientation.Horizontal : MobileApi.Comun.Enums.ScreenOrientation.Vertical;
            }
        }

        public void HomeAndNavigate(Helpers.NorleliaView page)
        {
        }

        public void NavigateToMyPage(Helpers.NorleliaView page)
        {
        }

        public void DeletePagesFromStack(int lastHowMuchPages)
        {
        }

        public void StateChanged()
        {
        }

        public void BackPressed()
        {
        }

        public void DriverDataChanged()
        {
        }

        public void SetTopMenuVisibility(bool visivility)
        {
        }

        public void SetBottomMenuVisibility(bool visivility)
        {
        }

        public void ShowToastOnMaster(string text, Services.ToastDuration duration)
        {
            // A new service is created on every call, and the page keeps no instance.
            var _serv = new Services.NotificationService();
            _serv.ShowToast(text, duration, Services.ToastType.Toast);
        }

        public Helpers.NorleliaView GetActualPage()
        {
            // Each call returns a new empty view, not a view that is currently shown.
            return new Helpers.NorleliaView();
        }
    }
}
