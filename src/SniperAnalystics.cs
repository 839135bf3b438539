using System.Collections.Generic;
using TelneDor.Core;
using TelneDor.Services.Analystics;

/// <summary>
/// The game's analytics events, logged through the AnalysticManager.
/// </summary>
public static class SniperAnalystics
{
	/// <summary>
	/// A change of a currency: which one, where it came from, by how much, and the balance after it.
	/// </summary>
	public static void CurrencyVariation(string currency, string place, long amount, long balance)
	{
		var parameters = new Dictionary<string, object>
		{
			{ "Currency", currency },
			{ "Place", place },
			{ "Amount", amount },
			{ "Balance", balance }
		};
		Singleton<AnalysticManager>.Instance.LogEvent("CurrencyVariation", parameters, false);
	}
}
