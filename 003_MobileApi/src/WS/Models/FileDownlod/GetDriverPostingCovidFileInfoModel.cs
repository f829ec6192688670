/*
 * Requests Covid posting file info by country and NumCli, with an IsNewVersion switch.
 */
using MobileApi.WS;

namespace MobileApi.WS.Models.FileDownlod
{
	public class GetDriverPostingCovidFileInfoModel : BaseRequestModel
	{
        public PostingDocumentCountry Country { get; set; }
        public int NumCli { get; set; }
        public bool IsNewVersion { get; set; }

		public GetDriverPostingCovidFileInfoModel()
		{
		}
	}
}
