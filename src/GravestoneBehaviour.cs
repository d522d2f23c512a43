/*
 * Stops a moving ghost on contact by snapping it to the stone, losing one health per catch, and
 * does nothing once health is zero. The sprite set is picked by how many presets have spawned, and
 * the frame is picked by health.
 */
using UnityEngine;

public class GravestoneBehaviour : MonoBehaviour
{
    public int Health;

    public GravestoneSprite[] sprites;
    GravestoneSprite sprite;
    SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        // The set changes every 8 presets. For example, PresetsSpawned 17 gives floor(2.125) = 2,
        // wrapped by the number of sets.
        int i = Mathf.FloorToInt(PresetSpawner.PresetsSpawned / 8f) % sprites.Length;
        sprite = sprites[i];

        spriteRenderer = GetComponent<SpriteRenderer>();

        GetComponent<PlayerDetector>().OnPlayerEnterRange += OnInRange;
    }

    void OnInRange()
    {
        // A ghost that is not Moving passes through without being caught.
        if (Health <= 0 || GhostBehaviour.i.CurrentState != GhostBehaviour.GhostState.Moving) return;

        GhostBehaviour.i.Snap(transform.position);
        Health--;
    }

    // Update is called once per frame
    void Update()
    {
        if (GhostBehaviour.i == null) return;
        spriteRenderer.sprite = sprite.GetSprite(Health);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
    }
}
