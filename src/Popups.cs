/*
 * Opens popup prefabs from Resources and sets Time.paused, and closes them by object, by name, or
 * by the "Popup" tag. Closing clears the pause, recalculates the input cameras and sends
 * OnPopupClose to the receiver from the most recent Open.
 */
using UnityEngine;

namespace Zalrarix
{
	public class Popups : MonoBehaviour
	{
		private GameObject receiver;
		
		private static Popups instance;
		
		public static GameObject Open(string path, GameObject target)
		{
			Time.paused = true;
			// Only one receiver is kept, so a second Open replaces the first.
			Instance().receiver = target;
			var go = Object.Instantiate(Resources.Load(path, typeof(GameObject)) as GameObject);
			Zalrarix.Input.CalculateCameras();
			return go;
		}

		public static void Close(GameObject target)
		{
			if(!target) return;
			// Destroy is deferred, so untagging first keeps FindWithTag("Popup") from returning
			// this dying object.
			target.tag = "Untagged";
			Destroy(target);
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			Time.paused = false;
			Zalrarix.Input.CalculateCameras();
			if(Instance().receiver)
			{
				Instance().receiver.SendMessage("OnPopupClose", SendMessageOptions.DontRequireReceiver);
				Instance().receiver = null;
			}
		}		
		
		public static void CloseByName(string value)
		{
			GameObject target;
			if(value.Length > 0)
			{
				target = GameObject.Find(value);
			}
			else
			{
				// An empty name closes whichever object carries the "Popup" tag.
				target = GameObject.FindWithTag("Popup");
			}
			Close(target);
		}
		
		public static Popups Instance()
		{
			if(instance == null)
			{
				instance = new GameObject("Popups").AddComponent<Popups>();
				instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
}
