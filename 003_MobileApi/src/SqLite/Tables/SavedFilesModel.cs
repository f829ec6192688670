/*
 * Queues a file in SQLite with its bytes held inline as a blob, along with its SavedFileType,
 * optional parameter and client ids, a comment and an optional location fix with time and origin.
 */
using MobileApi.Comun.Enums;
using SQLite;
using System;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(SavedFilesModel))]
    public class SavedFilesModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FileName { get; set; }
        public SavedFileType FileType { get; set; }
        public byte[] FileContent { get; set; }
        public int? ParameterId { get; set; }
        public int? ParameterClientId { get; set; }
        public string Comment { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime? LocationTime { get; set; }
        public string LocationOrigin { get; set; }
    }
}
