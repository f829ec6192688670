/*
 * Stores one pending task row in SQLite: its FenveToType, an optional execution date and a
 * notification text.
 */
using MobileApi.Comun.Enums;
using SQLite;
using System;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(FenveTos))]
    public class FenveTos
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public FenveToType TaskType { get; set; }
        public DateTime? ExecutionDate { get; set; }
        public string NotificationDescription { get; set; }
        public FenveTos()
        {

        }
        /// <summary>
        /// Each typed overload fills the field it is not given with null for the date or an empty
        /// string for the description, so only the parameterless constructor leaves
        /// NotificationDescription null.
        /// </summary>
        public FenveTos(FenveToType taskType)
        {
            TaskType = taskType;
            ExecutionDate = null;
            NotificationDescription = string.Empty;
        }
        public FenveTos(FenveToType taskType, DateTime? executionDate)
        {
            TaskType = taskType;
            ExecutionDate = executionDate;
            NotificationDescription = string.Empty;
        }
        public FenveTos( FenveToType taskType, string notificationDsc)
        {
            TaskType = taskType;
            ExecutionDate = null;
            NotificationDescription = notificationDsc;
        }
    }
}
