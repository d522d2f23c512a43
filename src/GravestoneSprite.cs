/*
 * Maps gravestone health to a sprite by index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New GravestoneSPrite", menuName = "Mystery/GravestoneSprite", order = 1)]
public class GravestoneSprite : ScriptableObject
{
    public Sprite[] sprites;
    public Sprite GetSprite(int health)
    {
        // Health outside the array falls back to the first sprite.
        if (health < 0 || health >= sprites.Length) return sprites[0];
        return sprites[health];
    }
}
