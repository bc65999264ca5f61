/*
 * Makes a flame that spreads one segment at a time. After frequency seconds, each flame clones
 * itself one xStep further along x, and the clone does the same.
 */
using UnityEngine;

public class BullFireBreathScript : MonoBehaviour {
    [Tooltip("Temps en seconde avant le prochain soufle")]
    public float frequency = 0.2f;
    [Tooltip("X minimal de propagation")]
    public float xMin = 0.25f;
    public float xStep = -0.8f;

    private float cooldown;
    private bool finished;
    
    private void Start() {
        cooldown = frequency;
    }

    private void FixedUpdate() {
        if(!finished) {
            cooldown -= Time.deltaTime;
            if(cooldown <= 0) {
                // The next position must stay at or above xMin, e.g. 2.0 - 0.8 = 1.2 spreads but
                // 0.4 - 0.8 = -0.4 does not. A flame that cannot spread keeps checking without
                // spawning.
                if(transform.localPosition.x + xStep >= xMin) {
                    Propagate();
                    finished = true;
                }
            }
        }
    }

    public void Propagate() {
        GameObject newFire = Instantiate(gameObject);
        newFire.transform.parent = transform.parent;
        newFire.transform.localPosition = transform.localPosition + new Vector3(xStep, 0);
        // Passes this flame's xMin on to the clone, so the whole chain stops at the same limit.
        newFire.GetComponent<BullFireBreathScript>().xMin = xMin;
    }
}
