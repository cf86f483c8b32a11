/*
 * Loads a scene by build index, and tells the panda animator that the fade-in has finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class FadeOutMenu : MonoBehaviour
{
    public GameObject panda;
    public void Fade(int index)
    {
        SceneManager.LoadScene(index);
    }
    public void FadeInFinish()
    {
        panda.GetComponent<Animator>().SetBool("waitForFade", true);
    }
}
