/*
 * Runs the head-up display over a slave unit, with its name, level, health and mana bars, and buff
 * icons. PlayHp and PlayMp each set their slider at once. Each then tweens a trailing sprite
 * toward the new value over 0.3 s and fades its alpha along a named curve, using its own pair of
 * curve IDs. The three-argument SetValue sets both bars with no animation. Only PlayHp calls Play,
 * so only a health change restarts the base class's duration timer. Buff icons are pooled with
 * buffGo as the first one, as in MobName, but no stack count is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlaveName : UIHeadBase {
    [SerializeField]
    private UILabel nameLab;
    [SerializeField]
    private UILabel levelLab;
    [SerializeField]
    private UISlider hpSlider;
    [SerializeField]
    private UISprite hpPlan;
    [SerializeField]
    private UISlider mpSlider;
    [SerializeField]
    private UISprite mpPlan;
    [SerializeField]
    private UIGrid buffGird;
    [SerializeField]
    private GameObject buffGo;
    private List<UISprite> buffList = new List<UISprite>();
    private long hpCurveId;
    private long hpCurveColor;
    private long mpCurveId;
    private long mpCurveColor;
    protected override void Awake(){
        base.Awake();
        // Four IDs: fill and fade for health, then fill and fade for mana, so the two bars' tweens
        // use separate IDs.
        hpCurveId = Curve.GenerInstanceID();
        hpCurveColor = Curve.GenerInstanceID();
        mpCurveId = Curve.GenerInstanceID();
        mpCurveColor = Curve.GenerInstanceID();
        UISprite sprite = buffGo.GetComponent<UISprite>();
        buffList.Add(sprite);
        buffGo.SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Both trailing bars start full each time the widget is re-enabled.
        hpPlan.fillAmount = 1;
        mpPlan.fillAmount = 1;
    }

    public void SetValue(Vector3 _start){
        // This overload sets the world position, while PlayHp, PlayMp and the three-argument
        // SetValue set the local one.
        trans.position = _start;
    }

    public void SetName(string _name,Color _color){
        nameLab.text = _name;
        nameLab.color = _color;
    }

    public void UpdateLevel(int _level){
        levelLab.text = _level.ToString();
    }
    public void PlayHp(Vector3 _start,float value)
    {
        trans.localPosition = _start;
        hpSlider.value = value;
        Curve.StartCurve(gameObject, hpCurveColor, "Curver2", 0.5f, 1.0f, 0.1f, (c) => {
            hpPlan.color = new Color(1, 1, 1, c);
        }, () => { });
        Curve.StartCurve(gameObject, hpCurveId, Ease.Type.Linear, hpPlan.fillAmount, value, 0.3f, (v) => {
            hpPlan.fillAmount = v;
        });
        Play();
    }
    public void SetValue(Vector3 _start,float _hpvalue,float _mpvalue)
    {
        trans.localPosition = _start;
        hpSlider.value = _hpvalue;
        hpPlan.fillAmount = _hpvalue;
        mpSlider.value = _mpvalue;
        mpPlan.fillAmount = _mpvalue;
    }
    public void PlayMp(Vector3 _start, float value)
    {
        trans.localPosition = _start;
        mpSlider.value = value;
        Curve.StartCurve(gameObject, mpCurveColor, "Curver2", 0.5f, 1.0f, 0.1f, (c) => {
            mpPlan.color = new Color(1, 1, 1, c);
        }, () => { });
        Curve.StartCurve(gameObject, mpCurveId, Ease.Type.Linear, mpPlan.fillAmount, value, 0.3f, (v) => {
            mpPlan.fillAmount = v;
        });
    }

    public void UpdateBuff(List<BuffImpact> _buffs)
    {
        for (int i = 0, max = _buffs.Count; i < max; i++)
        {
            UISprite sprite = null;
            if (i < buffList.Count)
            {
                sprite = buffList[i];
            }
            else
            {
                GameObject go = GameObject.Instantiate(buffGo);
                Utils.SetTransParent(go, buffGird.gameObject);
                sprite = go.GetComponent<UISprite>();
                buffList.Add(sprite);
            }
            sprite.gameObject.SetActive(true);
            // Only the icon is updated here; the template has no count label in use.
            sprite.spriteName = _buffs[i].buffInfo.icon;
        }
        // Pooled icons beyond the current buff count are hidden and kept for reuse.
        for (int i = _buffs.Count, max = buffList.Count; i < max; i++)
        {
            buffList[i].gameObject.SetActive(false);
        }
        buffGird.Reposition();
    }
}
