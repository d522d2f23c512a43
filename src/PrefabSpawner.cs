/*
 * At Awake it replaces itself with an instance of Prefab that takes its parent, its position and
 * its rotation composed with the prefab's own. The prefab's scale is multiplied by this object's
 * scale unless the prefab's SpawnedPrefab sets IgnoreParentScale. The placeholder is then
 * destroyed.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    public GameObject Prefab;

    void Awake()
    {
        GameObject newGameObject = Instantiate(Prefab);
        SpawnedPrefab bh = newGameObject.GetComponent<SpawnedPrefab>();

        newGameObject.transform.parent = transform.parent;
        newGameObject.transform.position = transform.position;
        newGameObject.transform.rotation *= transform.rotation;

        if (bh == null || !bh.IgnoreParentScale)
        {
            // For example, a prefab scale of (1,2,1) with a spawner scale of (3,1,1) gives
            // (3,2,1).
            newGameObject.transform.localScale = new Vector3(
                newGameObject.transform.localScale.x * transform.localScale.x,
                newGameObject.transform.localScale.y * transform.localScale.y,
                newGameObject.transform.localScale.z * transform.localScale.z);
        }

        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
