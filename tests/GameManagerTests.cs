// The rate popup after a long game from the third start on, and the screenshot flash.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameManagerTests
{
    // From a third start: a game of more than 200 points and 20 s (spent out of the fighters' reach), then death.
    static Game LongGameOnTheThirdStart()
    {
        // SessionCount 2 in the saves becomes 3 once the new game starts, as the next line checks,
        // which makes this the third start.
        Game game = Game.From(new[] { ("SessionCount", 2), ("TutorialSeen", 1) });
        Assert.Equal(3, PlayerPrefs.GetInt("SessionCount"));
        game.Play();
        game.ScoreAtLeast(201);
        // Far from the arena the player lives through 21 s of game time. It is moved back to the
        // middle before KillPlayer places a thrower next to it.
        game.player.transform.position = new Vector3(200f, 200f, 1f);
        game.host.Wait(21f);
        game.player.transform.position = new Vector3(0f, 0f, 1f);
        game.KillPlayer();
        game.host.Wait(2.5f);
        return game;
    }

    [Fact]
    public void ALongGameOnTheThirdStartAsksForARating()
    {
        Game game = LongGameOnTheThirdStart();
        Assert.True(game.Shown(game.manager.ratePopUp));
        Assert.False(game.Shown(game.manager.deadScene));
        Assert.Equal(1, PlayerPrefs.GetInt("RatePopUpShowed"));
        game.Run("click rate");
        Assert.Contains("OpenURL " + Utils.StorePageURLRate, game.log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("GameRated"));
        Assert.False(game.Shown(game.manager.ratePopUp));
        Assert.True(game.Shown(game.manager.deadScene));

        // Game.From deletes every pref first, so the second run again gets the popup, and closing
        // it must open no store page.
        game = LongGameOnTheThirdStart();
        game.Run("click closeRate");
        Assert.DoesNotContain("OpenURL", game.log.ToString());
        Assert.False(game.Shown(game.manager.ratePopUp));
        Assert.True(game.Shown(game.manager.deadScene));
    }

    [Fact]
    public void TheScreenshotFlashRisesFallsAndGoes()
    {
        Game game = new Game();
        game.Play();
        game.host.Wait(3.5f);
        game.host.Click("screenshot");
        float highest = 0f;
        // Reads the flash alpha every 1/60 s for half a second and keeps the peak, which must
        // reach 0.45.
        for (int i = 0; i < 30; i++)
        {
            game.host.Wait(1f / 60f);
            highest = System.Math.Max(highest, game.manager.screenshotFlashImage.color.a);
        }
        Assert.Equal(0.45f, highest, 3);
        Assert.True(game.manager.screenshotFlash.activeSelf);
        game.host.Wait(1f);
        Assert.False(game.manager.screenshotFlash.activeSelf);
        Assert.Equal(0f, game.manager.screenshotFlashImage.color.a);
    }
}
