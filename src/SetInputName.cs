/*
 * Fills the attached InputField once at start with the screen name stored by the WanScoreConfig.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WanScore;

public class SetInputName : MonoBehaviour
{
    private InputField input;
    public WanScoreConfig config;
    void Start()
    {
        input = GetComponent<InputField>();
        input.text = config.ScreenName;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
