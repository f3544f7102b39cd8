// Stand-in for Thunder and Lightning (DigitalRuby.ThunderAndLightning): bolt scripts that keep what is asked of them; nothing is drawn.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltPrefabScriptBase : MonoBehaviour
    {
        public int SortOrderInLayer;

        public void SetSortingOrder(int order)
        {
            SortOrderInLayer = order;
        }
    }

    public class LightningBoltPrefabScript : LightningBoltPrefabScriptBase
    {
        public GameObject Source;
        public GameObject Destination;
    }
}
