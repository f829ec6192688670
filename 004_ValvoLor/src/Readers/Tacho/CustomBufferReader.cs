/*
 * Reads bytes in sequence from an array, moving Position forward by the requested count after each
 * read.
 */
using System.Linq;

namespace ValvoLor.Readers.Tacho
{
    public class CustomBufferReader
    {
        public byte[] Buffer { get; set; }
        public int Position { get; set; }
        public CustomBufferReader(byte[] buffer, int position = 0)
        {
            Buffer = buffer;
            Position = position;
        }
        public void IncrementPosition(int increment)
        {
            Position += increment;
        }
        /// <summary>
        /// Copies up to length bytes from Position. Near the end the result is shorter, but
        /// Position still advances by the full length and can pass Buffer.Length.
        /// </summary>
        public byte[] Read(int length)
        {
            byte[] result = Buffer.Skip(Position)
                                  .Take(length)
                                  .ToArray();
            IncrementPosition(length);
            return result;
        }
        /// <summary>
        /// Past the end it returns 0 and still moves Position by one.
        /// </summary>
        public byte Read()
        {
            byte result = Buffer.Skip(Position)
                .Take(1)
                .FirstOrDefault();
            IncrementPosition(1);
            return result;
        }
        public byte? Read2()
        {
            byte? result = Buffer.Skip(Position)
                .Take(1)
                .FirstOrDefault();
            IncrementPosition(1);
            return result;
        }
    }
}
