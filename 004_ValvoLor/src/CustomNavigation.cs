/*
 * Acts as a static front for the app's root page. Each call either forwards to
 * Application.Current.MainPage cast to INorleliaPage or replaces MainPage with a logged,
 * not-logged or loading root. UI changes are queued with MainThread.BeginInvokeOnMainThread, so
 * callers return before the change happens, and consecutive calls run in order on the UI thread.
 * Layout getters catch any failure, such as a missing root or one that isn't an INorleliaPage, and
 * return fallback values. Popups bypass the root and use PopupNavigation directly.
 */
using ValvoLor.Helpers;
using ValvoLor.Pages.Home;
using MobileApi.Comun.Enums;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValvoLor
{
    public static class CustomNavigation
    {
        /// <summary>
        /// A negative result means the root page could not be read as an INorleliaPage; the same
        /// holds for MainWidth.
        /// </summary>
        public static double MainHeight
        {
            get
            {
                try
                {
                    INorleliaPage page = (INorleliaPage)Application.Current.MainPage;
                    return page.MainHeight;
                }
                catch (Exception ex)
                {
                    return -1;
                }
            }
        }
        public static double MainWidth
        {
            get
            {
                try
                {
                    INorleliaPage page = (INorleliaPage)Application.Current.MainPage;
                    return page.MainWidth;
                }
                catch (Exception ex)
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// Falls back to 0 rather than -1, so subtracting it from a height leaves that height
        /// unchanged.
        /// </summary>
        public static double ButtomMenuHeight
        {
            get
            {
                try
                {
                    INorleliaPage page = (INorleliaPage)Application.Current.MainPage;
                    return page.ButtomMenuHeight;
                }
                catch (Exception ex)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Vertical is the default when the root page can't supply an orientation.
        /// </summary>
        public static ScreenOrientation Orientation
        {
            get
            {
                try 
                {
                    INorleliaPage page = (INorleliaPage)Application.Current.MainPage;
                    return page.Orientation;
                }
                catch(Exception ex)
                {
                    return ScreenOrientation.Vertical;
                }
            }
        }

        public static void SetLoadingPage(bool showPermissions = false)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new LoadingPage(showPermissions);
            });
        }

        public static void SetMainLogedPage(NorleliaView mainView)
        {
            MainThread.BeginInvokeOnMainThread(()=>
            {
                CustomLogedPage msp = new CustomLogedPage(mainView);
                Application.Current.MainPage = msp;
            });
        }
        /// <summary>
        /// The task is awaited on the thread pool with no caller waiting, so the main menu is shown
        /// without waiting for it, and its exceptions never reach this caller.
        /// </summary>
        public static void SetMainLogedPage(Task task = null)
        {
            if(task != null)
                Task.Run(async () => await task);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                CustomLogedPage msp = new CustomLogedPage(new MainMenuPage(null));
                Application.Current.MainPage = msp;
            });

        }

        public static void SetMainNoLogedPage(NorleliaView mainView)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                CustomNoLogedPage msp = new CustomNoLogedPage(mainView);
                Application.Current.MainPage = msp;
            });

        }

        public static void PushPage(NorleliaView page)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                cmlt.NavigateToMyPage(page);
            });
        }

        public static void PopPage()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                cmlt.BackPressed();
            });
        }

        /// <summary>
        /// Being async void, callers cannot await it. Unlike the other methods, it is not
        /// marshalled to the main thread. The current top popup is popped first, so popups pushed
        /// through here replace one another instead of stacking.
        /// </summary>
        public static async void ShowPopUp(Rg.Plugins.Popup.Pages.PopupPage page)
        {
            if (AppHelper.IsShowingPopUp)
                await PopupNavigation.Instance.PopAsync();

            await PopupNavigation.Instance.PushAsync(page);
        }

        public static async void PopPopUp()
        {
            if (AppHelper.IsShowingPopUp)
                await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Defaults to removing one page; the root page decides how removal works.
        /// </summary>
        public static void DeletePagesFromStack(int numberOfPages = 1)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                cmlt.DeletePagesFromStack(numberOfPages);
            });
        }

        public static void StateChanged()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                cmlt.StateChanged();
            });
        }

        /// <summary>
        /// The current page gets OnDisappearing only when the root is an INorleliaPage. The target
        /// is pushed onto a new main-menu root before that root is assigned, so the user lands on
        /// the target with the menu beneath it.
        /// </summary>
        public static void HomeAndNavigate(NorleliaView page)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                (Application.Current.MainPage as INorleliaPage)?.GetActualPage().OnDisappearing();
                CustomLogedPage mslp = new CustomLogedPage(new MainMenuPage(null));
                mslp.HomeAndNavigate(page);
                Application.Current.MainPage = mslp;
            });
        }

        public static void DriverChanged()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                cmlt.DriverDataChanged();
            });
        }

        public static void SetTopMenuVisibility(bool visibility)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                cmlt.SetTopMenuVisibility(visibility);
            });
        }

        public static void SetBottomMenuVisibility(bool visibility)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                cmlt.SetBottomMenuVisibility(visibility);
            });
        }

        public static void SetMenuVisibility(bool visibility)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                // Bottom is set before top, within one queued UI action.
                cmlt.SetBottomMenuVisibility(visibility);
                cmlt.SetTopMenuVisibility(visibility);
            });
        }

        /// <summary>
        /// Blocks the calling thread until the main thread returns the root's current page. This is
        /// the only method here that returns a value from the UI thread synchronously.
        /// </summary>
        public static NorleliaView GetActualPage()
        {
            NorleliaView ret = MainThread.InvokeOnMainThreadAsync(() =>
            {
                INorleliaPage cmlt = (INorleliaPage)Application.Current.MainPage;
                return cmlt.GetActualPage();
            }).GetAwaiter().GetResult();

            return ret;
        }
    }
}
