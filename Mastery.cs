using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// Combo unlocks and each level's mastery stars, saved through StorageManager. A combo is unlocked
/// when "Unlock" + its name holds 1 (PlayerMovement reads "UnlockspinJump" from PlayerPrefs), and a
/// level's best stars are kept under "Mastery" + its level number (1 to 13, or 99).
/// </summary>
public static class Mastery {
	// The first nine follow UIContainer.comboGameObjectNames, whose empty fifth slot (no button)
	// takes spinJump. The power attacks follow, so the "combogod" code unlocks them too.
	public static string[] combos = {"overheadChop", "LLLcombo", "chopThrust", "doubleSlash", "spinJump",
		"chopThrustHack", "tripleThreat", "leapingUppercut", "jumpingAttack",
		"powerattack1", "powerattack2", "powerattack3", "powerattack4"};

	// The score each star needs, in thousands, by level index (MCP.levelNames order), then level 99.
	private static float[][] thresholds = {
		new float[] {2.5f, 5f, 7.5f},	// 1 Crossroads
		new float[] {3f, 6f, 9f},		// 2 Village
		new float[] {4f, 8f, 12f},		// 3 Mansion
		new float[] {4f, 8f, 12f},		// 4 Forest
		new float[] {5f, 10f, 15f},		// 5 Deep Forest
		new float[] {5f, 10f, 15f},		// 6 Sanshobo Temple
		new float[] {6f, 12f, 18f},		// 7 Mines
		new float[] {6f, 12f, 18f},		// 8 Swamp
		new float[] {3f, 6f, 9f},		// 9 Secret Shrine (a boss fight)
		new float[] {7f, 14f, 21f},		// 10 Road To Atsuta
		new float[] {7f, 14f, 21f},		// 11 Atsuta Shrine
		new float[] {8f, 16f, 24f},		// 12 Yokai Hub
		new float[] {5f, 10f, 15f},		// 13 Outside Cave
		new float[] {5f, 10f, 15f}		// 99 EVRIVIK
	};

	// The combo a level's first star unlocks, by level index. spinJump and powerattack1 come from
	// level 1's waves instead (PlayerAttack).
	private static string[] firstStarCombos = {"overheadChop", "doubleSlash", "chopThrust", "powerattack2",
		"LLLcombo", "chopThrustHack", "powerattack3", "tripleThreat", "leapingUppercut", "powerattack4",
		"jumpingAttack", null, null, null};

	// Level index 98 (level 99) uses the last row; -1 when the level has no mastery.
	private static int Row(int levelIndex)
	{
		int row = levelIndex == 98 ? thresholds.Length - 1 : levelIndex;
		return row >= 0 && row < thresholds.Length ? row : -1;
	}

	public static bool UnlockCombo(string name)
	{
		if (IsComboUnlocked(name) != 0)
			return false;
		StorageManager.Set("Unlock" + name, 1);
		return true;
	}

	public static int IsComboUnlocked(string name)
	{
		return System.Convert.ToInt32(StorageManager.Get("Unlock" + name, 0)) != 0 ? 1 : 0;
	}

	/// <summary>
	/// Records the stars score earns in level (numbered from 1), keeping the best, and unlocks their
	/// combos. Gives the newly unlocked combo names joined by commas, for GetNewCombos.
	/// </summary>
	public static string Set(int level, int score)
	{
		int row = Row(level - 1);
		if (row == -1)
		{
			Debug.LogError("ERROR: no mastery for level: " + level);
			return string.Empty;
		}
		int stars = 0;
		while (stars < 3 && score >= thresholds[row][stars] * 1000f)
			stars++;
		if (stars > Get(level))
			StorageManager.Set("Mastery" + level, stars);

		string newCombos = string.Empty;
		if (stars >= 1 && firstStarCombos[row] != null && UnlockCombo(firstStarCombos[row]))
			newCombos = firstStarCombos[row];
		return newCombos;
	}

	public static Array GetNewCombos(string newCombos)
	{
		Array comboList = new Array();
		foreach (string combo in newCombos.Split(','))
		{
			if (combo.Length > 0)
				comboList.Add(combo);
		}
		return comboList;
	}

	/// <summary>
	/// The stars (0 to 3) earned in level, numbered from 1.
	/// </summary>
	public static int Get(int level)
	{
		return System.Convert.ToInt32(StorageManager.Get("Mastery" + level, 0));
	}

	/// <summary>
	/// The score, in thousands, of the star after mastery in the level at levelIndex (from 0); the
	/// last star's score once all three are earned.
	/// </summary>
	public static float GetMasteryLevelValue(int levelIndex, int mastery)
	{
		int row = Row(levelIndex);
		if (row == -1)
			return 0f;
		return thresholds[row][Mathf.Clamp(mastery, 0, 2)];
	}
}
