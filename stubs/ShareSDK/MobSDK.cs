// Stand-in for MobSDK of ShareSDK's Unity plugin (cn.sharesdk.unity3d): keeps the privacy policy answer.
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class MobSDK : MonoBehaviour
    {
        public bool policyGranted;

        public void submitPolicyGrantResult(bool granted)
        {
            policyGranted = granted;
        }
    }
}
