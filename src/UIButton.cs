using UnityEngine;

namespace Zalrarix
{
	public class UIButton : MonoBehaviour
	{
		public GameObject upTarget;
		
		private bool pressed = false;
		private bool insideScrollPane = false;
		
		public void SetInsideScrollPane(bool value)
		{
			insideScrollPane = value;
		}
		
		public void OnZalrarixTouchDown()
		{
			pressed = true;
			HardwareNavigation.Instance().OnMouseDownUIEnter(gameObject);
			
			// A drag that starts on a button scrolls the pane that holds it.
			if(insideScrollPane) GetComponentInParent<UIScrollPane>().OnMouseDown();
		}
		
		public void OnZalrarixTouchUpAsButton()
		{
			if(pressed && upTarget) upTarget.SendMessage("OnClick", gameObject.name, SendMessageOptions.DontRequireReceiver);
		}
		
		// Ends the press; a scroll pane calls it to cancel the press, so that the release gives no click.
		public void OnZalrarixTouchUp()
		{
			pressed = false;
		}
	}
}
