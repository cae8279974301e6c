using UnityEngine;
using System.Collections;

/// <summary>
/// The game's save, kept in PlayerPrefs so it survives a restart (and PlayerPrefs.DeleteAll clears
/// it). Each value sits under its own key with its own PlayerPrefs type, and its type ("i", "f" or
/// "s") under key + TYPE_SUFFIX, so Get hands back a boxed int, a boxed float or a string as it was
/// set. Keys written straight through PlayerPrefs have no type key (Splash resets NumKills,
/// CurrentCutscene and CurrentLevel that way); they are read as an int, else a float, else a string.
/// </summary>
public static class StorageManager {
	private const string TYPE_SUFFIX = ":type";

	public static object Get(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return null;
		switch (PlayerPrefs.GetString(key + TYPE_SUFFIX, string.Empty))
		{
			case "i": return PlayerPrefs.GetInt(key);
			case "f": return PlayerPrefs.GetFloat(key);
			case "s": return PlayerPrefs.GetString(key);
		}
		// PlayerPrefs gives the default for a key of another type, so only the stored type gives
		// the same value for two different defaults.
		if (PlayerPrefs.GetInt(key, 0) == PlayerPrefs.GetInt(key, 1))
			return PlayerPrefs.GetInt(key);
		if (PlayerPrefs.GetFloat(key, 0f) == PlayerPrefs.GetFloat(key, 1f))
			return PlayerPrefs.GetFloat(key);
		return PlayerPrefs.GetString(key);
	}

	public static object Get(string key, object defaultValue)
	{
		object value = Get(key);
		return value != null ? value : defaultValue;
	}

	/// <summary>
	/// Stores an int or a float as such and anything else as its string; null removes the key.
	/// </summary>
	public static void Set(string key, object value)
	{
		if (value == null)
		{
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.DeleteKey(key + TYPE_SUFFIX);
		}
		else if (value is int)
		{
			PlayerPrefs.SetInt(key, (int)value);
			PlayerPrefs.SetString(key + TYPE_SUFFIX, "i");
		}
		else if (value is float)
		{
			PlayerPrefs.SetFloat(key, (float)value);
			PlayerPrefs.SetString(key + TYPE_SUFFIX, "f");
		}
		else
		{
			PlayerPrefs.SetString(key, value.ToString());
			PlayerPrefs.SetString(key + TYPE_SUFFIX, "s");
		}
		PlayerPrefs.Save();
	}
}
