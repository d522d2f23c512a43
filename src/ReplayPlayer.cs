/*
 * Moves an object along the replay in GameSetup.CurrentReplay, labelled with rank, name and
 * rounded score, and removes it once the last point is passed. Each frame it moves toward the
 * current target, then advances past every point whose reach time has gone by.
 */
using TMPro;
using UnityEngine;

public class ReplayPlayer : MonoBehaviour
{
    public static ReplayPlayer i;

    public float LerpRange = 1.5f;

    public float LerpSpeed = 5.0f;

    [Header("Animation")]
    public Wanimation idle;
    public Wanimation move;

    private ReplayData replayData;

    private SpriteRenderer spriteRenderer;

    private Wanimator animator;

    private TextMeshPro text;

    private void Start()
    {
        if (GameSetup.CurrentReplay == null || !GameSetup.CurrentReplay.Valid)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        text = GetComponentInChildren<TextMeshPro>();
        animator = GetComponent<Wanimator>();
        replayData = GameSetup.CurrentReplay;
        replayData.Restart();
        text.text = "#" + (NewGameSetup.nextReplayIndex + 1) + " " + replayData.Name + " (" + Mathf.Round(replayData.Score) + ")";
    }

    private void Update()
    {

        if (float.IsInfinity(replayData.CurrentTarget.x))
        {
            // We've reached our destination
            GameObject.Destroy(gameObject);
            return;
        }

        var dist = Vector3.Distance(replayData.CurrentTarget, transform.position);

        // Within LerpRange it eases in, covering LerpSpeed * deltaTime of the gap per frame.
        // Farther out, speed is distance over time left: 6 units with 2 s left at a 0.02 s frame
        // moves 0.06.
        if (dist < LerpRange)
        {
            transform.position = Vector3.Lerp(transform.position, replayData.CurrentTarget, LerpSpeed * Time.deltaTime);
        }
        else
        {
            // Once the reach time is less than a frame away or already past, it arrives this frame.
            transform.position = Vector3.MoveTowards(transform.position, replayData.CurrentTarget, dist / Mathf.Max(replayData.TargetReachTime - Time.time, Time.deltaTime) * Time.deltaTime);
        }

        animator.Animation = dist > 0.1f ? move : idle;
        var i = 0;
        // Several points can fall due in one frame. After the first, the object snaps to each
        // further due target before skipping it, so it ends on the latest passed point.
        while (!float.IsInfinity(replayData.CurrentTarget.x) && replayData.TargetReachTime < Time.time)
        {
            if (i > 0)
            {
                transform.position = replayData.CurrentTarget;
            }
            replayData.Progress();
            i++;
        }
    }
}
