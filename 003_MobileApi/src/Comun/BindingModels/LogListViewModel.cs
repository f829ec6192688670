using MobileApi.SqLite.Tables;
using System.Net;

namespace MobileApi.Comun.BindingModels
{
    public class LogListViewModel
    {
        public string Fecha { get; set; }
        public string Tipo { get; set; }
        public string TipoColor { get; set; }
        public string Excepcion { get; set; }

        public LogListViewModel(LogModel log)
        {
            Fecha = log.Date.ToString("dd/MM/yyyy HH:mm:ss");
            Tipo = log.Type.ToString();
            TipoColor = log.Type == LogType.Error ? "#FF0000" : log.Type == LogType.Warning ? "#FF6600" : "#000000";
            Excepcion = $"<b>{log.Context}</b> {WebUtility.HtmlEncode(log.Description)}";
            if (!string.IsNullOrEmpty(log.Exception))
            {
                Excepcion += $"<br/>{WebUtility.HtmlEncode(log.Exception)}";
            }
        }
    }
}
