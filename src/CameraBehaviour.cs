/*
 * Keeps the camera's own x and z and follows a target only in y, smoothed, plus a fixed offset. On
 * start it registers itself as the shared instance and runs an intro cutscene. The cutscene waits
 * for the enemy to exist, frames the enemy for 2.25 seconds, then switches the target to the
 * ghost. It holds the static CutscenePlaying flag for that whole time, and the ghost checks this
 * flag.
 */
using System.Collections;
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public static CameraBehaviour i;

    public float speed;
    Transform targetTransform;

    Vector3 targetPos
    {
        // Only the target's y is used, because FixPos keeps the camera's current x and z.
        get { return FixPos(targetTransform.position) + offset; }
    }

    public static bool CutscenePlaying;
    public Vector3 offset;

    // Start is called before the first frame update
    private void Start()
    {
        i = this;
        StartCoroutine(Cutscene());
    }

    // Update is called once per frame
    private void Update()
    {
        if (targetTransform == null || GhostBehaviour.i == null) return;
        // The lerp factor is deltaTime times speed, so each frame closes a share of the remaining
        // gap. At speed 5 and 60 fps that is about 8%, and any factor over 1 is clamped, which
        // gives an instant snap.
        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
    }

    IEnumerator Cutscene()
    {
        CutscenePlaying = true;
        while (EnemyBehaviour.i == null)
        {
            yield return new WaitForEndOfFrame();
        }
        targetTransform = EnemyBehaviour.i.transform;
        // The camera jumps straight to the enemy so the cutscene does not open with a pan.
        transform.position = targetPos;
        yield return new WaitForSeconds(2.25f);
        targetTransform = GhostBehaviour.i.transform;
        CutscenePlaying = false;
    }

    public Vector3 FixPos(Vector3 pos)
    {
        return new Vector3(transform.position.x, pos.y, transform.position.z);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position - offset, 0.1f);
    }
}
