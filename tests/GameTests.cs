/*
 * Plays whole levels through Host.Start and typed commands sent to Host.Run, then checks shown
 * texts, component fields and the game scripts' statics. The statics and engine globals outlive
 * scenes and tests, so the constructor sets them back and lifts any finger left down, and tests
 * run one at a time. Play runs commands in order, and PlayUntil advances in 0.02-second waits
 * until a condition holds. Positions are along z: the road's top is at height 12 up to z 60 and at
 * 0 beyond, and the progress bar reads z / 300.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/jobs.md, then the rules they rest on. Each starts the game as the
/// host does and plays it with typed commands; src/'s statics are reset and saves go to a
/// temporary folder.
/// </summary>
public class GameTests : IDisposable {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test saves into its own folder, which
    /// Dispose removes.
    /// </summary>
    readonly string saves = Directory.CreateTempSubdirectory().FullName;

    public GameTests() {
        // canMove false keeps the bike still until a countdown lets it ride, as the riding test
        // checks before clicking CountDownStart.
        bikeForwardV2.canMove = false;
        optionsMenu.vibrate = true;
        optionsMenu.soundAndMusic = true;
        AudioListener.volume = 1;
        Time.timeScale = 1;
        Physics.gravity = new Vector3(0, -9.81f, 0);
        Application.persistentDataPath = saves;
        // An Ended touch releases the mouse at once, and Input.Age drops the finger after the next
        // frame.
        Input.Finger(new Vector2(0, 0), TouchPhase.Ended);
    }

    public void Dispose() {
        Directory.Delete(saves, true);
    }

    static void Play(params string[] lines) {
        foreach (string line in lines) {
            // Host.Run returns false for a command it cannot carry out, and that command line
            // becomes the failure message.
            Assert.True(Host.Run(line), line);
        }
    }

    static void PlayUntil(Func<bool> done) {
        for (int frames = 0; !done(); frames++) {
            // 5000 waits of 0.02 s cap a wait at 100 seconds, so a condition that never comes true
            // fails instead of hanging.
            Assert.True(frames < 5000, "never happened");
            Play("wait 0.02");
        }
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string Shown(string name) => Find(name).GetComponent<Text>().text;
    static bikeForwardV2 Bike => Find("Player").GetComponent<bikeForwardV2>();
    static Vector3 Player => Find("Player").transform.position;

    // Level 1 after the countdown.
    static void StartRace() {
        // Build index 2 shows "LEVEL 1"; index 0 is the menu with the slider.
        Host.Start(2);
        Play("click CountDownStart", "wait 1.8");
    }

    // Rides off the raised stretch without the finger and holds it again once landed.
    static void RideDownTheDrop() {
        Play("touch 0.5");
        // Letting go before the raised stretch ends at z 60 makes the bike fall free; the
        // tipped-landing test shows that holding through the drop crashes.
        PlayUntil(() => Player.z > 55);
        Play("release");
        // Under y 0.1 the bike is on the low road, so the finger can go down again.
        PlayUntil(() => Player.y < 0.1f);
        Play("touch 0.5");
    }

    // Onto the road's top at z.
    static void MoveTo(string name, float x, float z) {
        // Height 12 before z 60 and 0 after it; for example z 298 gives y 0, just short of the
        // line at 300.
        Find(name).transform.position = new Vector3(x, z < 60 ? 12 : 0, z);
    }

    [Fact]
    public void CountdownShowsThreeTwoOneGoWithBeepsThenLetsThePlayerRide() {
        Host.Start(2);
        AudioSource sound = Find("countdown").GetComponent<AudioSource>();
        List<string> shown = new List<string>();
        Play("click CountDownStart", "wait 0.04");
        PlayUntil(() => {
            if (Find("countdown") == null) {
                return true;
            }
            // A text and clip pair is added only when it changes, so each step appears once
            // however many frames it lasts; the loop ends when the countdown object is destroyed.
            if (shown.LastOrDefault() != Shown("countdown") + " " + sound.lastPlayed.name) {
                shown.Add(Shown("countdown") + " " + sound.lastPlayed.name);
            }
            return false;
        });
        Assert.Equal(new[] { "3 beep", "2 beep", "1 beep", "GO!! whistle" }, shown);
        Assert.True(bikeForwardV2.canMove);
    }

    [Fact]
    public void HeldFingerRidesUpToMaxSpeedDragSteersAndLiftingStops() {
        Host.Start(2);
        Play("touch 0.5", "wait 1");
        // Before the countdown, a held finger must not move the bike: z stays 0 to one decimal.
        Assert.Equal(0, Player.z, 1);
        Play("release", "click CountDownStart", "wait 1.8", "touch 0.5", "wait 2.5");
        // After 2.5 s of holding, the speed is the top speed of 20, rounded to whole numbers.
        Assert.Equal(20, Bike.speed, 0);
        Assert.True(Player.z > 20);
        // Dragging from 0.5 to 0.8 must turn the bike so its forward gains positive x.
        Play("drag 0.8", "wait 0.5");
        Assert.True(Find("Player").transform.forward.x > 0.1f);
        Play("release", "wait 4.5");
        // Once the finger lifts, 4.5 s is enough for the bike to coast down to exactly 0.
        Assert.Equal(0, Bike.speed);
    }

    [Fact]
    public void FlipOffTheDropPaysTenCoinsAndAnUprightLandingBoosts() {
        StartRace();
        Play("touch 0.5");
        PlayUntil(() => Bike.canflip);
        int coins = Bike.totalCoins;
        // Holding 0.8 s after canflip turns true, then lifting, counts as one flip worth 10 coins.
        Play("wait 0.8", "release");
        Assert.Equal(1, Bike.flipcount);
        Assert.Equal(coins + 10, Bike.totalCoins);
        Assert.False(Bike.confettiSystem.isEmitting);
        // Speed above 25 exceeds the top speed of 20, so it can come only from the landing boost.
        PlayUntil(() => Bike.speed > 25);
        Assert.True(Bike.boostTrail1.emitting);
        Assert.True(windTrails.canPlay);
        Assert.False(Bike.crashedUI.activeSelf);
        Play("wait 0.5");
        Assert.Equal("" + (coins + 10), Shown("coins"));
        // Three more seconds of holding bring the speed back to 20 and end the boost trail.
        Play("touch 0.5", "wait 3");
        Assert.Equal(20, Bike.speed, 0);
        Assert.False(Bike.boostTrail1.emitting);
    }

    [Fact]
    public void LeavingTheCourseCrashesTheRiderAndSlowsThenStopsTime() {
        StartRace();
        // Dragging fully to 1 steers the bike off the side; the crash comes with x at 25 or more.
        Play("touch 0.5", "wait 1", "drag 1");
        PlayUntil(() => Find("crashedUI") != null);
        Assert.Equal("You left the course!", Shown("crashedText"));
        Assert.True(Player.x >= 25);
        ragdollEffect rider = Find("rider").GetComponent<ragdollEffect>();
        Assert.False(rider.theAnimator.enabled);
        Assert.All(rider.limbs, limb => Assert.False(limb.isKinematic));
        Assert.True(Find("Main Camera").GetComponent<lookCamera>().respawn);
        // Time runs at half speed after the crash. 6.1 s later it is nearly stopped at 0.0001, and
        // ResetTime restores 1.
        Assert.Equal(0.5f, Time.timeScale);
        Play("wait 6.1");
        Assert.Equal(0.0001f, Time.timeScale);
        Play("click ResetTime", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RidingThroughACoinAddsOneAndRemovesItOnceItsParticlesStop() {
        StartRace();
        Play("touch 0.5");
        PlayUntil(() => Bike.totalCoins == 1);
        GameObject coin = Engine.Objects.First(o => o.name == "coin");
        // The coin hides its mesh at once but stays in the scene while its particles play.
        Assert.False(coin.GetComponent<MeshRenderer>().enabled);
        Play("wait 0.1");
        Assert.Equal("1", Shown("coins"));
        // The stub's particles stop one second after Play, so 1.1 s after the pickup the coin must
        // be gone.
        Play("wait 1");
        Assert.DoesNotContain(coin, Engine.Objects);
    }

    [Fact]
    public void HudShowsCoinsAndLevelFadesTheSignPinsTheImageAndSwingsTheMenuSlider() {
        Host.Start(2);
        Play("wait 1");
        Assert.Equal("0", Shown("coins"));
        Assert.Equal("LEVEL 1", Shown("level"));
        Assert.Equal("1", Shown("levelNumber"));
        Text sign = Find("sign").GetComponent<Text>();
        // The sign starts fully transparent and faces away from the camera: its forward x matches
        // the normalized camera-to-sign x to two decimals.
        Assert.Equal(0, sign.color.a);
        Vector3 away = sign.transform.position - Find("Main Camera").transform.position;
        away.Normalize();
        Assert.Equal(away.x, sign.transform.forward.x, 2);
        Play("click CountDownStart", "wait 1.8", "touch 0.5", "wait 2.5");
        Assert.Equal(1, sign.color.a);
        // With the stub's 1080 by 1920 screen, the image must sit at x 1080 − 72 = 1008 and y 1920
        // − 87.27 ≈ 1832.7.
        Assert.Equal(Screen.width - Screen.width / 15f, Find("pinnedImage").transform.position.x, 1);
        Assert.Equal(Screen.height - Screen.height / 22f, Find("pinnedImage").transform.position.y, 1);

        Host.Start(0);
        Slider slider = Find("menuSlider").GetComponent<Slider>();
        List<float> values = new List<float>();
        // About 500 samples at 0.02 s cover 10 s, long enough to see the menu slider swing between
        // about 10 and 90.
        PlayUntil(() => {
            values.Add(slider.value);
            return values.Count > 500;
        });
        Assert.InRange(values.Min(), 9.5f, 10.5f);
        Assert.InRange(values.Max(), 89.5f, 90.5f);
    }

    [Fact]
    public void StandingsFollowTheRaceAndTheLineSettlesIt() {
        Host.Start(2);
        Assert.Equal(new[] { "1st", "2nd", "2nd" }, new[] { "Player", "Rival1", "Rival2" }.Select(r => Shown(r + " place")));
        Play("click CountDownStart", "wait 1.8");
        RideDownTheDrop();
        // After the drop the player has fallen to 3rd, behind both rivals.
        Assert.Equal(new[] { "3rd", "1st", "2nd" }, new[] { "Player", "Rival1", "Rival2" }.Select(r => Shown(r + " place")));
        // The player later passes Rival2 and finishes 2nd, so Rival1 wears the crown and wins:
        // winnerUI appears with Rival1 between 298 and 299.5.
        PlayUntil(() => Shown("Rival2 place") == "3rd");
        Play("wait 0.02");
        Assert.Equal("2nd", Shown("yourPlace"));
        Assert.NotNull(Find("Rival1 crown"));
        Assert.Null(Find("Player crown"));
        PlayUntil(() => Find("winnerUI") != null);
        Assert.InRange(Find("Rival1").transform.position.z, 298, 299.5f);
        Assert.Equal("So Close! Try Again!", Shown("winLoseStatus"));
        Assert.NotNull(Find("retryButton"));
        Assert.Null(Find("continueButton"));
    }

    [Fact]
    public void BarsFillTowardsTheLineAndPastItThePlayerStops() {
        StartRace();
        Play("touch 0.5", "wait 3");
        Image bar = Find("progressBar").GetComponent<Image>();
        // Bar and slider both read z / 300; for example z 60 gives 0.2, compared to one decimal.
        Assert.Equal(Player.z / 300, bar.fillAmount, 1);
        Assert.Equal(bar.fillAmount, Find("progressBar").GetComponent<Slider>().value, 1);
        // z 310 is past the line at 300, on the low road.
        MoveTo("Player", 0, 310);
        Play("wait 5");
        Assert.False(bikeForwardV2.canMove);
        Assert.Equal(0, Bike.speed);

        // The slider alone stops the player too.
        StartRace();
        // With the bar's levelMover disabled, only the slider is left to react to the crossing.
        Find("progressBar").GetComponent<levelMover>().enabled = false;
        MoveTo("Player", 0, 310);
        Play("wait 0.5");
        Assert.False(bikeForwardV2.canMove);
    }

    [Fact]
    public void CameraTrailsThePlayerCatchesUpOnBoostAndStopsAtTheLine() {
        StartRace();
        Transform view = Find("Main Camera").transform;
        Play("touch 0.5", "wait 3");
        // The camera must trail 5 to 8 units behind the player and about 6 to its right.
        Assert.InRange(view.position.z, Player.z - 8, Player.z - 5);
        Assert.Equal(Player.x + 6, view.position.x, 0);
        Play("click Boost 15", "wait 0.1");
        Assert.Equal(10, view.GetComponent<lookCamera>().speed);
        MoveTo("Player", 0, 299);
        Play("wait 0.1");
        Vector3 stopped = view.position;
        Play("wait 1");
        // Once the player is at z 299, the camera stops moving along z: its z a second later
        // equals the one taken after 0.1 s.
        Assert.Equal(stopped.z, view.position.z);
    }

    [Fact]
    public void ContinueSavesCoinsAndTheNextLevelWhichStartsWithThem() {
        StartRace();
        Play("touch 0.5");
        PlayUntil(() => Bike.totalCoins == 2);
        Play("click SavePlayer");
        string file = Path.Combine(saves, "bicycle.game");
        playerData saved = saveSystem.LoadInformation();
        Assert.Equal(2, saved.coinsCollected);
        // lastLevel is saved as 4 here, as it is for the bare bike in the save round-trip test.
        Assert.Equal(4, saved.lastLevel);
        Play("click LevelNext");
        // The next level's bike starts with the 2 saved coins, in its field and on screen.
        Assert.Equal(2, Bike.totalCoins);
        Assert.Equal("2", Shown("coins"));
        Play("click DeleteInformation");
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void ButtonsLoadTheirScenesAndSetTimeBackToNormal() {
        Host.Start(2);
        // Each button is pressed while paused, and every scene change must leave timeScale at 1.
        Play("click Pause", "click LevelRestart");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
        Play("click Pause", "click LevelNext");
        Assert.Equal("LEVEL 2", Shown("level"));
        Assert.Equal(1, Time.timeScale);
        Play("click Pause", "click BackToMenu");
        Assert.NotNull(Find("menuSlider"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
        Host.Start(3);
        Play("click Pause", "click GameRestart");
        // GameRestart loads index 1, whereas BackToMenu loads index 0.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OptionsPauseMuteAndTurnOffVibrationAcrossScenes() {
        StartRace();
        Play("touch 0.5", "wait 1", "click Pause", "wait 1");
        float z = Player.z;
        Play("wait 1");
        // While paused, z stays exactly the same for a whole second.
        Assert.Equal(z, Player.z);
        Play("click Unpause", "wait 0.5");
        Assert.True(Player.z > z);
        Play("click Mute");
        Assert.Equal(0, AudioListener.volume);
        Assert.False(optionsMenu.soundAndMusic);
        TextWriter console = Console.Out;
        StringWriter taps = new StringWriter();
        // Console output is captured because the Taptic stub only logs; with vibration off,
        // neither a boost nor a restart may log a tap.
        Console.SetOut(taps);
        Play("click VibrateToggle", "click Boost 5", "click LevelRestart");
        Console.SetOut(console);
        Assert.DoesNotContain("Taptic", taps.ToString());
        // The button texts still read OFF after LevelRestart, so the options hold across scenes.
        Assert.Equal("Vibration OFF", Shown("vibrateButton"));
        Assert.Equal("Sound OFF", Shown("soundButton"));
        Play("click Unmute");
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void TouchingARivalPushesItAwayRammedSlowsAndBoostAddsSpeed() {
        StartRace();
        Play("touch 0.5", "drag 0.6", "wait 1.5");
        Assert.NotEqual(0, Find("Player").transform.localEulerAngles.y, 1);
        // Rival1 is put 0.8 units to the player's left, at the same z.
        MoveTo("Rival1", Player.x - 0.8f, Player.z);
        Play("wait 0.02");
        // rotation.y is the quaternion's y, so 0 to three places means the contact straightened
        // the bike; 0.1 s later the two are more than 2 units apart.
        Assert.Equal(0, Find("Player").transform.rotation.y, 3);
        Play("wait 0.1");
        Assert.True(Player.x - Find("Rival1").transform.position.x > 2);
        Play("release", "touch 0.5", "wait 1.5");
        float speed = Bike.speed;
        Play("click Rammed");
        // Rammed takes exactly 0.02 off the speed, and Boost 15 then adds about 15.
        Assert.Equal(speed - 0.02f, Bike.speed, 3);
        Play("click Boost 15");
        Assert.InRange(Bike.speed, speed + 14.9f, speed + 15.2f);
    }

    [Fact]
    public void PlacesEndInStOrNdOrRdOrTh() {
        finishLine line = new GameObject("line").AddComponent<finishLine>();
        int[] numbers = { 1, 2, 3, 4, 11, 12, 13, 21, 22, 23 };
        // NumToString works on a bare finishLine outside any scene: 11 to 13 take th although they
        // end in 1 to 3, and 21 to 23 go back to st, nd and rd.
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "23rd" }, numbers.Select(line.NumToString));
    }

    [Fact]
    public void SaveRoundTripsAndAMissingOrBrokenFileCountsAsNone() {
        string file = Path.Combine(saves, "bicycle.game");
        Assert.Null(saveSystem.LoadInformation());
        File.WriteAllText(file, "{\"coinsCollected\": 7");
        // An unclosed JSON object loads as null, the same as no file.
        Assert.Null(saveSystem.LoadInformation());
        File.WriteAllText(file, "{\"coinsCollected\": 7}");
        Assert.Equal(7, saveSystem.LoadInformation().coinsCollected);
        // A file holding only coins gives lastLevel 1.
        Assert.Equal(1, saveSystem.LoadInformation().lastLevel);
        bikeForwardV2 bike = new GameObject("bike").AddComponent<bikeForwardV2>();
        bike.totalCoins = 12;
        // A bike created outside any level still saves, and lastLevel comes out as 4.
        bike.SavePlayer();
        Assert.Equal(12, saveSystem.LoadInformation().coinsCollected);
        Assert.Equal(4, saveSystem.LoadInformation().lastLevel);
    }

    [Theory]
    [InlineData(298, 200, 200, "You Win!", true)]
    [InlineData(290, 298, 200, "So Close! Try Again!", false)]
    [InlineData(285, 298, 298, "You Lose!", false)]
    public void WinOrLoseFollowsTheFinishingOrder(float player, float rival1, float rival2, string status, bool continues) {
        // Row one: the player at 298 leads rivals at 200 and wins. Row two: Rival1 at 298 finishes
        // first and the player second. Row three: both rivals at 298 beat the player. Only a win
        // shows continueButton; otherwise retryButton.
        StartRace();
        MoveTo("Player", 0, player);
        MoveTo("Rival1", -3, rival1);
        MoveTo("Rival2", 3, rival2);
        Play("touch 0.5");
        PlayUntil(() => Find("winnerUI") != null);
        Assert.Equal(status, Shown("winLoseStatus"));
        Assert.Equal(continues, Find("continueButton") != null);
        Assert.Equal(!continues, Find("retryButton") != null);
    }

    [Fact]
    public void TippedLandingCrashesAndALandingWithoutAFlipDoesNotBoost() {
        StartRace();
        Play("touch 0.5");
        // Holding through the drop lands tipped, crashes and leaves the speed at 0.
        PlayUntil(() => Find("crashedUI") != null);
        Assert.Equal("You crashed!", Shown("crashedText"));
        Assert.Equal(0, Bike.speed);

        StartRace();
        RideDownTheDrop();
        Play("wait 1");
        Assert.Null(Find("crashedUI"));
        // Letting go over the edge lands safely, and without a flip the speed stays at most 20.2,
        // well below the boost's 25.
        Assert.InRange(Bike.speed, 10, 20.2f);
    }
}
