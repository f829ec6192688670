/*
 * Hosts a stack of NorleliaView instances for the not-logged-in flow, showing the last entry of
 * NavigationStack inside contenView and swapping it as views are pushed, popped or trimmed.
 * Navigate, DeleteStackPages and the back handler take the lock on PageLocker, call OnDisappearing
 * on the outgoing top view and OnAppearing on the incoming one, then assign it as content. The
 * back handler chooses between closing a popup, popping a view, showing a logout modal, opening
 * the logged main page or closing the app, using pending FenveTo tasks and the logged-account
 * repository. On iOS it adjusts paddings when orientation changes, and ten logo taps send the log.
 * Exceptions in these steps are written to the log repository instead of being rethrown.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLor.Pages.Login;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNoLogedPage : ContentPage, INorleliaPage
    {
        /// <summary>
        /// Tag attached to every log entry this page writes.
        /// </summary>
        static LogContext _context = LogContext.CustomNoLogedPage_CS;
        string DbPath;
        public List<NorleliaView> NavigationStack;
        /// <summary>
        /// Lock shared by Navigate, CustomOnDisapering, DeleteStackPages and btnBack_Tapped; C#
        /// locks are reentrant, so Navigate can call CustomOnDisapering while already holding it.
        /// </summary>
        private object PageLocker;
        /// <summary>
        /// Logo tap counter; CustomOnAppearing resets it on each view change, so the ten taps must
        /// happen on one view.
        /// </summary>
        private int tapedCount;
        /// <summary>
        /// Starts as NotAllocated, which neither computed orientation equals, so the first iOS
        /// OnSizeAllocated always applies paddings.
        /// </summary>
        ScreenOrientation _orientation;
        FullDeviceType _deviceType;
        /// <summary>
        /// The root view becomes the bottom of the stack and receives OnAppearing before it is set
        /// as content; InitializeComponent must run before the named XAML elements are touched.
        /// </summary>
        public CustomNoLogedPage(NorleliaView root)
        {
            DbPath = new DBPathService().GetDBPath();
            PageLocker = new object();
            _orientation = ScreenOrientation.NotAllocated;
            _deviceType = new SharedActionsService().GetFullDeviceType();
            InitializeComponent();
            grdOnlyIphone.IsVisible = _deviceType.DeviceType == DeviceType.Ios;
            NavigationStack = new List<NorleliaView>();
            NavigationStack.Add(root);
            CustomOnAppearing();
            contenView.Content = root;
        }
        public double MainHeight => this.Height;
        public double MainWidth => this.Width;

        /// <summary>
        /// These pages have no bottom menu, so its height is reported as zero.
        /// </summary>
        public double ButtomMenuHeight => 0;
        /// <summary>
        /// Computed from the current size; a square size gives NotAllocated, while OnSizeAllocated
        /// treats the same case as Vertical.
        /// </summary>
        public ScreenOrientation Orientation
        {
            get
            {
                if (MainHeight != MainWidth)
                {
                    if (MainWidth > MainHeight)
                    {
                        return ScreenOrientation.Horizontal;
                    }
                    else
                    {
                        return ScreenOrientation.Vertical;
                    }
                }
                else
                {
                    return ScreenOrientation.NotAllocated;
                }
            }
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            // width == height falls to Vertical here because the test is strictly greater-than.
            ScreenOrientation NewOrientation = width > height ? ScreenOrientation.Horizontal : ScreenOrientation.Vertical;
            if (NewOrientation != _orientation && _deviceType.DeviceType == DeviceType.Ios)
            {
                _orientation = NewOrientation;
                if (_orientation == ScreenOrientation.Vertical)
                {
                    // Portrait example: a notched phone gets top 40 and bottom 25, a notched
                    // tablet top 45, a tablet without notch top 24, a phone without notch top 19
                    // and bottom 0.
                    var top = _deviceType.HasNotch ? 40 : 19;
                    top = _deviceType.IsTablet ? top + 5 : top;
                    var bottom = _deviceType.HasNotch ? 25 : 0;
                    grdOnlyIphone.Padding = new Thickness(0, top, 0, 0);
                    allPageToSetPadding.Padding = new Thickness(0, 0, 0, 0);
                    menuToSetPadding.Padding = new Thickness(0, 0, 0, bottom);
                }
                else
                {
                    // Landscape example: a notched phone gets top 5, 40 on left and right, bottom
                    // 15; a tablet without notch gets top 20 and no side or bottom padding.
                    var top = _deviceType.IsTablet ? 20 : 5;
                    var leftRight = _deviceType.HasNotch ? 40 : 0;
                    var bottom = _deviceType.HasNotch ? 15 : 0;
                    grdOnlyIphone.Padding = new Thickness(0, top, 0, 0);
                    allPageToSetPadding.Padding = new Thickness(leftRight, 0, leftRight, 0);
                    menuToSetPadding.Padding = new Thickness(0, 0, 0, bottom);
                }
            }
            // The base layout runs on every size change, including those that change no padding.
            base.OnSizeAllocated(width, height);
        }

        private void Navigate(NorleliaView page)
        {
            try
            {
                lock (PageLocker)
                {
                    // The current top view is notified before the new one is pushed, so
                    // OnDisappearing reaches the outgoing view and OnAppearing the incoming one.
                    CustomOnDisapering();
                    NavigationStack.Add(page);
                    CustomOnAppearing();
                    contenView.Content = page;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Navigate", ex);
            }

        }

        private void CustomOnDisapering()
        {
            try
            {
                lock (PageLocker)
                {
                    // When the displayed content has the same type as the top entry, that instance
                    // replaces the entry so the stack holds the view actually shown; an empty
                    // stack or null content throws and is only logged.
                    if (NavigationStack.LastOrDefault() != null && NavigationStack.LastOrDefault().GetType() == contenView.Content.GetType())
                    {
                        NavigationStack[NavigationStack.Count() - 1] = (NorleliaView)contenView.Content;
                    }
                    NavigationStack[NavigationStack.Count() - 1].OnDisappearing();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CopiContentToStack", ex);
            }
        }
        /// <summary>
        /// Removes entries just below the top, keeping the top and the root. Example: stack
        /// [A,B,C,D] with 5 removes C, then B, and stops at [A,D]; zero or negative input does
        /// nothing.
        /// </summary>
        private void DeleteStackPages(int lastHowMuchPages)
        {
            try
            {
                if (lastHowMuchPages > 0)
                {
                    lock (PageLocker)
                    {
                        for (int i = 0; i < lastHowMuchPages; i++)
                        {
                            if (NavigationStack.Count > 2)
                            {
                                NavigationStack.RemoveAt(NavigationStack.Count - 2);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DeleteStackPages", ex);
            }
        }
        /// <summary>
        /// Does not take the lock itself; Navigate and the back handler call it while holding it.
        /// </summary>
        private void CustomOnAppearing()
        {
            try
            {
                tapedCount = 0;
                NavigationStack[NavigationStack.Count - 1].OnAppearing();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CustomOnAppearing", ex);
            }
        }

        /// <summary>
        /// Based on pages returns True or false
        /// If can take back returnbs true
        /// else returns false.
        /// After returns false throwns a modal message asking for logout
        /// </summary>
        /// <returns></returns>
        private bool CanGoBackWithTasks()
        {
            // Any error falls back to true, so a failing repository query leaves back navigation
            // allowed.
            bool result = true;
            try
            {
                var lastPage = NavigationStack.LastOrDefault();
                if (lastPage != null)
                {
                    Type pageType = lastPage.GetType();
                    if (pageType == typeof(SelectDriverPage))
                    {
                        if (new FenveToRepository(DbPath).HasPendingTask(FenveToType.ChangeDriver))
                        {
                            result = false;
                        }
                    }
                    else if (pageType == typeof(SelectVehiclePage))
                    {
                        if (new FenveToRepository(DbPath).HasPendingTask(FenveToType.ChangeVehicleAndDriver))
                        {
                            result = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CandGoBackWithTasks", ex.Message);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Exact type comparison, so a subclass of SelectVehiclePage does not count; errors give
        /// false.
        /// </summary>
        private bool LastPageIsSelectVehicle()
        {
            bool result = false;
            try
            {
                var lastPage = NavigationStack.LastOrDefault();
                if (lastPage != null)
                {
                    if (lastPage.GetType() == typeof(SelectVehiclePage))
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LastPageIsSelectVehicle", ex.Message);
                result = false;
            }
            return result;
        }

        void btnBack_Tapped(object sender, EventArgs e)
        {
            try
            {
                lock (PageLocker)
                {
                    // An open popup takes priority: a closeable one is popped, and a non-closeable
                    // one makes back do nothing.
                    if (AppHelper.IsShowingPopUp)
                    {
                        //si el popup se puede cerrar, lo cerramos
                        if (AppHelper.ShowedPopUpIsCloseable)
                        {
                            CustomNavigation.PopPopUp();
                        }
                    }
                    else if (NavigationStack.Count > 1 && CanGoBackWithTasks())
                    {
                        CustomOnDisapering();
                        NavigationStack.RemoveAt(NavigationStack.Count - 1);
                        var toNavigate = NavigationStack.LastOrDefault();
                        CustomOnAppearing();
                        contenView.Content = toNavigate;
                    }
                    else if (!CanGoBackWithTasks())
                    {
                        //menssage logout
                        new CommonUtils().LogOutWithModal(false);
                    }
                    else if (new LogedAccountRepository(DbPath).DeviceIsLoged())
                    {
                        CustomNavigation.SetMainLogedPage();

                    }
                    //if user is not loged(is loading initial data) and dont have anything on the stack gets the lastone page and ask it if is the select vehicle 
                    else if (!new LogedAccountRepository(DbPath).DeviceIsLoged() && NavigationStack.Count > 0 && LastPageIsSelectVehicle())
                    {
                        //menssage logout
                        new CommonUtils().LogOutWithModal(false);
                    }
                    else
                    {
                        //close app
                        new SharedActionsService().CloseApp();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnBack_Tapped", ex);
            }
        }

        void loginLogo_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Example: the tenth tap since the last view change resets the counter and starts
                // sending the log.
                tapedCount++;
                if (tapedCount >= 10)
                {
                    tapedCount = 0;
                    SendLog();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in loginLogo_Tapped", ex);
            }
        }

        /// <summary>
        /// async void, so callers do not wait; a toast announces the send, and a second toast
        /// reports success or failure, including when an exception is caught.
        /// </summary>
        public async void SendLog()
        {
            try
            {
                new NotificationService().ShowToast(Translations.enviando_log, ToastDuration.Short, ToastType.Toast);
                var result = await new CommonUtils().SendLog();
                new NotificationService().ShowToast(result ? Translations.log_sent : Translations.log_sending_failed, ToastDuration.Short, ToastType.Toast);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendLog", ex);
                new NotificationService().ShowToast(Translations.log_sending_failed, ToastDuration.Short, ToastType.Toast);
            }
        }

        /// <summary>
        /// Public INorleliaPage entry point that forwards to the locked Navigate.
        /// </summary>
        public void NavigateToMyPage(NorleliaView page)
        {
            Navigate(page);
        }
        /// <summary>
        /// Forwards to DeleteStackPages; the top and root entries are never removed.
        /// </summary>
        public void DeletePagesFromStack(int lastHowMuchPages)
        {
            DeleteStackPages(lastHowMuchPages);
        }
        public void StateChanged()
        {
            //nothing
        }
        /// <summary>
        /// Hardware back, the back button and a swipe all run the same back logic with placeholder
        /// arguments.
        /// </summary>
        public void BackPressed()
        {
            btnBack_Tapped(new object(), new EventArgs());
        }
        public void HomeAndNavigate(NorleliaView page)
        {
            //nothing
        }

        /// <summary>
        /// A swipe gesture on the content area acts as back.
        /// </summary>
        private void contenView_Swiped(object sender, SwipedEventArgs e)
        {
            btnBack_Tapped(new object(), new EventArgs());
        }

        public void DriverDataChanged()
        {
            //IN Login pages this is not used!
        }

        public void SetTopMenuVisibility(bool visivility)
        {
            //IN Login pages this is not used!
        }

        public void SetBottomMenuVisibility(bool visivility)
        {
            //IN Login pages this is not used!
        }

        /// <summary>
        /// Shows the toast directly, since this page has no master layout of its own.
        /// </summary>
        public void ShowToastOnMaster(string text, ToastDuration duration)
        {
            new NotificationService().ShowToast(text, duration, ToastType.Toast);
        }

        /// <summary>
        /// Returns the top of the stack, or a new empty NorleliaView when the stack is empty, never
        /// null.
        /// </summary>
        public NorleliaView GetActualPage()
        {
            if (NavigationStack.Count() > 0)
            {
                return NavigationStack[NavigationStack.Count() - 1];
            }
            return new NorleliaView();
        }
    }
}
