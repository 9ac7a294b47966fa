/*
 * Drives the whole game through its public entry points and checks what the player would see. The
 * constructor gives each test a fresh save folder and a new SaveController, then starts the
 * program. Tests act through Tap, which presses the nth active button of a name, and Program.Wait,
 * which runs frames for that many seconds. The helpers find objects by name among the active ones,
 * read their text, stock band boxes with a chosen monster and price, and measure band speed. Most
 * tests call Begin first, which skips the intro and the help pages.
 */
using System;
using System.IO;
using System.Linq;
using Sunflower;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's jobs, played from the start on the scene the player builds, by taps and frames.</summary>
public class GameTests : SceneTest {
    /// <summary>
    /// The SceneTest base constructor runs first and clears the scene and the messenger table, so
    /// the game starts with no leftovers. A new temporary data path keeps save files from one test
    /// out of the next.
    /// </summary>
    public GameTests() {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        new SaveController();
        Program.Start();
    }

    /// <summary>
    /// n is 1-based. ElementAtOrDefault gives null when fewer than n active objects carry the name,
    /// so Find(...) returning null means the object is absent or inactive.
    /// </summary>
    static GameObject Find(string name, int n = 1) => Host.ActiveObjects().Where(o => o.name == name).ElementAtOrDefault(n - 1);
    static string TextOf(string name, int n = 1) => Find(name, n).GetComponent<Text>().text;
    /// <summary>
    /// Parses an "MM:SS" clock. For "01:05" this gives 1 * 60 + 5 = 65 seconds.
    /// </summary>
    static int Seconds(string clock) => int.Parse(clock[..2]) * 60 + int.Parse(clock[3..]);
    /// <summary>
    /// The message names the button, so a failed tap shows which one was missing or inactive.
    /// </summary>
    static void Tap(string name, int n = 1) => Assert.True(Program.Tap(name, n), "no active button " + name);
    /// <summary>
    /// The AudioController's first source plays the music and the second plays the effects, which
    /// the OneShots helper reads.
    /// </summary>
    static AudioSource[] Audio => UnityEngine.Object.FindObjectOfType<AudioController>().GetComponents<AudioSource>();
    static string[] OneShots => Audio[1].playedOneShots.Select(c => c.name).ToArray();
    static PlanetController Planet(int index) => Find("Planet" + index).GetComponent<PlanetController>();

    /// <summary>How far the first box on the band moves in a second.</summary>
    static float BandSpeed() {
        // Takes the first active box, which is the one spawned first on the band. At the starting
        // speed it moves about 50 units in a second, and after the first unlock about 72.
        var box = Find("BandBox").transform;
        float x = box.localPosition.x;
        Program.Wait(1);
        return box.localPosition.x - x;
    }

    static void Begin() {
        // With the flag already set, Skip goes straight into play and the help pages are never
        // shown.
        SaveController.Ins.SaveData.instructionShowed = true;
        Tap("Skip");
    }

    /// <summary>Makes the monster in the Nth box on the band one of that spec and price.</summary>
    static MonsterController Stock(int n, int specId, int price) {
        // The box's monster is the first child of its monsterPlaceHolder. The spec is set before
        // the price, and tests read the price back.
        var monster = Find("BandBox", n).GetComponent<BandBoxController>().monsterPlaceHolder.GetChild(0).GetComponent<MonsterController>();
        monster.InitByMonsterSpec(MonsterSpec.GetSpecById(specId));
        monster.Price = price;
        return monster;
    }

    /// <summary>Stocks the first box that still holds a monster, taps it, and waits while the monster flies
    /// to its planet.</summary>
    static MonsterController Buy(int specId, int price) {
        // A box whose price is showing still holds an unsold monster. FindIndex is 0-based, so 1
        // is added to get the n that Find and Tap expect.
        int n = Host.ActiveObjects().Where(o => o.name == "BandBox").ToList()
                    .FindIndex(o => o.GetComponent<BandBoxController>().priceRoot.gameObject.activeSelf) + 1;
        var monster = Stock(n, specId, price);
        Tap("BandBox", n);
        // One second is enough for the bought monster to reach its planet, so tests that follow
        // see it settled.
        Program.Wait(1);
        return monster;
    }

    [Fact]
    public void IntroFadesInAStoryboardPerNextThenStartReplacesSkipAndBegins() {
        var intro = Find("Intro").GetComponent<IntroController>();
        Tap("Next");
        Program.Wait(1);
        // After the first Next only the first storyboard is opaque. The other two stay fully
        // transparent until their own Next.
        Assert.Equal(new[] { 1f, 0f, 0f }, intro.storyboards.Select(s => s.color.a));
        Tap("Next");
        Program.Wait(1);
        Tap("Next");
        Program.Wait(1);
        Assert.All(intro.storyboards, s => Assert.Equal(1f, s.color.a));
        // Start is absent while the last storyboard is shown, and the fourth Next replaces Skip
        // with it.
        Assert.Null(Find("Start"));
        Tap("Next");
        Assert.Null(Find("Skip"));

        // Set before Start so that the game begins at once, which lets the clock read two seconds
        // after the wait.
        SaveController.Ins.SaveData.instructionShowed = true;
        Tap("Start");
        // Unity's overloaded bool is false once the intro object has been destroyed.
        Assert.False(intro);
        Assert.True(Audio[0].isPlaying);
        Program.Wait(2);
        Assert.Equal("00:02", TextOf("Time"));
    }

    [Fact]
    public void FirstStartShowsTheHelpPagesAndSavesThatItDidLaterStartsBeginAtOnce() {
        Tap("Skip");
        Assert.NotNull(Find("Page1"));
        // The flag is on disk right after the first Skip, before the help pages are closed.
        Assert.Contains("\"instructionShowed\":true", File.ReadAllText(Path.Combine(Application.persistentDataPath, "pd.bin")));
        Tap("Next");
        Tap("Next");
        // Two Next taps leave only Page3 active among the help pages.
        Assert.Equal(new[] { "Page3" }, Host.ActiveObjects().Select(o => o.name).Where(name => name.StartsWith("Page")));
        Program.Wait(1);
        // The clock does not run while help is open, so it still reads zero after a second.
        Assert.Equal("00:00", TextOf("Time"));
        Tap("Next");
        Assert.Null(Find("Help"));
        Program.Wait(1);
        Assert.Equal("00:01", TextOf("Time"));

        // Clearing the scene and listeners, reloading the save and starting again plays a second
        // launch with the same data folder. This time Skip goes straight into play.
        Host.Clear();
        MessengerInternal.eventTable.Clear();
        new SaveController();
        Program.Start();
        Tap("Skip");
        Assert.Null(Find("Help"));
        Program.Wait(1);
        Assert.Equal("00:01", TextOf("Time"));
    }

    [Fact]
    public void ClockCountsMinutesAndSecondsAndAResetPutsItBack() {
        Begin();
        // 65 seconds shows as one minute and five seconds.
        Program.Wait(65);
        Assert.Equal("01:05", TextOf("Time"));
        Tap("Setting");
        // The first Restart, in the pause menu, brings up the game-over screen. The second, on
        // that screen, resets the game.
        Tap("Restart");
        Tap("Restart");
        Assert.Equal("00:00", TextOf("Time"));
        Program.Wait(1);
        Assert.Equal("00:01", TextOf("Time"));
    }

    [Fact]
    public void BandSpawnsBoxesOneAfterAnotherThatMoveAcrossAndAreRecycled() {
        Begin();
        var first = Find("BandBox");
        var boxes = first.transform.parent;
        // The first box starts at about -690.
        float start = -540 - 150;
        Assert.InRange(first.transform.localPosition.x, start, start + 1);
        Assert.Matches("^[0-9]+$", first.GetComponent<BandBoxController>().txtPrice.text);
        // Boxes move at about 50 units a second, so after 3.8 s the first has moved about 190 and
        // no second box exists yet. The second appears by 4 s.
        Program.Wait(3.8f);
        Assert.Equal(1, boxes.childCount);
        Assert.InRange(first.transform.localPosition.x, start + 190, start + 192);
        Program.Wait(0.2f);
        Assert.Equal(2, boxes.childCount);

        // At 28 s there are eight boxes, and the first has left the band and been deactivated
        // rather than destroyed.
        Program.Wait(24);
        Assert.Equal(8, boxes.childCount);
        Assert.False(first.activeSelf);
        // By 31.4 s the same first box is active again near the start, and the child count stays
        // at eight, so boxes are reused.
        Program.Wait(3.4f);
        Assert.Equal(8, boxes.childCount);
        Assert.True(first.activeSelf);
        Assert.InRange(first.transform.localPosition.x, start, start + 20);
    }

    [Fact]
    public void BuyingFlashesAShortPricePaysAndSettlesTheMonsterOrJumpsWithNoFreePlanet() {
        Begin();
        var box = Find("BandBox").GetComponent<BandBoxController>();
        // The wallet starts at 1500, so a price of 2000 is too high.
        var monster = Stock(1, 0, 2000);
        Tap("BandBox");
        // A failed buy tints the price for about a second and takes no money.
        Assert.NotEqual(Color.white, box.txtPrice.color);
        Assert.Equal(1500, InfoController.Ins.WalletValue);

        Program.Wait(1);
        Assert.Equal(Color.white, box.txtPrice.color);
        monster.Price = 600;
        Tap("BandBox");
        // 1500 - 600 leaves 900. The invade sound plays, and the place indicator hides while the
        // monster is in flight.
        Assert.Equal(900, InfoController.Ins.WalletValue);
        Assert.Contains("invade", OneShots);
        Assert.Null(Find("PlaceIndicator"));
        Program.Wait(1);
        var output = new StringWriter();
        // The "show" command writes the scene state as text, and the wallet label appears in it.
        Program.Execute("show", output);
        Assert.Contains("Wallet \"900\"", output.ToString());
        Assert.Same(Find("Planet0").transform, monster.transform.parent);
        Assert.Same(monster, Planet(0).Monster);
        // Once the monster has landed, the planet's price label shows its price.
        Assert.Equal(monster.Price.ToString(), Planet(0).txtCurrentPrice.text);

        Program.Wait(3);
        // Planet0 is now taken and no other planet is free, so the monster only plays its Jump
        // animation. The wallet stays at 900.
        var jumper = Stock(2, 0, 100);
        Tap("BandBox", 2);
        Assert.True(jumper.animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
        Assert.Equal(900, InfoController.Ins.WalletValue);
        Assert.Contains("jump", OneShots);
    }

    [Fact]
    public void SettledMonsterGrowsFasterOnALikedPlanetRipensBlinksThenFallsToNothing() {
        Begin();
        // Spec 0 on planet 0 ripens about four seconds after landing, while spec 3 takes about 17
        // seconds, so the planet's liking sets the growth rate.
        var monster = Buy(0, 100);
        int landed = monster.Price;
        Program.Wait(1);
        // The price rises while the monster grows.
        Assert.True(monster.Price > landed);

        Program.Wait(2.8f);
        Assert.Equal(MonsterLifeCycle.Growing, monster.LifeCycle);
        Program.Wait(0.3f);
        Assert.Equal(MonsterLifeCycle.Ripe, monster.LifeCycle);
        Assert.Contains("ripe", OneShots);
        int ripePrice = monster.Price;
        bool blinked = false;
        // Ten frames are sampled because the blink tints the image only on some frames.
        for (int i = 0; i < 10; i++) {
            Program.Wait(Program.FrameLength);
            blinked |= !monster.imgGrowingPhaseAppearance.color.Equals(Color.white);
        }
        Assert.True(blinked);

        // About 1.7 s after ripening, the monster starts dying away. It shows its last form, and
        // the planet's price label takes the dying colour.
        Program.Wait(1.7f);
        Assert.Equal(MonsterLifeCycle.DyingAway, monster.LifeCycle);
        Assert.Equal("monster0_form2", monster.imgGrowingPhaseAppearance.sprite.name);
        Assert.Equal(Defaults.dyingAwayColor, Planet(0).txtCurrentPrice.color);
        Program.Wait(2);
        // While dying away the price falls but stays above zero for a while. After another 2.5 s
        // it reaches Gone, and the label shows "0".
        Assert.InRange(monster.Price, 1, ripePrice - 1);
        Program.Wait(2.5f);
        Assert.Equal(MonsterLifeCycle.Gone, monster.LifeCycle);
        Assert.Equal("0", Planet(0).txtCurrentPrice.text);
    }

    [Fact]
    public void SettledMonsterGrowsSlowerOnAPlanetOfTheOtherTemperature() {
        Begin();
        var monster = Buy(3, 1000);
        Program.Wait(17);
        Assert.Equal(MonsterLifeCycle.Growing, monster.LifeCycle);
        Program.Wait(0.5f);
        Assert.Equal(MonsterLifeCycle.Ripe, monster.LifeCycle);
    }

    [Fact]
    public void RecallPaysTheCurrentPriceRemovesTheMonsterAndRegrowsThePlanet() {
        Begin();
        // 1500 - 500 leaves 1000 in the wallet. Recalling adds the monster's current price, read
        // just before the tap.
        var monster = Buy(2, 500);
        Program.Wait(2);
        int price = monster.Price;
        Assert.Equal("1000", TextOf("Wallet"));
        Tap("Planet0");
        Assert.Equal(1000 + price, InfoController.Ins.WalletValue);
        Assert.Equal(MonsterLifeCycle.Recalling, monster.LifeCycle);
        // The planet is free and the indicator is back as soon as the recall starts, before the
        // monster object has been destroyed.
        Assert.False(Planet(0).IsOccupied);
        Assert.Contains("recall", OneShots);
        Assert.NotNull(Find("PlaceIndicator"));
        Program.Wait(1);
        Assert.False(monster);
        Assert.Equal((1000 + price).ToString(), TextOf("Wallet"));
        Program.Wait(2);
        // Two seconds after the monster is destroyed, the planet's image has grown back to full
        // scale.
        Assert.Equal(Vector3.one, Planet(0).imgPlanetAppearance.rectTransform.localScale);
    }

    [Fact]
    public void SettledValueUnlocksTheWaitingPlanetMovesTheIndicatorAndSpeedsUpTheBand() {
        Begin();
        Assert.Equal("1000", Planet(1).txtUnlockThreshold.text);
        // A settled value of 1000 meets Planet1's threshold. Planet1 unlocks and takes its own
        // sprite, and Planet2 becomes the next to wait, with a threshold of 2000.
        var monster = Buy(2, 1000);
        Assert.Equal(PlanetLockState.Unlocked, Planet(1).LockState);
        Assert.Equal("planet1", Planet(1).imgPlanetAppearance.sprite.name);
        Assert.Equal(PlanetLockState.WaitToUnlock, Planet(2).LockState);
        Assert.Equal("2000", Planet(2).txtUnlockThreshold.text);
        Assert.Equal(monster.Price.ToString(), Planet(2).txtTotalPower.text);
        // The slider shows settled value over threshold. For a price of 1000 that is 1000 / 2000 =
        // 0.5, checked to four places.
        Assert.Equal(monster.Price / 2000f, Planet(2).slTotalPower.value, 4);
        Assert.Equal(new Vector2(250, 420), ((RectTransform)Find("PlaceIndicator").transform).anchoredPosition);

        // The band speeds up from about 50 to about 72 units a second after the unlock.
        Assert.InRange(BandSpeed(), 72, 73);
    }

    [Fact]
    public void UnlockingTheLastPlanetPausesShowsTheResultSavesItAndOkResetsAndResumes() {
        // Thirteen earlier runs with scores 5000 to 5012 are seeded before the game starts.
        SaveController.Ins.SaveData.historyItemDatas.AddRange(Enumerable.Range(0, 13).Select(i => new HistoryItemData(0, 5000 + i, 50)));
        Begin();
        var monster = Buy(2, 500);
        for (int i = 0; i < 10; i++) {
            // The price is set again on each of ten frames, and the last planet has unlocked once
            // time has stopped.
            monster.Price = 40000;
            Program.Wait(Program.FrameLength);
        }
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("victory", OneShots);
        Assert.False(Audio[0].isPlaying);
        Assert.Equal(TextOf("Time"), TextOf("TimeResult"));
        // The rate line must show a whole percentage from 50 to 99.
        Assert.Matches(@"^\(超过了[5-9][0-9]%的玩家\)$", TextOf("Rate"));
        var saved = new SaveController().SaveData.historyItemDatas;
        Assert.Equal(13, saved.Count);
        // The list saved on disk still holds thirteen entries. This run's time in seconds comes
        // first, and the seeded scores follow up to 5011, so 5012 is no longer in it.
        Assert.Equal(Seconds(TextOf("Time")), saved[0].score);
        Assert.Equal(5011, saved[12].score);

        Tap("Ok");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Audio[0].isPlaying);
        Assert.Null(Find("GameClearResult"));
        // Ok resets the wallet to 1500 and locks the last planet again.
        Assert.Equal("1500", TextOf("Wallet"));
        Assert.Equal(PlanetLockState.Locked, Planet(9).LockState);
    }

    [Fact]
    public void PauseMenuFreezesTheGameMutesReviewsHelpShowsStaffOpensPrivacyAndCloses() {
        Begin();
        Tap("Setting");
        Assert.Equal(0f, Time.timeScale);
        string paused = TextOf("Time");
        // With timeScale at zero, two waited seconds leave the clock unchanged.
        Program.Wait(2);
        Assert.Equal(paused, TextOf("Time"));

        Tap("Music");
        // Music turns the global volume to zero and shows the off sprite. A second tap turns it
        // back on and moves the handle to x = -20.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("switch_off01", Find("Music").GetComponent<Image>().sprite.name);
        Tap("Music");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(-20f, ((RectTransform)Find("Handle").transform).anchoredPosition.x);

        var stdout = Console.Out;
        var output = new StringWriter();
        // The URL opened by Privacy appears on the console, so the output is captured. The console
        // is restored before the assertion, so a failing test still reports normally.
        Console.SetOut(output);
        Tap("Privacy");
        Console.SetOut(stdout);
        Assert.Contains("OpenURL http://privacy.example/policy", output.ToString());

        Tap("Staff");
        Tap("Back");
        Assert.Null(Find("StaffView"));
        Assert.NotNull(Find("PauseMenu"));

        // Help replaces the pause menu. Three Next taps close help and resume time, and the clock
        // then advances by exactly two seconds in two.
        Tap("Help");
        Assert.Null(Find("PauseMenu"));
        Tap("Next");
        Tap("Next");
        Tap("Next");
        Assert.Null(Find("Help"));
        Assert.Equal(1f, Time.timeScale);
        string resumed = TextOf("Time");
        Program.Wait(2);
        Assert.Equal(2, Seconds(TextOf("Time")) - Seconds(resumed));

        Tap("Setting");
        Tap("Close");
        Assert.Null(Find("PauseMenu"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RestartShowsGameOverWhoseRestartResetsWalletPlanetsAndBandAndResumes() {
        Begin();
        var monster = Buy(2, 1000);
        // Restart from the pause menu leads to the game-over screen first. It stops the music and
        // plays the failure sound.
        Program.Wait(4);
        Tap("Setting");
        Tap("Restart");
        Assert.Null(Find("PauseMenu"));
        Assert.NotNull(Find("GameOver"));
        Assert.Contains("failure", OneShots);
        Assert.False(Audio[0].isPlaying);

        // Restart on game over resets the clock, the wallet, the planets and the band, and
        // destroys the settled monster. It leaves one box, and the band runs again at about 50
        // units a second.
        Tap("Restart");
        Assert.Null(Find("GameOver"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Audio[0].isPlaying);
        Assert.Equal("1500", TextOf("Wallet"));
        Assert.Equal("00:00", TextOf("Time"));
        Assert.False(monster);
        Assert.Equal(PlanetLockState.WaitToUnlock, Planet(1).LockState);
        Assert.Single(Host.ActiveObjects(), o => o.name == "BandBox");
        Assert.InRange(BandSpeed(), 49, 51);
    }

    [Fact]
    public void GalleryShowsTheSixMonstersAndTheTenPlanetsOnItsTwoTabs() {
        Begin();
        Tap("Setting");
        Tap("Gallery");
        // The monster tab lists six entries, and the sixth title matches spec 5, so entries follow
        // spec ids from 0.
        Assert.Equal(6, Find("MonsterList").GetComponent<ScrollRect>().content.childCount);
        Assert.Equal(MonsterSpec.GetSpecById(5).Name, TextOf("Title", 6));
        Assert.Null(Find("PlanetList"));
        Assert.Equal("bg_tab02", Find("MonsterTab").GetComponent<Image>().sprite.name);

        // Only one list is active at a time, and the selected tab takes the bg_tab02 sprite.
        Tap("PlanetTab");
        Assert.Null(Find("MonsterList"));
        Assert.Equal(10, Find("PlanetList").GetComponent<ScrollRect>().content.childCount);
        Assert.Equal(PlanetSpec.GetSpecById(9).Name, TextOf("Title", 10));
        Assert.Equal("planet9", Find("Portrait", 10).GetComponent<Image>().sprite.name);
        Assert.Equal("bg_tab02", Find("PlanetTab").GetComponent<Image>().sprite.name);
        Tap("Back");
        Assert.Null(Find("GalleryView"));
    }

    [Fact]
    public void LeaderboardListsTheHistorySavedAsJsonByAnEarlierRun() {
        // The JSON is written after the constructor has already started the game. The new
        // SaveController then reads it, replacing the save data loaded at start.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "pd.bin"),
                          "{\"instructionShowed\":true,\"historyItemDatas\":[{\"timestamp\":0,\"score\":95,\"beyond\":60}," +
                          "{\"timestamp\":86400,\"score\":3725,\"beyond\":99}]}");
        new SaveController();
        Tap("Skip");
        Assert.Null(Find("Help"));
        Tap("Setting");
        Tap("Rank");
        Assert.Equal(2, Find("Content").transform.childCount);
        var epoch = DateTime.UnixEpoch.ToLocalTime();
        // Timestamps are Unix seconds shown in local time. 86400 seconds is exactly one day later.
        Assert.Equal(new[] { epoch.ToString("yyyy-MM-dd HH:mm"), epoch.AddDays(1).ToString("yyyy-MM-dd HH:mm") },
                     new[] { TextOf("Date"), TextOf("Date", 2) });
        // Scores are seconds shown as hours, minutes and seconds. 95 is 0:01:35, and 3725 = 3600 +
        // 120 + 5 is 1:02:05.
        Assert.Equal(new[] { "00:01:35", "01:02:05" }, new[] { TextOf("Duration"), TextOf("Duration", 2) });
        Assert.Equal(new[] { "60%", "99%" }, new[] { TextOf("Rate"), TextOf("Rate", 2) });
    }

    [Fact]
    public void EscapeQuits() {
        // The escape key is sent through the command interface, and the host records a request to
        // quit.
        Program.Execute("key escape", TextWriter.Null);
        Assert.True(Host.quitRequested);
    }
}
