// One test a job, played through the scene, the buttons, the joystick and game time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void FirstStartFillsTheArenaAndASecondStartShowsTheSavedResults()
    {
        Game game = new Game();
        // Before any play, a fresh game has 35 active fighters with distinct names and 100 pieces.
        Assert.Equal(35, game.fighters.Count(f => f.gameObject.activeSelf));
        Assert.Equal(35, game.fighters.Select(f => f.name).Distinct().Count());
        Assert.Equal(100, GameObject.FindGameObjectsWithTag("Piece").Length);
        Assert.True(game.Shown(game.manager.mainScene));
        Assert.False(game.Shown(game.manager.deadScene));

        game.Play();
        // One kill before dying gives the saved results a kill count of 1, which the second start
        // must show.
        game.Target(game.player);
        game.host.Click("shoot");
        game.host.Wait(0.5f);
        game.KillPlayer();
        game.host.Wait(2f);

        // freshSaves false keeps the prefs the first game saved, so the second start opens on the
        // results screen, not the main screen.
        Game second = new Game(freshSaves: false);
        Assert.True(second.Shown(second.manager.deadScene));
        Assert.False(second.Shown(second.manager.mainScene));
        Assert.Equal("1", second.manager.lastKillText.text);
        Assert.Equal(PlayerPrefs.GetInt("LastScore").ToString(), second.manager.lastPlayerScoreText.text);
        Assert.NotEqual("0", second.manager.bestPlayerScoreText.text);
    }

    [Fact]
    public void PlayNamesThePlayerAfterTheFirstTutorial()
    {
        Game game = new Game();
        // Each line is one host command. The name typed before the first Play must be on the
        // player once the tutorial is closed.
        game.Run("type mainName Tester\nclick play");
        Assert.True(game.Shown(game.manager.tutorialScene));
        Assert.False(game.player.gameObject.activeSelf);
        game.Run("click closeTutorial\nwait 0.5");
        Assert.True(game.Shown(game.manager.inGameScene));
        Assert.True(game.player.gameObject.activeSelf);
        Assert.Equal("Tester", game.player.name);
        Assert.Equal("Tester", game.player.playerName.text);

        // On a start with the saves kept, the tutorial is skipped and the player carries the name
        // 小飞刀, not the one typed before.
        game = new Game(freshSaves: false);
        game.Run("click play");
        Assert.False(game.Shown(game.manager.tutorialScene));
        Assert.Equal("小飞刀", game.player.name);
    }

    [Fact]
    public void TheJoystickMovesThePlayer()
    {
        Game game = new Game();
        game.Play();
        Vector3 start = game.player.transform.position;
        // A full-right stick for one second must move the player about 8 units in x with under 0.1
        // of drift in y.
        game.Run("stick 1 0\nwait 1");
        Vector3 moved = game.player.transform.position - start;
        Assert.InRange(moved.x, 7f, 9f);
        Assert.InRange(moved.y, -0.1f, 0.1f);
        // Half a second of full-down stick must cover more than 3 units.
        game.Run("stick 0 -1\nwait 0.5");
        Assert.True(game.player.transform.position.y < start.y - 3f);
    }

    [Fact]
    public void AThrownAxeKillsTheFighterItHits()
    {
        Game game = new Game();
        game.Play();
        Ninja target = game.Target(game.player);
        // Level, rage and piece count are read before the throw, because the kill changes all
        // three.
        int level = target.level;
        float rage = game.playerController.rageBarFiller.localScale.x;
        int pieces = GameObject.FindGameObjectsWithTag("Piece").Length;
        Assert.True(game.host.Click("shoot"));
        game.host.Wait(0.3f);

        Assert.True(target.isDead);
        Assert.Equal(1, game.manager.playerKillCount);
        // A kill scores 50 times the victim's level. A level 3 fighter gives 150.
        Assert.Equal(level * 50, game.manager.playerScore);
        // The kill leaves level + 2 more pieces. A level 3 victim adds 5.
        Assert.Equal(pieces + level + 2, GameObject.FindGameObjectsWithTag("Piece").Length);
        Assert.True(game.playerController.rageBarFiller.localScale.x > rage);
        Assert.Contains("kills: 1", game.host.Screen());
    }

    [Fact]
    public void DashBurstsThenWaitsForItsCooldown()
    {
        Game game = new Game();
        game.Play();
        // Running right first gives the dash a direction. The dash must add more than 4 units in
        // 0.2 s.
        game.Run("stick 1 0\nwait 0.5");
        float x = game.player.transform.position.x;
        game.Run("click dash\nwait 0.2");
        Assert.True(game.player.transform.position.x - x > 4f);
        // The dash was used 0.2 s earlier. It is still refused 2.2 s after use and allowed again
        // 3.4 s after, so its cooldown lies between those two times.
        Assert.False(game.host.Click("dash"));
        game.host.Wait(2f);
        Assert.False(game.host.Click("dash"));
        game.host.Wait(1.2f);
        Assert.True(game.host.Click("dash"));
    }

    [Fact]
    public void CollectingAPieceScoresAndSavesAndReplacesIt()
    {
        Game game = new Game();
        game.Play();
        int pieces = GameObject.FindGameObjectsWithTag("Piece").Length;
        int score = game.manager.playerScore;
        game.Collect();
        // One piece is worth 3 points and its count is saved. The total number of pieces stays the
        // same, because a new piece takes the collected one's place.
        Assert.Equal(score + 3, game.manager.playerScore);
        Assert.Equal(1, game.manager.playerCollectPieceCount);
        Assert.Equal(1, PlayerPrefs.GetInt("CollectPieceCount"));
        Assert.Equal(pieces, GameObject.FindGameObjectsWithTag("Piece").Length);
    }

    [Fact]
    public void LevellingUpAddsASlotAndAnAxe()
    {
        Game game = new Game();
        game.Play();
        // Twenty pieces still leave the player at level 1. The level-up below therefore comes from
        // killing a fighter of level 3 or more.
        for (int i = 0; i < 20; i++) game.Collect();
        Assert.Equal(1, game.player.level);
        Ninja target = game.Target(game.player);
        Assert.True(target.level >= 3);
        game.host.Click("shoot");
        game.host.Wait(1.5f);
        Assert.Equal(2, game.player.level);
        Assert.Equal("Level  2", game.playerController.levelText.text);
        // At level 2 the first slot shows an axe, the second slot is open and empty, and the third
        // stays hidden.
        Assert.Equal(2, game.player.slotCount);
        Assert.Single(game.player.ownedAxes);
        Assert.True(game.playerController.axeSlotsParent.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.True(game.playerController.axeSlotsParent.GetChild(1).gameObject.activeSelf);
        Assert.False(game.playerController.axeSlotsParent.GetChild(1).GetChild(0).gameObject.activeSelf);
        Assert.False(game.playerController.axeSlotsParent.GetChild(2).gameObject.activeSelf);

        // A second kill while the level bar still fills levels up once and carries its progress to the next level.
        game = new Game();
        game.Play();
        game.Target(game.player);
        game.host.Click("shoot");
        // The second kill comes 0.65 s after the first, on the lowest-level fighter. It must still
        // end at a single level-up, with more than 0.19 of the bar carried over.
        game.host.Wait(0.65f);
        game.Target(game.player, highest: false);
        game.host.Click("shoot");
        game.host.Wait(3f);
        Assert.Equal(2, game.player.level);
        Assert.Equal(2, game.player.slotCount);
        Assert.Equal("Level  2", game.playerController.levelText.text);
        Assert.True(game.playerController.levelProgressBar.fillAmount > 0.19f);

        // Once that level-up is over, kills level the player up again.
        for (int i = 0; i < 3 && game.player.level < 3; i++)
        {
            // Standing on an idle axe first lets the player hold one to throw. Up to three kills,
            // each given 4 s, may be needed to reach level 3.
            game.player.transform.position = GameObject.FindGameObjectsWithTag("Axe").First(a => a.GetComponent<Axe>().isIdle).transform.position;
            game.host.Wait(0.1f);
            game.Target(game.player);
            game.host.Click("shoot");
            game.host.Wait(4f);
        }
        Assert.Equal(3, game.player.level);
    }

    [Fact]
    public void AFullRageBarThrowsRageAxesUntilTheRageTimeEnds()
    {
        Game game = new Game();
        game.Play();
        // Up to five kills on the lowest-level fighters are allowed to fill the rage bar. Between
        // throws the stick moves the player up for half a second and then releases it.
        for (int i = 0; i < 5 && !game.player.isRaging; i++)
        {
            game.Target(game.player, highest: false);
            Assert.True(game.host.Click("shoot"));
            game.Run("wait 0.3\nstick 0 1\nwait 0.5\nstick 0 0");
        }
        Assert.True(game.player.isRaging);
        Assert.True(game.playerController.rageBarFiller.localScale.x > 0.5f);

        int rageAxes = 0;
        for (int i = 0; i < 20; i++)
        {
            game.host.Wait(0.2f);
            // Samples every 0.2 s for four seconds and keeps the largest number of rage axes lying
            // under the idle-axe parent.
            rageAxes = System.Math.Max(rageAxes, GameObject.FindGameObjectsWithTag("Axe").Count(a => a.GetComponent<Axe>().isRageAxe && a.transform.parent == game.manager.idleAxesParent));
        }
        Assert.True(rageAxes > 0);
        // After the sampling and 1.5 s more, the rage has run out: the animation is off and the
        // bar is back at 0.
        game.host.Wait(1.5f);
        Assert.False(game.player.isRaging);
        Assert.False(game.player.rageAnimObject.activeSelf);
        Assert.Equal(0f, game.playerController.rageBarFiller.localScale.x);
    }

    [Fact]
    public void FightersMovePickUpAxesAndAttack()
    {
        Game game = new Game();
        Ninja[] fighters = game.fighters;
        Vector3[] start = fighters.Select(f => f.transform.position).ToArray();
        bool[] dead = new bool[fighters.Length];
        int deaths = 0;
        HashSet<Axe> lying = new HashSet<Axe>();
        bool pickedUp = false;
        // 600 frames of 1/60 s is ten seconds of game time, with no game started by the player.
        for (int i = 0; i < 600; i++)
        {
            game.host.Wait(1f / 60f);
            for (int k = 0; k < fighters.Length; k++)
            {
                // A death counts once, when the fighter turns dead. A fighter that comes back and
                // dies again counts again.
                if (fighters[k].isDead && !dead[k]) deaths++;
                dead[k] = fighters[k].isDead;
            }
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Axe"))
            {
                Axe axe = go.GetComponent<Axe>();
                // An axe counts as picked up only if an earlier frame saw it lying idle and a
                // fighter now owns it.
                if (axe.isIdle) lying.Add(axe);
                else pickedUp |= lying.Contains(axe) && fighters.Any(f => f.ownedAxes.Contains(axe));
            }
        }
        Assert.True(pickedUp);
        Assert.True(deaths > 0);
        // More than 20 of the 35 fighters must be over 2 units away from where they started.
        Assert.True(Enumerable.Range(0, fighters.Length).Count(k => Vector3.Distance(fighters[k].transform.position, start[k]) > 2f) > 20);

        // A fighter that has left the game is never the nearest rival, even where it was last seen.
        Ninja lost = fighters[0], rival = fighters[1], seeker = fighters[2];
        // The lost fighter sits 1 unit from the seeker and the rival 5 units away. A lookup that
        // ignored ConnectionLost would therefore return the lost one.
        lost.ConnectionLost();
        lost.transform.position = new Vector3(301f, 300f, 1f);
        rival.transform.position = new Vector3(305f, 300f, 1f);
        seeker.transform.position = new Vector3(300f, 300f, 1f);
        // The three new positions are reported to AIManager before the lookup asks for the closest
        // fighter.
        foreach (Ninja f in new[] { lost, rival, seeker }) AIManager.Instance.updatePosition(f.transform);
        Assert.Same(rival.transform, AIManager.Instance.requestClosestNinja(seeker.gameObject));

        // A fighter that died holding several axes and comes back with its first axe (not as a big one with
        // a full set) holds it where a single axe goes.
        Ninja comeback = fighters.Where(f => !f.isDead && f.gameObject.activeSelf && f.ownedAxes.Count > 1)
            .First(f => { f.die("Tester"); game.host.Wait(0.5f); return f.ownedAxes.Count == 1; });
        // The First predicate kills the candidates in turn, gives each 0.5 s to come back, and
        // stops at the first holding exactly one axe. That axe must sit at the first single-axe
        // line-up position.
        Assert.Equal(comeback.oneAxedLineUp[0], (Vector2)comeback.ownedAxes[0].transform.localPosition);
    }

    [Fact]
    public void TheInGameLeaderboardListsTheTopFiveAndCrownsTheLeader()
    {
        Game game = new Game();
        game.Play();
        game.host.Wait(0.5f);
        // Fighters are ordered by score. Each of the top five rows must read "n. name" and show
        // the score in its child text.
        Ninja[] ranked = game.fighters.OrderByDescending(f => f.score).ToArray();
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal((i + 1) + ". " + ranked[i].name, game.manager.leaderBoard.GetChild(i).GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(ranked[i].score.ToString(), game.manager.leaderBoard.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        }
        // Only the top scorer's crown has alpha 1. Every other fighter's crown has alpha 0.
        Assert.Equal(1f, ranked[0].crownSlot.A);
        Assert.All(ranked.Skip(1), f => Assert.Equal(0f, f.crownSlot.A));
        Assert.True(game.manager.leaderboardPlayerArea.activeSelf);
        Assert.EndsWith(". 小飞刀", game.manager.leaderBoardPlayerNameText.text);
        // The player's own row shows a rank above 5, taken from the text before the first dot.
        Assert.True(int.Parse(game.manager.leaderBoardPlayerNameText.text.Split('.')[0]) > 5);
    }

    [Fact]
    public void DeathShowsSavesAndSendsTheResults()
    {
        Game game = new Game();
        game.Play();
        Ninja target = game.Target(game.player);
        game.host.Click("shoot");
        game.host.Wait(0.3f);
        // The score is read after the kill has counted. Right after the death, the results screen
        // is not shown yet; it shows only after the 2.5 s wait.
        int score = game.manager.playerScore;
        game.host.Wait(1f);
        game.KillPlayer();
        Assert.False(game.Shown(game.manager.deadScene));
        game.host.Wait(2.5f);

        Assert.True(game.Shown(game.manager.deadScene));
        Assert.False(game.Shown(game.manager.inGameScene));
        Assert.False(game.player.gameObject.activeSelf);
        Assert.Equal(score.ToString(), game.manager.lastPlayerScoreText.text);
        Assert.Equal("1", game.manager.lastKillText.text);
        Assert.Equal(PlayerPrefs.GetInt("LastSurviveTime") + "s", game.manager.lastSurviveTimeText.text);
        // More than a second of play passed before the death, so the saved survival time is at
        // least 1.
        Assert.True(PlayerPrefs.GetInt("LastSurviveTime") >= 1);
        Assert.Equal(score.ToString(), game.manager.bestPlayerScoreText.text);
        Assert.Equal(score, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("BestKill"));
        // The boards must hold at least this game's score and kill count, not necessarily exactly
        // them.
        Assert.True(SocialPlatformsManager.instance.boards["Highscore"] >= score);
        Assert.True(SocialPlatformsManager.instance.boards["Kills"] >= 1);
    }

    // Kills the two highest level fighters, so that the game ends with 400 points or more, with every skin unlocked.
    static Game BigGameOver()
    {
        // Builds keys such as "SkinStatusHunterSkin" set to 1 for all seven skins.
        Game game = Game.From(new[] { "Hunter", "Duel", "Star", "Survivor", "Gatherer", "Collector", "Champion" }.Select(skin => ("SkinStatus" + skin + "Skin", 1)).ToArray());
        game.Play();
        game.ScoreAtLeast(400);
        game.host.Wait(5.5f);
        game.KillPlayer();
        game.host.Wait(2.5f);
        return game;
    }

    [Fact]
    public void ReviveRestoresTheLevelAndScoreAndDecliningShowsTheResults()
    {
        Game game = BigGameOver();
        // previousLevel is the level the revive popup offers back, and it must be above 1 after
        // this game.
        int score = PlayerPrefs.GetInt("LastScore"), level = game.playerController.previousLevel;
        Assert.True(game.Shown(game.manager.getPreviousLevelPopup));
        Assert.False(game.Shown(game.manager.deadScene));
        Assert.Equal(score.ToString(), game.manager.reviveScoreText.text);
        Assert.Equal(level.ToString(), game.manager.reviveLevelText.text);
        Assert.True(level > 1);
        game.Run("click revive\nwait 0.5");
        Assert.True(game.player.gameObject.activeSelf);
        Assert.Equal(level, game.player.level);
        Assert.Equal(score, game.player.score);
        Assert.Equal(score, game.manager.playerScore);
        // After the revive, the player owns one axe for each restored level.
        Assert.Equal(level, game.player.ownedAxes.Count);

        game = BigGameOver();
        game.Run("click noRevive");
        Assert.True(game.Shown(game.manager.deadScene));
        Assert.False(game.Shown(game.manager.getPreviousLevelPopup));
    }

    [Fact]
    public void SkinsEquipAnUnlockedSkinForTheNextGameAndShowALockedOnesProgress()
    {
        // A saved CollectPieceCount of 4 shows as "4 / 20" on the skin at list index 6, which is
        // still locked.
        Game game = Game.From(new[] { ("IsFirstPlay", 1), ("TutorialSeen", 1), ("SkinStatusHunterSkin", 1), ("CollectPieceCount", 4) });
        game.Run("click skins");
        Assert.True(game.Shown(game.manager.skinsScene));
        SkinController collector = game.manager.skinsList[6];
        Assert.Equal("4 / 20", collector.progressText.text);
        Assert.True(collector.lockedPanel.activeSelf);
        // The equip button numbers count from 1. equip7 is the locked skin at index 6 and is
        // refused; equip2 is index 1, saved as EquippedSkinId 1.
        Assert.False(game.host.Click("equip7"));
        Assert.True(game.host.Click("equip2"));
        Assert.Equal(1, PlayerPrefs.GetInt("EquippedSkinId"));
        Assert.True(game.manager.skinsList[1].equippedPanel.activeSelf);
        Assert.True(game.manager.skinsList[0].equipButton.activeSelf);

        // The equipped skin is applied in the next game, started from the results screen with
        // replay.
        game.Run("click closeSkins\nclick replay\nwait 0.2");
        Assert.True(game.player.isSkinEquipped);
        Assert.Equal("1", game.player.bodyAnimation.Skeleton.SkinName);
        Assert.Equal(game.manager.skinColorList[1], game.player.ninjaColor);
    }

    [Fact]
    public void MeetingASkinsConditionUnlocksAndEquipsItOnTheNextResults()
    {
        Game game = new Game();
        game.Play();
        // Six pieces meet the Gatherer condition. At death that skin is unlocked, saved and
        // equipped as id 5 before the results screen shows.
        for (int i = 0; i < 6; i++) game.Collect();
        game.KillPlayer();
        game.host.Wait(2.5f);
        Assert.True(game.Shown(game.manager.skinUnlockedScreen));
        Assert.StartsWith("Gatherer", game.manager.unlockedSkinName.text);
        Assert.Equal(1, PlayerPrefs.GetInt("SkinStatusGathererSkin"));
        Assert.Equal(5, PlayerPrefs.GetInt("EquippedSkinId"));
        Assert.False(game.manager.skinsList[5].isLocked);
        game.Run("click closeUnlocked");
        Assert.True(game.Shown(game.manager.deadScene));
    }

    [Fact]
    public void ColoursWrapAroundAreSavedAndColourThePlayer()
    {
        Game game = new Game();
        Spine.Slot head = game.scene.colorSelector.bodyAnimation.Skeleton.FindSlot("guy_background");
        // Colour ids wrap. One step back from the start gives 4, and three steps forward give 2,
        // which means 4 wraps to 0 (4, 0, 1, 2).
        game.Run("click prevColor");
        Assert.Equal(4, PlayerPrefs.GetInt("PlayerColorId"));
        game.Run("click nextColor\nclick nextColor\nclick nextColor");
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerColorId"));
        Assert.Equal(game.manager.colorList[2].r, head.R);
        Assert.Equal(game.manager.colorList[2].b, head.B);
        game.Play();
        Assert.Equal(game.manager.colorList[2], game.player.ninjaColor);
    }

    [Fact]
    public void AScreenshotShowsItsThumbnailAndThePopupAfterDeath()
    {
        Game game = new Game();
        game.Play();
        // The screenshot button starts at x 236 and reaches 2 after 3.5 s.
        Assert.Equal(236f, game.manager.takeScreenshotButton.anchoredPosition.x);
        game.host.Wait(3.5f);
        Assert.Equal(2f, game.manager.takeScreenshotButton.anchoredPosition.x);
        Assert.True(game.host.Click("screenshot"));
        game.host.Wait(0.1f);
        // The capture is ready 0.1 s after the click. The same texture fills the thumbnail now and
        // the popup after death.
        Texture2D shot = BravomexAssets.Sources.CaptureScreenshot.instance.ScreenshotWithLogoTexture;
        Assert.NotNull(shot);
        Assert.True(game.manager.tempScreenshotParent.gameObject.activeSelf);
        Assert.Same(shot, game.manager.screenshotTempImage.texture);
        game.KillPlayer();
        game.host.Wait(2.5f);
        Assert.True(game.Shown(game.manager.screenShotPopUp));
        Assert.Same(shot, game.manager.screenshotImage.texture);
        game.Run("click closeScreenshot\nwait 1");
        Assert.False(game.Shown(game.manager.screenShotPopUp));
        Assert.True(game.Shown(game.manager.deadScene));
    }

    [Fact]
    public void HelpShowsTheTutorialAndClosingItReturnsToTheResults()
    {
        // IsFirstPlay starts the game on the results screen. Help opens the tutorial, which shows
        // its dash part after 0.6 s.
        Game game = Game.From(new[] { ("IsFirstPlay", 1) });
        game.Run("click help");
        Assert.True(game.Shown(game.manager.tutorialScene));
        Assert.False(game.Shown(game.manager.deadScene));
        game.Run("wait 0.6");
        Assert.True(game.manager.tutorialDash.activeSelf);
        game.Run("click closeTutorial");
        Assert.True(game.Shown(game.manager.deadScene));
        Assert.False(game.player.gameObject.activeSelf);
    }

    [Fact]
    public void TheLeaderboardButtonShowsTheBoards()
    {
        // The high score is sent before the game is built, so the boards printed by the
        // leaderboard button have an entry.
        SocialPlatformsManager.instance.SendHighscore(120);
        Game game = Game.From(new[] { ("IsFirstPlay", 1) });
        game.Run("click leaderboard");
        Assert.Contains("Leaderboards:", game.log.ToString());
        Assert.Contains("Highscore: ", game.log.ToString());
    }
}
