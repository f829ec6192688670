/*
 * Maps each CardNodes value to the user-facing text shown while that node is read from the card
 * and, separately, to the text shown when reading it fails. Both methods are pure lookups over a
 * switch: they read localized strings from MobileApi.Traducciones.Translations and, for most data
 * nodes, drop a translated item name into a shared format string. First-generation nodes use the
 * reading_data_f or error_reading_f templates, G2 nodes use the _g2 templates, and G2V2 nodes
 * reuse the G2 reading template with its "G2" text rewritten. The two methods do not cover the
 * same set of nodes, so their fallbacks differ: an empty string from the first, a "Node: ..."
 * string from the second.
 */
using System;

namespace ValvoLor.Readers.Card
{
	/// <summary>
	/// Holds no state, so the two methods can be called in any order and repeated calls give the
	/// same text for the same node.
	/// </summary>
	public class CardReadingHelper
	{
		/// <summary>
		/// Returns the progress text for node. Nodes without a case here, such as PerformingHash
		/// and GetDigitalSignature, fall out of the switch and return String.Empty, so a caller
		/// gets no text rather than an exception for them.
		/// </summary>
		public static String GetReadingNodeMessage(CardNodes node)
		{
			// Starting value doubles as the result for any node the switch does not list, because
			// there is no default branch.
			String message = String.Empty;

			switch (node)
			{
				case CardNodes.ICC:
					// The ICC, IC, validation and card-type nodes return a fixed translated
					// sentence with no item name inserted.
					message = MobileApi.Traducciones.Translations.reading_ICC;
					break;
				case CardNodes.IC:
					message = MobileApi.Traducciones.Translations.reading_IC;
					break;
				// Stacked case labels: both the first-generation and G2 validation nodes yield the
				// same validating_card text.
				case CardNodes.CardValidation:
				case CardNodes.CardValidationG2:
					message = MobileApi.Traducciones.Translations.validating_card;
					break;
				case CardNodes.CardType:
					message = MobileApi.Traducciones.Translations.obtaining_card_type;
					break;
				case CardNodes.AppIdentification:
					// String.Format places the translated item name into the reading_data_f
					// template; for example AppIdentification yields that template filled with
					// card_application_identification. If the template has no placeholder the name
					// is simply dropped, and if it refers to an argument beyond index 0
					// String.Format throws FormatException.
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.card_application_identification);
					break;
				case CardNodes.CardCert:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.CACert:
					// CACert inserts CA_certificate, while CACertG2 further down inserts
					// card_certificate, so the G1 and G2 texts for the CA certificate can differ.
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.CA_certificate);
					break;
				case CardNodes.Identification:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.card_identification);
					break;
				case CardNodes.CardDownload:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.card_download);
					break;
				case CardNodes.DriverLicence:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.driver_license);
					break;
				case CardNodes.EventsData:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.events_data);
					break;
				case CardNodes.FaultsData:
					// FaultsData inserts node_events_faults, whereas FaultsDataG2 inserts
					// faults_data, so the G1 and G2 fault items can read differently.
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.node_events_faults);
					break;
				case CardNodes.DriverActivityData:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.driver_activities);
					break;
				case CardNodes.VehicleUsedData:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.vehicle_usage);
					break;
				case CardNodes.PlacesData:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.card_places);
					break;
				case CardNodes.CurrentCardUsageData:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.card_current_usage);
					break;
				case CardNodes.ControlActivityData:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.control_activities);
					break;
				case CardNodes.SpecificConditionsData:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.specific_conditions);
					break;
				case CardNodes.CardDownloadDate:
					// CardDownloadDate is announced with the writing_card_download item even
					// though the template used is the reading one.
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f, MobileApi.Traducciones.Translations.writing_card_download);
					break;

				// From here on, G2 nodes use the reading_data_f_g2 template; CardTypeG2, like
				// CardType, returns the plain obtaining_card_type text.
				case CardNodes.CardTypeG2:
					message = MobileApi.Traducciones.Translations.obtaining_card_type;
					break;
				case CardNodes.AppIdentificationG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_application_identification);
					break;

				// Both G2 certificate nodes share card_certificate; CACertG2 and LinkCertificateG2
				// below produce the same text too, so the four G2 certificate steps cannot be told
				// apart from the message alone.
				case CardNodes.CardMACertG2:
				case CardNodes.CardSignCertificateG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_certificate);
					break;
				// The G2 signature node has a progress message here, while its first-generation
				// counterparts PerformingHash and GetDigitalSignature have none in this method.
				case CardNodes.GetDigitalSignatureG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.digital_signature);
					break;
				case CardNodes.CACertG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.LinkCertificateG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.IdentificationG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_identification);
					break;
				case CardNodes.CardDownloadG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_download);
					break;
				case CardNodes.DriverLicenceG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.driver_license);
					break;
				case CardNodes.EventsDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.events_data);
					break;
				case CardNodes.FaultsDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.faults_data);
					break;
				case CardNodes.DriverActivityDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.driver_activities);
					break;
				case CardNodes.VehicleUsedDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.vehicle_usage);
					break;
				case CardNodes.PlacesDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_places);
					break;
				case CardNodes.CurrentCardUsageDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_current_usage);
					break;
				case CardNodes.ControlActivityDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.control_activities);
					break;
				case CardNodes.SpecificConditionsDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.specific_conditions);
					break;
				// VehicleUnitsUsedG2 and GnssPlacesG2 reuse the vehicle_usage and card_places
				// items of VehicleUsedDataG2 and PlacesDataG2, so each pair shows identical text.
				case CardNodes.VehicleUnitsUsedG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.vehicle_usage);
					break;
				case CardNodes.GnssPlacesG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.card_places);
					break;
				case CardNodes.CardDownloadDateG2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2, MobileApi.Traducciones.Translations.writing_card_download);
					break;

				// G2V2 nodes take the G2 template and Replace every occurrence of "G2" with
				// "G2_V2": a template reading "... (G2)" becomes "... (G2_V2)", and a translation
				// lacking "G2" passes through unchanged. The item name is a fixed English literal,
				// not a translated string.
				case CardNodes.ApplicationIdentificationG2V2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2.Replace("G2", "G2_V2"), "ApplicationIdentification");
					break;
				case CardNodes.PlacesAuthenticationG2V2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2.Replace("G2", "G2_V2"), "PlacesAuthentication");
					break;
				case CardNodes.GNSSPlacesAuthenticationG2V2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2.Replace("G2", "G2_V2"), "GNSSPlacesAuthentication");
					break;
				case CardNodes.BorderCrossingG2V2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2.Replace("G2", "G2_V2"), "BorderCrossing");
					break;
				case CardNodes.LoadUnloadOperationsG2V2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2.Replace("G2", "G2_V2"), "LoadUnloadOperations");
					break;
				case CardNodes.LoadTypeEntriesG2V2:
					message = String.Format(MobileApi.Traducciones.Translations.reading_data_f_g2.Replace("G2", "G2_V2"), "LoadTypeEntries");
					break;
			}
			// Returns the translated text, or String.Empty when no case matched.
			return message;
		}

		/// <summary>
		/// Returns the failure text for node. Its node coverage differs from GetReadingNodeMessage:
		/// it adds PerformingHash and GetDigitalSignature, lacks the G2V2 nodes, and ends with a
		/// default branch, so an unlisted node gets a fallback text rather than the empty starting
		/// value.
		/// </summary>
		public static String GetReadingErrorNodeMessage(CardNodes node)
		{
			String message = String.Empty;

			switch (node)
			{
				// The ICC, IC, validation and card-type cases return the same progress sentences
				// as GetReadingNodeMessage, with no error wording, so for these nodes the failure
				// text matches the progress text.
				case CardNodes.ICC:
					message = MobileApi.Traducciones.Translations.reading_ICC;
					break;
				case CardNodes.IC:
					message = MobileApi.Traducciones.Translations.reading_IC;
					break;
				case CardNodes.CardValidation:
				case CardNodes.CardValidationG2:
					message = MobileApi.Traducciones.Translations.validating_card;
					break;
				case CardNodes.CardType:
					message = MobileApi.Traducciones.Translations.obtaining_card_type;
					break;
				case CardNodes.AppIdentification:
					// Data nodes fill error_reading_f with the same item names that
					// GetReadingNodeMessage uses for the matching node, so progress and error
					// texts name the same item.
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.card_application_identification);
					break;
				case CardNodes.CardCert:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.CACert:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.CA_certificate);
					break;
				case CardNodes.Identification:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.card_identification);
					break;
				case CardNodes.CardDownload:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.card_download);
					break;
				case CardNodes.DriverLicence:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.driver_license);
					break;
				case CardNodes.EventsData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.events_data);
					break;
				case CardNodes.FaultsData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.node_events_faults);
					break;
				case CardNodes.DriverActivityData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.driver_activities);
					break;
				case CardNodes.VehicleUsedData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.vehicle_usage);
					break;
				case CardNodes.PlacesData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.card_places);
					break;
				case CardNodes.CurrentCardUsageData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.card_current_usage);
					break;
				case CardNodes.ControlActivityData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.control_activities);
					break;
				case CardNodes.SpecificConditionsData:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.specific_conditions);
					break;
				case CardNodes.CardDownloadDate:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.writing_card_download);
					break;

				// G2 cases mirror the first method's G2 block but use the error_reading_f_g2
				// template; CardTypeG2 again returns the plain card-type sentence.
				case CardNodes.CardTypeG2:
					message = MobileApi.Traducciones.Translations.obtaining_card_type;
					break;
				case CardNodes.AppIdentificationG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_application_identification);
					break;
				// CardMACertG2 and CardSignCertificateG2 get separate cases here, while the first
				// method stacks them; the resulting text is the same.
				case CardNodes.CardMACertG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.CardSignCertificateG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.CACertG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.LinkCertificateG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_certificate);
					break;
				case CardNodes.IdentificationG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_identification);
					break;
				case CardNodes.CardDownloadG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_download);
					break;
				case CardNodes.DriverLicenceG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.driver_license);
					break;
				case CardNodes.EventsDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.events_data);
					break;
				case CardNodes.FaultsDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.faults_data);
					break;
				case CardNodes.DriverActivityDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.driver_activities);
					break;
				case CardNodes.VehicleUsedDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.vehicle_usage);
					break;
				case CardNodes.PlacesDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_places);
					break;
				case CardNodes.CurrentCardUsageDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_current_usage);
					break;
				case CardNodes.ControlActivityDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.control_activities);
					break;
				case CardNodes.SpecificConditionsDataG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.specific_conditions);
					break;
				case CardNodes.VehicleUnitsUsedG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.vehicle_usage);
					break;
				case CardNodes.GnssPlacesG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.card_places);
					break;
				case CardNodes.CardDownloadDateG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.writing_card_download);
					break;

				// PerformingHash and GetDigitalSignature both report the digital_signature item
				// through the first-generation template, so the two failures read alike.
				case CardNodes.PerformingHash:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.digital_signature);
					break;
				case CardNodes.GetDigitalSignature:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f, MobileApi.Traducciones.Translations.digital_signature);
					break;
				// The G2 signature node uses the G2 error template with the same item.
				case CardNodes.GetDigitalSignatureG2:
					message = String.Format(MobileApi.Traducciones.Translations.error_reading_f_g2, MobileApi.Traducciones.Translations.digital_signature);
					break;
				default:
					// Fallback for every other node, including the G2V2 ones: ToString on the enum
					// gives its member name, so BorderCrossingG2V2 yields "Node:
					// BorderCrossingG2V2". The pattern is a fixed English string, not a
					// translation, and a value with no named member prints as its number.
					message = String.Format("Node: {0}", node.ToString());
					break;
			}

			return message;
		}
	}
}
