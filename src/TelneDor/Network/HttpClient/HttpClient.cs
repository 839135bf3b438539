using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace TelneDor.Network.HttpClient
{
	/// <summary>
	/// Sends requests over System.Net.Http; the callback gets the answer on a frame of the game.
	/// </summary>
	public class HttpClient
	{
		private static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient();

		public WebHeaderCollection Headers { get; } = new WebHeaderCollection();

		public async void Post(Uri uri, StringContent content, Action<HttpResponseMessage<string>> callback)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = content };
			foreach (string name in Headers)
			{
				request.Headers.TryAddWithoutValidation(name, Headers[name]);
			}
			callback(await Send(request));
		}

		/// <summary>
		/// A failure, an HTTP status that is not a success included, comes with its exception.
		/// </summary>
		private static async Task<HttpResponseMessage<string>> Send(HttpRequestMessage request)
		{
			try
			{
				using (var response = await Client.SendAsync(request).ConfigureAwait(false))
				{
					response.EnsureSuccessStatusCode();
					return new HttpResponseMessage<string>(response.StatusCode, await response.Content.ReadAsStringAsync().ConfigureAwait(false), null);
				}
			}
			catch (Exception e)
			{
				var status = (e as HttpRequestException)?.StatusCode;
				return new HttpResponseMessage<string>(status ?? 0, null, e);
			}
		}
	}
}
