using System;
using System.Collections.Generic;
using System.Xml;


public class CommonPrize {
	// 서버의 prize_type은 integer값이고 강화석같은 경우는 302(prize_type) 3(value)이다. 따라서 클라에서도 integer로 관리하면 타입구분이 용이해 진다.
	public enum CommonType {
		Invalid 	= 00,
		Gold 		= 01,
		Silver 		= 02,
		Food 		= 03,
		Fpoint 		= 04,
		Stone 		= 05,
		Cherry 		= 06,
		Card 		= 07,

		Cherry_Ran 	= 101,
		Cherry_Str 	= 111,
		Cherry_Spd 	= 112,
		Cherry_Spr 	= 113,
		Cherry_Int 	= 114,
		Cherry_Vit 	= 115,
		Cherry_Exp 	= 121,

		Pic_Fixed 	= 201,
		Pic_Ran 	= 202,
		Pic_Normal 	= 211,
		Pic_Advanced= 212,
		Pic_E 		= 221,
		Pic_D 		= 222,
		Pic_C 		= 223,
		Pic_B 		= 224,
		Pic_A 		= 225,
		Pic_S 		= 226,


		Item_Fixed 	= 301,
		Item_Ran 	= 302,
		Item_하급 	= 321,
		Item_일반 	= 322,
		Item_마법 	= 323,
		Item_희귀 	= 324,
		Item_전설 	= 325,
		Item_신물 	= 326,

		Item_하급이상= 331,
		Item_일반이상= 332,
		Item_마법이상= 333,
		Item_희귀이상= 334,
		Item_전설이상= 335,
		Item_신물이상= 336,

		Item_하급착렙= 341,
		Item_일반착렙= 342,
		Item_마법착렙= 343,
		Item_희귀착렙= 344,
		Item_전설착렙= 345,
		Item_신물착렙= 346,

		Heropack 	= 347,
		Hero 		= 348,
		Etc 		= 349,
	}

	// 각종 보상의 부가 정보를 위함 (아이템착용레벨 하급이상, 마법이상 등)
	public enum ParamType {
		count = 0, // 획득 갯수 등
		code,  	 // 상품코드(캐릭터등)
		id,      // id는 item_stock_skill등에 매칭되는 id필드
		param1,  // other
	}

	private Dictionary<ParamType, int> _paramDic = new Dictionary<ParamType, int>();

	public CommonPrize() {}

	/// <summary>
	/// Absent attributes default to 0, so a prize without "code" becomes Invalid; a present but
	/// non-numeric value throws.
	/// </summary>
	public CommonPrize(XmlNode prizeNode) {
		int t = 0, cnt = 0, p = 0;

		if (prizeNode.Attributes["code"] != null)
			t = System.Convert.ToInt32(prizeNode.Attributes["code"].Value);

        if (prizeNode.Attributes["count"] != null)
		    cnt = System.Convert.ToInt32(prizeNode.Attributes["count"].Value);

		if (prizeNode.Attributes["param1"] != null)
			p = System.Convert.ToInt32(prizeNode.Attributes["param1"].Value);

		// set
		Type = (CommonType)t;
		AddParam(ParamType.count, cnt);
		AddParam(ParamType.param1, p);
	}
	
	public CommonType Type { get; set; }

	/// <summary>
	/// Covers codes 301 to 346 inclusive, so Heropack (347), Hero and Etc are not items.
	/// </summary>
	public bool IsItem {
		get {
			bool b = false;

			if ( (int)Type >= 301 && (int)Type <= 346 ) {
				b = true;
			}

			return b;
		}
	}

	/// <summary>
	/// Covers codes 201 to 226 inclusive.
	/// </summary>
	public bool IsPicture {
		get {
			bool b = false;

			if ( (int)Type >= 201 && (int)Type <= 226 ) {
				b = true;
			}

			return b;
		}
	}

	public void AddParam(ParamType pType, int value) {
		_paramDic[pType] = value;
	}

	// 파람이 없을때는 일단 0을 리턴하자.
	// count 파람이 0개 일리는 없으니 0이 오면 체크해보면 된다.
	public int GetParam(ParamType pType) {
		// it may not exist eg) count for item
		int ret = 0;
		if ( _paramDic.ContainsKey(pType) ) {
			ret = _paramDic[pType];
		}

		return ret;
	}

	/// <summary>
	/// These properties are separate from the param dictionary; GetParam(ParamType.param1) does not
	/// read Param1.
	/// </summary>
	public int Param1 { get; set; }
	public int Param2 { get; set; }
	public int Param3 { get; set; }
}
