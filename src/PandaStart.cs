/*
 * Links calls to the ChoicesManager found at start. Strt raises its start flag so the first card
 * appears, and deSelect clears the Move and Return flags before drawing the next card.
 */
using UnityEngine;

public class PandaStart : MonoBehaviour
{
    public ChoicesManager manag;
    // Start is called before the first frame update
    void Start()
    {
        manag = FindObjectOfType<ChoicesManager>();
    }
    public void Strt()
    {
        Debug.Log("g");
        manag.start = true;
    }

    public void deSelect()
    {
        GetComponent<Animator>().SetBool("Move",false);
        GetComponent<Animator>().SetBool("Return", false);
        manag.initAnimation();
    }
}
