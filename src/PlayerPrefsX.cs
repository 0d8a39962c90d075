/*
 * Stores arrays and vectors in Unity PlayerPrefs by joining the elements into one string per key
 * and splitting that string on read. Numbers and booleans are separated by "|", and strings by a
 * newline or a chosen char. Setters return false without writing when given an empty array, and
 * true once PlayerPrefs.SetString returns. Getters return an empty array for a missing key, while
 * the overloads with defaults build defaultSize copies of defaultValue instead.
 */
using UnityEngine;
using System.Text;
using System;

public static class PlayerPrefsX
{
	public static bool SetVector3(string key, Vector3 vector)
	{
		// Saved as a three-element float array, so (1, 2, 3) becomes "1|2|3".
		return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z });
	}

	public static Vector3 GetVector3(string key)
	{
		float[] floatArray = GetFloatArray(key);
		// A missing key or a shorter stored list gives Vector3.zero.
		if (floatArray.Length < 3)
			return Vector3.zero;
		return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
	}

	public static bool SetBoolArray(string key, params bool[] boolArray)
	{
		// An empty array is rejected before writing, so a key can't be set to an empty list this
		// way and keeps its previous value.
		if (boolArray.Length == 0)
			return false;
		StringBuilder stringBuilder = new StringBuilder();
		// Separators go only between elements, so [true, false] becomes "True|False".
		for (int index = 0; index < boolArray.Length - 1; ++index)
			stringBuilder.Append(boolArray[index]).Append("|");
		stringBuilder.Append(boolArray[boolArray.Length - 1]);
		try
		{
			PlayerPrefs.SetString(key, stringBuilder.ToString());
		}
		catch (Exception)
		{
            return false;
		}
		return true;
	}

	public static bool[] GetBoolArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			// "|"[0] is the char '|', which selects the Split(char) form; each piece is parsed
			// with Convert.ToBoolean.
			string[] strArray = PlayerPrefs.GetString(key).Split("|"[0]);
			bool[] flagArray = new bool[strArray.Length];
			for (int index = 0; index < strArray.Length; ++index)
				flagArray[index] = Convert.ToBoolean(strArray[index]);
			return flagArray;
		}
		return new bool[0];
	}

	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		// The defaults apply only to a missing key; a stored array is returned at its own length.
		if (PlayerPrefs.HasKey(key))
			return GetBoolArray(key);
		bool[] flagArray = new bool[defaultSize];
		for (int index = 0; index < defaultSize; ++index)
			flagArray[index] = defaultValue;
		return flagArray;
	}

	public static bool SetIntArray(string key, params int[] intArray)
	{
		if (intArray.Length == 0)
			return false;
		StringBuilder stringBuilder = new StringBuilder();
		// For example, [3, 0, 7] is stored as "3|0|7".
		for (int index = 0; index < intArray.Length - 1; ++index)
			stringBuilder.Append(intArray[index]).Append("|");
		stringBuilder.Append(intArray[intArray.Length - 1]);
		try
		{
			PlayerPrefs.SetString(key, stringBuilder.ToString());
		}
		catch (Exception)
		{
            return false;
		}
		return true;
	}

	public static int[] GetIntArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] strArray = PlayerPrefs.GetString(key).Split("|"[0]);
			int[] numArray = new int[strArray.Length];
			for (int index = 0; index < strArray.Length; ++index)
				numArray[index] = Convert.ToInt32(strArray[index]);
			return numArray;
		}
		return new int[0];
	}

	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
			return GetIntArray(key);
		int[] numArray = new int[defaultSize];
		for (int index = 0; index < defaultSize; ++index)
			numArray[index] = defaultValue;
		return numArray;
	}

	public static bool SetFloatArray(string key, params float[] floatArray)
	{
		if (floatArray.Length == 0)
			return false;
		StringBuilder stringBuilder = new StringBuilder();
		// StringBuilder formats floats with the current culture, and Convert.ToSingle parses them
		// with it as well.
		for (int index = 0; index < floatArray.Length - 1; ++index)
			stringBuilder.Append(floatArray[index]).Append("|");
		stringBuilder.Append(floatArray[floatArray.Length - 1]);
		try
		{
			PlayerPrefs.SetString(key, stringBuilder.ToString());
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}

	public static float[] GetFloatArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] strArray = PlayerPrefs.GetString(key).Split("|"[0]);
			float[] numArray = new float[strArray.Length];
			for (int index = 0; index < strArray.Length; ++index)
				numArray[index] = Convert.ToSingle(strArray[index]);
			return numArray;
		}
		return new float[0];
	}

	public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
			return GetFloatArray(key);
		float[] numArray = new float[defaultSize];
		for (int index = 0; index < defaultSize; ++index)
			numArray[index] = defaultValue;
		return numArray;
	}

	public static bool SetStringArray(string key, char separator, params string[] stringArray)
	{
		if (stringArray.Length == 0)
			return false;
		try
		{
			// Joined with the chosen separator, so an element containing that separator splits
			// into extra elements on read.
			PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}

	public static bool SetStringArray(string key, params string[] stringArray)
	{
		// Newline is the default separator, matching the GetStringArray overloads that take none.
		if (!SetStringArray(key, "\n"[0], stringArray))
			return false;
		return true;
	}

	public static string[] GetStringArray(string key, char separator)
	{
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key).Split(separator);
		return new string[0];
	}

	public static string[] GetStringArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key).Split("\n"[0]);
		return new string[0];
	}

	public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key).Split(separator);
		string[] strArray = new string[defaultSize];
		for (int index = 0; index < defaultSize; ++index)
			strArray[index] = defaultValue;
		return strArray;
	}

	public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
	{
		// Delegates with the newline separator.
		return GetStringArray(key, "\n"[0], defaultValue, defaultSize);
	}
}
