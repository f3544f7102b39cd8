/*
 * Consumes a ClearBuffTower in one run, plays the main window effect and adds one to the buffnum
 * achievement.
 */
using UnityEngine;

public class EatClearBuffTowerNode : PerformNode
{
    private Actor actor;
    private ClearBuffTower buff;

    public void SetBuffInfo(Actor _actor, ClearBuffTower _buff)
    {
        actor = _actor;
        buff = _buff;
    }

    protected override ActionResult OnExcute()
    {
        buff.UseBuff();
        // FindWindow can return null when the main window is not open. In that case the effect is
        // skipped and the node still succeeds.
        MainWindow window = UIManager.Instance.FindWindow<MainWindow>();
        if (window != null)
        {
            window.ShowEffect();
        }

        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.buffnum, 1, AchievementUpdateType.add, 0);

        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        buff = null;
    }
}
