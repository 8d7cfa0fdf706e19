// The rules that the jobs rest on and that need no play: the object pools and the screenshot with its logo.
using System.Linq;
using BravomexAssets.Sources;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void AnAxeLeavesThePoolUntilItIsReturnedAndAnEmptyPoolGivesNull()
    {
        Game game = new Game();
        PoolManager pools = PoolManager.Instance;
        // Spawn with a position places and activates the axe, and Despawn deactivates it. A
        // despawned axe is not handed out again until it is returned to the pool.
        GameObject first = pools.Spawn("Axe", new Vector3(1f, 2f, 1f), Quaternion.identity);
        Assert.True(first.activeSelf);
        Assert.Equal(new Vector3(1f, 2f, 1f), first.transform.position);
        pools.Despawn(first);
        Assert.False(first.activeSelf);

        GameObject spawned;
        while ((spawned = pools.Spawn("Axe")) != null) Assert.NotSame(first, spawned);
        Assert.Contains("Scene contains maximum number of instances.", game.log.ToString());

        // Returning first makes it the only free axe. The next spawn gives it back, and the one
        // after gives null.
        pools.returnObjectToPool("Axe", first);
        Assert.Same(first, pools.Spawn("Axe"));
        Assert.Null(pools.Spawn("Axe"));
    }

    [Fact]
    public void SpawnActivatesAnInactivePieceAndDespawnFollowsTheTag()
    {
        Game game = new Game();
        PoolManager pools = PoolManager.Instance;
        // A spawned piece is active, listed in activeList, scaled to 3 and coloured from the
        // manager's colour list. Despawn deactivates it and drops it from the list.
        GameObject piece = pools.Spawn("Piece", Vector3.zero, Quaternion.identity);
        Assert.True(piece.activeInHierarchy);
        Assert.Contains(piece.transform, pools.activeList);
        Assert.Equal(new Vector3(3f, 3f, 3f), piece.transform.localScale);
        Assert.Contains(piece.GetComponent<SpriteRenderer>().color, game.manager.colorList);
        pools.Despawn(piece);
        Assert.False(piece.activeSelf);
        Assert.DoesNotContain(piece.transform, pools.activeList);

        Ninja fighter = game.fighters[0];
        fighter.transform.position = new Vector3(500f, 500f, 1f);
        // Despawning a fighter leaves it active: it comes back alive somewhere with x between -40
        // and 40.
        pools.Despawn(fighter.gameObject);
        Assert.True(fighter.gameObject.activeSelf);
        Assert.InRange(fighter.transform.position.x, -40f, 40f);
        Assert.False(fighter.isDead);
    }

    [Fact]
    public void TheScreenshotHasTheScreensSizeAndTheLogoInItsCorner()
    {
        Game game = new Game();
        CaptureScreenshot capture = CaptureScreenshot.instance;
        Texture2D before = capture.ScreenshotWithLogoTexture;
        // Starting the coroutine does not replace the texture right away. Only the Engine.Step
        // frame produces the new one.
        capture.StartCoroutine(capture.TakeScreenshotWithLogoCoroutine());
        Assert.Same(before, capture.ScreenshotWithLogoTexture);
        Engine.Step();
        Texture2D shot = capture.ScreenshotWithLogoTexture;
        Assert.Equal(Screen.width, shot.width);
        Assert.Equal(Screen.height, shot.height);
        // The logo is copied into the bottom-right corner. With a 1920-wide screen and a 200-wide
        // logo, logo pixel x 0 lands at x 1720, the logo's top-right pixel lands at x 1919, and
        // the pixel just left of the logo stays black.
        Assert.Equal(capture.logo.GetPixel(0, 0), shot.GetPixel(Screen.width - capture.logo.width, 0));
        Assert.Equal(capture.logo.GetPixel(capture.logo.width - 1, capture.logo.height - 1), shot.GetPixel(Screen.width - 1, capture.logo.height - 1));
        Assert.Equal(Color.black, shot.GetPixel(0, Screen.height - 1));
        Assert.Equal(Color.black, shot.GetPixel(Screen.width - capture.logo.width - 1, 0));
    }

    [Fact]
    public void ARagingFighterDeflectsAxesAndAnIdleAxeNeedsAFreeSlot()
    {
        Game game = new Game();
        // Picks three fighters that each have one slot and one axe. The raging one stands at the
        // origin and the thrower 3.5 units to its right, facing it.
        Ninja[] armed = game.fighters.Where(f => f.slotCount == 1 && f.ownedAxes.Count == 1 && !f.isRaging).Take(3).ToArray();
        Ninja thrower = armed[0], raging = armed[1], picker = armed[2];
        raging.rage();
        raging.transform.position = new Vector3(0f, 0f, 1f);
        thrower.transform.position = new Vector3(3.5f, 0f, 1f);
        thrower.direction = new Vector2(-1f, 0f);
        thrower.body.rotation = Quaternion.identity;
        Axe axe = thrower.ownedAxes[0];
        thrower.throwAxe();
        game.host.Wait(0.2f);
        Assert.False(raging.isDead);
        // After 0.2 s the raging fighter is alive and the axe is moving right, back toward the
        // thrower. By 0.6 s it lies idle and the thrower is alive too.
        Assert.True(axe.GetComponent<Rigidbody2D>().velocity.x > 0f);
        game.host.Wait(0.4f);
        Assert.True(axe.isIdle);
        Assert.False(thrower.isDead);

        // A picker whose only slot is full cannot take the idle axe. After throwing its own axe,
        // moving away for a frame and stepping back onto the axe, it picks it up.
        picker.transform.position = axe.transform.position;
        game.host.Wait(1f / 60f);
        Assert.True(axe.isIdle);
        Assert.DoesNotContain(axe, picker.ownedAxes);
        picker.throwAxe();
        picker.transform.position = new Vector3(60f, 60f, 1f);
        game.host.Wait(1f / 60f);
        picker.transform.position = axe.transform.position;
        game.host.Wait(1f / 60f);
        Assert.False(axe.isIdle);
        Assert.Contains(axe, picker.ownedAxes);
    }

    [Fact]
    public void AFighterNearAWallTurnsBackToTheMiddle()
    {
        Game game = new Game();
        Brain brain = game.fighters[0].GetComponent<Brain>();
        // Five units inside the right wall, the fighter must head left within 0.5 s.
        brain.transform.position = new Vector3(game.manager.max_x_position - 5f, 0f, 1f);
        game.host.Wait(0.5f);
        Assert.True(brain.transform.position.x < game.manager.max_x_position - 5f);
        // Five units above the bottom wall, one frame is enough to mark the fighter as on the edge
        // and point it straight up.
        brain.transform.position = new Vector3(0f, game.manager.min_y_position + 5f, 1f);
        game.host.Wait(1f / 60f);
        Assert.True(brain.isOnEdge);
        Assert.Equal(new Vector2(0f, 1f), brain.direction);
    }

    [Fact]
    public void WithoutTheCrossPromotionServiceTheFailureIsLoggedAndTheGamePlays()
    {
        // Game's default URL points at loopback port 9. Within 0.1 s the failed request is logged,
        // and the game still plays without the icon.
        Game game = new Game();
        game.host.Wait(0.1f);
        Assert.Contains("CrossPromotion request failed", game.log.ToString());
        Assert.False(game.scene.crossPromotion.IsAdLoaded());
        game.scene.crossPromotion.ShowStorePage();
        Assert.DoesNotContain("OpenURL", game.log.ToString());
        game.Play();
        Assert.True(game.Shown(game.manager.inGameScene));
    }
}
