/*
 * Pairs a device id with the preview list of files to download; the list starts null.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using MobileApi.WS;

namespace MobileApi.WS.Models.FileDownlod
{
	public class LoadFilesToDownloadModel
	{
        public string DeviceID { get; set; }
        public List<FileToDownloadPreviewModel> Files { get; set; }
		public LoadFilesToDownloadModel()
		{
		}
	}
}
