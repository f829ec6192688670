/*
 * Fixed-capacity byte buffer plus static byte helpers for the tachograph link: an additive
 * checksum over a frame prefix, array comparison, big-endian 4-byte Unix-time conversion both
 * ways, and UTF-8 decoding. The reader's DecodeResponse uses VerifyCrc and ByteToInt when
 * unpacking frames.
 */
namespace ValvoLor.Readers
{
    public class CustomSizeBuffer
    {

        private byte[] BytesList { get; set; }

        private int Count { get; set; }

        public CustomSizeBuffer(int size)
        {
            this.BytesList = new byte[size];
            this.Count = 0;
        }

        public void Write(byte bytes)
        {
            // Count is the next free slot; writing past the size given to the constructor throws
            // IndexOutOfRangeException.
            this.BytesList[Count] = bytes;
            this.Count++;
        }

        public void Write(byte[] bytes)
        {
            for (var i = 0; i < bytes.Length; i++)
            {
                this.BytesList[Count] = bytes[i];
                this.Count++;
            }
        }

        public byte[] GetBytes()
        {
            // Returns the whole backing array, so unwritten slots come back as zeros; after
            // ClearBuffer it returns null.
            return BytesList;
        }

        public void ClearBuffer()
        {
            this.BytesList = null;
        }
    }

    public class BytesOperationUtils
    {
        public static int ByteToInt(byte b)
        { 
            return b >= 0 ? b : b + 256;
        }  
        /// <summary>
        /// Adds data[0] through data[pos-1] and keeps the low 8 bits: 0x80 + 0x90 = 0x110, giving
        /// checksum 0x10.
        /// </summary>
        public static byte GetCrc(byte[] data, int pos)
        {
            var sumatory = 0;
            for (var i = 0; i < pos; i++)
            {
                sumatory += data[i];
            }
            return (byte)(sumatory & 255);
        }

        public static bool VerifyCrc(byte[] response, int pos)
        {
            // The checksum byte sits at pos, right after the bytes it covers.
            if (response[pos] == GetCrc(response, pos))
                return true;
            return false;
        }

        public static bool CompareByteArrays(byte[] array1, byte[] array2)
        {
            if (array1.Length != array2.Length)
                return false;
            for (var i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                    return false;
            }
            return true;
        }

        public static byte[] GetDateNative(System.DateTime date)
        {
            // Seconds since 1970 are written big-endian into 4 bytes, highest byte first: 258
            // seconds becomes {0, 0, 1, 2}.
            var epoch = new System.DateTimeOffset(date).ToUnixTimeSeconds();
            var time = new byte[4];
            for (var i = 3; i >= 0; i--)
            {
                time[i] = (byte)(epoch & 255);
                epoch >>= 8;
            }
            return time;
        }

        

        public static System.DateTime GetTime(byte[] buffer)
        {
            var epoch = ByteArrayToInt(buffer);
            var dt = new System.DateTime(1970, 01, 01);
            return dt.AddSeconds(epoch);
        }

        public static string GetString(byte[] data)
        {
            return System.Text.Encoding.UTF8.GetString(data);
        }

        internal static int ByteArrayToInt(byte[] b)
        {
            var val = 0;
            for (var i = 0; i < b.Length; i++)
            {
                // Each byte shifts the earlier ones up 8 bits, so {1, 2} gives 258; past 4 bytes
                // the high bytes fall out of the int.
                val <<= 8;
                val += (b[i] < 0) ? b[i] + 256 : b[i];
            }
            return val;
        }
    }
}
