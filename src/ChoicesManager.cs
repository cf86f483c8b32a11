/*
 * Runs a card game loop. A library of Choice cards holds question text, two answers and each
 * answer's effect on four stats, and a draw pile of card numbers decides what comes next.
 * initAnimation draws a card and either starts a character animation or calls NewMessage, which
 * fills the sliding panel. An answer applies its effects through choice1 or choice2, then
 * RemoveMessage slides the panel away. Once Update has moved the panel out, it calls initAnimation
 * again unless a character is carrying the card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One card: text, two answers each with four stat deltas, a special code and cards to shuffle in,
/// plus the character slot, the kill flag and the cooldown used for recurring cards.
/// </summary>
[System.Serializable]
public class Choice
{
    public string name;

    public string text;

    public string answ1;

    public string answ2;

    public int militaryChange1;

    public int publicOpinionChange1;

    public int economicChange1;

    public int internationalOpChange1;

    public int militaryChange2;

    public int publicOpinionChange2;

    public int economicChange2;

    public int internationalOpChange2;

    /// <summary>
    /// Card numbers shuffled into Shuffle when the first answer is picked; a number may appear more
    /// than once, and each copy is inserted separately.
    /// </summary>
    public List<int> additions1 = new List<int>();


    public List<int> additions2 = new List<int>();



    /// <summary>
    /// Codes read by choice1: 1 adds 5 to the first-answer military change of cards 3 and 4, 2 arms
    /// a bargain, 3 and 4 switch to president or dictator, and 5 puts card 19 on top of the draw
    /// pile; any other value does nothing.
    /// </summary>
    public int special1;

    /// <summary>
    /// Same codes for the second answer, but choice2 acts only on 1, 2 and 5.
    /// </summary>
    public int special2;
    /// <summary>
    /// 1-based index into animatables of the character that brings this card in; 0 means the panel
    /// is shown directly.
    /// </summary>
    public int person;

    /// <summary>
    /// Once a kill card is selected, initAnimation returns early, and NewMessage and RemoveMessage
    /// start the outside audio and the mob animations.
    /// </summary>
    public bool kill;

    /// <summary>
    /// Cooldown in turns for the recurring cards checked in RemoveMessage. LastTurn starts at -10,
    /// so TurnsCD 5 qualifies at turn 0 because 0 - 5 = -5 &gt;= -10.
    /// </summary>
    public int TurnsCD;
    public int LastTurn = -10;

    /// <summary>
    /// Copies the text, the answers and the eight stat deltas, and leaves name, specials, person,
    /// kill and cooldown untouched. The addition lists are overwritten element by element for this
    /// card's own counts, so they are never resized, and cpyFrom needs at least as many entries in
    /// each.
    /// </summary>
    public void copy(Choice cpyFrom)
    {
        this.text = cpyFrom.text;
        this.answ1 = cpyFrom.answ1;
        this.answ2 = cpyFrom.answ2;

        this.militaryChange1 = cpyFrom.militaryChange1;
        this.publicOpinionChange1 = cpyFrom.publicOpinionChange1;
        this.economicChange1 = cpyFrom.economicChange1;
        this.internationalOpChange1 = cpyFrom.internationalOpChange1;

        this.militaryChange2 = cpyFrom.militaryChange2;
        this.publicOpinionChange2 = cpyFrom.publicOpinionChange2;
        this.economicChange2 = cpyFrom.economicChange2;
        this.internationalOpChange2 = cpyFrom.internationalOpChange2;

        for (int i =0; i < additions1.Count; i++)
        {
            additions1[i] = cpyFrom.additions1[i];
        }
        for (int j = 0; j < additions2.Count; j++)
        {
            additions2[j] = cpyFrom.additions2[j];
        }
    }
}


public class ChoicesManager : MonoBehaviour
{

    /// <summary>
    /// Indexed by card number; every number in currDeck, Shuffle and the additions lists must be
    /// below the array length.
    /// </summary>
    public Choice[] Library = new Choice[100];

    /// <summary>
    /// currDeck is the draw pile read from the front; Shuffle collects cards that only join
    /// currDeck at the next ReShuffle.
    /// </summary>
    public List<int> currDeck = new List<int>();
    public List<int> Shuffle = new List<int>();
    /// <summary>
    /// Child 0 holds the question text and children 1 and 2 are the answer buttons; NewMessage and
    /// RemoveMessage rely on this child order.
    /// </summary>
    public GameObject Message;

    public int militaryPower;

    public int publicOpinion;

    public int economicPower;

    public int internationalOpinion;


    /// <summary>
    /// Card currently being answered. initAnimation sets it from currDeck[0], and choice1, choice2
    /// and RemoveMessage read it.
    /// </summary>
    public int selected;

    /// <summary>
    /// Slide flags polled by Update; appear wins because the disappear branch is an else-if.
    /// </summary>
    public bool MessageAppear;
    public bool MessageDisappear;
    public bool popAppear;
    public bool popDisappear;

    /// <summary>
    /// Panel slide speed in units per second, scaled by Time.deltaTime.
    /// </summary>
    public float speed;

    /// <summary>
    /// Raised by PandaStart.Strt and consumed once in Update to show the first card.
    /// </summary>
    public bool start;

    /// <summary>
    /// True while a character animation carries the current card. Update then skips initAnimation,
    /// and the next draw comes through PandaStart.deSelect.
    /// </summary>
    private bool characterShown;
    /// <summary>
    /// Special code 2 sets bargain, and refresh spends it on the next stat limit hit; president and
    /// dictator change which military and public opinion limits refresh checks.
    /// </summary>
    private bool bargain;
    private bool dictator;
    private bool president;

    public GameObject Pause;

    public Sprite prezChair;
    public Sprite dictChair;


    public GameObject achievPop;
    public GameObject[] animatables = new GameObject[5];
    public GameObject Mil, Ppl, Eco, Inter;
    public GameObject MilFil, PplFil, EcoFil, InterFil;
    public Color yellow1, yellow2, yellow3, yellow4;
    public GameObject panda;
    public GameObject mob;
    public GameObject chair;

    public  bool FirstBoot;
    /// <summary>
    /// Counts how often each stat reached 100, in the order military, public, economic,
    /// international; it needs four entries before addTrophies runs.
    /// </summary>
    public List <int> suta = new List <int> ();

    /// <summary>
    /// Counts deck refills, not answers; ReShuffle raises it and the cooldowns compare against it.
    /// </summary>
    public int turn;

    /// <summary>
    /// Must be at least as long as gallery.achievements, because Start indexes it with that list's
    /// count.
    /// </summary>
    public GameObject[] achievementLib;
    public achievments gallery;
    public List<Sprite> icons;

    Animator animPop;
    Image imgPop;

    public List<AudioClip> audioClips;
    AudioSource audioSource;
    /// <summary>
    /// Refills from Shuffle when the pile is empty; if Shuffle is empty too, currDeck[0] fails. A
    /// card with a person starts that character's Move animation and leaves the pile untouched,
    /// while any other card is shown at once through NewMessage.
    /// </summary>
    public void initAnimation()
    {
        // After a kill card has been selected, dealing stops here.
        if (Library[selected].kill == true)
        {
            return;
        }
        characterShown = false;
        if (currDeck.Count == 0) {
        ReShuffle();
        }
        selected = currDeck[0];
        if (Library[selected].person!=0)
        {
            animatables[Library[selected].person - 1].GetComponent<Animator>().SetBool("Move", true);
            characterShown = true;
        }
        else
        {
            NewMessage();
        }

    }

    /// <summary>
    /// Reads currDeck[0] rather than selected; the two match when initAnimation calls this, because
    /// it sets selected first.
    /// </summary>
    public void NewMessage()
    {
        Message.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = Library[currDeck[0]].text;
        Message.transform.GetChild(1).GetComponent<Button>().interactable = true;
        Message.transform.GetChild(2).GetComponent<Button>().interactable = true;
        Message.transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = Library[currDeck[0]].answ1;
        Message.transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text = Library[currDeck[0]].answ2;
        MessageAppear = true;
        if (Library[selected].kill == true)
        {
            mob.GetComponent<SceneSwitch>().playAudioOut();
        }
        // Removing the front card only after the panel is filled keeps the shown card and the
        // removed card the same.
        currDeck.RemoveAt(0);
    }

    public void RemoveMessage()
    {
        // Recurring cards return to Shuffle once their cooldown has passed: TurnsCD 3 with
        // LastTurn 2 allows a return from turn 5. Card 24 also needs economy at 70, and card 30
        // needs economy and military at 45. This runs after choice1 or choice2, so it sees the
        // updated stats.
        if (economicPower >= 70 && (turn - Library[24].TurnsCD) >= Library[24].LastTurn)
        {
            ShuffleIn(24);
            Library[24].LastTurn = turn;
        }
        if ((turn - Library[28].TurnsCD) >= Library[28].LastTurn)
        {
            ShuffleIn(28);
            Library[28].LastTurn = turn;
        }
        if (economicPower >= 45 && militaryPower >= 45 && (turn - Library[30].TurnsCD) >= Library[30].LastTurn)
        {
            ShuffleIn(30);
            Library[30].LastTurn = turn;
        }
        // Sends back the same character that initAnimation moved in.
        if(Library[selected].person!=0)
        {
            animatables[Library[selected].person - 1].GetComponent<Animator>().SetBool("Return", true);
        }
        MessageDisappear = true;
        // The buttons stay disabled until NewMessage re-enables them, so no answer can be clicked
        // while the panel slides.
        Message.transform.GetChild(1).GetComponent<Button>().interactable = false;
        Message.transform.GetChild(2).GetComponent<Button>().interactable = false;
        if (Library[selected].kill == true)
        {
            panda.GetComponent<Animator>().SetBool("Scared", true);
            mob.GetComponent<Animator>().SetBool("go", true);
        }
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so Count+1 allows every slot including the
    /// end; with 3 cards the position is 0 to 3.
    /// </summary>
    void ShuffleIn(int nr)
    {
        Shuffle.Insert(Random.Range(0, Shuffle.Count+1), nr);
    }

    // Start is called before the first frame update
    void Start()
    {
        // The flag goes to the panda animator and is then cleared, so the value set by
        // OnClickMenu.Play affects only the next scene load.
        FirstBoot = gallery.firstStart;
        panda.GetComponent<Animator>().SetBool("FirstBoot", FirstBoot);
        panda.GetComponent<Animator>().SetBool("go", true);
        gallery.change(false);
        for (int i = 0; i < gallery.achievements.Count; i++)
        {
            achievementLib[i].SetActive(gallery.achievements[i]);
        }
        // PlayAudio and addTrophies use these caches, so they must be filled before any answer is
        // applied.
        audioSource = GetComponent<AudioSource>();
        animPop = achievPop.GetComponent<Animator>();
        imgPop = achievPop.transform.GetChild(0).GetComponent<Image>();
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause.SetActive(!Pause.activeSelf);
        }
        if (MessageAppear == true)
        {
            // The panel moves down until localPosition.y reaches 310 and stops on the first frame
            // past it, so it can end slightly below. At speed 400 and 0.02 s per frame, each step
            // is 8 units.
            if (Message.transform.localPosition.y > 310)
            {
                Message.transform.Translate(new Vector3(0, -1, 0) * Time.deltaTime * speed);
            }
            else
            {
                MessageAppear = false;
            }
        }
        else if (MessageDisappear == true)
        {
            // The next card is drawn only after the panel passes 470, unless a character animation
            // is handling it.
            if (Message.transform.localPosition.y < 470)
            {
                Message.transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * speed);
            }
            else
            {
                MessageDisappear = false;
                if (characterShown == false)
                {
                    initAnimation();
                }
            }
        }
        // This check runs after the slide code, so the first panel starts moving on the next
        // frame.
        if(start == true)
        {
            start = false;
            NewMessage();
        }
    }

    /// <summary>
    /// A stat reaching 100 is reset to 30 and counted in suta, and the count sets the fill colour.
    /// The second and third time unlock two achievements for that stat, and the popup shows only
    /// for achievements not yet saved. Because the stats are checked in a fixed order, the +10
    /// bonuses from economy and international can leave military or public opinion at 100 or more
    /// until the next call.
    /// </summary>
    void addTrophies()
    {
        if (militaryPower >= 100)
        {
            militaryPower = 30;
            suta[0] += 1;
            if (suta[0] == 1)
            {
                MilFil.GetComponent<Image>().color = yellow1;
            }
            else if (suta[0] == 2)
            {
                // Achievement index is 2 × stat slot + (count − 2): military uses 0 and 1, public
                // 2 and 3, economy 4 and 5, international 6 and 7.
                if (!gallery.achievements[0])
                {
                    imgPop.sprite = icons[0];
                    animPop.SetBool("Show", true);
                }
                gallery.changeAch(0, true);
                MilFil.GetComponent<Image>().color = yellow2;
            }
            else if (suta[0] == 3)
            {
                if (!gallery.achievements[1])
                {
                    imgPop.sprite = icons[1];
                    animPop.SetBool("Show", true);
                }
                gallery.changeAch(1, true);
                MilFil.GetComponent<Image>().color = yellow3;
            }
            else if (suta[0] >= 4)
            {
                MilFil.GetComponent<Image>().color = yellow4;
            }
        }
        if (publicOpinion >= 100)
        {
            publicOpinion = 30;
            suta[1] += 1;
            if (suta[1] == 1)
            {
                PplFil.GetComponent<Image>().color = yellow1;
            }
            else if (suta[1] == 2)
            {
                if (!gallery.achievements[2])
                {
                    imgPop.sprite = icons[2];
                    animPop.SetBool("Show", true);
                }
                PplFil.GetComponent<Image>().color = yellow2;
                gallery.changeAch(2, true);
            }
            else if (suta[1] == 3)
            {
                if (!gallery.achievements[3])
                {
                    imgPop.sprite = icons[3];
                    animPop.SetBool("Show", true);
                }
                PplFil.GetComponent<Image>().color = yellow3;
                gallery.changeAch(3, true);
            }
            else if (suta[1] >= 4)
            {
                PplFil.GetComponent<Image>().color = yellow4;
            }
        }
        if (economicPower >= 100)
        {
            economicPower = 30;
            suta[2] += 1;
            militaryPower+=10;
            publicOpinion+=10;
            internationalOpinion+=10;
            if (suta[2] == 1)
            {
                EcoFil.GetComponent<Image>().color = yellow1;
            }
            else if (suta[2] == 2)
            {
                if (!gallery.achievements[4])
                {
                    imgPop.sprite = icons[4];
                    animPop.SetBool("Show", true);
                }
                gallery.changeAch(4, true);
                EcoFil.GetComponent<Image>().color = yellow2;
            }
            else if (suta[2] == 3)
            {
                if (!gallery.achievements[5])
                {
                    imgPop.sprite = icons[5];
                    animPop.SetBool("Show", true);
                }
                gallery.changeAch(5, true);
                EcoFil.GetComponent<Image>().color = yellow3;
            }
            else if (suta[2] >= 4)
            {
                EcoFil.GetComponent<Image>().color = yellow4;
            }
        }
        if (internationalOpinion >= 100)
        {
            internationalOpinion = 30;
            suta[3] += 1;
            militaryPower += 10;
            publicOpinion += 10;
            economicPower += 10;
            if (suta[3] == 1)
            {
                InterFil.GetComponent<Image>().color = yellow1;
            }
            else if (suta[3] == 2)
            {
                if (!gallery.achievements[6])
                {
                    imgPop.sprite = icons[6];
                    animPop.SetBool("Show", true);
                }
                gallery.changeAch(6, true);
                InterFil.GetComponent<Image>().color = yellow2;
            }
            else if (suta[3] == 3)
            {
                if (!gallery.achievements[7])
                {
                    imgPop.sprite = icons[7];
                    animPop.SetBool("Show", true);
                }
                gallery.changeAch(7, true);
                InterFil.GetComponent<Image>().color = yellow3;
            }
            else if (suta[3] >= 4)
            {
                InterFil.GetComponent<Image>().color = yellow4;
            }
        }
        // Unlocks index 8 when all four counts reach three or more. The check repeats on later
        // calls, but the popup shows once because the flag is already saved.
        if (suta[0] >= 3 && suta[1] >= 3 && suta[2] >= 3 && suta[3] >= 3)
        {
            
            if (!gallery.achievements[8])
            {
                imgPop.sprite = icons[8];
                animPop.SetBool("Show", true);
            }
            gallery.changeAch(8, true);
        }
    }
    /// <summary>
    /// Acts only on the first limit hit in the chain. With a bargain armed, the stat goes back to
    /// 10, international opinion is halved by integer division (35 becomes 17) and card 17 goes on
    /// top of the pile. Without one, the matching card from 95 to 99 goes on top instead, so it is
    /// drawn next.
    /// </summary>
    void refresh()
    {
        if (this.militaryPower <= 0 && dictator==false)
        {
            if (this.bargain == true)
            {
                this.internationalOpinion = this.internationalOpinion / 2;
                this.militaryPower = 10;
                this.bargain = false;
                currDeck.Insert(0, 17);
            }
            else {currDeck.Insert(0, 95);}
        }
        else if (this.militaryPower >= 100 && president == true)
        {
            // If a president reaches 100 military without a bargain, card 99 is queued, and
            // addTrophies below still resets military to 30 and counts the trophy.
            if (this.bargain == true)
            {
                this.internationalOpinion = this.internationalOpinion / 2;
                this.militaryPower = 10;
                this.bargain = false;
                currDeck.Insert(0, 17);
            }
            else { currDeck.Insert(0, 99); }
        }
        else if (this.publicOpinion <= 0 && president==false || this.publicOpinion>=100 && dictator==true)
        {
            // Entered when public opinion is at 0 or below while not president, or at 100 or above
            // while dictator, because && binds tighter than ||.
            if (this.bargain == true)
            {
                this.internationalOpinion = this.internationalOpinion / 2;
                this.publicOpinion = 10;
                this.bargain = false;
                currDeck.Insert(0, 17);
            }
            else { currDeck.Insert(0, 96); }
        }
        else if (this.economicPower <= 0)
        {
            if (this.bargain == true)
            {
                this.internationalOpinion = this.internationalOpinion / 2;
                this.economicPower = 10;
                this.bargain = false;
                currDeck.Insert(0, 17);
            }
            else { currDeck.Insert(0, 97); }
        }
        else if (this.internationalOpinion <= 0)
        {
            // International opinion has no bargain path.
            currDeck.Insert(0, 98);
        }
        // Trophies run before the sliders are set, so a stat that reached 100 shows its reset
        // value of 30.
        addTrophies();
        Mil.GetComponent<Slider>().value = militaryPower;
        Ppl.GetComponent<Slider>().value = publicOpinion;
        Eco.GetComponent<Slider>().value = economicPower;
        Inter.GetComponent<Slider>().value = internationalOpinion;
    }

    /// <summary>
    /// Adds the selected card's first-answer deltas, runs its special code, shuffles in its added
    /// cards, then checks limits and trophies through refresh.
    /// </summary>
    public void choice1()
    {
        militaryPower += Library[selected].militaryChange1;
        publicOpinion += Library[selected].publicOpinionChange1;
        economicPower += Library[selected].economicChange1;
        internationalOpinion += Library[selected].internationalOpChange1;
        if(Library[selected].special1 == 1)
        {
            // Changes the library entries themselves, so the boost lasts for the rest of the scene
            // and stacks each time.
            Library[3].militaryChange1 += 5;
            Library[4].militaryChange1 += 5;
        }
        else if(Library[selected].special1 == 2)
        {
            bargain = true;
        }
        else if (Library[selected].special1 == 3)
        {
            president = true;
            panda.GetComponent<Animator>().SetBool("president", true);
            chair.GetComponent<Image>().sprite = prezChair;
        }
        else if (Library[selected].special1 == 4)
        {
            dictator = true;
            panda.GetComponent<Animator>().SetBool("dictator", true);
            chair.GetComponent<Image>().sprite = dictChair;
        }
        else if (Library[selected].special1 == 5)
        {
            // Goes to the front, so card 19 is drawn next unless refresh puts a limit card ahead
            // of it.
            currDeck.Insert(0, 19);
        }
        foreach (int a in Library[selected].additions1)
        {
            ShuffleIn(a);
        }
        refresh();
    }
    /// <summary>
    /// Applies the second answer the same way as choice1, except that its special switch covers
    /// only codes 1, 2 and 5.
    /// </summary>
    public void choice2()
    {
        militaryPower += Library[selected].militaryChange2;
        publicOpinion += Library[selected].publicOpinionChange2;
        economicPower += Library[selected].economicChange2;
        internationalOpinion += Library[selected].internationalOpChange2;
        if (Library[selected].special2 == 1)
        {
            Library[3].militaryChange1 += 5;
            Library[4].militaryChange1 += 5;
        }
        else if (Library[selected].special2 == 2)
        {
            bargain = true;
        }
        else if (Library[selected].special2 == 5)
        {
            currDeck.Insert(0, 19);
        }
        foreach (int a in Library[selected].additions2)
        {
            ShuffleIn(a);
        }
        refresh();
    }

    /// <summary>
    /// Starts a new turn and appends all of Shuffle to currDeck in stored order, leaving Shuffle
    /// empty; the random order comes from the insertion positions chosen in ShuffleIn.
    /// </summary>
    public void ReShuffle()
    {
        turn += 1;
        // Card 18 is added once, on the fourth refill, and before the move, so it lands in this
        // deck.
        if (turn == 4)
        {
            ShuffleIn(18);
        }
        while (Shuffle.Count!=0)
        {
            currDeck.Add(Shuffle[0]);
            Shuffle.RemoveAt(0);
        }
    }
    /// <summary>
    /// k indexes audioClips; the new clip replaces whatever this source was playing.
    /// </summary>
    public void PlayAudio(int k)
    {
        audioSource.clip = audioClips[k];
        audioSource.Play();
    }
}
