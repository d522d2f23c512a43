using UnityEngine;

/// <summary>
/// Read by PrefabSpawner to decide whether the spawner's scale is applied.
/// </summary>
public class SpawnedPrefab : MonoBehaviour
{
    public bool IgnoreParentScale;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
