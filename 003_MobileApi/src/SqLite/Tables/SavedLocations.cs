/*
 * Stores GPS fixes and points of interest in one SQLite table, told apart by IsPoi. Each
 * model-taking constructor copies the shared location and context fields, then sets the
 * point-of-interest fields: cleared for a plain fix, filled from the POI model otherwise.
 * GetLocationModel is a separate, non-table holder of the context fields, with the slot kept as
 * DrivingType.
 */
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using Newtonsoft.Json;
using SQLite;
using System;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(SavedLocations))]
    public class SavedLocations
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int IdDevice { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double Altitude { get; set; }
        public double Accuracy { get; set; }
        public double Speed { get; set; }
        public double DistanceSinceLast { get; set; }
        public double? SpeedAccuracy { get; set; }
        public string ProviderName { get; set; }
        public DateTime LocationTimeUTC { get; set; }
        public State State { get; set; }
        public string AppVersion { get; set; }
        public int? IdDriver { get; set; }
        public int? IdVehicle { get; set; }
        public int? IdTrailer { get; set; }
        /// <summary>
        /// The slot is stored as a nullable byte; the constructors cast the model's slot with
        /// (byte?), so a null slot stays null and a set one keeps its enum number.
        /// </summary>
        public byte? DriverSlot { get; set; }
        public string Comment { get; set; }
        public int? Odometer { get; set; }
        public bool IsPoi { get; set; }

        /// <summary>
        /// Parameterless constructor for sqlite-net to materialise rows.
        /// </summary>
        public SavedLocations()
        { }
        public SavedLocations(OptimicedLocationModel model)
        {
            // A null model leaves the defaults: IdDevice 0, coordinates 0, LocationTimeUTC
            // DateTime.MinValue and IsPoi false, and the object is still constructed.
            if (model != null)
            {
                IdDevice = model.IdDevice;
                Longitude = model.Longitude;
                Latitude = model.Latitude;
                Altitude = model.Altitude;
                Accuracy = model.Accuracy;
                Speed = model.Speed;
                DistanceSinceLast = model.DistanceSinceLast;
                SpeedAccuracy = model.SpeedAccuracy;
                ProviderName = model.ProviderName;
                LocationTimeUTC = model.LocationTimeUTC;
                State = model.State;
                AppVersion = model.AppVersion;
                IdDriver = model.IdDriver;
                IdVehicle = model.IdVehicle;
                IdTrailer = model.IdTrailer;
                DriverSlot = (byte?)model.DriverSlot;
                // The point-of-interest fields are set explicitly, so a plain fix never carries a
                // comment or an odometer.
                Comment = null;
                IsPoi = false;
                Odometer = null;
            }
        }
        public SavedLocations(OptimicedAddPOIModel model)
        {
         
            if (model != null)
            {
                IdDevice = model.IdDevice;
                Longitude = model.Longitude;
                Latitude = model.Latitude;
                Altitude = model.Altitude;
                Accuracy = model.Accuracy;
                Speed = model.Speed;
                DistanceSinceLast = model.DistanceSinceLast;
                SpeedAccuracy = model.SpeedAccuracy;
                ProviderName = model.ProviderName;
                LocationTimeUTC = model.LocationTimeUTC;
                State = model.State;
                AppVersion = model.AppVersion;
                IdDriver = model.IdDriver;
                IdVehicle = model.IdVehicle;
                IdTrailer = model.IdTrailer;
                DriverSlot = (byte?)model.DriverSlot;
                // The POI description is kept in the Comment column, and IsPoi marks the row as a
                // point of interest.
                Comment = model.Description;
                Odometer = model.Odometer;
                IsPoi = true;
            }
        }
    }

    /// <summary>
    /// Not mapped as a table here; dbController creates no table for it.
    /// </summary>
    public class GetLocationModel
    {
        public int IdDevice { get; set; }
        public State State { get; set; }
        public string AppVersion { get; set; }
        public int? IdDriver { get; set; }
        public int? IdVehicle { get; set; }
        public int? IdTrailer { get; set; }
        public DrivingType? DriverSlot { get; set; }
    }
}
