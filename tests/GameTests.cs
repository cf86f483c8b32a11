/*
 * Drives whole games through Host, and checks the ChoicesManager's rules by calling its methods
 * directly: answers, endings, president and dictator, bargains, specials, trophies and reshuffles.
 * Game writes a deck to a temp file and loads scene 1 straight away; Play keeps only its manager.
 * Parallel runs are off because the engine classes keep static state that every host shares: the
 * object list, the quit flag, the scene request and the pressed key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static Host NewHost(string deckPath = null)
    {
        // Resets statics that an earlier test may have left set; Out becomes a StringWriter so
        // that printed lines can be asserted.
        Application.quitCalled = false;
        SceneManager.requested = null;
        return new Host(deckPath) { Out = new StringWriter() };
    }

    /// <summary>A game on a deck of these cards, with the pile [0, 1] and the ratings given (50 each by default).</summary>
    static Host Game(Dictionary<int, Choice> cards, params int[] ratings)
    {
        // Ratings count only when exactly four are given; any other count falls back to 50 each.
        var r = ratings.Length == 4 ? ratings : new[] { 50, 50, 50, 50 };
        var path = Path.GetTempFileName();
        File.WriteAllText(path, JsonSerializer.Serialize(new Deck
        {
            Library = cards, currDeck = new List<int> { 0, 1 },
            militaryPower = r[0], publicOpinion = r[1], economicPower = r[2], internationalOpinion = r[3],
        }, new JsonSerializerOptions { IncludeFields = true }));
        var host = NewHost(path);
        host.Load(1);
        // Settle stops once card 0 is at rest with its answers enabled.
        host.Settle();
        return host;
    }

    /// <summary>
    /// Only card 0 is given, so card 1 and every other slot are blank Choices.
    /// </summary>
    static ChoicesManager Play(Choice first, params int[] ratings) => Game(new Dictionary<int, Choice> { [0] = first }, ratings).manager;

    [Fact]
    public void MenuPlayStartsAGameMarkedAsFirstBoot()
    {
        var host = NewHost();
        host.Load(0);
        host.menu.Play();
        Assert.True(host.gallery.firstStart);
        host.Settle();
        Assert.Equal(1, host.scene);
        Assert.True(host.manager.panda.GetComponent<Animator>().GetBool("FirstBoot"));
        Assert.False(host.gallery.firstStart);
    }

    [Fact]
    public void MenuQuitTellsTheProgramToQuit()
    {
        var host = NewHost();
        host.Load(0);
        host.menu.Quit();
        Assert.True(Application.quitCalled);
        // Cleared again so that the flag does not cut Settle short in later tests.
        Application.quitCalled = false;
    }

    [Fact]
    public void AnAnswerMovesTheRatingsAndDealsTheNextCardThroughItsCharacter()
    {
        var host = Game(new Dictionary<int, Choice>
        {
            [0] = new Choice { text = "c0", answ1 = "a", answ2 = "b", militaryChange1 = 1, publicOpinionChange1 = 2, economicChange1 = 3, internationalOpChange1 = 4 },
            [1] = new Choice { text = "c1", person = 2 },
        });
        var m = host.manager;
        Assert.Equal(("c0", "a", "b"), (host.Shown(0), host.Shown(1), host.Shown(2)));
        host.buttons.OnClickChoice1();
        // Answer 1 adds 1, 2, 3 and 4 to ratings of 50, giving 51, 52, 53 and 54, which the
        // sliders show at once.
        Assert.Equal(new[] { 51, 52, 53, 54 }, new[] { m.militaryPower, m.publicOpinion, m.economicPower, m.internationalOpinion });
        Assert.Equal(new[] { 51f, 52, 53, 54 }, new[] { m.Mil, m.Ppl, m.Eco, m.Inter }.Select(s => s.GetComponent<Slider>().value));
        var audio = m.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying && audio.clip == m.audioClips[0] && m.MessageDisappear);
        host.Settle();
        var character = m.animatables[1].GetComponent<Animator>();
        // Card 1 has person 2, so it comes through animatables[1], and selected becomes 1.
        Assert.True(character.GetBool("Move"));
        Assert.Equal(("c1", 1), (host.Shown(0), m.selected));
        host.buttons.OnClickChoice2();
        host.Settle();
        Assert.False(character.GetBool("Move") || character.GetBool("Return"));
        Assert.NotEqual(1, m.selected);
        // Cards 28 and 30, queued by each answer, joined the pile at the ReShuffle; one of the four is dealt, once.
        Assert.Equal(3, m.currDeck.Count);
    }

    [Fact]
    public void AnEndingPlaysTheMobAndStartsANewGameThroughScene2()
    {
        var host = Game(new Dictionary<int, Choice>
        {
            [0] = new Choice { economicChange1 = -50 },
            [97] = new Choice { text = "end", kill = true },
        });
        var m = host.manager;
        host.buttons.OnClickChoice1();
        host.Settle();
        var mob = m.mob.GetComponent<AudioSource>();
        Assert.Equal("end", host.Shown(0));
        Assert.True(mob.isPlaying && mob.loop && mob.clip.name == "outside");
        // Answering the kill card sends the mob in; scene 2 follows, then scene 1 again.
        host.buttons.OnClickChoice1();
        host.Settle();
        Assert.True(mob.clip.name == "inside" && !mob.isPlaying);
        Assert.Contains("[scene 2]", host.Out.ToString());
        Assert.Equal(1, host.scene);
        Assert.NotSame(m, host.manager);
        // The new game reads the deck file afresh, so economy is back at 50.
        Assert.Equal(50, host.manager.economicPower);
    }

    [Fact]
    public void EscapePausesContinueResumesAndExitLoadsTheMenu()
    {
        var host = Game(new Dictionary<int, Choice> { [0] = new Choice() });
        host.Frame(KeyCode.Escape);
        Assert.True(host.manager.Pause.activeSelf);
        host.buttons.Contin();
        Assert.False(host.manager.Pause.activeSelf);
        host.buttons.Exit();
        host.Settle();
        Assert.Equal(0, host.scene);
    }

    [Fact]
    public void LoadGameAnimationEventLoadsTheGame()
    {
        var host = NewHost();
        host.Load(0);
        var o = new GameObject("Intro");
        o.AddComponent<LoadMainGame>();
        // Sent as an animation event would be; the requested scene loads at the end of the next
        // Frame.
        o.SendMessage("LoadGame");
        host.Frame();
        Assert.Equal(1, host.scene);
    }

    [Fact]
    public void AnAchievementUnlockedInOneGameIsShownInTheNext()
    {
        var host = Game(new Dictionary<int, Choice> { [0] = new Choice() }, 50, 50, 100, 50);
        host.manager.suta[2] = 1;
        host.buttons.OnClickChoice1();
        host.Settle();
        Assert.Contains("achievement unlocked: Achievement 5", host.Out.ToString());
        // The reload makes a new manager but keeps the Host's gallery, so the unlock still shows.
        host.Load(1);
        Assert.Equal(new[] { "Achievement 5" }, host.manager.achievementLib.Where(a => a.activeSelf).Select(a => a.name));
    }

    [Fact]
    public void EachFailedRatingBringsItsEnding()
    {
        for (int i = 0; i < 4; i++)
        {
            var ratings = new[] { 50, 50, 50, 50 };
            // Rating i at 0 puts ending 95 + i first: military 95, public opinion 96, economy 97,
            // international opinion 98.
            ratings[i] = 0;
            var m = Play(new Choice(), ratings);
            m.choice1();
            Assert.Equal(95 + i, m.currDeck[0]);
        }
    }

    [Fact]
    public void PresidentAndDictatorChangeTheEndingsAndTheChair()
    {
        // special1 3 makes a president: public opinion at 0 then brings no ending, leaving only
        // card 1, while military at 100 brings card 99.
        var m = Play(new Choice { special1 = 3 });
        m.choice1();
        Assert.Same(m.prezChair, m.chair.GetComponent<Image>().sprite);
        m.publicOpinion = 0;
        m.choice2();
        Assert.Equal(new[] { 1 }, m.currDeck);
        m.militaryPower = 100;
        m.choice2();
        Assert.Equal(99, m.currDeck[0]);

        // special1 4 makes a dictator: military at 0 brings no ending, while public opinion at 100
        // brings card 96.
        m = Play(new Choice { special1 = 4 });
        m.choice1();
        Assert.Same(m.dictChair, m.chair.GetComponent<Image>().sprite);
        m.militaryPower = 0;
        m.choice2();
        Assert.Equal(new[] { 1 }, m.currDeck);
        m.publicOpinion = 100;
        m.choice2();
        Assert.Equal(96, m.currDeck[0]);
    }

    [Fact]
    public void ABargainRescuesAFailedRatingOnce()
    {
        var m = Play(new Choice { special1 = 2, militaryChange2 = -50 }, 40, 50, 50, 50);
        m.choice1();
        m.choice2();
        // Military at 40 − 50 would fail; the bargain leaves it at 10, drops international opinion
        // from 50 to 25 and deals card 17.
        Assert.Equal((10, 25, 17), (m.militaryPower, m.internationalOpinion, m.currDeck[0]));
        m.choice2();
        // A second failure, 10 − 50, gets no rescue and deals card 95, the military ending.
        Assert.Equal((25, 95), (m.internationalOpinion, m.currDeck[0]));
    }

    [Fact]
    public void SpecialsOfBothAnswersAndAdditionsWaitingForTheNextReShuffle()
    {
        var m = Play(new Choice { special1 = 1, special2 = 1, additions1 = { 7 } });
        m.Library[3].militaryChange1 = 2;
        m.choice1();
        m.choice2();
        // Card 3's first military change went from 2 to 12, and card 4's went to 10 while its
        // second change stays 0.
        Assert.Equal((12, 10, 0), (m.Library[3].militaryChange1, m.Library[4].militaryChange1, m.Library[4].militaryChange2));
        // Additions wait in Shuffle and join the pile only at ReShuffle, appended at the end.
        Assert.Equal(new[] { 7 }, m.Shuffle);
        Assert.DoesNotContain(7, m.currDeck);
        m.ReShuffle();
        Assert.Equal((0, 7), (m.Shuffle.Count, m.currDeck.Last()));

        m.Library[0] = new Choice { special1 = 5 };
        m.choice1();
        // special1 5, and later special2 5, each put card 19 first, even onto an emptied pile.
        Assert.Equal(19, m.currDeck[0]);
        m.Library[0] = new Choice { special2 = 5 };
        m.currDeck.Clear();
        m.choice2();
        Assert.Equal(19, m.currDeck[0]);
        m.Library[0] = new Choice { special2 = 2, militaryChange1 = -60 };
        m.choice2();
        m.choice1();
        Assert.Equal(17, m.currDeck[0]);
    }

    [Fact]
    public void TrophiesColourTheFillsAndUnlockAchievements()
    {
        var m = Play(new Choice(), 100, 50, 50, 50);
        var popup = m.achievPop.GetComponent<Animator>();
        m.choice1();
        // A trophy at 100 resets military to 30 and colours its fill yellow1.
        Assert.Equal((30, m.yellow1), (m.militaryPower, m.MilFil.GetComponent<Image>().color));
        m.militaryPower = 100;
        m.choice1();
        // The second trophy sets achievement flag 0 and shows the popup with icon 0.
        Assert.True(m.gallery.achievements[0] && popup.GetBool("Show"));
        Assert.Same(m.icons[0], m.achievPop.transform.GetChild(0).GetComponent<Image>().sprite);
        popup.SetBool("Show", false);
        m.gallery.achievements[1] = true;
        m.militaryPower = 100;
        m.choice1();
        // With flag 1 already set, the next trophy shows no popup and the fill turns yellow3.
        Assert.Equal((false, m.yellow3), (popup.GetBool("Show"), m.MilFil.GetComponent<Image>().color));

        (m.economicPower, m.internationalOpinion) = (100, 100);
        m.suta = new List<int> { 3, 3, 3, 2 };
        m.choice1();
        // With three ratings at 100 and suta at 3, 3, 3, 2, the answer sets the ratings to 50, 70,
        // 40 and 30 and sets flag 8.
        Assert.Equal(new[] { 50, 70, 40, 30 }, new[] { m.militaryPower, m.publicOpinion, m.economicPower, m.internationalOpinion });
        Assert.True(m.gallery.achievements[8]);
    }

    [Fact]
    public void ReShuffleCountsTurnsAndCooldownCardsJoinOncePerTurnsCD()
    {
        var m = Play(new Choice(), 45, 50, 70, 50);
        foreach (int c in new[] { 24, 28, 30 }) m.Library[c].TurnsCD = 2;
        m.RemoveMessage();
        m.RemoveMessage();
        // At military 45 and economy 70, two turns queue cooldown cards 24, 28 and 30.
        Assert.Equal(new[] { 24, 28, 30 }, m.Shuffle.OrderBy(c => c));
        m.ReShuffle();
        m.RemoveMessage();
        // With TurnsCD 2, none of them is queued again on the turn right after a ReShuffle.
        Assert.Empty(m.Shuffle);
        m.ReShuffle();
        (m.economicPower, m.militaryPower) = (69, 44);
        m.RemoveMessage();
        // Economy 69 and military 44 leave only card 28 queued.
        Assert.Equal(new[] { 28 }, m.Shuffle);
        m.ReShuffle();
        Assert.DoesNotContain(18, m.currDeck);
        m.ReShuffle();
        // Card 18 joins the pile only on the fourth ReShuffle, when turn reads 4.
        Assert.Equal((4, 18), (m.turn, m.currDeck.Last()));
    }

    [Fact]
    public void AKillCardStopsTheDealing()
    {
        var m = Play(new Choice { kill = true });
        // With a kill card, initAnimation neither deals the next card nor starts the card moving
        // in.
        m.initAnimation();
        Assert.Equal(new[] { 1 }, m.currDeck);
        Assert.False(m.MessageAppear);
    }
}
