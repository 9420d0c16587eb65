/*
 * Shows the battle result page: Activate reads the result text from the old-server node set by
 * Init or else from the stored manual result node, picks the dungeon's win or lose page and plays
 * the lose sound on a loss, then forwards Update and IsEnd to that page.
 */
using System;
using UnityEngine;
using System.Xml;

public class BtResultPopupState : BtBaseState
{
	public BtResultPage _resultPage;
	XmlNode _oldServerBattleResultNode;
	
	public BtResultPopupState(BattlePlayer battle) : base(battle) 
	{
		
	}
	
	public override BtBaseState.Type GetStateType()
	{
		return BtBaseState.Type.Result;
	}

	public void Init(XmlNode oldServerBattleResultNode)
	{
		_oldServerBattleResultNode = oldServerBattleResultNode;
	}
	
	public override void Uninit()
	{
		base.Uninit();
		this._resultPage = null;
		this._oldServerBattleResultNode = null;
	}
	
	public override void Activate()
	{
		base.Activate();
		
		XmlNode resultNode = _oldServerBattleResultNode;
		if( resultNode == null )
		{
			resultNode = Pj1._battlePlayer._maunalBattle_BattleResultNode;
		}
		
		// Without a dungeon no page is chosen here, so unless one remains from an earlier
		// activation IsEnd is true immediately.
		if(Pj1._dungeon != null)
		{			
			string resultStr = resultNode["result"].FirstChild.Value;
			if(resultStr == "win")
			{
				this._resultPage = Pj1._dungeon._btResultWinPage;
			}
			else
			{
				Util.Assert( resultStr == "lose", string.Empty);
				this._resultPage = Pj1._dungeon._btResultLosePage;
				Pj1._soundMgr.AddSound("evm_lose", false);
			}
		}
		
		if(this._resultPage != null)
		{
			this._resultPage.Activate(resultNode);
		}
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		if(this._resultPage != null)
		{
			this._resultPage.Deactivate();
		}
	}
	
	public override void Update()
	{
		if(this._resultPage != null)
		{
			this._resultPage.Update();
		}
	}
	
	public override bool IsEnd()
	{
		if(this._resultPage != null)
		{
			return this._resultPage.IsEnd();
		}
		
		return true;
	}
}
