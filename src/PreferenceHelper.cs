/*
 * Static wrappers over Unity PlayerPrefs, with one key constant per stored setting. Booleans are
 * stored as the ints 1 and 0. The cards-left and auto-save getters read -1 when the key was never
 * written; they then save true and return it, so both default to on. The other getters return
 * fixed fallbacks without writing anything. UpdateStat writes the local statistics together, and
 * they are read back one at a time.
 */
using UnityEngine;

public class PreferenceHelper
{
	public const string CardsLeftKey = "CardsLeft";
	public const string BotLevelKey = "BotLevel";
	public const string AutoSaveKey = "AutoSave";
    public const string MuteKey = "MuteKey";
    public const string MusicLevelKey = "MusicLevelKey";
    public const string SoundFxLevelKey = "SoundFxLevelKey";
    public const string RememberMeKey = "RememberMeKey";
    public const string UsernameKey = "UsernameKey";
    public const string PasswordKey = "PasswordKey";
    public const string LanguageKey = "LanguageKey";
    public const string UserIdKey = "UserIdKey";
    public const string LocalScore = "LocalScoreKey";
    public const string LocalPlayed = "LocalPlayedKey";
    public const string LocalWin = "LocalWin";
    public const string LocalStreak = "LocalStreak";
    

	public PreferenceHelper ()
	{
	}

	public static void SaveShowCardsLeft (bool on)
	{
		if (on) {
			PlayerPrefs.SetInt (CardsLeftKey, 1);
		} else {
			PlayerPrefs.SetInt (CardsLeftKey, 0);
		}
	}

	public static bool GetShowCardsLeft ()
	{
		// Any stored value other than -1 and 0 also counts as on.
		int val = PlayerPrefs.GetInt (CardsLeftKey, -1);
		if (val == -1) {
			SaveShowCardsLeft (true);
			return true;
		} else if (val == 0) {
			return false;
		} else {
			return true;
		}
	}

	public static void SaveBotLevel (int lvl)
	{
		PlayerPrefs.SetInt (BotLevelKey, lvl);
	}

	public static int GetBotLevel ()
	{
		// An unset bot level reads as 10.
		return PlayerPrefs.GetInt (BotLevelKey, 10);
	}

	public static void SaveAutoSave (bool on)
	{
		if (on) {
			PlayerPrefs.SetInt (AutoSaveKey, 1);
		} else {
			PlayerPrefs.SetInt (AutoSaveKey, 0);
		}
	}

	public static bool GetAutoSave ()
	{
		int val = PlayerPrefs.GetInt (AutoSaveKey, -1);
		if (val == -1) {
			SaveAutoSave (true);
			return true;
		} else if (val == 0) {
			return false;
		} else {
			return true;
		}
	}

	public static bool GetMute ()
	{
		// Only an exact 1 means muted; a missing key or any other value means unmuted.
		if (PlayerPrefs.GetInt (MuteKey, 0) == 1) {
			return true;
		} else {
			return false;
		}
	}

	public static void SaveMute (bool muted)
	{
		if (muted) {
			PlayerPrefs.SetInt (MuteKey, 1);
		} else {
			PlayerPrefs.SetInt (MuteKey, 0);
		}
	}

	public static float GetMusicLevel ()
	{
		// Music and effects levels share the same 0.537 default until they are saved.
		return PlayerPrefs.GetFloat (MusicLevelKey, 0.537f);
	}

	public static void SaveMusicLevel (float lvl)
	{
		PlayerPrefs.SetFloat (MusicLevelKey, lvl);
	}

	public static float GetSoundFxLevel ()
	{
		return PlayerPrefs.GetFloat (SoundFxLevelKey, 0.537f);
	}

	public static void SaveSoundFxLevel (float lvl)
	{
		PlayerPrefs.SetFloat (SoundFxLevelKey, lvl);
	}

	public static string GetLanguageKey ()
	{
		// A saved key wins. Otherwise the device language picks "zh-TW" for Traditional Chinese
		// and "en" for everything else. That choice is not stored, so it is worked out again on
		// each call until SaveLanguageKey runs.
		string language = PlayerPrefs.GetString (LanguageKey, "");
		if (language.Length == 0) {
			SystemLanguage sysLanguage = Application.systemLanguage;
			switch (sysLanguage) {
			case SystemLanguage.ChineseTraditional:
				language = "zh-TW";
				break;
				
			default:
				language = "en";
				break;
			}
		}
		return language;
	}

	public static void SaveLanguageKey (string languageKey)
	{
		PlayerPrefs.SetString (LanguageKey, languageKey);
	}

	public static void SaveUsername (string username)
	{
		PlayerPrefs.SetString (UsernameKey, username);
	}

	public static string GetUsername ()
	{
		return PlayerPrefs.GetString (UsernameKey, string.Empty);
	}

	public static void SavePassword (string password)
	{
		// The password is kept only when the remember-me int is exactly 1, and an unset key reads
		// 0. Otherwise an empty string overwrites any earlier password, so remember-me has to be
		// stored before this call.
		PlayerPrefs.SetString (PasswordKey, PlayerPrefs.GetInt (RememberMeKey) == 1 ? password : string.Empty);
	}

	public static string GetPassword ()
	{
		return PlayerPrefs.GetString (PasswordKey, string.Empty);
	}

	public static void DeleteSavedPassword ()
	{
		PlayerPrefs.DeleteKey (PasswordKey);
	}

	public static void SaveUserId (string userid)
	{
		PlayerPrefs.SetString (UserIdKey, userid);
	}

	public static string getUserId ()
	{		return PlayerPrefs.GetString (UserIdKey);
	}
	
	/// <summary>
	/// The four values are stored exactly as given, replacing the old ones rather than adding to
	/// them.
	/// </summary>
	public static void UpdateStat(int score, int played, int win, int streak){
        PlayerPrefs.SetInt(LocalScore, score);
		PlayerPrefs.SetInt(LocalPlayed, played);
		PlayerPrefs.SetInt(LocalWin, win);
		PlayerPrefs.SetInt(LocalStreak, streak);
     }

    public static int GetLocalScore(){
        return PlayerPrefs.GetInt(LocalScore,0);
	}  

	public static int GetLocalPlayed(){
		return PlayerPrefs.GetInt(LocalPlayed,0);
	}
	
	public static int GetLocalWin(){
		return PlayerPrefs.GetInt(LocalWin,0);
	}
	
	public static int GetLocalStreak(){
		return PlayerPrefs.GetInt(LocalStreak,0);
	}
}
