/*
 * Prepares the report-request screen: translated headers, a get-report button, a loading message
 * and a sorted list of report languages. The days heading is one translated sentence split around
 * the capital letter X, giving the text before and after the day count so a number can sit between
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class SelectLenguajeMenuBinding
    {
        public string DatesHeader { get; set; }

        public string Header { get; set; }

        public CustomButtonWithPictureBinding Button { get; set; }

        public List<LanguageModel> Languajes { get; set; }

        public string LoadingReport { get; set; }

        public string InformesHeader { get; set; }

        public string GraficosHeader { get; set; }

        public string DaysHeader1 { get; set; }

        public string DaysHeader2 { get; set; }

        public SelectLenguajeMenuBinding()
        {
            Header = Translations.idioma_informe;
            Button = new CustomButtonWithPictureBinding(Translations.obtener_informe, LocalResources.next);
            Languajes = LoadLanguajesList();
            // Joins two translations with a CRLF so the message shows on two lines.
            LoadingReport = $"{Translations.generando_informe_s3}\r\n{Translations.recibira_notificacion}";
            InformesHeader = Translations.resumen_actividades;
            GraficosHeader = Translations.grafico_diario;
            DatesHeader = Translations.seleccionar_fechas;

            // With a text like "Last X days" the parts are "Last" and "days", trimmed; with no X
            // the whole text goes to DaysHeader1 and DaysHeader2 is empty; parts after a second X
            // are dropped. Only capital X splits.
            var days = Translations.ultimos_dias_descarga.Split('X').Select(x => x.Trim()).ToArray();
            DaysHeader1 = days[0];
            DaysHeader2 = days.Count() > 1 ? days[1] : string.Empty;
        }

        List<LanguageModel> LoadLanguajesList()
        {
            var lst = new List<LanguageModel>
            {
                new LanguageModel("English","en-EN"),
                new LanguageModel("Deutsch","de-DE"),
                new LanguageModel("Français","fr-FR"),
                new LanguageModel("Italiano","it-IT"),
                new LanguageModel("Español","es-ES"),
                new LanguageModel("Български","bg-BG"),
                new LanguageModel("Czech","cs-CS"),
                new LanguageModel("Dansk","da-DA"),
                new LanguageModel("Magyar","hu-HU"),
                new LanguageModel("Nederlands","nl-NL"),
                new LanguageModel("Polski","pl-PL"),
                new LanguageModel("Português","pt-PT"),
                new LanguageModel("Русский","ru-RU")
            };

            // Sorted by each LanguageModel's Languaje value with default string ordering, so the
            // shown order can differ from the order written above.
            return lst.OrderBy(x => x.Languaje).ToList();
        }
    }
}
