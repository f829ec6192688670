/*
 * Supplies the heading, heading icon and empty-list text for a documents page that serves drivers,
 * vehicles, trailers or clandestine items, all chosen from the single Type value given to the
 * constructor. Header joins the text and icon into a new CustomHeaderBinding on every read, so a
 * later change to Type shows up the next time Header is read.
 */
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class DriverOrVehicleDocumentsBinding : MenuBaseBinding
    {
        public DocumentsPageType Type { get; set; }

        /// <summary>
        /// Padding drops to 0 when CommonRepository reports low quality, and is 1 otherwise.
        /// </summary>
        public int FramePadding
        {
            get
            {
                return CommonRepository.IsLowQuality() ? 0 : 1;
            }
        }

        public LocalResources HeaderSource
        {
            get
            {
                // Driver and any value not listed here fall to the default branch, so they share
                // the driver menu icon.
                switch (Type)
                {
                    case DocumentsPageType.Vehicle:
                        return LocalResources.vehicle_menu;
                    case DocumentsPageType.Trailer:
                        return LocalResources.trailer_menu;
                    case DocumentsPageType.Clandestine:
                        return LocalResources.clandestinos;
                    default:
                        return LocalResources.driver_menu;
                }
            }
        }

        public string HeaderText
        {
            get
            {
                if (Type == DocumentsPageType.Driver)
                    return Translations.head_driver_docs;

                if (Type == DocumentsPageType.Vehicle)
                    return Translations.head_vehicle_docs;

                if (Type == DocumentsPageType.Trailer)
                    return Translations.head_trailer_docs;

                // Clandestine, and any other value not matched above, gets this fixed English text
                // rather than an entry from Translations.
                return "Clandestine Documents";
            }
        }

        public CustomHeaderBinding Header
        {
            get
            {
                return new CustomHeaderBinding(HeaderText, HeaderSource);
            }
        }

        public string NoDocuments
        {
            get
            {
                return Translations.no_files;
            }
        }

        public DriverOrVehicleDocumentsBinding(DocumentsPageType type)
        {
            Type = type;
        }
    }
}
