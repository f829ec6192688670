/*
 * Describes a stored document, with display helpers for its date and for its size in megabytes of
 * 1,000,000 bytes.
 */
using System;

namespace MobileApi.Comun.Models
{
    public class OfflineDocuments
    {
        public String Name { set; get; }
        public Byte[] Content { get; set; }
        public DateTime FileDate { get; set; }
        public string FileDateString => FileDate.ToString("dd/MM/yyyy HH:mm");
        public double Size => (Content?.Length ?? 0) == 0 ? 0 : (Double)((Double)Content.Length / 1000000.0);

        /// <summary>
        /// Null or empty Content gives "0.000", which is trimmed to "0 MB". With a '.' decimal
        /// separator, 1,500,000 bytes gives "1.500", shown as "1,500 MB".
        /// </summary>
        public string SizeString => $"{Size.ToString("N3").Replace(".000", "").Replace(".", ",")} MB";

        public String Path { set; get; }
    }
}
