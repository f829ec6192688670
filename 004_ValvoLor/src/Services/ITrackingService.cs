/*
 * Location tracking contract: it gives the last known location, with or without fakes, the last
 * restart location and location dates, sends restart and force-close locations, and reports
 * settings and location enabled changes.
 */
using System.Threading.Tasks;
using MobileApi.WS.Models;

namespace ValvoLor.Services
{
    public interface ITrackingService
    {
        /// <summary>
        /// Unlike the other getters, this one returns an OptimicedLocationModel, not a
        /// CustomLocation.
        /// </summary>
        OptimicedLocationModel GetLocationWithNullForService();
        CustomLocation GetLastKnownLocation();
        CustomLocation GetLastKnownLocationWithFakes();
        LastLocationsDates GetLastLocationDates();
        bool IsLocationEnabled();
        void SettingsChanged();
        void SendRestartLocation(CustomLocation location);
        void SendForceCloseLocation();
        void LocationEnabledChanged(bool enabled);
        CustomLocation GetLastKnownRestartLocation();
        CustomAddress GetCountryChangeForNotification();
        /// <summary>
        /// The address of the last known location is offered both as a Task and as a synchronous
        /// call.
        /// </summary>
        Task<string> GetLastKnownLocationAdressAsync();
        string GetLastKnownLocationAdress();
    }
}
