/// <summary>
/// Switches between a create-role panel and an enter-game panel. Both lead to the same stage
/// change; creating a role first stores the typed name on PlayerInfo.
/// </summary>
public class CreateRoleWindow : MyWindow
{
    private UnityEngine.Transform createRoleTrans;
    private UnityEngine.Transform enterGameTrans;
    private UIInput input;
    private UILabel playerName;

    protected override void OnInitWindow()
    {
        // Children are found by path here, so SetCreateState and the click handlers depend on
        // OnInitWindow having run and on these names existing under the window.
        createRoleTrans = transform.Find("createRole");
        enterGameTrans = transform.Find("enterGame");
        input = createRoleTrans.Find("account").GetComponent<UIInput>();
        playerName = enterGameTrans.Find("name/Label").GetComponent<UILabel>();
    }

    protected override void OnOpenWindow()
    {
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    public void SetCreateState(bool _createState)
    {
        createRoleTrans.gameObject.SetActive(_createState);
        enterGameTrans.gameObject.SetActive(!_createState);
        // The enter-game name label is refreshed on every call, whichever panel is shown.
        playerName.text = PlayerInfo.instance.name;
    }

    public void ClickCreateRole()
    {
        // The name typed is the player's. Both buttons then start the same stage change: the start
        // tile map, with the current scene as the parameter.
        PlayerInfo.instance.name = input.value;
        SceneDataManager _scenedataManager = SceneDataManager.GetInst();
        var _param = new StageParam(_scenedataManager.curScene);
        PlayerStage.ChangeStage(_scenedataManager.startTileMap,_param);
    }

    public void ClickEnterGame()
    {
        // Unlike ClickCreateRole, this leaves the stored name as it is.
        SceneDataManager _scenedataManager = SceneDataManager.GetInst();
        var _param = new StageParam(_scenedataManager.curScene);
        PlayerStage.ChangeStage(_scenedataManager.startTileMap, _param);
    }
}
