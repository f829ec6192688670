namespace MobileApi.Comun
{
    /// <summary>
    /// Kind of a log line (LogModel.Type); the csv log shows it in upper case.
    /// </summary>
    public enum LogType
    {
        Undefined,
        Debug,
        Trace,
        Info,
        Success,
        Log,
        Login,
        Database,
        Warning,
        Alert,
        Error,
        Exception,
        ApplicationError,
        ComunicationError,
        Fatal
    }
}
