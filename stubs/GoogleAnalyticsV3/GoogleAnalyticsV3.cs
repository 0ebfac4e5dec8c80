// Stands in for the Google Analytics V3 plug-in: keeps the hits it is given and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public class Hit
    {
        public string Type;       // "screenview", "event" or "session"
        public string Screen;     // the screen shown when it was sent
        public string Category, Action, Label;
        public long Value;
        public override string ToString()
        {
            return Type == "event" ? "event " + Category + "/" + Action + "/" + Label + "/" + Value + " @" + Screen : Type + " " + Screen;
        }
    }

    public string otherTrackingCode;
    public readonly List<Hit> Hits = new List<Hit>();
    string m_CurrentScreen;

    public void StartSession()
    {
        Hits.Add(new Hit { Type = "session", Screen = "start" });
    }

    public void StopSession()
    {
        Hits.Add(new Hit { Type = "session", Screen = "end" });
    }

    public void LogScreen(string title)
    {
        m_CurrentScreen = title;
        Hits.Add(new Hit { Type = "screenview", Screen = title });
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hits.Add(new Hit { Type = "event", Screen = m_CurrentScreen, Category = eventCategory, Action = eventAction, Label = eventLabel, Value = value });
    }
}
