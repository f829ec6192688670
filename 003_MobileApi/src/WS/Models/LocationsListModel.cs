/*
 * Batch of location fixes with one app version for the whole batch.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models
{
    public class LocationsListModel
    {
        public List<LocationModel> Locations { get; set; }
        public string AppVersion { get; set; }
    }
}
