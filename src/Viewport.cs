/*
 * Makes one Viewport on an object named "Zalrarix.Viewport" when first asked, keeps it across
 * scene loads, and returns that same one afterwards.
 */
using UnityEngine;

namespace Zalrarix
{
	public class Viewport : MonoBehaviour
	{
		private static Viewport instance;
		
		public static Viewport Instance()
		{
			if (instance == null)
			{
				instance = new GameObject("Viewport").AddComponent<Viewport>();
				instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
}
