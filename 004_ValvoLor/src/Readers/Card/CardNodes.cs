/*
 * Names the items of a card read, grouped by suffix: no suffix, G2, and G2V2, numbered 0 to 48 in
 * declaration order.
 */
namespace ValvoLor.Readers.Card
{
    public enum CardNodes
    {

        /// <summary>
        /// ICC is 0, so a default value names ICC; inserting a member anywhere shifts the numbers
        /// of every member after it.
        /// </summary>
        ICC,
        IC,

        CardValidation,
        CardType,
        AppIdentification,
        CardCert,
        CACert,
        Identification,
        CardDownload,
        DriverLicence,

        EventsData,
        FaultsData,
        DriverActivityData,
        VehicleUsedData,
        PlacesData,
        CurrentCardUsageData,
        ControlActivityData,
        SpecificConditionsData,
        CardDownloadDate,

        /// <summary>
        /// The G2 group starts here at 19, right after CardDownloadDate at 18.
        /// </summary>
        CardValidationG2,
        CardTypeG2,
        AppIdentificationG2,
        CardMACertG2,
        CardSignCertificateG2,
        CACertG2,
        LinkCertificateG2,
        IdentificationG2,
        CardDownloadG2,
        DriverLicenceG2,

        EventsDataG2,
        FaultsDataG2,
        DriverActivityDataG2,
        VehicleUsedDataG2,
        PlacesDataG2,
        CurrentCardUsageDataG2,
        ControlActivityDataG2,
        SpecificConditionsDataG2,
        VehicleUnitsUsedG2,
        GnssPlacesG2,
        CardDownloadDateG2,
        PerformingHash,
        GetDigitalSignature,
        GetDigitalSignatureG2,
        /// <summary>
        /// The G2V2 members run from 43 to 48, after GetDigitalSignatureG2 at 42.
        /// </summary>
        ApplicationIdentificationG2V2,
        PlacesAuthenticationG2V2,
        GNSSPlacesAuthenticationG2V2,
        BorderCrossingG2V2,
        LoadUnloadOperationsG2V2,
        LoadTypeEntriesG2V2,

    }
}
