/*
 * Keeps the first such object alive across scene loads; later copies destroy themselves in Awake.
 */
using UnityEngine;

public class SingletonObject : MonoBehaviour {
    void Awake() {
        if (s_Instance) {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    static SingletonObject s_Instance = null;
}
