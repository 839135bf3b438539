using System.Text;

namespace TelneDor.Network.HttpClient
{
	/// <summary>
	/// A request body of text in the given encoding and media type.
	/// </summary>
	public class StringContent : System.Net.Http.StringContent
	{
		public StringContent(string content, Encoding encoding, string mediaType) : base(content, encoding, mediaType)
		{
		}
	}
}
