/*
 * One SQLite row per log entry: timestamp, LogContext and LogType classification, description text
 * and the exception kept as a plain string.
 */
using MobileApi.Comun;
using SQLite;
using System;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(LogModel))]
    public class LogModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public LogContext Context { get; set; }
        public LogType Type { get; set; }
        public string Description { get; set; }
        public string Exception { get; set; }
    }
}
