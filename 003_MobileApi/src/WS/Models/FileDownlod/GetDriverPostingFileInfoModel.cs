/*
 * Requests posting file info by posting type, country and NumCli, with an IsNewVersion switch.
 */
using System;
using MobileApi.WS;

namespace MobileApi.WS.Models.FileDownlod
{
	public class GetDriverPostingFileInfoModel : BaseRequestModel
	{
		public DriverPostingType Type { get; set; }
        public PostingDocumentCountry Country { get; set; }
        public int NumCli { get; set; }
        public bool IsNewVersion { get; set; }

		public GetDriverPostingFileInfoModel()
		{
		}
	}
}
