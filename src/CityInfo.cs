/*
 * Serializable data for one map city, linked to others by title.
 */
using System;
using UnityEngine;

[Serializable]
public class CityInfo
{
	public string Title;
	public int StationsAtWay;
	public int Passengers;
	public string[] ConnectedWith;
	public int ExperienceRequired;
	public Vector2 PositionAtMap;
}
