/*
 * Tests that drive the game scene with text commands and then check UI text, visibility, physics,
 * audio and saved PlayerPrefs values. The commands cover clicks, waits, presses, touches,
 * collision hits and direct method calls. The constructor gives each test a new temp file path in
 * an environment variable and captures console output, so tests can look for the "open" lines
 * printed for links. Launch must run before any other helper, because it builds the scene they all
 * read. Calling Launch again in the same test builds a fresh scene over the same prefs file, which
 * is how tests check what survives a restart. Tests run serially because the console writer and
 * the environment variable are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the start's own scene through its commands, with a PlayerPrefs file of its own.
public class GameTests
{
    /// <summary>
    /// Collects everything the game writes to the console; the link tests search it for "open "
    /// lines.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Stays null until Launch assigns it, so Run, Get, Shown and Find fail if called first.
    /// </summary>
    Scene scene;

    public GameTests()
    {
        // xUnit makes a new instance per test, so each test gets its own temp file path before any
        // scene reads prefs.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetTempFileName());
        Console.SetOut(output);
    }

    /// <summary>
    /// The default 1080x1920 size is also one of the RoseScore cases, where the score sits at y
    /// 700.
    /// </summary>
    void Launch(int width = 1080, int height = 1920, bool online = true) => scene = new Scene(width, height, online);
    /// <summary>
    /// Commands run one by one in the given order, each passed to scene.Run.
    /// </summary>
    void Run(params string[] commands) => Array.ForEach(commands, scene.Run);
    /// <summary>
    /// Gets past the intro and starts a run; the 0.2 s wait lets gravity switch on and the first
    /// obstacle spawn before a test checks them.
    /// </summary>
    void Play() { Launch(); Run("click CloseVideo", "click Play", "wait 0.2"); }
    T Get<T>(string name) => scene.Find(name).GetComponent<T>();
    bool Shown(string name) => scene.Find(name).activeInHierarchy;
    /// <summary>
    /// Matches by name prefix over every loaded object, so "Obsticle" also counts clones and
    /// "Obsticle2".
    /// </summary>
    int Count(string name) => Object.FindObjectsOfType<GameObject>().Count(go => go.name.StartsWith(name));
    GameInfo Info => Get<GameInfo>("GameInfo");
    Rigidbody2D Bird => Get<Rigidbody2D>("Player");

    [Fact]
    public void Launch_ShowsSavedRosesAndPlaysTheIntroOnlyOnTheFirstRun()
    {
        // Set before Launch, so the scene starts with 7 roses.
        PlayerPrefs.SetInt("Roses", 7);
        Launch();
        Run("wait 1");
        Assert.Equal("7", Get<Text>("RoseScore").text);
        Assert.Equal("7", Get<Text>("RosesCollected").text);
        Assert.False(Shown("Player"));
        Assert.Equal(0, Bird.gravityScale);
        Assert.Equal(0, Get<RectTransform>("Background1").localPosition.x);
        Assert.True(Get<VideoPlayer>("IntroVideo").isPlaying);
        Assert.False(Shown("MenuCanvas"));
        Assert.True(Info.audioSrcMusic.mute);
        // This second launch over the same prefs file shows the menu instead of the intro, because
        // the first run already played it.
        Launch();
        Assert.False(Shown("VideoCanvas"));
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void Launch_Offline_ShowsNoNetErrorThatFadesAndKeepsTheIntroForLater()
    {
        Launch(online: false);
        Run("wait 0.9");
        // At 0.9 s the error image is still fully opaque; by 1.5 s it is hidden.
        Assert.Equal(1, Get<Image>("NoNetError").color.a);
        Run("wait 0.6");
        Assert.False(Shown("NoNetError"));
        Assert.False(Shown("VideoCanvas"));
        // Relaunching online still shows the intro, because the offline start never played it.
        Launch();
        Assert.True(Shown("VideoCanvas"));
    }

    [Fact]
    public void Intro_ClosesToTheMenuAndPlaysAgain()
    {
        Launch();
        Run("click CloseVideo");
        Assert.False(Get<VideoPlayer>("IntroVideo").isPlaying);
        Assert.True(Shown("MainMenu"));
        Assert.False(Info.audioSrcMusic.mute);
        Run("click Intro");
        Assert.True(Get<VideoPlayer>("IntroVideo").isPlaying);
        Assert.False(Shown("MenuCanvas"));
        Assert.True(Info.audioSrcMusic.mute);
    }

    [Fact]
    public void Play_ShowsBirdAndCloudKidAndSpawnsAMovingObstacleThenARoseObstacle()
    {
        Play();
        Assert.True(Shown("CloudKid") && Shown("Player") && !Shown("MainMenu"));
        Assert.Equal(1, Bird.gravityScale);
        // The obstacle spawned by Play sits between x 5 and 6 after the first 0.2 s.
        Transform obstacle = Object.FindObjectsOfType<ObsticleController>().First(o => o.name.StartsWith("Obsticle")).transform;
        Assert.True(obstacle.position.x < 6 && obstacle.position.x > 5);
        Assert.True(Get<RectTransform>("Background1").localPosition.x < 0);
        // At about 4.9 s of play the first obstacle still exists; 0.2 s later it is gone.
        Run("wait 4.7", "hit Next");
        Assert.Contains(obstacle.gameObject, Object.FindObjectsOfType<GameObject>());
        Run("wait 0.2");
        Assert.DoesNotContain(obstacle.gameObject, Object.FindObjectsOfType<GameObject>());
        // Tracks elapsed play time: 5.1 s so far, plus 4 per loop round. If a rose obstacle first
        // appears after the third round, the loop stops at 17.1, inside the 15 to 34 range; if
        // none appears, it stops at 41.1 and fails.
        float seconds = 5.1f;
        for (; seconds < 40 && Count("SpawnedRoseObsticle") == 0; seconds += 4)
            Run("wait 4", "hit Next");
        Assert.InRange(seconds, 15, 34);
    }

    [Fact]
    public void Flap_RisesWhileHeldAndFreezesTheWingsHalfASecondAfterRelease()
    {
        Play();
        Run("press", "wait 0.5");
        // After holding for 0.5 s, the upward speed is exactly 4.
        Assert.Equal(4, Bird.velocity.y);
        Assert.True(Bird.transform.position.y > 0);
        Assert.False(Get<Animator>("Player").playback);
        // The wings keep animating 0.4 s after release and are frozen by 0.6 s, with the bird
        // already falling.
        Run("release", "wait 0.4");
        Assert.False(Get<Animator>("Player").playback);
        Run("wait 0.2");
        Assert.True(Get<Animator>("Player").playback);
        Assert.True(Bird.velocity.y < 0);
        // A touch that begins restores the same flap as a press.
        Run("touch began");
        Assert.Equal(4, Bird.velocity.y);
        Assert.False(Get<Animator>("Player").playback);
    }

    [Fact]
    public void Rose_AddsOneToBothTextsWithTheSoundAndIsGone()
    {
        Play();
        // EndDrop runs on CloudKid before the rose is hit.
        Run("CloudKid EndDrop", "hit Rose");
        Assert.Equal("1", Get<Text>("RosesCollected").text);
        Assert.Equal("1", Get<Text>("RoseScore").text);
        Assert.True(Info.audioSrcSFX.isPlaying && Info.audioSrcSFX.clip.name == "collectRose");
        Assert.Equal(0, Count("GiantRose"));
    }

    [Fact]
    public void Win_UnlocksTheRewardShowsTheEndAndSavesAtTheHouse()
    {
        // Starting at 99, the one rose collected in this run reaches 100, and the reward unlocks
        // at that moment.
        PlayerPrefs.SetInt("Roses", 99);
        Play();
        Run("CloudKid EndDrop", "hit Rose");
        Assert.Equal("True", PlayerPrefs.GetString("RewardUnlocked"));
        // The end screen stays hidden at 3.4 s and appears only after 3.6 s, once the House is
        // hit.
        Run("wait 3.4");
        Assert.False(Shown("EndGame"));
        Run("wait 0.2", "hit House");
        Assert.True(Shown("EndGame"));
        Assert.Equal(100, PlayerPrefs.GetInt("Roses"));
        Run("wait 1.5");
        Assert.False(Shown("Player"));
        Run("click Home");
        Assert.True(Shown("MainMenu") && !Shown("EndGame") && !Shown("CloudKid"));
    }

    [Fact]
    public void Death_SpinsSavesThenResetsToTheMenuAndStopsSpawning()
    {
        Play();
        // The 0.4 s gap between the rose and the obstacle leaves the collected rose counted before
        // death.
        Run("CloudKid EndDrop", "hit Rose", "wait 0.4", "hit Obsticle");
        Assert.NotEqual(0, Bird.angularVelocity);
        Assert.False(Get<Collider2D>("Player").enabled || Get<Animator>("Player").enabled);
        Assert.Equal("death", Info.audioSrcSFX.clip.name);
        // The single rose from this run is saved as soon as the bird dies.
        Assert.Equal(1, PlayerPrefs.GetInt("Roses"));
        Run("wait 3.6");
        Assert.False(Shown("Player") || Shown("CloudKid"));
        Assert.True(Shown("MainMenu"));
        Assert.Equal(0, Bird.transform.localRotation.eulerAngles.z);
        // A long wait after the reset shows that no obstacle spawns once the run has ended.
        Run("wait 40");
        Assert.Empty(Object.FindObjectsOfType<ObsticleController>());
        // The relaunch shows the rose count saved at death.
        Launch();
        Assert.Equal("1", Get<Text>("RoseScore").text);
    }

    [Fact]
    public void Next_SpawnsTheNextSetAndCloudsAndRemovesTheOldSetAfterThreeSeconds()
    {
        Play();
        Run("hit Next");
        // Right after Next, the old set and the new one exist together.
        Assert.Equal(2, Count("Obsticle"));
        Run("wait 1.5");
        Transform cloud = scene.Find("Cloud(Clone)").transform;
        // Within 1.5 s a cloud appears at the right edge, between heights 0 and 4.5.
        Assert.InRange(cloud.position.y, 0, 4.5f);
        Assert.True(cloud.position.x > 4.5f);
        Run("wait 1.4");
        Assert.Equal(2, Count("Obsticle"));
        Run("wait 0.2");
        // At 2.9 s both sets remain; by 3.1 s the old one is gone.
        Assert.Equal(1, Count("Obsticle"));
    }

    [Fact]
    public void Next_HalfTheTime_TheCloudKidDropsAGiantRoseFromWhereItIs()
    {
        Play();
        var kid = Get<CloudKidController>("CloudKid");
        // Hits Next at most 40 times until the kid decides to drop a rose, so the test cannot loop
        // forever.
        for (int i = 0; i < 40 && !kid.dropRose; i++)
            Run("hit Next");
        Run("wait 0.3");
        Assert.True(kid.dropRose && kid.transform.position.y < 4);
        // Polls in 0.02 s steps, up to 4 s in total, for the rose to spawn.
        for (int i = 0; i < 200 && Count("GiantRose") == 0; i++)
            Run("wait 0.02");
        Transform rose = scene.Find("GiantRose(Clone)").transform;
        // The rose spawns exactly at the kid's position.
        Assert.Equal(kid.transform.position.x, rose.position.x);
        Assert.Equal(kid.transform.position.y, rose.position.y);
        Run("wait 1.1");
        Assert.InRange(rose.position.y, -2, 3);
        Run("wait 4");
        Assert.Equal(0, Count("GiantRose"));
    }

    [Fact]
    public void NextObsticle_SpawnsTheLastObstacleOfTheArrayToo()
    {
        Play();
        // Up to 60 tries, to reach the last array entry, Obsticle2, by chance.
        for (int i = 0; i < 60 && Count("Obsticle2") == 0; i++)
            Run("hit Next");
        Assert.NotEqual(0, Count("Obsticle2"));
    }

    [Fact]
    public void Sky_DropsControlAndPushesTheBirdDownWhileItStays()
    {
        Play();
        // Hitting Sky cancels the flap's upward speed even while the button is held.
        Run("press", "hit Sky");
        Assert.Equal(0, Bird.velocity.y);
        Run("wait 0.1");
        Assert.True(Bird.velocity.y < 0);
        Run("stay Sky");
        // Staying in Sky sets the fall speed to exactly -1.
        Assert.Equal(-1, Bird.velocity.y);
    }

    [Fact]
    public void MusicAndSfx_FlipMuteAndTheButtonSprite()
    {
        Launch();
        Run("click CloseVideo", "click Music");
        Assert.True(Info.audioSrcMusic.mute);
        Assert.Equal("musicOff", Get<Image>("Music").sprite.name);
        Run("click Music", "click SFX");
        Assert.False(Info.audioSrcMusic.mute);
        Assert.Equal("musicOn", Get<Image>("Music").sprite.name);
        Assert.True(Info.audioSrcSFX.mute);
        Assert.Equal("sfxOff", Get<Image>("SFX").sprite.name);
    }

    [Fact]
    public void MusicLink_OpensTheArtistOnlineAndShowsNoNetErrorOffline()
    {
        Launch();
        Run("click CloseVideo", "click MusicLink");
        Assert.Contains("open https://open.spotify.com/artist/", output.ToString());
        Run("offline", "click MusicLink");
        Assert.True(Shown("NoNetError"));
        // Splitting on "open " and skipping the first piece counts the opens; exactly one means
        // the offline click printed nothing.
        Assert.Single(output.ToString().Split("open ").Skip(1));
    }

    [Fact]
    public void Rewards_GiveRosesOncePerLinkAndTheClaimOnlyWhenUnlocked()
    {
        PlayerPrefs.SetInt("Roses", 5);
        Launch();
        Run("click CloseVideo", "click Rewards", "wait 0.2");
        Assert.True(Get<Button>("Youtube").interactable && !Get<Button>("ClaimPrize").interactable);
        // A second click on the same link adds nothing: 5 becomes 15, not 25.
        Run("click Youtube", "wait 0.2", "click Youtube");
        Assert.Equal(15, PlayerPrefs.GetInt("Roses"));
        Assert.Equal("15", Get<Text>("RoseScore").text);
        Assert.Contains("open http://bit.ly/", output.ToString());
        Assert.False(Get<Button>("Youtube").interactable);
        Run("offline", "click Facebook");
        Assert.True(Shown("NoNetError") && Get<Button>("Facebook").interactable);
        // SetRoses changes the amount for the next link, so Facebook adds 3: 15 becomes 18.
        Run("online", "Rewards SetRoses 3", "click Facebook");
        Assert.Equal(18, PlayerPrefs.GetInt("Roses"));
        // ClearData re-enables the link buttons but leaves the saved roses at 18.
        Run("click ClearData");
        Assert.True(Get<Button>("Youtube").interactable && Get<Button>("Facebook").interactable);
        Run("Rewards EnableEndGameReward", "click ClaimPrize");
        Assert.Equal("prize", Get<Image>("ClaimPrize").sprite.name);
        Assert.Equal("True", PlayerPrefs.GetString("CollectReward"));
        Assert.Equal(18, PlayerPrefs.GetInt("Roses"));
    }

    [Fact]
    public void RewardsPanel_OpensThePrizeAtTheGoalUntilClaimedAndKeepsUsedButtons()
    {
        PlayerPrefs.SetInt("Roses", 100);
        // A stored 0 for a link key makes its button open already disabled.
        PlayerPrefs.SetInt("Spotify", 0);
        Launch();
        Run("click CloseVideo", "click Rewards");
        Assert.Equal("True", PlayerPrefs.GetString("RewardUnlocked"));
        Assert.True(Get<Button>("ClaimPrize").interactable);
        Assert.False(Get<Button>("Spotify").interactable);
        Run("click ClaimPrize", "click Back", "click Rewards");
        Assert.False(Get<Button>("ClaimPrize").interactable);
        Run("Rewards RewardRoses Back");
        // The default of 1 tells a missing key apart from the 0 that RewardRoses stored; the roses
        // stay at 100.
        Assert.Equal(0, PlayerPrefs.GetInt("Back", 1));
        Assert.Equal(100, PlayerPrefs.GetInt("Roses"));
    }

    [Fact]
    public void Effects_PulseThePlayButtonAndSpeedTheSceneryUpAndDownToAStop()
    {
        Launch();
        Run("click CloseVideo", "wait 0.3");
        // The Play button is pulsing, with a scale above 1, 0.3 s after the intro closes.
        Assert.True(scene.Find("Play").transform.localScale.x > 1);
        var scenery = Get<AnimationSpeedOverTime>("Scenery");
        // Scroll speed starts at 0, rises above 1 within a second of IncreaseSpeed, and after
        // DecreaseSpeed is still above 0 at 1 s and back to 0 at 2 s.
        Assert.Equal(0, scenery.anim["Scroll"].speed);
        Run("Scenery IncreaseSpeed", "wait 1");
        Assert.True(scenery.anim["Scroll"].speed > 1);
        Run("Scenery DecreaseSpeed", "wait 1");
        Assert.True(scenery.anim["Scroll"].speed > 0);
        Run("wait 1");
        Assert.Equal(0, scenery.anim["Scroll"].speed);
    }

    [Fact]
    public void RefreshCollider_GivesPlayerAndObstacleANewTrigger()
    {
        Play();
        Collider2D bird = Get<Collider2D>("Player"), top = Get<Collider2D>("Top");
        Run("Player RefreshCollider", "Top RefreshCollider");
        // NotSame compares references, so this proves a new collider component replaced the old
        // one.
        Assert.NotSame(bird, Get<Collider2D>("Player"));
        Assert.True(Get<Collider2D>("Player").isTrigger);
        Assert.NotSame(top, Get<Collider2D>("Top"));
        Assert.True(Get<Collider2D>("Top").isTrigger);
    }

    [Fact]
    public void Background_WrapsToTheRightAtMinusItsWidth()
    {
        Play();
        // After 2 s of play, Background1 has wrapped to the right, past 1000, while Background2
        // has moved to near 0.
        Run("wait 2");
        Assert.True(Get<RectTransform>("Background1").localPosition.x > 1000);
        Assert.True(Get<RectTransform>("Background2").localPosition.x < 50);
    }

    [Theory]
    [InlineData(1125, 2436, 760)]
    [InlineData(768, 1366, 560)]
    [InlineData(1536, 2048, 560)]
    [InlineData(1080, 1920, 700)]
    public void RoseScore_MovesForTheKnownScreens(int width, int height, float y)
    {
        Launch(width, height);
        Assert.Equal(y, scene.Find("RoseScore").transform.localPosition.y);
    }
}
