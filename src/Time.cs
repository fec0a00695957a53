using UnityEngine;

namespace Zalrarix
{
	public class Time : MonoBehaviour
	{
		private static bool _paused = false;
		
		private static Time instance;
		
		// Pauses game time: the engine's timeScale is 0 while paused, 1 once it is not.
		public static bool paused
		{
			get { return _paused; }
			set
			{
				_paused = value;
				UnityEngine.Time.timeScale = value ? 0 : 1;
			}
		}
		
		// The frame's real length, which the pause leaves alone.
		public static float unscaledDeltaTime { get { return UnityEngine.Time.unscaledDeltaTime; } }
		
		/// <summary>
		/// Made on the first call and kept across scene loads, so one object named Zalrarix.Time
		/// exists and later calls return it.
		/// </summary>
		public static Time Instance()
		{
			if (instance == null)
			{
				instance = new GameObject("Time").AddComponent<Time>();
				instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
}
