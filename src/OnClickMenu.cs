/*
 * Menu buttons: Play marks the next game as a first start, which ChoicesManager.Start reads and
 * clears, then triggers the fade; Quit exits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class OnClickMenu : MonoBehaviour
{
    public GameObject fade;
    public achievments gallery;
    public void Play()
    {
        gallery.change(true);
        fade.GetComponent<Animator>().SetBool("Fade", true);
    }
    public void Quit()
    {
        Application.Quit();
    }
}
