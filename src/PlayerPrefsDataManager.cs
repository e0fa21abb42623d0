using System;
using Data;
using UnityEngine;

/// <summary>
/// Keeps the values in PlayerPrefs; after each SetInt every callback gets the key's name and the
/// new value boxed as int.
/// </summary>
public class PlayerPrefsDataManager : IDataManager
{
	private Action<string, object> _onChanged;

	public void AddOnParamChangedCallback(Action<string, object> callback)
	{
		_onChanged += callback;
	}

	public int GetInt(Params key)
	{
		return PlayerPrefs.GetInt(key.ToString(), 0);
	}

	public void SetInt(Params key, int value)
	{
		PlayerPrefs.SetInt(key.ToString(), value);
		if (_onChanged != null)
			_onChanged(key.ToString(), value);
	}
}
