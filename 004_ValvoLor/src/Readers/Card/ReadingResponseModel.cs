/*
 * Wraps a reader reply and decides once, at construction, whether it ends with the status bytes in
 * CardReadingCodes.VALID_RESPONSE.
 */
using System;

namespace ValvoLor.Readers.Card
{
    public class ReadingResponseModel
    {
        public byte[] Response { get; private set; }

        public int ResponseLength { get; private set; }

        public bool IsResponseValid { get; private set; }

        public ReadingResponseModel(byte[] response, int responseLength)
        {
            Response = response;

            ResponseLength = responseLength;

            IsResponseValid = IsValidResponse();
        }

        /// <summary>
        /// Checks the two bytes just before ResponseLength, not the end of the array: for a 10-byte
        /// buffer with ResponseLength 4 it compares indexes 2 and 3. A ResponseLength below 2 or
        /// beyond the array throws inside the try and yields false.
        /// </summary>
        private bool IsValidResponse()
        {
            try
            {
                if(Response != null &&
                   Response.Length >= 2 &&
                   Response[ResponseLength - 2] == CardReadingCodes.VALID_RESPONSE[0] &&
                   Response[ResponseLength - 1] == CardReadingCodes.VALID_RESPONSE[1])
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {               
                return false;
            }         
        }
    }
}
