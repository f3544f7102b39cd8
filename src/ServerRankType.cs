/*
 * Server ranking categories numbered implicitly, from achievement = 0 through slave = 6.
 */
using UnityEngine;

public enum ServerRankType  {
   achievement,
   challenge,
   fam,
   combatval,
   explore,
   tower,
   slave,
}
