// Input:  <package type="x_input" version="protocol version" nid="user nid" token="login token"> <x .../> </package>
// Output: <package type="x_output"> <result>success|word</result> <user nid sid level gold silver food food_max
//         food_update_time food_update_interval scoch_stone symbol><cherry exp1 .. str/></user> <x .../> </package>
namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// What every call shares: the input header, the reply's user node and the result check.
	/// </summary>
	public class Common
	{
		/// <summary>
		/// Returns the package node that the call's own elements go under.
		/// </summary>
		public static XmlNode WriteInputHeader (XmlDocument inputDoc, string type, bool writeToken, bool writeVersion)
		{
			inputDoc.AppendChild (inputDoc.CreateXmlDeclaration ("1.0", "UTF-8", null));
			XmlElement package = inputDoc.AppendChild (inputDoc.CreateElement ("package")) as XmlElement;
			package.SetAttribute ("type", type);
			if (writeVersion) package.SetAttribute ("version", global::Version.GetProtocolVersion ());
			if (writeToken)
			{
				package.SetAttribute ("nid", GameData._userData._userNid);
				package.SetAttribute ("token", GameData._loginToken);
			}
			return package;
		}

		/// <summary>
		/// The input of the call name: the header and, given attributes (name, value, ...), an element of
		/// that name carrying them.
		/// </summary>
		public static XmlDocument MakeInput (string name, params string[] attrs)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = WriteInputHeader (inputDoc, name + "_input", true, true);
			if (attrs.Length > 0)
			{
				XmlElement element = command.AppendChild (inputDoc.CreateElement (name)) as XmlElement;
				for (int i = 0; i < attrs.Length; i += 2)
					element.SetAttribute (attrs[i], attrs[i + 1]);
			}
			return inputDoc;
		}

		/// <summary>
		/// A battle end input: the attributes, then the battle's init, user selection and result
		/// documents whole.
		/// </summary>
		public static XmlDocument MakeBattleEndInput (string name, XmlDocument initDoc, XmlDocument userSelRtsDoc, XmlDocument resultDoc, params string[] attrs)
		{
			XmlDocument inputDoc = MakeInput (name, attrs);
			XmlElement element = inputDoc.DocumentElement[name];
			AppendDoc (element, "battle_init", initDoc);
			AppendDoc (element, "user_sel_rts", userSelRtsDoc);
			AppendDoc (element, "battle_result", resultDoc);
			return inputDoc;
		}

		/// <summary>
		/// Copies the attributes the reply carries; missing ones keep their value. raiseEvent tells the
		/// pages through CommonUpdateUserInfo.
		/// </summary>
		public static void UpdateUserInfo (XmlNode userNode, bool raiseEvent)
		{
			if (userNode == null) return;

			UserData user = GameData._userData;
			foreach (XmlAttribute a in userNode.Attributes)
			{
				switch (a.Name)
				{
				case "nid":						user._userNid = a.Value; break;
				case "sid":						user._userSid = a.Value; break;
				case "level":					user._level = Convert.ToInt32 (a.Value); break;
				case "gold":					user._gold = Convert.ToInt32 (a.Value); break;
				case "silver":					user._silver = Convert.ToInt32 (a.Value); break;
				case "food":					user._food = Convert.ToInt32 (a.Value); break;
				case "food_max":				user._foodMax = Convert.ToInt32 (a.Value); break;
				case "food_update_time":		user._foodUpdateTime = Convert.ToInt64 (a.Value); break;
				case "food_update_interval":	user._foodUpdateInterval = Convert.ToInt32 (a.Value); break;
				case "scoch_stone":				user.ScochStone = Convert.ToInt32 (a.Value); break;
				case "symbol":					user._symbolIndex = Convert.ToInt32 (a.Value); break;
				}
			}

			XmlNode cherryNode = userNode["cherry"];
			if (cherryNode != null)
			{
				foreach (XmlAttribute a in cherryNode.Attributes)
					user.SetCherry ((GameData.Cherry)Enum.Parse (typeof (GameData.Cherry), a.Name, true), Convert.ToUInt32 (a.Value));
			}

			if (raiseEvent) Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CommonUpdateUserInfo, userNode);
		}

		/// <summary>
		/// Checks the reply type; on "success" updates the user node and returns true, any other result
		/// word goes to the developer error popup.
		/// </summary>
		public static bool IsSuccess (XmlDocument outputDoc, string type)
		{
			string resultWord = GetResult (outputDoc, type);
			if (resultWord == "success")
			{
				UpdateUserInfo (outputDoc.DocumentElement["user"], false);
				return true;
			}
			SetErrorPopup (resultWord);
			return false;
		}

		/// <summary>
		/// Checks the reply type and gives its result word.
		/// </summary>
		public static string GetResult (XmlDocument outputDoc, string type)
		{
			XmlNode node = outputDoc.DocumentElement;
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == type, string.Empty);
			return node["result"].FirstChild.Value;
		}

		/// <summary>
		/// On success take gets the reply's child of that name (when take is given), then the
		/// listeners get the reply.
		/// </summary>
		public static void RaiseIfSuccess (XmlDocument outputDoc, string type, Pj1.GameEvent gameEvent, string child = null, Action<XmlNode> take = null)
		{
			if (!IsSuccess (outputDoc, type))
				return;
			if (take != null)
				take (outputDoc.DocumentElement[child]);
			Pj1._gameMgr.OnGameEvent (gameEvent, outputDoc);
		}

		/// <summary>
		/// As RaiseIfSuccess for a reply with prizes: the hero, item and card lists it carries are set first.
		/// </summary>
		public static void RaisePrizeIfSuccess (XmlDocument outputDoc, string type, Pj1.GameEvent gameEvent)
		{
			if (!IsSuccess (outputDoc, type))
				return;
			XmlNode node = outputDoc.DocumentElement;
			HeroUpdate.SetHeroList (node["herolist"]);
			ItemList.SetItemList (node["itemlist"]);
			ItemList.SetCardList (node["cardlist"]);
			Pj1._gameMgr.OnGameEvent (gameEvent, outputDoc);
		}

		public static void SetErrorPopup (string resultWord)
		{
			string msg = string.Empty;
			switch (resultWord) {
			case "invalid" :
				msg = "invalid : 비정상 입력값"; 
				break;
			case "token_failed" :
				msg = "token_failed : 인증 실패, 로그인 화면으로 돌아갈 것"; 
				break;
			case "database error" : 
				msg = "database error = 데이터베이스 관련 에러";
				break;
			default :
				msg = "Unkonwn Result Code. " + resultWord;
				break;
			}
			CommonUi.SetDevErrorPopup (msg);
		}

		/// <summary>
		/// A battle document goes in whole under an element of the given name; a missing one (a give-up
		/// before the battle ended) leaves the element empty.
		/// </summary>
		public static void AppendDoc (XmlElement parent, string name, XmlDocument doc)
		{
			XmlNode child = parent.AppendChild (parent.OwnerDocument.CreateElement (name));
			if (doc != null && doc.DocumentElement != null)
				child.AppendChild (parent.OwnerDocument.ImportNode (doc.DocumentElement, true));
		}
	}
}
