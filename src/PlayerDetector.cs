/*
 * Raises OnPlayerEnterRange once each time the ghost crosses into Proximity. It stays silent while
 * the ghost remains inside and re-arms after the ghost leaves. Detection pauses while the ghost is
 * absent or in cheat mode.
 */
using System;
using UnityEngine;

public class PlayerDetector : MonoBehaviour
{
    public float Proximity;
    bool lastFrameInRange;
    public Action OnPlayerEnterRange;

    // Start is called before the first frame update
    void Start()
    {
        lastFrameInRange = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (GhostBehaviour.i == null || GhostBehaviour.i.CheatMode) return;
        bool InRange = Vector3.Distance(transform.position, GhostBehaviour.i.transform.position) < Proximity;
        // Only the out-to-in edge fires. While detection is paused, lastFrameInRange keeps its old
        // value.
        if (!lastFrameInRange && InRange && OnPlayerEnterRange != null)
        {
            OnPlayerEnterRange.Invoke();
        }
        lastFrameInRange = InRange;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, Proximity);
    }
}
