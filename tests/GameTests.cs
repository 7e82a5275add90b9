/*
 * Tests drive the game through Player as a typed session would and check the printed screen: names
 * indented two spaces per level, text in quotes, sprites in brackets, and playing clips. xUnit
 * makes a new class instance for every test, so each constructor restarts from scene 0, and the
 * campfire tests also press Play. MenuTests covers language choice and Play. CampfireTests covers
 * dialogue stages, examining, play time, the three song endings, the Spanish texts and Restart.
 */
using UnityEngine;
using Xunit;

// The engine's state and GameController's are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    public MenuTests()
    {
        Player.Start();
    }

    [Fact]
    public void SpanishShowsPlayESOnTheMainCanvasAndGoLangScreenGoesBack()
    {
        string screen = Player.Step("SelectLang -es");
        Assert.Equal("-es", GameController.languaje);
        // playBtn is expected one level under mainCanvas with sprite playES, a name the game must
        // set, since Assign gives this button the sprite "play".
        Assert.Contains("mainCanvas\n  playBtn [playES]\n", screen);
        Assert.DoesNotContain("languajeCanvas", screen);
        screen = Player.Step("GoLangScreen");
        Assert.Contains("languajeCanvas", screen);
        Assert.DoesNotContain("mainCanvas", screen);
    }

    [Fact]
    public void PlayLoadsTheCampfireInEnglishWhenNoLanguageIsChosen()
    {
        // No language was chosen before Play, and the test expects level 1 with "-en" as the
        // default.
        string screen = Player.Step("Play");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("-en", GameController.languaje);
        Assert.Contains("UIManager playing mainClip\n", screen);
        Assert.Contains("groupOfPeople\n  gatoBtn [gato]\n", screen);
    }
}

public class CampfireTests
{
    public CampfireTests()
    {
        Player.Start();
        Player.Step("Play");
    }

    // Talks to an animal and clicks until its dialogue is closed.
    private static string Talk(string animal)
    {
        // UIDialog is printed only while it is active, so its absence means the dialogue is
        // closed.
        string screen = Player.Step("TalkTo " + animal);
        while (screen.Contains("UIDialog"))
            screen = Player.Step("click");
        return screen;
    }

    private static string MeetTheFive()
    {
        // The goat is left out because, as the play-time test expects, talking to it doesn't count
        // towards the five.
        foreach (string animal in new[] { "GATO", "ZORRO", "CHANCHO", "CIERVO" })
            Talk(animal);
        return Talk("CONEJO");
    }

    [Fact]
    public void TheCatTellsItsFourStagesInOrderAndLeavesAtTheLast()
    {
        string screen = Player.Step("TalkTo GATO");
        Assert.Contains("dialogText \"Bardove! You smell", screen);
        Assert.Contains("pjhablandoText \"Cat\"", screen);
        // The cat's sound is expected on the second AudioSource while the music keeps playing on
        // the first.
        Assert.Contains("UIManager playing mainClip playing gatoSound\n", screen);
        Assert.Contains("otherCharacter [gato]\n", screen);
        Assert.DoesNotContain("groupOfPeople", screen);
        Assert.Contains("pjhablandoText \"Bardove\"", Player.Step("click"));
        // The first click moves to Bardove's reply, and the second closes the dialogue and brings
        // the group back.
        Assert.Contains("groupOfPeople\n  gatoBtn", Player.Step("click"));
        // Each later talk takes one click, and after the last one gatoBtn is expected to be gone
        // from groupOfPeople.
        foreach (string stage in new[] { "I said maybe.", "Still here?", "Fine. I will find" })
        {
            Assert.Contains("dialogText \"" + stage, Player.Step("TalkTo GATO"));
            screen = Player.Step("click");
        }
        Assert.Contains("groupOfPeople", screen);
        Assert.DoesNotContain("gatoBtn", screen);
        Assert.DoesNotContain("otherCharacter", screen);
    }

    [Fact]
    public void AnotherAnimalRepeatsItsSecondStageAndExitLeavesTheScene()
    {
        Talk("ZORRO");
        Talk("ZORRO");
        Assert.Contains("dialogText \"I will listen from the dark.\"", Player.Step("TalkTo ZORRO"));
        Assert.DoesNotContain("otherCharacter", Player.Step("click"));
    }

    [Fact]
    public void TheGoatYodelsOnTheMusicAndIsNotRestartedWhileItsDialogueIsOpen()
    {
        // Only songYoddeling is expected to play, so the music source's clip is swapped rather
        // than a second source started.
        Assert.Contains("UIManager playing songYoddeling\n", Player.Step("TalkTo CABRA"));
        // The second click on the goat only moves past its first line.
        string screen = Player.Step("TalkTo CABRA");
        Assert.Contains("dialogText \"That was loud.", screen);
        Assert.Contains("pjhablandoText \"Bardove\"", screen);
        Assert.Contains("UIManager playing mainClip\n", Player.Step("click"));
    }

    [Fact]
    public void ExaminingShowsBardoveAndTheTextAndRefusesTalking()
    {
        string screen = Player.Step("Examine LUTE");
        Assert.Contains("dialogText \"My old lute.", screen);
        Assert.Contains("pjhablandoText \"Bardove\"", screen);
        Assert.DoesNotContain("enviromentObjects", screen);
        // The click on the cat closes the text and opens no dialogue.
        screen = Player.Step("TalkTo GATO");
        Assert.DoesNotContain("UIDialog", screen);
        Assert.DoesNotContain("gatoSound", screen);
        Player.Step("TalkTo GATO");
        Assert.Contains("dialogText \"I play by the fire", Player.Step("Examine LUTE"));
    }

    [Fact]
    public void PlayTimeAppearsOnceTheFiveAreMetWithoutTheGoatAndShowsTheSongs()
    {
        foreach (string animal in new[] { "GATO", "ZORRO", "CHANCHO", "CIERVO" })
            Assert.DoesNotContain("playTime", Talk(animal));
        Assert.DoesNotContain("playTime", Talk("CABRA"));
        Assert.Contains("playTime", Talk("CONEJO"));
        // PLAYTIME is examined by the same key mechanism as CAMPFIRE and LUTE.
        string screen = Player.Step("Examine PLAYTIME");
        Assert.Contains("dialogText \"Everyone is here.", screen);
        // The three song titles are children of UIDialog, so they are expected one level deeper
        // than it.
        Assert.Contains("song1 \"The Song of Water\"\n  song2 \"The Song of Earth\"\n  song3 \"The Song of Fire\"\n", screen);
        Assert.Contains("UIDialog", Player.Step("click"));
    }

    [Theory]
    [InlineData(1, "songWater", 0.5f, "fadeINChar [oldBard]\nfadeOUTchar [fadeOUTchar] alpha 0\n", "and the animals slept.")]
    [InlineData(2, "songEarth", 0f, "playTime [playTime]\nfadeOUTchar [fadeOUTchar]\n", "the fire never went out.")]
    [InlineData(3, "songFire", 0.5f, "fadeINChar [youngBard]\nfadeOUTchar [fadeOUTchar] alpha 0\n", "stood up to play again.")]
    public void ASongTypesItsEndingOneCharacterAFrame(int song, string clip, float bardInHalfway, string bards, string ending)
    {
        MeetTheFive();
        Player.Step("Examine PLAYTIME");
        UIManager ui = (UIManager)Player.manager;
        // Frames are driven directly, instead of through Step's 1000, so the typing and the fade
        // can be checked part way.
        Engine.Frame("Fire1", () => ui.PlaySong(song));
        Engine.Frame(null, null);
        // Two frames after the click, "Th" means one character per frame.
        Assert.Equal("Th", ui.endingText.text);
        // The bard fades in over six seconds: halfway after three.
        for (int i = 0; i < 178; i++)
            Engine.Frame(null, null);
        // The 2 frames plus 178 make 180 frames, or 3 seconds at 60 a second, which is half of a
        // six-second fade from 0. Song 2 expects 0 because its fadeINChar stays hidden.
        Assert.Equal(bardInHalfway, ui.fadeINChar.alpha, 2);
        // This click's 1000 frames add about 16.7 seconds, so the fades are expected to end at
        // alpha 0 and the ending text to be printed last.
        string screen = Player.Step("click");
        Assert.Contains("UIManager playing " + clip, screen);
        Assert.Contains(bards, screen);
        Assert.Contains("fadingBackground [fadingBackground] alpha 0\n", screen);
        Assert.EndsWith(ending + "\"\n", screen);
    }

    [Fact]
    public void SpanishTextsComeFromTheEsFiles()
    {
        // The constructor already started the game, so Start runs again to choose Spanish before
        // Play.
        Player.Start();
        Player.Step("SelectLang -es");
        Player.Step("Play");
        Assert.Contains("dialogText \"¡Bardove! Hueles", Player.Step("TalkTo GATO"));
        Player.Step("click");
        // Two clicks close the cat's first dialogue, which would otherwise take the next click.
        Player.Step("click");
        Assert.Contains("dialogText \"El fuego crepita.", Player.Step("Examine CAMPFIRE"));
    }

    [Fact]
    public void RestartStartsTheSceneAgainAndKeepsTheLanguage()
    {
        Player.Start();
        Player.Step("SelectLang -es");
        Player.Step("Play");
        Assert.Contains("playTime", MeetTheFive());
        // Restart is expected to rebuild the scene without playTime, while the static language
        // survives.
        string screen = Player.Step("Restart");
        Assert.DoesNotContain("playTime", screen);
        Assert.Contains("groupOfPeople", screen);
        Assert.Equal("-es", GameController.languaje);
        Assert.Contains("dialogText \"¡Bardove! Hueles", Player.Step("TalkTo GATO"));
    }
}
