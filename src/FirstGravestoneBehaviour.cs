using UnityEngine;

/// <summary>
/// Swaps to a jump sprite once the ghost first moves past close by, then stops checking.
/// </summary>
public class FirstGravestoneBehaviour : MonoBehaviour
{
    public Sprite jumpSprite;
    private SpriteRenderer spriteRenderer;
    public float Proximity;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GhostBehaviour.i == null) return;
        if (GhostBehaviour.i.CurrentState != GhostBehaviour.GhostState.Moving
            || Vector3.Distance(GhostBehaviour.i.transform.position, transform.position) >= Proximity) return;
        
        spriteRenderer.sprite = jumpSprite;
        enabled = false;
    }
}
