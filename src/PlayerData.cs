using System;
using Data;
using UnityEngine;
using Zenject;

/// <summary>
/// The player's progress: current train and city, experience, first launch. Kept in PlayerPrefs.
/// </summary>
public class PlayerData
{
	[Inject] private TrainCollection _trains;
	[Inject] private CitiesCollection _cities;
	[Inject] private IDataManager _data;

	private readonly bool _isFirstSession;

	public PlayerData()
	{
		_isFirstSession = !PlayerPrefs.HasKey(Params.Launched.ToString());
		PlayerPrefs.SetInt(Params.Launched.ToString(), 1);
	}

	public bool IsFirstSession()
	{
		return _isFirstSession;
	}

	/// <summary>
	/// The chosen train while it is unlocked (a video unlock lasts one run), else the first unlocked.
	/// </summary>
	public TrainInfo GetCurrentTrain()
	{
		TrainInfo train = _trains.Get(PlayerPrefs.GetString(Params.CurrentTrain.ToString(), ""));
		return train != null && train.IsUnlocked ? train : Array.Find(_trains.Trains, t => t.IsUnlocked);
	}

	public void SetCurrentTrain(TrainInfo train)
	{
		PlayerPrefs.SetString(Params.CurrentTrain.ToString(), train.Id);
	}

	public CityInfo GetCurrentCity()
	{
		string title = PlayerPrefs.GetString(Params.CurrentCity.ToString(), "");
		return Array.Find(_cities.Cities, c => c.Title == title) ?? _cities.Cities[0];
	}

	public void SetCurrentCity(CityInfo city)
	{
		PlayerPrefs.SetString(Params.CurrentCity.ToString(), city.Title);
	}

	public int GetExperience()
	{
		return _data.GetInt(Params.Experience);
	}

	public void AddExperience(int experience)
	{
		_data.SetInt(Params.Experience, GetExperience() + experience);
	}
}
