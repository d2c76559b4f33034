// Stand-in for the Google Analytics Plugin for Unity (GoogleAnalyticsV3, a component of the "GoogleAnalyticsManager"
// scene object). There is no network here: events are taken and nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
	}
}
