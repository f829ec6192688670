/*
 * Wraps one cargo's details in a CargoModel, and the error constructors pass their arguments to
 * BaseResultModel.
 */
using System;

namespace MobileApi.WS.Models.FleetManagement
{
    public class CargoDetailsModel : BaseResultModel
    {
        public CargoDetailsModel() { }

        public CargoDetailsModel(string errorMessage) : base(errorMessage) { }

        public CargoDetailsModel(string errorMessage, Exception ex) : base(errorMessage, ex) { }
        
        
        /// <summary>
        /// Null unless assigned.
        /// </summary>
        public CargoModel Cargo { get; set; }
    }
}
