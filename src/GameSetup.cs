/*
 * Holds run-wide static state: the current seed, a System.Random rebuilt from it whenever the seed
 * is set, and the replay chosen for playback.
 */
using System;
using UnityEngine;

public static class GameSetup
{
    public static int CurrentSeed
    {
        get => _currentSeed;
        set
        {
            _currentSeed = value;
            RNG = new System.Random(_currentSeed);
        }
    }

    public static void SetRandomSeed()
    {
        CurrentSeed = System.Environment.TickCount;
    }

    public static ReplayData CurrentReplay = null;

    private static int _currentSeed = 0;
    public static System.Random RNG = new System.Random();
}
