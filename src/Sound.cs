/*
 * Creates one persistent sound object from a prefab and caches its click and hover AudioSources in
 * static fields, readable through properties whose setters ignore assignments; the fields stay
 * null until Instance() first runs.
 */
using UnityEngine;

namespace Zalrarix {
    public class Sound : MonoBehaviour {
        static AudioSource _sfxClick=null;
        public static AudioSource sfxClick {
            set {}
            get {
                return _sfxClick;
            }
        }
        static AudioSource _sfxOver;
        public static AudioSource sfxOver {
            set {}
            get {
                return _sfxOver;
            }
        }

        public void Awake() {
            _sfxClick = transform.Find("SfxClick").GetComponent<AudioSource>();
            _sfxOver = transform.Find("SfxOver").GetComponent<AudioSource>();
        }

        static Sound instance;
        public static Sound Instance() {
            if (instance == null) {
                instance = Instantiate(Resources.Load("Zalrarix/Singletons/Sound", typeof(GameObject)) as GameObject).AddComponent<Sound>();
                // Instantiate names the copy like "Sound(Clone)", so cutting at "(" leaves "Sound"
                // and the object becomes "Zalrarix.Sound".
                instance.gameObject.name = "Zalrarix." + instance.gameObject.name.Split('(')[0];
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }
}
