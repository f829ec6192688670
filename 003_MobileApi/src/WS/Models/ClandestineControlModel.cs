/*
 * Record of one control linked to a check through IdClandestineCheck, holding two parallel sets of
 * four boolean flags (Frech and Uk), a delivery date, a comment and a company signature.
 */
using System;

namespace MobileApi.WS.Models
{
    public class ClandestineControlModel
    {
        public int      IdClandestineControl  { get; set; }       
        public int      IdClandestineCheck    { get; set; }
        public bool     FrechC02              { get; set; }
        public bool     FrechScanner          { get; set; }
        public bool     FrechDogs             { get; set; }
        public bool     FrechPhysical         { get; set; }
        public DateTime DeliveredDate         { get; set; }
        public bool     UkC02                 { get; set; }
        public bool     UkScanner             { get; set; }
        public bool     UkDogs                { get; set; }
        public bool     UkPhysical            { get; set; }
        /// <summary>
        /// Raw signature bytes; they stay null until assigned, since the constructor sets nothing.
        /// </summary>
        public byte[]   CompanySign           { get; set; }
        public string   Comment               { get; set; }

        public ClandestineControlModel() { }
    }
}
