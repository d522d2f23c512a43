using UnityEngine;

/// <summary>
/// Any entry of the ghost into range kills it.
/// </summary>
[RequireComponent(typeof(PlayerDetector))]
public class KillPlayer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<PlayerDetector>().OnPlayerEnterRange += delegate
        {
            GhostBehaviour.i.Die();
        };
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
