/*
 * Full data of one clandestine check. The FilterData region carries identifiers and labels for
 * customer, driver, vehicle, trailer and load place, plus a creation date. The rest records the
 * check itself: its type, place and date, lock details, a series of yes/no inspection answers, a
 * comment, a numeric NFAX reference and the check document as bytes. Several answers are bool? so
 * an unanswered item stays distinct from false.
 */
using System;

namespace MobileApi.WS.Models
{
    public class ClandestinesCheckModel
    {
        #region FilterData
        public int      IdClandestine                 { get; set; }
        public int      Numcli                        { get; set; }
        public int      IdDriver                      { get; set; }
        public int      IdVehicle                     { get; set; }
        public string   VehicleLabel                  { get; set; }
        public int      IdTrailer                     { get; set; }
        public string   TrailerLabel                  { get; set; }
        public string   PlaceOfLoad                   { get; set; }
        public DateTime CreationDate                  { get; set; }
        #endregion

        public byte     CheckType                     { get; set; }
        public string   PlaceOfControl                { get; set; }
        public DateTime Date                          { get; set; }
        public int      VehicleType                   { get; set; }
        public byte     LockType                      { get; set; }
        public string   LockNumber                    { get; set; }
        public bool     IsLoadSpaceSecured            { get; set; }
        /// <summary>
        /// Nullable, unlike IsLoadSpaceSecured: null means no answer was given, so readers must
        /// handle three states.
        /// </summary>
        public bool?    IsCargoSecured                { get; set; }
        public bool     AreLocksAndSealsChecked       { get; set; }
        public bool?    AreTIRCablesAndStrapsChecked  { get; set; }
        public bool?    IsOuterShellChecked           { get; set; }
        public bool     AreExternalStorageCompartmentsChecked { get; set; }
        public bool     AreWindDeflectorsChecked      { get; set; }
        public bool     IsUnderVehicleChecked         { get; set; }
        public bool     IsInsideVehicleChecked        { get; set; }
        public bool     IsRoofChecked                 { get; set; }
        public bool     IsUnauthorizedAccessPrevented { get; set; }
        public bool     IsDocumentationCorrect        { get; set; }
        public bool     IsUnauthorizedAccessDetected  { get; set; }
        public bool?    ThirdPartyEndorsement          { get; set; }
        public string   Comment                       { get; set; }
        /// <summary>
        /// Same type as the entries of SendClandestinosToPoliceWS.Nfaxes.
        /// </summary>
        public long     NFAX                          { get; set; }
        /// <summary>
        /// Document bytes travel inline with the record, so a list of checks carries every document
        /// it holds.
        /// </summary>
        public byte[]   CheckDocumentContent          { get; set; }
        public int      LockTypeFlag                  { get; set; }

        public ClandestinesCheckModel() { }
    }
}
