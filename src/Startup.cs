/*
 * Init() creates one persistent Startup object whose Awake, run as the component is added, fixes
 * the timing settings and then creates the other singletons in a set order.
 */
using UnityEngine;

namespace Zalrarix {
    public class Startup : MonoBehaviour {
        static Startup instance;
        public static void Init() {
            if (instance == null) {
                instance = new GameObject("Startup").AddComponent<Startup>();
                instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
                DontDestroyOnLoad(instance);
            }
        }
        public void Awake() {
            Application.targetFrameRate = 60;
            // At 60 fps the fixed step is 1/60, about 0.0167 s, and the maximum frame delta is
            // twice that, about 0.033 s.
            UnityEngine.Time.fixedDeltaTime = 1f / Application.targetFrameRate;
            UnityEngine.Time.maximumDeltaTime = 2f * UnityEngine.Time.fixedDeltaTime;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Viewport.Instance();
            Overlay.Instance();
            Scenes.Instance();
            Popups.Instance();
            Time.Instance();
            Sound.Instance();
            Input.Instance();
            HardwareNavigation.Instance();
        }
    }
}
