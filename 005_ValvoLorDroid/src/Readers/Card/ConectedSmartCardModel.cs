/*
 * Wraps one of two reader models behind a single API and forwards each call to the model chosen by
 * Type. The constructor sets Type from GetReaderType, which returns Clasic, so only
 * ClasicSmartCard is created and GalvaroSmartCard stays null. Callers follow the same order as the
 * wrapped models: GetConnectedCard first, then StartReader and Transmit, then CloseReader.
 */
using System;
using ValvoLor.Droid.Services;
using ValvoLor.Readers.Card;

namespace ValvoLor.Droid.Readers.Card
{
    public class ConectedSmartCardModel
    {
        private const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.GalvaroSmartReader;

        #region Properties
        /// <summary>
        /// Public field; the forwarding members assume it still names the model built in the
        /// constructor, because the other model field is null.
        /// </summary>
        public SmartReaderType Type;
        private ClasicConectedSmartCardModel ClasicSmartCard;
        private GalvaroConectedSmartCardModel GalvaroSmartCard;

        private static string DbPath
        {
            get
            {
                return new DBPathService().GetDataBasePath();
            }
        }

        /// <summary>
        /// Exposes the underlying Reader only for the Clasic type; for Galvaro it returns null.
        /// </summary>
        public Com.Ralnono.Smartcard.Reader _Reader
        {
            get
            {
                Com.Ralnono.Smartcard.Reader result = null;
                if (Type == SmartReaderType.Clasic)
                {
                    if (ClasicSmartCard != null)
                    {
                        result = ClasicSmartCard._Reader;
                    }
                }
                return result;
            }
        }

        public bool IsClasicReader
        {
            get
            {
                return Type == SmartReaderType.Clasic;
            }
        }

        public bool IsReaderConnected
        {
            get
            {
                if (Type == SmartReaderType.Clasic)
                {
                    return ClasicSmartCard.IsReaderConnected;
                }
                return GalvaroSmartCard.IsReaderConnected;
            }
        }

        public bool IsCardConnected
        {
            get
            {
                if (Type == SmartReaderType.Clasic)
                {
                    return ClasicSmartCard.IsCardConnected;
                }
                return GalvaroSmartCard.IsCardConnected;
            }
        }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Exactly one of the two model fields is assigned, matching Type at construction time.
        /// </summary>
        public ConectedSmartCardModel() {
            Type = GetReaderType();
            if (Type == SmartReaderType.Clasic)
            {
                ClasicSmartCard = new ClasicConectedSmartCardModel();
            }
            else {
                GalvaroSmartCard = new GalvaroConectedSmartCardModel();
            }
        }
        #endregion Constructors




        #region Private methods


        /// <summary>
        /// Returns Clasic unconditionally; the constructor depends on it to decide which model to
        /// create.
        /// </summary>
        public SmartReaderType GetReaderType() {
            SmartReaderType t = SmartReaderType.Clasic;
            return t;
        }

        /// <summary>
        /// Starts the chosen model's device scan and its permission or context setup.
        /// </summary>
        public void GetConnectedCard()
        {
            if (Type == SmartReaderType.Clasic)
            {
                ClasicSmartCard.GetConnectedCard();
            }
            else {
                GalvaroSmartCard.GetConnectedCard();
            }
        }


        /// <summary>
        /// Returns the chosen model's result, which is false when opening or connecting failed.
        /// </summary>
        public bool StartReader()
        {
            if (Type == SmartReaderType.Clasic)
            {
                return ClasicSmartCard.StartReader();
            }
            return GalvaroSmartCard.StartReader();
        }

        public void CloseReader()
        {
            if (Type == SmartReaderType.Clasic)
            {
                ClasicSmartCard.CloseReader();
            }
            else {
                GalvaroSmartCard.CloseReader();
            }
        }

        /// <summary>
        /// Returns null unless Type is Galvaro and its model exists; the catch also maps any
        /// failure to null.
        /// </summary>
        public Com.Veldevex.Libs.SCard GetGalvaroScard()
        {
            Com.Veldevex.Libs.SCard result = null;
            try {
                if (Type == SmartReaderType.Galvaro)
                {
                    if (GalvaroSmartCard != null) {
                        result = GalvaroSmartCard._SmartCard;
                    }
                }
            } catch (Exception ex) {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string in the same cases in which GetGalvaroScard returns null.
        /// </summary>
        public string GetGalvaroScardName()
        {
            string result = string.Empty;
            try
            {
                if (Type == SmartReaderType.Galvaro)
                {
                    if (GalvaroSmartCard != null)
                    {
                        result = GalvaroSmartCard._ReaderName;
                    }
                }
            }
            catch (Exception ex)
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Passes the command and optional length through unchanged; the result is null when the
        /// chosen model has no card session or the send fails.
        /// </summary>
        public ReadingResponseModel Transmit(byte[] readingCode, int? length = null)
        {
            
            if (Type == SmartReaderType.Clasic)
            {
                return ClasicSmartCard.Transmit(readingCode, length);
            }

            return GalvaroSmartCard.Transmit(readingCode, length);
        }
        #endregion Private methods
    }
}
