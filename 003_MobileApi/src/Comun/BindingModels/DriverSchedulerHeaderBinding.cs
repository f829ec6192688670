/*
 * Header of the driver schedule report: driver, vehicle, date of the analysis, co-driver (only when driving as a
 * team) and the driving mode, written in the report's language.
 */
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS.Models.DriverScheduleData;
using System;
using System.Globalization;
using System.Threading;

namespace MobileApi.Comun.BindingModels
{
    public class DriverSchedulerHeaderBinding
    {
        public string Header1 { get; set; }
        public string Header2 { get; set; }
        public string Header3 { get; set; }
        public string Header4 { get; set; }
        public bool Header4IsVisible { get; set; }
        public string Header5 { get; set; }

        public DriverSchedulerHeaderBinding(DriverSchedulerDataModelBlock1AndBlock2 model, string DbPath, string culture, string applicationCulture)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);

            var account = new LogedAccountRepository(DbPath).GetLoggedAccount();
            var teamDriver = account?.AsignedTeamDriver;

            Header1 = $"{Translations.driver}: {account?.AsignedDriver?.Name}";
            Header2 = $"{Translations.vehicle}: {account?.AsignedVehicle?.Label}";
            Header3 = $"{Translations.fecha_hora}: {DateTime.Now.ToString("dd/MM/yyyy HH:mm")}";
            Header4IsVisible = teamDriver != null && teamDriver.ID > 0;
            Header4 = Header4IsVisible ? $"{Translations.co_driver}: {teamDriver.Name}" : string.Empty;
            Header5 = model.D1_7_Scheduler != null && model.D1_7_Scheduler.DrivingType ? Translations.Team : Translations.Single;

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(applicationCulture);
        }
    }
}
