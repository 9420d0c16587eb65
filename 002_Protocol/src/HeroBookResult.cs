/*
 * Opens picture tooltips for the book page. SelectThumb turns a thumbnail's grade into a digit and
 * builds a picture id from it. RequestPictureInfo shows a tooltip at the book's left position for
 * mapped hero buttons. ReceivePictureInfo reacts to a server reply by opening a tooltip only when
 * the result reads "success".
 */
using UnityEngine;
using System.Xml;

public partial class HeroBook
{
	private void SelectThumb(BookThumbCell selectThumb)
	{
        // 히어로의 등급과 타입을 확인하여 그룹으로 박스 삼을 떄 사용함.
        int groupKey = 0;

        switch (selectThumb.Grade)
        {
            case "E":
                groupKey = 1;
                break;
            case "D":
                groupKey = 2;
                break;
            case "C":
                groupKey = 3;
                break;
            case "B":
                groupKey = 4;
                break;
            case "A":
                groupKey = 5;
                break;
            case "S":
                groupKey = 6;
                break;
            case "SS":
                groupKey = 7;
                break;
        }

        // The id is the code, a literal 0, then the key: code "105" with grade "B" gives "10504".
        string pictureId = string.Format("{0}0{1}", selectThumb.PersonCode, groupKey);

		// Clearing first keeps earlier tooltips from stacking under the anchor.
		CommonUi.TooltipClear();

		CommonTooltip tooltip = new CommonTooltip();
		tooltip.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, Vector3.zero, true, true);
		tooltip.SetFramePictureInfo(new CommonPictureInfo(), null, pictureId);
	}

	private void RequestPictureInfo(GameObject obj)
	{
		if (_btnHeroPicInfoDic.ContainsKey(obj) == false) return;

		// The existing tooltips are cleared only when a PictureInfo object already sits under the
		// tooltip anchor.
		if (_bookPage.GetUIObject().transform.Find("Anchor/Tooltips/PictureInfo") != null)
        {
			CommonUi.TooltipClear();
        }

		Vector3 tooltipPos = CommonUi._bookLeftPos;
		
		CommonTooltip tooltip = new CommonTooltip();
		tooltip.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, tooltipPos, true, true);
		tooltip.SetFramePictureInfo(new CommonPictureInfo(), null, _btnHeroPicInfoDic[obj]);
	}

	private void ReceivePictureInfo(XmlDocument outputDoc)
	{
		XmlNode outputNode = outputDoc.DocumentElement;
		
		// Reads the text of the result element; if that element is missing, the indexer returns
		// null and the access throws.
		string result = outputNode["result"].FirstChild.Value;
		
		if (result == "success")
		{
			XmlNode heroNode = outputNode["hero"];

			Vector3 tooltipPos = CommonUi._bookLeftPos;

			CommonTooltip tooltip = new CommonTooltip();
			tooltip.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, tooltipPos, true, true);
		}
	}
}
