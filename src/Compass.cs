/*
 * Arrow that points from the player toward the boss returned by the secret area stage and tints
 * its particle ring by distance. On enable it listens for actor deaths and for the player's moves.
 * Each move, and the death of the tracked boss, asks the stage for a boss again; when none is
 * left, the compass is removed from the player and the compass count is set to zero. In each frame
 * that has a target, UpdataPos aims the arrow along the screen-space direction from the player to
 * the boss.
 */
using UnityEngine;

public class Compass : MonoBehaviour
{

    //使用的箭头
    public GameObject compass;
    //光圈
    public ParticleSystem particleSystem;
    public Renderer compassRender;
    //寻找的boos
    private Mob boos;
    //细腻缓存 true 为启动 false 为不启动
    public bool delicacy;
    private void OnEnable()
    {
        eventListener.RegisterEvent(GeneratorType.ActorDeath, OnPlayerDeath);
        if (PlayerStage.Instance != null)
        {
            Player player = PlayerStage.Instance.player;
            if (player != null)
            {
                player.coordinateChange += CoordinateChange;
            }
        }
        CheckBoos();
    }

    private void OnDisable()
    {
        // Removes every handler registered through eventListener, including the ActorDeath
        // handler.
        eventListener.UnRegisterAll();
        if (PlayerStage.Instance != null)
        {
            Player player = PlayerStage.Instance.player;
            if (player != null)
            {
                player.coordinateChange -= CoordinateChange;
            }
        }
    }

    private void CoordinateChange(SceneObj sceneObj, int lastX, int _lastY)
    {
        // Player moves only look for a new target while the current stage is a SecretAreaStage.
        if (Stage.GetStage<SecretAreaStage>() != null)
        {
            CheckBoos();
        }
    }

    private void OnPlayerDeath(System.EventArgs _e)
    {
        EventArgs<Actor> e = _e as EventArgs<Actor>;
        if (e != null)
        {
            // Only the tracked boss's death triggers a new search.
            if (e.param1 == boos)
            {
                boos = null;
                CheckBoos();
            }
        }
    }

    private void Update()
    {
        if (boos != null)
        {
            UpdataPos();
        }
    }

    private void CheckBoos()
    {
        SecretAreaStage secretAreaStage = Stage.GetStage<SecretAreaStage>();
        if (secretAreaStage != null)
        {
            boos = secretAreaStage.GetRecentlyBoos();
            if (boos == null)
            {
                PlayerStage.Instance.player.RemoveCompass();
                PlayerInfo.instance.SetCompasCount(0);
            }
        }
    }

    private void UpdataPos()
    {
        if (boos != null)
        {
            Player player = PlayerStage.Instance.player;
            compass.transform.forward = -player.actorCanvas.fbxRoot.up;
            Camera camera = FollowCamera.Instance.followCamera;
            Vector3 worldToScreenPoint = camera.WorldToScreenPoint(boos.position);//转换屏幕坐标
            Vector3 worldToScreenPoint3 = camera.WorldToScreenPoint(player.position);
            // Takes a point 10 pixels from the player's screen position toward the boss's, so only
            // the direction of the offset matters.
            Vector3 ScreenPostion = (worldToScreenPoint - worldToScreenPoint3).normalized * 10 + worldToScreenPoint3;

            Ray ray = camera.ScreenPointToRay(ScreenPostion);
            // Projects that screen point back onto a plane through the arrow, facing along its
            // forward axis, to get a world point that sets the arrow's up direction.
            Plane pan = new Plane(compass.transform.forward, compass.transform.position);
            float aimDist = 0f;
            pan.Raycast(ray, out aimDist);
            Vector3 OPoint = ray.origin + ray.direction * aimDist;
            compass.transform.up = (OPoint - compass.transform.position).normalized;

            Vector3 local = compass.transform.localRotation.eulerAngles;
            local.x = 90;
            // Forces the local x rotation to 90 degrees after aiming, keeping only the y and z
            // angles.
            compass.transform.localRotation = Quaternion.Euler(90, local.y, local.z);

            ParticleSystem.MainModule main = particleSystem.main;
            Color compassColor = Color.red;
            if (delicacy)
            {
                // Manhattan distance in coordinates. Example: differences of 12 and 25 give 37,
                // which falls in the 30 to 50 band.
                int distance = Mathf.Abs(player.xPos - boos.xPos) + Mathf.Abs(player.yPos - boos.yPos);
                // Below 30 is red, 30 to 50 is yellow-orange, and above 50 is green.
                if (distance < 30)
                {
                    compassColor = new Color(1, 0, 0);
                }
                else if (distance >= 30 && distance <= 50)
                {
                    compassColor = new Color(1, 0.8705882f, 0);
                }
                else if (distance > 50)
                {
                    compassColor = new Color(0, 1, 0);
                }
            }
            else
            {
                compassColor = new Color(1, 1, 1);
            }
            main.startColor = new ParticleSystem.MinMaxGradient(compassColor);
        }

    }

    private EventListener eventListener = new EventListener();
}
