/*
 * Tiles its scaled rectangle with swamp prefabs. Each tile's sprite depends on whether its cell is
 * on the first, a middle or the last row and column. Interior tiles are sometimes swapped for a
 * detail sprite, and the placeholder sprite is hidden.
 */
using UnityEngine;

public class Swamp : MonoBehaviour
{
    public Sprite[] n;
    public Sprite[] c;
    public Sprite[] s;

    public Sprite[][] coords;

    public Sprite detail;
    public float detailChance = 0.1f;

    public GameObject swamp;

    // Start is called before the first frame update
    void Start()
    {
        // Rows are indexed by the y condition: s for the first row, c for the middle and n for the
        // last.
        coords = new Sprite[][] {s, c, n };
        for (int x = 0; x < transform.localScale.x; x++)
        {
            for (int y = 0; y < transform.localScale.y; y++)
            {
                GameObject go = Instantiate(swamp);
                go.transform.position = transform.position - transform.localScale / 2 + new Vector3(x, y, 0) + Vector3.one * 0.5f;
                SpriteRenderer goSr = go.GetComponent<SpriteRenderer>();
                // The result is 0 for the first column, 1 for the interior and 2 for the last. For
                // example, a width of 3 gives 0, 1, 2, so each array needs three sprites.
                int xCondition = x == 0 ? 0 : x + 1 < transform.localScale.x ? 1 : 2;
                int yCondition = y == 0 ? 0 : y + 1 < transform.localScale.y ? 1 : 2;
                goSr.sprite = coords[yCondition][xCondition];
                // Only interior tiles can get the detail sprite.
                if (xCondition == 1 && yCondition == 1 && Random.Range(0f, 1f) < detailChance)
                {
                    goSr.sprite = detail;
                }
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
