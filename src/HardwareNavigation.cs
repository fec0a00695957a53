using UnityEngine;

namespace Zalrarix
{
	/// <summary>
	/// Moves a glow across uiButtons with the horizontal axis, and on Jump sends the target the
	/// same down and up-as-button messages a tap sends.
	/// </summary>
	public class HardwareNavigation : MonoBehaviour
	{	
		private GameObject[] uiButtons;
		private int index;
		private Renderer glow;
		private bool pressingQuit;
		private bool pressingDirection;
		private bool pressingConfirm;
		
		private static HardwareNavigation instance;
		
		public void Awake()
		{
			glow = transform.Find("Glow").GetComponent<Renderer>();
		}
		
		public void Update()
		{
			// Handle application quit button.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// pressingQuit is never cleared, so Application.Quit is called at most once per
				// instance.
				if(!pressingQuit) Application.Quit();
				pressingQuit = true;
			}
			
			// Do not do any hardware navigation without some ui buttons.
			if(uiButtons == null) return;
			
			// If a mouse or touch is available then turn off hardware navigation.
			if(IsPointerAvailable() && Input.touchCount > 0)
			{
				// IsPointerAvailable always returns true, so any active touch or mouse press hides
				// the glow and skips navigation.
				if(glow.enabled) Reset();
				return;
			}
			
			// Handle input.
			int direction = 0;
            // Magnitudes under 0.2 count as no input. The cast truncates, so only a raw value of
            // exactly ±1 moves the index.
            if(UnityEngine.Mathf.Abs(Input.GetAxisRaw("Horizontal")) >= 0.2)
				direction = (int)Input.GetAxisRaw("Horizontal");
			
			// Move glow.
			if(direction != 0)
			{
				// Acts only on the first frame of a press. Holding the axis moves one step.
				if(!pressingDirection)
				{
					if(glow.enabled)
					{
						// Increment index.
						index += direction;
						// The index is clamped at both ends and does not wrap.
						if(index < 0)
						{
							index = 0;
						}
						else if(index > (uiButtons.Length - 1))
						{
							index = uiButtons.Length - 1;
						}
					}
					else
					{
						// The first press only shows the glow. Setting pressingConfirm stops a
						// Jump that is still held from clicking in this frame. Pressing right
						// starts at the last button.
						glow.enabled = true;
						pressingConfirm = true;
						if(direction > 0)
						{
							index = uiButtons.Length -1;
						}
					}
					
					// Cancel all ui buttons in case mouse was over one.
					if(!IsPointerAvailable()) CancelUIButtons();
				}
				pressingDirection = true;
			}
			else
			{
				pressingDirection = false;
			}
			
			// Get glow target.
			var target = uiButtons[index];
			
			// Check for confirm button pressed.
			if(Input.GetButton("Jump"))
			{
				if(!pressingConfirm)
				{
					if(glow.enabled)
					{
						// Releases every button first, so the target receives a clean down and up
						// pair.
						CancelUIButtons();
						target.SendMessage("OnZalrarixTouchDown", SendMessageOptions.DontRequireReceiver);
						target.SendMessage("OnZalrarixTouchUpAsButton", SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						glow.enabled = true;
					}
				}
				pressingConfirm = true;
			}
			else
			{
				pressingConfirm = false;
			}
			
			// Update glow.
			if(glow.enabled)
			{
				// One unit lower on z than the target, and on the target's layer, so cameras that
				// cull by layer draw it along with the target.
				glow.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z - 1);
				glow.gameObject.layer = target.layer;
			}
		}
		
		/// <summary>
		/// Both flags start as true, so an input already held when the buttons change is ignored
		/// until it is released.
		/// </summary>
		private void Reset()
		{
			glow.enabled = (uiButtons != null && !IsPointerAvailable());
			index = 0;
			pressingDirection = true;
			pressingConfirm = true;
		}
		
		public void SetUIButtons(GameObject[] value)
		{
			uiButtons = value;
			Reset();
		}
		
		public GameObject[] GetUIButtons()
		{
			return uiButtons;
		}
		
		private void CancelUIButtons()
		{
			for(var i = 0; i < uiButtons.Length; i++)
			{
				uiButtons[i].SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		public void OnMouseDownUIEnter(GameObject target)
		{
			// No caluculations regarding the glow need to be made if the pointer is active.
			if(IsPointerAvailable()) return;
			
			// Do not do any calculations if there are no ui buttons.
			if(uiButtons == null) return;
			
			// Set the index.
			for(var i = 0; i < uiButtons.Length; i++)
			{
				// If these objects do not match then cancel each ui buttons input.
				if(uiButtons[i] != target)
				{
					// Every button other than target gets OnMouseUp. If target is not in the list,
					// all of them do and the index is unchanged.
					uiButtons[i].SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				}
				// The correct ui button has been set so adjust control to it.
				else
				{
					index = i;
					glow.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z - 1);
					glow.gameObject.layer = target.layer;
					break;
				}
			}
		}
		
		public static bool IsPointerAvailable()
		{
			return true;
		}
		
		public static HardwareNavigation Instance()
		{
			if(instance == null)
			{
				// The name is cut at the first '(' to drop the "(Clone)" suffix that Instantiate
				// adds.
				instance = Object.Instantiate(Resources.Load("Zalrarix/Singletons/HardwareNavigation", typeof(GameObject)) as GameObject).AddComponent<HardwareNavigation>();
				instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
				Object.DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
}
