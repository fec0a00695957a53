/*
 * Reads and writes a renderer's material color through either _Color or _FaceColor, so materials
 * that expose only one of these still work.
 */
using UnityEngine;

namespace Zalrarix
{
	public class Rendererf
	{
		public static void SetMaterialAlpha(Renderer r, float value)
		{
			// Renderer.material gives this renderer its own material instance, so other renderers
			// that share the material are unaffected.
			if(r.material.HasProperty("_Color"))
			{
				var c = r.material.GetColor("_Color");
				c.a = value;
				r.material.SetColor("_Color", c);
			}
			
			if(r.material.HasProperty("_FaceColor"))
			{
				var c = r.material.GetColor("_FaceColor");
				c.a = value;
				r.material.SetColor("_FaceColor", c);
			}
		}
		
		public static void SetMaterialColor(Renderer r, Color color)
		{
			if(r.material.HasProperty("_Color"))
			{
				r.material.SetColor("_Color", color);
			}
			
			if(r.material.HasProperty("_FaceColor"))
			{
				r.material.SetColor("_FaceColor", color);
			}
		}
		
		public static Color GetMaterialColor(Renderer r)
		{
			// When both properties exist, _Color is used.
			if(r.material.HasProperty("_Color"))
			{
				return r.material.GetColor("_Color");
			}
			
			if(r.material.HasProperty("_FaceColor"))
			{
				return r.material.GetColor("_FaceColor");
			}
			
			// Returns opaque white when the material has neither property.
			return new Color(1, 1, 1, 1);
		}
	}
}
