/*
 * Drives the scroll pane with the host's simulated pointer and frames. Each test builds a scaled
 * box pane and starts it in smooth, incremental or swipe mode. It then drags or clicks with
 * World.Mouse, advances frames with World.Run, and asserts positions, indices, arrow visibility or
 * recorded messages. Several steps leave a drag held (release false) so the pane can be checked
 * mid-drag, then finish it with their own World.Mouse release at the drag's last point. xUnit
 * builds a new instance for each test, so the constructor gives every test a fresh scene and
 * camera.
 */
using UnityEngine;
using Xunit;

namespace Zalrarix.Tests
{
	public class ScrollPaneTests
	{
		private readonly Camera camera;

		public ScrollPaneTests()
		{
			camera = World.StartWithCamera();
		}

		/// <summary>
		/// The box's x and y scale give the pane its size, and parent lets one pane sit inside
		/// another.
		/// </summary>
		private static UIScrollPane Pane(string name, float width, float height, Transform parent = null)
		{
			var go = World.Box(name, 0, 0);
			go.transform.parent = parent;
			go.transform.localScale = new Vector3(width, height, 1);
			return go.AddComponent<UIScrollPane>();
		}

		/// <summary>
		/// Children sit 3 units apart along x starting at 0, the spacing that the incremental and
		/// customizer tests count their steps in.
		/// </summary>
		private static GameObject[] Children(UIScrollPane pane, int count)
		{
			var children = new GameObject[count];
			for (var i = 0; i < count; i++)
			{
				children[i] = new GameObject("Child" + i);
				children[i].transform.parent = pane.transform;
				children[i].transform.position = new Vector3(i * 3, 0, 0);
			}
			return children;
		}

		// Presses at (x, y), then moves by (dx, dy) a frame, still held, and releases there when asked.
		private static void Drag(float x, float y, float dx, float dy, int frames, bool release = true)
		{
			// Runs frames + 1 held frames, so Drag(0, 0, -0.5, 0, 4) presses at 0 and ends held at
			// -2 before the optional release.
			for (var i = 0; i <= frames; i++) World.Mouse(x + dx * i, y + dy * i, true);
			if (release) World.Mouse(x + dx * frames, y + dy * frames, false);
		}

		[Fact]
		public void SmoothPaneFollowsTheDragGlidesAndSpringsBackFromTheEnds()
		{
			var pane = Pane("Pane", 200, 4);
			// A view 10 wide over content 100 wide leaves the pane an x range of 0 to -90 (100 −
			// 10).
			pane.InitSmooth(camera, UIScrollPane.Axis.Horizontal, new Vector2(10, 4), new Vector2(100, 4));

			// Over a -3, +1.8 drag the pane reaches only -2 on x, and y stays 0 because the pane
			// scrolls horizontally.
			Drag(0, 0, -0.5f, 0.3f, 6, false);
			Assert.Equal(new Vector3(-2, 0, 0), pane.transform.position);
			World.Mouse(-3, 1.8f, false);

			// Passing true jumps straight to the target, as the later -5 → 0 and 500 → -90 checks
			// show.
			pane.ScrollToSmooth(new Vector2(0, 0), true);
			Drag(0, 0, -3, 0, 6, false);
			var previous = pane.transform.position.x;
			// After a fast release at -18, the pane keeps moving left for 90 frames at no more
			// than 1.5 units a frame. It stops between -60 and -20 and then holds still.
			World.Mouse(-18, 0, false);
			for (var i = 0; i < 90; i++)
			{
				Assert.InRange(previous - pane.transform.position.x, 0, 1.5f);
				previous = pane.transform.position.x;
				World.Run(1);
			}
			Assert.InRange(previous, -60, -20);
			World.Run(1);
			Assert.Equal(previous, pane.transform.position.x);

			pane.ScrollToSmooth(new Vector2(0, 0), true);
			// Past the left end the pane moves a third of the drag, so 3.6 to the right gives 1.2,
			// and 60 frames spring it back to 0.
			Drag(0, 0, 0.6f, 0, 6, false);
			Assert.Equal(1.2f, pane.transform.position.x, 3);
			World.Mouse(3.6f, 0, false);
			World.Run(60);
			Assert.Equal(0f, pane.transform.position.x);

			// 500 clamps to the far end, -90. Pulling 3.6 past that end gives -91.2, and the pane
			// springs back the same way.
			pane.ScrollToSmooth(new Vector2(500, 0), true);
			Assert.Equal(-90f, pane.transform.position.x);
			Drag(0, 0, -0.6f, 0, 6, false);
			Assert.Equal(-91.2f, pane.transform.position.x, 3);
			World.Mouse(-3.6f, 0, false);
			World.Run(60);
			Assert.Equal(-90f, pane.transform.position.x);

			pane.ScrollToSmooth(new Vector2(-5, 0), true);
			Assert.Equal(0f, pane.transform.position.x);
			// -5 has just clamped to 0. With false the pane glides toward 5 instead, lying partway
			// after one frame and at -5 after 90.
			pane.ScrollToSmooth(new Vector2(5, 0), false);
			World.Run(1);
			Assert.InRange(pane.transform.position.x, -4.9f, -0.1f);
			World.Run(90);
			Assert.Equal(-5f, pane.transform.position.x, 2);
		}

		[Fact]
		public void IncrementalPaneStepsSettlesAndLoops()
		{
			var pane = Pane("Pane", 12, 4);
			var children = Children(pane, 4);
			// Four children at x 0, 3, 6 and 9 with one space in view and no looping.
			pane.InitIncremental(camera, UIScrollPane.Axis.Horizontal, 1, children, false);

			// A 2-unit drag, shorter than one 3-unit spacing, still settles on the next child:
			// index 1, with that child at x 0.
			Drag(0, 0, -0.5f, 0, 4);
			World.Run(60);
			Assert.Equal(1, pane.GetChildIndex());
			Assert.Equal(0f, children[1].transform.position.x, 3);

			// Six units (0.2 over 30 frames) is two spacings, so the pane moves from index 1 to 3.
			Drag(0, 0, -0.2f, 0, 30);
			World.Run(60);
			Assert.Equal(3, pane.GetChildIndex());
			Assert.Equal(0f, children[3].transform.position.x, 3);

			// Without looping, indices clamp: 10 → 3 and 3 − 5 → 0. GetChildAtIndex(4) then
			// returns null.
			pane.SetChildIndex(10);
			Assert.Equal(3, pane.GetChildIndex());
			pane.ModifyChildIndex(-5);
			Assert.Equal(0, pane.GetChildIndex());
			pane.SetChildIndexInstant(2);
			Assert.Equal(0f, children[2].transform.position.x, 3);
			Assert.Equal(2, pane.GetIndexOfClosestChildToStartPosition());
			Assert.Same(children[1], pane.GetChildAtIndex(1));
			Assert.Null(pane.GetChildAtIndex(4));
			Assert.Equal(3, pane.GetIndexOfChild(children[3]));

			var looped = Pane("Looped", 12, 4);
			// Placed at y 20, away from the first pane.
			looped.transform.position = new Vector3(0, 20, 0);
			var ring = Children(looped, 4);
			looped.InitIncremental(camera, UIScrollPane.Axis.Horizontal, 1, ring, true);
			// With looping, the last child wraps to the left of the first: after one frame ring[3]
			// sits at -3.
			World.Run(1);
			Assert.Equal(-3f, ring[3].transform.position.x, 3);
			// Stepping back from index 0 wraps to 3, and after settling ring[0] and ring[2] sit
			// one spacing to either side. Setting index 4 wraps to 0 instead of clamping.
			looped.ModifyChildIndex(-1);
			Assert.Equal(3, looped.GetChildIndex());
			World.Run(60);
			Assert.Equal(0f, ring[3].transform.position.x, 3);
			Assert.Equal(3f, ring[0].transform.position.x, 3);
			Assert.Equal(-3f, ring[2].transform.position.x, 3);
			looped.SetChildIndex(4);
			Assert.Equal(0, looped.GetChildIndex());
		}

		[Theory]
		[InlineData(1, 3)]
		[InlineData(2, 4)]
		public void ArrowsStepThePaneAndHideAtTheEnds(int spacesInView, int childCount)
		{
			// The pane is built by hand so that the Arrows child, with BtnPrev at x -4 and BtnNext
			// at x 4 on y -3, exists before the component is added.
			var go = World.Box("Pane", 0, 0);
			go.transform.localScale = new Vector3(12, 4, 1);
			var arrows = new GameObject("Arrows");
			arrows.transform.parent = go.transform;
			var buttons = new Renderer[2];
			for (var i = 0; i < 2; i++)
			{
				var button = World.Box(i == 0 ? "BtnPrev" : "BtnNext", i * 8 - 4, -3);
				button.transform.parent = arrows.transform;
				button.AddComponent<UIButton>();
				buttons[i] = button.AddComponent<Renderer>();
			}
			var pane = go.AddComponent<UIScrollPane>();
			// Adding the pane takes the Arrows object out of the pane's hierarchy.
			Assert.Null(arrows.transform.parent);
			// Both data rows leave two steps to the end (3 − 1 and 4 − 2), so the second Next
			// click hides Next.
			pane.InitIncremental(camera, UIScrollPane.Axis.Horizontal, spacesInView, Children(pane, childCount), false);

			// Each click's x (0: none), then whether each arrow shows, its renderer and collider alike.
			foreach (var step in new[] { (0, new[] { false, true }), (4, new[] { true, true }), (4, new[] { true, false }), (-4, new[] { true, true }) })
			{
				// A step with x 0 presses nothing, so the first check shows the start state: Prev
				// hidden and Next shown.
				World.Mouse(step.Item1, -3, step.Item1 != 0);
				World.Mouse(step.Item1, -3, false);
				World.Run(60);
				for (var i = 0; i < 2; i++)
				{
					Assert.Equal(step.Item2[i], buttons[i].enabled);
					Assert.Equal(step.Item2[i], buttons[i].GetComponent<Collider>().enabled);
				}
			}
		}

		[Fact]
		public void SwipePaneSendsTheDirectionOfAQuickDrag()
		{
			var target = new GameObject("Target").AddComponent<Recorder>();
			var pane = Pane("Pane", 12, 4);
			pane.InitSwipe(camera, UIScrollPane.Axis.Horizontal, target.gameObject);

			// Dragging 2 units left sends OnSwipe 1 and 2 units right sends -1. A click without
			// movement and a slow 5-unit drag over 100 frames send nothing.
			Drag(0, 0, -0.5f, 0, 4);
			Drag(0, 0, 0.5f, 0, 4);
			World.Mouse(0, 0, true);
			World.Mouse(0, 0, false);
			Drag(0, 0, -0.05f, 0, 100);

			Assert.Equal(new[] { "OnSwipe 1", "OnSwipe -1" }, target.calls);
		}

		[Fact]
		public void DragFromAButtonScrollsThePaneAndCancelsTheClick()
		{
			var receiver = new GameObject("Receiver").AddComponent<Recorder>();
			var outer = Pane("Outer", 12, 8);
			var inner = Pane("Inner", 12, 2, outer.transform);
			inner.transform.position = new Vector3(0, 0, -0.5f);
			var button = World.Box("Button", 0, 0, -1);
			button.transform.parent = inner.transform;
			button.AddComponent<UIButton>().upTarget = receiver.gameObject;
			outer.InitSmooth(camera, UIScrollPane.Axis.Vertical, new Vector2(12, 8), new Vector2(12, 20));
			// The inner horizontal pane sits in front of the outer vertical one, and the button in
			// front of both reports clicks to the receiver.
			inner.InitSmooth(camera, UIScrollPane.Axis.Horizontal, new Vector2(12, 2), new Vector2(30, 2));

			World.Mouse(0, 0, true);
			World.Mouse(0, 0, false);
			Assert.Equal(new[] { "OnClick Button" }, receiver.calls);

			// A horizontal drag begun on the button moves only the inner pane, and the vertical
			// one below moves only the outer pane.
			Drag(0, 0, -0.5f, 0, 6, false);
			Assert.True(inner.GetDragging());
			Assert.False(outer.GetDragging());
			Assert.True(inner.transform.position.x < 0);
			World.Mouse(-3, 0, false);

			World.Run(60);
			Drag(0, 0, 0, 0.5f, 6, false);
			Assert.True(outer.GetDragging());
			Assert.False(inner.GetDragging());
			Assert.True(outer.transform.position.y > 0);
			World.Mouse(0, 3, false);
			// Neither drag's release added a click to the single one recorded before.
			Assert.Single(receiver.calls);
		}

		[Fact]
		public void PausedPaneStandsStillUnlessItIgnoresTimeScale()
		{
			var pane = Pane("Pane", 10, 4);
			pane.InitSmooth(camera, UIScrollPane.Axis.Horizontal, new Vector2(10, 4), new Vector2(30, 4));

			pane.ScrollToSmooth(new Vector2(5, 0), false);
			// While paused, the glide toward -5 makes no progress. Setting ignoreTimeScale lets it
			// finish over the next 90 frames.
			Time.paused = true;
			World.Run(30);
			Assert.Equal(0f, pane.transform.position.x);
			pane.ignoreTimeScale = true;
			World.Run(90);
			Time.paused = false;
			Assert.Equal(-5f, pane.transform.position.x, 2);

			pane.ScrollToSmooth(new Vector2(0, 0), false);
			// The pane's own pause holds it still even though ignoreTimeScale is still set.
			pane.SetPaused(true);
			World.Run(30);
			Assert.Equal(-5f, pane.transform.position.x, 2);
		}

		[Fact]
		public void CustomizerPlacesTurnsScalesAndFadesTheChildren()
		{
			var pane = Pane("Pane", 12, 4);
			var children = Children(pane, 4);
			pane.InitIncremental(camera, UIScrollPane.Axis.Horizontal, 1, children, false);
			pane.SetChildIndexInstant(1);
			var customizer = pane.gameObject.AddComponent<UIScrollPaneIncrementalCustomizer>();
			customizer.scrollPane = pane;
			customizer.axis = UIScrollPane.Axis.Horizontal;
			customizer.spacing = 3;
			customizer.targetPosition = 1;
			customizer.targetRotation = 10;
			customizer.targetScale = 0.8f;
			customizer.fadeOut = true;
			// The asserts fit Init working out each child's distance d from index 1: x = 3d, y and
			// z = |d|, z rotation = −10d and scale = 1 − 0.2|d|. For example, child 3 at d = 2
			// gets (6, 2, 2) and 0.6.
			customizer.Init();

			Assert.Equal(new Vector3(-3, 1, 1), children[0].transform.localPosition);
			Assert.Equal(new Vector3(0, 0, 10), children[0].transform.localEulerAngles);
			Assert.Equal(new Vector3(0, 0, 0), children[1].transform.localPosition);
			Assert.Equal(1f, children[1].transform.localScale.x);
			Assert.Equal(new Vector3(3, 1, 1), children[2].transform.localPosition);
			Assert.Equal(new Vector3(0, 0, -10), children[2].transform.localEulerAngles);
			Assert.Equal(new Vector3(6, 2, 2), children[3].transform.localPosition);
			Assert.Equal(0.6f, children[3].transform.localScale.x, 3);

			var back = children[3].AddComponent<Renderer>();
			var front = children[2].AddComponent<Renderer>();
			Rendererf.SetMaterialAlpha(front, 0.2f);
			// After the move to index 2, child 3 is one step away and gets alpha 0.5. The centered
			// child's alpha goes back to 1, over the 0.2 set on it.
			pane.SetChildIndexInstant(2);
			World.Run(1);
			Assert.Equal(new Vector3(3, 1, 1), children[3].transform.localPosition);
			Assert.Equal(0.5f, back.material.color.a);
			Assert.Equal(1f, front.material.color.a);
		}
	}
}
