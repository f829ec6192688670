namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// A report language: its name as shown and its culture code (e.g. "es-ES").
    /// </summary>
    public class LanguageModel
    {
        public string Languaje { get; set; }

        public string Code { get; set; }

        public LanguageModel(string languaje, string code)
        {
            Languaje = languaje;
            Code = code;
        }

        /// <summary>The pickers show an item by its text.</summary>
        public override string ToString() => Languaje;
    }
}
