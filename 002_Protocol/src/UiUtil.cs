using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Helpers for UI objects: layers, scroll views, item polish, skill and picture panels.
/// </summary>
public class UiUtil
{
	/// <summary>
	/// The Unity layer of camera Camera_i_j, as UI_i_j.
	/// </summary>
	public enum LayerName
	{
		UI_0_0 = 9,
		UI_1_0 = 14,
		UI_2_0 = 19,
	}

	/// <summary>
	/// The page a page was opened over, while one is; a stage page change clears it.
	/// </summary>
	public static GameObject PreviousPage = null;

	public static void SetUiLayer(Transform tr, int unityLayerNo)
	{
		Util.SetLayer(tr, unityLayerNo);
	}

	/// <summary>
	/// Gives every scroll view of the page the component that undoes the root's screen-ratio
	/// stretch on its items.
	/// </summary>
	public static void ProcessScrollViewComponent(Transform pageTr, GameObject root)
	{
		foreach (UIScrollView scrollView in pageTr.GetComponentsInChildren<UIScrollView>(true))
		{
			if (scrollView.GetComponent<ScrollViewScreenRateComponent>() != null)
				continue;

			ScrollViewScreenRateComponent rateCmpt = scrollView.gameObject.AddComponent<ScrollViewScreenRateComponent>();
			rateCmpt.movement = scrollView.movement;
			rateCmpt._controlRate = root.transform.localScale.x;
		}
	}

	/// <summary>
	/// The gain of the first stat over the second, e.g. "(+12)"; empty when there is none.
	/// </summary>
	public static string GetInterval(string stat, string baseStat)
	{
		double interval = Convert.ToDouble(stat, CultureInfo.InvariantCulture) - Convert.ToDouble(baseStat, CultureInfo.InvariantCulture);
		if (interval == 0)
			return string.Empty;

		return string.Format(CultureInfo.InvariantCulture, "({0:+0.##;-0.##})", interval);
	}

	public static float GetMaxSpriteDimensionWidth(Transform tr)
	{
		float width = 0.0f;
		foreach (UISprite sprite in tr.GetComponentsInChildren<UISprite>(true))
			width = Mathf.Max(width, sprite.width);

		return width;
	}

	/// <summary>
	/// Reads the item node's polish children: &lt;polish type="" value="" grade=""/&gt;.
	/// </summary>
	public static List<Polish> GetPolishDataFromXml(XmlNode itemNode)
	{
		List<Polish> polishList = new List<Polish>();
		foreach (XmlNode polishNode in itemNode.SelectNodes("polish"))
		{
			Polish polish = new Polish();
			polish.Type = Convert.ToInt32(polishNode.Attributes["type"].Value);
			polish.Value = Convert.ToInt32(polishNode.Attributes["value"].Value);
			polish.Grade = Convert.ToInt32(polishNode.Attributes["grade"].Value);
			polishList.Add(polish);
		}

		return polishList;
	}

	/// <summary>
	/// Code 0 hides the skill panel; any other fills its name and description from db_skill.
	/// </summary>
	public static void SetSkillInfo(GameObject skillInfoGo, uint skillCode)
	{
		skillInfoGo.SetActive(skillCode != 0);
		if (skillCode == 0)
			return;

		skillInfoGo.transform.Find("Label_SkillName").GetComponent<UILabel>().text = TableData.GetStr("db_skill", skillCode.ToString(), "name");
		skillInfoGo.transform.Find("Label_SkillDesc").GetComponent<UILabel>().text = BattleUi.MakeNGUIColorText(TableData.GetStr("db_skill", skillCode.ToString(), "desc"));
	}

	/// <summary>
	/// Fills a hero picture cell: grade background, picture and hero name.
	/// </summary>
	public static void SetPictureUI(GameObject go, int heroCode)
	{
		go.transform.Find("Sprite_Bg").GetComponent<UISprite>().spriteName = Util.GetHeropicBgSpriteName(heroCode.ToString());
		Util.SetHeroPicture(go.transform.Find("Texture_Pic").GetComponent<UITexture>(), string.Format("heropic{0}", Util.GetThreeFiguresHeroPersonCodeStr((uint)heroCode)), UIDrawCall.Clipping.AlphaClip);
		go.transform.Find("Label_Name").GetComponent<UILabel>().text = TableData.GetStr("db_hero", heroCode.ToString(), "name");
	}
}
