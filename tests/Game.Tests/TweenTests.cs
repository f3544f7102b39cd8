/*
 * Tweens and sprite animations that the game starts are driven here by Program.RunFor and
 * TestGame.Frames and checked at their ends. Each test begins from a cleared scene, either
 * TestGame.ClearScene alone or UiTests.EmptyScene when a window prefab must be loaded. The window
 * test adds open and close curves itself and follows openState through each phase. The sprite test
 * builds its own collection, clip and animator. The shake test watches the UI camera over a fixed
 * span of wall time.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

// Tweens and sprite animations that the game starts, run to their ends by the frame loop.
public class TweenTests
{
    [Fact]
    public void AWindowCountsAsOpenedOrClosedOnlyWhenItsTweenHasRunToTheEnd()
    {
        UiTests.EmptyScene();
        // The window is built first so that its tween lists can be filled before OpenWindow plays
        // them.
        LaunchWindow window = UIManager.Instance.InitWindow<LaunchWindow>();
        GameObject panel = window.configTrans.gameObject;
        // The open and close animations as a window's prefab holds them.
        window.tweenControl.openTween.Add(new CurveNode { tweenType = TweenType.TweenScale, gameobject = panel, duration = 0.8f, vecForm = Vector3.zero, vecTo = Vector3.one, method = Ease.Type.Linear });
        // The close curve moves the panel from the origin to (0, 300) in 0.3 s.
        window.tweenControl.closeTween.Add(new CurveNode { tweenType = TweenType.TweenPosition, gameobject = panel, duration = 0.3f, vecForm = Vector3.zero, vecTo = new Vector3(0, 300), method = Ease.Type.Linear });

        UIManager.Instance.OpenWindow<LaunchWindow>(false);
        // At 0.2 s into the linear 0.8 s scale the panel is near 0.25; the wide range allows for
        // frame timing.
        Program.RunFor(0.2f);
        Assert.Equal(GuiOpenState.Opening, window.openState);
        Assert.InRange(panel.transform.localScale.x, 0.05f, 0.95f);
        // This brings the total to 1.0 s, past the 0.8 s open, so the scale must sit exactly at
        // one.
        Program.RunFor(0.8f);
        Assert.Equal(GuiOpenState.Opened, window.openState);
        Assert.Equal(Vector3.one, panel.transform.localScale);

        UIManager.Instance.CloseWindow<LaunchWindow>();
        // The state changes at once, before any frame runs.
        Assert.Equal(GuiOpenState.Closeing, window.openState);
        // 0.5 s is past the 0.3 s close curve, so the panel must rest at the curve's end.
        Program.RunFor(0.5f);
        Assert.Equal(GuiOpenState.Closed, window.openState);
        Assert.Equal(new Vector3(0, 300), panel.transform.localPosition);
    }

    [Fact]
    public void ASpriteAnimationPlaysItsFramesAndCallsBackAtItsEventAndItsEnd()
    {
        TestGame.ClearScene();
        tk2dSpriteCollectionData collection = new GameObject("collection").AddComponent<tk2dSpriteCollectionData>();
        // There are four definitions so that ids 1 to 3, used by the clip's frames, all exist.
        collection.spriteDefinitions = new[] { new tk2dSpriteDefinition(), new tk2dSpriteDefinition(), new tk2dSpriteDefinition(), new tk2dSpriteDefinition() };
        tk2dSpriteAnimation library = new GameObject("library").AddComponent<tk2dSpriteAnimation>();
        library.clips = new[]
        {
            new tk2dSpriteAnimationClip
            {
                // Three frames at 10 fps play once in 0.3 s, so the 0.6 s run below leaves margin
                // for its end.
                name = "open", fps = 10, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
                frames = new[]
                {
                    new tk2dSpriteAnimationFrame { spriteCollection = collection, spriteId = 1 },
                    new tk2dSpriteAnimationFrame { spriteCollection = collection, spriteId = 2, triggerEvent = true },
                    new tk2dSpriteAnimationFrame { spriteCollection = collection, spriteId = 3 },
                },
            },
        };
        // The animated canvas as its prefab is made, given its clip as SceneObj.GetCanvas gives it.
        GameObject go = new GameObject("SpriteAnimCanvas");
        // In Unity, a component added to an inactive object wakes only on activation, so all three
        // components exist before any of them wakes.
        go.SetActive(false);
        go.AddComponent<tk2dSprite>();
        go.AddComponent<tk2dSpriteAnimator>();
        SpriteAnimCanvas canvas = go.AddComponent<SpriteAnimCanvas>();
        go.SetActive(true);
        canvas.Library = library;
        canvas.DefaultClipId = 0;
        canvas.PlayToFrame(0);
        // Frame 0 of the clip shows sprite id 1.
        Assert.Equal(1, canvas.sprite.spriteId);

        int completed = 0, triggered = -1;
        // Both callbacks are set before Play so that neither the event nor the end is missed.
        canvas.AnimationCompleted = (animator, clip) => completed++;
        canvas.AnimationEventTriggered = (animator, clip, frame) => triggered = frame;
        Assert.True(canvas.Play());
        Program.RunFor(0.6f);

        // The value is the frame index, not the sprite id: index 1 is the frame that has
        // triggerEvent and shows sprite 2.
        Assert.Equal(1, triggered);
        Assert.Equal(1, completed);
        // A Once clip stays on its last frame, sprite 3, and completes only once.
        Assert.Equal(3, canvas.sprite.spriteId);
    }

    [Fact]
    public void TheUiShakeMovesTheUiCameraAndPutsItBackWhenItEnds()
    {
        UiTests.EmptyScene();
        Transform camera = UIManager.Instance.uiCamera.transform;
        TestGame.Frames(1);
        Vector3 rest = camera.position;

        UIManager.ShakePosition();
        bool moved = false;
        // The loop polls for 0.7 s of wall time and records whether the camera ever left its rest
        // position.
        for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 0.7; )
        {
            Program.RunFor(0f);
            moved |= camera.position != rest;
        }

        Assert.True(moved);
        Assert.Equal(rest, camera.position);
        // When the shake ends, the camera is back at rest and no iTween component is left on it.
        Assert.Null(camera.GetComponent<iTween>());
    }
}
