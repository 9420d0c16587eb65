using UnityEngine;
using System.Collections;

/// <summary>
/// Hero picture card reveal: the pack sprite flies in, the open effect plays, then the card and
/// back effect appear and the callback fires.
/// </summary>
public class Fx_GradePicOpenUi : MonoBehaviour
{
    public CommonPrize.CommonType _packType = CommonPrize.CommonType.Pic_Normal;
    public int _heroCode;
    public UISprite _heroPackSprite;
    public UISprite _heroClassSprite;
    public UISprite _heroGradeSprite;
    public UISprite _heroPicBgSprite;
    public UITexture _heroThumbSprite;
    public UILabel _heroNameLabel;
    public GameObject _heroPicOpenFx;
    public GameObject _heroPicObj;
    public GameObject _heroBackEffect;
    public RandomAcquireDefaultIcon.CallBack _callBack = null;

    private int soundkey = -1;
    /// <summary>
    /// Pic_Normal uses one pack image; every other pack type uses the other.
    /// </summary>
    private string HeroPackSprtName { get { return (_packType == CommonPrize.CommonType.Pic_Normal ? "img_pic2" : "img_pic3"); } }
    private string HeroName { get { return TableData.GetStr("db_hero", _heroCode.ToString(), "name"); } }
    private string HeroThumbSprtName { get { return string.Format("heropic{0}", Util.GetThreeFiguresHeroPersonCodeStr((uint)_heroCode)); } }
    private string HeroClassSprtName { get { return Util.GetHeroClassSpriteName(TableData.GetStr("db_hero", _heroCode.ToString(), "class")); } }
    /// <summary>
    /// The sprite index is the grade minus one, e.g. grade 3 gives "grade_2".
    /// </summary>
    private string HeroGradeSprtName { get { int heroGrade = Util.GetHeroGrade(_heroCode); return string.Format("grade_{0}", heroGrade - 1); } }
    private string HeroBgSprtName { get { int heroGrade = Util.GetHeroGrade(_heroCode); return string.Format("picture_bg{0}", heroGrade - 1); } }

    /// <summary>
    /// Jumps to the end state at once, stops the reveal coroutine and stops the draw sound.
    /// </summary>
    public void Skip()
    {
        StopCoroutine("Reveal");
        _heroPicOpenFx.SetActive(false);
        _heroPackSprite.alpha = 0.0f;
        _heroPackSprite.GetComponent<TweenPosition>().enabled = false;
        _heroPicObj.SetActive(true);
        _heroBackEffect.SetActive(true);

        if(soundkey != -1)
        {
            Pj1._soundMgr.ClearSound(soundkey);
        }

        if(_callBack != null)
        {
            _callBack();
        }
    }

    void Awake()
    {
        // Puts the open effect one layer above the card so it draws on top.
        NGUITools.SetLayer(_heroPicOpenFx, this.gameObject.layer + 1);
    }

    /// <summary>
    /// Not named Start, which Unity would run once more by itself besides OnEnable's start.
    /// </summary>
    IEnumerator Reveal()
    {
        _heroPackSprite.alpha = 1.0f;
        _heroPackSprite.spriteName = HeroPackSprtName;
        _heroPackSprite.GetComponent<TweenPosition>().enabled = true;
        Util.SetHeroPicture(_heroThumbSprite, HeroThumbSprtName, UIDrawCall.Clipping.None);
        _heroClassSprite.spriteName = HeroClassSprtName;
        _heroGradeSprite.spriteName = HeroGradeSprtName;
        _heroPicBgSprite.spriteName = HeroBgSprtName;
        _heroNameLabel.text = HeroName;

        // Timeline: 0.2 s before the open effect, then 2.2 s before the card shows, then 0.2 s
        // more before the back effect.
        yield return new WaitForSeconds(0.2f);
        _heroPicOpenFx.SetActive(true);
        yield return new WaitForSeconds(2.2f);

        _heroPackSprite.alpha = 0.0f;
        _heroPackSprite.GetComponent<TweenPosition>().enabled = false;
        _heroPicObj.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        _heroBackEffect.SetActive(true);

        if(_callBack != null)
        {
            _callBack();
        }
    }

    void OnEnable()
    {
        soundkey = Pj1._soundMgr.AddSound("sfx_portrait_draw", false);
        // Started by name so OnDisable can stop it with StopCoroutine("Reveal"). Re-enabling
        // restarts the whole reveal and plays the sound again.
        StartCoroutine("Reveal");
    }

    /// <summary>
    /// Resets the card to hidden for the next enable and frees the hero texture loaded in Reveal.
    /// </summary>
    void OnDisable()
    {
        _heroPicObj.SetActive(false);
        _heroBackEffect.SetActive(false);
        StopCoroutine("Reveal");
        Resources.UnloadAsset(_heroThumbSprite.mainTexture);
    }

    void OnDestroy()
    {
        Resources.UnloadAsset(_heroThumbSprite.mainTexture);
    }
}
