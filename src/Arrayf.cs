/*
 * Shuffles an array in place by swapping each slot, from the last down, with a random slot at or
 * below it.
 */
using UnityEngine;
using System;

namespace Zalrarix
{
	public class Arrayf
	{
		public static void Shuffle<T>(T[] array)
		{
	        for (int i = array.Length - 1; i > 0; i--)
	        {
	            // The int Range excludes its maximum, so i + 1 lets slot i keep its own element.
	            int rnd = UnityEngine.Random.Range(0, i + 1);
	            T temp = array[i];
	            array[i] = array[rnd];
	            array[rnd] = temp;
	        }
		}
	}
}
