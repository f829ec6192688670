/*
 * Parses downloaded tachograph data by walking byte buffers with CustomBufferReader, skipping
 * fixed or length-prefixed blocks until the wanted fields are reached. The first-generation
 * vehicle reader uses fixed offsets. The G2 and G2V2 readers walk a series of blocks, each giving
 * a record size and count, and take the last record of each block they need.
 * ReadVehicleOverviewData_G2 or _G2V2 must run first, because their result carries the
 * registration number that ReadNationNumeric_G2 or _G2V2 matches to fill in the nation.
 */
using MobileApi.Comun;
using System;
using System.Text;

namespace ValvoLor.Readers.Tacho
{
    public class RawDataParser
    {
        /// <summary>
        /// Counting from the reader's start, the VIN begins at byte 388, after two rounds of 128 +
        /// 58 + 8 skipped bytes, and the place-record count sits at byte 493. There is no try/catch
        /// here, so an exception from the reader or a conversion reaches the caller.
        /// </summary>
        public VehicleOverviewData ReadVehicleOverviewData(byte[] data)
        {
            var buffer = new CustomBufferReader(data);

            buffer.IncrementPosition(128);

            buffer.IncrementPosition(58);

            buffer.IncrementPosition(8);

            buffer.IncrementPosition(128);

            buffer.IncrementPosition(58);

            buffer.IncrementPosition(8);

            var vinCode = BytesOperationUtils.GetString(buffer.Read(19));

            var registrationNation = (NationNumericEnum)BytesOperationUtils.ByteToInt(buffer.Read());

            var registrationNumber = BytesOperationUtils.GetString(buffer.Read(14));

            buffer.IncrementPosition(4);

            var LastVUDownlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));

            var previousLastVUDownlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));

            buffer.IncrementPosition(1);

            var LastDowlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));

            buffer.IncrementPosition(18);

            buffer.IncrementPosition(36);

            var numPlacesRecords = BytesOperationUtils.ByteToInt(buffer.Read());

            // Each place record is passed as 98 bytes, so a count of 2 passes 196 bytes.
            buffer.IncrementPosition(numPlacesRecords * 98);

            //el ultimo registro es de longitud desconocido a veces tiene info y a veces no

            var topRow = buffer.Read2();

            if(topRow != null)
            {
                // Only count − 1 records of 31 bytes are skipped, so 3 vehicle records pass 62
                // bytes and a count of 0 skips nothing. A null from Read2 skips this whole step.
                var numVehiclesRecords = BytesOperationUtils.ByteToInt((byte)topRow);

                if(numVehiclesRecords != 0)
                {
                    buffer.IncrementPosition((numVehiclesRecords - 1) * 31);
                }
            }

            buffer.IncrementPosition(1);

            // The final 4-byte time follows one more skipped byte after the vehicle records.
            var tachoRefDateTime = BytesOperationUtils.GetTime(buffer.Read(4));

            return new VehicleOverviewData(vinCode, registrationNation, registrationNumber, LastVUDownlodwateTime, previousLastVUDownlodwateTime, LastDowlodwateTime, tachoRefDateTime);
        }

        /// <summary>
        /// Walks ten blocks in a fixed order. Each block opens with skipped bytes (4 before the
        /// first, 2 before the rest), then a one-byte record size, one more skipped byte and a
        /// one-byte record count. The loops then step over count × size bytes. Blocks 3, 4, 6, 8
        /// and 10 are read and the others are skipped.
        /// </summary>
        public VehicleOverviewData ReadVehicleOverviewData_G2(byte[] data)
        {
            var buffer = new CustomBufferReader(data);

            // These defaults are kept when a block has a count of 0 or when parsing stops early:
            // empty strings and DateTime.MinValue.
            var vin = string.Empty;

            var reg = string.Empty;

            var lastVUDownlodwateTime = DateTime.MinValue;

            var previousLastVUDownlodwateTime = DateTime.MinValue;

            var lastDowlodwateTime = DateTime.MinValue;

            var tachoRefDateTime = DateTime.MinValue;

            try
            {
                buffer.IncrementPosition(4);

                var length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                var listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                // With a size of 20 and a count of 3 this loop passes 60 bytes; a count of 0
                // leaves the position at the start of the next block.
                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                // Every record overwrites vin, so when there are several records the last one
                // wins.
                for (int i = 0; i < listLength; i++)
                {
                    vin = BytesOperationUtils.GetString(buffer.Read(length));
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    // The first byte of each registration record is read and discarded; the
                    // remaining size − 1 bytes are the registration text.
                    BytesOperationUtils.GetString(buffer.Read(1));

                    reg = BytesOperationUtils.GetString(buffer.Read(length - 1));
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                // Reads two 4-byte times and nothing more, so records here must be 8 bytes long
                // for the next block to line up.
                for (int i = 0; i < listLength; i++)
                {
                    lastVUDownlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));

                    previousLastVUDownlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    // Takes the time from the first 4 bytes and skips the rest, so any record size
                    // of 4 or more keeps the position aligned.
                    lastDowlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));

                    buffer.IncrementPosition(length - 4);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    // Reads only the first 4 bytes of each record in the last block.
                    tachoRefDateTime = BytesOperationUtils.GetTime(buffer.Read(4));
                }

                // No nation is passed here; ReadNationNumeric_G2 or _G2V2 sets it on this object
                // afterwards.
                return new VehicleOverviewData(vin.Trim(), reg.Trim(), lastVUDownlodwateTime, previousLastVUDownlodwateTime, lastDowlodwateTime, tachoRefDateTime);

            }
            catch (Exception)
            {
                // Any exception returns what was parsed so far, and fields in unreached blocks
                // keep their defaults. A caller can tell a partial parse from a complete one only
                // by those defaults.
                return new VehicleOverviewData(vin.Trim(), reg.Trim(), lastVUDownlodwateTime, previousLastVUDownlodwateTime, lastDowlodwateTime, tachoRefDateTime);
            }
        }

        /// <summary>
        /// Performs the same ten-block walk as ReadVehicleOverviewData_G2, step for step, and
        /// returns the same fields. The two bodies are separate, so a layout change made in one
        /// does not reach the other.
        /// </summary>
        public VehicleOverviewData ReadVehicleOverviewData_G2V2(byte[] data)
        {
            var buffer = new CustomBufferReader(data);

            var vin = string.Empty;

            var reg = string.Empty;

            var lastVUDownlodwateTime = DateTime.MinValue;

            var previousLastVUDownlodwateTime = DateTime.MinValue;

            var lastDowlodwateTime = DateTime.MinValue;

            var tachoRefDateTime = DateTime.MinValue;

            try
            {
                buffer.IncrementPosition(4);

                var length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                var listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    vin = BytesOperationUtils.GetString(buffer.Read(length));
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    BytesOperationUtils.GetString(buffer.Read(1));

                    reg = BytesOperationUtils.GetString(buffer.Read(length - 1));
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    lastVUDownlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));

                    previousLastVUDownlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    lastDowlodwateTime = BytesOperationUtils.GetTime(buffer.Read(4));

                    buffer.IncrementPosition(length - 4);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1);

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    tachoRefDateTime = BytesOperationUtils.GetTime(buffer.Read(4));
                }

                return new VehicleOverviewData(vin.Trim(), reg.Trim(), lastVUDownlodwateTime, previousLastVUDownlodwateTime, lastDowlodwateTime, tachoRefDateTime);

            }
            catch (Exception)
            {
                return new VehicleOverviewData(vin.Trim(), reg.Trim(), lastVUDownlodwateTime, previousLastVUDownlodwateTime, lastDowlodwateTime, tachoRefDateTime);
            }
        }

        /// <summary>
        /// Skips three size-and-count blocks, then scans every record of the fourth for a
        /// registration equal to previusData.VehicleRegistrationNumber. The matching record's
        /// nation is written into previusData, which is changed in place and returned.
        /// </summary>
        public VehicleOverviewData ReadNationNumeric_G2(VehicleOverviewData previusData, byte[] data)
        {
            var buffer = new CustomBufferReader(data);

            // Stays -1 when no record matches, and is then cast to NationNumericEnum and stored.
            int nationFinded = -1;

            try
            {
                buffer.IncrementPosition(4);

                var length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                var listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    // Each record is 112 skipped bytes, the nation byte at offset 112, one skipped
                    // byte, the 14-byte registration at 114 to 127, then size − 128 skipped bytes.
                    // A size of 130 passes 2 more bytes, so records must be at least 128 bytes
                    // long.
                    buffer.IncrementPosition(112);

                    var nationNumeric = BytesOperationUtils.ByteToInt(buffer.Read());

                    buffer.IncrementPosition(1);

                    var vehiculoAsociado = BytesOperationUtils.GetString(buffer.Read(14)).Trim();

                    // The comparison is an exact ordinal match on the trimmed text; when several
                    // records match, the last one sets the nation.
                    if(vehiculoAsociado == previusData.VehicleRegistrationNumber)
                    {
                        nationFinded = nationNumeric;
                    }

                    buffer.IncrementPosition(length - 128);
                }

                previusData.VehicleRegistrationNation = (NationNumericEnum)nationFinded;

                return previusData;

            }
            catch (Exception)
            {
               
                // Any exception stores E as the nation in place of the -1 default.
                previusData.VehicleRegistrationNation = NationNumericEnum.E;

                return previusData;
            }
        }

        /// <summary>
        /// Follows the same steps as ReadNationNumeric_G2, including the 128-byte record prefix and
        /// the E value stored on any exception.
        /// </summary>
        public VehicleOverviewData ReadNationNumeric_G2V2(VehicleOverviewData previusData, byte[] data)
        {
            var buffer = new CustomBufferReader(data);

            int nationFinded = -1;

            try
            {
                buffer.IncrementPosition(4);

                var length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                var listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(length);
                }

                buffer.IncrementPosition(2);

                length = BytesOperationUtils.ByteToInt(buffer.Read());

                buffer.IncrementPosition(1); //saltar byte de tag magnitude

                listLength = BytesOperationUtils.ByteToInt(buffer.Read());

                for (int i = 0; i < listLength; i++)
                {
                    buffer.IncrementPosition(112);

                    var nationNumeric = BytesOperationUtils.ByteToInt(buffer.Read());

                    buffer.IncrementPosition(1);

                    var vehiculoAsociado = BytesOperationUtils.GetString(buffer.Read(14)).Trim();

                    if (vehiculoAsociado == previusData.VehicleRegistrationNumber)
                    {
                        nationFinded = nationNumeric;
                    }

                    buffer.IncrementPosition(length - 128);
                }

                previusData.VehicleRegistrationNation = (NationNumericEnum)nationFinded;

                return previusData;

            }
            catch (Exception)
            {
                previusData.VehicleRegistrationNation = NationNumericEnum.E;

                return previusData;
            }
        }

        /// <summary>
        /// Skips two bytes, then walks entries that each start with a 3-byte header and a 2-byte
        /// length. The seventh entry holds the card number, issuing state and holder names, and the
        /// seventeenth holds offsets to the two dates. Any exception returns null, so callers must
        /// check the result.
        /// </summary>
        public CardOverviewData ReadCardOverViewData(byte[] data)
        {
            try
            {
                var buffer = new CustomBufferReader(data);

                buffer.IncrementPosition(2);

                buffer.IncrementPosition(3);

                // Entries one to six are skipped by reading each length and passing that many
                // bytes.
                var length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                // The seventh entry's length is kept so its tail can be skipped after the named
                // fields.
                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                var nationNum = (NationNumericEnum)BytesOperationUtils.ByteToInt(buffer.Read());

                var cardNumber = BytesOperationUtils.GetString(buffer.Read(16)).Trim();

                // The 35 bytes after the card number are read and discarded, and 13 more are
                // skipped before the surname.
                BytesOperationUtils.GetString(buffer.Read(35)).Trim();

                buffer.IncrementPosition(13);

                var holderSurname = BytesOperationUtils.GetString(buffer.Read(35)).Trim();

                buffer.IncrementPosition(1);

                var holderName = BytesOperationUtils.GetString(buffer.Read(35)).Trim();

                // The fields above take 1 + 16 + 35 + 13 + 35 + 1 + 35 = 136 bytes, so this passes
                // the rest of the entry; an entry of 150 bytes leaves 14 bytes to skip.
                buffer.IncrementPosition(length -  136);

                buffer.IncrementPosition(3);

                // Entries eight to sixteen are skipped in the same way.
                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                buffer.IncrementPosition(length);

                buffer.IncrementPosition(3);

                // The seventeenth entry's 2-byte length is followed by two 2-byte offsets, both
                // counted from the position saved just after them.
                length = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                var emitionDate_Init_Index = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                var expirationDate_Init_Index = BytesOperationUtils.ByteArrayToInt(buffer.Read(2));

                // Both dates are found from this saved position: with offsets 10 and 30 and a
                // saved position P, the issue date is read at P + 14 and the expiry date at P +
                // 34, since 4 bytes are skipped after each offset.
                var position = buffer.Position;

                buffer.IncrementPosition(emitionDate_Init_Index);

                buffer.IncrementPosition(4);

                var emitionDate = BytesOperationUtils.GetTime(buffer.Read(4));

                // Restoring the position makes the second offset independent of how far the first
                // read moved.
                buffer.Position = position;

                buffer.IncrementPosition(expirationDate_Init_Index);

                buffer.IncrementPosition(4);

                var expirationDate = BytesOperationUtils.GetTime(buffer.Read(4));

                return new CardOverviewData(cardNumber, nationNum, holderSurname, holderName, emitionDate, expirationDate);
            }
            catch (Exception)
            {
               
                return null;
            }
    }
       
    }
}
