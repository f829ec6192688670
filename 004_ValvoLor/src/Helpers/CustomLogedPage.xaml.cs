/*
 * Hosts a stack of NorleliaView pages inside one ContentPage and shows the last one in contenView.
 * Around it are a header with the driver, vehicle, trailer, company, card and work-state badge,
 * and a bottom menu. Navigation pushes onto NavigationStack, back pops one entry, and home cuts
 * the stack to its first entry. Each switch calls CustomOnDisapering on the outgoing top before
 * the change and CustomOnAppearing on the new top after it. CustomOnAppearing also refreshes the
 * state badge, and the two calls together hide and restore the bottom menu around the chat pages.
 * NavigationStack and actualState are shared state guarded by PageLocker, and most handlers catch
 * exceptions and only log them to the local database.
 */
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApi.Traducciones;
using MobileApi.WS.Enums;
using ValvoLor.Services;
using MobileApi;
using MobileApi.Comun.Enums;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomLogedPage : ContentPage, INorleliaPage
    {

        /// <summary>
        /// Local SQLite database path, resolved once in the constructor and passed to every
        /// repository this page creates.
        /// </summary>
        private string DbPath;

        /// <summary>
        /// Pages in visit order; the last element is the one displayed. Home and HomeAndNavigate
        /// replace the list instance instead of clearing it, so a reference held elsewhere keeps
        /// pointing at the old list.
        /// </summary>
        public List<NorleliaView> NavigationStack;
        /// <summary>
        /// Last state shown in the header; ChangeState compares its State value with the database
        /// to skip redundant updates.
        /// </summary>
        private SelectedStateModel actualState;

        /// <summary>
        /// Orientation for which the iOS paddings were last applied; starting at NotAllocated makes
        /// the first size allocation always apply them.
        /// </summary>
        private ScreenOrientation _orientation;
        private FullDeviceType _deviceType;
        /// <summary>
        /// Lock object for stack changes. C# lock is reentrant on the same thread, so Navigate can
        /// call CustomOnDisapering and ChangeState, which lock it again, without deadlocking.
        /// </summary>
        private object PageLocker;

        private static LogContext _context = LogContext.Cs;

        public double MainHeight { get => Height; }
        public double MainWidth { get => Width; }
        public double ButtomMenuHeight { get => this.menuToSetPadding.Height; }

        public ScreenOrientation Orientation
        {
            // A square size gives NotAllocated, 400x800 gives Vertical, and 800x400 gives
            // Horizontal. OnSizeAllocated instead counts width == height as Vertical.
            get =>
                MainHeight == MainWidth ?
                ScreenOrientation.NotAllocated :
                MainWidth > MainHeight ?
                ScreenOrientation.Horizontal : ScreenOrientation.Vertical;
        }

        public CustomLogedPage(NorleliaView root)
        {

            // DbPath and the device type must be set before FirstLoad, which uses both.
            DbPath = new DBPathService().GetDBPath();
            PageLocker = new object();

            _orientation = ScreenOrientation.NotAllocated;
            _deviceType = new SharedActionsService().GetFullDeviceType();

            InitializeComponent();
            // FirstLoad fills actualState, so the ChangeState call inside CustomOnAppearing only
            // touches the header if the state differs.
            FirstLoad();

            // The root needs to be in the stack before CustomOnAppearing, which indexes its last
            // element.
            NavigationStack = new List<NorleliaView>();
            NavigationStack.Add(root);


            // The root receives OnAppearing but no OnDisappearing, since nothing was shown before
            // it.
            CustomOnAppearing();

            this.contenView.Content = NavigationStack[NavigationStack.Count - 1];
        }

        /// <summary>
        /// Only on iOS, and only when the orientation actually flips, the header, content and menu
        /// insets are recomputed to clear the status bar and notch. Other platforms keep the XAML
        /// values.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            var newOrientation = (width > height) ? ScreenOrientation.Horizontal : ScreenOrientation.Vertical;

            if (newOrientation != _orientation && _deviceType.DeviceType == DeviceType.Ios)
            {
                _orientation = newOrientation;

                if (_orientation == ScreenOrientation.Vertical)
                {
                    // Portrait examples: a notched phone gets 50 on top and 25 under the menu, a
                    // notched tablet 55 and 25, and a phone without a notch 19 and 0.
                    int blackPadding = _deviceType.HasNotch ? 50 : 19;
                    blackPadding += _deviceType.IsTablet ? 5 : 0;
                    int bottomMenuPadding = _deviceType.HasNotch ? 25 : 0;

                    this.headerToSetPadding.Padding = new Thickness(0, blackPadding, 0, 5);
                    this.headerMargin.Margin = new Thickness(0);
                    this.contenView.Margin = new Thickness(0);
                    this.menuToSetMargin.Margin = new Thickness(10, 0, 10, 0);
                    this.menuToSetPadding.Padding = new Thickness(0, 0, 0, bottomMenuPadding);
                }
                else if (_orientation == (ScreenOrientation.Horizontal))
                {
                    // Landscape examples: a notched phone gets 5 on top, 40 on each side, 15 under
                    // the menu and a menu margin of 50. A notched tablet gets 20 on top and 25
                    // under the menu.
                    int blackPadding = _deviceType.IsTablet ? 20 : 5;
                    int sidePadding = _deviceType.HasNotch ? 40 : 0;
                    int bottomMenuPadding = _deviceType.HasNotch ? 15 : 0;
                    bottomMenuPadding += _deviceType.IsTablet ? 10 : 0;

                    this.headerToSetPadding.Padding = new Thickness(0, blackPadding, 0, 5);
                    this.headerMargin.Margin = new Thickness(sidePadding, 0, sidePadding, 0);
                    this.contenView.Margin = new Thickness(sidePadding, 0, sidePadding, 0);
                    this.menuToSetMargin.Margin = new Thickness(sidePadding + 10, 0, sidePadding + 10, 0);
                    this.menuToSetPadding.Padding = new Thickness(0, 0, 0, bottomMenuPadding);
                }
            }

            // Called after the paddings are set, so the layout pass uses the new values.
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Any exception skips the remaining steps and is only logged. If actualState stays null,
        /// the null check in ChangeState still fills the badge later.
        /// </summary>
        private void FirstLoad()
        {
            try
            {
                // The details panel starts closed; btnDown_Tapped toggles from this value.
                this._detailsOpened = false;

                if (_deviceType.DeviceType == DeviceType.Ios)
                {
                    grdOnlyIphone.IsVisible = true;
                }
                else
                {
                    grdOnlyIphone.IsVisible = false;
                }

                // Embedded SVG resource names are built from the enum member name.
                var back = FFImageLoading.Svg.Forms.SvgImageSource.FromResource(string.Format("ValvoLor.Resources.{0}.svg", LocalResources.dir_left.ToString()));
                var home = FFImageLoading.Svg.Forms.SvgImageSource.FromResource(string.Format("ValvoLor.Resources.{0}.svg", LocalResources.home.ToString()));

                this.imgDirLeft.Source = back;
                this.imgHome.Source = home;

                Thickness imageThickness;
                // Low-quality mode drops the 1-unit frame padding around the images.
                if (CommonRepository.IsLowQuality())
                {
                    imageThickness = new Thickness(0);
                }
                else
                {
                    imageThickness = new Thickness(1);
                }
                this.framePadding1.Padding = imageThickness;
                this.framePadding2.Padding = imageThickness;
                this.framePadding3.Padding = imageThickness;

                // LoadUserData has its own try, so a failure there does not stop the state badge
                // from loading.
                LoadUserData();

                this.frmCustomChangeColor.BackgroundColor = Color.Transparent;

                menuToSetPadding.Background = ColorUtils.StatesBackground();

                this.actualState = new CommonRepository(DbPath).GetSelectedState();
                this.txtStateName.Text = actualState.StateName;
                this.grdStateColor.BackgroundColor = Color.FromHex(actualState.HexColor);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in FirstLoad", ex);
            }
        }

        /// <summary>
        /// Fills the expandable driver details from the logged account. DriverDataChanged calls it
        /// again to refresh them.
        /// </summary>
        private void LoadUserData()
        {
            try
            {
                this.txtCustomName.Text = new CommonRepository(DbPath).GetDriverName().ToUpper();

                var config = new LogedAccountRepository(DbPath).GetLoggedAccount();

                // Slot picks the icon: Driver gives first_driver, CoDriver gives second_driver,
                // and any other value gives no_one.
                var typeDrivingImage = config.AsignedDriver.Slot == DrivingType.Driver ? LocalResources.first_driver :
                    config.AsignedDriver.Slot == DrivingType.CoDriver ? LocalResources.second_driver : LocalResources.no_one;

                this.imgDrivingType.ImageResource = typeDrivingImage;

                // An unknown vehicle hides its row but still gets placeholder text.
                this.grdCustomVehicle.IsVisible = !config.AsignedVehicle.IsUnknown;
                this.txtCustomVehicle.Text = config.AsignedVehicle.IsUnknown ? Translations.unknown_vehicle : config.AsignedVehicle.Label;

                // A trailer counts as absent when it is null or its ID is -1. The card below uses
                // the same -1 rule.
                this.grdCustomTrailer.IsVisible = config.AsignedTrailer != null && config.AsignedTrailer.ID != -1;
                this.txtCustomTrailer.Text = (config.AsignedTrailer == null || config.AsignedTrailer.ID == -1) ? Translations.unknown_trailer : config.AsignedTrailer.Label;

                this.txtCustomCompany.Text = config.CompanyName.ToUpper();

                if (config.AsignedDriver.Card != null && config.AsignedDriver.Card.CardID != -1)
                {
                    this.txtCustomZalsalor.Text = config.AsignedDriver.Card.CardID.ToString();
                }
                else { this.txtCustomZalsalor.Text = Translations.card_not_assigned; }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in LoadUserData", ex);
            }
        }

        /// <summary>
        /// The outgoing top is notified before the push, and the new page is notified after it and
        /// then displayed, all under the lock so stack changes from different handlers do not
        /// interleave.
        /// </summary>
        private void Navigate(NorleliaView page)
        {
            try
            {
                lock (this.PageLocker)
                {
                    CustomOnDisapering();
                    NavigationStack.Add(page);
                    CustomOnAppearing();

                    this.contenView.Content = NavigationStack[NavigationStack.Count - 1];
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in Navigate", ex);
            }
        }

        /// <summary>
        /// Copies the displayed view's BindingContext onto the stack's top entry when their types
        /// match, then notifies that entry. Leaving a chat page re-shows the bottom menu that
        /// CustomOnAppearing hid. On an empty stack the indexer throws, and the exception is
        /// logged.
        /// </summary>
        private void CustomOnDisapering()
        {
            try
            {
                lock (this.PageLocker)
                {
                    var page = NavigationStack.LastOrDefault();

                    if (page != null && page.GetType() == this.contenView.Content.GetType())
                    {
                        NavigationStack[NavigationStack.Count() - 1].BindingContext = this.contenView.Content.BindingContext;
                    }

                    NavigationStack[NavigationStack.Count() - 1].OnDisappearing();

                    if (typeof(Pages.Chat.ChatOptimicedPage) == NavigationStack[NavigationStack.Count() - 1].GetType() ||
                        typeof(Pages.Chat.ChatV2Page) == NavigationStack[NavigationStack.Count() - 1].GetType())
                    {
                        menuToSetPadding.IsVisible = true;
                    }
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in CopiContentToStack", ex);
            }
        }

        /// <summary>
        /// Removes up to the given number of entries from the top but never the last one. For
        /// example, a stack of 3 with 5 requested loses 2. Zero or negative does nothing. Neither
        /// the appearing calls nor contenView change, so the displayed page stays until the next
        /// navigation.
        /// </summary>
        private void DeleteStackPages(int lastHowMuchPages)
        {
            try
            {
                if (lastHowMuchPages > 0)
                {
                    lock (this.PageLocker)
                    {
                        for (int x = 0; x < lastHowMuchPages; x++)
                        {
                            if (NavigationStack.Count >= 2)
                            {
                                NavigationStack.RemoveAt(NavigationStack.Count - 1);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in DeleteStackPages", ex);
            }
        }

        /// <summary>
        /// Refreshes the state badge first, then notifies the top page, and hides the bottom menu
        /// when the top is a chat page.
        /// </summary>
        private void CustomOnAppearing()
        {
            try
            {
                this.ChangeState();

                NavigationStack[NavigationStack.Count() - 1].OnAppearing();

                if (typeof(Pages.Chat.ChatV2Page) == NavigationStack[NavigationStack.Count() - 1].GetType() ||
                        typeof(Pages.Chat.ChatOptimicedPage) == NavigationStack[NavigationStack.Count() - 1].GetType())
                {
                    menuToSetPadding.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in CustomOnAppearing", ex);
            }
        }

        /// <summary>
        /// Reads the selected state and updates the name and colour only when no state is loaded
        /// yet or its State value differs.
        /// </summary>
        private void ChangeState()
        {
            try
            {
                lock (this.PageLocker)
                {
                    var newState = new CommonRepository(DbPath).GetSelectedState();

                    if (this.actualState == null || this.actualState.State != newState.State)
                    {
                        this.actualState = newState;
                        this.txtStateName.Text = this.actualState.StateName;

                        this.grdStateColor.BackgroundColor = Color.FromHex(this.actualState.HexColor);
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in ChangeState", ex);
            }
        }

        /// <summary>
        /// Opens the configuration popup.
        /// </summary>
        private void btnHeader_Tapped(object sender, EventArgs e)
        {
            try
            {
                lock (this.PageLocker)
                {
                    CustomNavigation.ShowPopUp(new Pages.Config.ConfigPopUp());
                }
            }
            catch (Exception ex)
            {
                new LogRepository(new DBPathService().GetDBPath()).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in btnHeader_Tapped", ex);
            }
        }

        private bool _detailsOpened;
        private void btnDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                lock (this.PageLocker)
                {
                    // The panel visibility is set from the old flag before the flag flips; the
                    // arrow then shows up while the panel is open.
                    this.lyCustomOnclick.IsVisible = !this._detailsOpened;
                    this._detailsOpened = !this._detailsOpened;

                    this.imgDown.ImageResource = this._detailsOpened ? LocalResources.up : LocalResources.down;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in btnDown_Tapped", ex);
            }
        }

        /// <summary>
        /// While a popup is showing, back only closes it, and only if it is closeable; the stack is
        /// untouched. Otherwise one page is popped with the disappear and appear calls. With only
        /// the root left, the app is closed.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            try
            {
                lock (this.PageLocker)
                {
                    if (AppHelper.IsShowingPopUp)
                    {
                        if (AppHelper.ShowedPopUpIsCloseable)
                        {
                            CustomNavigation.PopPopUp();
                        }
                    }
                    else
                    {
                        if (NavigationStack.Count > 1)
                        {
                            CustomOnDisapering();
                            NavigationStack.RemoveAt(NavigationStack.Count - 1);

                            // Read before CustomOnAppearing; both refer to the new top entry.
                            var actual = NavigationStack.LastOrDefault();

                            CustomOnAppearing();

                            this.contenView.Content = actual;
                        }
                        else if (NavigationStack.Count == 1)
                        {
                            new SharedActionsService().CloseApp();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in btnBack_Tapped", ex);
            }
        }

        /// <summary>
        /// Keeps only the first entry. Only the old top receives OnDisappearing; pages between it
        /// and the root are dropped without a call. With one entry nothing happens.
        /// </summary>
        private void btnHome_Tapped(object sender, EventArgs e)
        {
            try
            {
                lock (this.PageLocker)
                {
                    if (NavigationStack.Count > 1)
                    {
                        CustomOnDisapering();
                        var first = NavigationStack.FirstOrDefault();
                        NavigationStack = new List<NorleliaView>();
                        NavigationStack.Add(first);

                        CustomOnAppearing();

                        this.contenView.Content = first;
                    }
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in btnHome_Tapped", ex);
            }

        }

        /// <summary>
        /// No lock and no try, unlike the other handlers.
        /// </summary>
        private void btnChangeState_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.ShowPopUp(new Pages.Config.ChangeStatePopUp());
        }

        public void NavigateToMyPage(NorleliaView page)
        {
            Navigate(page);
        }

        public void DeletePagesFromStack(int lastHowMuchPages)
        {
            DeleteStackPages(lastHowMuchPages);
        }

        public void StateChanged()
        {
            ChangeState();
        }

        /// <summary>
        /// Routes a system back press through the same logic as the back button.
        /// </summary>
        public void BackPressed()
        {
            btnBack_Tapped(new object(), new EventArgs());
        }



        /// <summary>
        /// Replaces the whole stack with a new MainMenuPage and the given page, so back afterwards
        /// returns to that fresh menu and the old root instance is discarded. There is no try here,
        /// so exceptions reach the caller.
        /// </summary>
        public void HomeAndNavigate(NorleliaView page)
        {
            lock (this.PageLocker)
            {
                CustomOnDisapering();
                NavigationStack = new List<NorleliaView>();
                NavigationStack.Add(new Pages.Home.MainMenuPage(null));
                NavigationStack.Add(page);


                CustomOnAppearing();

                this.contenView.Content = NavigationStack[NavigationStack.Count - 1];
            }
        }

        /// <summary>
        /// A swipe in any direction acts as back, except while CropImagePage is on top.
        /// </summary>
        private void contenView_Swiped(object sender, SwipedEventArgs e)
        {
            try
            {
                var page = NavigationStack[NavigationStack.Count - 1];

                if (typeof(Pages.Config.CropImagePage) != page.GetType())
                {
                    btnBack_Tapped(new object(), new EventArgs());
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in contenView_Swiped", ex);
            }
        }

        /// <summary>
        /// Reloads the header details after driver, vehicle or card data changes.
        /// </summary>
        public void DriverDataChanged()
        {
            LoadUserData();
        }

        public void SetTopMenuVisibility(bool visivility)
        {
            this.headerToSetPadding.IsVisible = visivility;
        }

        public void SetBottomMenuVisibility(bool visivility)
        {
            this.menuToSetPadding.IsVisible = visivility;
        }

        /// <summary>
        /// The toast goes through NotificationService, not through this page's layout.
        /// </summary>
        public void ShowToastOnMaster(string text, ToastDuration duration)
        {
            new NotificationService().ShowToast(text, duration, ToastType.Toast);
        }

        /// <summary>
        /// Returns the top entry, or a new empty NorleliaView when the stack is empty; contenView
        /// is not changed.
        /// </summary>
        public NorleliaView GetActualPage()
        {
            if (NavigationStack.Count() > 0)
            {
                return NavigationStack[NavigationStack.Count - 1];
            }
            else { return new NorleliaView(); }
        }
    }
}
