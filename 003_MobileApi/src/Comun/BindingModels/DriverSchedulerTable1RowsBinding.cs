namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// One row of the driving analysis table (SchedulerTable1); colours are hex strings.
    /// </summary>
    public class DriverSchedulerTable1RowsBinding
    {
        public string HeaderName { get; set; }
        public string Header { get; set; }
        public string Duration { get; set; }
        public string DurationColor { get; set; }
        public string Description { get; set; }
        public string BackgroundColor { get; set; }
        public string FontColor { get; set; }
    }
}
