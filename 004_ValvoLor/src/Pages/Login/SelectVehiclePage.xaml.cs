/*
 * Shows the login step where the user picks a vehicle from a picker holding the logged account's
 * vehicles, then moves on to the trailer or driver step. The constructor reads device settings
 * into a LoginStepsModel. OnAppearing checks the token and reloads the list each time the page
 * shows, with the loading layout visible until the list is filled. The picker's first entry is
 * always the translated unknown vehicle, so picker index i maps to _vehicleList[i - 1], and
 * btnRight_Clicked relies on that offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.DeviceConfiguration;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectVehiclePage : NorleliaView
    {
        /// <summary>
        /// Holds the vehicles in the same order as the picker entries that follow the unknown
        /// entry.
        /// </summary>
        List<VehicleModel> _vehicleList;

        public const LogContext _context = LogContext.SelectVehiclePage;

        /// <summary>
        /// Static, so it is shared by all instances and reassigned by each constructor.
        /// </summary>
        private static string DbPath { get; set; }
        private LoginStepsModel _loginSteps;

        public SelectVehiclePage()
        {
            DbPath = new DBPathService().GetDBPath();

            InitializeComponent();

            BindingContext = new SelectVehicleBinding();

            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;

            // Each setting is negated, so a true argument means changing the vehicle or the driver
            // is not enabled.
            _loginSteps = new LoginStepsModel(
                !new DeviceSettingsRepository(DbPath).ChangeVehicleEnabled(), 
                !new DeviceSettingsRepository(DbPath).ChangeDriverEnabled()
            );
            
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);

            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
            GetVehicles();

            base.OnAppearing();
        }

        /// <summary>
        /// Async void and not awaited, so OnAppearing calls base.OnAppearing before the vehicles
        /// arrive; errors are caught and logged here.
        /// </summary>
        private async void GetVehicles()
        {
            try
            {
                _vehicleList = new List<VehicleModel>();
                SelectVehicleCombo.ItemsSource = null;

                var comboIndex = 0;
                var account = new LogedAccountRepository(DbPath).GetLoggedAccount();
                if (account != null)
                {
                    var getVehiclesRequest = new GetVehiclesModel
                    {
                        UserId = account.UserId,
                        Numcli = account.Numcli,
                    };
                    var vehicles = await new MobileApi.WS.MobileApi(DbPath).GetVehicles(getVehiclesRequest);

                    if (vehicles != null && vehicles.Vehicles != null)
                    {
                        _vehicleList.AddRange(vehicles.Vehicles.OrderBy(x => x.Label));
                    }

                    // An assigned vehicle with ID -1 or flagged unknown leaves the picker on index
                    // 0, the unknown entry.
                    if (account.AsignedVehicle.ID != -1 && !account.AsignedVehicle.IsUnknown)
                    {
                        // If the server list lacks the assigned vehicle, it is added and the list
                        // re-sorted so picker order stays alphabetical.
                        if (!_vehicleList.Any(x => x.ID == account.AsignedVehicle.ID))
                        {
                            _vehicleList.Add(account.AsignedVehicle);
                            _vehicleList = _vehicleList.OrderBy(x => x.Label).ToList();
                        }
                        // Adds 1 for the leading unknown entry. For example, with labels A, B, C
                        // and B assigned, IndexOf gives 1 and the picker selects 2.
                        comboIndex = _vehicleList.Select(x => x.ID).ToList().IndexOf(account.AsignedVehicle.ID) + 1;
                    }
                }


                var vehicleListAux = new List<string>
                {
                    Translations.unknown_vehicle
                };

                vehicleListAux.AddRange(_vehicleList.Select(x => x.Label));
                SelectVehicleCombo.ItemsSource = vehicleListAux;
                SelectVehicleCombo.SelectedIndex = comboIndex;
                // The lock only disables the picker; the preselected vehicle is still shown.
                if (_loginSteps.VehicleSelectionLocked)
                {
                    SelectVehicleCombo.IsEnabled = false;
                }
                else
                {
                    SelectVehicleCombo.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                var vehicleListAux = new List<string>
                {
                    Translations.unknown_vehicle
                };
                SelectVehicleCombo.ItemsSource = vehicleListAux;
                SelectVehicleCombo.SelectedIndex = 0;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetVehicles", ex);
            }

            // Runs after both the success and the error path, so the page never stays on the
            // loading layout.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        void btnRight_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Index 0 keeps this new VehicleModel as the choice.
                var vehicle = new VehicleModel();
                if (SelectVehicleCombo.SelectedIndex != 0)
                {
                    vehicle = _vehicleList[SelectVehicleCombo.SelectedIndex - 1];
                }

                // Only a known vehicle that can have a trailer goes to the trailer step; every
                // other choice skips straight to the driver step.
                if (!vehicle.IsUnknown && vehicle.CanHaveTrailer)
                {
                    // The count passed excludes the unknown picker entry.
                    _loginSteps.GoToTrailerStep(vehicle.IsUnknown ? -1 : vehicle.ID, vehicle.IsUnknown, _vehicleList.Count());
                    CustomNavigation.PushPage(new SelectTrailerPage(_loginSteps));
                }
                else
                {
                    _loginSteps.GoToDriverStepJumpingTrailer(vehicle.IsUnknown ? -1 : vehicle.ID, vehicle.IsUnknown, _vehicleList.Count());
                    CustomNavigation.PushPage(new SelectDriverPage(_loginSteps));
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnSelect_Clicked", ex);
            }
        }

        void btnLeft_Clicked(object sender, EventArgs e)
        {
            CustomNavigation.PopPage();
        }
    }
}
