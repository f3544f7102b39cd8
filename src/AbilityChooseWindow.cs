/*
 * Offers a choice of three starting abilities and lets the player learn one of them. The three ids
 * come from two fixed sets, chosen by StoryManager state. OnOpenWindow builds the id list and
 * fills one AbilityChooseUI row per id under mGrid. Each row's click goes to OnClickChooseAbility,
 * which learns the ability only while PlayerInfo has no initial choice recorded, then closes the
 * window and runs actionCallBack. OnClickClose closes the window without learning anything or
 * running the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AbilityChooseWindow : MyWindow
{
    [SerializeField]
    private UIGrid mGrid;

    [SerializeField]
    private GameObject mGo;


    /// <summary>
    /// Row wrappers, read by grid position i when one is held for that position.
    /// </summary>
    private List<AbilityChooseUI> mListAbilityChooseUI = new List<AbilityChooseUI>();



    /// <summary>
    /// Runs after a choice is clicked and the window has closed. OnClickClose does not run it.
    /// </summary>
    public Action actionCallBack;


    protected override void OnInitWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        List<int> listInfoId = new List<int>();
        // dialogueParam 0 gives 13001 and 14002, then 10001 when gameReason is 2 and 10007
        // otherwise. Any other dialogueParam gives 10004 and 10006, then 13003 when gameReason is
        // 1 and 11002 otherwise.
        if (StoryManager.GetInst().dialogueParam == 0)
        {
            listInfoId.Add(13001);
            listInfoId.Add(14002);
            if (StoryManager.GetInst().gameReason == 2)
            {
                listInfoId.Add(10001);
            }
            else
            {
                listInfoId.Add(10007);
            }
        }
        else
        {
            listInfoId.Add(10004);
            listInfoId.Add(10006);
            if (StoryManager.GetInst().gameReason == 1)
            {
                listInfoId.Add(13003);
            }
            else
            {
                listInfoId.Add(11002);
            }
        }


        for (int i = 0; i < listInfoId.Count; i++)
        {
            AbilityChooseUI abilityChooseUI = null;
            if (i < mListAbilityChooseUI.Count)
            {
                abilityChooseUI = mListAbilityChooseUI[i];
            }
            else
            {
                // With no held wrapper, the row's child is found by its name, node plus i. The mGo
                // template is cloned under that name only when the child is missing, so later
                // opens find and refill the same children.
                Transform tr = mGrid.transform.Find("node"+i);
                if (tr == null)
                {
                    GameObject go = GameObject.Instantiate(mGo);
                    go.name = "node"+i;
                    Utils.SetTransParent(go,mGrid.transform);
                    tr = go.transform;
                }

                // The constructor assigns, rather than adds, the onClick of the row's op child, so
                // a newer wrapper built on the same transform takes over its click.
                abilityChooseUI = new AbilityChooseUI(tr);
                abilityChooseUI.actionClickChoose += OnClickChooseAbility;
            }

            AbilityInfo abilityInfo = AbilityInfo.NewAbilityInfo(listInfoId[i], 1, null);
            abilityChooseUI.SetAbilityInfo(abilityInfo);
        }
        // Lays out any children added above.
        mGrid.Reposition();
    }

    protected void OnClickChooseAbility(AbilityInfo _info)
    {
        // This guard lets the learn happen at most once per player. Later choices still close the
        // window and fire the callback.
        if (!PlayerInfo.instance.hasChooseInitAbility)
        {
            PlayerInfo.instance.LearnAbility(_info.configId, 1);
            PlayerInfo.instance.hasChooseInitAbility = true;
        }


        UIManager.Instance.CloseWindow<AbilityChooseWindow>(false);
        if (actionCallBack != null)
        {
            actionCallBack();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<AbilityChooseWindow>(false);
    }

    protected class AbilityChooseUI
    {
        private UISprite mSprIcon;
        private UILabel mLabName;
        private UILabel mLabDes;

        public Action<AbilityInfo> actionClickChoose;


        protected AbilityInfo mAbilityInfo;
        /// <summary>
        /// Expects children named icon, name, des and op under _tr. If one is missing, Find returns
        /// null and the component lookup on it throws.
        /// </summary>
        public AbilityChooseUI(Transform _tr)
        {
            mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
            mLabName = _tr.Find("name").GetComponent<UILabel>();
            mLabDes = _tr.Find("des").GetComponent<UILabel>();
            UIEventListener.Get(_tr.Find("op").gameObject).onClick = OnClickChoose;
        }

        public void SetAbilityInfo(AbilityInfo _info)
        {
            mAbilityInfo = _info;
            mSprIcon.spriteName = _info.icon;
            mLabName.text = _info.name;
            mLabDes.text = _info.abilityPropertyDes;
        }
        protected void OnClickChoose(GameObject _go)
        {
            if (actionClickChoose != null)
            {
                // Passes the info from the latest SetAbilityInfo, which is null if none has been
                // set yet.
                actionClickChoose(mAbilityInfo);
            }
            
        }
    }
}
