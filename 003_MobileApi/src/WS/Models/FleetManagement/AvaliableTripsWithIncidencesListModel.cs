/*
 * Holds trips as TripWithIncidencesModel items, and the error constructors pass their arguments to
 * BaseResultModel.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class AvaliableTripsWithIncidencesListModel : BaseResultModel
    {
        public AvaliableTripsWithIncidencesListModel() { }

        public AvaliableTripsWithIncidencesListModel(string errorMessage) : base(errorMessage) { }

        public AvaliableTripsWithIncidencesListModel(string errorMessage, Exception ex) : base(errorMessage, ex) { }

        /// <summary>
        /// Has the same name as the plain trip list's property, so only the element type tells them
        /// apart; it stays null until assigned.
        /// </summary>
        public List<TripWithIncidencesModel> Trips { get; set; }
    }
}
