/*
 * The weekly rest analysis of the driver, written in the report's language: a header, the weekly
 * rests (table 1, with the GNSS place on G2 cards), the fortnights with their maximums and
 * shortfalls (table 2) and the compensations of the reduced rests (table 3). Colours are hex
 * strings; marked rows show their values in red.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using MobileApi.WS.Models.DriverScheduleData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class DriverRestPageBinding : INotifyPropertyChanged
    {
        const string blockColor = "#000000";
        const string backgroundColor = "#284d79";
        const string whiteColor = "#FFFFFF";

        ScreenOrientation _Orientation { get; set; }

        public CustomHeaderBinding Title { get; set; }

        public DriverRestHeaderBinding Header { get; set; }

        public string Table1Header { get; set; }
        public bool Table1IsG1 { get; set; }
        public bool Table1IsG2 { get; set; }
        public List<DriverRestTable1RowsBinding> Table1 { get; set; }

        public string Table2Header { get; set; }
        public string Table2Explained { get; set; }
        public List<DriverRestTable2RowsBinding> Table2 { get; set; }

        public string Table3Header { get; set; }
        public List<DriverRestTable3RowsBinding> Table3 { get; set; }
        public bool Table3Visible { get; set; }
        public bool NoTable3Visible => !Table3Visible;
        public string NoTable3Message { get; set; }

        public ScreenOrientation Orientation
        {
            get => _Orientation;
            set
            {
                if (_Orientation != value)
                {
                    _Orientation = value;
                    OnPropertyChanged(nameof(Orientation));
                }
            }
        }

        public DriverRestPageBinding(DriverSchedulerDataModel model, LanguageModel culture, string applicationCulture)
        {
            var lang = culture.Code.Split('-')[0];
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);

            Title = new CustomHeaderBinding(Translations.head_week_rest_analysis, LocalResources.weekly_rest);
            Header = new DriverRestHeaderBinding(model);

            Table1Header = Translations.weekly_rest_period;
            Table1IsG2 = model.IsG2;
            Table1IsG1 = !model.IsG2;
            Table1 = GetTable1(model);

            Table2Header = Translations.fortnight + " " + Translations.fortnight_tbl_head;
            Table2Explained = Translations.scheduler_tbl_shortfall_explanation;
            Table2 = GetTable2(model);

            Table3Header = Translations.compensation;
            Table3 = GetTable3(model);
            Table3Visible = Table3.Count > 1;
            NoTable3Message = Translations.without_compensation;

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(applicationCulture);
        }

        private List<DriverRestTable1RowsBinding> GetTable1(DriverSchedulerDataModel model)
        {
            var table = new List<DriverRestTable1RowsBinding>()
            {
                new DriverRestTable1RowsBinding()
                {
                    Index = Translations.scheduler_tbl_index,
                    BeginEnd = Translations.scheduler_tbl_begin_end,
                    Duration = Translations.scheduler_tbl_duration,
                    NaturalWeek = Translations.scheduler_tbl_natural_week,
                    AssignedWeek = Translations.scheduler_tbl_assigned_week,
                    G2CityCountry = Translations.Location,
                    BackgroundColor = backgroundColor,
                    FontColor = whiteColor,
                    IndexColor = whiteColor,
                    FontSize = 11
                }
            };

            foreach (var rest in model.WeeklyRests ?? new List<WeeklyRestNodeModel>())
            {
                table.Add(new DriverRestTable1RowsBinding()
                {
                    Index = rest.Index.ToString(),
                    BeginEnd = $"{rest.Begin.ToString("dd/MM/yyyy HH:mm")} - {rest.End.ToString("dd/MM/yyyy HH:mm")}",
                    Duration = FromMinutesToHours(rest.Duration),
                    NaturalWeek = rest.NaturalWeek.ToString(),
                    AssignedWeek = rest.AssignedWeek.ToString(),
                    G2CityCountry = rest.GNSSCityCountry,
                    BackgroundColor = whiteColor,
                    FontColor = blockColor,
                    IndexColor = rest.MarkRed ? Color.Red.ToHex() : blockColor,
                    FontSize = 11
                });
            }

            return table;
        }

        private List<DriverRestTable2RowsBinding> GetTable2(DriverSchedulerDataModel model)
        {
            var table = new List<DriverRestTable2RowsBinding>()
            {
                new DriverRestTable2RowsBinding()
                {
                    Range = Translations.scheduler_tbl_index,
                    Fornight = Translations.fortnight,
                    Max1 = new DriverRestTextBinding(Translations.scheduler_tbl_duration + " 1", false, whiteColor),
                    Max1FrameColor = blockColor,
                    Max2 = new DriverRestTextBinding(Translations.scheduler_tbl_duration + " 2", false, whiteColor),
                    Period = Translations.scheduler_tbl_shortfall,
                    Type = Translations.scheduler_tbl_type,
                    TypeColor = whiteColor,
                    BackgroundColor = backgroundColor,
                    FontColor = whiteColor
                }
            };

            foreach (var fortnight in model.Fortnights ?? new List<FortnightNodeModel>())
            {
                table.Add(new DriverRestTable2RowsBinding()
                {
                    Range = fortnight.Index,
                    Fornight = fortnight.BeginEndDate,
                    Max1 = new DriverRestTextBinding(fortnight.MaxTime_1, fortnight.MarkRed, blockColor),
                    Max1FrameColor = fortnight.MarkRed ? Color.Red.ToHex() : blockColor,
                    Max2 = new DriverRestTextBinding(fortnight.MaxTime_2, false, blockColor),
                    Period = fortnight.Shortfall,
                    Type = fortnight.Type.ToString(),
                    TypeColor = fortnight.MarkRed ? Color.Red.ToHex() : blockColor,
                    BackgroundColor = whiteColor,
                    FontColor = blockColor
                });
            }

            return table;
        }

        private List<DriverRestTable3RowsBinding> GetTable3(DriverSchedulerDataModel model)
        {
            var table = new List<DriverRestTable3RowsBinding>()
            {
                new DriverRestTable3RowsBinding()
                {
                    Index = new DriverRestTextBinding(Translations.scheduler_tbl_index, false, whiteColor),
                    Duration = Translations.scheduler_tbl_duration,
                    CompensationWith = new DriverRestTextBinding(Translations.scheduler_tbl_compensated_with, false, whiteColor),
                    CompensationDuration = Translations.scheduler_tbl_duration,
                    BackgroundColor = backgroundColor,
                    FontColor = whiteColor
                }
            };

            foreach (var compensation in model.Compensations ?? new List<CompensationNodeModel>())
            {
                bool withoutCompensation = string.IsNullOrEmpty(compensation.CompensatedWith);
                table.Add(new DriverRestTable3RowsBinding()
                {
                    Index = new DriverRestTextBinding(compensation.WeekIndex, false, blockColor),
                    Duration = FromMinutesToHours(compensation.Duration),
                    CompensationWith = new DriverRestTextBinding(withoutCompensation ? Translations.without_compensation : compensation.CompensatedWith, withoutCompensation, blockColor),
                    CompensationDuration = FromMinutesToHours(compensation.CompensatedWithDuration),
                    BackgroundColor = whiteColor,
                    FontColor = blockColor
                });
            }

            return table;
        }

        public static string FromMinutesToHours(int minutes)
        {
            var span = TimeSpan.FromMinutes(minutes);
            var hh = Convert.ToInt32(Math.Floor(span.TotalHours));

            return $"{hh.ToString("00")}:{span.Minutes.ToString("00")}h";
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }

    public class DriverRestHeaderBinding
    {
        public string Driver { get; set; }
        public string DriverName { get; set; }
        public string LastAcivityTitle { get; set; }
        public string LastAcivity { get; set; }
        public string CalculationTitle { get; set; }
        public string Calculation { get; set; }
        public string Diference { get; set; }

        public DriverRestHeaderBinding(DriverSchedulerDataModel model)
        {
            Driver = Translations.driver;
            DriverName = model.DriverName;
            LastAcivityTitle = Translations.ltima_actividad_DESCANSO;
            LastAcivity = model.LastActivity.ToString("dd/MM/yyyy HH:mm");
            CalculationTitle = Translations.fecha_hora;
            Calculation = model.CalculationDate.ToString("dd/MM/yyyy HH:mm");
            Diference = $"{Translations.Diferencia_horas_minutos}: {DriverRestPageBinding.FromMinutesToHours((int)(model.CalculationDate - model.LastActivity).TotalMinutes)}";
        }
    }

    /// <summary>
    /// A cell that shows its text in red (html) when marked, and in black otherwise.
    /// </summary>
    public class DriverRestTextBinding
    {
        public string TextRed { get; set; }
        public bool TextRedVisible { get; set; }
        public string TextBlack { get; set; }
        public bool TextBlackVisible => !TextRedVisible;
        public string TextBlackColor { get; set; }

        public DriverRestTextBinding(string text, bool markRed, string fontColor)
        {
            TextRedVisible = markRed;
            TextRed = markRed ? $"<font color=\"#FF0000\">{text}</font>" : string.Empty;
            TextBlack = text;
            TextBlackColor = fontColor;
        }
    }

    public class DriverRestTable1RowsBinding
    {
        public string Index { get; set; }
        public string IndexColor { get; set; }
        public string BeginEnd { get; set; }
        public string Duration { get; set; }
        public string NaturalWeek { get; set; }
        public string AssignedWeek { get; set; }
        public string G2CityCountry { get; set; }
        public string BackgroundColor { get; set; }
        public string FontColor { get; set; }
        public double FontSize { get; set; }
    }

    public class DriverRestTable2RowsBinding
    {
        public string Range { get; set; }
        public string Fornight { get; set; }
        public DriverRestTextBinding Max1 { get; set; }
        public string Max1FrameColor { get; set; }
        public DriverRestTextBinding Max2 { get; set; }
        public string Period { get; set; }
        public string Type { get; set; }
        public string TypeColor { get; set; }
        public string BackgroundColor { get; set; }
        public string FontColor { get; set; }
    }

    public class DriverRestTable3RowsBinding
    {
        public DriverRestTextBinding Index { get; set; }
        public string Duration { get; set; }
        public DriverRestTextBinding CompensationWith { get; set; }
        public string CompensationDuration { get; set; }
        public string BackgroundColor { get; set; }
        public string FontColor { get; set; }
    }
}
