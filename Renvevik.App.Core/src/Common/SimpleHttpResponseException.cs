/*
 * Exception holding an HTTP status code and a response body. The body is also passed as the base
 * Message, so reassigning Content later leaves Message with the original text.
 */
using System;
using System.Net;

namespace Renvevik.App.Core.Common
{
    public class SimpleHttpResponseException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }
        public string Content { get; set; }

        public SimpleHttpResponseException(HttpStatusCode statusCode, string content)
            : base(content)
        {
            StatusCode = statusCode;
            Content = content;
        }
    }
}
