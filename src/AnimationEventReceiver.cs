/*
 * Relays Animation events that call AnimComplete or EventTrigger to the assignable delegates.
 * ActorCanvas sets these in Awake to handle clip completion and mid-clip triggers; an unset
 * delegate makes the event a no-op.
 */
using System;
using UnityEngine;
/// <summary>
/// 动画事件接受者
/// </summary>
public class AnimationEventReceiver : MonoBehaviour
{
    public Action<AnimationEvent> complete;
    public Action<AnimationEvent> eventTrigger;

    public void AnimComplete(AnimationEvent _animationEvent)
    {
        if (complete != null)
        {
            complete(_animationEvent);
        }
    }

    public void EventTrigger(AnimationEvent animationEvent)
    {
        if (eventTrigger != null)
        {
            eventTrigger(animationEvent);
        }
    }
}
