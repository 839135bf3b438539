namespace TelneDor.Services.SocialNetworking
{
	/// <summary>
	/// An app request a friend sent the player: a gift, or an ask for one.
	/// </summary>
	public class Request
	{
		public string fromId;
		public RequestType requesType;

		public Request(string fromId, RequestType requesType)
		{
			this.fromId = fromId;
			this.requesType = requesType;
		}

		public bool IsAskfor
		{
			get { return requesType <= RequestType.SendEnergy; }
		}
	}
}
