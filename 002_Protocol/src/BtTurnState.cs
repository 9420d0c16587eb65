/*
 * Drives battle turns one at a time. In manual-capable battles DoNext asks HtCore to prepare the
 * next turn and either opens the action select page when a left-side hero acts or processes the
 * turn directly; otherwise it replays turns from a simulated turn list by count. Update calls
 * DoNext whenever the current Turn is missing or ended, waits while in Select, and IsEnd becomes
 * true one second after no turn remains.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Xml;

public class BtTurnState : BtBaseState
{
	enum InternalState
	{
		Ing,
		Select,
		End,
	}

	XmlNode _pvpSimTurnListNode;
	int _pvpSimTurnIdx;

	InternalState _internalState;
	float _endTime;
	Turn _curTurn;

	/// <summary>
	/// Every non-empty selection passed to ProcessManualBattleTurn is appended here for the whole
	/// activation.
	/// </summary>
	public StringBuilder _userSelResults;


	public delegate void TurnEndHandler(int endTurnCount);
	List<TurnEndHandler> _turnEndHandlerList = new List<TurnEndHandler>();

	/// <summary>
	/// Handlers run in registration order at the end of each turn with that turn's count;
	/// registering the same handler twice is asserted against.
	/// </summary>
	public void RegisterTurnEndHandler(TurnEndHandler newHandler)
	{
		Util.Assert(!this._turnEndHandlerList.Contains(newHandler), string.Empty);
		this._turnEndHandlerList.Add(newHandler);
	}
	public void UnRegisterTurnEndHandler(TurnEndHandler handler)
	{
		bool b = true;
		Util.Assert(this._turnEndHandlerList.Contains(handler) == b, string.Empty);
		this._turnEndHandlerList.Remove(handler);
	}

	public BtTurnState(BattlePlayer battle) : base(battle)
	{
	}
	
	public override BtBaseState.Type GetStateType()
	{
		return BtBaseState.Type.Turn;
	}
	
	public void Init (XmlNode pvpSimTurnListNode = null)
	{
		this._pvpSimTurnListNode = pvpSimTurnListNode;
		this._pvpSimTurnIdx = 0;
	}
	
	public override void Uninit()
	{
		base.Uninit();
	}
	
	public override void Activate()
	{
		base.Activate();
		
		this._internalState = InternalState.Ing;
		this._endTime = 0;
		this._curTurn = null;

		this._userSelResults = new StringBuilder();

		DoNext();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
		if(Pj1._battlePlayer._btActionSelectPage.IsActive())
		{
			Pj1._battlePlayer._btActionSelectPage.Deactivate();
		}
		
		// Closes only the give-up message box, leaving other boxes open.
		if( CommonUi._basicMsgBox.IsActive() && CommonUi._basicMsgBox._msgIndex == BattleUi.kGiveupMsgIndex )
		{
			CommonUi._basicMsgBox.Deactivate();
		}
	}



	public override bool IsEnd()
	{

		if(this._internalState == InternalState.End && Time.time > this._endTime)
		{
			return true;
		}
		
		return false;
	}

	private void DoNext ()
	{
		Util.Assert( this._internalState == InternalState.Ing, string.Empty);
		
		// end of turn
		if( this._curTurn != null )
		{
			// Handlers are notified before the finished turn is deactivated and released.
			for(int i = 0; i < this._turnEndHandlerList.Count; ++i)
			{
				this._turnEndHandlerList[i]( this._curTurn._turnCount );
			}
			
			this._curTurn.Deactivate();
			this._curTurn = null;
		}
		
		// While paused DoNext returns with no current turn, so Update calls it again each frame
		// until play resumes.
		if( Pj1._battlePlayer._playOrder == BattlePlayer.PlayOrder.Pause)
		{
			return;
		}
		
		if( Pj1._battlePlayer._isBtManualPossible )
		{
			StringBuilder outPrepareTurnResult = new StringBuilder(1024*1024);
			int turnCount = HtCore.PrepareTurn(_battle.IsManualBattle(), outPrepareTurnResult);
			
			if( turnCount != -1 ) // 전투가 끝나지 않았으면 
			{
				bool needSelection = false;
				
				// Selection is needed only when the prepared XML names an actor whose hero is on
				// the left side; empty output or a right-side actor goes straight to processing.
				if(outPrepareTurnResult.Length > 0)
				{
					XmlDocument preparedTurnDoc = new XmlDocument();
					preparedTurnDoc.LoadXml(outPrepareTurnResult.ToString());
					XmlNode actorNode = preparedTurnDoc.DocumentElement["actor"];
					
					string actorIidStr = actorNode.Attributes["iid"].Value;
					if(Pj1._battlePlayer.GetHero(actorIidStr).GetSide() == BtHero.Side.Left)
					{
						needSelection = true;
					}
				}
				
				if(needSelection)
				{
					// The state stays in Select, where Update does nothing, until ProcessTurn
					// moves it back to Ing.
					_internalState = InternalState.Select;
					Pj1._battlePlayer._btActionSelectPage.Activate(outPrepareTurnResult, this);
				}
				else
				{
					ProcessManualBattleTurn(null);
					Util.Assert( _curTurn != null, string.Empty );
				}
			}
			else
			{
				_internalState = InternalState.End;
				_endTime = Time.time + 1.0f;
			}
		}
		else	// Auto-battle, pvp
		{
			Util.Assert( this._pvpSimTurnListNode != null, string.Empty);
			// The index starts at 0 from Init and is not reset by Activate, so turns are matched
			// by count 0, 1, 2 and onward until one is absent.
			XmlNode turnNode = this._pvpSimTurnListNode.SelectSingleNode( string.Format("./turn[@count='{0}']", this._pvpSimTurnIdx++));
			
			if(turnNode != null)
			{
				ProcessTurn( turnNode );
			}
			else
			{
				_internalState = InternalState.End;
				_endTime = Time.time + 1.0f;
			}
		}
	}
		
		
	public void ProcessManualBattleTurn( StringBuilder userSelectionResult )
	{
		Util.Assert( Pj1._battlePlayer._isBtManualPossible, string.Empty);
		Util.Assert( _internalState == InternalState.Ing || _internalState == InternalState.Select, string.Empty);
		
		if( userSelectionResult != null && userSelectionResult.Length > 0)
		{
			this._userSelResults.Append( userSelectionResult);
		}
		
		StringBuilder outPreparedTurnResult	= new StringBuilder(1024*1024);
		// The returned turn count selects the matching turn element from the processed XML.
		int turnCount	= HtCore.ProcessTurn(userSelectionResult, outPreparedTurnResult);
		
		XmlDocument preparedTurnDoc = new XmlDocument();
		preparedTurnDoc.LoadXml(outPreparedTurnResult.ToString());
		
		XmlNode turnNode = preparedTurnDoc.DocumentElement.SelectSingleNode(string.Format("./turn_list/turn[@count='{0}']", turnCount));
		Util.Assert( turnNode != null , string.Empty);
		ProcessTurn(turnNode);
	}

	public void ProcessTurn(XmlNode turnNode )
	{
		this._curTurn = new Turn(turnNode);
		this._curTurn.Activate();
		
		// Leaving Select here lets Update resume driving the new turn.
		if(_internalState == InternalState.Select)
		{
			_internalState = InternalState.Ing;
		}
	}
	
	public override void Update()
	{
		switch(_internalState)
		{
		case InternalState.Ing:
			if(_curTurn == null || _curTurn.IsEnd() == true)
			{
				this.DoNext();
			}
			else
			{
				_curTurn.Update();
			}
			break;
		case InternalState.Select:
			// wait for action selection
			break;
		case InternalState.End:
			// do nothing
			break;
		default:
			Util.Assert(false, string.Empty);
			break;		
		}
	}	
}
