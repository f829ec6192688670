/*
 * Lets the user pick a trailer as one step of a login flow. Each time the page appears it checks
 * the token, shows the loading layout and runs GetTrailers. GetTrailers reads the logged account
 * from the local database, asks the web API for that account's trailers and adds the account's
 * assigned trailer to them. It then fills the combo with an "unknown trailer" entry at the top,
 * followed by the trailer labels. The confirm button turns the combo selection back into a
 * trailer, records its ID in the shared LoginStepsModel and opens the driver page. The back button
 * pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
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
    public partial class SelectTrailerPage : NorleliaView
    {
        /// <summary>
        /// Sorted by label; index i here is combo index i + 1, because combo entry 0 is the
        /// "unknown trailer" entry.
        /// </summary>
        List<TrailerModel> _trailerList;
        public const LogContext _context = LogContext.SelectTrailerPage;

        MobileApi.Comun.Models.LoginStepsModel _loginSteps;

        /// <summary>
        /// Builds a new DBPathService on every read, so each repository and API call below asks for
        /// the path again.
        /// </summary>
        static string DbPath
        {
            get
            {
                DBPathService dBPathService = new DBPathService();

                return dBPathService.GetDBPath();
            }
        }

        public SelectTrailerPage(LoginStepsModel loginSteps)
        {
            InitializeComponent();
            BindingContext = new MobileApi.Comun.BindingModels.SelectTrailerBinding();
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
            _loginSteps = loginSteps;

            this.selectTrailer.IsVisible = true;
        }

        /// <summary>
        /// The layouts are reset here as well as in the constructor, so the page shows the loading
        /// layout again each time it returns.
        /// </summary>
        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(LogContext.SelectTrailerPage);
            this.loadedLayout.IsVisible = false;
            this.loadingLayout.IsVisible = true;
            this.selectTrailer.IsVisible = true;
            GetTrailers();
            base.OnAppearing();
        }

        /// <summary>
        /// async void: the page does not wait for this to finish, so the combo stays empty until
        /// the API call completes.
        /// </summary>
        async void GetTrailers()
        {
            try
            {
                _trailerList = new List<TrailerModel>();
                this.SelectTrailerCombo.ItemsSource = null;
                // Stays 0, the "unknown trailer" entry, when there is no account or no valid
                // assigned trailer.
                int comboIndex = 0;
                LogedAccountClass account = new LogedAccountRepository(DbPath).GetLoggedAccount();
                if (account != null)
                {
                    GetTrailerModel getTrailerModel = new GetTrailerModel()
                    {
                        UserId = account.UserId,
                        Numcli = account.Numcli
                    };

                    var api = new MobileApi.WS.MobileApi(DbPath);

                    var resultTrailes = await api.GetTrailers(getTrailerModel);

                    if(resultTrailes != null)
                    {
                        if (resultTrailes.Trailers != null)
                        {
                            _trailerList.AddRange(resultTrailes.Trailers.OrderBy(x => x.Label));
                        }
                    }

                    // An ID of -1 is treated as having no assigned trailer.
                    if (account.AsignedTrailer != null && account.AsignedTrailer.ID != -1)
                    {
                        if (!_trailerList.Any(x => x.ID == account.AsignedTrailer.ID))
                        {
                            _trailerList.Add(account.AsignedTrailer);
                            // The list is sorted again so the added trailer takes its place by
                            // label rather than at the end.
                            _trailerList = _trailerList.OrderBy(x => x.Label).ToList();
                        }
                        // The +1 skips the "unknown" entry. For example, with A (ID 7) and B (ID
                        // 5) and assigned ID 5, B sits at list index 1, so the combo index is 2.
                        comboIndex = _trailerList.Select(x => x.ID).ToList().IndexOf(account.AsignedTrailer.ID) + 1;
                    }
                }

                List<string> trailerString = new List<string>()
                {
                    Translations.unknown_trailer
                };
                trailerString.AddRange(_trailerList.Select(x => x.Label));
                this.SelectTrailerCombo.ItemsSource = trailerString;
                this.SelectTrailerCombo.SelectedIndex = comboIndex;
                // When the login steps lock vehicle selection, the user can still see the
                // preselected trailer but cannot change it.
                if (_loginSteps.VehicleSelectionLocked)
                {
                    SelectTrailerCombo.IsEnabled = false;
            }
                else
                {
                    SelectTrailerCombo.IsEnabled = true;
                }
            }
            catch(Exception ex)
            {
                // On any failure, only the "unknown trailer" entry is offered, and _trailerList
                // keeps whatever it held at that point.
                List<string> trailerString = new List<string>()
                {
                    Translations.unknown_trailer
                };
                this.SelectTrailerCombo.ItemsSource = trailerString;
                this.SelectTrailerCombo.SelectedIndex = 0;
                new LogRepository(DbPath).SaveLog(LogContext.SelectTrailerPage, LogType.Error, "Error in GetTrailers", ex);
            }
            // Runs after both the success path and the failure path, so the loading layout is
            // always swapped out.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        void btnRight_Clicked(object sender, EventArgs e)
        {
            try
            {
                TrailerModel trailerModel = new TrailerModel();
                // Index 0 keeps a default TrailerModel, which stands for "unknown trailer". Any
                // other index maps back to the list by subtracting one.
                if (SelectTrailerCombo.SelectedIndex != 0)
                {
                    trailerModel = _trailerList[SelectTrailerCombo.SelectedIndex - 1];
                }

                SaveTrailerAndContinue(trailerModel);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SelectTrailerPage, LogType.Error, "Error in btnSelect_Clicked", ex);
                return;
            }
        }

        void SaveTrailerAndContinue(TrailerModel trailerModel)
        {
            try
            {
                // Writes the chosen trailer ID into the LoginStepsModel shared with the earlier
                // steps. The same instance is then passed on to SelectDriverPage.
                _loginSteps.GoToDriverStep(trailerModel.ID);
                
                CustomNavigation.PushPage(new SelectDriverPage(_loginSteps));
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SelectTrailerPage, LogType.Error, "Error in btnSelect_Clicked", ex);
                return;
            }
        }

        /// <summary>
        /// Goes back to the previous login step without saving a trailer.
        /// </summary>
        void btnLeft_Clicked(object sender, EventArgs e)
        {
            CustomNavigation.PopPage();
        }
    }
}
