// The cross-promotion icon against the stand-in service, started on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DalraVo.Crosspromotion;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance of this class for each test and disposes it afterwards, so every
/// test starts its own server process and kills it when the test ends.
/// </summary>
public class CrossPromotionTests : IDisposable
{
    readonly Process server;
    readonly StringBuilder received = new StringBuilder();
    readonly string url;

    public CrossPromotionTests()
    {
        // Port 0 lets the system choose a free loopback port. The listener is stopped right away
        // so the server process, which gets that port number on its command line, can bind it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "CrossPromotionServer.dll") + " " + port)
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        server = Process.Start(start);
        // Output lines arrive on another thread while the test reads them through Received, so
        // both sides lock the same builder.
        server.OutputDataReceived += (sender, e) => { lock (received) received.AppendLine(e.Data); };
        server.BeginOutputReadLine();
        // Waits for the server to print "listening", for up to about five seconds, so no request
        // is sent before it accepts connections.
        Assert.True(Until(() => Received().Contains("listening")));
    }

    public void Dispose()
    {
        server.Kill();
        server.WaitForExit();
    }

    string Received() { lock (received) return received.ToString(); }

    /// <summary>
    /// Checks done every 50 ms for at most 100 tries (about five seconds) and returns the last
    /// check. For example, a condition that turns true at 120 ms fails the checks at 0, 50 and 100
    /// ms and ends the loop at about 150 ms.
    /// </summary>
    static bool Until(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
        return done();
    }

    /// <summary>
    /// IsFirstPlay in the saves starts the game on the results screen. One second on the host gives
    /// the request to url with key time to finish.
    /// </summary>
    static Game Results(string url, string key)
    {
        Game game = Game.From(new[] { ("IsFirstPlay", 1) }, url, key);
        game.host.Wait(1f);
        return game;
    }

    [Fact]
    public void AFillSlidesTheIconInAndAClickOpensTheStore()
    {
        Game game = Results(url, "demo-key");
        RectTransform button = game.scene.buttons.Find(b => b.name == "crossPromotion").GetComponent<RectTransform>();
        Assert.True(game.scene.crossPromotion.IsAdLoaded());
        // The message puts the game's log, with its "====>" markers removed, after the position,
        // so a failure shows what the game printed.
        Assert.True(110f == button.anchoredPosition.x, button.anchoredPosition.x + game.log.ToString().Replace("====>", ""));
        Assert.Same(game.scene.crossPromotion.GetAdTexture(), button.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.texture);
        Assert.Equal(64, game.scene.crossPromotion.GetAdTexture().width);
        Assert.Contains("request bundle_id=" + Application.identifier, Received());

        Assert.True(game.host.Click("crossPromotion"));
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.placeholder", game.log.ToString());
        Assert.True(game.scene.crossPromotion.IsAdShowed());
        Assert.True(Until(() => Received().Contains("click bundle_id=" + Application.identifier)));
        // Takes the text after the first "req_id=" up to the end of that line, the request id the
        // server logged for the fill. The click report must carry the same id.
        string requestId = Received().Split("req_id=")[1].Split('\n')[0].Trim();
        Assert.Contains("click bundle_id=" + Application.identifier + " session_id=1 req_id=" + requestId, Received());

        // An icon that starts while no handler is there opens the store of the handler that comes after it.
        game = Game.From(new[] { ("TutorialSeen", 1) }, url, "demo-key");
        // The handler is cleared while a game is played and lost, then set again once the results
        // show. The click must then go through the handler that was set later.
        CrossPromotionHandler.Instance = null;
        game.Play();
        game.KillPlayer();
        game.host.Wait(2.5f);
        Assert.True(game.Shown(game.manager.deadScene));
        CrossPromotionHandler.Instance = game.scene.crossPromotion;
        Assert.True(game.scene.crossPromotion.IsAdLoaded());
        Assert.True(game.host.Click("crossPromotion"));
        Assert.DoesNotContain("Exception", game.log.ToString());
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.placeholder", game.log.ToString());
    }

    [Fact]
    public void AnEmptyKeyIsLoggedAndTheIconStaysAway()
    {
        // With an empty key the server answers 401. The icon keeps its hidden position at -110,
        // and clicking it opens nothing.
        Game game = Results(url, "");
        Assert.Contains("CrossPromotion error 401: missing API key", game.log.ToString());
        Assert.False(game.scene.crossPromotion.IsAdLoaded());
        Assert.Equal(-110f, game.scene.buttons.Find(b => b.name == "crossPromotion").GetComponent<RectTransform>().anchoredPosition.x);
        game.host.Click("crossPromotion");
        Assert.DoesNotContain("OpenURL", game.log.ToString());
    }
}
