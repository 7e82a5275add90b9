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
        Assert.Contains("mainCanvas\n  playBtn [playES]\n", screen);
        Assert.DoesNotContain("languajeCanvas", screen);
        screen = Player.Step("GoLangScreen");
        Assert.Contains("languajeCanvas", screen);
        Assert.DoesNotContain("mainCanvas", screen);
    }

    [Fact]
    public void PlayLoadsTheCampfireInEnglishWhenNoLanguageIsChosen()
    {
        string screen = Player.Step("Play");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("-en", GameController.languaje);
        Assert.Contains("UIManager playing mainClip\n", screen);
        Assert.Contains("groupOfPeople\n  gatoBtn [gato]\n", screen);
    }
}
