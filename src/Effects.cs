/*
 * Spawns effect prefabs by name from the prefabs list of the scene's Effects instance, which is
 * set in Awake. GetEffectPrefab returns the first exact name match, or null. Spawn places a copy
 * and destroys it after autoDestruct seconds when that value is nonzero.
 */
using UnityEngine;

public class Effects : MonoBehaviour {
    public GameObject[] prefabs;
    public static Effects instance;
    void Awake()
    {
        instance = this;
    }

    public static GameObject GetEffectPrefab(string name)
    {
        foreach (GameObject prefab in instance.prefabs)
        {
            if (prefab.name == name)
            {
                return prefab;
            }
        }
        return null;
    }

    public static GameObject Spawn(string name, Vector3 position, float autoDestruct = 0)
    {
        GameObject effect = (GameObject)Instantiate(GetEffectPrefab(name));
        effect.transform.position = position;
        if (autoDestruct != 0)
            Destroy(effect, autoDestruct);
        return effect;
    }
}
