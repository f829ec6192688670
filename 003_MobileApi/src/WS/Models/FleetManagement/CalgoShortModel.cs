/*
 * Short cargo record whose State is derived from the collected and delivered flags each time it is
 * read.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public class CalgoShortModel
    {
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public bool isCollected { get; set; }
        public bool isDeliverd { get; set; }

        public LoadState State { get => GetCargoState(); }

        public CalgoShortModel()
        {

        }

        /// <summary>
        /// Collected and delivered gives Delivered, collected only gives Loaded, and any
        /// uncollected cargo gives Nothing, even when marked delivered.
        /// </summary>
        private LoadState GetCargoState()
        {
            LoadState state = LoadState.Nothing;
            if (isCollected && isDeliverd)
            {
                state = LoadState.Delivered;
            }
            else if (isCollected && !isDeliverd)
            {
                state = LoadState.Loaded;
            }

            return state;
        }
    }
}
