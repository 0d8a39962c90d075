/*
 * Stores the rows of one data table as a Unity asset and looks them up by each row's key, building
 * a key dictionary from the serialized row list the first time it is used. Virtual helpers turn
 * raw cell values into numbers, bools, vectors, colors and one- or two-level lists, returning a
 * default instead of throwing when a single value fails to convert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class WSheetData<T> : ScriptableObject where T : WRowData, new()
{

	/// <summary>
	/// Cache filled lazily from _rows. It is private and not marked SerializeField, so it starts
	/// empty in every new instance.
	/// </summary>
	private Dictionary<int, T> _key2RowDataDict = new Dictionary<int, T>();


	/// <summary>
	/// 用ID查找行数据
	/// </summary>
	public Dictionary<int, T> key2RowDataDict
	{
		get
		{
			// Rebuilds only while the dictionary is empty. Once it is filled, later edits to _rows
			// are not picked up unless it is cleared, and an empty table is rescanned on every
			// read.
			if (_key2RowDataDict.Count == 0)
			{
				for (int i = 0, count = _rows.Count; i < count; ++i)
				{
					// For duplicate keys the first row wins; each later duplicate is logged as an
					// error and skipped. For example, keys 5, 7, 5 give entries for 5 (the first
					// row) and 7.
					if (_key2RowDataDict.ContainsKey(_rows[i].key))
					{
						Debug.LogError(GetType() + ",数据表包含重复ID项目,ID " + _rows[i].key);
					}
					else
					{
						_key2RowDataDict.Add(_rows[i].key, _rows[i]);
					}
				}
			}
			return _key2RowDataDict;
		}
	}

	public void CopyDataFromOther(WSheetData<T> holder)
	{
		// Clearing first makes the next key2RowDataDict read rebuild from the new rows. The list
		// is assigned, not copied, so both tables then share one List.
		this._key2RowDataDict.Clear();
		this._rows = holder.rows;

	}

	[SerializeField]
	private List<T> _rows = new List<T>();
	public List<T> rows
	{

		get
		{
			return _rows;
		}

	}

	public T GetRowData(uint key)
	{
		T data = null;
		key2RowDataDict.TryGetValue((int)key, out data);

		// Key 0 counts as an expected miss and is not warned about; any other missing key logs a
		// warning, and the method returns null.
		if (data == null && key != 0)
		{
			Debug.LogWarning("can't fing id:" + key + " in staticdata:" + this.GetType().ToString());
		}

		return data;
	}

	public T GetRowData(int key)
	{
		T data = null;
		key2RowDataDict.TryGetValue(key, out data);

		if (data == null && key != 0)
		{
			Debug.LogWarning("can't fing id:" + key + " in staticdata:" + this.GetType().ToString());
		}

		return data;
	}

	/// <summary>
	/// Scalar converters. Each returns zero, an empty string or false when Convert throws; for
	/// example, GetInt32("abc") and GetByte("300") both give 0.
	/// </summary>
	public virtual byte GetByte(object s, string separator1 = null, string separator2 = null)
	{
		try
		{
			return Convert.ToByte(s);
		}
		catch
		{
		}
		return 0;
	}


	public virtual float GetFloat(object s, string separator1 = null, string separator2 = null)
	{
		try
		{
			return Convert.ToSingle(s);
		}
		catch
		{
		}
		return 0;
	}


	public virtual int GetInt32(object s, string separator1 = null, string separator2 = null)
	{
		try
		{
			return Convert.ToInt32(s);
		}
		catch
		{
		}
		return 0;
	}

	public virtual string GetString(object s, string separator1 = null, string separator2 = null)
	{
		try
		{
			return Convert.ToString(s);
		}
		catch
		{
		}
		return string.Empty;
	}


	/// <summary>
	/// Only null, an empty string or "0" give false; any other text, including "false", gives true.
	/// </summary>
	public virtual bool GetBoolean(object s, string separator1 = null, string separator2 = null)
	{
		try
		{
			string data = Convert.ToString(s);
			return !string.IsNullOrEmpty(data) && !data.Equals("0");
		}
		catch
		{
		}

		return false;
	}

	/// <summary>
	/// Expects exactly two parts, split on any character of separator1, which must be non-null. For
	/// example, "1.5,2" with "," gives (1.5, 2); an empty value, "0" or the wrong number of parts
	/// gives zero.
	/// </summary>
	public virtual Vector2 GetVector2(object arg, string separator1 = null, string separator2 = null)
	{
		string s = Convert.ToString(arg);
		if (string.IsNullOrEmpty(s) || s.Equals("0")) { return Vector3.zero; }
		string[] s1 = s.Split(separator1.ToCharArray());
		if (s1.Length != 2) { return Vector3.zero; }
		float x = GetFloat(s1[0]);
		float y = GetFloat(s1[1]);
		return new Vector2(x, y);
	}


	public virtual Vector3 GetVector3(object arg, string separator1 = null, string separator2 = null)
	{
		string s = Convert.ToString(arg);
		if (string.IsNullOrEmpty(s) || s.Equals("0")) { return Vector3.zero; }
		string[] s1 = s.Split(separator1.ToCharArray());
		if (s1.Length != 3) { return Vector3.zero; }
		float x = GetFloat(s1[0]);
		float y = GetFloat(s1[1]);
		float z = GetFloat(s1[2]);

		return new Vector3(x, y, z);
	}


	/// <summary>
	/// Reads three channel numbers from 0 to 255 and scales them to 0-1. For example, "255,128,0"
	/// gives r 1, g about 0.502 and b 0; alpha stays 1 from white, and bad input gives white.
	/// </summary>
	public virtual Color GetColor(object arg, string separator1 = null, string separator2 = null)
	{
		Color defaultColor = Color.white;
		string str = Convert.ToString(arg);
		if (string.IsNullOrEmpty(str) || str.Equals("0")) { return Color.white; }
		string[] rgb = str.Split(separator1.ToCharArray());
		if (rgb.Length != 3) { return defaultColor; }
		defaultColor.r = GetFloat(rgb[0]) / 255.0f;
		defaultColor.g = GetFloat(rgb[1]) / 255.0f;
		defaultColor.b = GetFloat(rgb[2]) / 255.0f;
		return defaultColor;
	}


	public virtual List<byte> GetByteList(object arg, string separator1 = null, string separator2 = null)
	{
		List<byte> list = new List<byte>();
		string str = Convert.ToString(arg);

		// Each character of separator1 is a separate delimiter, so ",;" splits on either one.
		// Empty pieces are skipped: "1,,2" gives two values, and a null or empty cell gives an
		// empty list.
		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0, lenght = s1.Length; i < lenght; ++i)
		{
			if (string.IsNullOrEmpty(s1[i])) { continue; }
			list.Add(GetByte(s1[i]));
		}

		return list;
	}

	/// <summary>
	/// Works like GetByteList. A piece that is not an integer still adds 0 instead of being
	/// dropped; for example, "1,x,3" gives 1, 0, 3.
	/// </summary>
	public virtual List<int> GetIntList(object arg, string separator1 = null, string separator2 = null)
	{
		List<int> list = new List<int>();
		string str = Convert.ToString(arg);

		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0, lenght = s1.Length; i < lenght; ++i)
		{
			if (string.IsNullOrEmpty(s1[i])) { continue; }
			list.Add(GetInt32(s1[i]));
		}

		return list;
	}


	public virtual List<float> GetFloatList(object arg, string separator1 = null, string separator2 = null)
	{
		List<float> list = new List<float>();
		string str = Convert.ToString(arg);

		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0, lenght = s1.Length; i < lenght; ++i)
		{
			if (string.IsNullOrEmpty(s1[i])) { continue; }
			list.Add(GetFloat(s1[i]));
		}

		return list;
	}

	/// <summary>
	/// Unlike the other list readers, this keeps empty pieces: "a,,b" gives three items, and an
	/// empty cell gives one empty string.
	/// </summary>
	public virtual List<string> GetStringList(object arg, string separator1 = null, string separator2 = null)
	{
		List<string> list = new List<string>();
		string str = Convert.ToString(arg);

		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0, lenght = s1.Length; i < lenght; ++i)
		{
			list.Add(s1[i]);
		}

		return list;
	}


	/// <summary>
	/// Two-level split: separator1 divides the groups and separator2 divides the values inside each
	/// one. For example, "1,2;3" with ";" and "," gives [[1,2],[3]]. Empty inner pieces are
	/// skipped, but an empty group still adds an empty list, so "1,2;" gives [[1,2],[]].
	/// </summary>
	public List<BaseByteList> GetByteListList(object arg, string separator1 = null, string separator2 = null)
	{
		List<BaseByteList> list = new List<BaseByteList>();
		string str = Convert.ToString(arg);

		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0; i < s1.Length; ++i)
		{
			string[] s2 = s1[i].Split(separator2.ToCharArray());
			BaseByteList secondList = new BaseByteList();
			secondList.list = new List<byte>();
			for (int j = 0; j < s2.Length; ++j)
			{

				if (string.IsNullOrEmpty(s2[j])) { continue; }
				secondList.list.Add(GetByte(s2[j]));



			}

			list.Add(secondList);


		}
		return list;
	}

	/// <summary>
	/// Builds the List&lt;BaseIntList&gt; shape used by LevelDesignRowData.DesignData, with the
	/// same splitting rules as GetByteListList.
	/// </summary>
	public virtual List<BaseIntList> GetIntListList(object arg, string separator1 = null, string separator2 = null)
	{
		List<BaseIntList> list = new List<BaseIntList>();
		string str = Convert.ToString(arg);

		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0; i < s1.Length; ++i)
		{
			string[] s2 = s1[i].Split(separator2.ToCharArray());
			BaseIntList secondList = new BaseIntList();
			secondList.list = new List<int>();

			for (int j = 0; j < s2.Length; ++j)
			{

				if (string.IsNullOrEmpty(s2[j])) { continue; }
				secondList.list.Add(GetInt32(s2[j]));

			}

			list.Add(secondList);


		}
		return list;
	}

	public virtual List<BaseStringList> GetStringListList(object arg, string separator1 = null, string separator2 = null)
	{
		List<BaseStringList> list = new List<BaseStringList>();
		string str = Convert.ToString(arg);

		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0; i < s1.Length; ++i)
		{
			string[] s2 = s1[i].Split(separator2.ToCharArray());
			BaseStringList secondList = new BaseStringList();
			secondList.list = new List<string>();
			for (int j = 0; j < s2.Length; ++j)
			{
				if (string.IsNullOrEmpty(s2[j])) { continue; }
				secondList.list.Add(GetString(s2[j]));

			}

			list.Add(secondList);


		}
		return list;
	}

	public virtual List<BaseFloatList> GetFloatListList(object arg, string separator1 = null, string separator2 = null)
	{
		List<BaseFloatList> list = new List<BaseFloatList>();
		string str = Convert.ToString(arg);

		string[] s1 = str.Split(separator1.ToCharArray());
		for (int i = 0; i < s1.Length; ++i)
		{
			string[] s2 = s1[i].Split(separator2.ToCharArray());
			BaseFloatList secondList = new BaseFloatList();
			secondList.list = new List<float>();
			for (int j = 0; j < s2.Length; ++j)
			{
				if (string.IsNullOrEmpty(s2[j])) { continue; }

				secondList.list.Add(GetFloat(s2[j]));

			}

			list.Add(secondList);


		}
		return list;
	}
}


/// <summary>
/// Unity does not serialize a List of Lists directly, so each inner list is wrapped in one of these
/// classes to make nested lists serializable.
/// </summary>
[System.Serializable]
public class BaseStringList
{

	public List<string> list;

}

[System.Serializable]
public class BaseIntList
{
	public List<int> list;
}
[System.Serializable]
public class BaseFloatList
{
	public List<float> list;
}

[System.Serializable]
public class BaseByteList
{
	public List<byte> list;
}



[System.Serializable]
public class BaseStringListList
{
	public List<BaseStringList> list;
}

[System.Serializable]
public class BaseIntListList
{
	public List<BaseIntList> list;
}

[System.Serializable]
public class BaseFloatListList
{
	public List<BaseFloatList> list;
}
