/*
 * Trip with database and client ids, begin and end dates, its cargo items and legs, a map route
 * URL, a public observation, a circuit id and a Distance starting at 0.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class TripModel
    {
        public int ID_DB { get; set; }
        public int ID_Client { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public List<CargoListItemModel> Cargos { get; set; }
        public List<TrayectoListItemModel> Trayectos { get; set; }
        public String RouteUrlForGoogleMaps { get; set; }
        public String PublicObservation { get; set; }
        public int TravelCircuitId { get; set; }
        public double Distance { get; set; } = 0;
    }
}
