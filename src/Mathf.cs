/*
 * Static helpers for 2D geometry and numeric text: turning a point pair into a degree angle and
 * back, checking whether a string has the shape of a plain decimal number, and testing whether a
 * circle lies strictly inside a rectangle.
 */
using UnityEngine;

namespace Zalrarix
{
	public class Mathf
	{
		public static float AngleVector2(Vector2 start, Vector2 end)
		{
			// angle of line between two points (in degrees)
			Vector2 v = end-start;
			v.Normalize();
			// Atan2 returns -180 to 180 degrees, and the loops below shift this into 0 to 360; for
			// example, start (0,0) and end (0,-1) give -90, which becomes 270.
			float angle = UnityEngine.Mathf.Atan2(v.y, v.x) * 180 / UnityEngine.Mathf.PI;
			
			// convert 180 to -180 degree range over to 0 to 360 and beyond
			while (angle >= 360) { angle -= 360f; }
			while (angle < 0) { angle += 360f; }
			
			return angle;
		}
		
		public static Vector2 PolarOffset(Vector2 origin, float distance, float angle)
		{
			// This is the inverse of AngleVector2: from origin (1,1), distance 2 at angle 90 gives
			// (1,3), up to float rounding.
			float a = origin.x + (distance * UnityEngine.Mathf.Cos((angle * UnityEngine.Mathf.PI)/180f)); 
			float b = origin.y + (distance * UnityEngine.Mathf.Sin((angle * UnityEngine.Mathf.PI)/180f)); 
			
			return new Vector2(a, b);
		}
		
		public static bool IsStringNumber(string value)
		{
			if(value.Length == 0) return false;
			bool negative = false;
			bool decimalPoint = false;
			var c = 0;
			foreach (var character in value.ToCharArray())
			{
			    // A minus is accepted only as the first character and only when something follows
			    // it, so "-" and "5-" both fail.
			    if (character.ToString() == "-" && value.Length > 1 && c == 0)
				{
					negative = true;
				}
				else if (character.ToString() == "." && !decimalPoint && ((!negative && value.Length > 1) || 
					(negative && value.Length > 2)))
				{
					// Only one dot is accepted, and only when the string has another character
					// besides the dot and any minus; "." and "-." fail, while ".5" and "5." pass.
					decimalPoint = true;
				}
				else if (!IsCharNumber(character))
				{
					return false;
				}
				c++;
			}
			return true;
		}
		
		public static bool IsCharNumber(char v)
		{
			string x = v.ToString();
			if(x == "0" ||
			   x == "1" ||
			   x == "2" ||
			   x == "3" ||
			   x == "4" ||
			   x == "5" ||
			   x == "6" ||
			   x == "7" ||
			   x == "8" ||
			   x == "9"){ return true; }
			return false;
		}

		public static bool IsCircleInsideRectangle(Vector2 origin, float radius, Rect rect)
		{
			// The comparisons are strict, so a circle that touches an edge counts as outside.
			if(origin.x + radius < rect.xMax &&
			   origin.x - radius > rect.xMin &&
			   origin.y + radius < rect.yMax &&
			   origin.y - radius > rect.yMin){ return true; }
			return false;
		}
		
	}
}
