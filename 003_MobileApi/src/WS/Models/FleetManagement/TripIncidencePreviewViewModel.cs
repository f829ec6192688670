/*
 * Incidence summary with its id, a long NFX number, description and creation date.
 */
using System;

namespace MobileApi.WS.Models.FleetManagement
{
    public class TripIncidencePreviewViewModel
    {
        public int ID { get; set; }
        public long NFX { get; set; }
        public string Description { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
