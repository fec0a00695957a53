using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Zalrarix.Tests
{
	// The host's part for the tests: a fresh scene after the framework's start, cameras, boxes and the pointer.
	public static class World
	{
		public static Camera camera;

		public static void Start()
		{
			Startup.Init();
			UnityEngine.Input.SetHeld(0, false);
			UnityEngine.Input.touches = new UnityEngine.Touch[0];
			// A fresh scene drops the previous test's objects; the kept singletons stay.
			SceneManager.LoadScene("Test");
			Run(2);
		}

		public static Camera StartWithCamera()
		{
			Start();
			AddCamera(0, -1);
			// Recomputes the cameras searched for pointer hits, so the new camera is among them.
			Input.CalculateCameras();
			return camera;
		}

		// A 800×600 screen over an orthographic camera at z -10: 60 pixels a world unit, (0, 0) in the middle.
		public static Camera AddCamera(float depth, int cullingMask)
		{
			camera = new GameObject("Camera").AddComponent<Camera>();
			camera.orthographic = true;
			camera.depth = depth;
			// -1 sets every bit, so the camera sees all layers.
			camera.cullingMask = cullingMask;
			camera.transform.position = new Vector3(0, 0, -10);
			return camera;
		}

		public static void Run(int frames)
		{
			// Each frame is 1/60 s, the fixed step that Startup sets.
			for (var i = 0; i < frames; i++) Engine.Frame(1f / 60f);
		}

		public static GameObject Box(string name, float x, float y, float z = 0)
		{
			var go = new GameObject(name);
			// The collider makes the box a pointer target.
			go.AddComponent<Collider>();
			go.transform.position = new Vector3(x, y, z);
			return go;
		}

		// Puts the mouse over a world point, held or not, and runs a frame.
		public static void Mouse(float x, float y, bool held)
		{
			// World x 1 comes out at 400 + 60 = 460 pixels.
			UnityEngine.Input.mousePosition = camera.WorldToScreenPoint(new Vector3(x, y, 0));
			UnityEngine.Input.SetHeld(0, held);
			Run(1);
		}
	}

	/// <summary>
	/// Records each message in the order it arrives; OnClick and OnSwipe add their argument.
	/// </summary>
	public class Recorder : MonoBehaviour
	{
		public List<string> calls = new List<string>();

		public void OnZalrarixTouchEnter() { calls.Add("TouchEnter"); }
		public void OnZalrarixTouchExit() { calls.Add("TouchExit"); }
		public void OnZalrarixTouchDown() { calls.Add("TouchDown"); }
		public void OnZalrarixTouchUpAsButton() { calls.Add("TouchUpAsButton"); }
		public void OnZalrarixTouchUp() { calls.Add("TouchUp"); }
		public void OnZalrarixMouseEnter() { calls.Add("MouseEnter"); }
		public void OnZalrarixMouseExit() { calls.Add("MouseExit"); }
		public void OnZalrarixMouseDown() { calls.Add("MouseDown"); }
		public void OnZalrarixMouseUpAsButton() { calls.Add("MouseUpAsButton"); }
		public void OnZalrarixMouseUp() { calls.Add("MouseUp"); }
		public void OnClick(string target) { calls.Add("OnClick " + target); }
		public void OnSwipe(string direction) { calls.Add("OnSwipe " + direction); }
		public void OnExit() { calls.Add("OnExit"); }
		public void OnPopupClose() { calls.Add("OnPopupClose"); }
	}
}
