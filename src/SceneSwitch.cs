/*
 * Loads scene 2, starts the fade animation, and plays one of three clips on a single AudioSource.
 * Each play call sets its own volume and looping and replaces the previous sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitch : MonoBehaviour
{
    public AudioClip outside;
    public AudioClip inside;
    public AudioClip knock;

    public AudioSource audioSource;
    public GameObject fade;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void swap()
    {
        // Uses build index 2.
        SceneManager.LoadScene(2);
    }

    public void FadeOut()
    {
        fade.GetComponent<Animator>().SetBool("FadeOut", true);
    }
    public void playAudioKnock()
    {
        audioSource.volume = 1f;
        audioSource.clip = knock;
        audioSource.loop = false;
        audioSource.Play();
    }
    public void playAudioOut()
    {
        // Stops the main camera's audio first so the looping outside clip plays alone;
        // ChoicesManager calls this when a kill card is shown.
        Camera.main.GetComponent<AudioSource>().Stop();
        audioSource.volume = 0.5f;
        audioSource.clip = outside;
        audioSource.loop = true;
        audioSource.Play();
    }
    public void playAudioIn()
    {
        audioSource.volume = 0.75f;
        audioSource.clip = inside;
        audioSource.loop = true;
        audioSource.Play();
    }
    public void stopAudio()
    {
        audioSource.Stop();
    }




}
