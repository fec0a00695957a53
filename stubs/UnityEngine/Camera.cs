// A plain stand-in for the Unity engine, which is not rebuilt here: cameras with an orthographic view
// centred on their position, the screen, and raycasts along +z against each collider's box
// (its transform's position ± its scale / 2).
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 800;
		public static int height = 600;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public struct LayerMask
	{
		private int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Vector3 point;
	}

	public class Camera : Behaviour
	{
		public float depth;
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;

		public static Camera[] allCameras
		{
			get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
		}

		// World units per pixel: orthographicSize is half the screen's height.
		private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public static class Physics
	{
		// The nearest enabled collider on a layer in the mask that the ray (along +z) meets within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			var nearest = float.MaxValue;
			foreach (var go in SceneManager.objects)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.components.OfType<Collider>().Any(c => c.enabled)) continue;
				Vector3 p = go.transform.position, half = go.transform.localScale * 0.5f;
				var distance = Math.Max(p.z - half.z - ray.origin.z, 0f);
				if (Math.Abs(ray.origin.x - p.x) > half.x || Math.Abs(ray.origin.y - p.y) > half.y || p.z + half.z < ray.origin.z) continue;
				if (distance > maxDistance || distance >= nearest) continue;
				nearest = distance;
				hit.transform = go.transform;
				hit.point = ray.origin + ray.direction * distance;
			}
			return hit.transform != null;
		}
	}
}
