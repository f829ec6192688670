/*
 * Wraps a list of cargo items, and the error constructors pass their arguments unchanged to
 * BaseResultModel.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class AvailableCargosListModel : BaseResultModel
    {
        public AvailableCargosListModel() { }

        public AvailableCargosListModel(string errorMessage) : base(errorMessage) { }

        public AvailableCargosListModel(string errorMessage, Exception ex) : base(errorMessage, ex) { }
        
        
        /// <summary>
        /// Stays null unless assigned, including after either error constructor.
        /// </summary>
        public List<CargoListItemModel> Cargos { get; set; }
    }
}
