/*
 * Wires its UI Button to load the scene named by nextSceneName, which defaults to SampleScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartGameButton : MonoBehaviour
{
    public string nextSceneName = "SampleScene";

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(StartGame);
    }

    private void StartGame()
    {
        SceneManager.LoadScene(nextSceneName);
    }
}
