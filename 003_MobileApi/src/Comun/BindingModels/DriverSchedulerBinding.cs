/*
 * Builds the display model for a driver schedule screen: a title, a header binding and two tables
 * of rows, with localized text and colors taken from each scheduler block's analysis flag. The
 * thread's UI culture is switched to the language part of the chosen language code before each
 * group of translated strings is read, and set to the application culture at the end. GetTable1
 * and GetTable2 also switch the culture on entry and set it back to the application culture on
 * exit. The constructor therefore sets the language again before reading each table header. Every
 * duration shown goes through FromSecondsToHours.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using MobileApi.WS.Models.DriverScheduleData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class DriverSchedulerBinding
    {
        public CustomHeaderBinding Title { get; set; }

        public DriverSchedulerHeaderBinding Header { get; set; }

        public string Table1Header { get; set; }

        /// <summary>
        /// Filled by GetTable1: a column-label row followed by four driving rows in the order D1_6,
        /// D1_7, D1_2, D1_4.
        /// </summary>
        public List<DriverSchedulerTable1RowsBinding> Table1 { get; set; }

        public string Table2Header { get; set; }

        /// <summary>
        /// Filled by GetTable2: a column-label row followed by the D1_8 and D1_5 rest rows.
        /// </summary>
        public List<DriverSchedulerTable2RowsBinding> Table2 { get; set; }

        /// <summary>
        /// Both culture strings must be names that CultureInfo accepts, or its constructor throws
        /// before the bindings are complete.
        /// </summary>
        public DriverSchedulerBinding(DriverSchedulerDataModelBlock1AndBlock2 model, string DbPath,LanguageModel culture,string applicationCulture)
        {
            // Keeps only the text before the first hyphen, so "es-ES" becomes "es". A code with no
            // hyphen is used whole.
            var lang = culture.Code.Split('-')[0];
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);

            Title = new CustomHeaderBinding(
                Translations.planificador,
                LocalResources.planificador_blanco);

            Header = new DriverSchedulerHeaderBinding(model, DbPath, lang,applicationCulture);

            // Tabla 1

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);

            // Read in the chosen language because the line above resets the UI culture, which
            // GetTable1 later leaves at the application culture.
            Table1Header = Translations.Anlisis_Conducciones;

            Table1 = GetTable1(model, lang,applicationCulture);

            // Tabla 2

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);

            // Needs the reset just above, because GetTable1 ends by switching to the application
            // culture.
            Table2Header = Translations.Analisis_Descansos;

            Table2 = GetTable2(model, lang,applicationCulture);

            // Leaves the thread in the application culture so text read after construction is not
            // in the schedule's language.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(applicationCulture);
        }

        private List<DriverSchedulerTable1RowsBinding> GetTable1(DriverSchedulerDataModelBlock1AndBlock2 model, string culture,string applicationCulture)
        {
            // Colors are hex strings; red is taken from Xamarin's Color.Red as hex so it matches
            // the platform's red.
            var blockColor = "#000000";
            var backgroundColor = "#284d79";
            var whiteColor = "#FFFFFF";
            var greenColor = "#088A08";
            var redColor = Color.Red.ToHex();

            // Only resource lookups through Translations follow the UI culture. Number and date
            // formatting follow CurrentCulture, which is never changed here.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);

            // Row one is the dark-background, white-text label row. Each data row after it is
            // colored green only when its block's Analysis_Flag is exactly "Green"
            // (case-sensitive); any other value, including null, gives red.
            var Table1 = new List<DriverSchedulerTable1RowsBinding>()
            {
                new DriverSchedulerTable1RowsBinding()
                {
                    BackgroundColor = backgroundColor,
                    Description = Translations.Events,
                    DurationColor = whiteColor,
                    Duration = Translations.Conduccin_realizable_ahora,
                    Header = string.Empty,
                    HeaderName = string.Empty,
                    FontColor = whiteColor
                }
            };

            // D1_6
            Table1.Add(new DriverSchedulerTable1RowsBinding()
            {
                HeaderName = "[D1_6]",
                Header = Translations.Continuous_driving,
                Duration = FromSecondsToHours(model.D1_6_Scheduler.Analysis_LackDriving),
                BackgroundColor = whiteColor,
                Description = string.Format(Translations.Ultimo_periodo_conduccin, FromSecondsToHours(model.D1_6_Scheduler.ContinuousDrivingPeriodDuration)),
                DurationColor = model.D1_6_Scheduler.Analysis_Flag == ("Green") ? greenColor : redColor,
                FontColor = blockColor
            });

            // D1_7
            Table1.Add(new DriverSchedulerTable1RowsBinding()
            {
                HeaderName = "[D1_7]",
                Header = Translations.Daily_Driving,
                Duration = FromSecondsToHours(model.D1_7_Scheduler.Analysis_LackDriving),
                DurationColor = model.D1_7_Scheduler.Analysis_Flag == ("Green") ? greenColor : redColor,
                Description = string.Format(Translations.Ultima_conduccin_diaria,
                   FromSecondsToHours(model.D1_7_Scheduler.ActualDailyDriveDuration),
                    model.D1_7_Scheduler.DailyDrivesMoreThan9.ToString(),
                    model.D1_7_Scheduler.AvailabledailyDrivesMoreThan9.ToString()) +
                    " " + (model.D1_7_Scheduler.DrivingType ? Translations.Team : Translations.Single),
                BackgroundColor = whiteColor,
                FontColor = blockColor
            });

            // D1_2
            Table1.Add(new DriverSchedulerTable1RowsBinding()
            {
                HeaderName = "[D1_2]",
                Header = Translations.Weekly_drive,
                Duration = FromSecondsToHours(model.D1_2_Scheduler.Analysis_LackDriving),
                DurationColor = model.D1_2_Scheduler.Analysis_Flag == ("Green") ? greenColor : redColor,
                Description = string.Format(Translations.Ultima_conduccin_semanal,
                FromSecondsToHours(model.D1_2_Scheduler.UsedWeeklyDrive),
                FromSecondsToHours(model.D1_2_Scheduler.FreeWeeklyDrive)),
                BackgroundColor = whiteColor,
                FontColor = blockColor
            });

            // D1_4
            Table1.Add(new DriverSchedulerTable1RowsBinding()
            {
                HeaderName = "[D1_4]",
                Header = Translations.Fornight_drive,
                Duration = FromSecondsToHours(model.D1_4_Scheduler.Analysis_LackDriving),
                DurationColor = model.D1_4_Scheduler.Analysis_Flag == ("Green") ? greenColor : redColor,
                Description = string.Format(Translations.Ultima_conduccin_bisemanal,
                    FromSecondsToHours(model.D1_4_Scheduler.UsedFortnightDrive),
                    FromSecondsToHours(model.D1_4_Scheduler.FreeFortnightDrive)),
                BackgroundColor = whiteColor,
                FontColor = blockColor
            });

            // Sets the application culture on exit, so a caller that reads translations after this
            // call gets the application language.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(applicationCulture);

            return Table1;
        }


        /// <summary>
        /// Hours come from the floored TotalHours, so spans past a day are not wrapped. For
        /// example, 1 day 2 h 5 min gives TotalHours 26.08, which floors to 26, so the result is
        /// "26:05h". Seconds are dropped.
        /// </summary>
        private string FromSecondsToHours(TimeSpan span)
        {
            var hh = Convert.ToInt32(Math.Floor(span.TotalHours));

            // The "00" format pads to at least two digits and does not truncate, so 120 hours
            // prints as "120".
            return $"{hh.ToString("00")}:{span.Minutes.ToString("00")}h";
        }

        /// <summary>
        /// Same culture handling as GetTable1. Each Break text depends on the block's state, not
        /// only on its color.
        /// </summary>
        private List<DriverSchedulerTable2RowsBinding> GetTable2(DriverSchedulerDataModelBlock1AndBlock2 model, string culture,string applicationCulture)
        {
            var blockColor = "#000000";
            var backgroundColor = "#284d79";
            var whiteColor = "#FFFFFF";
            var greenColor = "#088A08";
            var redColor = Color.Red.ToHex();

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);

            // Unlike GetTable1, the label row is added with Add rather than in the collection
            // initializer. Either way, it ends up first.
            var Table2 = new List<DriverSchedulerTable2RowsBinding>();

            // In the D1_8 row, a "Green" flag shows the restriction text with Analysis_Difference,
            // and any other flag shows the next rest time. Duration is left blank whenever it
            // formats as "00:00h", which covers any span under one minute. In the D1_5 row, Break
            // is chosen by Analysis_Restrictions_Finded, not by the flag, so the text and its
            // color can disagree. In the "dd/MM/yyyy HH:mm" date format, "/" is replaced by the
            // date separator of CurrentCulture, so dates may not show slashes in every culture.
            Table2.Add(new DriverSchedulerTable2RowsBinding()
            {
                HeaderName = string.Empty,
                Header = string.Empty,
                Break = Translations.Siguiente_descanso_empieza,
                BreakColor = whiteColor,
                Duration = Translations.Duracin,
                Description = Translations.Events,
                BackgroundColor = backgroundColor,
                FontColor = whiteColor
            });

            // D1_8
            Table2.Add(new DriverSchedulerTable2RowsBinding()
            {
                HeaderName = "[D1_8]",
                Header = Translations.Daily_Rest_Driver,
                Break = model.D1_8_Scheduler.Analysis_Flag == "Green" ?
                string.Format(Translations.restricciones_depender_cuando, FromSecondsToHours(model.D1_8_Scheduler.Analysis_Difference)) :
                string.Format(Translations.periodo_conduccin, model.D1_8_Scheduler.Analysis_NextRest.ToString("dd/MM/yyyy HH:mm")),
                BreakColor = model.D1_8_Scheduler.Analysis_Flag == ("Green") ? greenColor : redColor,
                Duration = FromSecondsToHours(model.D1_8_Scheduler.Analysis_Duration) == "00:00h" ? string.Empty :
                FromSecondsToHours(model.D1_8_Scheduler.Analysis_Duration),
                Description = string.Format(Translations.Ultimo_descanso_diario,
                model.D1_8_Scheduler.LastDailyRestDateTime.ToString("dd/MM/yyyy HH:mm"), FromSecondsToHours(model.D1_8_Scheduler.LastDailyRestDuration),
                model.D1_8_Scheduler.ReducedDailyRestNumber.ToString(),
                model.D1_8_Scheduler.AvailableReducedDailyRest.ToString(),
                model.D1_8_Scheduler.NextRestBegin.ToString("dd/MM/yyyy HH:mm")),
                BackgroundColor = whiteColor,
                FontColor = blockColor
            });

            // D1_5
            Table2.Add(new DriverSchedulerTable2RowsBinding()
            {
                HeaderName = "[D1_5]",
                Header = Translations.Weekly_long_h,
                Break = model.D1_5_Scheduler.Analysis_Restrictions_Finded == false ? Translations.restricciones_Lleva_descanso :
                string.Format(Translations.periodo_conduccin_semanal, model.D1_5_Scheduler.NextWeeklyLongRest.ToString("dd/MM/yyyy HH:mm"), FromSecondsToHours(model.D1_5_Scheduler.Analysis_Difference)),
                BreakColor = model.D1_5_Scheduler.Analysis_Flag == ("Green") ? greenColor : redColor,
                Duration = string.Format(Translations.Siguiente_descanso_obligatorio, FromSecondsToHours(model.D1_5_Scheduler.Analysis_Duration)),
                Description = string.Format(Translations.Longitud_semanal_desde,
                FromSecondsToHours(model.D1_5_Scheduler.UsedWeeklyLong),
                FromSecondsToHours(model.D1_5_Scheduler.FreeWeeklyLong),
                model.D1_5_Scheduler.NextWeeklyLongRest.ToString("dd/MM/yyyy HH:mm")),
                BackgroundColor = whiteColor,
                FontColor = blockColor
            });

            // Sets the application culture on exit, as GetTable1 does. This leaves the
            // constructor's final reset redundant but harmless.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(applicationCulture);

            return Table2;
        }
    }
}
