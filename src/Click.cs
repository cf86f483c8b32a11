/*
 * Loads the scene at build index 1 as soon as this starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Click : MonoBehaviour
{
    public void Start()
    {
        SceneManager.LoadScene(1);
    }
}
