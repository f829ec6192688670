/*
 * SQLite row pairing an integer state value with a colour held as a hex string.
 */
using SQLite;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(SettingsEstates))]
    public class SettingsEstates
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int State { get; set; }
        public string HexColor { get; set; }
    }
}
