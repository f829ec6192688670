namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// One row of the rest analysis table (SchedulerTable2); colours are hex strings.
    /// </summary>
    public class DriverSchedulerTable2RowsBinding
    {
        public string HeaderName { get; set; }
        public string Header { get; set; }
        public string Break { get; set; }
        public string BreakColor { get; set; }
        public string Duration { get; set; }
        public string Description { get; set; }
        public string BackgroundColor { get; set; }
        public string FontColor { get; set; }
    }
}
