/*
 * Shows one floating stat-change notice: ShowUI fills the icon and label, moves the node up while
 * fading it, then hands it back through actionFinish. A node carries either a PropertyName or,
 * when that is None, a type whose config supplies the display name and a divisor.
 */
using UnityEngine;
/// <summary>
///角色信息界面动态通知界面
/// </summary>
public class PlayerAttributeNoticeUI : MonoBehaviour
{
    public UISprite mSprIcon;
    public UILabel mLabName;

    public System.Action<PlayerAttributeNoticeUI> actionFinish;

    /// <summary>
    /// 播放通知
    /// </summary>
    /// <param name="_node">name和type中间只能有一个为  0  </param>
    public void ShowUI(AttributeNoticeNode _node)
    {
        if (_node.name != PropertyName.None)
        {
            PropertyName name = _node.name;
            if (name == PropertyName.SkillPoint)
            {
                Utils.SetActive(mSprIcon, true);
                mSprIcon.spriteName = "kejidian";
            }            
            else
            {
                Utils.SetActive(mSprIcon, false);
            }

            if (_node.name == PropertyName.Exp || _node.name == PropertyName.WorkerCount)
            {
                // Exp and worker count are shown uncoloured, always with a plus sign.
                mLabName.text = Utils.GetPropertyCnName(_node.name) + " +" + _node.addvalue.ToString();
            }
            else
            {
                string resultName = Utils.GetPropertyCnName(_node.name);
                if (_node.addvalue > 0)
                {
                    // NGUI colour tags: green for gains, red otherwise; a negative value brings
                    // its own minus sign, and 0 takes the red branch.
                    mLabName.text = "[00ff00]" + resultName + " +" + _node.addvalue.ToString() + "[-]";
                }
                else
                {
                    mLabName.text = "[ff0000]" + resultName + " " + _node.addvalue.ToString() + "[-]";
                }
            }
        }
        else
        {
            Utils.SetActive(mSprIcon, true);
            mSprIcon.spriteName = _node.type.ToString();
            var config = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_node.type.ToString());
            if (config != null)
            {
                string resultName = LanguageManager.Instance.GetLanguage(config.nameLid);

                // Integer division by perRate, floored at 1 so it never divides by zero: 250 with
                // perRate 100 shows 2.
                int resultNum = _node.addvalue / Mathf.Max(1, config.perRate);
                if (_node.addvalue > 0)
                {
                    resultName = "[00ff00]" + resultName + " +" + resultNum + "[-]";
                }
                else
                {
                    resultName = "[ff0000]" + resultName + " " + resultNum + "[-]";
                }
                mLabName.text = resultName;
            }
        }
        mSprIcon.MakePixelPerfect();

        // Position and alpha are reset so a reused node starts from the bottom, fully visible.
        Utils.SetLocalPositionY(transform, 0);

        // Rises 170 units over 1.4 seconds; the finish callback hands the node back.
        Curve.StartCurve(gameObject, Ease.Type.QuadInOut, 0, 170, 1.4f, (float a) =>
        {
            // Skips the update if the component was destroyed while the curve was still running.
            if (this == null) { return; }
            Utils.SetLocalPositionY(transform, a);
        }, () =>
        {
            if (this == null) { return; }
            if (actionFinish != null)
            {
                actionFinish(this);
            }
        });
        mSprIcon.alpha = 1f;
        mLabName.alpha = 1f;
        // Fades to 0.2 over 1.2 seconds, finishing before the rise ends.
        Curve.StartCurve(gameObject, Ease.Type.CubicIn, 1f, 0.2f, 1.2f, (float a) =>
        {
            if (this == null) { return; }
            mSprIcon.alpha = a;
            mLabName.alpha = a;
        });
    }
}
