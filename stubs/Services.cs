// Stand-ins for the outside services that the game calls: the analytics service (UnityEngine.Analytics)
// and the ad service (AdManager). Neither reaches a server: each writes a line of what it was asked.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("analytics: " + customEventName + string.Concat(eventData.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }
}

public class AdManager
{
    public static readonly AdManager instance = new AdManager();

    public void ShowAd() => Console.WriteLine("ad: an ad is shown");
}
