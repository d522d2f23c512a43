/*
 * Steps its child SpriteRenderer through the current Wanimation's frames at that animation's FPS.
 * Callers set Animation every frame, and setting the same one again does not disturb the timing.
 */
using UnityEngine;

public class Wanimator : MonoBehaviour
{
    Wanimation animation;
    SpriteRenderer spriteRenderer;
    int index;
    float nextTime;

    public Wanimation Animation
    {
        get
        {
            return animation;
        }
        set
        {
            // A new animation resets the timer so it shows on the next Update. The index is kept,
            // so playback continues from it, wrapping if it is out of range.
            if (animation != value)
            {
                nextTime = 0;
            }
            animation = value;
        }
    }

    // Start is called before the first frame update
    public void Start()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    public void Update()
    {
        if (Animation != null && Time.time >= nextTime)
        {
            if (index >= Animation.sprites.Length)
            {
                index = 0;
            }
            spriteRenderer.sprite = Animation.sprites[index];
            // For example, an FPS of 8 shows the next frame 0.125 s later.
            nextTime = Time.time + (1f / Animation.FPS);
            index++;
        }
    }
}
