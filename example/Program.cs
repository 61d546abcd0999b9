// The start: does the engine's part for the game's scripts. It builds the scene, then runs each step named
// on the command line as the engine would deliver it and prints the state that the steps change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;

// Building the scene clears the engine, creates the objects and runs frames until idle, so the
// first step starts after the active scripts have had Start.
Scene scene = new Scene();
foreach (string step in args)
{
    if (scene.Step(step)) Console.WriteLine(step + ": " + scene.State());
}
// Writes every pref held in memory to prefs.json in the working directory, so the values the steps
// changed are there at the next start.
ObscuredPrefs.Save();

// The game's objects, built as its scene would build them.
public class Scene
{
    public ContestServer Server = new ContestServer();
    public GameManager Game;
    public GUIManager Gui;
    public Player Player;
    public CoinPowerup[] Coins;
    public SpringScript Spring;
    public HeadPropellerAnim Propeller;
    public Button Button, LoginButton;
    public ClickButtonSound ClickSound;
    public CoolDownTimer Timer;
    public VKcontroller Vk;

    public Scene()
    {
        // Sends OnDisable and OnDestroy to the previous scene's behaviours and drops them and
        // their coroutines; the tests build one Scene each in the same process.
        Engine.Clear();
        // Seeded before any script is added; CheckVersionTakesOnlyANewHttpsUrl expects this value
        // to stay when the checked answer is not an https URL.
        Eprefs.SetString("ConcursUrl", Server.ContestUrl);

        Game = new GameObject("GameManager").AddComponent<GameManager>();
        GameObject player = new GameObject("Player") { tag = "Player" };
        Player = Game.player = player.AddComponent<Player>();
        // The spring steps set this body's velocity, and the Collider2D is the argument the coin
        // and spring steps pass to OnTriggerEnter2D.
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        GameObject panel = new GameObject("IngamePanel");
        // Inactive before UI_Ingame is added, so the panel gets no OnEnable and no frames until
        // SetConcursModeAndPlay activates it.
        panel.SetActive(false);
        Game.ingamePanel = panel.AddComponent<UI_Ingame>();
        Game.ingamePanel.coinsText = panel.AddComponent<Text>();

        Gui = new GameObject("GUIManager").AddComponent<GUIManager>();
        // One object per Windows name in declaration order, so the index that GetWindowObject
        // casts from the enum finds the right one; all start closed.
        Gui.windows = Enum.GetNames<Windows>().Select(n => new GameObject(n)).ToArray();
        foreach (GameObject w in Gui.windows) w.SetActive(false);
        GameObject record = Gui.GetWindowObject(Windows.ConcursSendRecord);
        record.AddComponent<UI_ConcursSendRecord>().recordText = record.AddComponent<Text>();

        Coins = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject coin = new GameObject("Coin" + i);
            // Coins sit at x = 2, 3 and 4 on y = 5; the fly test expects coin 0 to end below x =
            // 2.
            coin.transform.position = new Vector3(2 + i, 5, 0);
            coin.AddComponent<Renderer>();
            CoinPowerup powerup = coin.AddComponent<CoinPowerup>();
            powerup.CoinEffect = coin.AddComponent<Animator>();
            return powerup;
        }).ToArray();

        GameObject spring = new GameObject("Spring");
        Spring = spring.AddComponent<SpringScript>();
        Spring.Anim = spring.AddComponent<Animator>();

        GameObject head = new GameObject("HeadPropeller");
        Propeller = head.AddComponent<HeadPropellerAnim>();
        Propeller.thisGO = new GameObject("Propeller");
        Propeller.thisGO.SetActive(false);
        Propeller.PS = Propeller.thisGO.AddComponent<ParticleSystem>();
        Propeller.LoopSoundSource = head.AddComponent<AudioSource>();

        GameObject button = new GameObject("Button");
        Button = button.AddComponent<Button>();
        ClickSound = button.AddComponent<ClickButtonSound>();

        GameObject timer = new GameObject("Timer");
        timer.SetActive(false);
        Timer = timer.AddComponent<CoolDownTimer>();
        Timer.timer = timer.AddComponent<Text>();

        // Its Update rewrites InternetChecker.internetConnectBool from the network interfaces each
        // frame, so a value set by hand lasts only until the next frame.
        new GameObject("InternetChecker").AddComponent<InternetChecker>();
        Vk = new GameObject("VKcontroller").AddComponent<VKcontroller>();
        // Set after AddComponent but before Run, so VKcontroller's Start, sent in the first frame,
        // sees it; by default the local server's GET answer is the contest URL.
        Vk.CheckUrl = Environment.GetEnvironmentVariable("CHECK_URL") ?? Server.Url + "url.txt";
        LoginButton = new GameObject("VKLoginButton").AddComponent<Button>();
        LoginButton.onClick.AddListener(Vk.Login);
        Run();
    }

    // Frames until nothing waits; a coin's effect animation ends at once, and its event calls CreateEffect.
    public void Run()
    {
        Engine.RunUntilIdle(() =>
        {
            // GetValueOrDefault gives null for a coin whose Animator has no state yet, and the
            // pattern is 1 matches only a boxed int 1.
            foreach (CoinPowerup c in Coins.Where(c => c.gameObject.activeSelf && c.CoinEffect.values.GetValueOrDefault("state") is 1))
                c.gameObject.SendMessage("CreateEffect");
        });
    }

    public bool Step(string step)
    {
        // Splits at the first '=' only: "click=Swoosh_2" gives ["click", "Swoosh_2"]; click, login
        // and score read the second part and throw without one.
        string[] s = step.Split('=', 2);
        // The first active coin in array order, or null once all are pooled, in which case the
        // coin step does nothing.
        CoinPowerup next = Coins.FirstOrDefault(c => c.gameObject.activeSelf);
        Collider2D player = Player.GetComponent<Collider2D>();
        switch (s[0])
        {
            case "click": ClickSound.sound = Enum.Parse<Sounds>(s[1]); Button.onClick.Invoke(); break;
            case "coin": next?.gameObject.SendMessage("OnTriggerEnter2D", player); break;
            case "fly":
                foreach (CoinPowerup c in Coins) c.GetComponent<Renderer>().isVisible = c == next;
                Player.flying = true;
                Run();
                Player.flying = false;
                foreach (CoinPowerup c in Coins) c.GetComponent<Renderer>().isVisible = true;
                break;
            case "spring":
            case "spring-up":
                // The spring step makes the player fall (vy = -1) and spring-up makes it rise (vy
                // = 1); the test expects only the falling one to be launched.
                Player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, s[0] == "spring" ? -1 : 1);
                Spring.gameObject.SendMessage("OnTriggerEnter2D", player);
                break;
            case "propeller-on": Propeller.EnableDisableHeadPropeller(true); break;
            case "propeller-off": Propeller.EnableDisableHeadPropeller(); break;
            case "swoosh": Propeller.PlaySwooshSound(); break;
            case "timer": Timer.gameObject.SetActive(true); break;
            case "config":
                ConfigGame config = ConfigManager.GetConfig();
                Console.WriteLine("config: MarketDistance=" + config.MarketDistance + " MarketLocations=" + config.MarketLocations.Count);
                break;
            // The account file's JSON goes into VkApi.account before the click, because Login
            // parses it on a later frame.
            case "login": VkApi.account = File.ReadAllText(s[1]); LoginButton.onClick.Invoke(); break;
            case "logout": Vk.Logout(); break;
            case "score": Game.score = int.Parse(s[1]); break;
            case "send": Vk.SentActionInfo(); break;
            default: Console.Error.WriteLine("unknown step: " + step); return false;
        }
        // Frames run after every step, so answers delivered on later frames and web requests
        // finish before State is read.
        Run();
        return true;
    }

    public string State() => $"MoneyCount={Eprefs.GetInt("MoneyCount")} shown={Game.ingamePanel.coinsText.text}"
        + $" activeCoins={Coins.Count(c => c.gameObject.activeSelf)} vy={Player.GetComponent<Rigidbody2D>().velocity.y}"
        + $" propeller={Propeller.thisGO.activeSelf} volume={Propeller.LoopSoundSource.volume:0.00}"
        + $" windows=[{string.Join(",", Gui.windows.Where(w => w.activeSelf).Select(w => w.name))}] stage={Game.ConcursStage}"
        + $" timer='{Timer.timer.text}' user={(Vk.Me == null ? "none" : Vk.Me.first_name + " " + Vk.Me.last_name)}"
        + $" concurs={Game.ConcursMode} record='{Gui.GetWindowObject(Windows.ConcursSendRecord).GetComponent<Text>().text}'";
}
