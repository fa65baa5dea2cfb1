/*
 * Holds one achievement's key, value, type and completion flag, which the constructor leaves
 * false.
 */
using UnityEngine;

public class AchievementData
{
	public string Key;
	public int Value;
	public AchievementType Type;
	public bool Completed;

	public AchievementData(string key, int val, AchievementType type)
	{
		Key = key;
		Value = val;
		Type = type;
	}
}
