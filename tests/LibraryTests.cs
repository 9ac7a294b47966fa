/*
 * Tests the shared libraries on their own: the messenger, the two invoke timers, the Util helpers,
 * object pooling, SpriteRenderer tweens and the JSON save. SceneTest is the base of every test
 * class and empties the scene and the messenger table before each test. Host.RunFrame advances
 * time by the given seconds, and timers are then updated by hand. Tests run one at a time because
 * they share static state such as the host, the messenger table and Time.timeScale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using RENRENIA;
using Sunflower;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene with no listeners.</summary>
public abstract class SceneTest {
    protected SceneTest() {
        Host.Clear();
        MessengerInternal.eventTable.Clear();
    }

    /// <summary>
    /// Each frame is 0.1 s long by default, so Frames(10) advances one second.
    /// </summary>
    protected static void Frames(int count, float seconds = 0.1f) {
        for (int i = 0; i < count; i++) Host.RunFrame(seconds);
    }
}

public class LibraryTests : SceneTest {
    [Fact]
    public void MessengerBroadcastsWithNoneOneOrTwoArgumentsAndRemovesListeners() {
        var log = new List<string>();
        Action first = () => log.Add("first");
        Action second = null;
        // Declared first and assigned after, so the lambda can refer to itself and remove itself
        // while the broadcast is running.
        second = () => {
            log.Add("second");
            Messenger.RemoveListener("zero", second);
        };
        Messenger.AddListener("zero", first);
        Messenger.AddListener("zero", second);
        Messenger<int>.AddListener("one", x => log.Add("one " + x));
        Messenger<int, string>.AddListener("two", (x, y) => log.Add("two " + x + y));

        Messenger.Broadcast("zero");
        // The second broadcast reaches only first, because second removed itself during the first
        // broadcast.
        Messenger.Broadcast("zero");
        Messenger<int>.Broadcast("one", 7);
        Messenger<int, string>.Broadcast("two", 3, "a");
        Assert.Equal(new[] { "first", "second", "first", "one 7", "two 3a" }, log);

        Messenger.RemoveListener("zero", first);
        // The "one" and "two" listeners remain. "zero" has none, so a plain broadcast throws,
        // while DONT_REQUIRE_LISTENER lets it pass.
        Assert.Equal(2, Messenger.TotalListenerCount());
        Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("zero"));
        Messenger.Broadcast("zero", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    [Fact]
    public void MessengerHandsEachReturnValueOnAndLeavesOtherListenerTypesOut() {
        var results = new List<int>();
        Messenger.AddListener<int>("count", () => 1);
        Messenger<int>.AddListener<int>("square", x => x * x);
        Messenger<int>.AddListener<int>("square", x => x + 1);
        Messenger<int>.AddListener("square", x => results.Add(-1));
        Messenger<int, int>.AddListener<int>("sum", (x, y) => x + y);

        // Each returning listener's result is passed to the callback in the order the listeners
        // were added: 1, then 3 * 3 = 9 and 3 + 1 = 4, then 2 + 5 = 7. The void listener on
        // "square" is not called, so -1 never appears.
        Messenger.Broadcast<int>("count", results.Add);
        Messenger<int>.Broadcast<int>("square", 3, results.Add);
        Messenger<int, int>.Broadcast<int>("sum", 2, 5, results.Add);
        Assert.Equal(new[] { 1, 9, 4, 7 }, results);
    }

    [Fact]
    public void InvokeTimerCallsOncePerDueFrameThenCompletesAndStops() {
        var calls = new List<string>();
        // The timer fires every 0.1 s for 0.35 s, starting with a call before the first interval.
        var timer = new InvokeTimer { interval = 0.1f, duration = 0.35f, preIntervalCall = true, idenName = "t" };
        timer.onIntervalWithName = name => calls.Add("interval " + name);
        timer.onComplete = () => calls.Add("complete");
        for (int i = 0; i < 6; i++) {
            Host.RunFrame(0.1f);
            timer.Update();
        }
        // Six 0.1 s frames give five interval calls and then complete. After completing, the timer
        // is paused with elapsed back at zero.
        Assert.Equal(new[] { "interval t", "interval t", "interval t", "interval t", "interval t", "complete" }, calls);
        Assert.True(timer.isPaused);
        Assert.Equal(0f, timer.elapsed);

        calls.Clear();
        timer.Play();
        Host.RunFrame(0.35f);
        timer.Update();
        // A single 0.35 s frame gives one interval call and the completion, not one call per
        // interval that has passed.
        Assert.Equal(new[] { "interval t", "complete" }, calls);

        Time.timeScale = 0;
        // With timeScale at zero, ignoreTimeScale still advances elapsed by the real 0.1 s.
        timer.ignoreTimeScale = true;
        timer.Restart();
        Host.RunFrame(0.1f);
        timer.Update();
        Assert.Equal(0.1f, timer.elapsed, 4);
    }

    [Fact]
    public void RandomIntervalInvokeTimerFiresEachWaitUntilPaused() {
        int fired = 0;
        // With the minimum and maximum both at 0.5, each wait is fixed. Eight frames of 0.125 s
        // make one second, so it fires twice.
        var timer = new RandomIntervalInvokeTimer(0.5f, 0.5f) { onComplete = () => fired++ };
        for (int i = 0; i < 8; i++) {
            Host.RunFrame(0.125f);
            timer.Update();
        }
        Assert.Equal(2, fired);
        timer.Pause();
        Host.RunFrame(1f);
        timer.Update();
        Assert.Equal(2, fired);
    }

    [Fact]
    public void UtilGeometry() {
        var rt = (RectTransform)new GameObject().transform;
        rt.sizeDelta = new Vector2(100, 50);
        rt.localPosition = new Vector3(10, 10);
        // Moving the pivot from the centre to the corner keeps the rect where it was. The position
        // shifts by half the size: 10 - 50 = -40 and 10 - 25 = -15.
        rt.SetPivotPositionStays(Vector2.zero);
        Assert.Equal((-40f, -15f), (rt.localPosition.x, rt.localPosition.y));

        var forward = new Vector3(1, 0, 0);
        // (2, 0.5) is about 14 degrees off the forward direction, so it is inside the fan. (0.5,
        // 2), about 76 degrees off, is outside, as is a point behind.
        Assert.True(Util.InFan(Vector3.zero, forward, 30, new Vector3(2, 0.5f)));
        Assert.False(Util.InFan(Vector3.zero, forward, 30, new Vector3(0.5f, 2)));
        Assert.False(Util.InFan(Vector3.zero, forward, 30, new Vector3(-2, 0)));

        // The quadratic weights at t = 0.5 are 0.25, 0.5 and 0.25, which give (2, 1). The cubic
        // weights are 0.125, 0.375, 0.375 and 0.125, which give (4, 6).
        var p = Util.BezierPathQuad(0.5f, Vector3.zero, new Vector3(2, 2), new Vector3(4, 0));
        Assert.Equal((2f, 1f), (p.x, p.y));
        var c = Util.BezierPathCubic(0.5f, Vector3.zero, new Vector3(0, 8), new Vector3(8, 8), new Vector3(8, 0));
        Assert.Equal((4f, 6f), (c.x, c.y));
        Assert.Equal(270f, Util.LookRotation2D(Vector3.zero, new Vector3(0, -1)), 3);
        Assert.Equal(1f, Util.RangeVector2(90, 90).y, 3);

        // Only index 1 has weight, so it is chosen. An empty array yields 0.
        Assert.Equal(1, Util.GetWeightedIndex(new[] { 0, 5, 0 }));
        Assert.Equal(0, Util.GetWeightedIndex(new int[0]));

        var a = new Bounds(Vector3.zero, new Vector3(2, 2));
        var b = new Bounds(new Vector3(2.5f, 0), new Vector3(2, 2));
        // Box a ends at x = 1 and box b starts at 1.5. The 0.5 gap is not an overlap, but with a
        // 0.5 margin it counts as intersecting.
        Assert.False(Util.BoundsIsIntersected(a, b));
        Assert.True(Util.BoundsIsIntersected(a, b, 0.5f));
    }

    [Fact]
    public void UtilHierarchyAndVisibility() {
        var root = new GameObject("root").transform;
        var names = new List<string>();
        foreach (var name in new[] { "a", "b" }) new GameObject(name).transform.SetParent(root);
        new GameObject("a1").transform.SetParent(root.GetChild(0));
        Util.DescendantForEach(root, o => names.Add(o.name));
        // Descendants are visited depth first, each parent before its children, and the root
        // itself is not visited.
        Assert.Equal(new[] { "a", "a1", "b" }, names);

        var child = root.GetChild(1).gameObject;
        Util.DestroyAllChildren(root);
        Assert.Equal(0, root.childCount);
        // The children are detached at once, but the object is destroyed only after the next
        // frame.
        Assert.True(child);
        Host.RunFrame(0.1f);
        Assert.False(child);

        var camera = new GameObject("camera").AddComponent<Camera>();
        var rt = (RectTransform)root;
        rt.sizeDelta = new Vector2(100, 100);
        Assert.True(Util.RectTransformIsFullyVisibleFrom(rt, camera));
        // Half a screen width to the right, the rect straddles the screen edge, so it is partly
        // but not fully visible. Once inactive, it is not visible at all.
        rt.localPosition = new Vector3(Screen.width / 2f, 0);
        Assert.False(Util.RectTransformIsFullyVisibleFrom(rt, camera));
        Assert.True(Util.RectTransformIsPartialVisibleFrom(rt, camera));
        root.gameObject.SetActive(false);
        Assert.False(Util.RectTransformIsPartialVisibleFrom(rt, camera));
    }

    [Fact]
    public void PoolingSystemInstantiatesACopyOfThePrefab() {
        var prefab = new GameObject("pooled");
        prefab.AddComponent<Text>().text = "price";
        var first = PoolingSystem.Ins.Instantiate<Text>(prefab);
        var second = PoolingSystem.Ins.Instantiate<Text>(prefab);
        Assert.Equal("price", first.text);
        Assert.NotSame(prefab.GetComponent<Text>(), first);
        Assert.NotSame(first, second);
    }

    [Fact]
    public void SpriteRendererColorAndFadeTweensRunThroughFrames() {
        var sprite = new GameObject().AddComponent<SpriteRenderer>();
        sprite.color = new Color(1, 0, 0);
        sprite.DOColor(new Color(0, 0, 1), 1f).SetEase(Ease.Linear);
        Frames(5);
        // With a linear ease, half of the one-second tween has put blue at 0.5.
        Assert.Equal(0.5f, sprite.color.b, 3);
        Frames(5);
        Assert.Equal((0f, 1f), (sprite.color.r, sprite.color.b));

        sprite.DOFade(0f, 1f);
        // The fade changes only alpha, so the colour set after it starts keeps its red, green and
        // blue.
        sprite.color = new Color(0, 1, 0);
        Frames(10);
        Assert.Equal((0f, 1f, 0f, 0f), (sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a));
    }

    [Fact]
    public void SpriteRendererGradientAndBlendableTweensRunThroughFrames() {
        var sprite = new GameObject().AddComponent<SpriteRenderer>();
        var gradient = new Gradient {
            colorKeys = new[] {
                new GradientColorKey(new Color(1, 0, 0), 0), new GradientColorKey(new Color(0, 1, 0), 0.5f),
                new GradientColorKey(new Color(0, 0, 1), 1)
            }
        };
        var sequence = sprite.DOGradientColor(gradient, 2f);
        // The first gradient key is applied at once. The sequence lasts the 2 s asked for, and
        // after one second it is at the middle key.
        Assert.Equal(1f, sprite.color.r);
        Assert.Equal(2f, sequence.Duration(false), 3);
        Frames(10);
        Assert.Equal(1f, sprite.color.g, 3);
        Frames(10);
        Assert.Equal((0f, 0f, 1f), (sprite.color.r, sprite.color.g, sprite.color.b));

        sprite.color = new Color(0.2f, 0, 0);
        // Blendable tweens add their changes to each other. Red rises by 1 - 0.2 = 0.8 to 1, while
        // the second tween leaves red unchanged and adds 0.5 to green.
        sprite.DOBlendableColor(new Color(1, 0, 0), 1f);
        sprite.DOBlendableColor(new Color(0.2f, 0.5f, 0), 1f);
        Frames(10);
        Assert.Equal(1f, sprite.color.r, 3);
        Assert.Equal(0.5f, sprite.color.g, 3);

        sprite.DOColor(Color.white, 1f);
        // Killing the tweens on the sprite before any frame runs leaves blue at zero.
        DOTween.Kill(sprite);
        Frames(10);
        Assert.Equal(0f, sprite.color.b, 3);
    }

    [Fact]
    public void SaveControllerWritesJsonAndReadsItBack() {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        var save = new SaveController();
        Assert.False(save.SaveData.instructionShowed);
        save.SaveData.instructionShowed = true;
        save.SaveData.historyItemDatas.Add(new HistoryItemData(1700000000, 95, 60));
        save.Save();
        // The save file is JSON text, and a second SaveController reads the same values back.
        Assert.StartsWith("{", File.ReadAllText(Path.Combine(Application.persistentDataPath, "pd.bin")));

        var loaded = new SaveController().SaveData;
        Assert.True(loaded.instructionShowed);
        Assert.Equal((1700000000L, 95, 60), (loaded.historyItemDatas[0].timestamp, loaded.historyItemDatas[0].score,
                                               loaded.historyItemDatas[0].beyond));
    }
}
