/*
 * Loads scenes one at a time. Load sets Time.paused and a loading flag, and the activeSceneChanged
 * handler registered in Instance clears both and unloads unused assets once the new scene becomes
 * active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zalrarix
{
	public class Scenes : MonoBehaviour
	{
		private bool loading = false;
		
		private static Scenes instance;
		
		public void OnActiveSceneChanged(Scene previous, Scene next)
		{
			// Scene changes not started through Load leave the pause state untouched.
			if (!loading)
				return;
			
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			loading = false;
			Time.paused = false;
		}
		
		public static void Load(string scene)
		{
			// Calls made while a load is in progress are ignored.
			if (Instance().loading)
				return;
			
			Time.paused = true;
			Instance().loading = true;			
			SceneManager.LoadScene(scene);
		}
					
		public static Scenes Instance()
		{
			if (instance == null)
			{
				instance = new GameObject("Scenes").AddComponent<Scenes>();
				instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
				DontDestroyOnLoad(instance);
				
				SceneManager.activeSceneChanged += instance.OnActiveSceneChanged;
			}
			return instance;
		}
	}
}
