/*
 * Turns a transform into a drag-scrollable pane with three modes. Smooth moves the pane's own
 * transform between a start and an end position, with flick momentum and elastic edges.
 * Incremental moves a fixed array of child objects so that the child at childIndex settles on the
 * first child's starting position. Swipe only reports a direction to a target object. One of the
 * Init methods must run first, because Update returns early while no camera is set; OnMouseDown
 * then starts a drag, and each Update runs Drag to turn pointer movement into a per-frame speed
 * and the mode's scroll step to apply it.
 */
using System;
using UnityEngine;

namespace Zalrarix
{
	public class UIScrollPane : MonoBehaviour
	{
		/// <summary>
		/// Selects which scroll step acts: ScrollSmooth and ScrollIncremental each return unless
		/// their mode is set, and Swipe has no scroll step, only the direction message sent from
		/// OnDragEnd.
		/// </summary>
		public enum Type
		{
			Smooth,
			Incremental,
			Swipe
		}

		/// <summary>
		/// The off-axis component of speed is zeroed in Drag and OnDragEnd, so a pane moves only
		/// along its axis.
		/// </summary>
		public enum Axis
		{
			Horizontal,
			Vertical
		}

		private Type type;
		private Axis axis;

		/// <summary>
		/// Converts pointer positions to world space; while it is null, Update, OnMouseDown and
		/// Loop do nothing.
		/// </summary>
		private Camera cam;

		private bool dragging = false;
		private Vector2 mousePositionStart;
		private Vector2 mousePositionPrevious;
		/// <summary>
		/// Set once the pointer has passed the scroll distance in the current drag; until then Drag
		/// holds speed at zero, so small taps never move the pane.
		/// </summary>
		private bool scrolled = false;
		/// <summary>
		/// World-space displacement applied once per frame (not scaled by time), written by Drag
		/// while dragging and decayed or pulled back by the scroll steps after release.
		/// </summary>
		private Vector2 speed = new Vector2();
		/// <summary>
		/// Buttons under the pane, collected by AddMouseCancelTargets; each receives
		/// OnZalrarixTouchUp when a drag turns into a scroll.
		/// </summary>
		private UIButton[] mouseCancelTargets = new UIButton[0];
		/// <summary>
		/// In Smooth mode the pane's position at init; in Incremental mode the first child's
		/// position at init, which is the spot the selected child settles on.
		/// </summary>
		private Vector2 startPosition;
		private UIScrollPane parentPane;
		private UIScrollPane[] childPanes;
		/// <summary>
		/// While true, Update runs AutoScroll instead of Drag and the scroll steps.
		/// </summary>
		private bool autoScroll = false;
		private Vector2 autoScrollPosition;
		private bool paused = false;

		/// <summary>
		/// Per-axis cap on the release speed, applied in OnDragEnd: 15% of the window for Smooth,
		/// 15% of child spacing for Incremental, and zero for Swipe, so a Swipe pane keeps no
		/// release speed.
		/// </summary>
		private Vector2 maxFlickSpeed = new Vector2();
		/// <summary>
		/// Smoothed drag speed; on release it becomes the flick speed, so a flick reflects the last
		/// few frames rather than a single noisy one.
		/// </summary>
		private Vector2 speedLerped = new Vector2();
		/// <summary>
		/// Furthest Smooth position: content scrolls with x decreasing and y increasing, so
		/// InitSmooth keeps endPosition.x &lt;= startPosition.x and endPosition.y &gt;=
		/// startPosition.y.
		/// </summary>
		private Vector2 endPosition;
		/// <summary>
		/// Seconds since the drag began, accumulated in Drag.
		/// </summary>
		private float mouseTime;

		// Incremental Pane Specific
		private GameObject[] children;
		/// <summary>
		/// Distance between the first two children; stays 0 when only one child is given.
		/// </summary>
		private float spacing;
		/// <summary>
		/// Number of children visible at once; the largest valid childIndex is children.Length -
		/// spacesInView.
		/// </summary>
		private int spacesInView;
		private bool loop = false;
		private int childIndex = 0;

		// Swipe Pane Specific
		private GameObject swipeTarget;

		// Arrow buttons
		private Renderer btnPrev;
		private Renderer btnNext;
		/// <summary>
		/// Content size, used only to size the arrow hide margin in Update.
		/// </summary>
		private Vector2 size;
		/// <summary>
		/// When true, the pane uses unscaled delta time and keeps running while Time.paused is set.
		/// </summary>
		public bool ignoreTimeScale;

		/// <summary>
		/// Example: start (0,0), window (10,5), content (30,20) gives endPosition (-20,15); content
		/// smaller than the window on an axis makes the clamps below pin that end to the start, so
		/// the pane cannot scroll that way.
		/// </summary>
		public void InitSmooth(Camera camera, Axis axis, Vector2 windowSize, Vector2 contentSize)
		{
			this.type = Type.Smooth;
			this.cam = camera;
			this.axis = axis;

			// A 10-unit-wide window caps a horizontal flick at 1.5 units per frame.
			this.maxFlickSpeed = windowSize * 0.15f;
			this.startPosition = new Vector2(this.transform.position.x, this.transform.position.y);
			this.endPosition = new Vector2(this.startPosition.x - contentSize.x + windowSize.x, this.startPosition.y + contentSize.y - windowSize.y);

			if (this.endPosition.x > this.startPosition.x) {
				this.endPosition.x = this.startPosition.x;
			}

			if (this.endPosition.y < this.startPosition.y) {
				this.endPosition.y = this.startPosition.y;
			}

			this.size = contentSize;

			this.OnInit();
		}

		public void InitIncremental(Camera camera, Axis axis, int spacesInView, GameObject[] children, bool loop)
		{
			// A null or empty array returns before cam is set, so the pane stays inert.
			if(children == null || children.Length == 0) return;

			this.type = Type.Incremental;
			this.cam = camera;
			this.axis = axis;
			this.spacesInView = spacesInView;
			this.children = children;
			this.loop = loop;

			this.startPosition = new Vector2(this.children[0].transform.position.x, this.children[0].transform.position.y);
			
			if(this.children.Length > 1) {
				this.spacing = Vector3.Distance(this.children[0].transform.position, this.children[1].transform.position);
			}

			if(this.axis == Axis.Horizontal) {
				this.maxFlickSpeed.x = this.spacing;
			} else if (this.axis == Axis.Vertical) {
				this.maxFlickSpeed.y = this.spacing;	
			}

			this.maxFlickSpeed *= 0.15f;

			this.OnInit();
		}

		public void InitSwipe(Camera camera, Axis axis, GameObject swipeTarget)
		{
			this.type = Type.Swipe;
			this.cam = camera;
			this.axis = axis;
			this.swipeTarget = swipeTarget;
			this.OnInit();
		}

		/// <summary>
		/// Expects Arrows to contain both BtnPrev and BtnNext; OnClick compares its argument with
		/// these two objects' names.
		/// </summary>
		public void Awake()
		{
			// If this scroll pane has arrows, move them out of the pane to prevent scrolling
			Transform arrows = this.transform.Find("Arrows");
			if(arrows != null) {
				arrows.transform.parent = this.transform.parent;
				btnPrev = arrows.Find("BtnPrev").GetComponent<Renderer>();
				btnNext = arrows.Find("BtnNext").GetComponent<Renderer>();
				btnPrev.GetComponent<UIButton>().upTarget = this.gameObject;
				btnNext.GetComponent<UIButton>().upTarget = this.gameObject;
			}
		}

		/// <summary>
		/// AutoScroll replaces dragging and scrolling while active; the arrow step afterwards is
		/// skipped for looping panes, which have no end.
		/// </summary>
		public void Update()
		{
			if(Time.paused && !ignoreTimeScale) return;

			if(this.paused) return;

			if(this.cam == null) return;

			if(this.autoScroll) {
				AutoScroll();
			} else {
				Drag();
				ScrollSmooth();
				ScrollIncremental();
			}

			// Arrow checks

			if(this.loop) return;

			// For Incremental panes the arrows follow the child nearest the snap point rather than
			// childIndex, so they change during a drag.
			int ci = this.childIndex;
			if(this.type == Type.Incremental) ci = this.GetIndexOfClosestChildToStartPosition();
			// Margin of 0.2% of content size, e.g. 0.04 units for 20-unit content, so an arrow
			// also hides when the pane is within that distance of its edge.
			float offsetPercent = 0.002f;
			bool active = true;

			if(btnPrev) {

				if(this.type == Type.Incremental) {

					if(ci == 0) {
						active = false;
					}

				} else {

					if(this.axis == Axis.Horizontal) {
						active = this.transform.position.x < this.startPosition.x - (this.size.x * offsetPercent);
					} else if (this.axis == Axis.Vertical) {
						active = this.transform.position.y > this.startPosition.y + (this.size.y * offsetPercent);
					}

				}

				// Renderer and collider are only written when the state changes.
				if(btnPrev.enabled != active) {
					btnPrev.enabled = active;
					Collider c = btnPrev.GetComponent<Collider>();
					if(c != null) {
						c.enabled = active;
					}				
				}

			}

			active = true;

			if(btnNext) {

				if(this.type == Type.Incremental) {

					// The last valid first-visible index is children.Length - spacesInView, e.g. 3
					// for 6 children with 3 in view.
					if(!this.loop && ci == this.children.Length - this.spacesInView) {
						active = false;
					}

				} else {

					if(this.axis == Axis.Horizontal) {
						active = this.transform.position.x > this.endPosition.x + (this.size.x * offsetPercent);
					} else if (this.axis == Axis.Vertical) {
						active = this.transform.position.y < this.endPosition.y - (this.size.y * offsetPercent);
					}

				}

				if(btnNext.enabled != active) {
					btnNext.enabled = active;
					Collider c = btnNext.GetComponent<Collider>();
					if(c != null) {
						c.enabled = active;
					}				
				}
			}

		}

		public void OnClick(string target)
		{
			if(this.btnPrev != null && target == this.btnPrev.gameObject.name) {
				this.ModifyChildIndex(-1);
			}

			if(this.btnNext != null && target == this.btnNext.gameObject.name) {
				this.ModifyChildIndex(1);
			}
		}

		/// <summary>
		/// Cancels any running ScrollToSmooth animation and forwards to the enclosing pane, so both
		/// track the pointer; whichever passes the scroll distance first cancels the other in Drag.
		/// </summary>
		public void OnMouseDown()
		{
			if(this.cam == null) return;
			this.autoScroll = false;

			this.dragging = true;
			this.mousePositionStart = Input.mousePosition;
			this.mousePositionPrevious = this.mousePositionStart;
			this.speed = Vector2.zero;
			this.speedLerped = this.speed;
			this.mouseTime = 0.0f;

			if(this.parentPane) {
				this.parentPane.OnMouseDown();
			}
		}

		/// <summary>
		/// Run by every Init method after its own fields are set.
		/// </summary>
		private void OnInit()
		{
			this.speed = Vector2.zero;
			this.speedLerped = this.speed;

			// Get parent pane
			Transform t = this.transform.parent;
			// Stops at the nearest ancestor that has a pane.
			while(t != null && !this.parentPane) {
				this.parentPane = t.GetComponent<UIScrollPane>();
				t = t.parent;
			}

			// Get child panes
			UIScrollPane[] cps = this.transform.GetComponentsInChildren<UIScrollPane>();
			// GetComponentsInChildren includes this object's own pane, hence one slot fewer and
			// the skip below.
			this.childPanes = new UIScrollPane[cps.Length - 1];
			int i = 0;
			for(int j = 0; j < cps.Length; j++) {
				UIScrollPane cp = cps[j];
				if(cp == this) continue;
				this.childPanes[i] = cp;
				i++;
			}

			AddMouseCancelTargets(this.gameObject);
		}

		/// <summary>
		/// Called by a related pane that has started scrolling; clearing dragging stops this pane's
		/// Drag, so its OnDragEnd never runs for this drag.
		/// </summary>
		private void CancelDrag()
		{
			this.speed = Vector2.zero;
			this.speedLerped = this.speed;
			this.dragging = false;
			this.scrolled = false;
		}

		private void Drag()
		{
			if(!this.dragging) return;

			// A second touch or release of the primary button ends the drag.
			if(Input.touchCount > 1 || !Input.GetMouseButton(0)) {
				this.OnDragEnd();
				return;
			}

			float dt = this.GetDeltaTime();

			// Pan along axis
			Vector2 mousePositionCurrent = Input.mousePosition;
			Vector3 mousePositionCurrentInWorld = cam.ScreenToWorldPoint(mousePositionCurrent);
			Vector3 mousePositionPreviousInWorld = cam.ScreenToWorldPoint(mousePositionPrevious);
			this.speed = mousePositionCurrentInWorld - mousePositionPreviousInWorld;
			// For a perspective camera the world delta is rescaled by the camera's local z
			// distance over twice orthographicSize.
			if(!cam.orthographic) {
				this.speed *= (UnityEngine.Mathf.Abs(cam.transform.localPosition.z) / (cam.orthographicSize * 2.0f));
			}

			// At 60 fps dt*20 is about 0.33, so the smoothed speed moves a third of the way toward
			// the latest delta each frame; Mathf.Lerp clamps factors above 1. It is computed
			// before the off-axis part is zeroed, and OnDragEnd removes that part later.
			this.speedLerped = new Vector2(	UnityEngine.Mathf.Lerp(this.speedLerped.x, this.speed.x, dt * 20.0f),
												UnityEngine.Mathf.Lerp(this.speedLerped.y, this.speed.y, dt * 20.0f));

			if(this.axis == Axis.Horizontal) {
				this.speed.y = 0.0f;
			} else if (this.axis == Axis.Vertical) {
				this.speed.x = 0.0f;
			}


			// Check for scroll point
			if(!this.scrolled) {
				// Until the threshold is passed the pane does not follow the pointer at all.
				this.speed = Vector2.zero;
				this.speedLerped = this.speed;

				// Check distance
				float dist = 0.0f;
				if(this.axis == Axis.Horizontal) {
					// Measured along the pane's axis only, in screen pixels, from the start to the
					// previous frame's position.
					dist = Vector2.Distance(new Vector2(this.mousePositionPrevious.x, 0.0f), new Vector2(this.mousePositionStart.x, 0.0f));
				} else {
					dist = Vector2.Distance(new Vector2(this.mousePositionPrevious.y, 0.0f), new Vector2(this.mousePositionStart.y, 0.0f));
				}

				// One sixty-fourth of the smaller screen side, e.g. 16.875 px on a 1920x1080
				// screen.
				float scrollDist = Screen.width < Screen.height ? Screen.width * 0.015625f : Screen.height * 0.015625f;
				// Crossing it releases every button under the pane and cancels the parent and
				// nested panes, so only this pane keeps scrolling.
				if(dist > scrollDist) {
					this.scrolled = true;
					for(int i = 0; i < this.mouseCancelTargets.Length; i++) {
						this.mouseCancelTargets[i].OnZalrarixTouchUp();
					}
					if(this.parentPane) {
						this.parentPane.CancelDrag();
					}

					for(int i = 0; i < this.childPanes.Length; i++) {
						UIScrollPane cp = this.childPanes[i];
						if(cp == null) continue;
						cp.CancelDrag();
					}
				}
			}

			// Stored after the threshold check, so the next frame's delta and distance start from
			// here.
			this.mousePositionPrevious = mousePositionCurrent;
			this.mouseTime += dt;
		}

		/// <summary>
		/// Turns the finished drag into a release speed by mode, then caps it per axis and keeps
		/// only the axis component.
		/// </summary>
		private void OnDragEnd()
		{
			if(this.type == Type.Smooth) {
				if(this.scrolled) {
					this.speed = this.speedLerped;
				} else {
					this.speed = Vector2.zero;
				}
			} else if (this.type == Type.Incremental) {
				// A drag over 0.25 s settles on whichever child is nearest the snap point and
				// keeps the smoothed speed; a quicker one counts as a flick and steps exactly one
				// child, but only if the scroll distance was passed.
				if(this.mouseTime > GetDragDelay()) {
					this.SetChildIndex(this.GetIndexOfClosestChildToStartPosition());
					if(this.scrolled) {
						this.speed = this.speedLerped;
					} else {
						this.speed = Vector2.zero;
					}
				} else {
					if(this.scrolled) {
						// Dragging right gives -1 (previous child), dragging left +1; dragging up
						// gives +1, down -1; with no movement on the axis it stays 1.
						int direction = 1;

						if(this.axis == Axis.Horizontal) {
							if(this.mousePositionStart.x != this.mousePositionPrevious.x) {
								if(this.mousePositionPrevious.x > this.mousePositionStart.x) {
									direction = -1;
								} else {
									direction = 1;
								}
							}
						} else if (this.axis == Axis.Vertical) {
							if(this.mousePositionStart.y != this.mousePositionPrevious.y) {
								if(this.mousePositionPrevious.y > this.mousePositionStart.y) {
									direction = 1;
								} else {
									direction = -1;
								}
							}
						}

						this.ModifyChildIndex(direction);
					}
				}
			} else if (this.type == Type.Swipe) {
				// Only a drag shorter than 1.5 s that passed the scroll distance counts; the
				// direction goes as a string such as "-1", the form ModifyChildIndexByString
				// parses.
				if(this.scrolled && this.mouseTime < 1.5f) {
					int direction = 1;

					if(this.axis == Axis.Horizontal) {
						if(this.mousePositionStart.x != this.mousePositionPrevious.x) {
							if(this.mousePositionPrevious.x > this.mousePositionStart.x) {
								direction = -1;
							} else {
								direction = 1;
							}
						}
					} else if (this.axis == Axis.Vertical) {
						if(this.mousePositionStart.y != this.mousePositionPrevious.y) {
							if(this.mousePositionPrevious.y > this.mousePositionStart.y) {
								direction = 1;
							} else {
								direction = -1;
							}
						}
					}
	
					// DontRequireReceiver means a target with no OnSwipe handler raises no error.
					this.swipeTarget.SendMessage("OnSwipe", direction.ToString(), SendMessageOptions.DontRequireReceiver);

				}
			}

			// Each axis is scaled to its cap keeping its sign, e.g. speed.x -4 with a cap of 1.5
			// becomes -1.5.
			Vector2 s = new Vector2(UnityEngine.Mathf.Abs(this.speed.x), UnityEngine.Mathf.Abs(this.speed.y));
			if(s.x > this.maxFlickSpeed.x) {			
				this.speed.x *= (this.maxFlickSpeed.x / s.x);
			}
			if(s.y > this.maxFlickSpeed.y) {			
				this.speed.y *= (this.maxFlickSpeed.y / s.y);
			}

			if(this.axis == Axis.Horizontal) {
				this.speed.y = 0.0f;
			} else if (this.axis == Axis.Vertical) {
				this.speed.x = 0.0f;
			}

			this.dragging = false;
			this.scrolled = false;
		}

		/// <summary>
		/// Inside the range a released pane's speed decays toward zero. Past either end, outward
		/// speed is halved while dragging; after release a spring pulls the pane back and snaps it
		/// onto the end once within 0.5 units.
		/// </summary>
		private void ScrollSmooth()
		{
			if(this.type != Type.Smooth) return;

			float t = this.GetDeltaTime();

			float rate = 8.5f;
			float threshold = 0.5f;
			float thresholdRate = 2.0f;

			Vector3 nextPosition = this.transform.position + new Vector3(this.speed.x, this.speed.y, 0.0f);

			if(this.axis == Axis.Horizontal) {
				if(nextPosition.x > this.startPosition.x) {
					if(this.dragging) {
						if(this.speed.x > 0.0f) {
							this.speed.x *= 0.5f;
						}
					} else {
						// diffToEnd points back toward the start; 2 units over at t = 1/60 gives a
						// pull of about -0.28 per frame.
						float diffToEnd = this.startPosition.x - nextPosition.x;
						if(this.speed.x > 0.0f) {
							// Outward speed is blended toward the pull, so the overshoot eases out
							// instead of reversing at once.
							this.speed.x = UnityEngine.Mathf.Lerp(this.speed.x, diffToEnd * t * rate, t * rate);
						} else {
							this.speed.x = diffToEnd * t * rate;
						}

						if(nextPosition.x + this.speed.x < this.startPosition.x + threshold) {
							this.transform.position = new Vector3(this.startPosition.x, this.transform.position.y, this.transform.position.z);
							this.speed.x = 0.0f;
						}
					}
				} else if(nextPosition.x < this.endPosition.x) {
					if(this.dragging) {
						if(this.speed.x < 0.0f) {
							this.speed.x *= 0.5f;
						}
					} else {
						float diffToEnd = this.endPosition.x - nextPosition.x;
						if(this.speed.x < 0.0f) {
							this.speed.x = UnityEngine.Mathf.Lerp(this.speed.x, diffToEnd * t * rate, t * rate);
						} else {
							this.speed.x = diffToEnd * t * rate;
						}

						if(nextPosition.x + this.speed.x > this.endPosition.x - threshold) {
							this.transform.position = new Vector3(this.endPosition.x, this.transform.position.y, this.transform.position.z);
							this.speed.x = 0.0f;
						}
					}
				} else if (!this.dragging) {
					// Lerp factor t*2, about 0.033 at 60 fps, so speed loses roughly 3% a frame
					// and stops once it is at most 0.5.
					this.speed.x = UnityEngine.Mathf.Lerp(this.speed.x, 0.0f, t * thresholdRate);
					if(UnityEngine.Mathf.Abs(this.speed.x) <= threshold) {
						this.speed.x = 0.0f;
					}
				}
			} 

			if (this.axis == Axis.Vertical) {
				if(nextPosition.y < this.startPosition.y) {
					if(this.dragging) {
						if(this.speed.y < 0.0f) {
							this.speed.y *= 0.5f;
						}
					} else {
						float diffToEnd = this.startPosition.y - nextPosition.y;
						if(this.speed.y < 0.0f) {
							this.speed.y = UnityEngine.Mathf.Lerp(this.speed.y, diffToEnd * t * rate, t * rate);
						} else {
							this.speed.y = diffToEnd * t * rate;
						}

						if(nextPosition.y + this.speed.y > this.startPosition.y - threshold) {
							this.transform.position = new Vector3(this.transform.position.x, this.startPosition.y, this.transform.position.z);
							this.speed.y = 0.0f;
						}
					}
				} else if(this.transform.position.y > this.endPosition.y) {
					if(this.dragging) {
						if(this.speed.y > 0.0f) {
							this.speed.y *= 0.5f;
						}
					} else {
						float diffToEnd = this.endPosition.y - nextPosition.y;
						if(this.speed.y > 0.0f) {
							this.speed.y = UnityEngine.Mathf.Lerp(this.speed.y, diffToEnd * t * rate, t * rate);
						} else {
							this.speed.y = diffToEnd * t * rate;
						}

						if(nextPosition.y + this.speed.y < this.endPosition.y + threshold) {
							this.transform.position = new Vector3(this.transform.position.x, this.endPosition.y, this.transform.position.z);
							this.speed.y = 0.0f;
						}
					}
				} else if (!this.dragging) {
					this.speed.y = UnityEngine.Mathf.Lerp(this.speed.y, 0.0f, t * thresholdRate);
					if(UnityEngine.Mathf.Abs(this.speed.y) <= threshold) {
						this.speed.y = 0.0f;
					}
				} 
			}

			// speed is added whole, not multiplied by time, so scroll rate depends on frame rate.
			this.transform.position += new Vector3(this.speed.x, this.speed.y, 0.0f);

		}

		/// <summary>
		/// Moves every child by the same speed each frame. While dragging, non-looping ends resist
		/// by halving speed; after release a spring brings the child at childIndex onto
		/// startPosition.
		/// </summary>
		private void ScrollIncremental()
		{
			if(this.type != Type.Incremental) return;

			float t = this.GetDeltaTime();

			float rate = 8.5f;
			float threshold = 0.5f;

			// Runs before the move so wrapped children are repositioned first.
			Loop();

			// Scroll past the ends
			if(this.axis == Axis.Horizontal) {
				if(this.dragging) {
					if(!this.loop) {
						if(this.speed.x > 0.0f) {
							Vector3 loc = this.children[0].transform.position + new Vector3(this.speed.x, this.speed.y, 0.0f);
							if(loc.x > this.startPosition.x) {
								this.speed.x *= 0.5f;
							}
						} else if(this.speed.x < 0.0f) {
							Vector3 loc = this.children[this.children.Length - 1].transform.position + new Vector3(this.speed.x, this.speed.y, 0.0f);
							// The last child may go no further than the last visible slot, e.g.
							// spacing 100 with 3 in view allows it down to start.x + 200.
							if(loc.x < this.startPosition.x + this.spacing * (this.spacesInView - 1)) {
								this.speed.x *= 0.5f;
							}
						}
					}
				} else {

					float dist = this.startPosition.x - this.children[this.childIndex].transform.position.x;
					// While the child is past the start and still moving away, speed blends toward
					// the pull; otherwise it is set to the pull at once.
					if((this.speed.x > 0.0f && this.children[this.childIndex].transform.position.x > this.startPosition.x) || (this.speed.x < 0.0f && this.children[this.childIndex].transform.position.x < this.startPosition.x) ) {
						this.speed.x = UnityEngine.Mathf.Lerp(this.speed.x, dist * t * rate, t * rate);
					} else {
						this.speed.x = dist * t * rate;
					}
					// If this frame's step would carry the child across the start, the step
					// becomes exactly dist so it lands there.
					if(this.children[this.childIndex].transform.position.x > this.startPosition.x) {
						if(this.children[this.childIndex].transform.position.x + this.speed.x < this.startPosition.x) {
							this.speed.x = dist;
						}
					}
					if(this.children[this.childIndex].transform.position.x < this.startPosition.x) {
						if(this.children[this.childIndex].transform.position.x + this.speed.x > this.startPosition.x) {
							this.speed.x = dist;
						}
					}
					// Within 0.5 units the child lands exactly on the start.
					if(UnityEngine.Mathf.Abs(dist) < threshold) {
						this.speed.x = dist;
					}

				}
			}

			if (this.axis == Axis.Vertical) {
				if(this.dragging) {
					if(!this.loop) {
						if(this.speed.y < 0.0f) {
							Vector3 loc = this.children[0].transform.position + new Vector3(this.speed.x, this.speed.y, 0.0f);
							if(loc.y < this.startPosition.y) {
								this.speed.y *= 0.5f;
							}
						} else if(this.speed.y > 0.0f) {
							Vector3 loc = this.children[this.children.Length - 1].transform.position + new Vector3(this.speed.x, this.speed.y, 0.0f);
							// Mirrors the horizontal limit, with later children lying below the
							// first.
							if(loc.y > this.startPosition.y - this.spacing * (this.spacesInView - 1)) {
								this.speed.y *= 0.5f;
							}
						}
					}
				} else {
					float dist = this.startPosition.y - this.children[this.childIndex].transform.position.y;
					if((this.speed.y > 0.0f && this.children[this.childIndex].transform.position.y > this.startPosition.y) || (this.speed.y < 0.0f && this.children[this.childIndex].transform.position.y < this.startPosition.y) ) {
						this.speed.y = UnityEngine.Mathf.Lerp(this.speed.y, dist * t * rate, t * rate);
					} else {
						this.speed.y = dist * t * rate;
					}
					if(this.children[this.childIndex].transform.position.y > this.startPosition.y) {
						if(this.children[this.childIndex].transform.position.y + this.speed.y < this.startPosition.y) {
							this.speed.y = dist;
						}
					}
					if(this.children[this.childIndex].transform.position.y < this.startPosition.y) {
						if(this.children[this.childIndex].transform.position.y + this.speed.y > this.startPosition.y) {
							this.speed.y = dist;
						}
					}
					if(UnityEngine.Mathf.Abs(dist) < threshold) {
						this.speed.y = dist;
					}
				}
			}

			// Move children
			for(int i = 0; i < this.children.Length; i++) {
				this.children[i].transform.position += new Vector3(speed.x, speed.y, 0.0f);
			}

		}
		
		/// <summary>
		/// Keeps a looping strip continuous by treating children as a ring. For the current, the
		/// nearest and the nearest child's two neighbours, any array neighbour found on the wrong
		/// side is moved to exactly one spacing on the correct side.
		/// </summary>
		public void Loop()
		{
			if(!this.loop) return;

			if(this.cam == null) return;

			// Check against the current, closest, previous and next child
			int i;
			int[] indexes = new int[4];
			indexes[0] = this.childIndex;
			indexes[1] = this.GetIndexOfClosestChildToStartPosition();
			indexes[2] = indexes[1] - 1;
			if(indexes[2] < 0) indexes[2] = this.children.Length - 1;
			indexes[3] = indexes[1] + 1;
			if(indexes[3] > this.children.Length - 1) indexes[3] = 0;

			for(int j = 0; j < indexes.Length; j++) {

				i = indexes[j];

				int next = 0;

				if(this.axis == Axis.Horizontal) {

					next = i - 1;
					if(next < 0) next = this.children.Length - 1;
					// With spacing 100, if child i is at x 0 and its predecessor has drifted to x
					// 300, the predecessor moves to x -100.
					if(this.children[next].transform.position.x > this.children[i].transform.position.x) {
						this.children[next].transform.position = new Vector3(this.children[i].transform.position.x - this.spacing, this.children[next].transform.position.y, this.children[next].transform.position.z);
					}

					next = i + 1;
					if(next > this.children.Length - 1) next = 0;
					if(this.children[next].transform.position.x < this.children[i].transform.position.x) {
						this.children[next].transform.position = new Vector3(this.children[i].transform.position.x + this.spacing, this.children[next].transform.position.y, this.children[next].transform.position.z);
					}

				} else if (this.axis == Axis.Vertical) {

					next = i - 1;
					if(next < 0) next = this.children.Length - 1;
					// Vertically the predecessor belongs above, at one spacing higher, and the
					// successor below.
					if(this.children[next].transform.position.y < this.children[i].transform.position.y) {
						this.children[next].transform.position = new Vector3(this.children[next].transform.position.x, this.children[i].transform.position.y + this.spacing, this.children[next].transform.position.z);
					}

					next = i + 1;
					if(next > this.children.Length - 1) next = 0;
					if(this.children[next].transform.position.y > this.children[i].transform.position.y) {
						this.children[next].transform.position = new Vector3(this.children[next].transform.position.x, this.children[i].transform.position.y - this.spacing, this.children[next].transform.position.z);
					}
				}
			}
		}

		public void ModifyChildIndex(int direction)
		{
			this.SetChildIndex(this.childIndex + direction);
		}

		/// <summary>
		/// Valid range is 0 to children.Length - spacesInView; looping panes wrap past either end,
		/// others clamp. With 6 children and 3 in view, 4 becomes 0 when looping and 3 otherwise.
		/// ScrollIncremental then animates toward the new index.
		/// </summary>
		public void SetChildIndex(int value)
		{
			this.childIndex = value;
			if(this.loop) {
				if(this.childIndex < 0) this.childIndex = this.children.Length - this.spacesInView;
				if(this.childIndex > this.children.Length - this.spacesInView) this.childIndex = 0;
				Loop();
			} else {
				if(this.childIndex < 0) this.childIndex = 0;
				if(this.childIndex > this.children.Length - this.spacesInView) this.childIndex = this.children.Length - this.spacesInView;
			}
		}
		
		public int GetChildIndex()
		{
			return this.childIndex;
		}

		public int GetIndexOfClosestChildToStartPosition()
		{
			int index = 0;
			float smallestDist = 0;
			
			// Only indices that can be the first visible child are considered; z is dropped by the
			// Vector2 conversion, and ties keep the lower index.
			for(int i = 0; i <= this.children.Length - this.spacesInView; i++) {
				float d = Vector2.Distance(this.children[i].transform.position, this.startPosition);
				if(i == 0 || smallestDist > d) {
					smallestDist = d;
					index = i;
				}
			}
			
			return index;
		}

		public int GetChildrenCount()
		{
			return this.children.Length;
		}

		public GameObject GetChildAtIndex(int index)
		{
			if(index >= this.children.Length) return null;
			return this.children[index];
		}

		public int GetIndexOfChild(GameObject child)
		{
			for(int i = 0; i < this.children.Length; i++) {
				if(this.children[i] == child) {
					return i;
				}
			}

			// A child not in the list also yields 0, the same as the first child.
			return 0;
		}
		
		/// <summary>
		/// position is an offset from the start: positive x scrolls content left and positive y up.
		/// The target is clamped to the range, then set at once or animated by AutoScroll. With
		/// start (0,0), end (-20,15) and offset (25,5) the target is (-20,5).
		/// </summary>
		public void ScrollToSmooth(Vector2 position, bool instant)
		{
			if(this.loop) return;

			position.x = this.startPosition.x - position.x;
			position.y = this.startPosition.y + position.y;

			if(position.x > this.startPosition.x) {
				position.x = this.startPosition.x;
			}

			if(position.x < this.endPosition.x) {
				position.x = this.endPosition.x;
			}

			if(position.y < this.startPosition.y) {
				position.y = this.startPosition.y;
			}

			if(position.y > this.endPosition.y) {
				position.y = this.endPosition.y;
			}

			if(instant) {
				this.transform.position = new Vector3(position.x, position.y, this.transform.position.z);
			} else {
				this.autoScroll = true;
				this.autoScrollPosition = position;
			}

			this.speed *= 0;
			this.speedLerped *= 0;
		}

		public void SetChildIndexInstant(int value)
		{
			this.SetChildIndex(value);
			// Offset that puts the chosen child exactly on startPosition; every child moves by it,
			// skipping the animation.
			Vector3 pos = new Vector3(this.startPosition.x - this.children[this.childIndex].transform.position.x, this.startPosition.y - children[this.childIndex].transform.position.y, 0.0f);
			for(int i = 0; i < this.children.Length; i++) {
				this.children[i].transform.position += pos;
			}
		}

		/// <summary>
		/// Moves t*8 of the remaining distance each frame (about 13% at 60 fps), easing out; it
		/// ends only when a frame's Lerp leaves the position unchanged, or when OnMouseDown cancels
		/// it.
		/// </summary>
		private void AutoScroll()
		{
			float t = this.GetDeltaTime();

			float xPos = this.transform.position.x;
			float yPos = this.transform.position.y;
			float rate = t * 8.0f;

			xPos = UnityEngine.Mathf.Lerp(xPos, this.autoScrollPosition.x, rate);
			yPos = UnityEngine.Mathf.Lerp(yPos, this.autoScrollPosition.y, rate);

			if(this.transform.position.x == xPos && this.transform.position.y == yPos) {
				this.autoScroll = false;
			}
		
			this.transform.position = new Vector3(xPos, yPos, this.transform.position.z);
		}

		/// <summary>
		/// Drag length in seconds separating a flick from a slow drag in Incremental panes.
		/// </summary>
		public static float GetDragDelay()
		{
			return 0.25f;
		}

		public bool GetDragging()
		{
			return this.dragging;
		}

		public Vector2 GetSpeed()
		{
			return this.speed;
		}

		/// <summary>
		/// Appends every UIButton on obj and its children to the cancel list and marks each as
		/// inside a scroll pane; existing entries are kept.
		/// </summary>
		public void AddMouseCancelTargets(GameObject obj)
		{
			UIButton[] buttons = obj.GetComponentsInChildren<UIButton>();
			UIButton[] newMouseCancelTargets = new UIButton[this.mouseCancelTargets.Length + buttons.Length];
			for(int i = 0; i < this.mouseCancelTargets.Length; i++) {
				newMouseCancelTargets[i] = this.mouseCancelTargets[i];
			}
			for(int i = 0; i < buttons.Length; i++) {
				buttons[i].SetInsideScrollPane(true);
				newMouseCancelTargets[i + this.mouseCancelTargets.Length] = buttons[i];
			}

			this.mouseCancelTargets = newMouseCancelTargets;
		}

		public void ModifyChildIndexByString(string direction)
		{
			// int.Parse throws on anything but an integer string.
			this.ModifyChildIndex(int.Parse(direction));
		}

		public float GetSpacing()
		{
			return this.spacing;
		}

		public bool GetPaused()
		{
			return this.paused;
		}

		public void SetPaused(bool value)
		{
			this.paused = value;
		}

		/// <summary>
		/// Matches the time source to ignoreTimeScale, so the pane's motion keeps running while the
		/// game's time scale is changed.
		/// </summary>
		private float GetDeltaTime()
		{
			if(this.ignoreTimeScale) return Time.unscaledDeltaTime;
			
			return UnityEngine.Time.deltaTime;
		}
	}
}
