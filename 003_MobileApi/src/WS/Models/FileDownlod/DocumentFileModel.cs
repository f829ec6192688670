/*
 * Adds a DevicePictureTypeEnum Type to the base file fields.
 */
using MobileApi.WS.Enums;
using System;

namespace MobileApi.WS.Models.FileDownlod
{
    public class DocumentFileModel : BaseFileModel
    {
        public DevicePictureTypeEnum Type { get; set; }
    }
}
