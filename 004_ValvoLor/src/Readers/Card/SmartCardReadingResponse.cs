/*
 * Holds the result of a full card read. It starts as a failure with the connection-lost message,
 * and SetError or SetSucces change that. SetError leaves any earlier file content and name in
 * place, while SetSucces clears the message.
 */
using MobileApi.Traducciones;

namespace ValvoLor.Readers.Card
{
    public class SmartCardReadingResponse
    {
        public bool Succes { get; set; }

        public string ResultMessage { get; set; }

        public byte[] FileContent { get; set; }

        public string FileName { get; set; }

        public SmartCardReadingResponse()
        {
            Succes = false;
            ResultMessage = Translations.connection_lost;
            FileContent = null;
            FileName = string.Empty;
        }

        public void SetError(string resultMessage)
        {
            Succes = false;
            ResultMessage = resultMessage;
        }

        public void SetSucces(byte[] fileContent, string fileName)
        {
            Succes = true;
            ResultMessage = string.Empty;
            FileContent = fileContent;
            FileName = fileName;
        }

    }
}
