using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Sprite[] sprites;
    public bool TrulyRandom = true;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Without TrulyRandom the sprite cycles with the count of ends spawned, so all such
        // objects in one chunk match.
        int i = PresetSpawner.EndsSpawned % sprites.Length;
        if (TrulyRandom) i = Random.Range(0, sprites.Length);
        spriteRenderer.sprite = sprites[i];
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
