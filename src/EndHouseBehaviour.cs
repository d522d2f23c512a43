/*
 * When a living ghost reaches this house, the enemy and the ghost are frozen and the ghost fades
 * out while drifting toward the house. The ghost is then moved to the "Teleport" sibling, and the
 * camera and the ghost's snap point are set there. The ghost fades back in while drifting up to
 * that point, and then both are re-enabled. The replay log gets the position before the jump and
 * the teleport target after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PlayerDetector))]
public class EndHouseBehaviour : MonoBehaviour
{
    Transform teleportPosition;
    public float FadeTime;

    // Start is called before the first frame update
    void Start()
    {
        // The parent must have a child named "Teleport".
        teleportPosition = transform.parent.Find("Teleport");
        GetComponent<PlayerDetector>().OnPlayerEnterRange += OnPlayerEnter;
    }

    void OnPlayerEnter()
    {
        if (GhostBehaviour.i.Dead) return;

        SoundJukebox.PlaySound("house", 0.9f);
        StartCoroutine(OnPlayerEnterCoroutine());
    }

    IEnumerator OnPlayerEnterCoroutine()
    {
        EnemyBehaviour.i.enabled = false;
        GhostBehaviour.i.enabled = false;

        SpriteRenderer ghostSprite = GhostBehaviour.i.GetComponent<SpriteRenderer>();

        float fadeOutStart = Time.time;
        while (Time.time < fadeOutStart + FadeTime)
        {
            ghostSprite.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), (Time.time - fadeOutStart) / FadeTime);
            // Lerping by deltaTime eases the ghost toward the house without ever quite reaching
            // it.
            GhostBehaviour.i.transform.position = Vector3.Lerp(GhostBehaviour.i.transform.position, transform.position, Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        // This records where the ghost was before the jump, and Snap below records the target, so
        // the replay holds both ends.
        GhostBehaviour.i.LogReplayPos();
        // The ghost starts one unit below the point so the fade-in lerp rises into it. Snap sets
        // it Stopped with that point as its ease target, so it holds there once it is re-enabled.
        GhostBehaviour.i.transform.position = teleportPosition.position + Vector3.down * 1;
        GhostBehaviour.i.Snap(teleportPosition.position);
        // The camera keeps its own x and z and takes the teleport point's y, with no offset added.
        CameraBehaviour.i.transform.position = CameraBehaviour.i.FixPos(teleportPosition.position);

        float fadeInStart = Time.time;
        while (Time.time < fadeInStart + FadeTime)
        {
            ghostSprite.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, (Time.time - fadeInStart) / FadeTime);
            GhostBehaviour.i.transform.position = Vector3.Lerp(GhostBehaviour.i.transform.position, teleportPosition.position, Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        EnemyBehaviour.i.enabled = true;
        GhostBehaviour.i.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
