/*
 * Static helpers that forward a named event to the Amplitude SDK instance, either alone or with
 * one, two or three named parameters packed into a new dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analytics : MonoBehaviour {

	public static void LogEvent(string title)
	{
		Amplitude.Instance.logEvent(title);
	}

	public static void LogEvent(string title, string param1title, object param1value)
	{
		Amplitude.Instance.logEvent(title, new Dictionary<string, object>() {{param1title, param1value}});
	}

	/// <summary>
	/// Parameter titles become dictionary keys through the collection initializer, so passing the
	/// same title twice throws an ArgumentException before anything is logged.
	/// </summary>
	public static void LogEvent(string title, string param1title, object param1value, string param2title, object param2value)
	{
		Amplitude.Instance.logEvent(title, new Dictionary<string, object>() {{param1title, param1value}, {param2title, param2value}});
	}

	public static void LogEvent(string title, string param1title, object param1value, string param2title, object param2value, string param3title, object param3value)
	{
		Amplitude.Instance.logEvent(title, new Dictionary<string, object>() {{param1title, param1value}, {param2title, param2value}, {param3title, param3value}});
	}
}
