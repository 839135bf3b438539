/*
 * Ranking reward asset, created from the asset menu, whose Apply grants its currency, adds one to
 * the weapon's count if one is set, and logs analytics.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "FUG/Tournament/TournamentReward")]
public class TournamentReward : RankingReward {

    public TournamentReward()
    {
    }

    public override void Apply()
    {
		App.User.ApplyReward (this.Currency, true);
		if (Weapon != null) {
			Weapon.Amount++;

            //Analyitics
            SniperAnalystics.LogItemRewarded(Weapon);
		}

        // Logged after the reward is applied, so the reported balances include it.
        SniperAnalystics.CurrencyVariation("Soft", SniperAnalystics.CurrencyRewardLocation.TournamentRankingReward.ToString(), Coins, App.User.SoftCurrency);
        SniperAnalystics.CurrencyVariation("Hard", SniperAnalystics.CurrencyRewardLocation.TournamentRankingReward.ToString(), Diamonds, App.User.HardCurrency);

    }
}
