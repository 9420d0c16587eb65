/*
 * Static helpers for a Unity game client that uses NGUI. They instantiate prefabs and UI pages and
 * wire them into the scene: parent, layer, font, button messages, Spine feedback and popup sounds.
 * They send XML requests as a coroutine whose result lands in GameData static fields, and they
 * turn hero codes, times, numbers and prize XML into sprite names, display strings and user-data
 * updates. Shared state sits in static fields: scene objects found once by path and cached, the
 * grid coordinate table read on the first GetScrPos call, one font chosen on the first SetFont
 * call, and a per-sound cache of voice variant counts. RequestWww must run to completion before
 * GameData._wwwText or _wwwError is read, and any helper that reaches GetDateTimeNow needs
 * GameData._userData to be set.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;


// 이 class 에는 static funtion / value 만을 사용 하자.

// MonoBehaviour 도 들어가면 안됨.( 권고사항 )
// 이 class 가 하는일에 대해서 주석을 명확하게 달아줌으로
// 이 class 가 사용되는 장소와 해당 조건에 대한 명확한 구분을 도와줌으로
// 차후 이 ( 컴포넌트 혹은 스크립트 ) 를 수정해야할시에
// 어떠한 함수 / 변수가 영향을 받는지 혹은 받을수있는지 대한 파악을 용이하게함으로


public class Util 
{
	/// <summary>
	/// GetUiDepth returns this when a transform has no sprite, texture or label, so callers can
	/// tell "no widget" apart from any real depth.
	/// </summary>
	private const int kInvalidUiDepth = int.MinValue;
	/// <summary>
	/// Hierarchy path of the default parent for non-UI objects; CreateGameObject and
	/// SetParentGameObject look up this same path.
	/// </summary>
	public const string kNoneUiObjParentPath = "Root/Main/Objs";
	
	/// <summary>
	/// Cached page container found by GetUIMainBuffer; AddUiPage and AttachUiPage place pages under
	/// it.
	/// </summary>
	public static GameObject 	_uiPageBuffer				=	null;
	/// <summary>
	/// Cached "Root" object from GetRoot, handed to the scroll view processing of new pages.
	/// </summary>
	public static GameObject	_root						=	null;

	public static bool			_exceptionFlag				=	false;
	/// <summary>
	/// Assert report list; Assert never removes the entry at index 0.
	/// </summary>
	public static List<string>	_assertList					=	new List<string>();
	public static List<string>	_stageChangeList			=	new List<string>();
	public static List<string>	_pageChangeList				=	new List<string>();
	/// <summary>
	/// Number of failed asserts so far; its value before the increment becomes the IndexN prefix of
	/// each report.
	/// </summary>
	public static int			_assertCount				=	0;

	private static string		thisPlaySaveFolderName		=	null;

	/// <summary>
	/// When true, RequestWww adds an extra debugger-session field to every request form.
	/// </summary>
	public static bool			_serverDebug				=	false;

	/// <summary>
	/// Name of the last requested server script with ".php" appended, set just before each online
	/// request.
	/// </summary>
	public static string		_lastGameWWWCalledPHP = string.Empty;

	/// <summary>
	/// Grid coordinates per row, index 0 to 2, read from the "coordinate" asset on the first
	/// GetScrPos call; a null _yList is what triggers that load.
	/// </summary>
	private static float[]		_yList						=	null;
	private static float[]		_leftXList					=	null;
	private static float[]		_rightXList					=	null;
	private static float[]		_zList						=	null;

	/// <summary>
	/// Font picked by the first SetFont call that finds one; it is never reloaded, so a later
	/// language change does not swap it.
	/// </summary>
	private static Font			CustomFont					=	null;
	// Legacy
	public 	static GameObject	kParentObject				=	null;

	/// <summary>
	/// Epoch base shared by the Unix-time helpers below.
	/// </summary>
	private static readonly DateTime kUnixTimestampBase		=	new DateTime(1970, 1, 1);

	public static Server		_serverLocale				=	Server.DEV;


	public Util()
	{

	}

	#region Debug & Error

	/// <summary>
	/// Server regions; GetCurrentServer can only return Global, Asia, DEV or QA from this set.
	/// </summary>
	public enum Server
	{	
		Global 	= 1,
		Asia 	= 2,
		China 	= 3,
		Korea 	= 4,
		Japan 	= 5,
		
		DEV 	= 100,
		QA 		= 101,

		REVIEW_IOS		= 200,
		REVIEW_ANDROID	= 201,
	}

	/// <summary>
	/// Reports a failed condition and does nothing when v is true. It builds a caller trail from at
	/// most six stack frames, starting with Assert itself, shows a dev popup on PC or DEV builds,
	/// and records the message in _assertList on every build.
	/// </summary>
	public static void Assert (bool v, string errMsg="")
	{
		if (v == false)
		{	
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
			System.Diagnostics.StackFrame[] frameArr = stackTrace.GetFrames();
			string outStr = string.Empty;
			string outStrNewLine = string.Empty;
			
			int frameNo = 0;
			// The frames are joined with " -> " for the list entry and with newlines for the
			// popup; only the first frame gets the IndexN prefix taken from _assertCount.
			foreach (System.Diagnostics.StackFrame frame in frameArr)
			{
				if (outStr != string.Empty)
				{
					outStr 		= string.Format ("{0} -> {1}:{2}", outStr, frame.GetMethod().ReflectedType.ToString(), frame.GetMethod().Name);
					outStrNewLine 	= string.Format ("{0}\n{1}:{2}", outStrNewLine, frame.GetMethod().ReflectedType.ToString(), frame.GetMethod().Name);
				}
				else
				{
					outStr = string.Format ("Index{0}={1}:{2}", _assertCount, frame.GetMethod().ReflectedType.ToString(), frame.GetMethod().Name);
					outStrNewLine 	= string.Format ("Index{0}\n{1}:{2}", _assertCount, frame.GetMethod().ReflectedType.ToString(), frame.GetMethod().Name);
				}

				frameNo++;
				// Stops after the sixth frame, so deep call stacks do not make the report longer.
				if (frameNo > 5)
					break;
			}

			if (BuildConfig._platform == BuildConfig.Platform.PC || BuildConfig._config == BuildConfig.Config.DEV)
			{
				Debug.LogError("Assertion Failed. " + errMsg);
				CommonUi.SetDevErrorPopup(string.Format("Assertion Failed. {0}\n{1}", errMsg, outStrNewLine));
			}
			//update assertList
			if (_assertList.Count > 1)
			{
				_assertList.RemoveAt(1);	// index 0 = "All Debug Messages are Error Report"
			}
			
			// Index 1 is removed before the add whenever two or more entries exist. [first, old]
			// therefore becomes [first, new], and this method never keeps more than two entries.
			_assertList.Add(string.Format ("{0} : {1}", errMsg, outStr));
			_assertCount++;
		}
	}

	#endregion

	/// <summary>
	/// Quadratic Bezier point (1-rate)^2*P0 + 2*(1-rate)*rate*P1 + rate^2*P2, with vec[0..2] as
	/// start, control and end. rate 0 gives vec[0], rate 1 gives vec[2], and rate 0.5 weights the
	/// three points 0.25, 0.5 and 0.25. vec needs at least three entries.
	/// </summary>
	public static Vector3 Make3PointBezier(Vector3[] vec, float rate)
	{
		float r, m;
		float t = rate*rate;
		
		r = 1.0f - rate;
		m = r * r;
		
		Vector3 ret;
		ret.x = vec[0].x*m + 2.0f*vec[1].x*r*rate + vec[2].x*t;
		ret.y = vec[0].y*m + 2.0f*vec[1].y*r*rate + vec[2].y*t;
		ret.z = vec[0].z*m + 2.0f*vec[1].z*r*rate + vec[2].z*t;
		
		return ret;	
	}

	/// <summary>
	/// Returns the SHA-1 digest of the string's UTF-8 bytes as lowercase hex.
	/// </summary>
	public static string ShaSum(string strToEncrypt)
	{
		System.Text.UTF8Encoding ue 		= new System.Text.UTF8Encoding();
		byte[] btByteArray 					= ue.GetBytes(strToEncrypt);
		System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
		byte[] btByte 						= sha1.ComputeHash(btByteArray);
		string strEncoding					= string.Empty;
		for(int i = 0; i < btByte.Length; i++)
		{
			// Each byte becomes two hex digits. PadLeft turns 0x0a into "0a" rather than "a",
			// which keeps the total at 40 characters.
			strEncoding += Convert.ToString(btByte[i], 16).PadLeft(2, '0');
		}
		Util.Assert (strEncoding.Length == 40, string.Empty); // sha1 has 160bits, which is 40 characters
		return strEncoding;
	}
	
	public static void SaveProtocolForDebug(XmlDocument protocolDoc, string protocolName, bool attachPostTimeStr=true)
	{
	}
	
	/// <summary>
	/// Coroutine that posts the XML protocol as form field "input". It leaves the reply in
	/// GameData._wwwText or the error text in GameData._wwwError, so callers must iterate it to the
	/// end before reading either. Both fields are cleared first, so a stale reply cannot be taken
	/// for this one. The waiting popup is hidden at the end on every path.
	/// </summary>
	public static IEnumerator RequestWww(string phpFilename, XmlDocument inputProtocol, bool showWaitingPopup)
	{
		GameData._wwwError 				= string.Empty;
		GameData._wwwText 				= string.Empty;
		bool isOfflineTest				= false;

		if (isOfflineTest == false)
		{
			WWWForm form 					= new WWWForm();
			form.AddField("input", inputProtocol.OuterXml, System.Text.Encoding.UTF8);
			// Keeps the last sent XML in ErrorReport so a later error report can include it.
			ErrorReport._protocolInput		=	inputProtocol.OuterXml;

			if (_serverDebug)
			{
				form.AddField("XDEBUG_SESSION_START", "historia", System.Text.Encoding.UTF8);
			}

			_lastGameWWWCalledPHP		=	phpFilename + ".php";

			string url 					= string.Empty;

			// Release builds choose between the QA and the live address by BuildConfig._isQA; DEV
			// builds use the server picked on the dev page.
			if (BuildConfig._config != BuildConfig.Config.DEV)
			{
				if (BuildConfig._isQA)
				{
					url				= string.Format ("{0}/{1}.php", ServerIP._qaServerAddress, phpFilename);
				}
				else
				{
					url				= string.Format ("{0}/{1}.php", ServerIP._serverAddress, phpFilename);
				}
			}
			else
			{
				switch (DevPage._server)
				{
					case DevPage.Server.Release:
						url				= string.Format ("{0}/{1}.php", ServerIP._qaServerAddress, phpFilename);
						break;

					case DevPage.Server.Review_iOS:
						url				= string.Format ("{0}/{1}.php", ServerIP._reviewiOSServerAddress, phpFilename);
						break;

					case DevPage.Server.Review_Android:
						url				= string.Format ("{0}/{1}.php", ServerIP._reviewAndroidServerAddress, phpFilename);
						break;

					case DevPage.Server.Test:
						url				= string.Format ("{0}/{1}.php", ServerIP._testServerAddress, phpFilename);
						break;

					case DevPage.Server.Dev:
						url				= string.Format ("{0}/{1}.php", ServerIP._devServerAddress, phpFilename);
						break;

					case DevPage.Server.Fentemex:
						url				= string.Format ("{0}/{1}.php", ServerIP._fentemexServerAddress, phpFilename);
						break;
						
					case DevPage.Server.Velmevex:
						url				= string.Format ("{0}/{1}.php", ServerIP._velmevexServerAddress, phpFilename);
						break;
						
					case DevPage.Server.DevVelmevex:
						url				= string.Format ("{0}/{1}.php", ServerIP._devVelmevexServerAddress, phpFilename);
						break;

					// An unknown dev server leaves url empty after the assert.
					default:
						Util.Assert (false, string.Empty);
						break;
				}
			}

			WWW www 						= new WWW (url, form);
			// Suspends until the request finishes; the checks below run only after that.
			yield return www;
			
			if (null == www.error)
			{
				GameData._wwwText 			= www.text;
				GameData._wwwError 			= string.Empty;

				// After a success the pending request held in Pj1 is cleared; after an error it
				// stays set.
				Pj1._phpName				=	string.Empty;
				Pj1._inputProtocol			=	null;
			}
			else
			{
				GameData._wwwText 			= string.Empty;
				GameData._wwwError 			= www.error;
			}
		}
		else
		{
			//
			// offline data
			//
			
			string xmlFinename = string.Empty;
			// Maps each known script name to a bundled sample reply under "Test/"; an unknown name
			// asserts and loads "Test/" with an empty file name.
			switch (phpFilename)
			{
				case "member_signup":
					xmlFinename = "member_signup_output";
					break;
				case "member_login":
					xmlFinename = "member_login_output";
					break;
				case "username_register":
					xmlFinename = "username_register_output";
					break;
				case "symbol_select":
					xmlFinename = "symbol_select_output";
					break;
				case "camp_initialize":
					xmlFinename = "camp_initialize_output";
					break;
				case "quest_list":
					xmlFinename = "quest_list_output";
					break;
				case "chapter_list":
					xmlFinename = "chapter_list_output";
					break;
				case "map_initialize":
					xmlFinename = "map_initialize_output";
					break;
				case "node_battle":
					xmlFinename = "node_battle_output";
					break;
				case "node_item":
					xmlFinename = "node_item_output";
					break;
				case "node_card":
					xmlFinename = "node_card_output";
					break;
				case "hero_equip":
					xmlFinename = "hero_equip_output";
					break;
				case "hero_list":
					xmlFinename = "hero_list_output";
					break;
				case "hero_update":
					xmlFinename = "hero_update_output";
					break;
				case "item_list":
					xmlFinename = "item_list_output";
					break;

				default:
					Util.Assert (false, string.Empty);
					break;
			}

			TextAsset xmlText 		= ResourcesBundle.Load ("Test/" + xmlFinename, typeof(TextAsset)) as TextAsset;
			GameData._wwwText 		= xmlText.text;
			GameData._wwwError 		= string.Empty;
		}

		// Runs after both branches, so the popup is hidden whether the request succeeded or
		// failed.
		if (CommonUi._waitingPopup != null)
		{
			CommonUi._waitingPopup.SetActive(false);
		}
	}
	
	/// <summary>
	/// Overload that takes the grid cell from a BtPos.
	/// </summary>
	public static Vector3 GetScrPos (BtPos pos, float xyScale=1.0f)
	{
		return GetScrPos (pos._x, pos._y, xyScale);
	}
	
	/// <summary>
	/// Converts a battle grid cell to a world position, with posX from -1 to 7 and posY from -1 to
	/// 2. Rows 0 to 2 come from the coordinate table, and posY -1 is an extra row in front of row
	/// 0. x and y are multiplied by xyScale and then by GameData._xScale and _yScale; z is not
	/// scaled.
	/// </summary>
	public static Vector3 GetScrPos (int posX, int posY, float xyScale=1.0f)
	{
		// The table is parsed once and the four arrays are filled together, so checking _yList
		// alone is enough.
		if (_yList == null)
		{
			TextAsset xmlAsset 			= ResourcesBundle.Load ("coordinate", typeof(TextAsset)) as TextAsset;

			XmlDocument xmlDocumentLoad = new XmlDocument();
			xmlDocumentLoad.LoadXml(xmlAsset.text);
			
			XmlNode xmlNodeRoot 		= xmlDocumentLoad.DocumentElement;
			XmlNode xmlNodeDungeon 		= xmlNodeRoot["dungeon"];
			XmlNode xmlNodeBattle 		= xmlNodeDungeon["battle"];
			XmlNode xmlNodeGrid			= xmlNodeBattle["grid"];
			XmlNode xmlNodeRow0 		= xmlNodeGrid["row_0"];
			XmlNode xmlNodeRow1 		= xmlNodeGrid["row_1"];
			XmlNode xmlNodeRow2 		= xmlNodeGrid["row_2"];
			// Each row node needs y, x_left, x_right and z attributes. They are parsed with the
			// invariant culture, so a locale with a comma decimal separator does not change the
			// numbers.
			_yList 						= new float[]{Convert.ToSingle(xmlNodeRow0.Attributes["y"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow1.Attributes["y"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow2.Attributes["y"].Value, CultureInfo.InvariantCulture)
			};
			_leftXList 					= new float[]{Convert.ToSingle(xmlNodeRow0.Attributes["x_left"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow1.Attributes["x_left"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow2.Attributes["x_left"].Value, CultureInfo.InvariantCulture)
			};
			_rightXList					= new float[]{Convert.ToSingle(xmlNodeRow0.Attributes["x_right"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow1.Attributes["x_right"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow2.Attributes["x_right"].Value, CultureInfo.InvariantCulture)
			};
			_zList						= new float[]{Convert.ToSingle(xmlNodeRow0.Attributes["z"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow1.Attributes["z"].Value, CultureInfo.InvariantCulture),
				Convert.ToSingle(xmlNodeRow2.Attributes["z"].Value, CultureInfo.InvariantCulture)
			};
		}

		Vector3 scrPos 					= new Vector3();
		
		Util.Assert (-1 <= posX && posX < 8, string.Empty);
		Util.Assert (-1 <= posY && posY < 3, string.Empty);
		if (posY == -1)
		{
			// Row -1 uses row 0's x span, a fixed y of 0.25, and a z pushed one row step past row
			// 0: with z0 = 5 and z1 = 7 the result is 5 + (5 - 7) = 3.
			float gapx 					= (_rightXList[0] - _leftXList[0]) / 6.0f;
			scrPos.x 					= _leftXList[0] + gapx*posX;
			scrPos.y 					= 0.25f;
			scrPos.z 					= _zList[0];
			scrPos.z 					+= _zList[0] - _zList[1];
		}
		else
		{
			// The row's span is split into six steps, so posX 0 lands on x_left and 6 on x_right,
			// while -1 and 7 fall one step outside. With x_left 0 and x_right 6, posX 3 gives x =
			// 3.
			float gapx 					= (_rightXList[posY] - _leftXList[posY]) / 6.0f;
			scrPos.x 					= _leftXList[posY] + gapx*posX;
			scrPos.y 					= _yList[posY];
			scrPos.z 					= _zList[posY];
		}

		scrPos.x 						*= xyScale;
		scrPos.y 						*= xyScale;

		scrPos.x						*= GameData._xScale;
		scrPos.y						*= GameData._yScale;

		return scrPos;
	}


	#region Debug

	public static void Print(object info)
	{
	}

	#endregion

	/// <summary>
	/// Sets world x and y and keeps the current world z.
	/// </summary>
	public static void SetPos(GameObject gobj, float x, float y)
	{
		Vector3 newPos 			= new Vector3(x, y, gobj.GetComponent<Transform>().position.z);
		SetPos(gobj, newPos);
	}
	
	public static void SetPos(GameObject gobj, float x, float y, float z)
	{
		Vector3 newPos 			= new Vector3(x, y, z);
		SetPos(gobj, newPos);
	}
	
	public static void SetPos(GameObject gobj, Vector3 newPos)
	{
		gobj.GetComponent<Transform>().position = newPos;
	}

	#region UIEvent Message

	/// <summary>
	/// Points one UIButtonMessage at the game manager's OnClick handler.
	/// </summary>
	public static void Register_GameMgr_OnClick(UIButtonMessage uiBtnMsg)
	{
		uiBtnMsg.target					= Pj1._gameMgr.gameObject;
		uiBtnMsg.functionName			= "OnClick";
	}

	/// <summary>
	/// Recursively points every button message in uiObj's subtree at the game manager's OnClick. An
	/// object with UIButton or UIImageButton but no UIButtonMessage gets one added. While
	/// Pj1._gameMgr is null it returns at once and touches nothing, children included.
	/// </summary>
	public static void RegisterUIButtonMessage(GameObject uiObj)
	{
		if (Pj1._gameMgr == null)
			return;

		if (uiObj.GetComponent<UIButton>() != null || uiObj.GetComponent<UIImageButton>() != null || uiObj.GetComponent<UIButtonMessage>() != null)
		{
			// UIButtonMessage 스크립트는 하나의 GameObject 에 여러개가 붙을수 있다꼬 한다.
			// 그래서 GetComponents 로 getter 한다.
			UIButtonMessage[] uiBtnMsgArr 		= uiObj.GetComponents<UIButtonMessage>();
			if (uiBtnMsgArr.Length == 0)
			{
				uiObj.AddComponent<UIButtonMessage>();
				uiBtnMsgArr						= uiObj.GetComponents<UIButtonMessage>();
			}
			
			// Every trigger ends up calling OnClick, and triggers other than OnClick, OnPress and
			// OnRelease are also reset to OnClick.
			for (int i = 0; i < uiBtnMsgArr.Length; i++)
			{
				uiBtnMsgArr[i].target						= Pj1._gameMgr.gameObject;
				
				switch(uiBtnMsgArr[i].trigger )
				{
					case UIButtonMessage.Trigger.OnClick:
						uiBtnMsgArr[i].functionName			= "OnClick";
						break;// Normal Button Click  Event
					case UIButtonMessage.Trigger.OnPress:
						uiBtnMsgArr[i].functionName			= "OnClick";
						break;// ToggleButton Click  Event
					case UIButtonMessage.Trigger.OnRelease:
						uiBtnMsgArr[i].functionName			= "OnClick";
						break;// Do
					default:
						uiBtnMsgArr[i].functionName			= "OnClick";
						uiBtnMsgArr[i].trigger = UIButtonMessage.Trigger.OnClick;

						break;// hook Button trigger
				}
			}
		}
		
		Transform			parTr		= uiObj.GetComponent<Transform>();
		// Children are visited whether or not the parent had button components.
		for (int i = 0; i < parTr.childCount; i++)
		{
			RegisterUIButtonMessage(parTr.GetChild(i).gameObject);
		}
	}
	#endregion

	/// <summary>
	/// Finds a camera object by fixed name: -1 is the main camera, -2 the UI background, 10 the
	/// popup camera and 0 to 9 the numbered layer cameras; other values assert. GameObject.Find
	/// runs on each call, so only active objects are found and the result is null when none
	/// matches.
	/// </summary>
	public static GameObject GetLayerCamGo(int layerIdx)
	{
		string findName				= string.Empty;
		switch (layerIdx)
		{
			case -1:
				findName			= "Main Camera";
				break;
			
			case -2:
				findName			= "Camera_UI_Bg";
				break;
			case 10:
				findName			= "Camera_Popup";
				break;
				
			case 0:
				findName			= "Camera_0";
				break;
			case 1:
				findName			= "Camera_1";
				break;
			case 2:
				findName			= "Camera_2";
				break;
			case 3:
				findName			= "Camera_3";
				break;
			case 4:
				findName			= "Camera_4";
				break;
			case 5:
				findName			= "Camera_5";
				break;
			case 6:
				findName			= "Camera_6";
				break;
			case 7:
				findName			= "Camera_7";
				break;
			case 8:
				findName			= "Camera_8";
				break;
			case 9:
				findName			= "Camera_9";
				break;

			default:
				Util.Assert (false, string.Empty);
				break;
		}

		GameObject camGo 			= GameObject.Find (findName);
		return camGo;
	}
	
	/// <summary>
	/// Instantiates prefab without the default parent, then puts it under parent with zero local
	/// position, identity rotation and unit scale, and wires its buttons. When resetLayerAsParent
	/// is true, parent must be non-null because its layer is read.
	/// </summary>
	public static GameObject AddChildInButton (GameObject parent, GameObject prefab, bool resetLayerAsParent)
	{
		GameObject go 				= CreateGameObject (prefab, null, true);
		
		if (go != null && parent != null)
		{
			Transform goTr 			= go.transform;
			goTr.parent 			= parent.transform;
			goTr.localPosition 		= Vector3.zero;
			goTr.localRotation 		= Quaternion.identity;
			goTr.localScale 		= Vector3.one;
		}

		// 자식 오브젝트로 넣을때는, 자동으로 이벤트 매핑을함.
		RegisterUIButtonMessage(go);

		if (resetLayerAsParent)
		{
			Util.SetLayer (go.transform, parent.layer);
		}
		return go;
	}

	/// <summary>
	/// Places the new object the same way as AddChildInButton, but applies the custom font and
	/// Spine feedback instead of wiring buttons. parent must be non-null when resetLayerAsParent is
	/// true, which is the default.
	/// </summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab, bool resetLayerAsParent = true)
	{
		GameObject go 					= CreateGameObject (prefab, null, true);
		
		if (go != null && parent != null)
		{
			Transform goTr 				= go.transform;
			goTr.parent 				= parent.transform;
			goTr.localPosition 			= Vector3.zero;
			goTr.localRotation 			= Quaternion.identity;
			goTr.localScale 			= Vector3.one;
		}

		// The font is set on the new instance's transform.
		SetFont(go.transform);

		if (resetLayerAsParent)
		{
			Util.SetLayer (go.transform, parent.layer);
		}

		SpineFeedBack.SetSpineFeedBack (go);

		return go;
	}

	/// <summary>
	/// Adds a page and then sets its UI layer, treating resetLayerIdx 0 as 9. The inner call always
	/// gets true for scroll view, Spine and popup-sound processing, whatever is passed to this
	/// overload.
	/// </summary>
	public static GameObject AddUiPage (int resetLayerIdx, string pagePath, bool resetUiMsgHandler=true, 
	                                    bool scrollViewSearch=true, bool spineSearch=true, bool popupSoundSearch=true)
	{
		GameObject uiPageGo 						= AddUiPage (pagePath, resetUiMsgHandler, true, true, true);

		if (resetLayerIdx == 0)
		{
			UiUtil.SetUiLayer (uiPageGo.transform, 9);
		}
		else
		{
			UiUtil.SetUiLayer (uiPageGo.transform, resetLayerIdx);
		}

		return uiPageGo;
	}

	/// <summary>
	/// Loads a page prefab, instantiates it under the page buffer and returns it inactive, so the
	/// caller decides when to show it. Each flag turns on one pass over the new page, and the
	/// passes run in the order buttons, font, scroll views, Spine, popup sound.
	/// </summary>
	public static GameObject AddUiPage (string pagePath, bool resetUiMsgHandler=true, 
	                                    bool scrollViewSearch=true, bool spineSearch=true, bool popupSoundSearch=true)
	{
		HtLog.Log (string.Format("Util.AddUiPage {0}", pagePath));
	
		GameObject page 						= (ResourcesBundle.Load(pagePath) as GameObject);	
		Util.Assert (page != null, string.Empty);

		// Layer reset is off here; the int overload applies its own layer afterwards.
		GameObject uiPageGo						= AddChild(Util.GetUIMainBuffer(), page, false);
		Util.Assert (uiPageGo != null, string.Empty);

		// Deactivated right after creation, so the page stays hidden while the passes below
		// prepare it.
		uiPageGo.SetActive(false);

		if (resetUiMsgHandler)
		{
			HtLog.Log (string.Format("    Util.RegisterUIButtonMessage"));
			Util.RegisterUIButtonMessage (uiPageGo);
		}
		
		if (null != uiPageGo.transform)
		{
			HtLog.Log (string.Format("    SetFont"));
			Util.SetFont(uiPageGo.transform);
		}

		if (scrollViewSearch && null != uiPageGo.transform)
		{
			HtLog.Log (string.Format("    UiUtil.ProcessScrollViewComponent"));
			UiUtil.ProcessScrollViewComponent (uiPageGo.transform, Util.GetRoot());
		}
		
		if (spineSearch)
		{
			HtLog.Log (string.Format("    SpineFeedBack.SetSpineFeedBack"));
			SpineFeedBack.SetSpineFeedBack (uiPageGo);
		}
		
		if (popupSoundSearch)
		{
			HtLog.Log (string.Format("    SetPopupSound"));
			SetPopupSound( uiPageGo.transform );
		}

		HtLog.Log (string.Format("    DONE"));
		return uiPageGo;
	}

	/// <summary>
	/// Chooses the custom font from Pj1._languageCode and applies it to tr and its whole subtree,
	/// inactive children included. Language codes at index 0 and 3 use the Lobby font; every other
	/// code tries SourceHanSans first and falls back to the Lobby font. The font is only loaded
	/// while CustomFont is null, so the first call that finds one fixes it for the session.
	/// </summary>
	public static void SetFont( Transform tr )
	{
		if (Pj1._languageCode == OptionConfig.kLanguageTextCodeString[0] || Pj1._languageCode == OptionConfig.kLanguageTextCodeString[3])
		{
			if (CustomFont == null)
				CustomFont = (ResourcesBundle.Load ("Lobby/sapphireIIM", typeof(Font)) as Font);
		}
		else if (Pj1._languageCode == OptionConfig.kLanguageTextCodeString[4])
		{
			if (CustomFont == null)
			{
				CustomFont = (ResourcesBundle.Load ("CustomFont/SourceHanSans-Bold_All", typeof(Font)) as Font);
				if (CustomFont == null)
					CustomFont = (ResourcesBundle.Load ("Lobby/sapphireIIM", typeof(Font)) as Font);
			}
		}
		else
		{
			if (CustomFont == null)
			{
				CustomFont = (ResourcesBundle.Load ("CustomFont/SourceHanSans-Bold_All", typeof(Font)) as Font);
				if (CustomFont == null)
					CustomFont = (ResourcesBundle.Load ("Lobby/sapphireIIM", typeof(Font)) as Font);
			}
		}
		
		if( CustomFont != null )
		{
			
			UILabel goLabel = tr.GetComponent<UILabel>();
			
			if (goLabel != null) 
			{
		       	// A label with no font gets the custom font, a label with a TrueType font has it
		       	// replaced, and a label with a bitmap font is left as it is.
		       	if (goLabel.bitmapFont == null && goLabel.trueTypeFont == null)
	       		{
						goLabel.trueTypeFont = CustomFont;
				}

				if (goLabel.trueTypeFont != null)
					goLabel.trueTypeFont = CustomFont;
			}
			
			// GetComponentsInChildren also returns tr's own label, so that label is handled again
			// here with the same result.
			UILabel[] goArrLabel = tr.GetComponentsInChildren<UILabel>(true);
			int goCountLabel = goArrLabel.Length;
			
		    for (int j = 0; j < goCountLabel; j++)
		    {
				if (goArrLabel[j].bitmapFont == null && goArrLabel[j].trueTypeFont == null)
				{
						goArrLabel[j].trueTypeFont = CustomFont;
				}
			
				if (goArrLabel[j].trueTypeFont != null)
					goArrLabel[j].trueTypeFont = CustomFont;
		    }
			
		}                   
	}
	
	/// <summary>
	/// For every sprite under tr named box_tooltip or frame_com_pattern that is wider and taller
	/// than 400, an HtPopupSound is added. The component goes on tr itself, not on the sprite's
	/// object, and one is added for each matching sprite.
	/// </summary>
	public static void SetPopupSound( Transform tr )
	{
		UISprite[] spriteArr 			= tr.GetComponentsInChildren<UISprite>(true);

		if (spriteArr == null)
			return;
		
		List<Transform> addTrList 			= new List<Transform>();
		foreach ( UISprite sprite in spriteArr ) 
		{
			switch( sprite.spriteName )
			{
			case "box_tooltip":
			case "frame_com_pattern":
				{
					if( sprite.width > 400 && sprite.height > 400 )
					{
						tr.gameObject.AddComponent<HtPopupSound>();
						addTrList.Add( tr );
					}
				}
				break;
			}
		}
		
		
		// If any ancestor of tr already has an HtPopupSound, tr's first one is disabled, so a
		// popup nested inside another does not play the sound a second time.
		foreach( Transform addTr in addTrList )
		{
			for( Transform parTr = addTr.parent ; parTr != null; parTr = parTr.parent)
			{
				if( parTr.GetComponent<HtPopupSound>() != null )
				{
					addTr.GetComponent<HtPopupSound>().enabled = false;
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns the cached page container, finding it by absolute path while the cache is null.
	/// Unity's null check also treats a destroyed object as null, so the container is looked up
	/// again once the old one is gone.
	/// </summary>
	public static GameObject GetUIMainBuffer()
	{
		if (_uiPageBuffer == null)
		{
			_uiPageBuffer 				= GameObject.Find("/Root/UI Root (2D)/Pages");
		}
		return _uiPageBuffer;
	}
	
	/// <summary>
	/// Caches the "Root" object lazily, the same way GetUIMainBuffer caches the page container.
	/// </summary>
	public static GameObject GetRoot()
	{
		if (_root == null)
		{
			_root 						= GameObject.Find("Root");
		}
		return _root;
	}
	
	/// <summary>
	/// Moves an existing page under the page buffer and runs the button, font, scroll view and
	/// Spine passes. Unlike AddUiPage it neither deactivates the page nor adds popup sounds, and
	/// setting transform.parent keeps the page's world position.
	/// </summary>
	public static void AttachUiPage (GameObject page, bool resetUiMsgHandler=true)
	{
		// UI page prefab 으로 Highlight 되어있는 Page 는 상위 Tr 이 ObjHighlight 이기 때문에 강제로 Hierarchy 를 설정한다.
		page.transform.parent			= GetUIMainBuffer().transform;

		if (resetUiMsgHandler)
		{
			RegisterUIButtonMessage (page);
		}
		
		SetFont( page.transform );
		UiUtil.ProcessScrollViewComponent (page.transform, GetRoot());
		SpineFeedBack.SetSpineFeedBack (page);
	}

	#region GameObject Hierarchy, Layer
	
	/// <summary>
	/// Alias of AddChild, with the same default of taking the parent's layer.
	/// </summary>
	public static GameObject AddUiObj (GameObject parent, GameObject prefab, bool resetLayerAsParent=true)
	{
		return AddChild (parent, prefab, resetLayerAsParent);
	}
	
	/// <summary>
	/// Adds baseDepth to the depth of every sprite, texture and label in the subtree. The change is
	/// relative: a sprite at depth 3 with baseDepth 10 ends at 13, and a second call raises it to
	/// 23.
	/// </summary>
	public static void SetUiObjDepth (Transform tr, int baseDepth)
	{
		UISprite sprite 				= tr.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.depth 				+= baseDepth;
		}

		UITexture uiTexture 			= tr.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			uiTexture.depth 			+= baseDepth;
		}
		
		UILabel label 					= tr.GetComponent<UILabel>();
		if (label != null)
		{
			label.depth 				+= baseDepth;
		}
		
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform childTr 			= tr.GetChild(i);
			
			SetUiObjDepth (childTr, baseDepth);
		}
	}
	
	/// <summary>
	/// Returns the depth of tr's own widget, checking sprite, then texture, then label, without
	/// searching children. Returns kInvalidUiDepth when none is present.
	/// </summary>
	public static int GetUiDepth (Transform tr)
	{
		UISprite sprite 				= tr.GetComponent<UISprite>();
		if (sprite != null)
		{
			return sprite.depth;
		}
		
		UITexture uiTexture 			= tr.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			return uiTexture.depth;
		}
		
		UILabel label 					= tr.GetComponent<UILabel>();
		if (label != null)
		{
			return label.depth;
		}

		return kInvalidUiDepth;
	}
	
	/// <summary>
	/// Maps the game's layer index to a Unity layer number through Pj1's dictionary; an index
	/// missing from it throws KeyNotFoundException.
	/// </summary>
	public static void SetLayerAsLayerIdx (Transform tr, int layerIdx)
	{
		SetLayer (tr, Pj1._layerIdxToUnityLayerNoDict[layerIdx]);
	}
	
	/// <summary>
	/// Sets the Unity layer on tr and on every descendant, active or not.
	/// </summary>
	public static void SetLayer (Transform tr, int unityLayerNo)
	{
		tr.gameObject.layer 				= unityLayerNo;

		for (int i = 0; i < tr.childCount; i++)
		{
			Transform childTr 				= tr.GetChild(i);
			
			SetLayer (childTr, unityLayerNo);
		}
  	}

	/// <summary>
	/// Adds raiseAmount to each object's current layer in the subtree, so objects on different
	/// layers keep their spacing; every result must stay inside Unity's 0 to 31 layer range.
	/// </summary>
	public static void RaiseLayer (Transform tr, int raiseAmount)
	{
		tr.gameObject.layer 				+= raiseAmount;
		
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform childTr 				= tr.GetChild(i);
			
			RaiseLayer (childTr, raiseAmount);
		}
  	}


	#endregion

	/// <summary>
	/// Parses noStr as an int, so it must hold a whole number, then pads it as the int overload
	/// does.
	/// </summary>
	public static string GetTwoFiguresNoStr (string noStr)
	{
		return GetTwoFiguresNoStr (Convert.ToInt32(noStr));
	}

	/// <summary>
	/// Pads one-digit numbers with a leading zero: 5 gives "05", 12 gives "12" and 123 stays "123".
	/// Negative numbers trip the assert.
	/// </summary>
	public static string GetTwoFiguresNoStr (int no)
	{
		if (no < 10)
		{
			Assert (no >= 0, string.Empty);
			return "0" + no;
		}
		else
		{
			return no.ToString();
		}
	}
	
	/// <summary>
	/// Parses the text as uint before padding, so it must be a non-negative whole number.
	/// </summary>
	public static string GetThreeFiguresNoStr (string noStr)
	{
		return GetThreeFiguresNoStr (Convert.ToUInt32(noStr));
	}

	/// <summary>
	/// Turns a full hero code into its three-digit person code string: 12307 gives "123".
	/// </summary>
	public static string GetThreeFiguresHeroPersonCodeStr (uint heroCode)
	{
		return GetThreeFiguresHeroPersonCodeStr(heroCode.ToString());
	}

	/// <summary>
	/// Unless isPersonCode is true, heroCode is a full code and its last two digits are dropped
	/// first: "507" becomes person code 5 and then "005". The text is parsed as uint up front
	/// either way, so it must be numeric.
	/// </summary>
	public static string GetThreeFiguresHeroPersonCodeStr (string heroCode, bool isPersonCode=false)
	{
		uint heroPersonCode				= Convert.ToUInt32(heroCode);
		if (isPersonCode == false)
		{
			heroPersonCode				= GetHeroPersonCode(heroCode);
		}

		return GetThreeFiguresNoStr (heroPersonCode.ToString());
	}

	/// <summary>
	/// Builds a full hero code from a person code with the suffix 07: 123 gives 12307, whose last
	/// digit, the grade read by GetHeroGrade, is 7.
	/// </summary>
	public static int ConvertPersonCodeToCode (int personCode)
	{
		return personCode * 100 + 7;
	}

	/// <summary>
	/// Pads to three digits: 7 gives "007" and 42 gives "042". Values of 1000 and above assert but
	/// still return all their digits.
	/// </summary>
	public static string GetThreeFiguresNoStr (uint no)
	{
		if (no < 10)
		{
			Assert (no >= 0, string.Empty);

			return "00" + no;
		}
		else if (no < 100)
		{
			return "0" + no;
		}
		else
		{
			Assert (no < 1000, string.Empty);
			
			return no.ToString();
		}
	}

	// This function do not search grand child
	public static Transform FindChild (Transform tr, string childPath)
	{
		// Walks childPath one name at a time. The part before the first '/' is matched against
		// direct children by exact name, and the rest is searched under that child, so "A/B" means
		// child A, then A's child B. At each level only the first child with a matching name is
		// tried; if the rest of the path is not under it, null comes back even when a later
		// sibling of the same name has it.
		string childName, nextPath;
		childName					= childPath;
		nextPath					= null;
		int slashIdx 				= childPath.IndexOf("/");
		if (slashIdx != -1)
		{
			// A leading '/' gives an empty first name, which this assert rejects.
			Util.Assert (slashIdx > 0, string.Empty);

			childName				= childPath.Substring(0, slashIdx);
			nextPath				= childPath.Substring(slashIdx + 1);
		}

		for (int i = 0; i < tr.childCount; i++)
		{
			Transform childTr		= tr.GetChild(i);
			if (childTr.gameObject.name == childName)
			{
				if (nextPath != null)
				{
					// A trailing '/' leaves an empty rest of path and trips this assert.
					Util.Assert (nextPath.Length > 0, string.Empty);

					return FindChild (childTr, nextPath);
				}
				
				return childTr;
			}
		}
		
		return null;
	}

	#region
	
	/// <summary>
	/// Instantiates original, rebuilds its shaders and sets world position and rotation, with no
	/// parent. original must be a GameObject, because the result is cast with as and used at once.
	/// </summary>
	public static GameObject CreateGameObject(UnityEngine.Object original, Vector3 pos, Quaternion rot)
	{
		GameObject go 				= GameObject.Instantiate(original) as GameObject;
		ResourcesBundle.RebuildShader (go);
		
		go.transform.position 		= pos;
		go.transform.rotation 		= rot;
		
		return go;
	}

	/// <summary>
	/// Instantiates original and rebuilds its shaders. With direct true it returns at once,
	/// unparented and without Spine feedback. Otherwise the object goes under parentObject, or
	/// under the cached "Root/Main/Objs" object when parentObject is null, and then gets Spine
	/// feedback.
	/// </summary>
	public static GameObject CreateGameObject(UnityEngine.Object original, GameObject parentObject=null, bool direct=false)
	{
		GameObject go 				= GameObject.Instantiate(original) as GameObject;
		ResourcesBundle.RebuildShader (go);

		if (direct)
		{
			return go;
		}

		if (parentObject == null)
		{
			// Setting parent keeps world values, so the prefab's local position, rotation and
			// scale are saved here and restored after the move, keeping the layout the prefab had
			// relative to its parent.
			Transform goTr 			= go.transform;
			Vector3 localPos		= goTr.localPosition;
			Quaternion localRot		= goTr.localRotation;
			Vector3 localScale		= goTr.localScale;

			if (kParentObject == null)
			{
				kParentObject 		= GameObject.Find("Root/Main/Objs"); //Objs
			}
			var parentObj 			= kParentObject;
			// If the default parent is not in the scene, the object stays at the scene root.
			if (parentObj != null)
			{
				goTr.parent 		= parentObj.transform;
				goTr.localPosition 	= localPos;
				goTr.localRotation 	= localRot;
				goTr.localScale 	= localScale;
			}
		}
		else
		{
			Transform goTr 			= go.transform;
			// An explicit parent keeps the object's world pose rather than its local one.
			goTr.parent 			= parentObject.transform;
		}

		SpineFeedBack.SetSpineFeedBack (go);

		return go;
	}
	
	/// <summary>
	/// Reparents child and resets local position, rotation and scale to zero, identity and one
	/// unless the matching keep flag is set. It then gives the whole subtree the parent's layer and
	/// returns child.
	/// </summary>
	public static GameObject SetParent (GameObject parent, GameObject child, bool keepLocalPos=false, bool keepLocalRot=false, bool keepLocalScale=false)
	{
		Transform childTr 				= child.transform;
		Vector3 localPos				= childTr.localPosition;
		Quaternion localRot				= childTr.localRotation;
		Vector3 localScale				= childTr.localScale;
		
		childTr.parent 					= parent.transform;
		childTr.localPosition 			= keepLocalPos ? localPos : Vector3.zero;
		childTr.localRotation 			= keepLocalRot ? localRot : Quaternion.identity;
		childTr.localScale	 			= keepLocalScale ? localScale : Vector3.one;

		Util.SetLayer (childTr, parent.layer);

		return child;
	}
	
	/// <summary>
	/// Reparents under "Root/Main/Objs" and keeps the local pose; the parent is found again on
	/// every call instead of through the kParentObject cache.
	/// </summary>
	public static void SetParentGameObject (GameObject child)
	{
		Transform childTr 				= child.transform;
		Vector3 localPos				= childTr.localPosition;
		Quaternion localRot				= childTr.localRotation;
		Vector3 localScale				= childTr.localScale;
		
		var parentObj 					= GameObject.Find("Root/Main/Objs"); //Objs
		childTr.parent 					= parentObj.transform;
		childTr.localPosition 			= localPos;
		childTr.localRotation 			= localRot;
		childTr.localScale 				= localScale;
	}
	
	#endregion
	
	/// <summary>
	/// Formats seconds as minutes and two-digit seconds: 125 gives "2:05" and 3600 gives "60:00".
	/// Minutes are not capped.
	/// </summary>
	public static string GetMinSecStr (int totalSec)
	{
		int min 										= totalSec / 60;
		int sec 										= totalSec % 60;
		string timeStr 									= string.Format ("{0}:{1}", min, GetTwoFiguresNoStr(sec));
		
		return timeStr;
	}
	
	/// <summary>
	/// Formats minutes: 135 gives "2h 15m" and 45 gives "45m"; minutes are not padded.
	/// </summary>
	public static string GetHourMinStr (int totalMin)
	{
		int hour 										= totalMin / 60;
		int min 										= totalMin % 60;
		string timeStr;
		
		if (hour > 0)
		{
			timeStr 									= string.Format ("{0}h {1}m", hour, min);
		}
		else
		{
			timeStr 									= string.Format ("{0}m", min);
		}
		
		return timeStr;
	}
	
	/// <summary>
	/// Up to and including one hour the result shows minutes and seconds; beyond that seconds are
	/// dropped and hours and minutes are shown. 3600 gives "60:00" and 3661 gives "1h 1m".
	/// </summary>
	public static string GetSuitableTimeStr (int totalSec)
	{
		if (totalSec <= 3600)
		{
			return GetMinSecStr (totalSec);
		}
		else
		{
			int min										= totalSec / 60;
			return GetHourMinStr(min);
		}
	}
	
	/// <summary>
	/// Splits seconds into hours, minutes and seconds and pads each to two digits: 3725 gives
	/// "01:02:05". Hours have no limit, so 360000 gives "100:00:00".
	/// </summary>
	public static string GetHourMinSecStr (int totalSec)
	{
		int restSec 									= totalSec;
		int hour 										= restSec / 3600;
		restSec 										-= hour * 3600;
		
		int min 										= restSec / 60;
		restSec 										-= min * 60;
		
		Assert (min < 60, string.Empty);
		int sec 										= restSec;
		Assert (sec < 60, string.Empty);
		
		string timeStr 									= string.Format ("{0}:{1}:{2}", GetTwoFiguresNoStr(hour), GetTwoFiguresNoStr(min), GetTwoFiguresNoStr(sec));
		
		return timeStr;
	}
	
	/// <summary>
	/// Parses an int. An empty string shows a dev popup and returns 0. Text with a '.' keeps only
	/// what comes before it, so "12.7" gives 12 and "-3.9" gives -3.
	/// </summary>
	public static int ToInt32 (string intStr)
	{
		if (intStr.Length == 0)
		{
			CommonUi.SetDevErrorPopup ("intStr.Length == 0");
			return 0;
		}
		if (intStr.Contains("."))
		{
			Debug.LogError (string.Format("intStr.Contains(\".\") == true. {0}", intStr));
			return Convert.ToInt32 (intStr.Substring (0, intStr.IndexOf(".")));
		}

		return Convert.ToInt32 (intStr);
	}

	/// <summary>
	/// Builds the thumbnail name from the person code: hero 12307 gives "thumb123".
	/// </summary>
	public static string GetHeroThumbSpriteName (uint heroCode, bool isPersonCode=false)
	{
		return string.Format ("thumb{0}", GetThreeFiguresHeroPersonCodeStr(heroCode.ToString(), isPersonCode));
	}

	/// <summary>
	/// Maps a class digit or a Korean class name to its icon. Both Korean names in the first group
	/// give the same icon, and anything else asserts and returns an empty string.
	/// </summary>
	public static string GetHeroClassSpriteName(string classStrKr)
	{
		switch (classStrKr)
		{
			case "1":
			case "기사":
			case "전사":
				return "icon_knite";				
			case "2":
			case "궁수":
				return "icon_archer";
			case "3":
			case "법사":
				return "icon_magic";
			case "4":
			case "보조":
				return "icon_support";
			default:
				Util.Assert (false, string.Empty);
				return string.Empty;
		}
	}

	/// <summary>
	/// Maps class codes 1 to 4 through the Korean names, giving the same icons as the string
	/// overload; other codes assert and return an empty string.
	/// </summary>
	public static string GetHeroClassSpriteName(int code)
	{
		string spriteName				= string.Empty;
		switch (code)
		{
			case 1:
				spriteName = GetHeroClassSpriteName("기사");
				break;
			case 2:
				spriteName = GetHeroClassSpriteName("궁수");
				break;
			case 3:
				spriteName = GetHeroClassSpriteName("법사");
				break;
			case 4:
				spriteName = GetHeroClassSpriteName("보조");
				break;
			default:
				Util.Assert (false, string.Empty);
				break;
		}
		
		return spriteName;
	}

	/// <summary>
	/// Returns the localized class name for codes 1 to 4; other codes assert and return an empty
	/// string.
	/// </summary>
	public static string GetHeroClassName(int code)
	{
		string className			= string.Empty;
		switch (code)
		{
			case 1:
				className = TextMacro.TextUI.Text_기사;
				break;
			case 2:
				className = TextMacro.TextUI.Text_궁수;
				break;
			case 3:
				className = TextMacro.TextUI.Text_법사;
				break;
			case 4:
				className = TextMacro.TextUI.Text_보조;
				break;
			default:
				Util.Assert (false, string.Empty);
				break;
		}
		
		return className;
	}
	
	/// <summary>
	/// Reads the grade from the last character of the hero code: "12307" ends in 7 and gives
	/// "book_g_ss". Unknown grades assert and return "1".
	/// </summary>
	public static string GetHeroGradeSpriteName (string heroCode)
	{
		string gradeStr					= heroCode.Substring(heroCode.Length-1);
		switch (gradeStr)
		{
			case "1":
				return "book_g_e";
			case "2":
				return "book_g_d";
			case "3":
				return "book_g_c";
			case "4":
				return "book_g_b";
			case "5":
				return "book_g_a";
			case "6":
				return "book_g_s";
			case "7":
				return "book_g_ss";
			default:
				Util.Assert (false, string.Empty);
				return "1";
		}
	}
	
	/// <summary>
	/// Uses the same last-digit grade, but grades share icons in pairs: 1 and 2 give D, 3 and 4
	/// give B.
	/// </summary>
	public static string GetHeroGradeBgSpriteName(string heroCode)
	{
		string gradeStr					= heroCode.Substring(heroCode.Length-1);
		switch (gradeStr)
		{
			case "1":
				return "icon_grade_D";
			case "2":
				return "icon_grade_D";
			case "3":
				return "icon_grade_B";
			case "4":
				return "icon_grade_B";
			case "5":
				return "icon_grade_A";
			case "6":
				return "icon_grade_S";
			case "7":
				return "icon_grade_SS";
			default:
				Util.Assert (false, string.Empty);
				return "1";
		}
	}

	/// <summary>
	/// Groups the grades into three frames: 1 to 3, 4, and 5 to 7.
	/// </summary>
	public static string GetHeroGradeBackGroundSpriteName(string heroCode)
	{
		string gradeStr					= heroCode.Substring(heroCode.Length-1);
		switch (gradeStr)
		{
			case "1":
			case "2":
			case "3":
				return "stroke_C_001";
			case "4":
				return "stroke_B_001";
			case "5":
			case "6":
			case "7":
				return "stroke_SS_001";
			default:
				Util.Assert (false, string.Empty);
				return "1";
		}
	}
	/// <summary>
	/// The background index is the grade minus one: grade 7 gives "picture_bg6".
	/// </summary>
	public static string GetHeropicBgSpriteName(string heroCode)
	{
		int grade =GetHeroGrade(heroCode);
		string name = string.Format ("picture_bg{0}", grade - 1);
		return name;
	}
	/// <summary>
	/// The grade is the last decimal digit: 12307 gives 7.
	/// </summary>
	public static int GetHeroGrade(int heroCode)
	{
		int grade = heroCode % 10;
		return grade;
	}
	/// <summary>
	/// Parses only the last character, so it must be a digit or Convert throws FormatException.
	/// </summary>
	public static int GetHeroGrade(string heroCode)
	{
		string gradeStr = heroCode.Substring(heroCode.Length-1);
		return Convert.ToInt32(gradeStr);
	}
	

	/// <summary>
	/// Experience for the next level is 100 + 100*(curLevel+1)^2: level 0 needs 200, level 1 needs
	/// 500 and level 9 needs 10100. From curLevel 4634 on, the product overflows int.
	/// </summary>
	public static int GetHeroLevelupExp (int curLevel)
	{
		int nextLevel					= curLevel + 1;
		return 100 + 100*nextLevel*nextLevel;
	}
	
	/// <summary>
	/// Fixed experience per exp cherry type; any other type asserts and gives 0.
	/// </summary>
	public static int GetCherryExp (GameData.Cherry expCherry)
	{
		switch (expCherry)
		{
		case GameData.Cherry.Exp1:
			return 1000;
		case GameData.Cherry.Exp2:
			return 10000;
		case GameData.Cherry.Exp3:
			return 100000;
		default:
			Util.Assert (false, string.Empty);
			return 0;
		}
	}

	#region 날짜 / 시간

	/// <summary>
	/// Adds the seconds to the epoch base and converts to local time. ToLocalTime treats the base's
	/// unspecified kind as UTC, so the value is read as a UTC timestamp.
	/// </summary>
	public static DateTime GetDateTime (long unixTime)
	{
		DateTime unixTimestampBase 			= kUnixTimestampBase;
		return unixTimestampBase.AddSeconds((double) unixTime).ToLocalTime();
	}

	/// <summary>
	/// Parses the timestamp text as a long; non-numeric text throws.
	/// </summary>
	public static DateTime GetDateTime (string unixTimeStr)
	{
		long unixTime 						= Convert.ToInt64 (unixTimeStr);
		return GetDateTime (unixTime);
	}

	/// <summary>
	/// Whole seconds since the epoch in UTC, with the fraction cut off. The user's server time
	/// offset is added when user data is loaded and svTimeOffsetApply is true.
	/// </summary>
	public static long GetUnixTimestampUtcNow (bool svTimeOffsetApply=true)
	{
		long unixTime 						= (long)(DateTime.UtcNow.Subtract(kUnixTimestampBase).TotalSeconds);
		
		if (GameData._userData != null && svTimeOffsetApply)
		{
			return unixTime + GameData._userData.TimeOffset;
		}
		
		return unixTime;
	}

	/// <summary>
	/// Local time shifted by the same server offset that GetUnixTimestampUtcNow adds;
	/// GameData._userData must be set.
	/// </summary>
	public static DateTime GetDateTimeNow ()
	{
		DateTime nowTime					= DateTime.Now.AddSeconds(GameData._userData.TimeOffset);	// 서버 오프셋
		return nowTime;
	}
	
	public static TimeSpan GetRemainingTimeSpan (long unixTime)
	{
		DateTime limitTime					= GetDateTime (unixTime);
		TimeSpan remainingTime				= limitTime - GetDateTimeNow();
		return remainingTime;
	}
	
	/// <summary>
	/// Shows only the largest unit that is non-zero. A day or more shows only the days, so 1 day 5
	/// hours shows just the day count; otherwise hours and minutes, then minutes alone. Null comes
	/// back when less than a minute remains or the time has passed.
	/// </summary>
	public static string GetRemainingTime (string unixTime)
	{
		DateTime limitTime								= GetDateTime (unixTime);
		TimeSpan remainingTime							= limitTime - GetDateTimeNow();
		
		string remainingTimeStr 						= null;
		
		if (remainingTime.Days > 0)
		{
			remainingTimeStr 							= string.Format ("{0}{1}", remainingTime.Days, TextMacro.TextUI.Text_일);
		}
		else if (remainingTime.Hours > 0)
		{
			remainingTimeStr 							= string.Format ("{0}{1} {2}{3}", remainingTime.Hours, TextMacro.TextUI.Text_시간, remainingTime.Minutes, TextMacro.TextUI.Text_분);
		}
		else if (remainingTime.Minutes > 0)
		{
			remainingTimeStr 							= string.Format ("{0}{1}", remainingTime.Minutes, TextMacro.TextUI.Text_분);
		}
		
		return remainingTimeStr;
	}

	/// <summary>
	/// Formats the rest of the time as HH:MM:SS with zero-filled leading fields, so 0 h 4 min 9 s
	/// gives "00:04:09". Null comes back when the hours, minutes and seconds parts are all zero or
	/// negative.
	/// </summary>
	public static string GetRemainingTimeSimple (string unixTime)
	{
		DateTime limitTime								= GetDateTime (unixTime);
		TimeSpan remainingTime							= limitTime - GetDateTimeNow();
		
		string remainingTimeStr 						= null;

		if (remainingTime.Hours > 0)
		{
			remainingTimeStr 							= string.Format ("{0}:{1}:{2}", GetTwoFiguresNoStr(remainingTime.Hours), GetTwoFiguresNoStr(remainingTime.Minutes), GetTwoFiguresNoStr(remainingTime.Seconds));
		}
		else if (remainingTime.Minutes > 0)
		{
			remainingTimeStr 							= string.Format ("00:{0}:{1}", GetTwoFiguresNoStr(remainingTime.Minutes), GetTwoFiguresNoStr(remainingTime.Seconds));
		}
		else if (remainingTime.Seconds > 0)
		{
			remainingTimeStr 							= string.Format ("00:00:{0}", GetTwoFiguresNoStr(remainingTime.Seconds));
		}
		
		return remainingTimeStr;
	}
	
	/// <summary>
	/// Time passed since the timestamp: whole days once a day or more has passed, otherwise hours
	/// and minutes, with zero values printed too.
	/// </summary>
	public static string GetTimeString (string unixTime)
	{
		DateTime regTime								= GetDateTime (unixTime);
		TimeSpan passedTime 							= GetDateTimeNow() - regTime;
		string timeText 								= string.Empty;
		
		if (passedTime.Days > 0)
		{
			timeText 									= string.Format ("{0}{1}", passedTime.Days, TextMacro.TextUI.Text_일);
		}
		else
		{
			timeText 									= string.Format ("{0}{1} {2}{3}", passedTime.Hours, TextMacro.TextUI.Text_시간, passedTime.Minutes, TextMacro.TextUI.Text_분);
		}
		
		return timeText;
	}

	#endregion

	#region 각종 sprite name 얻기
	
	/// <summary>
	/// "0" gives "0", and "1" to "7" give "rank&lt;N&gt;_&lt;tier&gt;", so "3" gives "rank3_gold".
	/// Other values assert and return an empty string.
	/// </summary>
	public static string GetRankGradeSpriteName (string grade)
	{
		string spriteName							= string.Empty;
		
		switch (grade)
		{
		case "0":
			spriteName								= string.Format ("{0}", grade);
			break;
		case "1":
			spriteName								= string.Format ("rank{0}_bronze", grade);
			break;
		case "2":
			spriteName								= string.Format ("rank{0}_silver", grade);
			break;
		case "3":
			spriteName								= string.Format ("rank{0}_gold", grade);
			break;
		case "4":
			spriteName								= string.Format ("rank{0}_platium", grade);
			break;
		case "5":
			spriteName								= string.Format ("rank{0}_dia", grade);
			break;
		case "6":
			spriteName								= string.Format ("rank{0}_master", grade);
			break;
		case "7":
			spriteName								= string.Format ("rank{0}_champion", grade);
			break;
		default:
			Util.Assert(false, string.Empty);
			break;
		}
		
		return spriteName;
	}

	/// <summary>
	/// Korean tier name for "1" to "7"; "0" and any other value assert and return an empty string.
	/// </summary>
	public static string GetRankName (string grade)
	{
		string rankName							= string.Empty;
		
		switch (grade)
		{
		case "1":
			rankName							= "브론즈";
			break;
		case "2":
			rankName							= "실버";
			break;
		case "3":
			rankName							= "골드";
			break;
		case "4":
			rankName							= "플래티넘";
			break;
		case "5":
			rankName							= "다이아몬드";
			break;
		case "6":
			rankName							= "마스터";
			break;
		case "7":
			rankName							= "챔피언";
			break;
		default:
			Util.Assert(false, string.Empty);
			break;
		}

		return rankName;
	}

	#endregion

	/// <summary>
	/// Picks a die face from 1 to 6 from diceParam. With control 0 the face is diceParam % 6 + 1.
	/// With control 1 to 6 the faces are weighted: control gets 6, its neighbours 3 and the rest 2,
	/// so the weights of faces 1 to 6 always sum to 18. control must be 0 to 6; the array has eight
	/// slots, so control+1 stays in range.
	/// </summary>
	public static int GetExtractDice (int diceParam, int control)
	{
		int diceNo						= 1;
		if (control == 0)
		{
			diceNo 						= (diceParam % 6) + 1;
		}
		else
		{
			int[] diceChanceArr 		= new int[8];
			for (int dir = 1; dir < 7; dir++)
			{
				diceChanceArr[dir] 		= 2;
			}
			
			diceChanceArr [control] 	= 6;
			diceChanceArr [control-1] 	= 3;
			diceChanceArr [control+1] 	= 3;
			// At the ends the missing neighbour's weight goes to the face two away, so control 6
			// gives 2,2,2,3,3,6 and control 1 gives 6,3,3,2,2,2. Slots 0 and 7 are written but
			// never summed.
			if (control == 6)
			{
				diceChanceArr [4] 		= 3;
			}
			if (control == 1)
			{
				diceChanceArr [3] 		= 3;
			}
			
			int sum 					= 0;
			for (int dir = 1; dir < 7; dir++)
			{
				sum 					+= diceChanceArr [dir];
			}
			
			// Walks the running weight total until cuttingPos falls below it. For control 3 the
			// weights are 2,3,6,3,2,2; diceParam 25 gives 25 % 18 = 7, and the totals 2, 5, 11
			// stop at face 3.
			int cuttingPos 				= diceParam % sum;
			
			sum 						= 0;
			for (int dir=1; dir<7; dir++)
			{
				sum 					+= diceChanceArr [dir];
				if (cuttingPos < sum)
				{
					diceNo 				= dir;
					break;
				}
			}
		}
		
		return diceNo;
	}
	
	/// <summary>
	/// Clears arrayList and fills it with two-digit numbers read in pairs: "010612" gives 1, 6, 12.
	/// The string length must be even.
	/// </summary>
	public static void GetMarkerDiceList (string diceNoListStr, ArrayList arrayList)
	{
		arrayList.Clear ();
		for (int i = 0; i < diceNoListStr.Length; i += 2)
		{
			string numStr 				= diceNoListStr[i].ToString() + diceNoListStr[i+1].ToString();
			int intNum 					= Convert.ToInt32 (numStr);
			
			arrayList.Add (intNum);
		}
	}
	
	/// <summary>
	/// Drops the last two characters: "12307" gives 123. The code needs at least three characters
	/// for a number to remain.
	/// </summary>
	public static uint GetHeroPersonCode (string code)
	{
		string personCodeStr 			= code.Substring (0, code.Length-2);
		return Convert.ToUInt32 (personCodeStr);
	}
	
	/// <summary>
	/// Integer division drops the last two digits: 12307 gives 123.
	/// </summary>
	public static uint GetHeroPersonCode (uint code)
	{
		return (code / 100);
	}
	
	public static string GetComma (int number)
	{
		return GetComma (number.ToString());
	}
	
	/// <summary>
	/// Inserts thousands separators from the right. For "1234567" the loop first splits off ",567",
	/// then ",234", leaving "1", so the result is "1,234,567". Strings of three characters or fewer
	/// come back unchanged.
	/// </summary>
	public static string GetComma (string number)
	{
		string ret 						= string.Empty;
		string tmp 						= number;
		while (tmp.Length > 3)
		{
			tmp 						= tmp.Insert(tmp.Length - 3, ",");
			
			ret 						= string.Format("{0}{1}", tmp.Substring(tmp.Length - 4), ret);

			tmp 						= tmp.Substring(0, tmp.Length - 4);
		}
		
		ret 							= string.Format("{0}{1}", tmp, ret);
		
		return ret;
	}
	
	public static void SetFrameRate(int frame)
	{
		Application.targetFrameRate 	= frame;
	}
	
	// Convert 로 할 수있는 것들 List<T> 만 제외하고 ref 나 out 으로 넘기면 됨.
	public static List<string> Split (string srcStr, string splitChar)
	{
		// Splits srcStr on splitChar without keeping a trailing empty piece: "a,b," gives [a, b],
		// "a,,b" gives [a, "", b], ",a" gives ["", a] and an empty string gives an empty list.
		// Only one character is skipped after each match, so splitChar is expected to be a single
		// character.
		List<string> splitList 			= new List<string>();
		string curStr 					= srcStr;
		while (curStr.Length > 0)
		{
			int idx 					= curStr.IndexOf(splitChar);
			if (idx >= 0)
			{
				string splitedStr 		= curStr.Substring (0, idx);
				splitList.Add (splitedStr);
				
				curStr 					= curStr.Substring (idx+1);
			}
			else if (curStr.Length > 0)
			{
				splitList.Add (curStr);
				curStr 					= string.Empty;
			}
		}
		
		return splitList;
	}

	/// <summary>
	/// Sets alpha on sprites and textures through the whole subtree; labels are not changed.
	/// </summary>
	public static void SetAlpha (Transform tr, float alpha)
	{
		if (tr.GetComponent<UISprite>() != null)
			tr.GetComponent<UISprite>().alpha = alpha;
		
		if (tr.GetComponent<UITexture>() != null)
			tr.GetComponent<UITexture>().alpha = alpha;
		
		for (int i = 0; i < tr.childCount; i++)
		{
			SetAlpha (tr.GetChild(i), alpha);
		}
	}
	
	/// <summary>
	/// Calls GetPrizeData with setData true, so showing the prize also adds it to the user's data;
	/// GetCommonPrize is the read-only path. Only the first reward found is shown, in the order
	/// gold, silver, food, cherries str, spd, spr, int, vit, exp, then item, then picture. Currency
	/// and cherries fill the "Cash" group, items the "Item" group and pictures the "Picture" group,
	/// and only that group is activated.
	/// </summary>
	public static void SetPrizeIcon (GameObject prizeGo, XmlNode prizeNode)
	{
		int gold, silver, food, fpoint, scochStone, picid, heroCode, itemid, itemcode, itemlevel, cherryexp, cherryvit, cherrystr, cherryint, cherryspd, cherryspr;
		Util.GetPrizeData (prizeNode, out gold, out silver, out food, out fpoint, out scochStone,
		                   out picid, out heroCode, out itemid, out itemcode, out itemlevel,
		                   out cherryexp, out cherryvit, out cherryint, out cherryspr, out cherryspd, out cherrystr, true);
		
		if (gold != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "icon_goldcoin";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = Util.GetComma (gold);
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (silver != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "icon_silvercoin";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = Util.GetComma (silver);
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (food != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "icon_food";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = Util.GetComma (food);
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (cherrystr != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "stat_1";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = string.Format("{0} x{1}", CherryUtil.GetCherryName("str"), Util.GetComma (cherrystr));
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (cherryspd != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "stat_2";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = string.Format("{0} x{1}", CherryUtil.GetCherryName("spd"), Util.GetComma (cherryspd));
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (cherryspr != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "stat_3";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = string.Format("{0} x{1}", CherryUtil.GetCherryName("spr"), Util.GetComma (cherryspr));
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (cherryint != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "stat_4";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = string.Format("{0} x{1}", CherryUtil.GetCherryName("int"), Util.GetComma (cherryint));
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (cherryvit != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "stat_5";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = string.Format("{0} x{1}", CherryUtil.GetCherryName("vit"), Util.GetComma (cherryvit));
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (cherryexp != -1)
		{
			prizeGo.transform.Find("Cash/Sprite_Icon").GetComponent<UISprite>().spriteName = "stat_6";
			prizeGo.transform.Find("Cash/Label_Name").GetComponent<UILabel>().text = string.Format("{0} x{1}", CherryUtil.GetCherryName("exp"), Util.GetComma (cherryexp));
			prizeGo.transform.Find("Cash").gameObject.SetActive(true);
		}
		else if (itemid != -1)
		{
			UISprite gradeSprite = prizeGo.transform.Find("Item/Sprite_Grade").GetComponent<UISprite>();
			UISprite itemSprite = prizeGo.transform.Find("Item/Sprite_Item").GetComponent<UISprite>();
			string gradeStr = ItemUtil.GetItemGradeSpriteName((uint)itemcode, 0);
			string itemStr = ItemUtil.GetItemSpriteName(itemSprite, (uint)itemcode);
			gradeSprite.spriteName = gradeStr;
			itemSprite.spriteName = itemStr;
			prizeGo.transform.Find("Item").gameObject.SetActive(true);
		}
		else if (picid != -1)
		{
			// The picture prize takes its name and class from the db_hero table, and its thumbnail
			// from the hero code's person code.
			string heroCodeStr = TableData.MakeKey(heroCode.ToString());
			string name = TableData.GetStr("db_hero", heroCodeStr, "name");
			string classSprite = Util.GetHeroClassSpriteName(TableData.GetInt("db_hero", heroCodeStr, "class"));
			string gradeSprite = Util.GetHeroGradeSpriteName(heroCode.ToString());
			string thumbSprite = string.Format("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr(heroCode.ToString()));
			
			prizeGo.transform.Find("Picture/Label_Name").GetComponent<UILabel>().text = name;
			prizeGo.transform.Find("Picture/Sprite_Class").GetComponent<UISprite>().spriteName = classSprite;
			prizeGo.transform.Find("Picture/Grade/Sprite_Grade").GetComponent<UISprite>().spriteName = gradeSprite;
			SetHeroThumb (prizeGo.transform.Find("Picture/Sprite_Thumb").GetComponent<UITexture>(), thumbSprite, UIDrawCall.Clipping.AlphaClip);
			prizeGo.transform.Find("Picture").gameObject.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Reads prize XML with setData false, so user data is left as it is, and returns one
	/// CommonPrize for the first reward found. The order is gold, silver, food, friend points,
	/// picture, item, then cherries exp, int, spd, spr, str, vit. With no known reward the prize is
	/// returned as newly constructed.
	/// </summary>
	public static CommonPrize GetCommonPrize (XmlNode prizeNode)
	{
		int gold, silver, food, fpoint, scochStone, picid, heroCode, itemid, itemcode, itemlevel, cherryexp, cherryvit, cherrystr, cherryint, cherryspd, cherryspr;
		Util.GetPrizeData (prizeNode, out gold, out silver, out food, out fpoint, out scochStone,
		                   out picid, out heroCode, out itemid, out itemcode, out itemlevel,
		                   out cherryexp, out cherryvit, out cherryint, out cherryspr, out cherryspd, out cherrystr, false);
		
		CommonPrize commonPrize = new CommonPrize();
		
		if (gold != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Gold;
			commonPrize.Param1 = gold;
		}
		else if (silver != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Silver;
			commonPrize.Param1 = silver;
		}
		else if (food != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Food;
			commonPrize.Param1 = food;
		}
		else if (fpoint != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Fpoint;
			commonPrize.Param1 = fpoint;
		}
		else if (picid != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Pic_Fixed;
			commonPrize.Param1 = picid;
			commonPrize.Param2 = heroCode;
		}
		else if (itemid != -1)
		{
			// An item prize carries its code and level; the item id is not kept.
			commonPrize.Type = CommonPrize.CommonType.Item_Fixed;
			commonPrize.Param1 = itemcode;
			commonPrize.Param2 = itemlevel;
		}
		else if (cherryexp != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Cherry;
			commonPrize.Param1 = CherryUtil.GetCherryType("exp");
			commonPrize.Param2 = cherryexp;
		}
		else if (cherryint != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Cherry;
			commonPrize.Param1 = CherryUtil.GetCherryType("int");
			commonPrize.Param2 = cherryint;
		}
		else if (cherryspd != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Cherry;
			commonPrize.Param1 = CherryUtil.GetCherryType("spd");
			commonPrize.Param2 = cherryspd;
		}
		else if (cherryspr != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Cherry;
			commonPrize.Param1 = CherryUtil.GetCherryType("spr");
			commonPrize.Param2 = cherryspr;
		}
		else if (cherrystr != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Cherry;
			commonPrize.Param1 = CherryUtil.GetCherryType("str");
			commonPrize.Param2 = cherrystr;
		}
		else if (cherryvit != -1)
		{
			commonPrize.Type = CommonPrize.CommonType.Cherry;
			commonPrize.Param1 = CherryUtil.GetCherryType("vit");
			commonPrize.Param2 = cherryvit;
		}
		
		return commonPrize;
	}
	
	/// <summary>
	/// Returns one CommonPrize for every reward present, where GetCommonPrize returns only the
	/// first. Currencies come first, then cherries, the item and every pic node.
	/// </summary>
	public static List<CommonPrize> GetCommonPrizeList (XmlNode prizeNode)
	{
		List<CommonPrize> prizeList						= new List<CommonPrize>();
		
		string[] nameArr								= new string[]{"gold", "silver", "food", "friend_point", "scoch_stone"};
		for( int i = 0; i < nameArr.Length; i++)
		{
			if (prizeNode[nameArr[i]] != null)
			{
				int cnt 								= Convert.ToInt32( prizeNode[nameArr[i]].InnerText );
				CommonPrize prize 						= new CommonPrize();
				// The type is the name's position plus one, so gold is type 1 and scoch_stone type
				// 5; this relies on CommonType being numbered in that order.
				prize.Type 								= (CommonPrize.CommonType)(i+1);
				prize.AddParam (CommonPrize.ParamType.count, cnt);
				
				prizeList.Add (prize);
			}
		}
		
		if (prizeNode["cherry"] != null)
		{
			XmlNode subNode 								= prizeNode["cherry"];
			string[] cherryNameArr							= new string[]{"str", "spd", "spr", "int", "vit", "exp"};
			for (int i = 0; i < cherryNameArr.Length; i++)
			{
				if (subNode.Attributes[cherryNameArr[i]] != null)
				{
					int cnt 								= Convert.ToInt32( subNode.Attributes[cherryNameArr[i]].Value );
					CommonPrize prize 						= new CommonPrize();
					prize.AddParam (CommonPrize.ParamType.count, cnt);
					
					// Cherries str to vit become types 111 to 115; exp, the last name at index 5,
					// becomes 5 + 116 = 121.
					if (i < cherryNameArr.Length-1)
					{
						prize.Type 							= (CommonPrize.CommonType) (i+111);
					}
					else
					{
						prize.Type 							= (CommonPrize.CommonType) (i+116);
					}
					prizeList.Add (prize);
				}
			}
		}
		
		if (prizeNode["item"] != null)
		{
			XmlNode subNode 								= prizeNode["item"];
			int code 										= Convert.ToInt32( subNode.Attributes["code"].Value );
			CommonPrize prize 								= new CommonPrize();
			prize.Type 										= CommonPrize.CommonType.Item_Fixed;
			prize.AddParam (CommonPrize.ParamType.code, code);
				
			prizeList.Add (prize);
		}
		
		// Each pic node adds its own prize, so a reward with several pictures gives several
		// entries.
		XmlNodeList picList 								= prizeNode.SelectNodes("pic");
		if (picList.Count > 0)
		{
			foreach (XmlNode pic in picList)
			{
				int heroCode 								= Convert.ToInt32( pic.Attributes["hero_code"].Value );
				CommonPrize prize 							= new CommonPrize();
				prize.Type 									= CommonPrize.CommonType.Pic_Fixed;
				prize.AddParam (CommonPrize.ParamType.code, heroCode);
				
				prizeList.Add (prize);
			}
		}
		
		return prizeList;
	}
	
	/// <summary>
	/// Reads every reward kind from prizeNode into the out values, each one -1 when absent. With
	/// setData true it also adds the reward to user data: currencies and friend points are summed,
	/// pictures and the item are appended to their lists, and cherry counts are raised. gold,
	/// silver, food, friend_point and scoch_stone are child elements with integer text, while pic,
	/// item and cherry carry their values as attributes.
	/// </summary>
	public static void GetPrizeData (XmlNode prizeNode, out int gold, out int silver, out int food, out int fpoint, out int scochStone,
	                                 out int picid, out int heroCode, out int itemid, out int itemcode, out int itemlevel,
	                                 out int cherryexp, out int cherryvit, out int cherryint, out int cherryspr, out int cherryspd, out int cherrystr,
	                                 bool setData=true)
	{
		gold = silver = food = fpoint = scochStone = picid = heroCode = itemid = itemcode = itemlevel = cherryexp = cherryvit = cherryint = cherryspr = cherryspd = cherrystr = -1;
		
		XmlNode goldNode = prizeNode.SelectSingleNode ("gold");
		if (goldNode != null)
		{
			gold = Convert.ToInt32 (goldNode.InnerText);
			if (setData) GameData._userData._gold += gold;
		}
		
		XmlNode silverNode = prizeNode.SelectSingleNode ("silver");
		if (silverNode != null)
		{
			silver = Convert.ToInt32 (silverNode.InnerText);
			if (setData) GameData._userData._silver += silver;
		}
		
		XmlNode foodNode = prizeNode.SelectSingleNode ("food");
		if (foodNode != null)
		{
			food = Convert.ToInt32 (foodNode.InnerText);
			if (setData) GameData._userData._food += food;
		}
		
		XmlNode fpointNode = prizeNode.SelectSingleNode ("friend_point");
		if (fpointNode != null)
		{
			fpoint = Convert.ToInt32 (fpointNode.InnerText);
			if (setData) Friend._curFriendPoint += fpoint;
		}
		
		XmlNode scochStoneNode = prizeNode.SelectSingleNode ("scoch_stone");
		if (scochStoneNode != null)
		{
			scochStone = Convert.ToInt32 (scochStoneNode.InnerText);
			if (setData) GameData._userData.ScochStone += scochStone;
		}
		
		// Every pic node is added to the picture list, but the out values keep only the last one.
		XmlNodeList pictureNodeList = prizeNode.SelectNodes ("pic");
		if (pictureNodeList.Count > 0)
		{
			foreach (XmlNode pictureNode in pictureNodeList)
			{
				picid = Convert.ToInt32 (pictureNode.Attributes["id"].Value);
				heroCode = Convert.ToInt32 (pictureNode.Attributes["hero_code"].Value);
				if (setData)
				{
					PictureData.HeroPic heroPic = new PictureData.HeroPic();
					heroPic.id = picid.ToString();
					heroPic.code = heroCode.ToString();
					heroPic.canCall = Protocol.HeroPicList.CheckCall (Convert.ToUInt32(heroCode));
					GameData._pictureData._heroPicList.Add (heroPic);
				}
			}
		}
		
		// Only the first item node is read.
		XmlNode itemNode = prizeNode.SelectSingleNode ("item");
		if (itemNode != null)
		{
			itemid = Convert.ToInt32 (itemNode.Attributes["id"].Value);
			itemcode = Convert.ToInt32 (itemNode.Attributes["code"].Value);
			itemlevel = Convert.ToInt32 (itemNode.Attributes["level"].Value);
			if (setData)
			{
				ItemData.Item item = new ItemData.Item();
				item._id = (uint)itemid;
				item._code = (uint)itemcode;
				item._level = itemlevel;
				item._grade = ItemUtil.GetIntValue (item._code.ToString(), ItemUtil.DbAtrbBase.grade);
				item.SetPolish (UiUtil.GetPolishDataFromXml (itemNode));
				GameData._itemData.Add (item);
			}
		}
		
		XmlNode cherryNode = prizeNode.SelectSingleNode ("cherry");
		if (cherryNode != null)
		{
			if (cherryNode.Attributes["exp"] != null)
			{
				cherryexp = Convert.ToInt32 (cherryNode.Attributes["exp"].Value);
				// The new total is computed from the current count even when setData is false;
				// only the SetCherry call is skipped. Exp cherries are counted as Exp1.
				uint total = GameData._userData._cherryCntDict[GameData.Cherry.Exp1];
				total += (uint)cherryexp;
				if (setData) GameData._userData.SetCherry (GameData.Cherry.Exp1, total);
			}
			
			if (cherryNode.Attributes["vit"] != null)
			{
				cherryvit = Convert.ToInt32 (cherryNode.Attributes["vit"].Value);
				uint total = GameData._userData._cherryCntDict[GameData.Cherry.Vit];
				total += (uint)cherryvit;
				if (setData) GameData._userData.SetCherry (GameData.Cherry.Vit, total);
			}
			
			if (cherryNode.Attributes["int"] != null)
			{
				cherryint = Convert.ToInt32 (cherryNode.Attributes["int"].Value);
				uint total = GameData._userData._cherryCntDict[GameData.Cherry.Int];
				total += (uint)cherryint;
				if (setData) GameData._userData.SetCherry (GameData.Cherry.Int, total);
			}
			
			if (cherryNode.Attributes["spr"] != null)
			{
				cherryspr = Convert.ToInt32 (cherryNode.Attributes["spr"].Value);
				uint total = GameData._userData._cherryCntDict[GameData.Cherry.Spr];
				total += (uint)cherryspr;
				if (setData) GameData._userData.SetCherry (GameData.Cherry.Spr, total);
			}
			
			if (cherryNode.Attributes["spd"] != null)
			{
				cherryspd = Convert.ToInt32 (cherryNode.Attributes["spd"].Value);
				uint total = GameData._userData._cherryCntDict[GameData.Cherry.Spd];
				total += (uint)cherryspd;
				if (setData) GameData._userData.SetCherry (GameData.Cherry.Spd, total);
			}
			
			if (cherryNode.Attributes["str"] != null)
			{
				cherrystr = Convert.ToInt32 (cherryNode.Attributes["str"].Value);
				uint total = GameData._userData._cherryCntDict[GameData.Cherry.Str];
				total += (uint)cherrystr;
				if (setData) GameData._userData.SetCherry (GameData.Cherry.Str, total);
			}
		}
	}

	/// <summary>
	/// Builds a path for filename in a per-platform folder. On iPhone it cuts the last five
	/// characters of persistentDataPath, then its last segment, and appends Documents. On Android
	/// it drops the last segment of persistentDataPath; elsewhere it uses the folder above
	/// Application.dataPath. Any exception gives an empty string.
	/// </summary>
	public static string PathForDocumentFiles(string filename)
	{
		try
		{  
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				string path = Application.persistentDataPath.Substring( 0, Application.persistentDataPath.Length - 5 );
				path = path.Substring( 0, path.LastIndexOf( '/' ) );
				return Path.Combine( Path.Combine( path, "Documents" ), filename );
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				string path = Application.persistentDataPath;
				
				// When the only '/' is the leading one, the path is kept whole.
				if( path.LastIndexOf( '/' ) != 0 )
				{
					path = path.Substring( 0, path.LastIndexOf( '/' ) );
					return Path.Combine(path,filename);
				}
				else
				{
					return Path.Combine(path,filename);
				}
			}
			else
			{
				string path = Application.dataPath;
				path = path.Substring( 0, path.LastIndexOf( '/' ) );
				return Path.Combine(path,filename);
			}
		}
		catch
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Clamps cur into [min, max]: MinMax(0, 5, 3) gives 3. If min is above max, min wins.
	/// </summary>
	public static float MinMax(float min, float cur, float max)
	{
		return Math.Max (min, Math.Min(cur, max));
	}

	/// <summary>
	/// Inclusive random integer. UnityEngine.Random.Range leaves out its upper bound for ints, so
	/// max+1 is passed, and Random(1, 3) gives 1, 2 or 3.
	/// </summary>
	public static int Random(int min, int max)
	{
		int value = UnityEngine.Random.Range(min, max+1);
		value = Mathf.Min(value, max);
		return value;
	}

	/// <summary>
	/// The fade helpers all need CommonUi._fadeInOutUi to carry an HtFadeInOut component.
	/// </summary>
	public static void FadeOut()
	{
		CommonUi._fadeInOutUi.GetComponent<HtFadeInOut>().FadeOut();
	}

	public static void FadeCancle()
	{
		CommonUi._fadeInOutUi.GetComponent<HtFadeInOut>().FadeCancle();
	}

	public static void FadeIn(int fadeInStartDelayFrameCnt = 1, float fadeInDur = 0.5f, float fadeDelayTime = 0.0f)
	{
		CommonUi._fadeInOutUi.GetComponent<HtFadeInOut>().FadeIn(fadeInStartDelayFrameCnt, fadeInDur, fadeDelayTime);
	}

	/// <summary>
	/// Highest voice variant number for each composed sound name, filled on first use and kept for
	/// the session.
	/// </summary>
	private static Dictionary<string, int> _heroCharSndCntMaxDict = new Dictionary<string, int>();

	/// <summary>
	/// Builds a random voice clip name from the prefix, a suffix for the character type, and "_ver"
	/// with a random variant, so "mlv_skill_ready" with "man_calm" gives
	/// "mlv_skill_ready_man_3_verN". Unknown character types return an empty string.
	/// </summary>
	public static string ComposeHeroCharacterSoundName(string soundNamePrefix, string heroCharacter)
	{
		string characterSuffix = string.Empty;
		switch (heroCharacter)
		{
		case "man_young": characterSuffix = "man_1"; break;
		case "man_dignity": characterSuffix = "man_2"; break;
		case "man_calm": characterSuffix = "man_3"; break;
		case "man_old": characterSuffix = "man_4"; break;
		case "man_dirty": characterSuffix = "man_5"; break;
		case "man_dumb": characterSuffix = "man_6"; break;
			
		case "woman_energy": characterSuffix = "woman_1"; break;
		case "woman_calm": characterSuffix = "woman_2"; break;
		case "woman_sexy": characterSuffix = "woman_3"; break;
		case "woman_dignity": characterSuffix = "woman_4"; break;
		case "woman_nomal": characterSuffix = "woman_5"; break;			
		}
	
		if (characterSuffix.Length == 0)
		{
			return string.Empty;
		}
	
		string soundName = string.Format("{0}_{1}", soundNamePrefix, characterSuffix);
		if (_heroCharSndCntMaxDict.ContainsKey(soundName) == false)
		{
			_heroCharSndCntMaxDict[soundName] = 2;	// ver2 을 우선 지원하고 ver3, ver4 ... 이 있으면 갱신
			
			// Probes _ver3, _ver4 and so on until one is missing, so with _ver3 present and _ver4
			// absent the maximum is 3. Variants 1 and 2 are assumed and never probed.
			for (int verNo = 3; true; verNo++)
			{
				if (Pj1._soundMgr._soundFactory.SearchAudioRes(string.Format("{0}_ver{1}", soundName, verNo), false) != null)
				{
					_heroCharSndCntMaxDict[soundName]		= verNo;
				}
				else
				{
					break;
				}
			}
		}
		
		// Picks a variant from 1 up to the cached maximum, both included.
		string heroSoundName = string.Format("{0}_ver{1}", soundName, Util.Random(1, _heroCharSndCntMaxDict[soundName]));
		
		return heroSoundName;
	}

	/// <summary>
	/// Queues the character voice only when the character type is known.
	/// </summary>
	public static void AddCharacterSound(string soundNamePrefix, string character)
	{
		string snd = ComposeHeroCharacterSoundName(soundNamePrefix, character);
		if (snd.Length > 0)
		{
			Pj1._soundMgr.AddSound(snd, false);
		}
	}

	/// <summary>
	/// Warrior and Specialist classes use the skill-ready voice; every other class uses the
	/// magic-ready voice.
	/// </summary>
	public static string ComposeSkillUseVoiceSoundName(int heroClass, string heroCharacter)
	{
		string skillUserVoiceSndName = null;
		if (heroClass == BattleSetting.kClassType_Warrior || heroClass == BattleSetting.kClassType_Specialist)	// 전 / 궁
		{
			skillUserVoiceSndName = Util.ComposeHeroCharacterSoundName("mlv_skill_ready", heroCharacter);
		}
		else	// 법 / 보
		{
			skillUserVoiceSndName = Util.ComposeHeroCharacterSoundName("mlv_magic_ready", heroCharacter);
		}
		
		return skillUserVoiceSndName;
	}

	/// <summary>
	/// Appends the code of each db_itemBase row whose step equals step and whose sType is in the
	/// list, then sorts the whole list in descending order. Entries already in the list are kept
	/// and sorted together with the new ones.
	/// </summary>
	public static void GetSpecialtyItemCodes(string step, List<string> specialtyItemSubTypeList, ref List<int> specialtyItemCodeList)
	{
		Table itemBaseTb 					= TableData.GetTable("db_itemBase");
		Dictionary<string, List<string>>.Enumerator itemBaseRowDictEnumerator	= itemBaseTb._rows.GetEnumerator();
		while (itemBaseRowDictEnumerator.MoveNext())
		{
			List<string> itemBaseRow		= itemBaseRowDictEnumerator.Current.Value;
			string itemStep					= itemBaseRow[itemBaseTb._colNames.IndexOf("step")];
			string itemSType				= itemBaseRow[itemBaseTb._colNames.IndexOf("sType")];
			
			if (itemStep == step && specialtyItemSubTypeList.Contains(itemSType))
			{
				specialtyItemCodeList.Add(Convert.ToInt32(itemBaseRow[itemBaseTb._colNames.IndexOf("code")]));
			}
		}
		
		specialtyItemCodeList.Sort();
		specialtyItemCodeList.Reverse();
	}
	
	/// <summary>
	/// Fills previewList round-robin over the subtypes, skipping "0". Each visit adds the first
	/// code of that subtype in specialtyItemCodeList that is not yet in the preview, which, with
	/// the descending order from GetSpecialtyItemCodes, is its highest code. Returns true once
	/// previewList has maxPreviewListCnt entries, and false as soon as a visited subtype has no
	/// code left.
	/// </summary>
	public static bool GetSpecialtyPreviewItemCodes(List<string> specialtyItemSubTypeList, List<int> specialtyItemCodeList, ref List<int> previewList, int maxPreviewListCnt)
	{
		for (int idx = 0; true; idx++)
		{
			if (idx == specialtyItemSubTypeList.Count)
			{
				idx = 0;
			}
			
			string curSubType				= specialtyItemSubTypeList[idx];
			
			if (curSubType == "0")
			{
				continue;
			}
			
			// The size check comes after the "0" skip and before the search, so a full list ends
			// the loop at the next subtype that is not "0".
			if (previewList.Count == maxPreviewListCnt)
			{
				break;
			}
			
			int i;
			for (i = 0; i < specialtyItemCodeList.Count; ++i)
			{
				int curItemCode				= specialtyItemCodeList[i];
				string itemSType			= TableData.GetStr("db_itemBase", curItemCode.ToString(), "sType");
				
				if (itemSType == curSubType && false == previewList.Contains(curItemCode))
				{
					previewList.Add(curItemCode);
					break;
				}
			}

			if (i == specialtyItemCodeList.Count)
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Scale that RestorePlayTimeScale returns to; SetDefaultPlayTimeScale stores it without
	/// applying it.
	/// </summary>
	private static float		_defaultPlayTimeScale				= 1.0f;
	public static void SetDefaultPlayTimeScale(float timeScale)
	{
		_defaultPlayTimeScale = timeScale;
	}

	/// <summary>
	/// Applies timeScale unless the dev play option sets a positive override, in which case the
	/// override wins.
	/// </summary>
	public static void SetPlayTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;

		//forTimeScale
		if (DevPlayOption.GetInstance()._useTimeScale == true && DevPlayOption.GetInstance()._timeScale > 0.0f)
		{
			Time.timeScale = DevPlayOption.GetInstance()._timeScale;
		}
	}

	public static void RestorePlayTimeScale()
	{
		SetPlayTimeScale(_defaultPlayTimeScale);
	}

	/// <summary>
	/// Uses Unity's overloaded comparison, so a destroyed object counts as null.
	/// </summary>
	public static bool IsNull(UnityEngine.Object obj)
	{
		return obj == null;
	}

	public static bool IsNotNull(UnityEngine.Object obj)
	{
		return obj != null;
	}

	public static bool			_applicationQuit					= false;
	/// <summary>
	/// The flag is set after Application.Quit, which the editor ignores, so other code can still
	/// see that quitting was asked for.
	/// </summary>
	public static void ApplicationQuit()
	{
		Application.Quit();
		_applicationQuit = true;
	}

	public enum ViewAdjustType
	{
		RegularRatio		= 0x00,
		FitToScreen			= 0x01,
	};

	/// <summary>
	/// Crops the texture vertically so it is not squashed when its aspect differs from the
	/// widget's. r = (texture width / texture height) * (widget height / widget width); when r &lt;
	/// 1 the UV height becomes r, anchored at the top. A 100x100 widget showing a 128x256 texture
	/// gives r = 0.5, so the top half is shown; when r is 1 or more the rect is left as it is.
	/// </summary>
	public static void AdjustUvRectToRegularRatio(UITexture texture)
	{
		// 원본 이미지가 짤리는 현상을 해결하기위해 uvRect를 조정한다
		float textureRatio = (float)texture.height / (float)texture.width;
		
		float widthInPixel = (float)texture.mainTexture.width * textureRatio;
		float heightInPixel = (float)texture.mainTexture.height ;
		
		float origResolution = widthInPixel / heightInPixel;
		
		if (origResolution < 1.0f)
		{
			Rect uvRect = texture.uvRect;
			uvRect.height = origResolution;
			uvRect.y = 1.0f - origResolution;
			texture.uvRect = uvRect;
		}
	}

	/// <summary>
	/// Joins names from the scene root down: a Button under UI under Root gives "Root/UI/Button".
	/// </summary>
	public static string GetGameObjectHierarchyPathName(GameObject go)
	{
		string pathName = go.name;
		
		if (go.transform.parent != null)
		{
			pathName = string.Format("{0}/{1}", GetGameObjectHierarchyPathName(go.transform.parent.gameObject), go.name);
		}
		
		return pathName;
	}
	
	/// <summary>
	/// Enables every Animator in the subtree, whether or not its object is active.
	/// </summary>
	public static void EnableActiveGoAnimator(Transform tr)
	{
		if (tr.GetComponent<Animator>() != null)
		{
			tr.GetComponent<Animator>().enabled = true;
		}
		
		for (int i = 0; i < tr.childCount; i++)
		{
			EnableActiveGoAnimator (tr.GetChild(i));
		}
	}
	
	/// <summary>
	/// Disables Animators only on objects whose activeSelf is true; children of an inactive object
	/// are still visited and judged by their own flag.
	/// </summary>
	public static void DisableActiveGoAnimator(Transform tr)
	{
		if (tr.gameObject.activeSelf && tr.GetComponent<Animator>() != null)
		{
			tr.GetComponent<Animator>().enabled = false;
		}
		
		for (int i = 0; i < tr.childCount; i++)
		{
			DisableActiveGoAnimator (tr.GetChild(i));
		}
	}

	public static bool		_moveToIntro_fromInGame						= false;
	/// <summary>
	/// Asks the current stage to switch to the intro stage and marks that the move came from
	/// in-game.
	/// </summary>
	public static void MoveToIntro()
	{
		Pj1._gameMgr._stageMgr._curStage.SetNextStage(BaseStage.Type.Intro, string.Empty);

		_moveToIntro_fromInGame = true;
	}

	/// <summary>
	/// Fits the view to the screen and returns a scale. With FitToScreen, GameData._xScale becomes
	/// the screen aspect divided by 16:9 and rootTr's x scale is set to it, leaving y and z at 1:
	/// 1920x1080 gives 1.0 and 2436x1125 about 1.22. Only RegularRatio changes the cameras, setting
	/// or multiplying orthographicSize by height over the 16:9 height on narrower screens. The
	/// return value is 1 unless that branch runs.
	/// </summary>
	public static float AdjustOrthographicSize (Camera[] camera, Transform rootTr, bool curValueSet=false)
	{
		float scale = 1.0f;

		float width = Screen.width;	// baseWidth
		float height = Screen.height;	// baseHeight
		ViewAdjustType adjustType = ViewAdjustType.FitToScreen;

		if (BuildConfig._platform == BuildConfig.Platform.iPhone || BuildConfig._platform == BuildConfig.Platform.PC)
		{
			if (GetIphonePlatform() == "4")
				adjustType = ViewAdjustType.FitToScreen;
		}

		if (adjustType == ViewAdjustType.RegularRatio)
		{
			if(GetIphonePlatform() == "5")
			{
			}
			else
			{
				if(width/height < (16.0f/9.0f))
				{
					float appropriateHeight = width * (9.0f / 16.0f);
					scale = (height / appropriateHeight);

					for (int i = 0; i < camera.Length; i++)
					{
						if (curValueSet)
						{
							float curOrthoSize = camera[i].orthographicSize;
							camera[i].orthographicSize = curOrthoSize * scale;
						}
						else
						{
							camera[i].orthographicSize = scale;
						}
					}
				}
			}
		}
		else if( adjustType == ViewAdjustType.FitToScreen )
		{
			float minScale = Mathf.Min(width / 1280f, height / 720f);
			minScale = width/height / (16.0f / 9.0f);
			GameData._xScale = minScale;
			
			Vector3 scaleVec = Vector3.one;
			scaleVec.x		= GameData._xScale;
			rootTr.localScale = scaleVec;
		}

		return scale;
	}

	/// <summary>
	/// Sets the material's _Grey shader property to 1 so the thumbnail draws grey; nothing happens
	/// without a material.
	/// </summary>
	public static void SetHeroThumbGray(UITexture targetTexture)
	{
		if (targetTexture.material == null)
			return;
		
		targetTexture.material.SetFloat ("_Grey", 1);
	}
	public static void ResetHeroThumbGray(UITexture targetTexture)
	{
		if (targetTexture.material == null)
			return;
		
		targetTexture.material.SetFloat ("_Grey", 0);
	}
	
	/// <summary>
	/// Resolves the thumbnail name from the hero code and loads it.
	/// </summary>
	public static void SetHeroThumb (UITexture uiTexture, uint heroCode, bool isPersonCode=false, UIDrawCall.Clipping cliping=UIDrawCall.Clipping.AlphaClip)
	{
		SetHeroThumb (uiTexture, GetHeroThumbSpriteName(heroCode, isPersonCode), cliping);
	}
	
	/// <summary>
	/// Loads the material "HeroThumb/&lt;name&gt;&lt;suffix&gt;" and uses its _MainTex. When the
	/// widget has a shader, the shader's name prefix (AlphaClip, SoftClip or anything else)
	/// overrides cliping, and the suffix is "_AlphaClip", "_SoftClip" or nothing. A null uiTexture
	/// is ignored.
	/// </summary>
	public static void SetHeroThumb (UITexture uiTexture, string heroThumbSpriteName, UIDrawCall.Clipping cliping = UIDrawCall.Clipping.AlphaClip)
	{
		if (uiTexture == null)
		{
			return;
		}
		if (uiTexture.shader != null)
		{
			if (uiTexture.shader.name.StartsWith ("AlphaClip"))
			{
				cliping						= UIDrawCall.Clipping.AlphaClip;
			}
			else if (uiTexture.shader.name.StartsWith ("SoftClip"))
			{
				cliping						= UIDrawCall.Clipping.SoftClip;
			}
			else
			{
				cliping						= UIDrawCall.Clipping.None;
			}
		}
		
		string clippingStr 					= string.Empty;
		if (cliping == UIDrawCall.Clipping.AlphaClip)
		{
			clippingStr 					= "_AlphaClip";
		}
		else if (cliping == UIDrawCall.Clipping.SoftClip)
		{
			clippingStr 					= "_SoftClip";
		}
		
		uiTexture.material 					= ResourcesBundle.Load (string.Format("HeroThumb/{0}{1}", heroThumbSpriteName, clippingStr), 
		                                                typeof(Material)) as Material;
		uiTexture.mainTexture 				= uiTexture.material.GetTexture("_MainTex");
		
		if (uiTexture.mainTexture != null)
		{
			// 이미지 파일이 원본 비율과 다른경우 겹침을 방지하기 위해 uvRect설정
			AdjustUvRectToRegularRatio(uiTexture);
		}
		else
		{
			Debug.LogError ( string.Format("SetHeroThumb mainTexture is null. {0}", heroThumbSpriteName) );
		}
	}
	
	/// <summary>
	/// Uses the same clipping rules as SetHeroThumb for materials under "Hero_Picture/", without
	/// the UV adjustment or the missing-texture log.
	/// </summary>
	public static void SetHeroPicture (UITexture uiTexture, string name, UIDrawCall.Clipping cliping)
	{
		if (uiTexture == null)
		{
			return;
		}
		if (uiTexture.shader != null)
		{
			if (uiTexture.shader.name.StartsWith ("AlphaClip"))
			{
				cliping						= UIDrawCall.Clipping.AlphaClip;
			}
			else if (uiTexture.shader.name.StartsWith ("SoftClip"))
			{
				cliping						= UIDrawCall.Clipping.SoftClip;
			}
			else
			{
				cliping						= UIDrawCall.Clipping.None;
			}
		}
		
		string clippingStr 					= string.Empty;
		if (cliping == UIDrawCall.Clipping.AlphaClip)
		{
			clippingStr 					= "_AlphaClip";
		}
		else if (cliping == UIDrawCall.Clipping.SoftClip)
		{
			clippingStr 					= "_SoftClip";
		}
		
		uiTexture.material 					= ResourcesBundle.Load (string.Format("Hero_Picture/{0}{1}", name, clippingStr), 
		                                                typeof(Material)) as Material;
		uiTexture.mainTexture 				= uiTexture.material.GetTexture("_MainTex");
	}
	
	/// <summary>
	/// Uses the same clipping rules for materials under "Item/", and logs when the material has no
	/// main texture.
	/// </summary>
	public static void SetItemIcon (UITexture uiTexture, string image_code, UIDrawCall.Clipping cliping=UIDrawCall.Clipping.AlphaClip)
	{
		if (uiTexture == null)
		{
			return;
		}
		if (uiTexture.shader != null)
		{
			if (uiTexture.shader.name.StartsWith ("AlphaClip"))
			{
				cliping						= UIDrawCall.Clipping.AlphaClip;
			}
			else if (uiTexture.shader.name.StartsWith ("SoftClip"))
			{
				cliping						= UIDrawCall.Clipping.SoftClip;
			}
			else
			{
				cliping						= UIDrawCall.Clipping.None;
			}
		}
		
		string clippingStr 					= string.Empty;
		if (cliping == UIDrawCall.Clipping.AlphaClip)
		{
			clippingStr 					= "_AlphaClip";
		}
		else if (cliping == UIDrawCall.Clipping.SoftClip)
		{
			clippingStr 					= "_SoftClip";
		}
		
		uiTexture.material 					= ResourcesBundle.Load (string.Format("Item/{0}{1}", image_code, clippingStr), typeof(Material)) as Material;
		uiTexture.mainTexture 				= uiTexture.material.GetTexture("_MainTex");
		
		if (uiTexture.mainTexture == null)
		{
			Debug.LogError ( string.Format("Can not find the image that corresponds to the image code : {0}", image_code) );
		}
	}
	
	/// <summary>
	/// Matches exact landscape screen sizes to iPhone models; any other size, portrait included,
	/// gives an empty string.
	/// </summary>
	public static string GetIphonePlatform()
	{
		if (Screen.width == 960 && Screen.height == 640)
		{
			return "4";
		}
		else if (Screen.width == 1136 && Screen.height == 640)
		{
			return "5";
		}
		else if (Screen.width == 1334 && Screen.height == 750)
		{
			return "6";
		}
		else if (Screen.width == 1920 && Screen.height == 1080) //iPhone 6 Plus
		{
			return "6+";
		}
		
		return string.Empty;
	}
	
	public static string GetIPadPlatform()
	{
		if (Screen.width == 1024 && Screen.height == 768)
		{
			return "Ipad";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// DEV builds always get DEV and QA builds get QA; otherwise the country code from OptionConfig
	/// decides, and unlisted codes fall back to Global.
	/// </summary>
	public static Server GetCurrentServer()
	{
		if (BuildConfig._config == BuildConfig.Config.DEV)
		{
			return Server.DEV;
		}
		else if (BuildConfig._isQA)
		{
			return Server.QA;
		}
		
		string mcc = OptionConfig.GetServerMCC();
		switch (mcc)
		{
		case "KR":
			return Server.Asia;
		case "CN":
			return Server.Asia;
		case "JP":	
			return Server.Asia;
		case "US":	
			return Server.Global;
		case "HK":	
		case "MO":	
		case "SG":	
		case "PH":	
		case "IN":	
			return Server.Asia;
		case "SE":	
		case "IT":	
		case "CA":	
		case "AU":
		case "NZ":
		case "TR":
		case "AE":
		case "KW":
		case "NL":
		case "SA":
			return Server.Global;
		default:
			return Server.Global;
		}
	}
	
	/// <summary>
	/// Gives a country code for a server name: "Global" yields "SE" and "Asia" yields "HK", which
	/// GetCurrentServer maps back to Global and Asia. Unknown names give an empty string.
	/// </summary>
	public static string GetServerMCC(string serverName)
	{
		switch (serverName) {
		case "Korea":
			return "KR";				
		case "China":
			return "CN";
		case "Japan":
			return "JP";
		case "Global":
			return "SE";
		case "Asia":
			return "HK";
		default:
			return string.Empty;
		}
	}
	
	public static void Partytrack_sendPayment (string pid)
	{
	}
	
	/// <summary>
	/// Reports a purchase under the name resolved from pid; a null or empty pid sends nothing.
	/// </summary>
	public static void IGAW_sendPayment (string pid)
	{
		if(pid != null && pid.Length > 0)
		{
			IgaworksUnityPluginAOS.Adbrix.buy( HtPID.GetNameFromPID(pid).ToString());
		}
	}

	/// <summary>
	/// Shows msg in the basic message box as its single text argument, with no result handler.
	/// </summary>
	public static void MsgBox(string msg)
	{
		CommonUi._basicMsgBox.Activate((BasicMsgBox.ResultHandler)null, 901, new string[] {msg}, null, null);
	}
	/// <summary>
	/// Upper-cases c and tests it against the range between Alphabet.A and Alphabet.Z, in whichever
	/// order the two are declared.
	/// </summary>
	public static bool IsAlphabet(char c)
	{
		c = Char.ToUpper(c);
		
		if (Math.Min( (int)(Alphabet.A), (int)(Alphabet.Z) ) <= c && c <= Math.Max((int)(Alphabet.A), (int)(Alphabet.Z)))
			return true;
		
		return false;
	}
	
}
