/*
 * One row of a vertical ranking list: Init clones a sample row beside it, or adopts the sample
 * itself when noneCopy is true, and then fills the row through property setters that write into
 * named child widgets. Each setter stores its value first and touches the UI only when _go exists,
 * so the order in Init matters: _go must be set before the setters run. The cell's width and
 * height come from the row's BoxCollider, and Uninit releases the thumbnail texture before
 * destroying the row object.
 */
using UnityEngine;

public class PvPRankCell : VerticalScrollCell
{
    public delegate void OnClickHandler();
    public OnClickHandler _onClickHandler;

    public GameObject _go;
    private bool _isSelect;

    //data
    private int _id;
    private int _rank;
    private int _score;
    private int _level;

    private int _rankPercent;
    private string _name;

    public void Init(GameObject sample, int id, int rank, int score, int code, int level, string name, int rankPercent = 0, bool noneCopy = false)
    {
        if(noneCopy)
        {
            _go = sample;
        }
        else
        {
            // The copy is placed under the sample's own parent, next to the template.
            _go = Util.AddUiObj(sample.transform.parent.gameObject, sample, true);
        }
        _go.SetActive(true);

        Id = id;
        Rank = rank;
        Score = score;
        Name = name;
        Level = level;
        RankPercent = rankPercent;

        // The code is passed on as an unsigned person code to choose the hero thumbnail.
        SetThumb((uint)code);

        // Without a BoxCollider, the inherited width and height are left as they were.
        if (_go.GetComponent<BoxCollider>() != null)
        {
            width = _go.GetComponent<BoxCollider>().size.x;
            height = _go.GetComponent<BoxCollider>().size.y;
        }
    }

    public override void Uninit()
    {
        base.Uninit();

        // The thumbnail texture set by SetThumb is unloaded before the row object is destroyed.
        ResourcesBundle.UnloadAsset(_go.transform.Find("Sprite_Thumb").GetComponent<UITexture>().mainTexture);

        _onClickHandler = null;
        GameObject.Destroy(_go);
        _go = null;
    }

    public override void Active()
    {
        base.Active();

        _go.SetActive(true);
    }


    public override void Deactive()
    {
        base.Deactive();

        _go.SetActive(false);
    }

    public override GameObject GetGameObject()
    {
        return _go;
    }
    
    public bool IsSelect
    {
        get
        {
            return _isSelect;
        }
        set
        {
            _isSelect = value;

            if (_go == null)
                return;

            _go.transform.Find("Sprite_Select").gameObject.SetActive(_isSelect);
        }
    }

    public int Index
    {
        get
        {
            // Turns the one-based rank into a zero-based position: rank 1 gives 0, while an
            // unranked 0 gives -1.
            return _rank - 1;
        }
    }

    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }

    public int RankPercent
    {
        get
        {
            return _rankPercent;
        }
        set
        {
            _rankPercent = value;

            if (_go == null)
                return;

            // Label_Percent is optional. When it is present it is switched off, and its text is
            // filled only for a nonzero percent, e.g. 15 becomes "15%".
            if(_go.transform.Find("Label_Percent") != null)
            {
                _go.transform.Find("Label_Percent").gameObject.SetActive(false);

                if (_rankPercent != 0)
                {
                    _go.transform.Find("Label_Percent").GetComponent<UILabel>().text = string.Format("{0}%", _rankPercent);
                }
            }
        }
    }

    public int Rank
    {
        get
        {
            return _rank;
        }
        set
        {
            _rank = value;

            if (_go != null)
            {
                // Rows with an even rank show Sprite_Bg, so the background alternates from row to
                // row.
                _go.transform.Find("Sprite_Bg").gameObject.SetActive(_rank % 2 == 0);

                // Ranks above 3 show a number. Ranks 1 to 3 show a medal sprite named rank1 to
                // rank3 with an empty label. Rank 0 shows "-", and a negative rank hits the
                // assert. For rank 2 the sprite is "rank2" and Sprite_Bg is on.
                if(_rank > 3)
                {
                    _go.transform.Find("Label_Rank").GetComponent<UILabel>().text = _rank.ToString();
                    _go.transform.Find("Sprite_Rank").gameObject.SetActive(false);
                }
                else if (_rank > 0)
                {
                    _go.transform.Find("Label_Rank").GetComponent<UILabel>().text = string.Empty;
                    _go.transform.Find("Sprite_Rank").GetComponent<UISprite>().spriteName = string.Format("rank{0}", _rank);
                    _go.transform.Find("Sprite_Rank").gameObject.SetActive(true);
                }
                else if(_rank == 0)
                {
                    _go.transform.Find("Label_Rank").GetComponent<UILabel>().text = "-";
                    _go.transform.Find("Sprite_Rank").gameObject.SetActive(false);
                }
                else
                {
                    Util.Assert(false, string.Empty);
                }
            }
        }
    }

    public int Score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;

            if (_go != null)
            {
                _go.transform.Find("Label_Score").GetComponent<UILabel>().text = Util.GetComma(_score);
            }
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;

            if (_go != null)
            {
                _go.transform.Find("Label_Name").GetComponent<UILabel>().text = _name;
            }
        }
    }

    public void SetThumb(uint personCode)
    {
        if (_go != null)
        {
            string thumbSpriteName = Util.GetHeroThumbSpriteName(personCode, true);

            UITexture uiTexture = _go.transform.Find("Sprite_Thumb").GetComponent<UITexture>();
            Util.SetHeroThumb(uiTexture, thumbSpriteName, UIDrawCall.Clipping.AlphaClip);

            // The UV rect is cut to V 0.35 through 1.0, so only the upper 65% of the hero texture
            // is drawn.
            Rect rect = uiTexture.uvRect;
            rect.y = 0.35f;
            rect.height = 0.65f;
            uiTexture.uvRect = rect;
        }
    }
}
