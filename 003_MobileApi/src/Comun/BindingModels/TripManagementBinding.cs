/*
 * Two header bindings for the fleet trip lists, one for loads and one for travels. Each sets a
 * translated heading and the text for an empty list after the FleetBaseBinding constructor has
 * run.
 */
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class LoadsHeaderBinding : FleetBaseBinding
    {
        public CustomHeaderBinding Loads { get; set; }

        public string NoLoadsAvailable { get; set; }

        public LoadsHeaderBinding() : base()
        {
            Loads = new CustomHeaderBinding(Translations.cargos);
            NoLoadsAvailable = Translations.no_cargos;
        }
    }

    public class TravelsHeaderBinding : FleetBaseBinding
    {
        public CustomHeaderBinding Travels { get; set; }

        public string NoTravelsAvailable { get; set; }

        public TravelsHeaderBinding() : base()
        {
            Travels = new CustomHeaderBinding(Translations.travels);
            NoTravelsAvailable = Translations.no_trips;
        }
    }
}
