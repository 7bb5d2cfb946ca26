/*
 * Read-only interface giving a player's session and spending figures: average session length,
 * churn and spend probabilities, purchases and predicted spend over 28 days.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
	public interface PlayerStats {

		float getAverageSessionLength ();

		float getChurnProbability ();

		int getDaysSinceLastPlayed ();

		int getNumberOfPurchases ();

		int getNumberOfSessions ();

		float getSessionPercentile ();

		float getSpendPercentile ();

		float getSpendProbability ();

		float getHighSpenderProbability ();

		float getTotalSpendNext28Days ();

	}
}
