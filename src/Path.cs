/*
 * Fills its scaled rectangle with unit path tiles, skipping each cell with chance NoSpawnChance.
 * It parents the tiles to itself and hides its own placeholder sprite.
 */
using UnityEngine;

public class Path : MonoBehaviour
{
    public GameObject path;
    public float NoSpawnChance = 0.4f;

    // Start is called before the first frame update
    void Start()
    {
        // There is one cell per scale unit, and a fractional scale rounds up, so a scale of 3.5
        // gives 4 columns.
        for (int x = 0; x < transform.localScale.x; x++)
        {
            for (int y = 0; y < transform.localScale.y; y++)
            {
                if (Random.Range(0f, 1f) < NoSpawnChance) continue;
                GameObject go = Instantiate(path);
                // The half-unit shift is applied only along x.
                go.transform.position = transform.position - transform.localScale / 2 + new Vector3(x, y, 0) + Vector3.right * 0.5f;
                go.transform.parent = transform;
            }
        }

        GetComponent<SpriteRenderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
