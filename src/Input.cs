using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Zalrarix
{
	/// <summary>
	/// Wraps UnityEngine.Input. It keeps its own touch list, with the left mouse button standing in
	/// as finger 0 when there are no real touches, and sends OnZalrarix* messages to the object
	/// each touch hits.
	/// </summary>
	public class Input : MonoBehaviour
	{
		[HideInInspector] public List <Touch> _touches = new List <Touch>();
		private Camera[] cameras = new Camera[0];
	
		public static int touchCount { get { return Instance()._touches.Count; } }
		public static Vector2 mousePosition
		{
			get
			{
				if(Instance()._touches.Count > 0 && Instance()._touches[0].isMouse) return Instance()._touches[0].position;
				return UnityEngine.Input.mousePosition;
			}
		}
		public static Touch[] touches { get { return Instance()._touches.ToArray(); } }
		public static Vector3 acceleration { get { return UnityEngine.Input.acceleration; } }
		
		public static bool GetMouseButton(int index) { return Instance()._GetMouseButton(index); }
		public static bool GetMouseButtonDown(int index) { return Instance()._GetMouseButtonDown(index); }
		public static bool GetButton(string value) { return UnityEngine.Input.GetButton(value); }
		public static bool GetKeyDown(KeyCode keyCode) { return UnityEngine.Input.GetKeyDown(keyCode); }
		public static float GetAxisRaw(string value) { return UnityEngine.Input.GetAxisRaw(value); }
		public static Touch GetTouch(int index)
		{
			// Past the end this returns null rather than throwing.
			if(Instance()._touches.Count <= index) return null;
			return Instance()._touches[index];
		}
		public static string inputString { get { return UnityEngine.Input.inputString; } }
		
		public static void CalculateCameras() { Instance()._CalculateCameras(); }

		public void Update()
		{
			// Loop through Unity Touches and create a list of Zalrarix Touches representing the active Finger Ids.
			Touch[] liveTouches = null;
			// The mouse is emulated only while there are no real touches.
			if(UnityEngine.Input.GetMouseButton(0) && UnityEngine.Input.touchCount == 0)
			{
				liveTouches = new Touch[1];
				var touch = new Touch();
				touch.fingerId = 0;
				touch.position = UnityEngine.Input.mousePosition;
				liveTouches[0] = touch;
			}
			else
			{
				liveTouches = new Touch[UnityEngine.Input.touchCount];
				for(var i = 0; i < UnityEngine.Input.touchCount; i++)
				{
					var iTouch = UnityEngine.Input.GetTouch(i);
					var touch = new Touch();
					touch.fingerId = iTouch.fingerId;
					touch.position = iTouch.position;
					liveTouches[i] = touch;
				}
			}

			// Having matched the Touches, now update the live list.
			for(var h = 0; h < _touches.Count; h++)
			{
				// Touch.state is 0 for a touch new this frame, 1 for one still held, and 2 for one
				// released. Every touch is marked released here, and the ones still present are
				// set back to 1 below. A touch is therefore 0 for exactly one frame.
				_touches[h].state = 2;
			}
			for(var i = 0; i < liveTouches.Length; i++)
			{
				var index = -1;
				var touch = liveTouches[i];
				for(var h = 0; h < _touches.Count; h++)
				{
					if(_touches[h].fingerId == touch.fingerId)
					{
						index = h;
						_touches[h].state = 1;
						_touches[h].position = touch.position;
						break;
					}
				}
				if(index < 0)
				{
					// Only a touch added to an empty list is flagged as the mouse, so at most one
					// touch sends mouse events.
					if(_touches.Count == 0) touch.isMouse = true;
					_touches.Add(touch);
				}
			}

			// Now go through each touch to determine the current status.
			for(var i = 0; i < _touches.Count; i++)
			{
				var touch = _touches[i];
				
				if(touch.state < 2)
				{
					/// Down or active.

					// If the touch is prepared to start an interaction then set the node.
					if(touch.state == 0)
					{
						// The target is resolved only on the down frame and is kept until release.
						touch.target = GetTarget(touch);
						// Do not allow multiple touches from the same target.
						if(touch.target != null)
						{
							// A target already held by another touch is dropped, so each object
							// gets events from one finger at a time.
							for(var j = 0; j < _touches.Count; j++)
							{
								if(j == i) continue;
								if(touch.target == _touches[j].target)
								{
									touch.target = null;
									break;
								}
							}
						}
					}
					
					// If the node is set then calculate any events regarding it.
					if(touch.target != null)
					{
						// On the down frame, over is assumed true without a second raycast. Later
						// frames raycast again to detect leaving and returning.
						bool over = (touch.state == 0 || GetTarget(touch) == touch.target);
						
						// Mouse over events only work for one finger id. The mouse finger id proxy.
						if(touch.over != over)
						{
							if(over)
							{
								touch.SendEventToTarget("OnZalrarixTouchEnter");
								if(touch.isMouse) touch.SendEventToTarget("OnZalrarixMouseEnter");
							}
							else
							{
								touch.SendEventToTarget("OnZalrarixTouchExit");
								if(touch.isMouse) touch.SendEventToTarget("OnZalrarixMouseExit");
							}
						}
						touch.over = over;
						
						if (touch.state == 0)
						{
							touch.SendEventToTarget("OnZalrarixTouchDown");
							if(touch.isMouse) touch.SendEventToTarget("OnZalrarixMouseDown");
						}
					}
					// Do not send events.
					else
					{
						touch.over = false;
					}
				}
				else
				{
					/// Up.
					// If the node is set then calculate any up events.
					if(touch.target != null)
					{
						// Send up as button event if finger is over the button.
						if(touch.over)
						{
							// Up-as-button fires only if the release happens over the original
							// target.
							touch.SendEventToTarget("OnZalrarixTouchUpAsButton");
							if(touch.isMouse) touch.SendEventToTarget("OnZalrarixMouseUpAsButton");
						}
						// Send final up event.
						touch.SendEventToTarget("OnZalrarixTouchUp");
						if(touch.isMouse) touch.SendEventToTarget("OnZalrarixMouseUp");
					}
					
					// Remove this touch after it has sent ending events.
					_touches.RemoveAt(i);
					// Steps back after removing, so the next touch is not skipped.
					i--;
				}
			}
		}
		
		public void OnActiveSceneChanged(Scene previous, Scene next)
		{
			_CalculateCameras();
		}

		/// <summary>
		/// Tries cameras in the order set by _CalculateCameras and returns the first hit that lies
		/// on screen and within that camera's clip range. Returns null if no camera hits.
		/// </summary>
		private Transform GetTarget(Touch touch)
		{
			Transform node = null;
			
			// Loop through the list of active cameras.
			for(var i = 0; i < cameras.Length; i++)
			{
				var camera = cameras[i];
				
				// Disabled or null cameras.
				if(camera == null)
				{
					continue;
				}
				if(!camera.enabled)
				{
					continue;
				}
				
				// Make the raycast.
				var ray = camera.ScreenPointToRay(touch.position);
				RaycastHit hit;
				// Only layers this camera renders can be hit.
				LayerMask mask = camera.cullingMask;
				if (!Physics.Raycast(ray, out hit, camera.farClipPlane, mask))
				{
					continue;
				}
	
				// We hit something!
				// Additionally check against the camera rect.
				Vector3 point = camera.WorldToScreenPoint(hit.point);
	
				// Make sure that our point is inside the screen.
				if (point.x < 0f || point.x > Screen.width || point.y < 0f || point.y > Screen.height)
				{
					continue;
				}
				
				// Make sure that our point is inside the camera's clipping region.
				if(point.z < camera.nearClipPlane || point.z > camera.farClipPlane)
				{
					continue;
				}
				node = hit.transform;
				break;
			}
			
			// Return the target.
			return node;
		}
		
		public bool _GetMouseButton(int index)
		{
			if(index > 0) return UnityEngine.Input.GetMouseButton(index);
			// Index 0 is answered from the touch list, so it is true whenever the first touch is
			// the emulated mouse.
			if(_touches.Count <= index) return false;
			return _touches[0].isMouse;
		}
		
		public bool _GetMouseButtonDown(int index) 
		{ 
			if(index > 0) return UnityEngine.Input.GetMouseButtonDown(index);
			if(_touches.Count <= index) return false; 
			if(_touches[0].isMouse && _touches[0].state == 0) return true;
			return false;
		}
		
		public void _CalculateCameras()
		{
			// UnityEngine cameras.
			cameras = Camera.allCameras;
			
			// No need to spend time sorting if there are zero or one cameras.
			if(cameras.Length <= 1) return;
			
			// Zalrarix depths.
			var _cameras = new List<Camera>();
			for(var i = 0; i < cameras.Length; i++)
			{
				_cameras.Add(cameras[i]);
			}
			
			// A selection sort by depth, with each pick inserted at the front, so the result runs
			// from highest depth to lowest. For depths 0, -1 and 5 the picks are -1, 0, 5, giving
			// [5, 0, -1]. Cameras with depth below -20000 are never picked and are dropped.
			var ret = new List<Camera>();
			float depth = -20000f;
			while(_cameras.Count > 0)
			{
				var highest = -1;
				for(var i = 0; i < _cameras.Count; i++)
				{
					if(_cameras[i].depth >= depth)
					{
						if(highest < 0 || _cameras[i].depth < _cameras[highest].depth)
						{
							highest = i;
						}
					}
				}
				if(highest < 0) break;
				depth = _cameras[highest].depth;
				ret.Insert(0, _cameras[highest]);
				_cameras.RemoveAt(highest);
			}
			
			cameras = ret.ToArray();
			ret.Clear();
		}
		
		public static Input Instance()
		{
			if(instance == null)
			{
				instance = new GameObject("Zalrarix.Input").AddComponent<Input>();
				DontDestroyOnLoad(instance);
				
				// Registered once, so the camera order is rebuilt on every scene change.
				SceneManager.activeSceneChanged += instance.OnActiveSceneChanged;
			}
			return instance;
		}
		private static Input instance = null;
	}

	/// <summary>
	/// A touch that is being tracked. target is set only while the touch holds an object.
	/// </summary>
	public class Touch
	{
		public int fingerId = 0;
		public Vector2 position = Vector2.zero;
		public int state;
		public bool isMouse = false;

		public Transform target = null;
		public bool over = false;

		public void SendEventToTarget(string e)
		{
			// target must be non-null. Every caller checks it first.
			target.gameObject.SendMessage(e, SendMessageOptions.DontRequireReceiver);
		}
	}
}
