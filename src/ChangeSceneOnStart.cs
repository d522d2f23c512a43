using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneOnStart : MonoBehaviour
{
    public string SceneName;

    // Start is called before the first frame update
    void Start()
    {
        // Loads immediately on the first frame, so this object acts as a redirect scene.
        SceneManager.LoadScene(SceneName);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
