/*
 * A chest survives spawning only with probability SpawnChance. When the ghost comes into range it
 * plays a sound, adds ScoreOnPickup and removes itself.
 */
using UnityEngine;


public class ChestBehaviour : MonoBehaviour
{
    public float ScoreOnPickup;
    public float SpawnChance = 0.25f;

    void Awake()
    {
        // With 0.25, a roll of 0.6 destroys the chest, so about three in four are removed.
        if (Random.Range(0f ,1f) > SpawnChance)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        GetComponent<PlayerDetector>().OnPlayerEnterRange += delegate
        {
            SoundJukebox.PlaySound("chest", 0.9f);
            ScoreManager.AddScore(ScoreOnPickup);
            Destroy(gameObject);
        };
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
