/*
 * Shows the global highscore list from a WanScoreConfig. It requests one reload on start and
 * rebuilds the whole text every frame from the last loaded entries, numbering ranks from 1.
 */
using TMPro;
using UnityEngine;
using WanScore;

public class ScoreboardText : MonoBehaviour
{
    TextMeshProUGUI text;

    public WanScoreConfig config;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        StartCoroutine(config.ReloadScoresCoroutine());
    }

    // Update is called once per frame
    void Update()
    {
        if (config.LoadInProgress)
        {
            text.text = "Loading highscore...";
        }
        else
        {
            text.text = "Global Highscore\n";
            var i = 1;
            foreach (var entry in config.LastLoadedEntries)
            {
                text.text += "\n";
                // Rich-text colour tags give the current player's own entry a different colour
                // from the rest.
                text.text += entry.IsThisPlayer ? "<#fff300>" : "<#ffffff>";
                text.text += "#" + i + " " + entry.ScreenName + " - " + entry.Score;
                i++;
            }
            // An empty list, such as the one set in OnEnable, shows this note.
            if (config.LastLoadedEntries.Length < 1)
            {
                text.text += "\n\nNo entries yet";
            }
        }
    }
}
