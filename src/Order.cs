using UnityEngine;

/// <summary>
/// Keeps sprite draw order tied to height every frame.
/// </summary>
public class Order : MonoBehaviour
{
    public static float Scale = 100f;
    SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Lower sprites draw in front; y of 1.5 gives sortingOrder -150, so objects closer than
        // 0.01 in y can share an order.
        spriteRenderer.sortingOrder = (int)(transform.position.y * -Scale);
    }
}
