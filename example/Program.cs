// The host's part, as a game and the engine play it: a camera and a button, the framework's start,
// and frames with the mouse pressed and released over the button; then a fade with an exit target.
using System;
using UnityEngine;

namespace Example
{
	public class Receiver : MonoBehaviour
	{
		public bool exited;
		public void OnClick(string target) { Console.WriteLine("OnClick: " + target); }
		public void OnExit() { Console.WriteLine("OnExit"); exited = true; }
	}

	public static class Program
	{
		public static void Main()
		{
			var camera = new GameObject("Camera").AddComponent<Camera>();
			camera.orthographic = true;
			camera.transform.position = new Vector3(0, 0, -10);
			var receiver = new GameObject("Receiver").AddComponent<Receiver>();
			var button = new GameObject("Button");
			button.AddComponent<Collider>();
			button.AddComponent<Zalrarix.UIButton>().upTarget = receiver.gameObject;

			Zalrarix.Startup.Init();
			Zalrarix.Input.CalculateCameras();

			UnityEngine.Input.mousePosition = camera.WorldToScreenPoint(button.transform.position);
			UnityEngine.Input.SetHeld(0, true);
			Engine.Frame(1f / 60f);
			UnityEngine.Input.SetHeld(0, false);
			Engine.Frame(1f / 60f);

			Zalrarix.Overlay.Instance().FadeInWithExitTarget(false, receiver.gameObject);
			for (var frame = 0; frame < 120 && !receiver.exited; frame++) Engine.Frame(1f / 60f);
		}
	}
}
