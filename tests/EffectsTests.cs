/*
 * Tests the fade, glow, camera shake, sound, object pool and easing demo components on their own,
 * without loading a level. Each fact builds its objects on the engine that GameTest resets, adds
 * components before activating the objects, and moves simulated time forward with
 * EngineHost.Seconds, Frame or Frames. It then checks the visible result and ends with
 * NoScriptErrors, which fails if any script threw along the way. Facts that post messages first
 * add an EventManager object.
 */
using System.Linq;
using ExtendedEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Scenes;

/// <summary>
/// Inherits the per-test reset from GameTest, so fixed seeds and cleared statics hold for each fact
/// below.
/// </summary>
public class EffectsTests : GameTest
{
    [Fact]
    public void FadesFollowTheFadeMessageAndTheGlowCycles()
    {
        Boot();
        new GameObject("EventManager").AddComponent<EventManager>();
        // Objects from Make are only activated later, so the components and their fields are in
        // place before activation.
        var screen = Make("Black screen");
        screen.AddComponent<Image>().color = new Color(0, 0, 0, 1);
        var fade = screen.AddComponent<Fade>();
        var group = Make("Group");
        group.AddComponent<Image>();
        group.AddComponent<CanvasGroup>().alpha = 0;
        var groupFade = group.AddComponent<Fade>();
        groupFade.isUsingCanvasGroup = true;
        // Both faders are activated only after isUsingCanvasGroup is set, so the group fader
        // starts in canvas-group mode.
        screen.SetActive(true);
        group.SetActive(true);

        // One message with a half-second duration drives both faders: the black image is expected
        // to go from alpha 1 to 0, and the canvas group from 0 to 1.
        EventManager.PostMessage(new FadeScreenMessage(true, .5f));
        EngineHost.Seconds(.3f);
        float alpha = screen.GetComponent<Image>().color.a;
        // At 0.3 s of a 0.5 s fade the alpha must be strictly between the ends, which shows the
        // change is gradual.
        Assert.InRange(alpha, .01f, .99f);
        // 0.7 s in total is past the 0.5 s duration, so both fades must sit exactly on their end
        // values.
        EngineHost.Seconds(.4f);
        Assert.Equal(0, screen.GetComponent<Image>().color.a);
        Assert.Equal(1, group.GetComponent<CanvasGroup>().alpha);

        var glow = Make("Glow");
        glow.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        var glowFade = glow.AddComponent<Fade>();
        // With message registration off, the FadeScreenMessage above no longer matters here, and
        // only CycleGlow drives this image.
        glowFade.doRegisterForMessages = false;
        var cycle = glow.AddComponent<CycleGlow>();
        glow.SetActive(true);
        cycle.StartCycle(.2f);
        EngineHost.Seconds(.3f);
        // With a 0.2 s step, the glow is expected at full alpha 0.3 s after starting from 0, and
        // back at 0 after 0.9 s.
        Assert.Equal(1, glow.GetComponent<Image>().color.a);
        EngineHost.Seconds(.6f);
        Assert.Equal(0, glow.GetComponent<Image>().color.a);
        // After StopCycle the image must stay at alpha 0 for the next 1.5 s and doCycle must read
        // false.
        cycle.StopCycle(.2f);
        EngineHost.Seconds(1.5f);
        Assert.Equal(0, glow.GetComponent<Image>().color.a);
        Assert.False(cycle.doCycle);
        NoScriptErrors();
    }

    [Fact]
    public void CameraShakesAlternateOrRandomlyAndComeBack()
    {
        Boot();
        new GameObject("EventManager").AddComponent<EventManager>();
        // The MainCamera tag is passed because the shake is applied to this tagged camera at z =
        // -10.
        var cam = Make("Camera", null, "MainCamera");
        cam.transform.position = new Vector3(0, 0, -10);
        var shake = cam.AddComponent<CameraShake>();
        cam.SetActive(true);

        EventManager.PostMessage(new ShakeCameraMessage(.5f, .2f));
        // Posting the message already moves the camera, so this x is read before any frame runs.
        float first = cam.transform.position.x;
        EngineHost.Frame();
        // The shake alternates sides each frame at the full 0.2 magnitude: -0.2 on posting, then
        // +0.2 after one frame. The checks use 4 decimal places.
        Assert.Equal(-.2f, first, 4);
        Assert.Equal(.2f, cam.transform.position.x, 4);
        EngineHost.Seconds(.6f);
        // After 0.6 s, past the 0.5 s duration, the camera must be back exactly at its start and
        // isShaking must be false.
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        Assert.False(shake.isShaking);

        // These extra arguments give the random shake. The loop below checks only that each offset
        // stays within the 0.2 radius and never touches z.
        EventManager.PostMessage(new ShakeCameraMessage(.5f, .2f, -1, false, true));
        for (int i = 0; i < 10; i++)
        {
            EngineHost.Frame();
            var offset = cam.transform.position - new Vector3(0, 0, -10);
            // The 1e-5 margin allows float rounding in the offset's magnitude.
            Assert.True(offset.magnitude <= .2f + 1e-5f && offset.z == 0);
        }
        EngineHost.Seconds(.5f);
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        NoScriptErrors();
    }

    [Fact]
    public void SoundUsesTheSecondSourceWhenBusyAndFadesMusic()
    {
        Boot();
        var sound = SoundManager.instance;
        // One frame after boot the music source is still silent, and FadeMusic below starts from
        // volume 0.
        EngineHost.Frame();
        Assert.Equal(0, sound.musicSource.volume);

        // The first clip takes efxSource, and its 1.2 argument is passed through. The second clip
        // must land on efxSecSource while the first is still playing.
        sound.PlaySingle(sound.moveBox, 1.2f);
        sound.PlaySingle(sound.selectBox);
        Assert.Same(sound.moveBox, sound.efxSource.clip);
        Assert.Same(sound.selectBox, sound.efxSecSource.clip);
        Assert.True(sound.efxSecSource.isPlaying);

        // FadeMusic(1) is expected to be partway at 0.5 s and exactly at userMusicVolume by 1.1 s.
        // FadeMusic(-1) then returns the volume to 0 in the same time.
        sound.FadeMusic(1);
        EngineHost.Seconds(.5f);
        Assert.InRange(sound.musicSource.volume, .01f, sound.userMusicVolume - .01f);
        EngineHost.Seconds(.6f);
        Assert.Equal(sound.userMusicVolume, sound.musicSource.volume);
        sound.FadeMusic(-1);
        EngineHost.Seconds(1.1f);
        Assert.Equal(0, sound.musicSource.volume);

        var clips = new[] { sound.winSound, sound.starAwarded };
        // Twenty draws with the seeded random must each pick one of the two given clips, with a
        // pitch inside the configured range.
        for (int i = 0; i < 20; i++)
        {
            sound.RandomizeSfx(clips);
            Assert.Contains(sound.efxSource.clip, clips);
            Assert.InRange(sound.efxSource.pitch, sound.lowPitchRange, sound.highPitchRange);
        }
        NoScriptErrors();
    }

    [Fact]
    public void ObjectPoolsHandOutTheirCopiesUntilNoneIsLeft()
    {
        // The prefab hangs under a Prefabs object, and the pool object carries the ObjectPool tag.
        // This fact needs no Boot.
        var prefabs = Make("Prefabs");
        var bullet = new GameObject("Bullet");
        bullet.transform.SetParent(prefabs.transform);
        var poolObject = Make("Pool", null, "ObjectPool");
        var pool = poolObject.AddComponent<ObjectPool>();
        pool.pooledObject = bullet;
        pool.poolSize = 2;
        poolObject.SetActive(true);
        var managerObject = Make("Pools");
        managerObject.AddComponent<ObjectPoolManager>();
        managerObject.SetActive(true);

        // Passing true hands the copy out already active. The second copy is taken without it and
        // is activated by hand below.
        var first = ObjectPoolManager.instance.GetNextObject(bullet, true);
        var second = ObjectPoolManager.instance.GetNextObject(bullet);
        Assert.True(first.activeSelf);
        Assert.NotSame(first, second);
        second.SetActive(true);
        // With poolSize 2 and both copies active, nothing is free, so null comes back.
        // Deactivating first makes it the copy handed out next.
        Assert.Null(ObjectPoolManager.instance.GetNextObject(bullet));
        first.SetActive(false);
        Assert.Same(first, ObjectPoolManager.instance.GetNextObject(bullet));
        // An object that is not a pooled prefab yields null.
        Assert.Null(ObjectPoolManager.instance.GetNextObject(poolObject));
        NoScriptErrors();
    }

    [Fact]
    public void EasingTestSceneSpawnsMovesAndClears()
    {
        var prefabs = Make("Prefabs");
        var ball = new GameObject("Ball");
        ball.transform.SetParent(prefabs.transform);
        var spawnerObject = Make("Spawner");
        var spawner = spawnerObject.AddComponent<EasingTest.Spawner>();
        spawner.obj = ball;
        spawner.rate = .25f;
        spawner.e = EasingType.Quadratic;
        spawnerObject.SetActive(true);

        // The keys are fed in order with a frame between them. Six frames after "a", five balls
        // are expected in ballList.
        Input.PressKey("2");
        EngineHost.Frame();
        Input.PressKey("a");
        EngineHost.Frames(6);
        Assert.Equal(5, spawner.ballList.Count);
        // The expected 0.4375 equals 1 − (1 − 0.25)², a quadratic ease-out a quarter of the way
        // along. The fifth ball sits at the end point (1, 1, 0).
        Assert.Equal(new Vector3(.4375f, .4375f, 0), spawner.ballList[1].transform.position);
        Assert.Equal(new Vector3(1, 1, 0), spawner.ballList[4].transform.position);

        Input.PressKey("s");
        EngineHost.Frame();
        Assert.Empty(spawner.ballList);
        // "s" must empty the list and also remove every spawned clone from the scene, not only
        // from the list.
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Ball(Clone)");

        Input.PressKey("1");
        EngineHost.Frame();
        Input.PressKey("r");
        EngineHost.Frame();
        // The last clone found is taken as the ball started by "r". It is sampled at 10 s and at
        // 20.1 s, with a looser tolerance at the end.
        var mover = GameObject.FindGameObjectsWithTag("Untagged").Last(g => g.name == "Ball(Clone)");
        EngineHost.Seconds(10f);
        Assert.Equal(spawner.destination * .25f, mover.transform.position, new ApproxVector(.02f));
        EngineHost.Seconds(10.1f);
        Assert.Equal(spawner.destination, mover.transform.position, new ApproxVector(.05f));
        NoScriptErrors();
    }
}

/// <summary>
/// Treats two vectors as equal when they lie within tolerance of each other by Euclidean distance,
/// for use with Assert.Equal.
/// </summary>
class ApproxVector : System.Collections.Generic.IEqualityComparer<Vector3>
{
    readonly float tolerance;
    public ApproxVector(float tolerance) { this.tolerance = tolerance; }
    public bool Equals(Vector3 a, Vector3 b) => (a - b).magnitude <= tolerance;
    /// <summary>
    /// A constant hash keeps GetHashCode consistent with the tolerance-based Equals, because
    /// vectors that count as equal must hash alike.
    /// </summary>
    public int GetHashCode(Vector3 v) => 0;
}
