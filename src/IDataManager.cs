/*
 * Integer values stored by Params key, with change callbacks.
 */
using System;
using Data;

public interface IDataManager
{
	void AddOnParamChangedCallback(Action<string, object> callback);
	int GetInt(Params key);
	void SetInt(Params key, int value);
}
