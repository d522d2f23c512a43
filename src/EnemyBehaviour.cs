/*
 * Moves straight toward the ghost each frame at Speed. It switches to TurboSpeed when farther than
 * TurboStart and back once closer than TurboEnd. It registers itself as the shared instance and
 * stands still while the ghost is absent or in cheat mode.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour
{
    public static EnemyBehaviour i;

    public float TurboSpeed;
    public float TurboStart;
    public float TurboEnd;
    bool turboMode;
    public float Speed;

    SpriteRenderer spriteRenderer;
    Wanimator wanimator;

    public Wanimation idle;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        wanimator = GetComponent<Wanimator>();
        wanimator.Animation = idle;
        i = this;
    }

    void Update()
    {
        if (GhostBehaviour.i == null || GhostBehaviour.i.CheatMode) return;
        float dist = Vector3.Distance(GhostBehaviour.i.transform.position, transform.position);
        // With TurboStart 10 and TurboEnd 4, turbo turns on at 11, stays on at 7 and turns off at
        // 3.
        if (!turboMode && dist > TurboStart)
        {
            turboMode = true;
        }
        else if (turboMode && dist < TurboEnd)
        {
            turboMode = false;
        }

        float sp = Speed;
        if (turboMode) sp = TurboSpeed;

        spriteRenderer.flipX = GhostBehaviour.i.transform.position.x < transform.position.x;
        // The direction is normalized, so the step does not depend on distance. It is zero if the
        // positions coincide.
        transform.position += (GhostBehaviour.i.transform.position - transform.position).normalized * sp * Time.deltaTime;
    }
}
