// A plain stand-in for the Unity engine, which is not rebuilt here: the frame that the host runs,
// scenes (never written: a load makes the named scene, empty) and Resources.
//
// Prefabs: Resources.Load(path) reads Resources/<path>.prefab beside the running program, a plain text
// form of one line an object. The first line is the root: its name, then its components. Each further
// line is a child: its path below the root ("Arrows/BtnPrev"), then its components. A component is a
// UnityEngine type's name (Renderer, Collider, AudioSource, Camera); "tag=Popup" sets the tag.
// Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		// Runs one frame of the given real length in seconds, as the engine's player loop would.
		public static void Frame(float seconds)
		{
			SceneManager.LoadPending();
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Input.NextFrame();
			var objects = SceneManager.objects.ToArray();
			if (Input.GetMouseButtonDown(0)) SendMouseDown();
			foreach (var method in new[] { "Update", "LateUpdate" })
			{
				foreach (var go in objects)
				{
					foreach (var component in go.components.ToArray())
					{
						var behaviour = component as MonoBehaviour;
						if (behaviour != null && behaviour.enabled) GameObject.Call(behaviour, method);
					}
				}
			}
		}

		// The engine's own OnMouseDown message, to the object whose collider is under the mouse.
		private static void SendMouseDown()
		{
			foreach (var camera in Camera.allCameras.OrderByDescending(c => c.depth))
			{
				RaycastHit hit;
				if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, camera.farClipPlane, camera.cullingMask))
				{
					hit.transform.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
					return;
				}
			}
		}
	}

	public static class Resources
	{
		public static Object Load(string path, Type type)
		{
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
			if (!File.Exists(file)) return null;
			GameObject root = null;
			foreach (var line in File.ReadAllLines(file))
			{
				var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				var names = words[0].Split('/');
				var go = new GameObject(names[names.Length - 1], false);
				if (root == null) root = go;
				else
				{
					var parent = root.transform;
					for (var i = 0; i < names.Length - 1; i++) parent = parent.Find(names[i]);
					go.transform.parent = parent;
				}
				foreach (var word in words.Skip(1))
				{
					if (word.StartsWith("tag=")) go.tag = word.Substring(4);
					else go.Attach((Component)Activator.CreateInstance(Type.GetType("UnityEngine." + word, true)));
				}
			}
			return root;
		}

		public static void UnloadUnusedAssets() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static Scene active = new Scene { name = "Main" };
		private static string pending;

		public static event Action<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() { return active; }

		// As in the engine, the load happens at the start of the next frame.
		public static void LoadScene(string sceneName) { pending = sceneName; }

		internal static void LoadPending()
		{
			if (pending == null) return;
			var previous = active;
			active = new Scene { name = pending };
			pending = null;
			foreach (var go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.kept) Object.Destroy(go);
			}
			if (activeSceneChanged != null) activeSceneChanged(previous, active);
		}
	}
}
