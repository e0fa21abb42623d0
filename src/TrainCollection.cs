/*
 * The trains asset; Get gives null for an unknown id.
 */
using System;
using UnityEngine;

public class TrainCollection : ScriptableObject
{
	public TrainInfo[] Trains;

	public TrainInfo Get(string id)
	{
		return Array.Find(Trains, t => t.Id == id);
	}
}
