/*
 * Persists player options in PlayerPrefs behind static properties, and raises static Action
 * callbacks when a value changes. Most getters write a default into PlayerPrefs the first time
 * their key is missing, so later reads and change checks compare against a stored value. Setters
 * that have a callback read the old value through the getter before writing. They invoke the
 * callback only if the value differed and the callback is non-null. Quality handling is split:
 * DefaultQulityLevel picks a tier from device hardware, SetQualityLevel applies a tier to
 * QualitySettings, and SetInitQulity applies the stored or default tier.
 */
using System;
using UnityEngine;

public static class GameSetting
{
    /// <summary>
    /// PlayerPrefs key names. Changing any of these strings leaves the value already saved under
    /// the old key unread.
    /// </summary>
    static readonly string languageKey = "DefineLanguage";
    static readonly string qualityKey = "QualityLevel";
    static readonly string autoVoiceKey = "AutoVoice";
    static readonly string showChatChannelKey = "ShowChatChannel";
    static readonly string soundEffectVolumeKey = "soundEffectVolume";
    static readonly string BGMVolumeKey = "BGMVolume";
    static readonly string soundEffectMuteKey = "soundEffectMute";
    static readonly string BGMMuteKey = "BGMMute";
    static readonly string moveClickOpenKey = "moveClickOpen";
    static readonly string opDirectionTypeKey = "opDirectionType";

    /// <summary>
    /// Each change callback is a single static delegate shared by the whole game, so assigning with
    /// = replaces every other subscriber. Each one fires after the new value has already been
    /// saved.
    /// </summary>
    public static Action<int> qualityLevelChange;
    public static Action<float> soundEffectChange;
    public static Action<float> musicBGMChange;
    public static Action<bool> soundEffectMuteChange;
    public static Action<bool> BGMMuteChange;
    public static Action<bool> opDirectionTypeChange;
    public static Action<LanguageType> actionDefaultLanguageChange;
    /// <summary>
    /// Stored as the enum's int. A missing key is seeded with DefaultLanguagePack. A stored English
    /// value is also replaced by that default and rewritten, so this getter never returns English.
    /// </summary>
    public static LanguageType languagePackage {
        get {
            if (!PlayerPrefs.HasKey (languageKey)) {
                PlayerPrefs.SetInt (languageKey, (int)DefaultLanguagePack ());
            }
            LanguageType type = (LanguageType)PlayerPrefs.GetInt (languageKey);
            if (type == LanguageType.English)
            {
                type = DefaultLanguagePack();
                PlayerPrefs.SetInt(languageKey, (int)type);
            }
            return type;
        }
        set {
            // Compares through the getter, which seeds the key first. An equal value writes
            // nothing and fires nothing.
            if(languagePackage != value) {
                PlayerPrefs.SetInt(languageKey, (int)value);
                if (actionDefaultLanguageChange != null)
                {
                    actionDefaultLanguageChange(value);
                }
            }
        }
    }

    /// <summary>
    /// Chinese and ChineseSimplified give Chinese, ChineseTraditional and Korean map to their own
    /// packs, and every other system language falls back to Chinese.
    /// </summary>
    public static LanguageType DefaultLanguagePack()
    {
        SystemLanguage lang = Application.systemLanguage;
        switch(lang){
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return LanguageType.Chinese;
            case SystemLanguage.ChineseTraditional:
                return LanguageType.ChineseTraditional;
            case SystemLanguage.Korean:
                return LanguageType.Korean;
            default:
                return LanguageType.Chinese;
        }
    }
    
    /// <summary>
    /// Tier 0 to 2 as applied by SetQualityLevel. On a device with no saved key, the first read
    /// runs DefaultQulityLevel, which calls into Android Java, and saves its result.
    /// </summary>
    public static int qulityLevel{
        get
        {
            if (!PlayerPrefs.HasKey(qualityKey))
            {
                PlayerPrefs.SetInt(qualityKey,DefaultQulityLevel());
            }
            return PlayerPrefs.GetInt(qualityKey);
        }
        set
        {
            // Captured before the write, because reading qulityLevel afterwards would return the
            // new value and no change would ever be seen. The value is saved even when unchanged,
            // but settings are reapplied and listeners told only on a real change.
            bool changed = value != qulityLevel;
            PlayerPrefs.SetInt(qualityKey, value);
            if (changed)
            {
                SetQualityLevel(value);
                if (qualityLevelChange != null)
                {
                    qualityLevelChange(value);
                }
            }
        }
    }
    

    /// <summary>
    /// Defaults to 1.0 on first read. There is no clamping, and the change test is exact float
    /// equality, so any differing value fires soundEffectChange.
    /// </summary>
    public static float soundEffectVolume
    {
        get
        {
            if (!PlayerPrefs.HasKey(soundEffectVolumeKey))
            {
                PlayerPrefs.SetFloat(soundEffectVolumeKey, 1.0f);
            }
            return PlayerPrefs.GetFloat(soundEffectVolumeKey);
        }
        set
        {
            bool changed = value != soundEffectVolume;
            PlayerPrefs.SetFloat(soundEffectVolumeKey, value);
            if (changed && soundEffectChange != null)
            {
                soundEffectChange(value);
            }
        }
    }

    /// <summary>
    /// Same pattern as soundEffectVolume, with a first-read default of 0.75.
    /// </summary>
    public static float BGMVolume
    {
        get
        {
            if (!PlayerPrefs.HasKey(BGMVolumeKey))
            {
                PlayerPrefs.SetFloat(BGMVolumeKey, 0.75f);
            }
            return PlayerPrefs.GetFloat(BGMVolumeKey);
        }
        set
        {
            bool changed = value != BGMVolume;
            PlayerPrefs.SetFloat(BGMVolumeKey,value);
            if (changed && musicBGMChange != null)
            {
                musicBGMChange(value);
            }
        }
    }

    /// <summary>
    /// Stored as 1 for muted and 0 otherwise; any other stored int reads as not muted. Defaults to
    /// unmuted.
    /// </summary>
    public static bool soundEffectMute
    {
        get
        {
            if (!PlayerPrefs.HasKey(soundEffectMuteKey))
            {
                PlayerPrefs.SetInt(soundEffectMuteKey, 0);
            }
            return PlayerPrefs.GetInt(soundEffectMuteKey) == 1;
        }
        set
        {
            bool changed = value != soundEffectMute;
            PlayerPrefs.SetInt(soundEffectMuteKey, value ? 1 : 0);
            if (changed && soundEffectMuteChange != null)
            {
                soundEffectMuteChange(value);
            }
        }
    }
    /// <summary>
    /// Same 1/0 encoding and unmuted default as soundEffectMute, with its own key and callback.
    /// </summary>
    public static bool BGMMute
    {
        get
        {
            if (!PlayerPrefs.HasKey(BGMMuteKey))
            {
                PlayerPrefs.SetInt(BGMMuteKey, 0);
            }
            return PlayerPrefs.GetInt(BGMMuteKey) == 1;
        }
        set
        {
            bool changed = value != BGMMute;
            PlayerPrefs.SetInt(BGMMuteKey, value ? 1 : 0);
            if (changed && BGMMuteChange != null)
            {
                BGMMuteChange(value);
            }
        }
    }
    /// <summary>
    /// A missing key reads as int.MaxValue, which has every bit but the sign bit set. Unlike the
    /// public getters, it does not seed the key.
    /// </summary>
    private static int autoVoiceMask
    {
        get
        {
            if (PlayerPrefs.HasKey(autoVoiceKey))
            {
                return PlayerPrefs.GetInt(autoVoiceKey, int.MaxValue);
            }
            return int.MaxValue;
        }
        set
        {
            PlayerPrefs.SetInt(autoVoiceKey, value);
        }
    }
    /// <summary>
    /// Like autoVoiceMask, a missing key reads as int.MaxValue without anything being written.
    /// </summary>
    private static int showChatChannel
    {
        get
        {
            if (PlayerPrefs.HasKey(showChatChannelKey))
            {
                return PlayerPrefs.GetInt(showChatChannelKey);
            }

            return int.MaxValue;
        }
        set
        {
            PlayerPrefs.SetInt(showChatChannelKey, value);
        }
    }
    /// <summary>
    /// Defaults to off. Writes only on a real change and, unlike the other toggles, raises no
    /// callback.
    /// </summary>
    public static bool moveClickOpen{
        get{
            if (!PlayerPrefs.HasKey(moveClickOpenKey))
            {
                PlayerPrefs.SetInt(moveClickOpenKey, 0);
            }
            return PlayerPrefs.GetInt(moveClickOpenKey) == 1;
        }
        set{
            if(value != moveClickOpen){
                PlayerPrefs.SetInt(moveClickOpenKey, value ? 1 : 0);
            }
        }
    }

    /// <summary>
    /// A stored 1 means left, and the first read seeds 1, so the default is left. The callback
    /// fires only after a real change is saved.
    /// </summary>
    public static bool opDirectionLeft
    {
        get
        {
            if (!PlayerPrefs.HasKey(opDirectionTypeKey))
            {
                PlayerPrefs.SetInt(opDirectionTypeKey, 1);
            }
            return PlayerPrefs.GetInt(opDirectionTypeKey) == 1;
        }
        set
        {
            if (value != opDirectionLeft)
            {
                PlayerPrefs.SetInt(opDirectionTypeKey, value ? 1 : 0);
                if (opDirectionTypeChange != null)
                {
                    opDirectionTypeChange(value);
                }
            }
        }
    }

    /// <summary>
    /// Applies the saved tier, or the hardware default, to QualitySettings. It neither saves the
    /// default nor raises qualityLevelChange, so a later qulityLevel read still seeds the key
    /// itself.
    /// </summary>
    public static void SetInitQulity()
    {
        if (PlayerPrefs.HasKey(qualityKey))
        {
            SetQualityLevel(PlayerPrefs.GetInt(qualityKey));
        }
        else
        {
            SetQualityLevel(DefaultQulityLevel());
        }
    }

    /// <summary>
    /// The presence of the key is the value. The setter ignores what is assigned and always writes
    /// the key, so after any assignment, even of false, the getter returns true.
    /// </summary>
    public static bool isFirstAotoCombat
    {
        get
        {
            return PlayerPrefs.HasKey("isFirstAotoCombat");
        }
        set
        {
            PlayerPrefs.SetInt("isFirstAotoCombat", 1);
        }
    }

    /// <summary>
    /// Same key-presence flag as isFirstAotoCombat: any assignment makes it true.
    /// </summary>
    public static bool isFirstFixTarget
    {
        get
        {
            return PlayerPrefs.HasKey("isFirstFixTarget");
        }
        set
        {
            PlayerPrefs.SetInt("isFirstFixTarget", 1);
        }
    }

    /// <summary>
    /// Picks a tier from summed system and graphics memory (Unity reports both in megabytes), core
    /// count, a CPU frequency string from an Android Java static call, and the GPU API string.
    /// int.Parse throws if that string is not a plain integer. A negative memory total passes both
    /// memory tests. Example: 3072 memory, 8 cores, non-MediaTek, frequency 2400000 and "OpenGL ES
    /// 3.0" give 2. The same device on OpenGL ES 2.0 drops to the second test and gets 1. A total
    /// of 1024 gives 0.
    /// </summary>
    public static int DefaultQulityLevel()
    {
        string maxCpuFreq = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").CallStatic<string>("getMaxCpuFreq");
        int freq = int.Parse(maxCpuFreq);
        int memory = SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize;
        if (memory >= 1536 || memory < 0)
        {
            if (!SystemInfo.processorType.Contains("MediaTek") &&
                SystemInfo.processorCount >= 4 &&
                freq >= 2000000 &&
                SystemInfo.graphicsDeviceVersion.Contains("OpenGL ES 3.0"))
            {
                return 2;
            }

        }
        if (memory > 1024 || memory < 0)
        {
            if (SystemInfo.processorCount >= 2)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Each tier sets pixel lights, shadow cascades, projection and distance. Tier 0 uses zero
    /// cascades and zero shadow distance. Any level outside 0 to 2 leaves the current settings
    /// untouched.
    /// </summary>
    public static void SetQualityLevel(int _level)
    {
        switch (_level)
        {
            case 0:
                QualitySettings.pixelLightCount = 0;
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowProjection = ShadowProjection.StableFit;
                QualitySettings.shadowDistance = 0.0f;
                break;
            case 1:
                QualitySettings.pixelLightCount = 1;
                QualitySettings.shadowCascades = 2;
                QualitySettings.shadowProjection = ShadowProjection.StableFit;
                QualitySettings.shadowDistance = 20.0f;
                break;
            case 2:
                QualitySettings.pixelLightCount = 2;
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowProjection = ShadowProjection.CloseFit;
                QualitySettings.shadowDistance = 20.0f;
                break;
        }
    }
}
