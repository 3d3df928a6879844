/*
 * These xUnit tests run the game through a simulated host: the constructor resets shared
 * singletons and builds a scene, then each test advances time with Host.Frame, calls the UI click
 * handlers and asserts on fields of GameManager, Car, MainUI, MenuUI, Player and the roads that
 * SceneBuilder reports. The helpers build on each other: Play starts a run, Drive steers by
 * tapping at corners, and Crash drives and then waits until the run stops. Many tests rely on the
 * same timing. One frame runs before any click, the run begins about 0.35 s after Start, and the
 * menu or revive dialog appears about 1.05 s after game over.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Game.Core;
using Assets.Scripts.Game.UI;
using engine.Ad;
using engine.utils;
using engine.utils.bmob.utils;
using Example;
using UnityEngine;
using Xunit;

// One class: the game's singletons make the tests run one after another.
public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, but the singletons and statics outlive it. The
    /// constructor therefore restores the host, the sound switch, the ad-loaded flag and the remote
    /// chances before building a new scene, so no test inherits another's changes.
    /// </summary>
    public GameTests()
    {
        Host.Reset();
        Sounds.inst.IsSound = true;
        AdManager.rewardedVideoLoaded = false;
        Param.inst.chances.Clear();
        SceneBuilder.Build();
    }

    static Transform CarTransform => Car.inst._transform;

    static void Wait(float seconds)
    {
        // The number of fixed frames is rounded to the nearest whole, not truncated, so a division
        // that lands just under an integer still runs that frame. A duration under half a frame
        // runs none.
        for (int i = (int)Math.Round(seconds / SceneBuilder.FrameSeconds); i > 0; i--)
        {
            Host.Frame(SceneBuilder.FrameSeconds);
        }
    }

    static void Play()
    {
        // One frame runs before the click, as every test does before it touches the UI.
        Host.Frame(SceneBuilder.FrameSeconds);
        MenuUI.inst.OnClickStart();
        // This wait covers the delay between Start and the run beginning. The Start test shows
        // IsRun is false right after the click and true after 0.35 s.
        Wait(0.35f);
    }

    // Taps once in each corner, when the car reaches its centre.
    static void Drive(float seconds)
    {
        // This holds the corner already tapped, so each corner gets one tap even while the car
        // stays at or past its centre.
        Road tapped = null;
        // The frame count is truncated, and the loop stops early once the run ends.
        for (int i = (int)(seconds / SceneBuilder.FrameSeconds); i > 0 && GameManager.inst.IsRun(); i--)
        {
            var corner = SceneBuilder.NextCorner();
            // The dot product with the car's heading is positive while the corner centre lies
            // ahead and zero or negative once the car has reached it. A corner 1 unit ahead gives
            // 1 and no tap, while one 0.1 behind gives -0.1 and a tap.
            if (corner != tapped && Vector3.Dot(corner._transform.position - CarTransform.position, CarTransform.forward) <= 0)
            {
                MainUI.inst.OnClickScreen();
                tapped = corner;
            }
            Host.Frame(SceneBuilder.FrameSeconds);
        }
    }

    static void Crash()
    {
        Drive(6);
        // After six seconds of steering, no more taps come, so the car runs straight on until the
        // run ends. The frame cap keeps a run that never ends from looping forever.
        for (int i = 0; i < 600 && GameManager.inst.IsRun(); i++)
        {
            Host.Frame(SceneBuilder.FrameSeconds);
        }
    }

    /// <summary>
    /// Vectors are compared by the length of their difference, which is 0.01 by default.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void LaunchBuildsTheOpeningMapWithTheMenuShowing()
    {
        // The saved model is set before the first frame, and the Car5 mesh check below shows that
        // startup reads it.
        PlayerPrefs.SetInt("selectModelId", 5);
        Host.Frame(SceneBuilder.FrameSeconds);

        var roads = SceneBuilder.Roads();
        Assert.Equal(4, SceneBuilder.Grounds().Count);
        Assert.Equal(3 + 60, roads.Count);
        Assert.True(roads[0]._isExit);
        Assert.Equal(20, roads[1]._lines.Count);
        // Roads alternate between corners of type Two at even indices and straights of type One at
        // odd indices. Index 0 is the only exit, and it is the one corner without white lines,
        // walls or trees.
        for (int i = 0; i < roads.Count; i++)
        {
            Assert.Equal(i % 2 == 0 ? LineType.Two : LineType.One, roads[i]._lineType);
            Assert.Equal(i, roads[i]._idx);
            Assert.Equal(i == 0, roads[i]._isExit);
            var corner = roads[i]._lineType == LineType.Two && i > 0;
            Assert.Equal(corner ? 2 : 0, roads[i]._whiteLines.Count);
            Assert.Equal(corner ? 2 : 0, roads[i]._walls.Count);
            Assert.Equal(corner, roads[i]._trees.Count > 0);
        }
        Assert.Equal(GameState.None, GameManager.inst._gameState);
        Assert.Equal(ScreenState.Menu, GameManager.inst._screenState);
        Assert.True(MenuUI.inst._isShow);
        Assert.False(MainUI.inst._isShow);
        Assert.Same(Resources.Load<Mesh>("Models/Car5"), Car.inst.GetComponent<MeshFilter>().mesh);
        Assert.Equal(LightShadows.Soft, GameManager.inst._light.shadows);
    }

    [Fact]
    public void StartButtonStartsTheRunAfterAShortDelay()
    {
        Host.Frame(SceneBuilder.FrameSeconds);
        MenuUI.inst.OnClickStart();

        Assert.False(MenuUI.inst._isShow);
        Assert.True(MainUI.inst._isShow);
        Assert.True(GameManager.inst._audio.isPlaying);
        Assert.False(GameManager.inst.IsRun());
        Wait(0.35f);
        Assert.True(Car.inst._effectsGameObject.activeSelf);
        Assert.True(GameManager.inst.IsRun());
        Assert.True(MainUI.inst._isShowScore);
    }

    [Fact]
    public void DrivingMovesTheCarAndCameraAndRenewsTheRoadAhead()
    {
        Play();
        var camera = CameraFollow.inst.transform;
        // The car-to-camera offset is captured so the test can check that the camera keeps it as
        // the car moves.
        var offset = CarTransform.position - camera.position;
        var start = CarTransform.position;
        // A single 0.1 s frame moves the car 0.5 units along its heading, which is a starting
        // speed of 5 units per second.
        Host.Frame(0.1f);
        Near(start + CarTransform.forward * 0.5f, CarTransform.position);
        Near(offset, CarTransform.position - camera.position);

        Drive(25);

        Assert.True(GameManager.inst.IsRun());
        var roads = SceneBuilder.Roads();
        // This counts the straight indices 1 to 61 (2i+1 for i from 0 to 30) that are gone,
        // meaning they were freed behind the car.
        var freedStraights = Enumerable.Range(0, 31).Count(i => roads.All(r => r._idx != 2 * i + 1));
        Assert.True(freedStraights > 0);
        // Each freed straight is replaced by a straight and a corner at the far end, so the top
        // index grows by 2 from 62. For example, 3 freed straights give 68.
        Assert.Equal(62 + 2 * freedStraights, roads.Max(r => r._idx));
        Assert.Equal(LineType.Two, roads.Last()._lineType);
    }

    [Fact]
    public void TapTurnsTheCarScoresAndSpeedsUp()
    {
        Play();
        MainUI.inst.OnClickScreen();
        Wait(0.35f);

        // The first tap turns the heading 90 degrees, from (0.707, 0, 0.707) to (-0.707, 0,
        // 0.707). It scores 1 and raises the speed from 5 to 5.05, and the second tap turns the
        // heading back.
        Near(new Vector3(-0.707f, 0, 0.707f), CarTransform.forward);
        Assert.True(Car.inst.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, Player.inst.GetScore());
        Assert.Equal(5.05f, Car.inst._speed, 3);

        MainUI.inst.OnClickScreen();
        Wait(0.35f);
        Near(new Vector3(0.707f, 0, 0.707f), CarTransform.forward);
    }

    [Fact]
    public void TipShowsBeforeTheWallAndTheTapHidesIt()
    {
        Play();
        // Two seconds in, the tip is still hidden. The loop then waits up to 300 frames for it,
        // and the tap must hide it without ending the run.
        Wait(2);
        Assert.False(MainUI.inst._isShowTeachTip);
        for (int i = 0; i < 300 && !MainUI.inst._isShowTeachTip; i++)
        {
            Host.Frame(SceneBuilder.FrameSeconds);
        }
        Assert.True(GameManager.inst.IsRun());
        MainUI.inst.OnClickScreen();
        Assert.False(MainUI.inst._isShowTeachTip);
    }

    [Fact]
    public void HittingAWallEndsTheRunAndBringsBackTheMenu()
    {
        // Console output is captured because the game-over sound and the ad dialog are checked
        // through the lines they print.
        var log = new StringWriter();
        Console.SetOut(log);
        Play();
        Crash();

        Assert.Equal(GameState.GameOver, GameManager.inst._gameState);
        Assert.Contains("sound UI/GameOver", log.ToString());
        // On a crash, both trails are reparented to GameManager. The model-scale test shows that
        // this keeps them in place when the model changes later.
        Assert.Same(GameManager.inst.transform, Car.inst._leftTrailTransform.parent);
        Assert.Same(GameManager.inst.transform, Car.inst._rightTrailTransform.parent);
        Assert.False(GameManager.inst._audio.isPlaying);
        Assert.False(Car.inst._effectsGameObject.activeSelf);
        Assert.True(Player.inst.GetScore() > 0);
        Assert.Equal(Player.inst.GetScore(), Player.inst.GetMaxScore());
        Assert.False(MenuUI.inst._isShow);
        // The menu stays hidden at first and returns only after the game-over delay has passed.
        Wait(1.05f);
        Assert.True(MenuUI.inst._isShow);
        Assert.False(MainUI.inst._isShow);
        Assert.Equal(ScreenState.Menu, GameManager.inst._screenState);
        Assert.Contains("ad dialog ad_rand_gameover", log.ToString());
    }

    [Fact]
    public void StartAfterAGameOverReplaysFromTheStart()
    {
        Play();
        Crash();
        // The stand-in's explosion pushes nothing, so the push and spin it leaves are set here.
        var body = Car.inst.GetComponent<Rigidbody>();
        body.velocity = new Vector3(3, 1, 2);
        body.angularVelocity = new Vector3(0, 4, 1);
        // The restart must clear the velocity and spin set above. The zero checks at the end
        // depend on these values being non-zero.
        Wait(1.05f);
        var camera = CameraFollow.inst.transform;
        MenuUI.inst.OnClickStart();
        Wait(0.35f);

        Assert.True(GameManager.inst.IsRun());
        Assert.Equal(0, Player.inst.GetScore());
        Assert.Equal(63, SceneBuilder.Roads().Count);
        Assert.Equal(0, SceneBuilder.Roads()[0]._idx);
        Assert.True(CarTransform.position.magnitude < 0.5f);
        Near(new Vector3(0.707f, 0, 0.707f), CarTransform.forward);
        // The camera only follows the car, so its reset position is checked with a looser
        // tolerance of 0.5.
        Near(new Vector3(-7, 10, -7), camera.position, 0.5f);
        Assert.True(MainUI.inst._isShowScore);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(Vector3.zero, body.angularVelocity);
    }

    [Fact]
    public void ReviveRebuildsTheMapAndKeepsTheScore()
    {
        // Revive is offered only when the isUseFH chance is 1 and a rewarded video is loaded, as
        // the last test checks case by case.
        Param.inst.chances["isUseFH"] = 1;
        AdManager.rewardedVideoLoaded = true;
        Play();
        Crash();
        var score = Player.inst.GetScore();
        Wait(1.05f);
        Assert.True(MainUI.inst._isShowFHDialog);
        // Reviving resumes play without resetting the score. It rebuilds the 63-road opening map
        // and puts the car back at the origin.
        MainUI.inst.OnClickFH();

        Assert.False(MainUI.inst._isShowFHDialog);
        Assert.True(GameManager.inst.IsRun());
        Assert.Equal(score, Player.inst.GetScore());
        Assert.Equal(63, SceneBuilder.Roads().Count);
        Near(Vector3.zero, CarTransform.position);
        Near(new Vector3(-7, 10, -7), CameraFollow.inst.transform.position);
    }

    [Fact]
    public void SavedCarChoiceLoadsTheModel()
    {
        Host.Frame(SceneBuilder.FrameSeconds);
        PlayerPrefs.SetInt("selectModelId", 12);
        GameManager.inst.ReLoadCarModel();

        var mesh = Resources.Load<Mesh>("Models/Car12");
        var box = Car.inst.GetComponent<BoxCollider>();
        Assert.Same(mesh, Car.inst.GetComponent<MeshFilter>().mesh);
        Assert.Same(Resources.Load<Material>("Materials/Car12"), Car.inst.GetComponent<MeshRenderer>().material);
        // The collider takes the mesh's bounds, centred at half the mesh height. The effects sit
        // at the collider's back face (z = -size.z/2), and the trails sit 0.15 high, behind the
        // car, with the left trail to the left of the right one.
        Near(mesh.bounds.size, box.size);
        Near(new Vector3(0, mesh.bounds.size.y / 2, 0), box.center);
        Near(Vector3.one * 0.7f, CarTransform.localScale);
        Near(new Vector3(0, 0, -box.size.z / 2), Car.inst._effectsGameObject.transform.localPosition);
        var left = Car.inst._leftTrailTransform.position;
        var right = Car.inst._rightTrailTransform.position;
        Assert.Equal(0.15f, left.y, 3);
        Assert.True(Vector3.Dot(left - CarTransform.position, CarTransform.forward) < 0);
        Assert.True(Vector3.Dot(right - left, CarTransform.right) > 0);
    }

    [Fact]
    public void ShadowSettingAndSoundOffAreFollowed()
    {
        Host.Frame(SceneBuilder.FrameSeconds);
        // An isShadow value of 0 turns light shadows off, and 1 gives soft shadows. The setting
        // applies only when AutoSetShadow runs.
        PlayerPrefs.SetInt("isShadow", 0);
        GameManager.inst.AutoSetShadow();
        Assert.Equal(LightShadows.None, GameManager.inst._light.shadows);
        PlayerPrefs.SetInt("isShadow", 1);
        GameManager.inst.AutoSetShadow();
        Assert.Equal(LightShadows.Soft, GameManager.inst._light.shadows);

        // With sound off, Start plays no music and a tap plays no car sound.
        Sounds.inst.IsSound = false;
        MenuUI.inst.OnClickStart();
        Assert.False(GameManager.inst._audio.isPlaying);
        Wait(0.35f);
        MainUI.inst.OnClickScreen();
        Assert.False(Car.inst.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void LineTypesFaceTheirHeadings()
    {
        Host.Frame(SceneBuilder.FrameSeconds);
        var line = GameManager.inst.CreateLine();
        // Type One faces 45 or -45 degrees depending on the flag, while Two faces 45 or 225. Only
        // the child object that matches the type is active.
        foreach (var (type, right, heading) in new[] { (LineType.One, true, 45), (LineType.One, false, -45), (LineType.Two, true, 45), (LineType.Two, false, 225) })
        {
            line.SetType(type, right);
            Near(Quaternion.Euler(0, heading, 0) * Vector3.forward, line._transform.forward);
            Assert.Equal(type == LineType.One, line._oneGameObject.activeSelf);
            Assert.Equal(type == LineType.Two, line._twoGameObject.activeSelf);
        }
    }

    [Fact]
    public void RoadsSpaceTheirLinesAndCentreOnThem()
    {
        Host.Frame(SceneBuilder.FrameSeconds);
        foreach (var road in SceneBuilder.Roads())
        {
            var lines = road._lines.Select(l => l._transform.position).ToArray();
            for (int i = 1; i < lines.Length; i++)
            {
                // Consecutive lines lie 2 units apart. Each road is centred on the mean of its
                // lines, at a height of -0.33. Its scale is 7 by 0.3, with a depth of 7 for
                // corners or 2 per line for straights, so 20 lines give 40.
                Assert.Equal(2, (lines[i] - lines[i - 1]).magnitude, 2);
            }
            var centre = lines.Aggregate(Vector3.zero, (sum, p) => sum + p) * (1f / lines.Length);
            centre.y = -0.33f;
            Near(centre, road._transform.position);
            Near(new Vector3(7, 0.3f, road._lineType == LineType.One ? 2 * lines.Length : 7), road._transform.localScale);
        }
    }

    [Fact]
    public void TheOpeningCornerIsFreedOnlyFartherAway()
    {
        Play();
        var at = SceneBuilder.Roads()[0]._transform.position;
        // At 45 units from the opening corner, straight 1 is already freed but corner 0 remains.
        // Only at 75 units is corner 0 freed as well.
        CarTransform.position = new Vector3(at.x - 45, 0, at.z);
        Wait(0.05f);
        Assert.Contains(SceneBuilder.Roads(), r => r._idx == 0);
        Assert.DoesNotContain(SceneBuilder.Roads(), r => r._idx == 1);
        CarTransform.position = new Vector3(at.x - 75, 0, at.z);
        Wait(0.05f);
        Assert.DoesNotContain(SceneBuilder.Roads(), r => r._idx == 0);
    }

    [Fact]
    public void GroundsMoveAroundTheCarWhenANewCornerIsOffThem()
    {
        Play();
        var grounds = SceneBuilder.Grounds();
        // Ground 0 stays at z = -600, and the other three are placed far away. After one frame
        // with the car at z = -150, they are laid out around ground 0 in steps of 1000, at y = -1.
        grounds[0].SetNewPos(new Vector3(0, 0, -600));
        for (int i = 1; i < 4; i++)
        {
            grounds[i].SetNewPos(new Vector3(10000 * i, 0, 0));
        }
        CarTransform.position = new Vector3(0, 0, -150);
        Wait(0.05f);

        Near(new Vector3(0, -1, 400), grounds[1]._transform.position);
        Near(new Vector3(-1000, -1, -600), grounds[2]._transform.position);
        Near(new Vector3(-1000, -1, 400), grounds[3]._transform.position);
    }

    [Fact]
    public void ModelScaleFollowsTheModelAndTrailsStayAfterACrash()
    {
        Host.Frame(SceneBuilder.FrameSeconds);
        // The scale depends on the model id: 13 gives 0.7, 27 and 34 give 0.6, and 3 gives 1.
        foreach (var (id, scale) in new[] { (13, 0.7f), (27, 0.6f), (34, 0.6f), (3, 1f) })
        {
            Car.inst.SetModelID(id);
            Near(Vector3.one * scale, CarTransform.localScale);
        }
        Play();
        Crash();
        var left = Car.inst._leftTrailTransform.position;
        // Once a crash has detached the trails, changing the model no longer moves them.
        Car.inst.SetModelID(12);
        Near(left, Car.inst._leftTrailTransform.position);
    }

    [Fact]
    public void SpeedIsCappedAtTheMaximum()
    {
        Host.Frame(SceneBuilder.FrameSeconds);
        for (int i = 0; i < 99; i++)
        {
            Car.inst.UpdateSpeed();
        }
        Assert.True(Car.inst._speed < 10);
        Car.inst.UpdateSpeed();
        Car.inst.UpdateSpeed();
        Assert.Equal(10, Car.inst._speed);
    }

    [Fact]
    public void TipIsOnlyForANewPlayerAndAWallWithinReach()
    {
        Play();
        var wall = new GameObject("Wall");
        // The box is 1 deep and centred at distance + 0.5 along the car's heading, so its near
        // face is exactly `distance` ahead. The tip shows at 5.5 but not at 6, not on the Default
        // layer, and not once maxScore is above 0.
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 2, 1);
        foreach (var (layer, distance, newPlayer, shown) in new[] { ("Wall", 5.5f, true, true), ("Wall", 6f, true, false), ("Default", 5f, true, false), ("Wall", 5f, false, false) })
        {
            PlayerPrefs.SetInt("maxScore", newPlayer ? 0 : 3);
            wall.layer = LayerMask.NameToLayer(layer);
            CarTransform.position = new Vector3(-300, 0, -300);
            wall.transform.position = CarTransform.position + CarTransform.forward * (distance + 0.5f);
            wall.transform.rotation = CarTransform.rotation;
            // The flag is cleared before each case, so the assertion reflects only the frame that
            // follows.
            MainUI.inst._isShowTeachTip = false;
            Host.Frame(SceneBuilder.FrameSeconds);
            Assert.Equal(shown, MainUI.inst._isShowTeachTip);
        }
    }

    [Fact]
    public void GameOverOffersReviveOnlyWhenAllowedAndAVideoIsLoaded()
    {
        // Each case calls Play again, which restarts from the previous game over. Only the case
        // with both flags set shows the revive dialog instead of the menu.
        foreach (var (allowed, loaded) in new[] { (true, false), (false, true), (true, true) })
        {
            Param.inst.chances["isUseFH"] = allowed ? 1 : 0;
            AdManager.rewardedVideoLoaded = loaded;
            Play();
            GameManager.inst.GameOver();
            Wait(1.05f);
            Assert.Equal(allowed && loaded, MainUI.inst._isShowFHDialog);
            Assert.Equal(!(allowed && loaded), MenuUI.inst._isShow);
        }
        // The last case leaves the revive dialog open, and closing it brings back the menu and
        // hides the game screen.
        MainUI.inst.OnClickClose();
        Assert.True(MenuUI.inst._isShow);
        Assert.False(MainUI.inst._isShow);
    }
}
