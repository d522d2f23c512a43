/*
 * Frame sprites and playback rate, in frames per second.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Wanimation", menuName = "Animation/Wanimation", order = 1)]
public class Wanimation : ScriptableObject
{
    public Sprite[] sprites;
    public float FPS;
}
