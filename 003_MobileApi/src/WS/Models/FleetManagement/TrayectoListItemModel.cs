/*
 * Trip leg entry with its id, customer id and destination, optional driver, co-driver, vehicle and
 * trailer ids with their labels, short cargo records, and optional start and end dates.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class TrayectoListItemModel
    {
        public int IdTrayecto { get; set; }
        public int CustomerIdTrayecto { get; set; }
        public String Destination { get; set; }
        /// <summary>
        /// Nullable ids let a leg have no assigned driver, co-driver, vehicle or trailer.
        /// </summary>
        public int? IdDriver { get; set; }
        public String DriverSunameName { get; set; }
        public int? IdCoDriver { get; set; }
        public String CoDriverSunameName { get; set; }
        public int? IdVehicle { get; set; }
        public String VehicleLabel { get; set; }
        public int? IdTrailer { get; set; }
        public String TrailerLabel { get; set; }
        public List<CalgoShortModel> Cargos { get; set; }
        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
    }
}
