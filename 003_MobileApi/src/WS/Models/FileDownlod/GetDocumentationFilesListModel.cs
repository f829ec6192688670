/*
 * Requests a documentation file list by source type and NumCli, sending a list of existing files.
 */
using System.Collections.Generic;
using System;


namespace MobileApi.WS.Models.FileDownlod
{
	public class GetDocumentationFilesListModel : BaseRequestModel
	{
		public DocumentationSource Type { get; set; }
		public int NumCli { get; set; }
		public List<ExistingDocumentationFileModel> ExistingFiles { get; set; }

		public GetDocumentationFilesListModel()
		{
		}
	}
}
