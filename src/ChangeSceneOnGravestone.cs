/*
 * When the ghost enters this object's PlayerDetector range, it disables the ghost, plays a sound
 * and fades the ghost sprite to transparent over 1.5 seconds. It then loads the scene named by
 * SceneName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneOnGravestone : MonoBehaviour
{
    public string SceneName;

    void Start()
    {
        GetComponent<PlayerDetector>().OnPlayerEnterRange += delegate
        {
            StartCoroutine(ChangeCoroutine());
        };
    }

    IEnumerator ChangeCoroutine()
    {
        // Disabling the ghost stops its input, and Die returns early while it is disabled.
        GhostBehaviour.i.enabled = false;

        SpriteRenderer ghostSprite = GhostBehaviour.i.GetComponent<SpriteRenderer>();

        float fadeOutStart = Time.time;
        float fadeTime = 1.5f;

        SoundJukebox.PlaySound("house", 0.9f);

        while (Time.time < fadeOutStart + fadeTime)
        {
            // The fraction is elapsed time over 1.5 seconds, so after 0.75 s the alpha is half.
            ghostSprite.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), (Time.time - fadeOutStart) / fadeTime);
            yield return new WaitForEndOfFrame();
        }

        SceneManager.LoadScene(SceneName);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
