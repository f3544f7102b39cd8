/*
 * Launch screen with a version label and one slider shared by config loading and download-style
 * loading. Each Set method chooses which of the slider, the percentage group and the count label
 * are visible, so the last call decides the layout.
 */
using UnityEngine;

public class LaunchWindow : MyWindow
{
    public UISlider slider;
    public UILabel configProgress;
    public Transform configTrans;
    public UILabel loadProgress;
    [SerializeField]
    private UILabel mLabVersion;

    #region 生命周期

    protected override void OnInitWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        //显示版本号
        int nowVersion = 100;
        if (PlayerPrefs.HasKey("nowVersion"))
        {
            nowVersion = PlayerPrefs.GetInt("nowVersion");
        }

        mLabVersion.text = "v" + (nowVersion / 100) + "." + ((nowVersion % 100).ToString("00"));
    }

    protected override void OnCloseWindow()
    {

    }

    #endregion

    protected override void OnRegisterEvent()
    {
    }



    public void SetTexture()
    {
        // Hides the slider and both progress displays.
        Utils.SetActive(slider.transform, false);
        loadProgress.gameObject.SetActive(false);
        configTrans.gameObject.SetActive(false);
    }

    public void SetConfigProgress(float _progress)
    {
        slider.value = _progress;
        Utils.SetActive(slider.transform, true);
        loadProgress.gameObject.SetActive(false);
        configTrans.gameObject.SetActive(true);
        // For example 0.456 sets the slider to 0.456 and shows "45.6%".
        configProgress.text = (_progress*100f).ToString("0.0")+"%";
    }

    public void SetLoadProgress(float _cur, float _max, string _unit)
    {
        // Float division, so _max of 0 gives a non-finite value; for example 3.5 of 10 with unit
        // "MB" sets 0.35 and shows "3.5/10.0MB".
        slider.value = _cur / _max;
        Utils.SetActive(slider.transform, true);
        loadProgress.gameObject.SetActive(true);
        configTrans.gameObject.SetActive(false);
        loadProgress.text = _cur.ToString("0.0") + "/" + _max.ToString("0.0") + _unit;
    }

    public void SetLanguageProgress(float _progress)
    {
        // Hides the slider and both progress texts.
        slider.gameObject.SetActive(false);
        loadProgress.gameObject.SetActive(false);
        configTrans.gameObject.SetActive(false);
    }
}
