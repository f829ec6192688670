/*
 * Shows the selected state's name and colour, read from the local database through
 * CommonRepository, and offers shortcuts to change state or go home. Every instance shares one
 * static binding, so StateChangedOnModal can refresh the view without a reference to it, while
 * OnAppearing and OnMeasure re-read the state to follow changes made elsewhere.
 */
#region Using Directives

using FFImageLoading.Svg.Forms;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using System;
using ValvoLor.Pages.Config;
using ValvoLor.Pages.Home;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomMenuView : Grid
	{
        #region Calculated Properties

        /// <summary>
        /// Creates a new DBPathService on every access, so each repository call resolves the path
        /// again.
        /// </summary>
        static string DbPath => new DBPathService().GetDBPath();

        #endregion

        #region Local Data

        /// <summary>
        /// Static and shared by all instances; the last constructor or OnAppearing call decides
        /// which view it feeds.
        /// </summary>
        private static CustomMenuBinding _binding;

        #endregion

        #region Constructor Method

        public CustomMenuView()
		{
			InitializeComponent();

			_binding = new CustomMenuBinding(new CommonRepository(DbPath).GetSelectedState());
			BindingContext = _binding;

			frmChangeColor.Background = ColorUtils.StatesBackground();
		}

		#endregion

		#region Data & Properties

		public static void StateChangedOnModal()
		{
			var selectedState = new CommonRepository(DbPath).GetSelectedState();

			// Stays null until a view is built, so there is nothing to update before then.
			if (_binding != null)
			{
				_binding.State = selectedState.StateName;
				_binding.StateColor = selectedState.HexColor;
			}
		}


		#endregion

		#region Protected Data

		public void OnAppearing()
        {
			_binding = new CustomMenuBinding(new CommonRepository(DbPath).GetSelectedState());
			BindingContext = _binding;
		}
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			var selectedState = new CommonRepository(DbPath).GetSelectedState();
			// Relies on the constructor having set _binding before any measure pass.
			_binding.State = selectedState.StateName;
			_binding.StateColor = selectedState.HexColor;
			return base.OnMeasure(widthConstraint, heightConstraint);
		}
		#endregion

		#region User Events

		private void btnChangeState_Tapped(object sender, EventArgs e)
		{
			CustomNavigation.ShowPopUp(new ChangeStatePopUp());
		}
		private void btnHome_Tapped(object sender, EventArgs e)
		{
				CustomNavigation.SetMainLogedPage(new MainMenuPage(null));
		}

		#endregion
	}
}
