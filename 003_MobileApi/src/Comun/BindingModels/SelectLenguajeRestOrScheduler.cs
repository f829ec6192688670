/*
 * Prepares the language-choice screen shared by the weekly rest analysis and the scheduler. The
 * screen type picks the header title and image. The rest of the screen is the same for both: a
 * prompt, a fixed list of report languages, a continue button and a loading message.
 */
namespace MobileApi.Comun.BindingModels
{
    using System.Collections.Generic;
    using System.Linq;
    using MobileApi.Comun.Enums;
    using MobileApi.Traducciones;

    public class SelectLenguajeRestOrScheduler
    {
        public CustomHeaderBinding Header { get; set; }
        public List<LanguageModel> Languajes { get; set; }
        public string SelectText { get; set; }
        public CustomButtonWithPictureBinding ButtonText { get; set; }
        public string LoadingText { get; set; }

        public SelectLenguajeRestOrScheduler(SchedulerOrRestType type)
        {
            // Only Rest selects the rest-analysis title and image. Any other SchedulerOrRestType
            // value gets the scheduler ones.
            var title = type == SchedulerOrRestType.Rest ? Translations.head_week_rest_analysis : Translations.planificador;
            var image = type == SchedulerOrRestType.Rest ? LocalResources.next_resize : LocalResources.go_to_scheduler;

            this.Header = new CustomHeaderBinding(title, image);
            this.SelectText = Translations.idioma_informe;
            this.Languajes = this.LoadLanguajesList();
            this.ButtonText = new CustomButtonWithPictureBinding(Translations.continue_string, LocalResources.next);
            this.LoadingText = Translations.loading_driver_data;
        }

        /// <summary>
        /// Returns thirteen fixed name and culture-code pairs, re-sorted by their Languaje property
        /// with the default string comparer. The order given in the source therefore does not
        /// decide the displayed order.
        /// </summary>
        private List<LanguageModel> LoadLanguajesList()
        {
            return new List<LanguageModel>()
            {
                new LanguageModel("English", "en-EN"),
                new LanguageModel("Deutsch", "de-DE"),
                new LanguageModel("Français", "fr-FR"),
                new LanguageModel("Italiano", "it-IT"),
                new LanguageModel("Español", "es-ES"),
                new LanguageModel("Български", "bg-BG"),
                new LanguageModel("Czech", "cs-CS"),
                new LanguageModel("Dansk", "da-DA"),
                new LanguageModel("Magyar", "hu-HU"),
                new LanguageModel("Nederlands", "nl-NL"),
                new LanguageModel("Polski", "pl-PL"),
                new LanguageModel("Português", "pt-PT"),
                new LanguageModel("Русский", "ru-RU"),
            }.OrderBy(x => x.Languaje).ToList();
        }
    }
}
