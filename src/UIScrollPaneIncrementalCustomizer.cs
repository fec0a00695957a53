/*
 * Gives the children of an incremental scroll pane a carousel look. After Init, each LateUpdate
 * turns every child's local offset along the axis into an amount in spacings, capped at 2, and
 * uses it to shift, push back in z, shrink, tilt and optionally fade that child. Running in
 * LateUpdate places children after the pane has moved them.
 */
using UnityEngine;

namespace Zalrarix
{
	public class UIScrollPaneIncrementalCustomizer : MonoBehaviour
	{
		public UIScrollPane scrollPane;
		public Camera cam;
		public UIScrollPane.Axis axis;

		public float targetPosition = 0.0f;
		public float targetRotation = 0.0f;
		public float targetScale = 0.9f;
		public float spacing = 1134.0f;

		public bool rotateIntoPlace = true;
		public bool scaleIntoPlace = true;
		public bool loop = true;
		public bool fadeOut = false;
		private bool initialized = false;

		public void Init()
		{
			this.initialized = true;
			// Applies the layout at once instead of waiting for the next LateUpdate.
			LateUpdate();
		}

		public void LateUpdate()
		{
			if(!this.initialized) return;

			Animate();
		}

		private void Animate()
		{
			int len = this.scrollPane.GetChildrenCount();
			for(int i = 0; i < len; i++) {
				GameObject c = this.scrollPane.GetChildAtIndex(i);
				float amount = 0.0f;
				Vector3 newPos = new Vector3(0.0f, 0.0f, 0.0f);
				if(this.axis == UIScrollPane.Axis.Horizontal) {
					newPos.x = c.transform.localPosition.x;
					// Spacing 1134 with local x 567 gives amount 0.5; with targetScale 0.9 the
					// scale becomes 0.95.
					amount = UnityEngine.Mathf.Abs(newPos.x) / this.spacing;
				} else {
					newPos.y = c.transform.localPosition.y;
					amount = UnityEngine.Mathf.Abs(newPos.y) / this.spacing;
				}

				if(amount > 2.0f) amount = 2.0f;

				if(this.axis == UIScrollPane.Axis.Horizontal) {
					newPos.y = this.targetPosition * amount;
				} else {
					newPos.x = this.targetPosition * amount;
				}

				newPos.z = 1.0f * amount;

				float scaleVal = 1.0f - (1.0f - this.targetScale) * amount;

				Vector3 newScale = new Vector3(scaleVal, scaleVal, 1.0f);

				float rotate = this.targetRotation * amount;
				if(this.axis == UIScrollPane.Axis.Horizontal) {
					// The tilt is mirrored, so children on each side lean symmetrically.
					if(newPos.x > 0.0f) {
						rotate *= -1;
					}
				} else {
					if(newPos.y > 0.0f) {
						rotate *= -1;
					}
				}

				c.transform.localPosition = newPos;
				if(this.rotateIntoPlace) c.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rotate);
				if(this.scaleIntoPlace) c.transform.localScale = newScale;

				if(this.fadeOut) {
					// z equals amount here, so alpha is 1 up to amount 0.5 and falls to 0.5 at
					// amount 1 and beyond.
					float alpha = 1.0f - c.transform.localPosition.z;
					if(alpha < 0.0f) alpha = 0.0f;
					alpha += 0.5f;
					if(alpha > 1.0f) alpha = 1.0f;

					Renderer[] rends = c.GetComponentsInChildren<Renderer>();
					for(int j = 0; j < rends.Length; j++) {
						Rendererf.SetMaterialAlpha(rends[j], alpha);
					}
				}
			}
		}
	}
}
