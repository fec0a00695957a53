/*
 * Runs the framework through World's frames and checks what the overlay's fades, popups, queued
 * scene loads, presses of P and the sound prefab leave behind. Time here is Zalrarix.Time, because
 * the enclosing Zalrarix namespace is searched before the using directives; the engine's Time is
 * named in full.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Zalrarix.Tests
{
	public class GameFlowTests
	{
		[Fact]
		public void OverlayFadesOnRealTimeAndCallsTheExitTargetOnce()
		{
			World.Start();
			var overlay = Overlay.Instance();
			var fadeCollider = overlay.fade.GetComponent<Collider>();
			Assert.Equal(0f, overlay.fade.material.color.a);
			Assert.False(overlay.fade.enabled || fadeCollider.enabled || overlay.IsFadeActive());

			var exit = new GameObject("Exit").AddComponent<Recorder>();
			// Pausing sets the engine's timeScale to 0, so every frame's deltaTime is 0. The fade
			// can reach half alpha after 15 frames only by running on unscaled time.
			Time.paused = true;
			overlay.FadeInWithExitTarget(false, exit.gameObject);
			World.Run(15);
			Assert.Equal(0.5f, overlay.fade.material.color.a, 2);
			Assert.True(overlay.fade.enabled && overlay.IsFadeActive());
			Assert.Empty(exit.calls);
			World.Run(30);
			Time.paused = false;
			Assert.Equal(1f, overlay.fade.material.color.a);
			Assert.Equal(new[] { "OnExit" }, exit.calls);

			overlay.FadeOut(false);
			Assert.Equal(-1f, overlay.GetFadeDirection());
			World.Run(15);
			Assert.True(overlay.fade.enabled);
			World.Run(30);
			Assert.Equal(0f, overlay.fade.material.color.a);
			Assert.False(overlay.fade.enabled || fadeCollider.enabled);

			overlay.FadeIn(true);
			Assert.Equal(1f, overlay.GetFadeDirection());
			// The load is only queued. The next frame applies it before anything else, and that is
			// expected to end the fade begun just before.
			SceneManager.LoadScene("Next");
			World.Run(40);
			Assert.False(overlay.IsFadeActive());

			overlay.FadeInWithPrefab(false, "TestFade");
			var picture = GameObject.Find("Picture").GetComponent<Renderer>();
			World.Run(40);
			Assert.Equal(1f, picture.material.color.a);
			Assert.False(overlay.fade.enabled);
			overlay.FadeOut(false);
			World.Run(40);
			Assert.Null(GameObject.Find("TestFade(Clone)"));

			var blocker = overlay.transform.Find("Blocker").GetComponent<Collider>();
			overlay.EnableBlocker(true);
			Assert.True(blocker.enabled);
			overlay.EnableBlocker(false);
			Assert.False(blocker.enabled);
		}

		[Fact]
		public void PopupsPauseUntilClosedAndTellTheReceiverOnce()
		{
			World.Start();
			var receiver = new GameObject("Receiver").AddComponent<Recorder>();
			World.AddCamera(0, -1);
			var behind = World.Box("Behind", 0, 0).AddComponent<Recorder>();

			var popup = Popups.Open("Popup", receiver.gameObject);
			Assert.Equal("Popup(Clone)", popup.name);
			Assert.True(Time.paused);
			Assert.Equal(0f, UnityEngine.Time.timeScale);
			World.Mouse(0, 0, true);
			World.Mouse(0, 0, false);
			Assert.Contains("TouchDown", behind.calls);

			// Closing twice must tell the receiver only once. The test uses == because a destroyed
			// object is still a reference that Assert.Null would not treat as null.
			Popups.Close(popup);
			Popups.Close(popup);
			Assert.True(popup == null);
			Assert.False(Time.paused);
			Assert.Equal(1f, UnityEngine.Time.timeScale);
			Assert.Equal(new[] { "OnPopupClose" }, receiver.calls);

			Popups.Open("Popup", receiver.gameObject);
			Popups.CloseByName("Popup(Clone)");
			Assert.Null(GameObject.Find("Popup(Clone)"));
			Popups.Open("Popup", receiver.gameObject);
			// An empty name still closes the open popup, as the tag lookup shows. This is the
			// third close the receiver hears.
			Popups.CloseByName("");
			Assert.Null(GameObject.FindWithTag("Popup"));
			Assert.Equal(3, receiver.calls.Count);
		}

		[Fact]
		public void ScenesPauseWhileLoadingAndIgnoreASecondLoad()
		{
			World.Start();
			var left = new GameObject("Left");

			Scenes.Load("Menu");
			// The second load, made while the first is pending, is expected to be ignored. So one
			// frame later Menu is active, and Left, a root object that is not kept, is destroyed.
			Scenes.Load("Game");
			Assert.True(Time.paused);
			World.Run(1);

			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.False(Time.paused);
			Assert.True(left == null);
		}

		[Fact]
		public void ScreenshotsWriteTheNextFileOnEachPressOfP()
		{
			World.Start();
			Screenshots.Instance();
			foreach (var file in Directory.GetFiles(Application.persistentDataPath, "screenshot_*.png")) File.Delete(file);

			for (var i = 0; i < 2; i++)
			{
				// P is held for two frames, but a key counts as down only in the first frame it is
				// held, so each press writes one file.
				UnityEngine.Input.SetHeld(KeyCode.P, true);
				World.Run(2);
				UnityEngine.Input.SetHeld(KeyCode.P, false);
				World.Run(1);
			}

			Assert.Equal(2, Directory.GetFiles(Application.persistentDataPath, "screenshot_*.png").Length);
			var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "screenshot_1.png"));
			// Offset 16 skips the 8-byte PNG signature and the IHDR chunk's length and type, and
			// lands on the width. That width is twice the screen's, so the capture uses superSize
			// 2.
			Assert.Equal(Screen.width * 2, System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
		}

		[Fact]
		public void SoundHoldsThePrefabsAudioSources()
		{
			World.Start();
			Assert.NotNull(Sound.sfxClick);
			Assert.Same(Sound.Instance().transform.Find("SfxClick").GetComponent<AudioSource>(), Sound.sfxClick);
			Assert.Same(Sound.Instance().transform.Find("SfxOver").GetComponent<AudioSource>(), Sound.sfxOver);
		}
	}
}
