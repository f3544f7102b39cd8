/*
 * Shows a large map whose texture is built by MaxMapCamera around the player's position, and
 * passes press and drag on that texture to the camera. A zoom step cycles 1, 2, 3 and resets to 1
 * each time the window opens.
 */
using UnityEngine;


public class MaxMapWindow : MyWindow
{
    private float pressCount = 1;

    public UITexture texture;

    protected override void OnOpenWindow()
    {
        // Resets the zoom step so the map always opens at step 1, matching a texture built at the
        // default size.
        pressCount = 1;
        Vector3 pos = PlayerStage.Instance.player.position;
        // The texture is requested at the UITexture widget's own width and height, so the render
        // fills the widget.
        texture.mainTexture = MaxMapCamera.OpenMaxMap(texture.width, texture.height, pos);
        UIEventListener listener = UIEventListener.Get(texture.gameObject);
        listener.onPress = OnPress;
        listener.onDrag = OnDrag;
    }
    void OnPress(GameObject go, bool state)
    {
        MaxMapCamera.Instance.OnPress(state);
    }
    void OnDrag(GameObject go, Vector2 delta)
    {
        MaxMapCamera.Instance.OnDrag(delta);
    }

    public void ClickClose()
    {
        UIManager.Instance.CloseWindow<MaxMapWindow>();
    }

    public void OnClickBig()
    {
        // The step runs 1, 2, 3, then wraps: from 3 the next click gives 4, which resets to 1.
        pressCount++;
        if (pressCount >= 4)
        {
            pressCount = 1;
        }
        Vector3 pos = PlayerStage.Instance.player.position;
        // The current player position is passed along with the step, so the map stays centred on
        // the player at the new zoom.
        MaxMapCamera.Big(pressCount, pos);
    }
}
