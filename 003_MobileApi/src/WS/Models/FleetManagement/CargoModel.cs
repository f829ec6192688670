/*
 * Full cargo details extending the list item with state, products, public comment, incidences,
 * circuit id, reference number and a Distance that starts at 0.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class CargoModel: CargoListItemModel
    {
        public CargoState State { get; set; }
        public Boolean HasPicturesAssigned { get; set; }
        public List<ProductModel> Products { get; set; }
        public String PublicComment { get; set; }
        public List<TripIncidencePreviewViewModel> Incidences { get; set; }
        public int TravelCircuitId { get; set; }
        public double Distance { get; set; } = 0;
        public string RefNumber { get; set; }
    }
}
