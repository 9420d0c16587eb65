/*
 * Claims the prize for event ID 1 and applies the reply. MakeInput writes the standard header and
 * an event_prize_acquire element whose event_id is fixed at 1. On success, ProcessOutput marks the
 * survey done, refreshes user info from the user node and raises CBTsurveyOutput. already_acquired
 * also marks it done, then shows message box 999; other codes open a developer error popup.
 */
using System;
using System.Xml;
using UnityEngine;

//==================================================================================================
//==================================================================================================
namespace Protocol
{
    //==================================================================================================
	//==================================================================================================
	public class CbtSurvey
	{
		//==================================================================================================
		public static XmlDocument MakeInput()
		{
            XmlDocument inputDoc = new XmlDocument();
            XmlNode rootNode = Common.WriteInputHeader(inputDoc, "event_prize_acquire_input", true, true);
			// AppendChild returns the node it added, which is the element just created, so the
			// cast yields that element.
			XmlNode eventPrizeAcquireNode = rootNode.AppendChild( inputDoc.CreateElement("event_prize_acquire") );
            (eventPrizeAcquireNode as XmlElement).SetAttribute("event_id", "1");

            return inputDoc;
		}

        public static void ProcessOutput(XmlDocument outputDoc)
		{
			XmlNode rootNode = outputDoc.DocumentElement;
			Util.Assert( rootNode.Attributes.GetNamedItem("type").Value == "event_prize_acquire_output", String.Empty );

			string resultCodeStr = rootNode["result"].FirstChild.Value;

			if( resultCodeStr == "success" )
			{
                // Marked done before the user update, so the flag is set even if that update
                // throws.
                OptionConfig.SetCbtSurvey(true);
                Common.UpdateUserInfo(rootNode["user"], false);
                Pj1._gameMgr.OnGameEvent( Pj1.GameEvent.CBTsurveyOutput, outputDoc );
			}
            else if ( resultCodeStr == "already_acquired")
            {
                // Marks the survey done without updating user info or raising an event.
                OptionConfig.SetCbtSurvey(true);
                CommonUi._basicMsgBox.Activate( null, 999 );
			}
			else
			{
				string resultMsg = string.Empty;
                
				switch( resultCodeStr )
				{
					// Same code-to-text mapping as in AttendanceCheck.
					case "invalid":			resultMsg = "invalid : 비정상 입력값"; break;
					case "token_failed":	resultMsg = "token_failed : 인증 실패, 로그인 화면으로 돌아갈 것"; break;
					case "verify_fail":		resultMsg = "검증 실패"; break;
					default:				resultMsg = "Error : " + resultCodeStr; break;
				}

                CommonUi.SetDevErrorPopup(resultMsg);
			}
		}
	}
}
