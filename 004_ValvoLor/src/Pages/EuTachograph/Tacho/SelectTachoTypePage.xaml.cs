/*
 * Lets the user choose which tachograph generation to read and opens the device selection page for
 * that generation. The constructor builds the page from its XAML and sets a
 * SelectTachoTypePageBinding as the binding context. That binding's G1, G2 and G2V2 properties
 * feed the three picture buttons. Each time the page is shown, the login token is checked using
 * this page's log context, and every size change copies the current navigation orientation into
 * the binding. Tapping a button pushes a new SelectTachoDevicePage carrying the matching
 * TachoType.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using System;
using ValvoLor.Helpers;
using ValvoLor.Readers.Tacho;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph.Tacho
{
    /// <summary>
    /// This is the page where the tachograph type to read is selected.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectTachoTypePage : NorleliaView
    {
        /// <summary>
        /// Viewmodel for this page
        /// </summary>
        SelectTachoTypePageBinding _binding;

        /// <summary>
        /// Context for the LOG
        /// </summary>
        LogContext _context = LogContext.SelectTachoTypePage;

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectTachoTypePage()
        {
            InitializeComponent();
            _binding = new SelectTachoTypePageBinding();
            // The three XAML buttons bind to G1, G2 and G2V2 on this object, so it must be the
            // page's BindingContext.
            BindingContext = _binding;
        }

        /// <summary>
        /// When the page appears
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            AppHelper.ValidateTokken(_context);
        }

        /// <summary>
        /// Change page orientation when device size has changed or device rotatation change
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // if we can get the orientation, show the images depending on it
            if (_binding != null)
            {
                // Skipped while _binding is unset; otherwise every resize or rotation refreshes
                // MenuOrientation.
                _binding.MenuOrientation = CustomNavigation.Orientation;
            }

        }

        /// <summary>
        /// Navigate to the device selection page for the chosen tachograph type
        /// </summary>
        void btnG1_Tapped(object sender, System.EventArgs e)
        {
            CustomNavigation.PushPage(new SelectTachoDevicePage(TachoType.G1));
        }

        /// <summary>
        /// Same pattern as btnG1_Tapped: each tap pushes a fresh device page, here for
        /// TachoType.G2.
        /// </summary>
        void btnG2_Tapped(object sender, System.EventArgs e)
        {
            CustomNavigation.PushPage(new SelectTachoDevicePage(TachoType.G2));

        }

        void btnG2V2_Tapped(object sender, System.EventArgs e)
        {
            CustomNavigation.PushPage(new SelectTachoDevicePage(TachoType.G2V2));

        }
    }
}
