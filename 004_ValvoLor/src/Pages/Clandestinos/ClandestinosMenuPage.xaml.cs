/*
 * Menu page for clandestine checks with three buttons that each push a page. Creating a new check
 * first reads the logged account. If the assigned vehicle is a known vehicle of a trailer-needing
 * type, the button refuses with a snackbar until a trailer is assigned.
 */
using MobileApi.Comun;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Pages.Clandestinos;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Clandestinos
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClandestinosMenuPage : NorleliaView
	{
        #region OnLoad
        // Variables
        const LogContext _context = LogContext.ClanestinesCheck;

        /// <summary>
        /// Static and set by each constructor; read when the create-check button is tapped.
        /// </summary>
        static string DbPath;

        public ClandestinosMenuPage()
		{
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            BindingContext = new MobileApi.Comun.BindingModels.ClandestinosMenuPageBinding();
        }
        #endregion

        #region Cilck events
        private void btnDocuments_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new ClandestinosDocumentsPage());
        }

        private void btnCheckList_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new ClandestinosCheckListPage());
        }

        private void btnCreateCheck_Tapped(object sender, EventArgs e)
        {
            LogedAccountClass loggedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();
            // Vehicle types that need an assigned trailer before a check can be created.
            List<MobileApi.Comun.Enums.IdentifierType> IdentifiersForTrailer = new List<MobileApi.Comun.Enums.IdentifierType>() {
                MobileApi.Comun.Enums.IdentifierType.SEMIREMOLQUE,
                MobileApi.Comun.Enums.IdentifierType.VehiculoFBA}.ToList();
            // With no assigned vehicle, or an unknown one, the trailer requirement is skipped and
            // the check page opens.
            if (loggedAccount.AsignedVehicle != null &&
                !loggedAccount.AsignedVehicle.IsUnknown &&
                IdentifiersForTrailer.Contains((MobileApi.Comun.Enums.IdentifierType)loggedAccount.AsignedVehicle.VehicleType))
            {
                // A trailer ID of -1 counts the same as no trailer. The snackbar is shown and the
                // user stays on this menu.
                if(loggedAccount.AsignedTrailer ==null || loggedAccount.AsignedTrailer.ID == -1)
                {
                    new NotificationService().ShowToast(Translations.clandestines_semi_required, ToastDuration.Short, ToastType.SnackBar);
                    return;
                }
            }
            CustomNavigation.PushPage(new ClandestinosCheckPage());
        }
        #endregion
    }
}
