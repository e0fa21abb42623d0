/*
 * Checks the data layer as resolved from the game scene's container: parameter change callbacks,
 * level limits of a train parameter, which choices survive into a newly built container, and how a
 * wagon bonus changes capacity.
 */
using Data;
using UnityEngine;
using Xunit;
using Zenject;

public class GameDataTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts after Host.Reset.
	/// </summary>
	public GameDataTests()
	{
		Host.Reset();
	}

	private static DiContainer Game()
	{
		return Scenes.Game().Container;
	}

	[Fact]
	public void SetIntCallsBackWithTheValueBoxedAsInt()
	{
		var data = Game().Resolve<IDataManager>();
		string key = null;
		object value = null;
		// The callback receives the parameter's name as a string and the value boxed as an int,
		// not as a long or float.
		data.AddOnParamChangedCallback((k, v) => { key = k; value = v; });
		data.SetInt(Params.Coins, 7);
		Assert.Equal("Coins", key);
		Assert.Equal(7, Assert.IsType<int>(value));
		Assert.Equal(7, data.GetInt(Params.Coins));
	}

	[Fact]
	public void LevelPriceRisesAndLevelStopsAtMax()
	{
		var engine = Game().Resolve<TrainCollection>().Get("Train1").GetParam(TrainInfo.ParamType.Engine);
		Assert.Equal(1, engine.Value);
		Assert.Equal(100, engine.GetPrice());
		// Ten AddLevel calls from level 1 must stop at MaxValue, which is 5.
		for (int i = 0; i < 10; i++)
			engine.AddLevel();
		Assert.Equal(engine.MaxValue, engine.Value);
		Assert.Equal(5, engine.Value);
	}

	[Fact]
	public void UnlockAndChoicePersistVideoUnlockDoesNot()
	{
		var c = Game();
		var player = c.Resolve<PlayerData>();
		var trains = c.Resolve<TrainCollection>();
		Assert.True(player.IsFirstSession());
		Assert.Equal("Train1", player.GetCurrentTrain().Id);
		var t3 = trains.Get("Train3");
		Assert.False(t3.IsUnlocked);
		t3.Unlock();
		player.SetCurrentTrain(t3);
		trains.Get("Train2").UnlockByVideo();
		Assert.True(trains.Get("Train2").IsUnlockedByVideo);

		// A second container reads what the first one saved: Train3's unlock and choice are kept,
		// but the video unlock of Train2 is not.
		var again = Game().Resolve<PlayerData>();
		Assert.False(again.IsFirstSession());
		Assert.Equal("Train3", again.GetCurrentTrain().Id);
		Assert.True(new TrainInfo { Id = "Train3", PriceInCoins = 5000 }.IsUnlocked);
		Assert.False(new TrainInfo { Id = "Train2", PriceInCoins = 2000 }.IsUnlocked);
	}

	[Fact]
	public void CapacityCountsWagonBonus()
	{
		var train = Game().Resolve<PlayerData>().GetCurrentTrain();
		Assert.Equal(40, train.GetMaxPassengersCount());
		// Setting the WagonsBig bonus to 1 raises capacity from 40 to 100, and ClearBonus brings
		// it back to 40.
		train.GetParam(TrainInfo.ParamType.WagonsBig).Bonus = 1;
		Assert.Equal(100, train.GetMaxPassengersCount());
		train.ClearBonus();
		Assert.Equal(40, train.GetMaxPassengersCount());
	}
}
