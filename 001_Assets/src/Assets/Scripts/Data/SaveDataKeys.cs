/*
 * Defines the string keys under which equipped items, daily challenge data, chest timers and
 * counters, the intro flag and remaining ad rewards and challenge attempts are saved.
 * ClubTypeToSaveKey maps an equipped club slot to its key. GetSaveDataKeys lists the eight
 * equipped-item keys as a group.
 */
using System;
using System.Collections.Generic;
using NGCore.Data;

public static class SaveDataKeys
{
	public const string CurrentPutterKey = "CurrentPutter";
    public const string CurrentDriverKey = "CurrentDriver";
    public const string CurrentWoodKey = "CurrentWood";
    public const string CurrentIronKey = "CurrentIron";
    public const string CurrentNinjaIronKey = "CurrentNinjaIron";
    public const string CurrentWedgeKey = "CurrentWedge";
    public const string CurrentSkinKey = "CurrentSkin";
    public const string CurrentWeaponKey = "CurrentWeapon";

	public const string DailyChallengeSaveDataKey = "DailyChallengeSaveData";

	public const string KillChestTimeKey = "KillChestTime";
	public const string KillCountKey = "KillCount";
	public const string StarChestTimeKey = "StarChestTime";
	public const string StarCountKey = "StarCount";

	public const string HasSeenIntroPopupKey = "ng_has_shown_intro";

	public const string AdRewardsRemainingKey = "AdRewardsRemaining";

	public const string DailyChallengeAttemptsRemainingKey = "DailyChallengeAttemptsRemaining";

	/// <summary>
	/// Maps each of the six club types that have a Current property in PlayerInventory to its
	/// matching key, for example Wedge to "CurrentWedge"; any other value gives an empty string.
	/// </summary>
	public static string ClubTypeToSaveKey(ClubType clubType)
	{
		switch (clubType)
		{
			case ClubType.Driver:
				return CurrentDriverKey;
			case ClubType.Wood:
				return CurrentWoodKey;
			case ClubType.Iron:
				return CurrentIronKey;
			case ClubType.NinjaIron:
				return CurrentNinjaIronKey;
			case ClubType.Putter:
				return CurrentPutterKey;
			case ClubType.Wedge:
				return CurrentWedgeKey;
			default:
				return "";
		}
	}

    /// <summary>
    /// Builds a new list on each call, holding the six club keys plus the skin and weapon keys; the
    /// challenge, chest, counter, intro and ad keys are not included.
    /// </summary>
    public static List<String> GetSaveDataKeys()
    {
        return new List<String>
        {
            CurrentPutterKey,
            CurrentDriverKey,
            CurrentWoodKey,
            CurrentIronKey,
            CurrentNinjaIronKey,
            CurrentWedgeKey,
            CurrentSkinKey,
            CurrentWeaponKey
        };
    }
}
