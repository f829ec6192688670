/*
 * Holds an HTTP status code and a string body; both constructors start Content empty, and the
 * parameterless one defaults the status to NoContent.
 */
using System.Net;

namespace MobileApi.WS
{
	public class HttpResponse
	{
		public string Content { get; set; }
		public HttpStatusCode HttpStatusCode { get; set; }

		public HttpResponse(HttpStatusCode statusCode)
		{
			Content            = string.Empty;
			HttpStatusCode     = statusCode;
		}

		public HttpResponse()
		{
			Content            = string.Empty;
			HttpStatusCode     = HttpStatusCode.NoContent;
		}

	}
}
