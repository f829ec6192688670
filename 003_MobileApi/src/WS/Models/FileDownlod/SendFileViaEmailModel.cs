/*
 * Emails a file by id to an address, with posting type, country, and Generate and IsNewVersion
 * switches.
 */
using System;

namespace MobileApi.WS.Models.FileDownlod
{
	public class SendFileViaEmailModel : BaseRequestModel
	{
        public long FileID { get; set; }
        public string Email { get; set; }
        public DriverPostingType Type { get; set; }
        public PostingDocumentCountry Country { get; set; }
        public Boolean Generate { get; set; }
        public Boolean IsNewVersion { get; set; }

        public SendFileViaEmailModel()
		{
		}
	}
}
