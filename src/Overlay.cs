/*
 * A persistent full-screen fade overlay. LateUpdate moves the fade alpha toward 1 or 0, then snaps
 * to the end state through FadeIn(true) or FadeOut(true). Fading in enables the fade collider;
 * when it completes, it sends OnExit to an optional exit target. An optional prefab replaces the
 * visible fade renderer, fades along with it, and is destroyed when the fade out completes. A
 * scene change starts a gradual fade out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zalrarix
{
	public class Overlay : MonoBehaviour
	{
		public Renderer fade;
		
		private float fadeDirection = -1;
		private GameObject exitTarget;
		private GameObject prefab;
		private Renderer[] renderers;
		private Transform blocker;
		
		private static Overlay instance;
		
		public void Awake()
		{
			blocker = transform.Find("Blocker");
			EnableBlocker(false);
			
			fade = transform.Find("Fade").GetComponent<Renderer>();
			FadeOut(true);
		}
		
		public void LateUpdate()
		{
			var alpha = fade.material.color.a;
			
			// Fade in.
			if(fadeDirection > 0)
			{
				if(alpha < 1)
				{
					// Using unscaled time, a full fade takes about half a second and still runs
					// when the time scale is zero.
					alpha += Time.unscaledDeltaTime * 2;
					if(alpha >= 1)
					{
						alpha = 1;
						// FadeIn(true) renders full alpha and sends OnExit once; after that the
						// alpha stays at 1 and this branch is skipped.
						FadeIn(true);
					}
					else
					{
						Render(alpha);
					}
				}
			}
			// Fade out.
			else if(fadeDirection < 0 && alpha > 0)
			{
				alpha -= Time.unscaledDeltaTime * 2;
				if(alpha <= 0)
				{
					alpha = 0;
					FadeOut(true);
				}
				else
				{
					Render(alpha);
				}
			}
		}
		
		public void OnActiveSceneChanged(Scene previous, Scene next)
		{
			// A non-instant fade out leaves the collider and renderer on until LateUpdate reaches
			// zero.
			FadeOut(false);
		}
		
		public void FadeIn(bool instant)
		{
			if(instant) Render(1);
			fade.enabled = true;
			// IsFadeActive reads this collider, and it stays enabled even when a prefab hides the
			// fade renderer.
			fade.GetComponent<Collider>().enabled = true;
			if(prefab != null) fade.enabled = false;
			fadeDirection = 1;
			if(instant)
			{
				// The exit target is cleared after notifying, so a later fade in without a target
				// sends nothing.
				if(exitTarget != null) exitTarget.SendMessage("OnExit", SendMessageOptions.DontRequireReceiver);
				exitTarget = null;
			}
		}
		
		public void FadeOut(bool instant)
		{
			if(instant)
			{
				bool prefabWasActive = false;
				Render(0);
				if(prefab != null)
				{
					prefabWasActive = true;
					// Destroy takes effect only at the end of the frame, so the prefab is first
					// moved away along z.
					prefab.transform.localPosition = new Vector3(0, 0, 2000);
					Destroy(prefab);
					prefab = null;
					renderers = null;
				}
				
				fade.enabled = false;
				if(prefabWasActive)
				{
					// Assets are unloaded only when a prefab was actually removed.
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
				}
				
				fade.GetComponent<Collider>().enabled = false;
			}
			fadeDirection = -1;
		}
		
		private void Render(float alpha)
		{
			Rendererf.SetMaterialAlpha(fade, alpha);
			
			if(renderers != null)
			{
				for(var i = 0; i < renderers.Length; i++)
				{
					var r = renderers[i];
					Rendererf.SetMaterialAlpha(r, alpha);
				}
			}
		}
		
		public void FadeInWithExitTarget(bool instant, GameObject target)
		{
			exitTarget = target;
			FadeIn(instant);
		}
			
		public void FadeInWithPrefab(bool instant, string path)
		{
			prefab = Object.Instantiate(Resources.Load(path, typeof(GameObject)) as GameObject);
			prefab.transform.parent = transform;
			prefab.transform.position = fade.transform.position;
			
			renderers = prefab.GetComponentsInChildren<Renderer>();
			// The prefab starts fully transparent, so a non-instant fade in brings it up together
			// with the overlay.
			Render(0);
			
			FadeIn(instant);
		}
		
		public void EnableBlocker(bool boolean)
		{
			blocker.GetComponent<Collider>().enabled = boolean;
		}
		
		public bool IsFadeActive()
		{
			return fade.GetComponent<Collider>().enabled;
		}
		
		public float GetFadeDirection()
		{
			return fadeDirection;
		}
		
		public static Overlay Instance()
		{
			if(instance == null)
			{
				instance = Object.Instantiate(Resources.Load("Zalrarix/Singletons/Overlay", typeof(GameObject)) as GameObject).AddComponent<Overlay>();
				instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
				Object.DontDestroyOnLoad(instance);
				
				SceneManager.activeSceneChanged += instance.OnActiveSceneChanged;
			}
			return instance;
		}
	}
}
