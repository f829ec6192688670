/*
 * Trip summary with planned and confirmed begin and end dates, first load and last delivery
 * places, its incidences, a public observation and a circuit id; unlike OriginModel, it has no
 * derived flag for unconfirmed dates.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class TripWithIncidencesModel
    {
        public int ID_DB { get; set; }
        public int ID_Client { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public DateTime BeginConfirmed { get; set; }
        public DateTime EndConfirmed { get; set; }
        public OriginModel FirstLoad { get; set; }
        public OriginModel LastDelivery { get; set; }
        public List<TripIncidencePreviewViewModel> Incidences { get; set; }
        public String PublicObservation { get; set; }
        public int TravelCircuitId { get; set; }
    }
}
