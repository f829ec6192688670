/*
 * Creates the travels page and loads its layout from XAML when the page is constructed.
 */
using MobileApi.Domain;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SignaturePad.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Rg.Plugins.Popup.Services;
using System.Security.Cryptography.X509Certificates;
using ValvoLor.Pages.AddDocuments;
using ValvoLor.Helpers;

 namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelsPage : NorleliaView
    {
        public TravelsPage()
        {
            // Builds the XAML elements and assigns their named fields, so it must run before any
            // code uses those elements.
            InitializeComponent();
        }

    }
}
