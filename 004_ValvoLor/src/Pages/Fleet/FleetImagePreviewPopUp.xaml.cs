/*
 * Shows one fleet image and its name in a popup, building the picture from the image's byte
 * content. If filling the controls throws, the error is written to the local log through a
 * repository opened at the database path.
 */
using System;
using System.IO;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FleetImagePreviewPopUp : PopupPage
{
    const LogContext _context = LogContext.FleetImageViewer;
    private readonly string DbPath;
    public FleetImagePreviewPopUp(FleetImage imageSource)
    {
        // Set before LoadData runs, because its error handler needs the path.
        DbPath = new Services.DBPathService().GetDBPath();
        InitializeComponent();
        frmColor.Background = ColorUtils.EnabledBackground();
        LoadData(imageSource);
    }
    private void LoadData(FleetImage imageSource)
    {
        try
        {
            lblName.Text = imageSource.Name;
            var content = imageSource.Content;
            // The factory opens a new MemoryStream over the captured bytes each time it is called.
            imgImg.Source = ImageSource.FromStream(() => new MemoryStream(content));
        }
        catch(Exception ex)
        {
            new LogRepository(DbPath).SaveLog(LogContext.FleetImageViewer, LogType.Error, "Error in LoadData", ex);
        }
    }
}
