/*
 * Dialog lines come from config rows, and the code remembers which of them have been recorded.
 * DialogInfo wraps one DialogLanguageData row found by config id and exposes its fields, turning
 * integer flags into bools and enums. DialogManager, a GameDataBase, keeps a set of recorded
 * dialog ids. Init fills the set from a protobuf DialogRecord and also publishes the static
 * instance, so GetInst returns null until Init has run. SaveData writes the set back together with
 * the current MainGame.fileNumber. RecordDialog and HasDialog update and query the set between
 * those two calls.
 */
using System.Collections.Generic;
using UnityEngine;
using NFMsg;

public class DialogInfo
{
	DialogLanguageData mDialogData;
	/// <summary>
	/// Returns null when no config row exists for the id, after logging an error, so callers must
	/// check the result before using any property.
	/// </summary>
	public static DialogInfo NewDialogInfo(int _configid)
	{
		var dialogData = LoaderManager.Instance.GetConfigData<DialogLanguageData>(_configid);
		if (dialogData != null)
		{
			DialogInfo _info = new DialogInfo();
			_info.mDialogData = dialogData;
			return _info;
		}
		else
		{
			Debug.LogError("Can not find the DialogLanguageData id = " + _configid);
		}
		return null;
	}
	public int configID
	{
		get
		{
			return mDialogData.id;
		}
	}
	public string content
	{
		get
		{
			// Looks up the text by the row's languageId, then passes it through StoryManager's
			// formatting, so the text is resolved each time the property is read.
			return StoryManager.GetInst().GetFormatStr(LanguageManager.Instance.GetLanguage(mDialogData.languageId));
		}
	}
	public int nextDialogID
	{
		get
		{
			return mDialogData.nextDialogID;
		}
	}
	public List<int> GetChoiceList()
	{
		return mDialogData.choices.GetIntListByComma();
	}
	public DialogMode dialogMode
	{
		get
		{
			return (DialogMode)mDialogData.dialogMode;
		}
	}
	public DialogType dialogType
	{
		get
		{
			return (DialogType)mDialogData.dialogType;
		}
	}
	public bool record
	{
		get
		{
			return mDialogData.record > 0;
		}
	}
	public bool needRecordChoice
	{
		get
		{
			return mDialogData.needRecordChoice > 0;
		}
	}
	public int rewardID
	{
		get
		{
			return mDialogData.rewardID;
		}
	}
	public string areaID
	{
		get
		{
			return mDialogData.areaID;
		}
	}
	public string specEvent
	{
		get
		{
			return mDialogData.specEvent;
		}
	}
	public string specParam
	{
		get
		{
			return mDialogData.specParam;
		}
	}
	public int storyID
	{
		get
		{
			return mDialogData.storyID;
		}
	}
}

public class DialogManager : GameDataBase
{
	/// <summary>
	/// Holds the ids of dialogs whose config has record set; as a set it stores each id once,
	/// whatever the order it was added in.
	/// </summary>
	protected HashSet<int> mHashSet = new HashSet<int>();
	static DialogManager Instance;
	public static DialogManager GetInst()
    {
        return Instance;
    }
	/// <summary>
	/// The loaded items are added to the current set without clearing it first, so Clear must run
	/// beforehand if a reload should not merge with the old ids.
	/// </summary>
	public override void Init()
	{
		Instance = this;
		PBDeSerialize<DialogRecord>((data) =>
		{
			for (int i = 0; i < data.dialogItems.Count; ++i)
			{
				mHashSet.Add(data.dialogItems[i].dialogId);
			}
			// A file number of zero skips the check; otherwise a saved filenumber that differs
			// from MainGame.fileNumber sets IapManager.fileIsZuobi.
			if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
			{
				IapManager.fileIsZuobi = true;
			}
		}, true);
	}

	/// <summary>
	/// Builds a fresh DialogRecord with one DialogItem per recorded id, in set order, and stamps it
	/// with the current MainGame.fileNumber for the check in Init.
	/// </summary>
	public override void SaveData()
	{
		DialogRecord _record = new DialogRecord();
		foreach (var id in mHashSet)
		{
			DialogItem _item = new DialogItem();
			_item.dialogId = id;
			_record.dialogItems.Add(_item);
		}
		_record.filenumber = MainGame.fileNumber;
		ProtobufSave(_record, true);
	}

	public override void Clear()
	{
		mHashSet.Clear();
	}

	/// <summary>
	/// Null input and dialogs whose record flag is off are ignored, so HasDialog only ever reports
	/// dialogs flagged for recording.
	/// </summary>
	public void RecordDialog(DialogInfo _dialoginfo)
	{
		if (_dialoginfo != null && _dialoginfo.record)
		{
			mHashSet.Add(_dialoginfo.configID);
		}
	}

	public bool HasDialog(int _dialogId)
	{
		return mHashSet.Contains(_dialogId);
	}

}
