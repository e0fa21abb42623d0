namespace Data
{
	/// <summary>
	/// Keys of the values kept for the player.
	/// </summary>
	public enum Params
	{
		Coins,
		Experience,
		CurrentTrain,
		CurrentCity,
		Launched
	}
}
