// The race's menu side: start-up and extra data, menu, loading, game over and ranks, revive and
// gold by ads, sound, help, debug helpers; then the rules they rest on.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceMenuTests
{
    const string Over = "/GameGUI/Canvas/GameDlg/OverDlg", SelectGold = "/Canvas/SelectCarDlg/Gold";
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAYAAAAECAIAAAAiZtkUAAAAV0lEQVR42gFMALP/AADhwu3Or9q7nMeoibSVdqGCYwAZ+tsG58jz1LXgwaLNro+6m3wAMhP0HwDhDO3O+dq75seo07SVAEssDTgZ+iUG5xLz1P/gwezNrrUKLHkIAUo6AAAAAElFTkSuQmCC";

    // The race from its first scene, with saved prefs set first; again: the same prefs file as the last session.
    static void Launch(Action prefs = null, bool again = false)
    {
        // The prefs path is read before World.Fresh so that, with again set, it can be put back
        // afterwards and the new session reads the file the previous one saved; without again, the
        // path that Fresh leaves is kept.
        string path = Host.PlayerPrefsPath;
        World.Fresh();
        if (again) Host.PlayerPrefsPath = path;
        // ResetStatics takes field name and value pairs; clearing LocalDB's cached extra data,
        // promotion URLs and callback keeps one test's server reply from carrying over into the
        // next.
        World.ResetStatics(typeof(LocalDB), "extraData", "", "promotionUrl", "", "promotionImgUrl", "",
            "getExtraDataCallBack", null);
        // The caller's prefs are written and saved before Program.Start, so the race reads them as
        // saved data when it starts.
        prefs?.Invoke();
        PlayerPrefs.Save();
        Program.Start("race");
        Host.LoadScene("MainMenu");
        // One frame runs after MainMenu loads, so the menu has had a frame before the caller taps
        // or checks anything.
        Host.Frames(1);
    }

    /// <summary>
    /// The strings are inserted as they are, without escaping, so callers pass JSON-ready text; for
    /// example Extra(2, "", "u") gives {"Version": 2, "PromotionImg": "", "PromotionUrl": "u"}.
    /// </summary>
    static string Extra(int version, string img, string url) =>
        "{\"Version\": " + version + ", \"PromotionImg\": \"" + img + "\", \"PromotionUrl\": \"" + url + "\"}";

    /// <summary>
    /// A version 1 reply with no image or URL is enough to make the menu answer taps; without any
    /// reply the menu stays inert, as the last test shows.
    /// </summary>
    static void Ready() => Host.ServerExtra(Extra(1, "", ""));

    static void Run(params string[] lines) { foreach (string l in lines) Program.Run(l); }

    // The object at a path, active or not (its root is active).
    static GameObject At(string path)
    {
        // GameObject.Find only sees active objects, so just the root is looked up that way and the
        // rest goes through Transform.Find, which also reaches inactive children; for
        // "/Canvas/MainMenu/PlayBtn" the root is "/Canvas" and the child path is
        // "MainMenu/PlayBtn". A path must have at least two segments, since IndexOf returns -1
        // otherwise and Substring throws.
        int i = path.IndexOf('/', 1);
        Transform root = GameObject.Find(path.Substring(0, i)).transform;
        return root.Find(path.Substring(i + 1)).gameObject;
    }

    static string Txt(string path) => At(path).GetComponent<Text>().text;
    static string Label(string path) => At(path).GetComponent<UILabel>().text;
    static AudioSource Audio(string path) => At(path).GetComponent<AudioSource>();
    /// <summary>
    /// Only log lines that match exactly are counted, so a prefix or a line with extra text does
    /// not count.
    /// </summary>
    static int Count(string line) => Host.Log.FindAll(l => l == line).Count;

    /// <summary>
    /// done is checked before each frame, so the loop stops as soon as it holds; with frames 600 at
    /// most 600 frames run, and the final assert fails the test if it still does not hold.
    /// </summary>
    static void Until(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Frames(1);
        Assert.True(done());
    }

    // From the menu into a running race.
    static Game Race()
    {
        // Loads the Game scene, waits a second and clicks, then gives the game up to 600 frames to
        // reach ST_RUN.
        Run("scene Game", "wait 1", "click");
        Until(() => Game.Instance.state == Game.ST_RUN, 600);
        return Game.Instance;
    }

    /// <summary>
    /// Starts with no server reply and checks that the SDK is initialised once, then that a reply's
    /// version, image and URL are saved and the image is shown, and that Global survives a scene
    /// round trip.
    /// </summary>
    [Fact]
    public void StartUpStoresTheExtraDataAndShowsThePromotion()
    {
        string png = Path.Combine(Path.GetTempPath(), "race-menu-promo.png");
        // The image is written to a temp file so the reply can point at it with a file URL; the
        // test expects the loaded texture to be 6 pixels wide.
        File.WriteAllBytes(png, Convert.FromBase64String(Png));
        Launch();
        Assert.True(At("/Canvas/MainMenu/PlayBtn").GetComponent<Animation>().isPlaying);
        Assert.Contains("Log: RiseSdk: CloseBanner", Host.Log);
        Assert.Equal(1, Count("Log: RiseSdk: Init"));
        Host.ServerExtra(Extra(3, "file://" + png, "https:\\/\\/example.com\\/more"));
        Host.Frames(2);
        Assert.Equal(3, PlayerPrefs.GetInt("VerExtDt"));
        Assert.Equal("file://" + png, PlayerPrefs.GetString("MktImgUrl"));
        Assert.Equal("https://example.com/more", PlayerPrefs.GetString("MktUrl"));
        Assert.Equal(6, At("/Canvas/MainMenu/Promotion").GetComponent<RawImage>().texture.width);
        Run("wait 0.5");
        // A second Init shows up half a second after the reply.
        Assert.Equal(2, Count("Log: RiseSdk: Init"));
        Global global = Global.instance;
        Run("scene Game", "scene MainMenu", "wait 1");
        Assert.Same(global, Global.instance);
        Assert.Equal(3, Count("Log: RiseSdk: Init")); // the menu's own; InitTaltetix does not init again
    }

    /// <summary>
    /// Gold is stored as SALT plus the amount, so a saved SALT + 1234 shows as 1234 on the
    /// car-select dialog; Escape closes that dialog first and only quits from the bare menu.
    /// </summary>
    [Fact]
    public void MenuPlayShowsTheSavedGold_MoreReachesTheSdk_EscapeQuits()
    {
        Launch(() => PlayerPrefs.SetInt(".gold", LocalDB.SALT + 1234));
        Ready();
        Run("tap /Canvas/MainMenu/PlayBtn");
        Assert.True(Audio("/AudioPlayer/Sound/click").isPlaying);
        Assert.False(At("/Canvas/MainMenu").activeSelf);
        Assert.Equal("1234", Txt(SelectGold));
        Run("key Escape");
        Assert.False(At("/Canvas/SelectCarDlg").activeSelf);
        Assert.True(At("/Canvas/MainMenu").activeSelf);
        Run("tap /Canvas/MainMenu/MoreBtn");
        Assert.Contains("Log: RiseSdk: ShowMore", Host.Log);
        Run("key Escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void LoadingShowsThePercentUntilTheGameIsIn()
    {
        Launch();
        Ready();
        Run("tap /Canvas/MainMenu/PlayBtn", "tap /Canvas/SelectCarDlg/PlayBtn");
        // The loading text starts at 0% and goes up by 30 each frame; the Game level is in on the
        // third frame.
        Assert.Equal("0%", Txt("/Canvas/Loading/num"));
        Run("frames 1");
        Assert.Equal("30%", Txt("/Canvas/Loading/num"));
        Run("frames 1");
        Assert.Equal("60%", Txt("/Canvas/Loading/num"));
        Run("frames 1");
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("/GameGUI/Canvas"));
    }

    [Fact]
    public void GameOverSavesScoreAndGold_RankDlgListsTheRanks()
    {
        // Two saved ranks go around the player's score: Ann's 900000 stays above it and Bob's 1
        // below, since the score is checked to be more than 1.
        Launch(() => PlayerPrefs.SetString(".ranklist", "[{\"name\":\"Ann\",\"score\":900000},{\"name\":\"Bob\",\"score\":1}]"));
        Game game = Race();
        Run("tap /GameGUI/Canvas/NitroBtn", "wait 2");
        // Setting ST_OVER directly is enough to show the game-over dialog and save the gold and
        // the new rank.
        game.state = Game.ST_OVER;
        int score = (int)Global.m_score;
        Assert.True(score > 1);
        Assert.True(At(Over).activeSelf);
        Assert.Equal(LocalDB.gold + LocalDB.SALT, PlayerPrefs.GetInt(".gold"));
        Assert.Contains("{\"name\":\"Player1\",\"score\":" + score + "}", PlayerPrefs.GetString(".ranklist"));

        // Back from the game the car-select dialog is what is open, so its back button is tapped
        // before the rank button.
        Run("scene MainMenu", "tap /Canvas/SelectCarDlg/BackBtn", "tap /Canvas/MainMenu/RankBtn");
        // Row names add a two-digit index to this prefix, so the first row is Item00 and the third
        // Item02; Item03 stays inactive because only three ranks exist.
        string row = "/Canvas/RankDlg/DragPanel/ItemLayer/Item0";
        Assert.Equal(new[] { "1", "Ann", "900000" }, new[] { Label(row + "0/idx"), Label(row + "0/namefield"), Label(row + "0/score") });
        Assert.Equal(new[] { "2", "Player1", "" + score }, new[] { Label(row + "1/idx"), Label(row + "1/namefield"), Label(row + "1/score") });
        Assert.Equal("Bob", Label(row + "2/namefield"));
        Assert.False(At(row + "3").activeSelf);
        Run("tap /Canvas/RankDlg/backBtn");
        Assert.False(At("/Canvas/RankDlg").activeSelf);
        Assert.True(At("/Canvas/MainMenu").activeSelf);
    }

    [Fact]
    public void ReviveByAd_FailedToasts_FinishedHidesOverDlg_ResumeCountsDownAgain()
    {
        Launch();
        Game game = Race();
        game.carLife = 0; // as the last crash leaves it
        game.state = Game.ST_OVER;
        int got = 0;
        // Without a queued ad result the revive ad fails: a toast is logged, the callback gets 0
        // and the game-over dialog stays.
        Global.getFreeRevive(g => got = g);
        Assert.Contains("Log: RiseSdk: Toast Fails free Revive ", Host.Log);
        Assert.Equal(0, got);
        Assert.True(At(Over).activeSelf);
        // "ad finished" lets the next ad succeed, so the following call pays 300 and hides the
        // game-over dialog.
        Run("ad finished");
        Global.getFreeRevive(g => got = g);
        Assert.Equal(300, got);
        Assert.False(At(Over).activeSelf);
        game.WatchAdResume();
        Assert.Equal(1, game.carLife);
        Assert.Equal(Game.ST_COUNTDOWN, game.state);
        Assert.True(At("/GameGUI/Canvas/CountDown").activeSelf);
        Run("wait 1", "click");
        // After the revive countdown the race returns to ST_RUN within 900 frames and the resume
        // flag is cleared.
        Until(() => game.state == Game.ST_RUN, 900);
        Assert.False(game.isWatchAdResume);
    }

    [Fact]
    public void FreeGoldRateAndNotEnoughGoldDialogs()
    {
        Launch();
        Ready();
        // The ad result is queued before the watch button is tapped; the free ad pays 500.
        Run("tap /Canvas/MainMenu/PlayBtn", "tap /Canvas/SelectCarDlg/FreeBtn", "ad finished", "tap /Canvas/FreeDlg/WatchBtn");
        Assert.Equal("500", Txt(SelectGold));
        Assert.Equal(LocalDB.SALT + 500, PlayerPrefs.GetInt(".gold"));
        // Rating pays 3000 (500 to 3500) and sets .rated, and the rate button stays hidden when
        // the free dialog is opened again.
        Run("tap /Canvas/FreeDlg/RateBtn");
        Assert.Equal("3500", Txt(SelectGold));
        Assert.Equal(1, PlayerPrefs.GetInt(".rated"));
        Assert.False(At("/Canvas/FreeDlg/RateBtn").activeSelf);
        Run("tap /Canvas/FreeDlg/backBtn");
        Assert.False(At("/Canvas/FreeDlg").activeSelf);
        Run("tap /Canvas/SelectCarDlg/FreeBtn");
        Assert.False(At("/Canvas/FreeDlg/RateBtn").activeSelf);

        // The not-enough-gold ad pays 300, from 3500 to 3800.
        Run("tap /Canvas/SelectCarDlg/GoldBtn", "ad finished", "tap /Canvas/NotEnoughGoldDlg/Background/ComfirmBtn");
        Assert.Equal("3800", Txt(SelectGold));
        Assert.False(At("/Canvas/NotEnoughGoldDlg").activeSelf); // closed at once, not tweened away

        Run("tap /Canvas/SelectCarDlg/BackBtn", "tap /Canvas/MainMenu/RateBtn");
        Transform bg = At("/Canvas/RateDlg/Background").transform;
        // The rate dialog's background starts above its rest position and reaches y 0 within 0.4
        // seconds.
        Assert.True(bg.localPosition.y > 0);
        Run("tap /Canvas/MainMenu/PlayBtn", "wait 0.4"); // its collider is off under the dialog
        Assert.False(At("/Canvas/SelectCarDlg").activeSelf);
        Assert.Equal(0f, bg.localPosition.y);
        Run("tap /Canvas/RateDlg/Background/ComfirmBtn", "tap /Canvas/RateDlg/Background/CancelBtn", "wait 0.3");
        // Two Rate calls reach the SDK over the whole test, and the play button's collider is
        // enabled again once the dialog is gone.
        Assert.Equal(2, Count("Log: RiseSdk: Rate"));
        Assert.False(At("/Canvas/RateDlg").activeSelf);
        Assert.True(At("/Canvas/MainMenu/PlayBtn").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void SoundToggleSavesSwapsAndSilences_MusicAndSirenFollow()
    {
        World.Fresh();
        // Program.Main reads commands from the console; this input holds one tap, so the program
        // quits when it ends and the sound choice is saved to prefs.
        Console.SetIn(new StringReader("tap /Canvas/MainMenu/SoundBtn\n"));
        Program.Main(new[] { "race" }); // the input just ends: the program quits and the choice is saved
        // again reuses that prefs file, so the new session starts with sound off, the icons
        // swapped and the click sound silent.
        Launch(null, true);
        Ready();
        Assert.True(LocalDB.soundOff);
        Assert.False(At("/Canvas/MainMenu/SoundBtn/On").activeSelf);
        Assert.True(At("/Canvas/MainMenu/SoundBtn/Off").activeSelf);
        Run("tap /Canvas/MainMenu/PlayBtn");
        Assert.False(Audio("/AudioPlayer/Sound/click").isPlaying);
        Run("tap /Canvas/SelectCarDlg/BackBtn", "tap /Canvas/MainMenu/SoundBtn");
        Assert.False(LocalDB.soundOff);
        Assert.True(At("/Canvas/MainMenu/SoundBtn/On").activeSelf);

        // The siren is the police car's AudioSource and bg1 the game music; both follow the
        // in-game sound button, and with sound off the siren is disabled as well as stopped.
        AudioSource siren = Race().policeCar.GetComponent<AudioSource>(), bg = Audio("/AudioPlayer/Music/bg1");
        Run("wait 0.5");
        Assert.True(bg.isPlaying);
        Run("tap /GameGUI/Canvas/SoundBtn");
        Assert.True(LocalDB.soundOff);
        Assert.False(bg.isPlaying);
        Assert.False(siren.enabled || siren.isPlaying);
        Run("tap /GameGUI/Canvas/SoundBtn");
        Assert.True(bg.isPlaying);
        Assert.True(siren.enabled);
    }

    [Fact]
    public void HelpBackButtonAndEscapeReturnToTheMenu()
    {
        // Both the help dialog's back button and Escape return to the menu, and Escape here does
        // not request a quit.
        Launch();
        Run("tap /Canvas/MainMenu/HelpBtn");
        Assert.True(At("/Canvas/HelpDlg").activeSelf);
        Run("tap /Canvas/HelpDlg/backBtn");
        Assert.True(Audio("/AudioPlayer/Sound/click").isPlaying);
        Assert.False(At("/Canvas/HelpDlg").activeSelf);
        Assert.True(At("/Canvas/MainMenu").activeSelf);
        Run("tap /Canvas/MainMenu/HelpBtn", "key Escape");
        Assert.False(At("/Canvas/HelpDlg").activeSelf);
        Assert.True(At("/Canvas/MainMenu").activeSelf);
        Assert.False(Host.QuitRequested);
    }

    [Fact]
    public void KeyTestMovesTheCar_GoldTestAddsOnEachStart()
    {
        Launch();
        // GoldTestAmount is added each time the Game scene starts, so two loads give 2 x 250 =
        // 500; the finally block sets it back to 0 so later tests add nothing.
        RaceScenes.GoldTestAmount = 250;
        try { Run("scene Game", "scene Game"); }
        finally { RaceScenes.GoldTestAmount = 0; }
        Assert.Equal(500, LocalDB.gold);
        Assert.Equal(LocalDB.SALT + 500, PlayerPrefs.GetInt(".gold"));
        Transform car = GameObject.Find("mycar").transform;
        float x = car.position.x;
        Run("gui left", "gui left", "gui right");
        // Two steps left and one right leave the car one unit left of where it began, checked to
        // three decimals.
        Assert.Equal(x - 1, car.position.x, 3);
    }

    [Fact]
    public void Ranks_DialogShowsTheTwentyBestInOrder_AndRefreshesOnEachShow()
    {
        Launch();
        // 37 leaves 16 after division by 21, and 16 shares no factor with 21, so i * 37 % 21 takes
        // each value from 0 to 20 once and the scores are 10, 20, ... 210, each once; the dialog
        // keeps the 20 best, 210 down to 20, and drops 10.
        for (int i = 0; i < 21; i++) LocalDB.addScore("P" + i, (i * 37) % 21 * 10 + 10);
        Run("tap /Canvas/MainMenu/RankBtn");
        string row = "/Canvas/RankDlg/DragPanel/ItemLayer/Item";
        Assert.Equal("210", Label(row + "00/score"));
        Assert.Equal("20", Label(row + "19/idx"));
        Assert.Equal("20", Label(row + "19/score"));
        Assert.True(At(row + "19").activeSelf);
        Run("tap /Canvas/RankDlg/backBtn");
        // Opening the dialog again reads the ranks afresh: 999 goes first, 210 moves to the second
        // row and 30 becomes the twentieth.
        LocalDB.addScore("Top", 999);
        Run("tap /Canvas/MainMenu/RankBtn");
        Assert.Equal("Top", Label(row + "00/namefield"));
        Assert.Equal("210", Label(row + "01/score"));
        Assert.Equal("30", Label(row + "19/score"));
    }

    [Fact]
    public void FailedCoinAdsPayNothing_TheDialogStillCloses()
    {
        // No ad result is queued, so each coin ad fails: it logs a toast and pays nothing, yet the
        // not-enough-gold dialog still closes on confirm.
        Launch();
        Ready();
        Run("tap /Canvas/MainMenu/PlayBtn", "tap /Canvas/SelectCarDlg/FreeBtn", "tap /Canvas/FreeDlg/WatchBtn");
        Assert.Contains("Log: RiseSdk: Toast Fails free Coin ", Host.Log);
        Assert.Equal(0, LocalDB.gold);
        Run("tap /Canvas/FreeDlg/backBtn", "tap /Canvas/SelectCarDlg/GoldBtn", "tap /Canvas/NotEnoughGoldDlg/Background/ComfirmBtn");
        Assert.Equal(2, Count("Log: RiseSdk: Toast Fails free Coin "));
        Assert.Equal("0", Txt(SelectGold));
        Assert.False(At("/Canvas/NotEnoughGoldDlg").activeSelf);
        Run("tap /Canvas/SelectCarDlg/GoldBtn", "tap /Canvas/NotEnoughGoldDlg/Background/CancelBtn");
        Assert.False(At("/Canvas/NotEnoughGoldDlg").activeSelf);
    }

    [Fact]
    public void ExtraData_FirstResultWins_OlderVersionNotStored_TimeoutUsesTheSavedCopy()
    {
        Launch();
        // After 5.2 seconds with no reply and nothing saved, neither button does anything.
        Run("wait 5.2", "tap /Canvas/MainMenu/PlayBtn", "tap /Canvas/MainMenu/MoreBtn");
        Assert.False(LocalDB.extraDataGetted); // nothing came and nothing is saved: the menu stays inert
        Assert.False(At("/Canvas/SelectCarDlg").activeSelf);
        Assert.DoesNotContain("Log: RiseSdk: ShowMore", Host.Log);
        Host.ServerExtra(Extra(2, "", "https://a.example/2")); // a late reply is still applied
        // The first reply is applied even though it is late, and a second one in the same session
        // is ignored even though its version is higher.
        Host.ServerExtra(Extra(5, "", "https://a.example/5"));
        Assert.True(LocalDB.extraDataGetted);
        Assert.Equal(2, LocalDB.getExtraDataVersion());
        Assert.Equal("https://a.example/2", LocalDB.promotionUrl);
        Run("key Escape");

        Launch(null, true);
        // The reply's version 1 is lower than the saved 2, so extra data counts as received but
        // the saved version and URL stay as they were.
        Host.ServerExtra(Extra(1, "", "https://a.example/1"));
        Assert.True(LocalDB.extraDataGetted);
        Assert.Equal(2, LocalDB.getExtraDataVersion());
        Assert.Equal("https://a.example/2", PlayerPrefs.GetString("MktUrl"));
        Run("key Escape");

        Launch(null, true);
        // With no reply but a saved copy, extra data is still not marked at 4.8 seconds; by 5.2
        // the saved copy is used and the play button opens car select.
        Run("wait 4.8");
        Assert.False(LocalDB.extraDataGetted);
        Run("wait 0.4", "tap /Canvas/MainMenu/PlayBtn");
        Assert.True(LocalDB.extraDataGetted);
        Assert.True(At("/Canvas/SelectCarDlg").activeSelf);
    }
}
