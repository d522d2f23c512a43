using TMPro;
using UnityEngine;

public class ScoreDisplay : MonoBehaviour
{
    public bool BestScore;
    private TextMeshProUGUI textMeshPro;
    // Start is called before the first frame update
    void Start()
    {
        textMeshPro = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame; the value is rounded only for display.
        if (BestScore)
            textMeshPro.text = "Best: " + Mathf.Round(ScoreManager.BestScore);
        else
            textMeshPro.text = "Score: " + Mathf.Round(ScoreManager.Score);
    }
}
