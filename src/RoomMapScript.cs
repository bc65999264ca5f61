using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomMapScript : MonoBehaviour {

    [HideInInspector]
    public List<Vector4> noMaskZones;

    /// <summary>
    /// Fraction of explored tiles, from 0 to 1, at which the whole room is revealed; 1 means every
    /// tile.
    /// </summary>
    public float completA = 1.0f;

    // Intérieur de la salle
    private GameObject interieur;

    // Prefab
    private GameObject maskPrefab;

    // Tailles de la salle
    private Vector3 bounds;

    // Liste des tuiles de masque
    private Dictionary<string, GameObject> tuiles;

    // Données liées à la salle
    private RoomData data;

    private void Awake() {
        interieur = transform.Find("interieur").gameObject;

        maskPrefab = (GameObject)Resources.Load("Prefabs/DepthMask", typeof(GameObject));

        // Récupère les données liées à la salle
        SaveData saveData = SaveData.getInstance();
        // Room save data is keyed by this object's name, so every room map needs a unique name.
        if (!saveData.rooms.TryGetValue(gameObject.name, out data)) {
            data = new RoomData();
            saveData.rooms.Add(gameObject.name, data);
        }

        // Unvisited rooms stay hidden on the map until Activate is called.
        if (data.visitee) {
            Activate();
        } else {
            gameObject.SetActive(false);
        }
    }

    // Active la carte
    public void Activate() {
        // A non-null tile dictionary means the tiles were already built, so repeat calls do
        // nothing.
        if (tuiles == null) {
            gameObject.SetActive(true);

            if (!data.exploree) {
                AddTiles();
            } else {
                // Active tous les renderers
                SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
                foreach(SpriteRenderer renderer in renderers) {
                    renderer.gameObject.SetActive(true);
                }
            }

            data.visitee = true;
        }
    }

    // Cré un masque qui montre où est le joueur
    // les masques se décolle grâce à la position du joueur
    private void AddTiles() {
        SpriteRenderer spriteRenderer = interieur.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null) {
            bounds = spriteRenderer.sprite.bounds.extents;
            tuiles = new Dictionary<string, GameObject>();
            if(data.cases == null) {
                data.cases = new List<string>();
            }

            GameObject tuile;
            string key;
            bool isInside;

            // Ajoute des cubes en ligne colonne
            int i = 0;
            int j = 0;
            // Tiles are 4 units apart starting 2 units in, centred on 4x4 cells; i counts the
            // columns along x and j the rows along y.
            for (int x = (int)-bounds.x + 2; x < bounds.x; x += 4) {
                j = 0;
                for (int y = (int)-bounds.y + 2; y < bounds.y; y += 4) {
                    key = i + "," + j;

                    // On a revisited room, cells already stored in data.cases are skipped so
                    // cleared fog stays cleared.
                    if (!data.visitee || !data.cases.Contains(key)) {
                        // Vérifie si le masque ne chevauche pas une zone vide
                        isInside = true;
                        foreach (Vector4 zone in noMaskZones) {
                            // Each zone is (x, y, width, height) in local units; a tile centred
                            // strictly inside one gets no mask.
                            if (x > zone.x && y > zone.y && x < zone.x + zone.z && y < zone.y + zone.w) {
                                isInside = false;
                                break;
                            }
                        }

                        if (isInside) {
                            // Création des masques
                            tuile = Instantiate(maskPrefab);
                            tuile.transform.parent = gameObject.transform;
                            tuile.transform.localPosition = new Vector3(x, y, tuile.transform.localPosition.z);
                            tuiles.Add(key, tuile);
                        }
                    }

                    j++;
                }
                i++;
            }
        }
    }

    public bool RemoveTile(Vector3 position) {
        // Keys use integer division by 4, as RemoveTiles does, to match the "i,j" tile keys.
        string key = (position.x < 0 ? (int)position.x / 4 - 1 : (int)position.x / 4) + "," + (position.y < 0 ? (int)position.y / 4 - 1 : (int)position.y / 4);
        GameObject tuile;
        bool isAllCleared = false;

        if (tuiles != null && tuiles.TryGetValue(key, out tuile)) {
            data.cases.Add(key);
            tuiles.Remove(key);
            Destroy(tuile);

            // Progress is cleared cells over all cells; e.g. 15 cleared and 5 left gives 0.75.
            float nb_step = tuiles.Count + data.cases.Count;
            if (nb_step > 0) {
                isAllCleared = completA <= (data.cases.Count / nb_step);
            }
            if(isAllCleared) {
                RemoveAllTiles();
            }
        }

        return isAllCleared;
    }

    public bool RemoveTiles(Vector3 position, Vector3 dimension) {
        string key;
        GameObject tuile;
        bool isAllCleared = false;
        float strength = 0.99f;

        // Récupère les indices
        float tmpPosition = position.x;
        // Cell indices come from integer division by 4; an edge that reaches into a cell by less
        // than strength (0.99) does not count that cell, e.g. x 3.5 lies 3.5 into cell 0 and
        // starts at index 1.
        int indexXMin = (int)tmpPosition / 4;
        if (tmpPosition % 4 > 4 - strength) {
            indexXMin += 1;
        }
        tmpPosition += dimension.x;
        int indexXMax = (int)tmpPosition / 4;
        if (tmpPosition % 4 < strength) {
            indexXMax -= 1;
        }
        tmpPosition = position.y;
        int indexYMin = (int)tmpPosition / 4;
        if (tmpPosition % 4 > 4 - strength) {
            indexYMin += 1;
        }
        tmpPosition += dimension.y;
        int indexYMax = (int)tmpPosition / 4;
        if (tmpPosition % 4 < strength) {
            indexYMax -= 1;
        }
        
        // Vérifie que les indices sont corrects
        if (indexXMin <= indexXMax && indexYMin <= indexYMax) {
            // Parcours les variable pour supprimer les tuiles
            for (int x = indexXMin; x <= indexXMax; x++) {
                for (int y = indexYMin; y <= indexYMax; y++) {
                    key = x + "," + y;
                    if (tuiles != null && tuiles.TryGetValue(key, out tuile)) {
                        data.cases.Add(key);
                        tuiles.Remove(key);
                        tuile.SetActive(false);
                        // Unparented before destruction so the tile stops showing with the map
                        // this same frame, since Destroy takes effect only at frame end.
                        tuile.transform.parent = null;
                        Destroy(tuile);

                        // Calcul le pourcentage d'exploration de la salle pour la dévoiler totalement au besoin
                        float nb_step = tuiles.Count + data.cases.Count;
                        if (nb_step > 0) {
                            Debug.Log(data.cases.Count / nb_step);
                        }
                        if (nb_step > 0) {
                            isAllCleared = completA <= (data.cases.Count / nb_step);
                        }
                        
                        if(isAllCleared) {
                            RemoveAllTiles();
                            // The break only leaves the inner loop, but the dictionary is now
                            // empty so later lookups find nothing.
                            break;
                        }
                    }
                }
            }
        }

        return isAllCleared;
    }

    // Réinitialise les cases non visitées
    private void RemoveAllTiles() {
        if (tuiles != null) {
            foreach (GameObject tuile in tuiles.Values) {
                Destroy(tuile);
            }
            tuiles.Clear();
            // The per-cell list is emptied because exploree now marks the whole room as revealed.
            data.cases.Clear();

            // Active tous les renderers
            SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
            foreach(SpriteRenderer renderer in renderers) {
                renderer.gameObject.SetActive(true);
            }

            data.exploree = true;

            // Teste si la map est exploree au complet
            int i = 0;
            foreach(KeyValuePair<string, RoomData> kvp in SaveData.getInstance().rooms) {
                if(kvp.Value.exploree) {
                    ++i;
                }
            }
            Debug.Log(i + "/21 salles révélées");

            // The demo reward fires only when exactly 21 room entries are marked explored.
            if(i == 21) {
                SaveData.setTrigger(GameEvent.demoMapRevealed, true, gameObject.scene);
                SaveData.setTrigger(GameEvent.demoPlaySecretSong, true, gameObject.scene);
            }
        }
    }

}
