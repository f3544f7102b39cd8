/*
 * Runs a dungeon stage whose turn loop is checked against a challenge level's rules. The challenge
 * id in the StageParam selects the level info. That info gets its progress fields cleared whenever
 * the stage is entered, restarted or left for town. Player HP and MP are filled on entry. When the
 * stage is torn down without a restart, they are restored from the values StageParam saved while
 * in town.
 */
using System;
using UnityEngine;

public class ChallengeStage : DungeonStage
{
    /// <summary>
    /// Created only when a non-zero challenge id is given, so it may stay null; OnDestroyStage
    /// checks for that.
    /// </summary>
    ChallengeLevelCtrl challengeLevelCtrl;
    /// <summary>
    /// Builds the level controller before base setup, so it exists when the base stage finishes
    /// initialising.
    /// </summary>
    protected override void OnInitScene(Action _complete)
    {
        StageParam param = stageArgs as StageParam;
        if (param.challengeId != 0)
        {
            var levelInfo = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(param.challengeId);
            challengeLevelCtrl = new ChallengeLevelCtrl(levelInfo);          
        }

        base.OnInitScene(_complete);
    }

    /// <summary>
    /// The same ChallengeCheck both drives the round and holds the level info it judges against.
    /// gameStart picks which side moves first.
    /// </summary>
    protected override void OnRunStart()
    {
        StageParam param = stageArgs as StageParam;
        var levelInfo = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(param.challengeId);
        var challenge = new ChallengeCheck();
        challenge.SetChallengeLevelInfo(levelInfo);

        if (param != null && param.gameStart)
        {
            round.Start(player, RoundType.OppositeRound, challenge);
        }
        else
        {
            round.Start(player, RoundType.OneselfRound, challenge);
        }
    }

    /// <summary>
    /// Fills HP and MP to their maximum, then clears the level's progress counter and result so
    /// every attempt starts from None.
    /// </summary>
    protected override void OnEnterStage(Action _complete)
    {
        StageParam param = stageArgs as StageParam;

        PlayerInfo.instance.hp = PlayerInfo.instance.maxHp;
        PlayerInfo.instance.mp = PlayerInfo.instance.maxMp;

        var levelInfo = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(param.challengeId);
        levelInfo.curParam = 0;
        levelInfo.curChallengeResult = ChallengeState.None;

        base.OnEnterStage(_complete);
    }

    /// <summary>
    /// Shows the challenge's goals once the opening cut scene ends, and only when a challenge id is
    /// set.
    /// </summary>
    protected override void OnCutSceneEnd()
    {
        var param = stageArgs as StageParam;
        if (param.challengeId != 0)
        {
            ChallengeTargetWindow.OpenWin(param.challengeId);
        }
        base.OnCutSceneEnd();
    }

    /// <summary>
    /// On a real exit rather than a restart, HP and MP go back to lastHp and lastMp. The StageParam
    /// constructor copies those while the player is in town, so the full refill from OnEnterStage
    /// does not carry back to town.
    /// </summary>
    protected override void OnDestroyStage(bool _restart, Action _complete)
    {
        if (challengeLevelCtrl != null)
            challengeLevelCtrl.Destroy();

        if (!_restart)
        {
            PlayerInfo.instance.hp = (int)PlayerInfo.instance.lastHp;
            PlayerInfo.instance.mp = (int)PlayerInfo.instance.lastMp;
        }

        base.OnDestroyStage(_restart, _complete);
    }

    /// <summary>
    /// Puts the player in the stand pose and clears the challenge progress before leaving, so a
    /// later entry does not see a stale result.
    /// </summary>
    public override void ToTownScene(bool _dropout = false)
    {
        var param = stageArgs as StageParam;
        player.PlayAnimation(player.moveDir, "stand");

        var levelInfo = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(param.challengeId);
        levelInfo.curParam = 0;
        levelInfo.curChallengeResult = ChallengeState.None;

        base.ToTownScene(false);
    }
    /// <summary>
    /// Clears the challenge progress the same way before the base restart runs.
    /// </summary>
    public override void RestartScene()
    {
        var param = stageArgs as StageParam;
        player.PlayAnimation(player.moveDir, "stand");
        var levelInfo = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(param.challengeId);
        levelInfo.curParam = 0;
        levelInfo.curChallengeResult = ChallengeState.None;

        base.RestartScene();
    }
}
