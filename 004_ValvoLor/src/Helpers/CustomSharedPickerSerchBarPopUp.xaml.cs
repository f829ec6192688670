/*
 * Shows a picker's items as a searchable popup list. On appearing, it copies each item of the
 * picker's ItemsSource, together with its position, into a local list bound to a repeater. Typing
 * filters that list on a background task and posts the result back on the main thread, and
 * clearing the text restores the full list. Tapping an entry writes its stored position into the
 * picker's SelectedIndex and closes the popup. The loading and loaded layouts are swapped around
 * each reload, and exceptions are logged to a SQLite log repository at the path resolved in the
 * constructor.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSharedPickerSerchBarPopUp
    {
        string DbPath;
        private const LogContext _context = LogContext.CustomSharedPickerSerchBarPopUp;
        CustomSharedPicker _PickerMainPage;
        /// <summary>
        /// Unfiltered item list filled by LoadData; searching never changes it and only rebinds the
        /// repeater to a subset of it.
        /// </summary>
        List<CustomSharedPickerItem> repeaterItemSource;
        double heightSize, widthSize;

        public CustomSharedPickerSerchBarPopUp(CustomSharedPicker pickerPage)
        {
            DbPath = new Services.DBPathService().GetDBPath();

            _PickerMainPage = pickerPage;
            repeaterItemSource = new List<CustomSharedPickerItem>();

            InitializeComponent();

            frmColor.Background = ColorUtils.EnabledBackground();

            // The loading layout stays visible until LoadData swaps both layouts in its finally
            // block.
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        private void srchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            RefreshSearchBarSource();
        }

        private void srchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty text restores the full list and drops focus instead of filtering.
            if ((srchBar.Text ?? string.Empty).Length == 0)
            {
                UnfocusSearchBarAndReloadSize();
            }
            else
            {
                RefreshSearchBarSource();
            }
        }

        public void LoadData()
        {
            try
            {
                for (int i = 0; i < _PickerMainPage.ItemsSource.Count; i++)
                {
                    // Each entry keeps its position i so a tap can map back to the picker after
                    // filtering; for example, the third source item gets Index 2 and its
                    // ToString() text.
                    repeaterItemSource.Add(new CustomSharedPickerItem(i, _PickerMainPage.ItemsSource[i].ToString()));
                }

                customSharedPickerRepeater.ItemsSource = repeaterItemSource;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Undefined, "Error in LoadData", ex);
            }
            finally
            {
                // Runs even if building the list failed, so the popup does not stay on the loading
                // view.
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;

                widthSize = base.WidthRequest;
                heightSize = base.HeightRequest;
            }
        }

        private async void RefreshSearchBarSource()
        {
            try
            {
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                await System.Threading.Tasks.Task.Run(() =>
                {
                    var textToSearch = srchBar.Text ?? string.Empty;

                    // Matching upper-cases both sides, so "app" matches "Apple". When nothing
                    // matches, only the Index 0 entry is shown instead of an empty list; for
                    // example, "xyz" over ["Select", "Apple"] leaves just "Select".
                    var filteredList = textToSearch == string.Empty
                        ? repeaterItemSource
                        : !repeaterItemSource.Any(x => x.Value.ToUpper().Contains(textToSearch.ToUpper())) ? repeaterItemSource.Where(x => x.Index == 0).ToList() : repeaterItemSource.Where(x => x.Value.ToUpper().Contains(textToSearch.ToUpper())).ToList();

                    // This lambda runs off the UI thread, so the ItemsSource assignment is queued
                    // back onto the main thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        customSharedPickerRepeater.ItemsSource = filteredList;
                    });
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Undefined, "Error in RefreshSearchBarSource", ex);
            }
            finally
            {
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }

        private void pickerOption_Tapped(object sender, EventArgs e)
        {
            try
            {
                var view = sender as View;
                var item = view?.BindingContext as CustomSharedPickerItem;

                if (item != null)
                {
                    // Index is the position in the picker's own source, not in the filtered list,
                    // so the right item is selected whatever filter is active.
                    _PickerMainPage.SelectedIndex = item.Index;

                    CustomNavigation.PopPopUp();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Undefined, "Error in pickerOption_Tapped", ex);
            }
        }

        private void UnfocusSearchBarAndReloadSize()
        {
            try
            {
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                srchBar.Unfocus();
                
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    customSharedPickerRepeater.ItemsSource = repeaterItemSource;
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Undefined, "Error in UnfocusSearchBarAndReloadSize", ex);
            }
            finally
            {
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }
    }
}
