/*
 * Fills a result-screen icon for a hero picture prize: Param1 is the hero code, and the grade
 * sprite, background sprite and thumbnail names are built from it before the unlock_picture child
 * is shown.
 */
using UnityEngine;

public class PicturePrizeIcon : ResultPrizeIcon
{
	// Method
	public PicturePrizeIcon()
	{
	}
	
	// Draw
	public override void Draw(CommonPrize prize)
	{
		GameObject iconHero = (_go.transform.Find("unlock_picture")).gameObject;
		UITexture heroTex = (iconHero.transform.Find("Sprite_Hero")).GetComponent<UITexture>();
		UISprite heroBg = (iconHero.transform.Find("Background")).GetComponent<UISprite>();
		UISprite heroGrade = (iconHero.transform.Find("Grade")).GetComponent<UISprite>();

		// Both sprite names use the grade minus one, so a grade 3 hero gets grade_2 and
		// picture_IconBg2.
		string gradeName = string.Format("grade_{0}", ( Util.GetHeroGrade(prize.Param1) ) - 1);
		string bgName = string.Format("picture_IconBg{0}", (Util.GetHeroGrade(prize.Param1) -1));
        string heroPicName = string.Format("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr((uint)prize.Param1));

        heroGrade.spriteName = gradeName;
		heroBg.spriteName = bgName;
		
		// 영웅 스프라이트 로드
		Util.SetHeroThumb(heroTex, heroPicName, UIDrawCall.Clipping.SoftClip);

		iconHero.SetActive(true);
	}
}
