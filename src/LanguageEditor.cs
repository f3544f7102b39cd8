/*
 * Edit-mode helper that keeps one shared table of text rows keyed by id, each row mapping a
 * language to a string. Static methods create the singleton on demand. LoadExcelRowText replaces
 * the table and marks data as loaded. AddLanguageText reuses a row with the same Chinese text or
 * appends a new one. GetLanguage reads a row in the current language. In play mode the component
 * destroys itself. In edit mode it hooks UILabel creation, and ResetLabelLanguage replays that
 * hook over every label in every panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lets Awake, OnEnable and OnDestroy run in the editor outside play mode, which is the only mode
/// in which this component survives.
/// </summary>
[ExecuteInEditMode]
public class LanguageEditor : MonoBehaviour {
    public static LanguageEditor instance;
    
    private Dictionary<int, ExcelRowText> excelTexts = new Dictionary<int, ExcelRowText>();
    private ExcelRowText endExcelText;
    private bool hasExcelData;

    [HideInInspector, SerializeField]
    private LanguageType mCurLanguageType;

    public LanguageType curLanguageType
    {
        get { return mCurLanguageType; }
        set { mCurLanguageType = value; }
    }

    

    void Awake()
    {
        instance = this;
        if (Application.isPlaying)
        {
            // In play mode the object is destroyed at once, so the label hook is never added
            // there.
            Destroy(gameObject);
            return;
        }
        UILabel.createLabelNotif += OnCreateLabel;
    }

    void OnEnable()
    {
        instance = this;
        // A table loaded earlier must be loaded again after the component is re-enabled.
        hasExcelData = false;
    }

    void OnDisable()
    {
        hasExcelData = false;
    }

	// Use this for initialization
	void Start () {
       
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        excelTexts.Clear();
        endExcelText = null;
        hasExcelData = false;
        instance = null;

        // The unsubscribe matches the subscription in Awake, so a destroyed editor leaves no
        // handler on the static label event.
        UILabel.createLabelNotif -= OnCreateLabel;
        ResetLabelLanguage();
    }

    /// <summary>
    /// AddComponent runs Awake, which sets instance, so callers can use instance straight after
    /// this in edit mode.
    /// </summary>
    public static void CreateLanguageEditor()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("LanguageEditor");
            obj.AddComponent<LanguageEditor>();
        }
    }

    public static void LoadExcelRowText(Dictionary<int, ExcelRowText> _excelRowtext, ExcelRowText _endExcelText)
    {
        CreateLanguageEditor();
        // Stores the caller's dictionary itself, not a copy, so rows added later through
        // AddLanguageText are visible to the caller.
        instance.excelTexts = _excelRowtext;
        instance.endExcelText = _endExcelText;
        instance.hasExcelData = true;
        ResetLabelLanguage();
    }

    /// <summary>
    /// Keeps only the row with the smallest key. Keys 3, 7 and 12 leave only 3, which also becomes
    /// endExcelText, and an empty table returns false. Unlike the other entry points, it does not
    /// create the instance first.
    /// </summary>
    public static bool ClearExcelRowText()
    {
        int min = int.MaxValue;
        ExcelRowText mEnd = null;
        foreach (KeyValuePair<int, ExcelRowText> kv in instance.excelTexts)
        {
            if (min > kv.Key)
            {
                min = kv.Key;
                mEnd = kv.Value;
            }
        }
        if (mEnd != null)
        {
            instance.excelTexts.Clear();
            instance.excelTexts[min] = mEnd;
            instance.endExcelText = mEnd;
            return true;
        }
        return false;
    }

    public static Dictionary<int, ExcelRowText> GetExcelTexts()
    {
        CreateLanguageEditor();
        return instance.excelTexts;
    }

    public static ExcelRowText AddLanguageText(string _text, out bool isNew)
    {
        CreateLanguageEditor();
        isNew = false;
        ExcelRowText et = null;
        if (TryGetLanguageText(_text, out et))
        {
            isNew = false;
            return et;
        }
        et = new ExcelRowText();
        et.id = GetOnlyLanguageId();
        et.AddText(LanguageType.Chinese, _text);
        instance.excelTexts[et.id] = et;
        // The new row goes right after the last known row: a last row of 10 gives 11. endExcelText
        // must already be set by LoadExcelRowText or ClearExcelRowText.
        et.row = instance.endExcelText.row + 1;
        instance.endExcelText = et;
        isNew = true;
        return et;
    }

    /// <summary>
    /// Returns an empty string when there is no instance, when the id is unknown, or when the row
    /// lacks the current language.
    /// </summary>
    public static string GetLanguage(int _id)
    {
        if (instance == null)
            return "";
        ExcelRowText et = null;
        instance.excelTexts.TryGetValue(_id, out et);
        if (et != null)
        {
            return et.GetLanguageText(instance.curLanguageType);
        }
        return "";
    }

    
    /// <summary>
    /// Returns one above the largest key: keys 1 and 4 give 5, and an empty table gives 1.
    /// </summary>
    private static int GetOnlyLanguageId()
    {
        int max = 0;
        foreach(var key in instance.excelTexts.Keys)
        {
            if (key > max)
                max = key;
        }
        return max + 1;
    }


    public class ExcelRowText
    {
        public int id;
        public int row;
        Dictionary<LanguageType, string> data = new Dictionary<LanguageType, string>();
        public void AddText(LanguageType _languagetype, string _text)
        {
            data[_languagetype] = _text;
        }
        public string GetLanguageText(LanguageType _languageType)
        {
            if(data.ContainsKey(_languageType))
            {
                return data[_languageType];
            }
            return "";
        }
    }

    public static bool HasExcelData()
    {
        if (instance == null)
            return false;
        return instance.hasExcelData;
    }

    public static void ResetLabelLanguage()
    {
        // Runs only outside play mode, matching the only mode in which the label hook is attached.
        if (!Application.isPlaying)
        {
            for (int i = 0; i < UIPanel.list.Count; i++)
            {
                for (int j = 0; j < UIPanel.list[i].widgets.Count; j++)
                {
                    UILabel lab = UIPanel.list[i].widgets[j] as UILabel;
                    if (lab != null)
                    {
                        OnCreateLabel(lab);
                    }
                }
            }
        }
    }

    public static void SelectOneself()
    {
        CreateLanguageEditor();
    }

    

    /// <summary>
    /// A linear search on the Chinese text. With duplicate texts, the first row met in dictionary
    /// enumeration is returned.
    /// </summary>
    private static bool TryGetLanguageText(string _text, out ExcelRowText excelText)
    {
        excelText = null;
        foreach (KeyValuePair<int, ExcelRowText> kv in instance.excelTexts)
        {
            if(kv.Value.GetLanguageText(LanguageType.Chinese) == _text)
            {
                excelText = kv.Value;
                return true;
            }
        }
        return false;
    }

    private static void OnCreateLabel(UILabel _label)
    {
        
    }
}
