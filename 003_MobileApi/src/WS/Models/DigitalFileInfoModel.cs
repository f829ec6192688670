/*
 * Extends file metadata with a location time and a DeviceTachoFileType; its AppVersion hides the
 * inherited property.
 */
using MobileApi.WS.Enums;
using System;

namespace MobileApi.WS.Models
{
    public class DigitalFileInfoModel : BaseFileInfoModel
    {
        public DateTime LocationTime { get; set; }
        public DeviceTachoFileType DeviceType { get; set; }
        public string AppVersion { get; set; }
    }
}
