/*
 * Loads the scene at build index 1 when LoadGame is called.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
public class LoadMainGame : MonoBehaviour
{
    void LoadGame()
    {
        SceneManager.LoadScene(1);
    }
}
