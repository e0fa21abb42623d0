using System;
using UnityEngine;

/// <summary>
/// A train and its upgradable params. Levels and coin unlocks are kept in PlayerPrefs by train id;
/// a video unlock and the bonuses last for this run only.
/// </summary>
[Serializable]
public class TrainInfo
{
	public enum ParamType
	{
		Engine,
		Stop,
		Brakes,
		WagonsRegular,
		WagonsMedium,
		WagonsBig
	}

	[Serializable]
	public class Param
	{
		public ParamType Id;
		public int Level;
		public int MaxValue;
		public int Price;
		public int Bonus;

		private string _key;

		/// <summary>
		/// The saved level; Level (from the asset) until the first upgrade.
		/// </summary>
		public int Value
		{
			get { return PlayerPrefs.GetInt(_key, Level); }
		}

		public int ValueWithBonus
		{
			get { return Value + Bonus; }
		}

		/// <summary>
		/// The price of the next level: Price times that level.
		/// </summary>
		public int GetPrice()
		{
			return Price * (Value + 1);
		}

		public void AddLevel()
		{
			PlayerPrefs.SetInt(_key, Mathf.Min(Value + 1, MaxValue));
		}

		internal Param For(string trainId)
		{
			_key = trainId + "_" + Id;
			return this;
		}
	}

	public string Id;
	public string Title;
	public Sprite Logo;
	public int PriceInCoins;
	public bool ByVideo;
	public Param[] Params;

	public bool IsUnlockedByVideo { get; private set; }

	/// <summary>
	/// A train priced 0 is unlocked from the start.
	/// </summary>
	public bool IsUnlocked
	{
		get { return PriceInCoins == 0 || IsUnlockedByVideo || PlayerPrefs.GetInt(Id + "_unlocked", 0) == 1; }
	}

	public Param GetParam(ParamType type)
	{
		return Array.Find(Params, p => p.Id == type).For(Id);
	}

	public bool CanChooseByVideo()
	{
		return ByVideo && !IsUnlocked;
	}

	public void Unlock()
	{
		PlayerPrefs.SetInt(Id + "_unlocked", 1);
	}

	public void UnlockByVideo()
	{
		IsUnlockedByVideo = true;
	}

	public void ClearBonus()
	{
		foreach (Param param in Params)
			param.Bonus = 0;
	}

	/// <summary>
	/// Seats per wagon: regular 20, medium 40, big 60.
	/// </summary>
	public int GetMaxPassengersCount()
	{
		return GetParam(ParamType.WagonsRegular).ValueWithBonus * 20
			+ GetParam(ParamType.WagonsMedium).ValueWithBonus * 40
			+ GetParam(ParamType.WagonsBig).ValueWithBonus * 60;
	}
}
