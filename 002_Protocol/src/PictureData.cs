/*
 * Tracks owned hero pictures, each matched by a string id or code, along with purchase timing and
 * the silver cost of grade-ups. Integer codes and ids passed in are compared as their decimal
 * strings. CanCall checks a picture code against the heroes in GameData._heroData.
 */
using System;
using System.Collections.Generic;

public class PictureData {

	public class HeroPic {
		public bool canCall = false;
		public bool isNew = true;
		public string id = string.Empty;
		public string code = string.Empty;

		/// <summary>
		/// Copies field by field; strings are immutable, so the copy is independent of the source.
		/// </summary>
		public PictureData.HeroPic Copy() {
			return new PictureData.HeroPic { 
				canCall = this.canCall,
				isNew = this.isNew,
				id = this.id,
				code = this.code
			};
		}
	}

	public List<PictureData.HeroPic> _heroPicList = new List<PictureData.HeroPic>();

	public double next_time = 0;
	public int interval = 0;
	public int cost_silver = 0;
	public int cost_gold = 0;

	public double lastBuyGoldTime = 0;

	int _buyGoldTimeInterval = 0;
	public int buyGoldTimeInterval {
		get { return _buyGoldTimeInterval; }
		set {
			_buyGoldTimeInterval = value;
			// Each assignment adds the new interval to lastBuyGoldTime, so setting 60 twice moves
			// it forward by 120.
			lastBuyGoldTime += _buyGoldTimeInterval;
		}
	}

	public bool New { get; set; }

	public void Remove(PictureData.HeroPic pic) {
		Remove(pic.id);
	}

	public void Remove(string id) {
		for ( int i = 0; i < _heroPicList.Count; i++ ) {
			if ( _heroPicList[i].id == id ) {
				// Only the first picture with this id is removed.
				_heroPicList.RemoveAt(i);
				break;
			}
		}
	}

	public int cost_silver_grade_e_consume = 0;
	public int cost_silver_grade_d_consume = 0;
	public int cost_silver_grade_c_consume = 0;
	public int cost_silver_grade_b_consume = 0;
	public int cost_silver_grade_a_consume = 0;
	public int cost_silver_grade_s_consume = 0;

	public int GetCostGradeUp(uint heroCode) { 
		// Only the last two decimal digits select the grade: 10503 % 100 = 3 gives the C cost.
		// Values outside 1 to 6 assert and return 0.
		heroCode %= 100;
		switch ( heroCode ) { 
		case 1:
			return cost_silver_grade_e_consume;
		case 2:
			return cost_silver_grade_d_consume;
		case 3:
			return cost_silver_grade_c_consume;
		case 4:
			return cost_silver_grade_b_consume;
		case 5:
			return cost_silver_grade_a_consume;
		case 6:
			return cost_silver_grade_s_consume;
		default:
			Util.Assert(false, string.Empty);
			break;
		}
		return 0;
	}

	public string GetPicIdInPicList(string heroCode) {
		foreach ( PictureData.HeroPic hero in _heroPicList ) {
			if ( hero.code == heroCode ) {
				return hero.id;
			}
		}
		return string.Empty;
	}

	public int GetCount(int code, bool personCode = false) {
		int count = 0;
		for ( int i = 0; i < _heroPicList.Count; i++ ) {
			if ( false == personCode ) {
				if ( _heroPicList[i].code == code.ToString() ) {
					count++;
				}
			}
			else {
				// In person mode both codes are reduced through Util.GetHeroPersonCode before
				// comparing, so different codes that share a person code all count.
				uint ourPersonCode = Util.GetHeroPersonCode(_heroPicList[i].code.ToString());
				uint inputPersonCode = Util.GetHeroPersonCode(code.ToString());
				if ( ourPersonCode == inputPersonCode ) {
					count++;
				}
			}

		}
		return count;
	}

	public bool _isRecieved = false;

	public PictureData.HeroPic GetHeroPic(int id) {
		for ( int i = 0; i < _heroPicList.Count; i++ ) {
			if ( _heroPicList[i].id == id.ToString() ) {
				return _heroPicList[i];
			}
		}
		return null;
	}

	public PictureData.HeroPic GetHeroPicFromCode(int code) {
		for ( int i = 0; i < _heroPicList.Count; i++ ) {
			if ( _heroPicList[i].code == code.ToString() ) {
				return _heroPicList[i];
			}
		}

		return null;
	}

	public void SetNew(bool isNew = false) {
		for ( int i = 0; i < _heroPicList.Count; i++ ) {
			_heroPicList[i].isNew = isNew;
		}
	}

	public bool IsNew( int code = -1 ) {

		// While the tutorial manager exists and the server tutorial step is below CompleteGame,
		// nothing is reported as new. A code of -1 means any picture.
		if ( Pj1._tutorialMgr != null ) {
			if ( TutorialGlobalData._outGame_Tutorial_Server_Step < (int)TutorialStep.CompleteGame ) {
				return false;
			}
		}

		bool isNewResult = false;

		for ( int i = 0; i < _heroPicList.Count; i++ ) {

			if ( code != -1 ) {
				if ( _heroPicList[i].code == code.ToString() && _heroPicList[i].isNew ) {
					isNewResult = true;
					break;
				}
			}
			else { 
				if ( _heroPicList[i].isNew ) {
					isNewResult = true;
					break;
				}
			}
		}

		return isNewResult;
	}

	public bool CanCall(int code) {
			
		// Codes are compared without their last two digits: 12345 becomes 123 and matches a hero
		// code such as 12301.
		code /= 100;
		
		bool exist = false;

		// 정규
		foreach ( HeroData.Hero hero in GameData._heroData._regularHeroDataList ) {
			if ( hero._code / 100 == code ) { 
				return false;
			}

			exist = true;
		}

		// 비정규
		foreach ( HeroData.Hero hero in GameData._heroData._irregularHeroDataList ) {
			if ( hero._code / 100 == code ) { 
				return false;
			}

			exist = true;
		}

		// Returns true only when at least one hero exists in either list and none matches; with
		// both lists empty it returns false.
		return exist;
	}

	public bool CanCallFromId(int id) {
		// The id must exist in _heroPicList; otherwise GetHeroPic returns null and reading code
		// throws.
		int code = System.Convert.ToInt32(GetHeroPic(id).code);
		bool canCall = CanCall(code);
		return canCall;
	}
}
