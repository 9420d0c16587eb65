/*
 * Maps numeric codes to fixed display labels: class types 1 to 4 and friendship levels 0 to 5.
 */
using UnityEngine;

public class StrUtil {
	
	public static string GetClassName(int classType)
	{
		string returnString = string.Empty;

		// Any other code calls Util.Assert(false); if that call returns, the method returns an
		// empty string.
		switch(classType)
		{
		case 1:
			returnString = "기사";
			break;
			
		case 2:
			returnString = "궁수";
			break;
			
		case 3:
			returnString = "법사";
			break;
			
		case 4:
			returnString = "보조";
			break;
			
		default:
			Util.Assert(false);
			break;
		}
		
		return returnString;
	}
	
	
	public static string GetFriendshipLevelByname(int fsLevel)
	{
		string str = string.Empty;
		
		switch(fsLevel)
		{
		case 0:
			str = "0임";
			break;
			
		case 1:
			str = "교류";
			break;
			
		case 2:
			str = "우방";
			break;
			
		case 3:
			str = "화친";
			break;
			
		case 4:
			str = "동맹";
			break;
			
		case 5:
			str = "혈맹";
			break;
			
		default:
			Util.Assert(false);
			break;
		}
		
		return str;
	}
}
