/*
 * Collects the game's achievement and leaderboard ID strings as constants, so calls elsewhere use
 * a compile-checked C# name rather than a repeated string literal.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;

public static class GPGSIds
{
	/// <summary>
	/// Achievements and leaderboards are mixed in one list; each constant's prefix says which kind
	/// of entry it names.
	/// </summary>
	public const string achievement_2_fast = "ACHIEVEMENT_2_FAST_ID";
	public const string achievement_fast_n_fury = "ACHIEVEMENT_FAST_N_FURY_ID";
	public const string achievement_platinum_medal = "ACHIEVEMENT_PLATINUM_MEDAL_ID";
	public const string achievement_telolet_mania = "ACHIEVEMENT_TELOLET_MANIA_ID";
	public const string achievement_silver_medal = "ACHIEVEMENT_SILVER_MEDAL_ID";
	/// <summary>
	/// Leaderboards come in the pairs one_way, rush_hour and two_way, each with a separate second
	/// entry, plus best_distance and best_telolet.
	/// </summary>
	public const string leaderboard_one_way = "LEADERBOARD_ONE_WAY_ID";
	public const string achievement_furious_3 = "ACHIEVEMENT_FURIOUS_3_ID";
	public const string achievement_telolet_master = "ACHIEVEMENT_TELOLET_MASTER_ID";
	public const string achievement_bronze_medal = "ACHIEVEMENT_BRONZE_MEDAL_ID";
	public const string achievement_gold_medal = "ACHIEVEMENT_GOLD_MEDAL_ID";
	public const string achievement_telolet_lovers = "ACHIEVEMENT_TELOLET_LOVERS_ID";
	public const string leaderboard_best_distance = "LEADERBOARD_BEST_DISTANCE_ID";
	public const string leaderboard_best_telolet = "LEADERBOARD_BEST_TELOLET_ID";
	public const string achievement_telolet_hunter = "ACHIEVEMENT_TELOLET_HUNTER_ID";
	public const string achievement_telolet_machine = "ACHIEVEMENT_TELOLET_MACHINE_ID";
	public const string achievement_telolet_robot = "ACHIEVEMENT_TELOLET_ROBOT_ID";
	public const string leaderboard_rush_hour = "LEADERBOARD_RUSH_HOUR_ID";
	public const string leaderboard_one_way2 = "LEADERBOARD_ONE_WAY2_ID";
	public const string leaderboard_two_way = "LEADERBOARD_TWO_WAY_ID";
	public const string leaderboard_rush_hour2 = "LEADERBOARD_RUSH_HOUR2_ID";
	/// <summary>
	/// As const fields, these values are compiled into the code that uses them, so changing one
	/// means rebuilding that code too.
	/// </summary>
	public const string leaderboard_two_way2 = "LEADERBOARD_TWO_WAY2_ID";


}
