/*
 * Captures a screenshot each time P is pressed, numbering the files upward from zero for the life
 * of the instance.
 */
using UnityEngine;

namespace Zalrarix
{
	public class Screenshots : MonoBehaviour
	{
		private int count = 0;

        private static Screenshots instance;

		public void Update()
		{
			if (Zalrarix.Input.GetKeyDown (KeyCode.P)) {
	            // The current count is passed to the coroutine before the increment, so each
	            // coroutine keeps its own number.
	            StartCoroutine(CaptureScreenshot(count));
				count++;
			}
        }

        System.Collections.IEnumerator CaptureScreenshot(int index)
        {
            // We should only read the screen after all rendering is complete
            yield return new WaitForEndOfFrame();

			// The factor 2 doubles the screen resolution; for example, the third press writes
			// screenshot_2.png.
			Application.CaptureScreenshot("screenshot_" +index+".png", 2);
        }

		public static Screenshots Instance()
        {
            if (instance == null)
            {
                instance = new GameObject("Screenshots").AddComponent<Screenshots>();
				instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
	}
}
