/*
 * Implementers receive the particle collision events for a GameObject, with a count passed
 * alongside the array.
 */
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public interface ICollisionHandler
    {
        void HandleCollision(GameObject obj, ParticleCollisionEvent[] collision, int collisionCount);
    }
}
