using UnityEngine;

/// <summary>
/// The map's cities; the first is where the player starts.
/// </summary>
public class CitiesCollection : ScriptableObject
{
	public CityInfo[] Cities;
}
