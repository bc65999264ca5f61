/*
 * Each time this object is enabled, it replaces its first child with a new boss instance. If
 * bossMusic is set, it switches to that music when there is no zoneManager or the scene is the
 * current true scene.
 */
using UnityEngine;

public class BossSpawner : MonoBehaviour {
    [Tooltip("Prefab du boss")]
    public GameObject bossPrefab;
    public GameObject bossMusic; // si le boss posseder sa propre musique

    private void OnEnable() {
        if(transform.childCount > 0) {
            Destroy(transform.GetChild(0).gameObject);
        }
        GameObject boss = Instantiate(bossPrefab);
        boss.transform.parent = transform;
        // After parenting, the prefab's own world position becomes an offset from the spawner.
        boss.transform.localPosition = boss.transform.position;
        boss.SetActive(true);

        if(bossMusic != null) {
            if(SharedData.GetInstance().zoneManager == null || gameObject.scene.name.Equals(SharedData.GetInstance().GetTrueSceneName())) {
                AudioManager.ChangeMusic(bossMusic, 2, true, false, true);
            }
        }
    }
}
