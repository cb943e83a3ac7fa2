using UnityEngine;

public class ParticleDestroy : MonoBehaviour {
    ParticleSystem ps;
    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update () {
		// Destroys the whole GameObject once the system and its children have no live particles.
		if(!ps.IsAlive())
        {
            Destroy(ps.gameObject);
        }
	}
}
