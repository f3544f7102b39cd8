/*
 * Runs the head-up display over a mob, with its name, a level, a health bar and buff icons. The
 * level turns red above the player's highest kill level. Play sets the slider at once, then tweens
 * a trailing sprite (plan) from its current fill to the new value over 0.3 s while fading its
 * alpha along a named curve. SetValue sets both with no animation. The template buffGo is the
 * first pooled icon, and more copies are cloned under the grid as needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobName : UIHeadBase{
    [SerializeField]
    private UILabel nameLab;
    [SerializeField]
    private UILabel levelLab;
    [SerializeField]
    private UISlider slider;
    [SerializeField]
    private UISprite plan;
    [SerializeField]
    private UIGrid buffGird;
    [SerializeField]
    private GameObject buffGo;
    private List<UISprite> buffList = new List<UISprite>();
    private List<UILabel> buffLabList = new List<UILabel>();
    private long curveId;
    private long curveColor;
    protected override void Awake(){
        base.Awake();
        // Created once per widget, so every Play reuses the same pair of IDs: one for the fill
        // tween and one for the fade.
        curveId = Curve.GenerInstanceID();
        curveColor = Curve.GenerInstanceID();
        UISprite sprite = buffGo.GetComponent<UISprite>();
        buffList.Add(sprite);
        buffLabList.Add(buffGo.transform.Find("num").GetComponent<UILabel>());
        buffGo.SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // A re-enabled widget starts with a full trailing bar, so its first Play tweens down from
        // 1.
        plan.fillAmount = 1;
    }

    public void SetName(string _name, Color _color){
        nameLab.text = _name;
        nameLab.color = _color;
    }

    public void UpdateLevel(int _level){
        levelLab.text = _level.ToString();
        // Example: with highestKillLevel 20, level 21 is shown red and level 20 white.
        if(_level > PlayerInfo.instance.highestKillLevel){
            levelLab.color = Color.red;
        }else{
            levelLab.color = Color.white;
        }
    }

    public void Play(Vector3 _start,float value){
        this.trans.localPosition = _start;
        slider.value = value;
        Curve.StartCurve(gameObject, curveColor, "Curver2", 0.5f, 1.0f, 0.1f, (c) => {
            plan.color = new Color(1, 1, 1, c);
        }, () => { });
        // Starts from the sprite's current fill, so a new value given mid-tween continues from
        // wherever the bar stands.
        Curve.StartCurve(gameObject, curveId, Ease.Type.Linear, plan.fillAmount, value, 0.3f, (v) => {
            plan.fillAmount = v;
        });
        Play();
    }

    public void SetValue(Vector3 _start,float value)
    {
        transform.localPosition = _start;
        slider.value = value;
        plan.fillAmount = value;
    }

    public void UpdateBuff(List<BuffImpact> _buffs){
        for(int i = 0,max = _buffs.Count;i < max;i++){
            UISprite sprite = null;
            UILabel label = null;
            if(i < buffList.Count){
                sprite = buffList[i];
                label = buffLabList[i];
            }else{
                GameObject go = GameObject.Instantiate(buffGo);
                Utils.SetTransParent(go, buffGird.gameObject);
                sprite = go.GetComponent<UISprite>();
                label = go.transform.Find("num").GetComponent<UILabel>();
                buffList.Add(sprite);
                buffLabList.Add(label);
            }
            sprite.gameObject.SetActive(true);
            sprite.spriteName = _buffs[i].buffInfo.icon;
            // A stack count of 1 shows no number; only counts of 2 or more are written.
            label.text = _buffs[i].overlayCount > 1 ? _buffs[i].overlayCount.ToString() : "";
        }
        // Icons past the current buff count are hidden, not destroyed, so the next update can
        // reuse them.
        for (int i = _buffs.Count,max = buffList.Count; i < max;i++)
        {
            buffList[i].gameObject.SetActive(false);
        }
        buffGird.Reposition();
    }
}
