/*
 * Login request with client, user, password and device details; DeviceUtcTime is read from the
 * clock on every access, and AppVersion here hides the computed base property.
 */
using MobileApi.Comun;
using System;

namespace MobileApi.WS.Models
{
    public class LoginModel: BaseRequestModel
    {
        public string Client { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Platform { get; set; }
        public string SystemVersion { get; set; }
        public string AppVersion { get; set; }

        public DateTime DeviceUtcTime => DateTime.UtcNow;
    }
}
