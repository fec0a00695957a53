/*
 * Sets mouse, touch, axis and key state on the engine stub between frames, then checks which
 * pointer messages reach the boxes under the pointer, in what order, and what UIButton and
 * HardwareNavigation do with them. Input here is Zalrarix.Input, because the enclosing Zalrarix
 * namespace is searched first; the engine's Input is named in full.
 */
using UnityEngine;
using Xunit;

namespace Zalrarix.Tests
{
	public class InputTests
	{
		[Fact]
		public void MouseSendsPointerEventsToTheObjectUnderIt()
		{
			World.StartWithCamera();
			var target = World.Box("Target", 0, 0).AddComponent<Recorder>();

			World.Mouse(0, 0, true);
			// A press sends the touch messages before the matching mouse ones, and enter before
			// down.
			Assert.Equal(new[] { "TouchEnter", "MouseEnter", "TouchDown", "MouseDown" }, target.calls);
			Assert.True(Input.GetMouseButtonDown(0));
			// The mouse counts as one touch, and an index past it gives null.
			Assert.Equal(1, Input.touchCount);
			Assert.Null(Input.GetTouch(1));
			World.Mouse(2, 0, true);
			// Moving back over the box while the button is held brings the enter messages again.
			// The release over it then gives UpAsButton before Up.
			World.Mouse(0.2f, 0, true);
			World.Mouse(0.2f, 0, false);
			Assert.Equal(new[] { "TouchEnter", "MouseEnter", "TouchDown", "MouseDown", "TouchExit", "MouseExit", "TouchEnter", "MouseEnter",
				"TouchUpAsButton", "MouseUpAsButton", "TouchUp", "MouseUp" }, target.calls);

			target.calls.Clear();
			World.Mouse(0, 0, true);
			World.Mouse(0, 0, true);
			Assert.True(Input.GetMouseButton(0));
			// Held for a second frame, the button is expected to be down only in the frame it was
			// first pressed.
			Assert.False(Input.GetMouseButtonDown(0));
			Assert.Equal(World.camera.WorldToScreenPoint(new Vector3(0, 0, 0)).x, Input.mousePosition.x);
			World.Mouse(2, 0, true);
			World.Mouse(2, 0, false);
			// Released away from the target, it gets Up but no UpAsButton.
			Assert.Equal(new[] { "TouchEnter", "MouseEnter", "TouchDown", "MouseDown", "TouchExit", "MouseExit", "TouchUp", "MouseUp" }, target.calls);
		}

		[Fact]
		public void TouchesKeepTheirOwnTargetsAndNeverShareOne()
		{
			var camera = World.StartWithCamera();
			var left = World.Box("Left", -2, 0).AddComponent<Recorder>();
			var right = World.Box("Right", 2, 0).AddComponent<Recorder>();

			UnityEngine.Input.touches = new[] {
				new UnityEngine.Touch { fingerId = 4, position = camera.WorldToScreenPoint(new Vector3(-2, 0, 0)) },
				new UnityEngine.Touch { fingerId = 7, position = camera.WorldToScreenPoint(new Vector3(-2, 0, 0)) },
				new UnityEngine.Touch { fingerId = 9, position = camera.WorldToScreenPoint(new Vector3(2, 0, 0)) } };
			World.Run(1);
			Assert.Equal(3, Input.touchCount);
			UnityEngine.Input.touches = new UnityEngine.Touch[0];
			World.Run(1);

			Assert.Equal(new[] { "TouchEnter", "MouseEnter", "TouchDown", "MouseDown", "TouchUpAsButton", "MouseUpAsButton", "TouchUp", "MouseUp" }, left.calls);
			// Left gets one sequence even though two fingers land on it. The mouse messages go
			// only with that sequence, not with Right's finger.
			Assert.Equal(new[] { "TouchEnter", "TouchDown", "TouchUpAsButton", "TouchUp" }, right.calls);
		}

		[Fact]
		public void CamerasAreSearchedFromTheHighestDepth()
		{
			World.Start();
			World.AddCamera(5, 1 << 9);
			World.AddCamera(1, 1 << 8);
			World.AddCamera(3, 1 << 10);
			// CalculateCameras runs after all three cameras exist, just as the host calls it after
			// Startup.Init.
			Input.CalculateCameras();
			var seenByLowest = World.Box("SeenByLowest", -2, 0).AddComponent<Recorder>();
			seenByLowest.gameObject.layer = 8;
			var seenByHighest = World.Box("SeenByHighest", 2, 0).AddComponent<Recorder>();
			seenByHighest.gameObject.layer = 9;
			// NearerButLower is first along the +z ray but is on the depth-3 camera's layer. The
			// depth-5 camera hits SeenByHighest first, so NearerButLower gets nothing.
			var nearerButLower = World.Box("NearerButLower", 2, 0, -1).AddComponent<Recorder>();
			nearerButLower.gameObject.layer = 10;

			World.Mouse(-2, 0, true);
			World.Mouse(-2, 0, false);
			World.Mouse(2, 0, true);
			World.Mouse(2, 0, false);

			Assert.Contains("TouchDown", seenByLowest.calls);
			Assert.Contains("TouchDown", seenByHighest.calls);
			Assert.Empty(nearerButLower.calls);
		}

		[Fact]
		public void UIButtonClicksOnlyWhenReleasedOverItWhilePressed()
		{
			World.StartWithCamera();
			var receiver = new GameObject("Receiver").AddComponent<Recorder>();
			var button = World.Box("Button", 0, 0).AddComponent<UIButton>();
			button.upTarget = receiver.gameObject;

			World.Mouse(0, 0, true);
			World.Mouse(0, 0, false);
			Assert.Equal(new[] { "OnClick Button" }, receiver.calls);

			World.Mouse(0, 0, true);
			World.Mouse(2, 0, true);
			World.Mouse(2, 0, false);
			World.Mouse(0, 0, true);
			// This cancels the press as a scroll pane would. On release UpAsButton comes before
			// Up, so in a normal click pressed is still true when checked; here it is already
			// false.
			button.OnZalrarixTouchUp();
			World.Mouse(0, 0, false);
			Assert.Single(receiver.calls);
		}

		[Fact]
		public void HardwareNavigationMovesTheGlowAndPressesButtons()
		{
			World.StartWithCamera();
			var receiver = new GameObject("Receiver").AddComponent<Recorder>();
			var buttons = new GameObject[3];
			for (var i = 0; i < buttons.Length; i++)
			{
				buttons[i] = World.Box("Button" + i, i * 2 - 2, 1);
				buttons[i].layer = 5;
				buttons[i].AddComponent<UIButton>().upTarget = receiver.gameObject;
			}
			var navigation = HardwareNavigation.Instance();
			var glow = navigation.transform.Find("Glow").GetComponent<Renderer>();
			navigation.SetUIButtons(buttons);
			Assert.False(glow.enabled);

			foreach (var axis in new[] { 0, 1, 0, -1 })
			{
				// The axis returns to 0 between pushes, so each push is a separate press.
				UnityEngine.Input.SetAxis("Horizontal", axis);
				World.Run(1);
			}
			Assert.True(glow.enabled);
			// The glow sits over the middle button at z -1, so rays along +z meet it before the
			// button, and it takes the button's layer.
			Assert.Equal(new Vector3(0, 1, -1), glow.transform.position);
			Assert.Equal(5, glow.gameObject.layer);
			foreach (var axis in new[] { 0, -1, 0, -1, 0 })
			{
				UnityEngine.Input.SetAxis("Horizontal", axis);
				World.Run(1);
			}
			// Two left pushes from the middle end on the leftmost button, so the glow does not
			// wrap past it.
			Assert.Equal(new Vector3(-2, 1, -1), glow.transform.position);

			UnityEngine.Input.SetHeld("Jump", true);
			World.Run(1);
			UnityEngine.Input.SetHeld("Jump", false);
			Assert.Equal(new[] { "OnClick Button0" }, receiver.calls);

			// A click where no button is hides the glow.
			World.Mouse(5, 4, true);
			World.Mouse(5, 4, false);
			Assert.False(glow.enabled);

			UnityEngine.Input.SetHeld(KeyCode.Escape, true);
			World.Run(1);
			Assert.True(Application.quitRequested);
			Application.quitRequested = false;
			UnityEngine.Input.SetHeld(KeyCode.Escape, false);
			World.Run(1);
			UnityEngine.Input.SetHeld(KeyCode.Escape, true);
			// A second Escape press is expected not to request quitting again.
			World.Run(1);
			UnityEngine.Input.SetHeld(KeyCode.Escape, false);
			Assert.False(Application.quitRequested);
			navigation.SetUIButtons(null);
		}
	}
}
