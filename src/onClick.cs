/*
 * Handles the answer and pause-menu buttons. Each answer plays clip 0 and applies its effects
 * before RemoveMessage, so the cooldown checks see the new stats; Exit returns to scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class onClick : MonoBehaviour
{
    public ChoicesManager manag;
    public GameObject PauseMenu;
    void Start()
    {
        manag = FindObjectOfType<ChoicesManager>();
    }

    public void OnClickChoice1()
    {
        manag.PlayAudio(0);
        manag.choice1();
        manag.RemoveMessage();
    }
    public void OnClickChoice2()
    {
        manag.PlayAudio(0);
        manag.choice2();
        manag.RemoveMessage();
    }
    public void Contin()
    {
        PauseMenu.SetActive(false);
    }
    public void Exit()
    {
        SceneManager.LoadScene(0);
    }
}
