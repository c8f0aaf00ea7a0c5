/*
 * Exercises the game's scene flow, aiming, launching, merging, scoring, level-ups, game over,
 * menus, lucky wheel and ad logging by driving a simulated engine frame by frame. Each test calls
 * Load, which captures console output, resets the mouse, registers scenes, loads a scene index and
 * runs one frame. Tests then feed frames through Engine.Step, input through Input.Press, Release
 * and SetTouch, and collisions through Physics.Contact. They check shared singletons through the
 * Game, User and Current shortcuts, and check sounds, ads and permission requests in the captured
 * text. Test parallelization is turned off because these singletons and Console output are
 * process-wide.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a scene through Scenes, as the example does, then drives frames, input and contacts.
public class GameTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test's assertions see only the
    /// text logged since its own Load.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    static GameManager Game => GameManager.GetInstance();
    static UserManager User => UserManager.Instance;
    /// <summary>
    /// This is re-evaluated on every access, so after a spawn it points at the new current cube
    /// rather than the one seen earlier.
    /// </summary>
    static CuteBox Current => Game.currentBox.GetComponent<CuteBox>();

    /// <summary>
    /// Output is redirected before the scene loads so that startup logging such as ads and the
    /// permission dialog is captured. The mouse is reset so that a prior test's pointer position
    /// cannot aim the cube. The single step runs the first frame so that start-up effects exist
    /// before assertions run.
    /// </summary>
    void Load(int scene)
    {
        Console.SetOut(this.output);
        Input.mousePosition = new Vector3(0, 0, 0);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Step(1);
    }

    static string TextOf(string path) => GameObject.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// SendMessage calls the named handler the way a button press would, and the extra frame lets
    /// any follow-up work run.
    /// </summary>
    static void Click(string path, string method)
    {
        GameObject.Find(path).SendMessage(method);
        Engine.Step(1);
    }

    /// <summary>
    /// A full press-and-release cycle takes one frame each. The launch and ignored-input tests use
    /// it as a complete tap.
    /// </summary>
    static void Tap(float x, float y)
    {
        Input.Press(x, y);
        Engine.Step(1);
        Input.Release();
        Engine.Step(1);
    }

    [Fact]
    public void GameStart_CubeOneAtCentreWithScoreTexts()
    {
        Load(1);
        Assert.Equal(1, Current.ID);
        Assert.Equal(new Vector3(0, 0, 0), Game.currentBox.transform.position);
        Assert.InRange(Current.Num, 0, 3);
        // Texture names are Num plus one, so a Num of 0 to 3 shows textures "1" to "4".
        Assert.Equal((Current.Num + 1).ToString(), Game.currentBox.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal("0", TextOf("ToolsBtns/CurrentScore"));
        Assert.Equal(User.MaxScore.ToString(), TextOf("ToolsBtns/MaxScore"));
    }

    [Fact]
    public void Aim_FollowsHeldPressAndMovingTouch_Clamped()
    {
        Load(1);
        Transform cube = Game.currentBox.transform, pointer = GameObject.Find("point_ctrl").transform;
        Input.Press(800, 400);
        Engine.Step(1);
        // A held press right of centre turns the cube by a small positive quaternion y, and the
        // pointer copies the cube's rotation exactly.
        Assert.InRange(cube.rotation.y, 0.1f, 0.15f);
        Assert.Equal(0, cube.rotation.x);
        Assert.Equal(cube.rotation, pointer.rotation);
        Input.mousePosition = new Vector3(1080, 100, 0);
        Engine.Step(1);
        // Dragging far right and up gives exactly 0.2 rather than a larger value, so the aim is
        // clamped.
        Assert.Equal(0.2f, cube.rotation.y);
        Input.Release();
        Engine.Step(1);
        Input.SetTouch(TouchPhase.Began, 200, 400);
        Engine.Step(1);
        // Began and Stationary touches leave the aim at 0.2, and only a Moved touch re-aims, here
        // to the left, giving a negative y.
        Input.SetTouch(TouchPhase.Stationary, 200, 400);
        Engine.Step(1);
        Assert.Equal(0.2f, cube.rotation.y);
        Input.SetTouch(TouchPhase.Moved, 200, 400);
        Engine.Step(1);
        Assert.InRange(cube.rotation.y, -0.2f, -0.1f);
    }

    [Fact]
    public void Launch_PushesCurrentCubeToAimPointWithForwardSixteen()
    {
        Load(1);
        Tap(800, 400);
        // The expected target is recomputed as a 200-unit camera ray through the tap point,
        // hitting only layer 7. The launch velocity's x must equal four times that hit's x, with y
        // at 0 and z at 16.
        Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(800, 400, 0)), out RaycastHit hit, 200f, 1 << 7);
        Vector3 velocity = Game.currentBox.GetComponent<Rigidbody>().velocity;
        Assert.Equal(1, Game.shootNum);
        Assert.Contains("sound: collisionAudioEffect", this.output.ToString());
        Assert.Equal(hit.point.x * 4, velocity.x, 3);
        Assert.Equal(0, velocity.y);
        Assert.Equal(16, velocity.z);
    }

    [Fact]
    public void RedLine_CurrentCubeSpawnsNextAtCentre()
    {
        Load(1);
        // The first red-line contact by the current cube does not end the game; it spawns cube 2
        // at the centre and play continues.
        Physics.Contact(Game.currentBox, GameObject.Find("RedWall"));
        Assert.Equal(2, Current.ID);
        Assert.Equal(new Vector3(0, 0, 0), Game.currentBox.transform.position);
        Assert.Equal((int)GameStatus.Playing, User.GameStatus);
    }

    [Fact]
    public void Merge_SameNumbersBecomeOneCubeWithNextNumber()
    {
        Load(1);
        GameObject older = Game.CreateCute(2, new Vector3(1, 0, 5)), newer = Game.CreateCute(2, new Vector3(1, 0, 6));
        GameObject other = Game.CreateCute(5, new Vector3(1, 0, 7));
        // Cubes with different numbers touch without merging, so both still exist.
        Physics.Contact(older, other);
        Assert.True(older && other);
        // When two cubes with equal numbers touch, the newer one is destroyed. The older one goes
        // from 2 to 3, shows texture "4" and adds 5 to the score.
        Physics.Contact(newer, older);
        Assert.False(newer);
        Assert.Equal(3, older.GetComponent<CuteBox>().Num);
        Assert.Equal("4", older.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(5, Game.score);
        Assert.Equal("5", TextOf("ToolsBtns/CurrentScore"));
    }

    [Fact]
    public void Merged_ChainScoresWithMultiplierAndKeepsBest()
    {
        Load(1);
        // Stored bests are zeroed so that any result in this test becomes the new best.
        User.MaxScore = 0;
        User.keepMergeMaxCount = 0;
        Game.Merged(0);
        Engine.Step(1);
        // A second merge one frame after the first counts as a chain: keepMerge becomes 1 and the
        // score becomes 4. With keepMerge forced to 4, Merged(4) lifts the score from 4 to 11 and
        // records a best chain of 5.
        Game.Merged(0);
        Assert.Equal(1, Game.keepMerge);
        Assert.Equal(4, Game.score);
        Game.keepMerge = 4;
        Game.Merged(4);
        Assert.Equal(11, Game.score);
        Assert.Equal(5, Game.MaxKeepMerge);
        Assert.Equal(5, User.keepMergeMaxCount);
        Assert.Equal(11, User.MaxScore);
        Assert.Equal("11", TextOf("ToolsBtns/MaxScore"));
    }

    [Fact]
    public void Merged_LevelRisesOnceShiftsSpawnsAndWinsOnEvenLevels()
    {
        Load(1);
        Game.level = 2;
        Game.score = 1000;
        // From level 2 at score 1000, one merge raises the level only to 3. Odd levels show no win
        // panel.
        Game.Merged(0);
        Assert.Equal(3, Game.level);
        Assert.False(GameObject.Find("WinUIPanel").activeSelf);
        Game.level = 17;
        Game.score = 2038;
        // Reaching even level 18 shows the win panel and pauses the game.
        Game.Merged(0);
        Assert.Equal(18, Game.level);
        Assert.True(GameObject.Find("WinUIPanel").activeSelf);
        Assert.Equal((int)GameStatus.Paused, User.GameStatus);
        // After that level-up, 30 spawns draw numbers from 1 to 4 instead of the starting range of
        // 0 to 3. The test relies on 30 random draws reaching both ends.
        var spawned = Enumerable.Range(0, 30).Select(i =>
        {
            Game.CreateToCenter();
            return Current.Num;
        }).ToList();
        Assert.Equal(1, spawned.Min());
        Assert.Equal(4, spawned.Max());
    }

    [Fact]
    public void ChainWindow_EndsThreeSecondsAfterLastMerge()
    {
        Load(1);
        Game.Merged(0);
        Engine.Step(1);
        Game.Merged(0);
        Engine.Step(1);
        Assert.True(Game.isSpeedy);
        // After 150 idle frames the chain has lapsed, so the speedy flag clears and keepMerge
        // returns to 0.
        Engine.Step(150);
        Assert.False(Game.isSpeedy);
        Assert.Equal(0, Game.keepMerge);
    }

    [Fact]
    public void GameOver_OlderCubeOnRedLinePausesAndShowsResultWithZeros()
    {
        Load(1);
        GameObject first = Game.currentBox;
        // The second contact comes from a cube that is no longer current, and that is what ends
        // the game.
        Physics.Contact(first, GameObject.Find("RedWall"));
        Physics.Contact(first, GameObject.Find("RedWall"));
        Engine.Step(1);
        Assert.Equal((int)GameStatus.Paused, User.GameStatus);
        Assert.True(GameObject.Find("LostUIPanel").activeSelf);
        Assert.Equal($"本次分: 0\n最高分: {User.MaxScore}\n连续合成: 0", TextOf("LostUIPanel/Text"));
    }

    [Fact]
    public void Input_IgnoredOverUiTextAndWhilePaused()
    {
        Load(1);
        // Both taps land where aiming is ignored, and the third is made while paused, so none aims
        // or launches.
        Tap(540, 1850);
        Tap(700, 600);
        User.GameStatus = (int)GameStatus.Paused;
        Tap(800, 400);
        Assert.Equal(0, Game.shootNum);
        Assert.Equal(Quaternion.identity, Game.currentBox.transform.rotation);
    }

    [Fact]
    public void BestScoreAndChain_OutlastTheGame()
    {
        Load(1);
        // A merge adds 2 to a score set 100 above the best and extends the chain by one. After
        // returning to the menu and starting again, the current score resets to "0" while both
        // bests stay.
        int best = User.MaxScore + 102, chain = User.keepMergeMaxCount + 1;
        Game.score = User.MaxScore + 100;
        Game.sleepTime = 1;
        Game.keepMerge = User.keepMergeMaxCount;
        Game.Merged(0);
        Click("GameUIPanel", "OnBackUIBtnClick");
        Click("StartUIPanel", "OnStartBtnUIClick");
        Assert.Equal("0", TextOf("ToolsBtns/CurrentScore"));
        Assert.Equal(best.ToString(), TextOf("ToolsBtns/MaxScore"));
        Assert.Equal(chain, User.keepMergeMaxCount);
    }

    [Theory]
    [InlineData("OnStartBtnUIClick")]
    [InlineData("OnLoadBtnUIClick")]
    public void StartMenu_ButtonOpensGameScene(string button)
    {
        Load(0);
        Click("StartUIPanel", button);
        Assert.NotNull(GameObject.Find("GameManager"));
    }

    [Theory]
    [InlineData(450, false)]
    [InlineData(630, true)]
    public void PermissionDialog_NoClosesYesAsksAndCloses(float x, bool asks)
    {
        Load(0);
        Assert.Equal(new[] { "Permissions Request Dialog", "Please let me use the ExternalStorageWrite.", "[No]", "[Yes]" }, GUI.Drawn);
        // At y 930, an x of 450 hits [No] and an x of 630 hits [Yes]. Two frames let the press
        // register and the dialog close.
        Input.Press(x, 930);
        Engine.Step(2);
        Assert.Empty(GUI.Drawn);
        Assert.Equal(asks, this.output.ToString().Contains("permission asked: android.permission.WRITE_EXTERNAL_STORAGE"));
    }

    [Fact]
    public void NavBar_SettingsCloseAndBackPlayClick()
    {
        Load(1);
        Click("GameUIPanel", "OnSettingUIBtnClick");
        Assert.True(GameObject.Find("SettingPanel").activeSelf);
        Click("GameUIPanel", "OnCloseGameUIBtnClick");
        Click("GameUIPanel", "OnBackUIBtnClick");
        // Each of the three clicks logs the button sound once, and splitting on it yields one more
        // piece than the number of occurrences.
        Assert.Equal(3, this.output.ToString().Split("sound: UiBtnAudio").Length - 1);
        Assert.NotNull(GameObject.Find("StartUIPanel"));
        Assert.Null(GameObject.Find("GameManager"));
    }

    [Theory]
    [InlineData(100, 67.5f, "PowerfulProp", -126, "Dj2")]
    [InlineData(300, 120f, "WormProp", 1, "Dj1")]
    public void LuckyWheel_PointerShowsAndStartGrantsPropByTime(int frames, float angle, string icon, float iconY, string label)
    {
        Load(1);
        Transform pointer = GameObject.Find("PanObj/Pan").transform;
        Engine.Step(10);
        Assert.NotEqual(Quaternion.identity, pointer.localRotation);
        Engine.Step(frames);
        // A rotation about z stored as (z, w) = (sin θ/2, cos θ/2) gives θ = 2·atan2(z, w) in
        // radians, converted here to degrees. At 110 frames the pointer is near 67.5°, which
        // grants Dj2; at 310 frames it is near 120°, which grants Dj1.
        Assert.InRange(2 * MathF.Atan2(pointer.localRotation.z, pointer.localRotation.w) * 180 / MathF.PI, angle, angle + 2.5f);
        int before = label == "Dj1" ? User.Prop01 : User.Prop02;
        Click("LucyUIPanel", "OnLuckyToStartBtnClick");
        Assert.Contains("ad: reward shown full screen", this.output.ToString());
        Assert.False(GameObject.Find("LucyUIPanel").activeSelf);
        // The chosen prop's count rises by 4. The icon is still moving 20 frames later and has
        // settled at its rest position by 50 frames.
        Assert.Equal((before + 4).ToString(), TextOf(label));
        Engine.Step(20);
        Assert.NotEqual(new Vector3(0, iconY, 0), GameObject.Find(icon).transform.localPosition);
        Engine.Step(30);
        Assert.Equal(new Vector3(0, iconY, 0), GameObject.Find(icon).transform.localPosition);
    }

    [Fact]
    public void LuckyWheel_NoLuckHides()
    {
        Load(1);
        Click("LucyUIPanel", "OnNoLuckyBtnClick");
        Assert.False(GameObject.Find("LucyUIPanel").activeSelf);
    }

    [Fact]
    public void Ads_SplashBannerEveryTwentySecondsAndFeed()
    {
        Load(1);
        Assert.Contains("ad: splash YOUR_ANDROID_SPLASH_SLOT_ID 1080x1920 loaded", this.output.ToString());
        Assert.Contains("ad: banner YOUR_ANDROID_BANNER_SLOT_ID 1080x162 loaded\nad: banner shown at 0,100", this.output.ToString());
        // The banner refresh happens between frames 995 and 1005 after load: the banner is
        // disposed, then reloaded and shown at the same place.
        Engine.Step(995);
        Assert.DoesNotContain("disposed", this.output.ToString());
        Engine.Step(10);
        Assert.EndsWith("ad: banner disposed\nad: banner YOUR_ANDROID_BANNER_SLOT_ID 1080x162 loaded\nad: banner shown at 0,100\n", this.output.ToString());
        Game.ShowFeedAd();
        Assert.EndsWith("ad: feed YOUR_ANDROID_FEEDAD_SLOT_ID 880x880 loaded\nad: feed shown at 100,960\n", this.output.ToString());
    }
}
