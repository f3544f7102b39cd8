/*
 * Base for input listeners whose constructor calls the virtual OnInit, so overrides run before a
 * subclass constructor body; Update and OnDestroy are empty hooks.
 */
using System;
using System.Collections.Generic;

public class InputListener
{
    public TileMapManager tileMapMng;
    protected Dictionary<SceneObjType, Action<SceneObj>> mouseDownInteractive = new Dictionary<SceneObjType, Action<SceneObj>>();

	public InputListener()
	{
        OnInit();
	}

    public virtual void OnInit()
    {
        
    }

    public virtual void Update()
    {
        
    }

    public virtual void OnDestroy()
    {
        
    }
}
