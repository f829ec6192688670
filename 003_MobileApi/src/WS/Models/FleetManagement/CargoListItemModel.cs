/*
 * List entry for a cargo: database and client ids, origin and destination places, a map route URL,
 * the route index of each end, an IsPalets flag and pallet counts sent, received and damaged.
 */
using System;

namespace MobileApi.WS.Models.FleetManagement
{
    public class CargoListItemModel
    {
        public int ID_DB { get; set; }
        public int ID_Client { get; set; }
        public OriginModel Origin { get; set; }
        public OriginModel Destination { get; set; }
        public String RouteUrlForGoogleMaps { get; set; }
        public int OriginRouteIndex { get; set; }
        public int DestinationRouteIndex { get; set; }
        public bool IsPalets { get; set; }
        public int SendedPalets { get; set; }
        public int RecivedPalets { get; set; }
        public int DamagedPalets { get; set; }
    }
}
