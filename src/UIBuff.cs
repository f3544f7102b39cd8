/*
 * Shows one buff's icon, remaining rounds and stack count. RefreshBuff binds a BuffImpact, fills
 * the labels and subscribes to its round and overlay events so the labels follow later changes;
 * rebinding or OnDestroy unsubscribes from the previous buff.
 */
using UnityEngine;

public class UIBuff : MonoBehaviour {
    public UISprite icon;
    public UILabel count;
    public UILabel overlayLabel;

    private BuffImpact buffImpact;

    public void RefreshBuff(BuffImpact _buffImpact) {
        if (buffImpact != null) {
            buffImpact.roundChange -= BuffProgress;
            buffImpact.overlayCountChange -= OverlayChange;
        }
        buffImpact = _buffImpact;
        icon.spriteName = _buffImpact.buffInfo.icon;

        if (_buffImpact.roundCount > 0) {
            // Shows rounds left, e.g. roundCount 5 and curRound 2 give "3"; a roundCount of zero
            // or less shows N/A.
            count.text = (_buffImpact.roundCount - _buffImpact.curRound).ToString();
        }
        else {
            count.text = "N/A";
        }

        OverlayChange();

        // Unsubscribed when RefreshBuff is called again and in OnDestroy.
        _buffImpact.roundChange += BuffProgress;
        _buffImpact.overlayCountChange += OverlayChange;
    }

    void OnDestroy() {
        if (buffImpact != null) {
            buffImpact.roundChange -= BuffProgress;
            buffImpact.overlayCountChange -= OverlayChange;
        }
    }

    void BuffProgress() {

        if (buffImpact.roundCount > 0) {
            count.text = (buffImpact.roundCount - buffImpact.curRound).ToString();
        }
        else {
            count.text = "N/A";
        }
    }

    void OverlayChange() {

        if (overlayLabel != null) {
            // Shown only from two stacks up, though the text is updated even while hidden.
            overlayLabel.gameObject.SetActive(buffImpact.overlayCount > 1);
            overlayLabel.text = buffImpact.overlayCount.ToString();
        }
    }

    public void OnClickBuff() {
        // Opens BuffWindow without passing this buff.
        UIManager.Instance.OpenWindow<BuffWindow>(false);

    }
}
