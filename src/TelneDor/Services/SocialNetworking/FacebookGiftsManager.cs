/*
 * Keeps the received lists, each friend's last send time and the day's counters, all saved through
 * ISaveable. Requests arrive through AddRequest and leave through ClaimGift or when the player
 * sends the gift a friend asked for. Outgoing ones go through Send, whose Facebook callback does
 * the bookkeeping only after a success. Limits are read from the remote config at each check, and
 * the day counters become zero lazily, at the first success on a new UTC date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using TelneDor.Core;

namespace TelneDor.Services.SocialNetworking
{
	/// <summary>
	/// Friends' gifts and asks, sent and received as Facebook app requests. Received ones wait here until
	/// claimed or answered; sending is limited per day and by a wait per friend, as the remote config says.
	/// </summary>
	public class FacebookGiftsManager : ISaveable
	{
		private enum SaveTag
		{
			Received,
			GiftsSent,
			RequestsSent,
			Day,
			GiftsToday,
			RequestsToday,
			From,
			Type
		}

		private class Config
		{
			public int Coins = 100;
			public int Diamonds = 1;
			public int Energy = 1;
			public int GiftsPerDay = 10;
			public int RequestsPerDay = 10;
			public float WaitHours = 24f;
		}

		/// <summary>
		/// Received gifts waiting to be claimed; Add sorts requests into this list or the asks.
		/// </summary>
		private readonly List<Request> _gifts = new List<Request>();
		private readonly List<Request> _requests = new List<Request>();
		/// <summary>
		/// Friend id to the UTC time of the last gift sent to them; the friend's wait counts from
		/// it.
		/// </summary>
		private readonly Dictionary<string, DateTime> _giftsSent = new Dictionary<string, DateTime>();
		private readonly Dictionary<string, DateTime> _requestsSent = new Dictionary<string, DateTime>();
		/// <summary>
		/// The UTC date that _giftsToday and _requestsToday belong to; counts from an older date
		/// read as zero.
		/// </summary>
		private DateTime _day;
		private int _giftsToday;
		private int _requestsToday;

		/// <summary>
		/// Raised by AddRequest, ClaimGift and a sent gift, but not by Load.
		/// </summary>
		public event Action RequestsUpdated;

		/// <summary>
		/// The friends' asks, as a new list each time.
		/// </summary>
		public List<Request> Requests
		{
			get { return new List<Request>(_requests); }
		}

		/// <summary>
		/// The gifts not yet claimed, as a new list each time.
		/// </summary>
		public List<Request> Gifts
		{
			get { return new List<Request>(_gifts); }
		}

		public int RequestCount
		{
			get { return _requests.Count; }
		}

		public int GiftCount
		{
			get { return _gifts.Count; }
		}

		public int TotalRequestCount
		{
			get { return _gifts.Count + _requests.Count; }
		}

		public int AvailablesGiftCount
		{
			// With GiftsPerDay 10 and 3 sent today this gives 7; if more were sent than a lowered
			// limit allows, it stays at 0.
			get { return Math.Max(0, GetConfig().GiftsPerDay - SentToday(_giftsToday)); }
		}

		public int AvailableRequestsCount
		{
			get { return Math.Max(0, GetConfig().RequestsPerDay - SentToday(_requestsToday)); }
		}

		public bool IsAvailableGift(string id)
		{
			// Needs both a gift left for today and the end of this friend's wait.
			return AvailablesGiftCount > 0 && NextAvailableGift(id) <= AppDateTime.UtcNow;
		}

		public bool IsAvailableRequest(string id)
		{
			return AvailableRequestsCount > 0 && NextAvailableRequest(id) <= AppDateTime.UtcNow;
		}

		/// <summary>
		/// When the friend may get the next gift; DateTime.MinValue when nothing was sent.
		/// </summary>
		public DateTime NextAvailableGift(string id)
		{
			return NextAvailable(_giftsSent, id);
		}

		public DateTime NextAvailableRequest(string id)
		{
			return NextAvailable(_requestsSent, id);
		}

		public void SendCoins(string id, Action sent)
		{
			Send(id, RequestType.GiftCoins, sent);
		}

		public void SendDiamonds(string id, Action sent)
		{
			Send(id, RequestType.GiftDiamond, sent);
		}

		public void SendEnergy(string id, Action sent)
		{
			Send(id, RequestType.GiftEnergy, sent);
		}

		public void RequestCoins(string id, Action sent)
		{
			Send(id, RequestType.SendCoins, sent);
		}

		public void RequestDiamonds(string id, Action sent)
		{
			Send(id, RequestType.SendDiamond, sent);
		}

		public void RequestEnergy(string id, Action sent)
		{
			Send(id, RequestType.SendEnergy, sent);
		}

		/// <summary>
		/// Forgets the friends whose wait has ended.
		/// </summary>
		public void ClearPastRequests()
		{
			ClearPast(_giftsSent);
			ClearPast(_requestsSent);
		}

		/// <summary>
		/// Removes the friend's first gift and gives what it holds; null when the friend sent none.
		/// </summary>
		public Gift ClaimGift(string fromId)
		{
			// Find takes the earliest received, so two gifts from one friend are claimed one per
			// call.
			var request = _gifts.Find(r => r.fromId == fromId);
			if (request == null)
			{
				return null;
			}

			_gifts.Remove(request);
			OnRequestsUpdated();
			var config = GetConfig();
			// The amount comes from the config at claim time; any type not listed, GiftEnergy
			// here, gives energy.
			switch (request.requesType)
			{
				case RequestType.GiftCoins: return new Gift(GiftType.SoftCurrency, config.Coins);
				case RequestType.GiftDiamond: return new Gift(GiftType.HardCurrency, config.Diamonds);
				default: return new Gift(GiftType.Energy, config.Energy);
			}
		}

		/// <summary>
		/// An app request received: its data names what it holds; other requests are not the game's.
		/// </summary>
		public void AddRequest(string fromId, string data)
		{
			RequestType type;
			// TryParse also accepts numbers, so "9" parses but fails IsDefined and is dropped,
			// while "3" is kept as GiftCoins.
			if (!Enum.TryParse(data, out type) || !Enum.IsDefined(typeof(RequestType), type))
			{
				return;
			}

			Add(new Request(fromId, type));
			OnRequestsUpdated();
		}

		private void Add(Request request)
		{
			(request.IsAskfor ? _requests : _gifts).Add(request);
		}

		/// <summary>
		/// Once the app request is sent, the friend waits and today's allowance shrinks; a gift answers
		/// the friend's ask for it.
		/// </summary>
		private void Send(string id, RequestType type, Action sent)
		{
			// Relies on the enum's order: the three Send types come first, as IsAskfor also
			// assumes.
			bool ask = type <= RequestType.SendEnergy;
			// The type's name goes as the request data, the form that AddRequest parses.
			FB.AppRequest(Localization.Get(ask ? "FriendAskMessage" : "FriendGiftMessage"), new[] { id }, data: type.ToString(), callback: result =>
			{
				// A cancelled or failed send changes nothing and doesn't call sent.
				if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
				{
					return;
				}

				var today = AppDateTime.UtcNow.Date;
				// The first success on a new UTC date zeroes both counters before counting.
				if (_day != today)
				{
					_day = today;
					_giftsToday = _requestsToday = 0;
				}

				if (ask)
				{
					_requestsSent[id] = AppDateTime.UtcNow;
					_requestsToday++;
				}
				else
				{
					_giftsSent[id] = AppDateTime.UtcNow;
					_giftsToday++;
					// Each gift type sits three past its ask: GiftDiamond (4) minus GiftCoins (3)
					// is 1, SendDiamond.
					var answered = (RequestType)(type - RequestType.GiftCoins);
					// With no matching ask, Find gives null and Remove does nothing; only one ask
					// is removed.
					_requests.Remove(_requests.Find(r => r.fromId == id && r.requesType == answered));
					OnRequestsUpdated();
				}

				if (sent != null)
				{
					sent();
				}
			});
		}

		private int SentToday(int count)
		{
			// A count from an earlier day reads as 0 until Send resets it.
			return _day == AppDateTime.UtcNow.Date ? count : 0;
		}

		private static DateTime NextAvailable(Dictionary<string, DateTime> sent, string id)
		{
			DateTime time;
			// Sent at 10:00 with WaitHours 24 gives 10:00 the next day; a friend never sent to
			// gives MinValue, which is always past.
			return sent.TryGetValue(id, out time) ? time.AddHours(GetConfig().WaitHours) : DateTime.MinValue;
		}

		private static void ClearPast(Dictionary<string, DateTime> sent)
		{
			// The keys are copied because the dictionary can't change while it is enumerated.
			foreach (var id in new List<string>(sent.Keys))
			{
				if (NextAvailable(sent, id) <= AppDateTime.UtcNow)
				{
					sent.Remove(id);
				}
			}
		}

		private static Config GetConfig()
		{
			// Without a FacebookGifts entry the class defaults apply.
			return RemoteConfig.Get("FacebookGifts", (Config)null) ?? new Config();
		}

		private void OnRequestsUpdated()
		{
			if (RequestsUpdated != null)
			{
				RequestsUpdated();
			}
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			var received = new SaveObject();
			int index = 0;
			// Gifts, then asks, keyed "0", "1" and on; Load sorts them again by type.
			foreach (var request in _gifts.Concat(_requests))
			{
				// The type is stored as its number, so renumbering RequestType changes what saved
				// requests mean.
				received[(index++).ToString()] = new SaveObject { [SaveTag.From] = new SaveString(request.fromId), [SaveTag.Type] = (int)request.requesType };
			}
			return new SaveObject
			{
				[SaveTag.Received] = received,
				[SaveTag.GiftsSent] = SaveTimes(_giftsSent),
				[SaveTag.RequestsSent] = SaveTimes(_requestsSent),
				[SaveTag.Day] = _day,
				[SaveTag.GiftsToday] = _giftsToday,
				[SaveTag.RequestsToday] = _requestsToday
			};
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			// Load replaces all state; a missing Received section leaves no requests.
			_gifts.Clear();
			_requests.Clear();
			var received = reader[SaveTag.Received] as SaveObject;
			foreach (var tag in received != null ? received.Tags : new string[0])
			{
				var request = (SaveObject)received[tag];
				Add(new Request(request[SaveTag.From], (RequestType)(int)request[SaveTag.Type]));
			}
			LoadTimes(reader[SaveTag.GiftsSent], _giftsSent);
			LoadTimes(reader[SaveTag.RequestsSent], _requestsSent);
			_day = reader[SaveTag.Day];
			_giftsToday = reader[SaveTag.GiftsToday];
			_requestsToday = reader[SaveTag.RequestsToday];
		}

		private static SaveObject SaveTimes(Dictionary<string, DateTime> times)
		{
			var saved = new SaveObject();
			foreach (var pair in times)
			{
				saved[pair.Key] = pair.Value;
			}
			return saved;
		}

		private static void LoadTimes(SaveValue saved, Dictionary<string, DateTime> times)
		{
			times.Clear();
			var reader = saved as SaveObject;
			foreach (var id in reader != null ? reader.Tags : new string[0])
			{
				times[id] = reader[id];
			}
		}

		#endregion
	}
}
