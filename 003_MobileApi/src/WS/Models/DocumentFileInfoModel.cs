/*
 * File metadata with a DevicePictureType; AppVersion here hides the inherited one.
 */
using MobileApi.WS.Enums;
using System;

namespace MobileApi.WS.Models
{
    public class DocumentFileInfoModel : BaseFileInfoModel
    {
        public DevicePictureType Type { get; set; }
        public string AppVersion { get; set; }
    }
}
