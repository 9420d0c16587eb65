/*
 * Buys food with gold or friend points and keeps the food purchase timer in step with the server.
 * MakeInput names the currency by the attribute it writes, gold or friend_point, and passes the
 * price text as given. On success, ProcessOutput refreshes user info, copies user/food_buy into
 * GameData._cashData and raises the game event. A time_mismatch result re-requests server time
 * instead of showing an error.
 */
namespace Protocol
{
	using System;
	using System.Xml;
	using UnityEngine;

	public class FoodBuy
	{
		public FoodBuy () {}

		public static XmlDocument MakeInput (string foodType, string price, bool isFpoint = false)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "food_buy_input", true, true);

			XmlElement food_buy = command.AppendChild (inputDoc.CreateElement ("food_buy")) as XmlElement;
			food_buy.SetAttribute ("type", foodType);
			// For example, isFpoint true with price "10" writes friend_point="10" and no gold
			// attribute at all.
			food_buy.SetAttribute (isFpoint ? "friend_point" : "gold", price);

			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "food_buy_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				Common.UpdateUserInfo(node["user"], false);

				SetFoodBuyTime (node.SelectSingleNode ("user/food_buy"));

				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FoodBuyOutput, outputDoc);
			}
			else if (resultWord == "time_mismatch")
			{
				ServerTimeInfo.Request();
			}
			else 
			{
				string msg = string.Empty;
				switch (resultWord) {
				case "invalid" :
					msg = "invalid : 기타잘못된 경우"; 
					break;
				case "token_failed" :
					msg = "token_failed : 인증 실패, 로그인 화면으로 돌아갈 것"; 
					break;
				case "not_enough_gold" :
					msg = "금화 부족";
					break;
				case "invalid_gold" :
					msg = "잘못된 금화 액수";
					break;
				default :
					msg = "Unkonwn Result Code. " + resultWord;
					break;
				}
				CommonUi.SetDevErrorPopup (msg);
			}
		}

		public static void SetFoodBuyTime (XmlNode foodBuyTimeNode)
		{
			// A missing food_buy node leaves the stored last time and interval unchanged; if it
			// exists, both attributes must be present and numeric or Convert throws.
			if (foodBuyTimeNode != null)
			{
				GameData._cashData.FoodBuyLastTime = Convert.ToInt64 (foodBuyTimeNode.Attributes ["last_time"].Value);
				GameData._cashData.FoodBuyInterval = Convert.ToInt32 (foodBuyTimeNode.Attributes ["interval"].Value);
			}
		}
	}
}
