/*
 * Stand-in for the TORVONO analytics library: a cross-scene singleton that creates itself on first
 * use, and a Flurry analytics component that logs its events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TORVONO
{
	public class SingletonCrossSceneAutoCreate<T> : MonoBehaviour where T : MonoBehaviour, new()
	{
		public static T Instance
		{
			get
			{
				T found = Player.ActiveObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
				if (found != null)
					return found;
				GameObject holder = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(holder);
				return holder.AddComponent<T>();
			}
		}
	}

	public class FlurryAnalytics : SingletonCrossSceneAutoCreate<FlurryAnalytics>
	{
		public void LogEvent(string eventName, bool timed = false) { Debug.Log("analytics: " + eventName + (timed ? " (timed)" : "")); }

		public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null) { Debug.Log("analytics: end " + eventName); }
	}
}
