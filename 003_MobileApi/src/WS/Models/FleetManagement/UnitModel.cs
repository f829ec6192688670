/*
 * Quantity of a product given as an amount of a named UnitType.
 */
using MobileApi.WS.Enums;
using System;

namespace MobileApi.WS.Models.FleetManagement
{
    public class UnitModel
    {
        public String Name { get; set; }
        public UnitType Type { get; set; }
        public double Amount { get; set; }
    }
}
