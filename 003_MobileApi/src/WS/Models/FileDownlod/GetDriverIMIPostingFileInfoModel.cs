/*
 * Requests IMI posting file info by NumCli, with an IsNewVersion switch.
 */
using MobileApi.WS;

namespace MobileApi.WS.Models.FileDownlod
{
	public class GetDriverIMIPostingFileInfoModel : BaseRequestModel
	{
        public int NumCli { get; set; }
        public bool IsNewVersion { get; set; }

		public GetDriverIMIPostingFileInfoModel()
		{
		}
	}
}
