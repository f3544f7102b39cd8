/*
 * Ranged attacks for turrets and slings, built on AttackNode. Each attack adds arrows, plays a
 * sound and runs attack01 at twice attackSpeed. The first animation callback marks the hit with
 * trigger and resets the arrow positions, and the second sets Success. Resetting the node recycles
 * the arrows.
 */
using UnityEngine;

public class TurretAttackNode : AttackNode
{
    protected override void OnStartAttack()
    {
        Turret turret = attacker as Turret;
        
        turret.AddArrows();

        AudioSourceManager.Instance.PlaySound("attacknuche",false);
        turret.PlayAnimation(moveDir, "attack01", attackSpeed * 2f, () => 
        {
            trigger = true;
            turret.ResetArrowsPos();
        },
        () => 
        {
            // If the first callback never ran, the hit is marked here, so trigger is set once
            // before Success.
            if(!trigger)
            {
                trigger = true;
                turret.ResetArrowsPos();
            }
            
            this.actionResult = ActionResult.Success;
        });
    }

    public override void ResetData()
    {
        // The cast yields null when attacker is not a Turret, and then nothing is recycled.
        Turret turret = attacker as Turret;

        if(turret != null)
        {
            turret.RecycleArrow();
        }

        base.ResetData();

    }
}

/// <summary>
/// Same flow as the turret attack, using a Sling and a different sound.
/// </summary>
public class SlingAttackNode : AttackNode
{
    protected override void OnStartAttack()
    {
        Sling sling = attacker as Sling;

        sling.AddArrows();

        AudioSourceManager.Instance.PlaySound("attackkulou",false);
        sling.PlayAnimation(moveDir, "attack01", attackSpeed * 2f, () =>
            {
                trigger = true;
                sling.ResetArrowsPos();
            },
            () =>
            {
                if (!trigger)
                {
                    trigger = true;
                    sling.ResetArrowsPos();
                }

                this.actionResult = ActionResult.Success;
            });
    }

    public override void ResetData()
    {
        // The cast yields null when attacker is not a Sling, and then no arrows are recycled.
        Sling sling = attacker as Sling;

        if(sling != null)
        {
            sling.RecycleArrow();
        }

        base.ResetData();

    }
}
