using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalrarix
{
	public class Textf
	{
		public static string GetCleanXMLString(string value)
		{
			value = value.Replace("&amp;", "&");
			value = value.Replace("&nbsp;", " ");
			// Spaced variants are replaced first so the surrounding spaces go with the break.
			// Reordering these lines would leave stray spaces.
			value = value.Replace(" <br> ", "\n");
			value = value.Replace(" <br/> ", "\n");
			value = value.Replace("<br>", "\n");
			value = value.Replace("<br/>", "\n");
			value = value.Replace(" </br>", "\n");
			value = value.Replace("</br>", "\n");
			
			return value;
		}
		
		public static string GetIntFormatted(int value)
		{
			// "0,0" would pad single digits, so 5 would become "05". That is why values up to 999
			// skip it. 1234 gives "1,234" with the current culture's separator.
			if(value > 999) return value.ToString("0,0");
			return value.ToString();
		}

		// This text formatter is designed for western languages that use whitespaces as space separators.
		//   It attempts to add line breaks in between words, while keeping as close to limit as possible.
		//   The only case where limit will be exceeded is if a single word is longer than the limit.
		public static string AddLineBreaks(string value, int limit)
		{
			// Convert any xml line breaks back to line breaks.
			value = value.Replace("<br>", "\n");
			value = value.Replace("<br/>", "\n");
			
			// If the value does not need cleaning up then return it immediately.
			if(value.Length <= limit) return value;
			
			// Splits on single spaces only. Existing newlines stay inside a word and count toward
			// its line. For "aa bb cc" with limit 5, the result is "aa bb\ncc".
			var words = value.Split(' ');
			var column = new List<string>();
			
			column.Add(string.Empty);
			for(var i = 0; i < words.Length; i++)
			{
				var chunk = words[i];
				var line = column[column.Count - 1];
				var buffer = string.Empty;
				if(line.Length > 0) buffer = " ";
				var output = line + buffer + chunk;
				if(output.Length > limit)
				{
					// A word longer than the limit gets a line to itself.
					column.Add(chunk);
				}
				else
				{
					column[column.Count - 1] = output;
				}
			}
			
			// Now build the string back together.
			var ret = string.Empty;
			for(var i = 0; i < column.Count; i++)
			{
				if(i > 0) ret += "\n";
				ret += column[i];
			}
			
			return ret;
		}

		public static string FirstCharToUpper(string value)
		{
		    if (String.IsNullOrEmpty(value)) return string.Empty;
		    return Char.ToUpper(value[0]) + value.Substring(1);						
		}
		
		public static string Truncate(string value, int length, bool addDots)
		{
			if(value.Length <= length) return value;
			// The dots are added after the cut, so the result can reach length + 3.
			value = value.Substring(0, length);
			if(addDots) value += "...";
			return value;
		}
		
		public static string GetNoCache()
		{
			// Two products are joined without a separator. The random factor of 1 to 999 varies
			// the value within the same second.
			var date = System.DateTime.Now;
			return "?nocache=" + (date.Year * date.Month * date.Day) + 
				(date.Hour * date.Minute * date.Second * UnityEngine.Random.Range(1, 1000));
		}
	}
}
