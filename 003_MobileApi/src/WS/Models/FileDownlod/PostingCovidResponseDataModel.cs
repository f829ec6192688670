/*
 * Result model with title, result and description text plus creation and certificate dates;
 * Success starts true through the base constructor.
 */
using System;

namespace MobileApi.WS.Models.FileDownlod
{
    public class PostingCovidResponseDataModel : BaseResultModel
	{
        public string Title { get; set; }
        public string Result { get; set; }
        public string Description { get; set; }

        public DateTime CreationDate { get; set; }
        public DateTime CertificateDate { get; set; }
    }
}
