/*
 * Shows the options of a CustomSharedPicker in a popup and writes the tapped option back to that
 * picker. The constructor keeps the owning picker and shows the loading layout. OnAppearing then
 * calls LoadData, which copies the picker's ItemsSource into indexed items for the repeater and
 * switches to the loaded layout. Tapping an entry sets the picker's SelectedIndex and closes the
 * popup. Errors in either step are saved to the SQLite log rather than thrown.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSharedPickerPopUp : PopupPage
    {
        string DbPath;
        const LogContext _context = LogContext.CustomSharedPicker;

        CustomSharedPicker _PickerMainPage;
        public CustomSharedPickerPopUp(CustomSharedPicker pickerPage)
        {
            DbPath = new DBPathService().GetDBPath();
            _PickerMainPage = pickerPage;
            InitializeComponent();
            frmColor.Background = ColorUtils.EnabledBackground();

            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        public void LoadData()
        {
            try
            {
                List<CustomSharedPickerItem> itemsList = new List<CustomSharedPickerItem>();
                // Each item keeps its position i, so a tap maps straight back to the picker's
                // index. The shown text is the ToString of the source element.
                for (int i = 0; i < _PickerMainPage.ItemsSource.Count; i++)
                {
                    itemsList.Add(new CustomSharedPickerItem(i, _PickerMainPage.ItemsSource[i].ToString()));
                }
                customSharedPickerRepeater.ItemsSource = itemsList;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadData", ex);
            }
            finally
            {
                // This runs in finally, so the loading layout is hidden even when copying the
                // items threw.
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }

        void pickerOption_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The tapped view's BindingContext is an item built in LoadData. A sender that is
                // not a View gives null, and then nothing changes.
                CustomSharedPickerItem selectedItem = (CustomSharedPickerItem)(sender as View)?.BindingContext;
                if (selectedItem !=null)
                {
                    _PickerMainPage.SelectedIndex = selectedItem.Index;
                    CustomNavigation.PopPopUp();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in pickerOption_Tapped", ex);
            }
        }
    }
}
