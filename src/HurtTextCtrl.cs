/*
 * Keeps one ActorHurt queue per actor in a static dictionary and drives them all from a single
 * Update call. AddText creates an actor's queue on first use. Update ticks every queue and then
 * removes the queues that have emptied, so actors without pending texts cost nothing. Clear drops
 * every pending text without showing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HurtTextCtrl
{
    private static Dictionary<Actor, ActorHurt> actorHurts = new Dictionary<Actor, ActorHurt>();
    private static List<Actor> endActor = new List<Actor>();

    public static void Update()
    {
        if (actorHurts.Count != 0)
        {
            // The endActor list is shared static scratch space, reused each call so that no new
            // list is allocated per frame.
            endActor.Clear();
            Dictionary<Actor, ActorHurt>.Enumerator enumerator = actorHurts.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.Update(enumerator.Current.Key);
                if (enumerator.Current.Value.count == 0)
                {
                    endActor.Add(enumerator.Current.Key);
                }
            }
            // Removal is postponed until enumeration has finished, because changing a Dictionary
            // while enumerating it makes the enumerator throw.
            if (endActor.Count > 0)
            {
                for (int i = 0; i < endActor.Count; i++)
                {
                    actorHurts.Remove(endActor[i]);
                }
                endActor.Clear();
            }
        }
    }

    public static void Clear()
    {
        actorHurts.Clear();
        endActor.Clear();
    }

    public static void AddText(Actor _actor, string _value, Color _color, HurtText.MoveType _moveType, int _size = 30)
    {
        ActorHurt hurt = null;
        // A queue removed in Update is simply created again by the next AddText for that actor.
        if (actorHurts.TryGetValue(_actor, out hurt))
        {
            hurt.AddText(_value, _color, _moveType, _size);
        }
        else
        {
            hurt = new ActorHurt();
            hurt.AddText(_value, _color, _moveType, _size);
            actorHurts[_actor] = hurt;
        }
    }
}
