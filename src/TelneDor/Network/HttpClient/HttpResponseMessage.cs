using System;
using System.Net;

namespace TelneDor.Network.HttpClient
{
	/// <summary>
	/// The answer to a request: its status and data, or the exception that it failed with.
	/// </summary>
	public class HttpResponseMessage<T>
	{
		public HttpResponseMessage(HttpStatusCode statusCode, T data, Exception exception)
		{
			StatusCode = statusCode;
			Data = data;
			Exception = exception;
		}

		public HttpStatusCode StatusCode { get; private set; }

		public T Data { get; private set; }

		public Exception Exception { get; private set; }

		public bool IsSuccessStatusCode
		{
			get { return Exception == null; }
		}
	}
}
