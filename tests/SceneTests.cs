/*
 * Each test builds a fresh Scene and drives it through Step or by sending engine messages and
 * frames directly, then checks prefs, UI text, the sounds recorded in MasterAudio.played and the
 * open windows. The constructor logs out of VK and empties prefs and the sound record first,
 * because all three are static and would carry over between tests. Sending and the version check
 * talk to ContestServer instances on loopback ports.
 */
using System;
using System.IO;
using System.Linq;
using com.playGenesis.VkUnityPlugin;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class SceneTests
{
    readonly Scene s;

    public SceneTests()
    {
        VkApi.VkApiInstance.Logout();
        Eprefs.DeleteAll();
        MasterAudio.played.Clear();
        s = new Scene();
    }

    string[] OpenWindows() => s.Gui.windows.Where(w => w.activeSelf).Select(w => w.name).ToArray();

    [Fact]
    public void ClickPlaysTheButtonsSound()
    {
        s.Step("click=Swoosh_2");
        Assert.Equal(new[] { "Swoosh_2" }, MasterAudio.played);
    }

    [Fact]
    public void CoinCountsOnceUntilPooledAndReEnabled()
    {
        GameObject coin = s.Coins[0].gameObject;
        Collider2D player = s.Player.GetComponent<Collider2D>();
        coin.SendMessage("OnTriggerEnter2D", player);
        // A second trigger before any frame still counts once: the expected MoneyCount is 1 with
        // one coin sound.
        coin.SendMessage("OnTriggerEnter2D", player);
        Assert.Equal(1, (int)Eprefs.GetInt("MoneyCount"));
        Assert.Equal("1", s.Game.ingamePanel.coinsText.text);
        Assert.Equal(1, s.Coins[0].CoinEffect.values["state"]);
        Assert.Equal(new[] { "coin" }, MasterAudio.played);

        // The frames let Run send CreateEffect to the coin, whose Animator state is 1; afterwards
        // the coin must be pooled.
        s.Run();
        Assert.False(coin.activeSelf);
        Assert.Contains(coin, s.Game.inactiveCoins);

        // SetActive(true) sends OnEnable to the Animator too, clearing its values, and the coin
        // counts again, for 2 in all.
        coin.SetActive(true);
        coin.SendMessage("OnTriggerEnter2D", player);
        Assert.Equal(2, (int)Eprefs.GetInt("MoneyCount"));
    }

    [Fact]
    public void FlyingPlayerDrawsInOnlyVisibleCoins()
    {
        Vector3 hidden = s.Coins[1].transform.position;
        s.Step("fly");
        Assert.Equal(1, (int)Eprefs.GetInt("MoneyCount"));
        // Coin 0 starts at x = 2 and must end nearer the player, who stays at the origin, and then
        // be pooled.
        Assert.True(s.Coins[0].transform.position.x < 2);
        Assert.False(s.Coins[0].gameObject.activeSelf);
        Assert.Equal(hidden, s.Coins[1].transform.position);

        // Pooled while a restarted draw-in runs, then re-enabled: drawn in again.
        s.Player.flying = true;
        // 40 frames are 0.8 s of game time with flying set and coins 1 and 2 visible again.
        for (int i = 0; i < 40; i++) Engine.Frame();
        s.Run();
        s.Coins[1].gameObject.SetActive(true);
        s.Step("fly");
        // The expected 4 is coin 0, coins 1 and 2 drawn in during those frames, and coin 1 once
        // more after re-enabling.
        Assert.Equal(4, (int)Eprefs.GetInt("MoneyCount"));
    }

    [Fact]
    public void SpringLaunchesOnlyAFallingPlayer()
    {
        s.Step("spring");
        Assert.Equal(2.2f, s.Player.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Equal(true, s.Spring.Anim.values["spring"]);
        Assert.Equal(new[] { "prugina" }, MasterAudio.played);

        s.Step("spring-up");
        Assert.Equal(1f, s.Player.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Single(MasterAudio.played);
    }

    [Fact]
    public void PropellerFadesItsLoopInAndOut()
    {
        AudioSource loop = s.Propeller.LoopSoundSource;
        float start = Time.time;
        s.Propeller.EnableDisableHeadPropeller(true);
        Assert.True(s.Propeller.thisGO.activeSelf && s.Propeller.PS.isPlaying && loop.isPlaying);
        Assert.Equal(0f, loop.volume);
        for (int i = 0; i < 12; i++) Engine.Frame();
        // 12 frames are 0.24 s of game time, so the volume is expected part way up its fade.
        Assert.InRange(loop.volume, 0.1f, 0.25f);
        Engine.RunUntilIdle();
        Assert.Equal(s.Propeller.MaxLoopVolume, loop.volume);
        Assert.InRange(Time.time - start, 0.49f, 0.55f);

        s.Step("propeller-off");
        Assert.Equal(0f, loop.volume);
        Assert.False(s.Propeller.thisGO.activeSelf || s.Propeller.PS.isPlaying || loop.isPlaying);
    }

    [Fact]
    public void TimerSetsNothingOutsideTheStages()
    {
        s.Step("timer");
        Assert.Equal(0, s.Game.ConcursStage);
        Assert.Null(s.Timer.timer.text);
    }

    [Fact]
    public void LoginFromTheButtonAndLogout()
    {
        File.WriteAllText("account.json", "{\"id\": 7, \"first_name\": \"Ivan\", \"last_name\": \"Petrov\", \"mobile_phone\": \"1\", \"email\": \"i@mail.test\"}");
        // Set by hand just before the step, since each frame's InternetChecker.Update recomputes
        // it from the network interfaces.
        InternetChecker.internetConnectBool = true;
        s.Step("login=account.json");
        Assert.Equal("Ivan", s.Vk.Me.first_name);
        Assert.Equal("i@mail.test", s.Vk.Me.email);
        Assert.Equal(new[] { "ConfirmSignUp", "Loading" }, OpenWindows());

        s.Step("logout");
        Assert.Null(s.Vk.Me);

        Eprefs.SetBool("UserComplete", true);
        InternetChecker.internetConnectBool = true;
        s.Step("login=account.json");
        Assert.True(s.Game.ConcursMode && s.Game.ingamePanel.gameObject.activeSelf);

        s.Step("logout");
        InternetChecker.internetConnectBool = false;
        s.Step("login=account.json");
        Assert.Contains("CheckWeb", OpenWindows());
        Assert.False(VkApi.VkApiInstance.IsUserLoggedIn);
    }

    [Fact]
    public void SendShowsThePlaceOrTheError()
    {
        s.Step("score=340");
        s.Step("send");
        s.Step("score=120");
        s.Step("send");
        // The server ranks each posted score among all so far: for 120 after 340, one score is
        // higher, so the place is 2.
        Assert.Equal("2", s.Gui.GetWindowObject(Windows.ConcursSendRecord).GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(Eprefs.GetBool("StageSend0"));
        Assert.DoesNotContain("SendError", OpenWindows());

        // Nothing listens on a fresh free port, so the next send fails to connect and must open
        // SendError.
        Eprefs.SetString("ConcursUrl", "http://127.0.0.1:" + ContestServer.FreePort() + "/");
        s.Step("send");
        Assert.Contains("SendError", OpenWindows());
    }

    [Theory]
    [InlineData("https://127.0.0.1:9/next", "https://127.0.0.1:9/next")]
    [InlineData("not a url", null)]
    public void CheckVersionTakesOnlyANewHttpsUrl(string answer, string expected)
    {
        // This server answers answer on GET; CHECK_URL is read in the Scene constructor and
        // cleared right after, so other tests use the default.
        Environment.SetEnvironmentVariable("CHECK_URL", new ContestServer(answer).Url + "url.txt");
        Scene scene = new Scene();
        Environment.SetEnvironmentVariable("CHECK_URL", null);
        // An https answer replaces ConcursUrl; text that is not a URL leaves the value the Scene
        // seeded from its own server.
        Assert.Equal(expected ?? scene.Server.ContestUrl, (string)Eprefs.GetString("ConcursUrl"));
    }
}
