/*
 * Endless level generator. It builds a 100-entry preset sequence from the seeded GameSetup.RNG.
 * Whenever its own position is within minDistance above the ghost, it instantiates the next preset
 * there and moves to that preset's "End" child. Every few presets an end object is placed instead,
 * and the gap grows by one up to presetsPerEnd. Its static counters are read by gravestones and
 * RandomSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class PresetSpawner : MonoBehaviour
{
    public static PresetSpawner i;

    GameObject[] presets;
    public GameObject endGameobject;
    public int presetsPerEnd;
    public int presetsPerEndFirst;

    public float minDistance;

    int presetsUntilEnd;
    static List<GameObject> thingsToSpawn;
    int nextIndex = 0;

    public static int PresetsSpawned { get; private set; }
    public static int EndsSpawned { get; private set; }

    void Awake()
    {
        i = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        presets = Resources.LoadAll<GameObject>("Presets");
        thingsToSpawn = new List<GameObject>();
        // Using the seeded RNG means the same seed produces the same sequence, which replays need.
        for (int j = 0; j < 100; j++)
        {
            thingsToSpawn.Add(presets[GameSetup.RNG.Next(0, presets.Length)]);
        }
        presetsUntilEnd = presetsPerEndFirst;

        PresetsSpawned = 0;
        EndsSpawned = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (GhostBehaviour.i == null) return;
        // A loop rather than an if, so several presets can spawn in one frame to catch up.
        while (transform.position.y < GhostBehaviour.i.transform.position.y + minDistance)
        {
            if (presetsUntilEnd < 1)
            {
                // With a first gap of 3 and presetsPerEnd 5, the pattern is 3 presets then an end,
                // 4 then an end, then 5 each time.
                if (presetsPerEndFirst < presetsPerEnd)
                {
                    presetsPerEndFirst++;
                }
                presetsUntilEnd = presetsPerEndFirst;
                SpawnPreset(endGameobject);
                EndsSpawned++;
                // Continue re-checks the distance before spawning anything more.
                continue;
            }
            presetsUntilEnd--;
            SpawnPreset();
        }
    }

    void SpawnPreset()
    {
        SpawnPreset(thingsToSpawn[nextIndex]);
        // Wraps after 100 entries.
        nextIndex = (nextIndex + 1) % thingsToSpawn.Count;
    }
    void SpawnPreset(GameObject gameObject)
    {
        GameObject spawned = Instantiate(gameObject);
        spawned.transform.position = transform.position;
        // Every spawned object needs an "End" child, which becomes the next spawn point.
        transform.position = spawned.transform.Find("End").transform.position;
        PresetsSpawned++;
    }
}
