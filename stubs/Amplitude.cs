// Stands in for Amplitude's analytics SDK: what the game and the plug-in call, plus the events kept
// for tests.
using System;
using System.Collections.Generic;
using System.Linq;

public class Amplitude
{
    public static readonly Amplitude Instance = new Amplitude();
    public bool logging;
    /// <summary>Stub-only: the key init was handed, and the events logged.</summary>
    public string ApiKey;
    public readonly List<(string Title, IDictionary<string, object> Properties)> Events = new List<(string, IDictionary<string, object>)>();

    public void init(string apiKey)
    {
        ApiKey = apiKey;
    }

    public void logEvent(string title)
    {
        logEvent(title, null);
    }

    public void logEvent(string title, IDictionary<string, object> properties)
    {
        Events.Add((title, properties));
        if (logging)
            Console.WriteLine("Amplitude: " + title + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
    }
}
