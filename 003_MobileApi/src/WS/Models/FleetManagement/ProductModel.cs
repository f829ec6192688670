/*
 * Cargo product with name, comment, a list of measured units, a FleetProductsType, a refrigeration
 * flag with its temperature as text, and an IsAdr flag.
 */
using MobileApi.WS.Enums;
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.FleetManagement
{
    public class ProductModel
    {
        public String ProductName { get; set; }
        public String ProductComment { get; set; }
        public List<UnitModel> Units { get; set; }
        public FleetProductsType Type { get; set; }
        public bool IsRefrigerated { get; set; }
        public String Temperature { get; set; }
        public bool IsAdr { get; set; }
    }
}
