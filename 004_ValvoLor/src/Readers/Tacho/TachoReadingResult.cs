/*
 * Holds the result of a tachograph download. The parameterless constructor reports a lost
 * connection, the message constructor reports any other failure, and only the three-argument
 * constructor marks success with the file name and content. IsTachoFile is true in both failure
 * cases and is set by the caller on success.
 */
using MobileApi.Traducciones;

namespace ValvoLor.Readers.Tacho
{
    public class TachoReadingResult
    {
        public bool Succes { get; set; }

        public string ErrorMessage { get; set; }

        public string FileName { get; set; }

        public byte[] FileContent { get; set; }

        public bool IsTachoFile { get; set; }

        public TachoReadingResult()
        {
            Succes = false;
            ErrorMessage = Translations.connection_lost;
            FileName = string.Empty;
            FileContent = null;
            IsTachoFile = true;
        }

        public TachoReadingResult(string message)
        {
            Succes = false;
            ErrorMessage = message;
            FileName = string.Empty;
            FileContent = null;
            IsTachoFile = true;
        }

        public TachoReadingResult(string fileName, byte[] fileContent, bool isTachoFile)
        {
            Succes = true;
            ErrorMessage = string.Empty;
            FileName = fileName;
            FileContent = fileContent;
            IsTachoFile = isTachoFile;
        }
    }
}
