/*
 * Growable byte accumulator: writes append slices of arrays or single bytes to a list, GetBytes
 * returns them as a new array, and ClearBuffer starts over with an empty list.
 */
using System.Collections.Generic;
using System.Linq;
namespace ValvoLor.Readers
{
    public class CustomBuffer
    {
        private List<byte> BytesList { get; set; }

        public CustomBuffer()
        {
            this.BytesList = new List<byte>();
        }

        public void Write(byte[] bytes, int offset, int length)
        {
            // Skip and Take clamp rather than throw, so offset 2 and length 10 on a 5-byte array
            // append only the last 3 bytes.
            List<byte> newBytes = bytes.ToList().Skip(offset).Take(length).ToList();
            BytesList.AddRange(newBytes);
        }

        public void Write(byte[] bytes)
        {
            this.Write(bytes, 0, bytes.Length);
        }

        public void Write(byte bytes)
        {
            this.Write(new byte[] { bytes });
        }

        public byte[] GetBytes()
        {
           return BytesList.ToArray();
        }

        public void ClearBuffer()
        {
            this.BytesList = new List<byte>();
        }
    }


}
