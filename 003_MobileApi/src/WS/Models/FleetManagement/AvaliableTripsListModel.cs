/*
 * Holds trips as TripModel items, and the error constructors pass their arguments to
 * BaseResultModel without setting Trips.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class AvaliableTripsListModel : BaseResultModel
    {
        public AvaliableTripsListModel() { }

        public AvaliableTripsListModel(string errorMessage) : base(errorMessage) { }

        public AvaliableTripsListModel(string errorMessage, Exception ex) : base(errorMessage, ex) { }

        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        public List<TripModel> Trips { get; set; }
    }
}
