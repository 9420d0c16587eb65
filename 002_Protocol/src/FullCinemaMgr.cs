/*
 * Plays a full-screen movie from the document files, with timed captions and on-screen pause, play
 * and skip buttons. FullCinemaMgr.Init creates the video object once. Each Start then builds fresh
 * caption data and a fresh FullCinemaUI, and loads and plays the file. Update must run every
 * frame: it polls the player state, feeds the caption for the current seek position to the UI, and
 * calls Clear on end, error or a pending skip. The UI's buttons reach the manager through the
 * global Pj1._fullCinemaMgr, not through a reference they hold.
 */
using UnityEngine;
using System;

public class FullCinemaMgr {
	private GameObject _videoManagerGo = null;
	private MediaPlayerCtrl _mediaPlayerCtrl = null;           //!< Movie パーツ
	private	FullCinemaUI _controlUI = null;
	private FullCinemaCaption _captionData = null;
	/// <summary>
	/// Stop sets this flag, and only the end of Update reads it. A skip is therefore carried out on
	/// the next frame, and only while _isStart is true.
	/// </summary>
	private bool _isStop = false;
	/// <summary>
	/// Update does nothing while this is false. Start sets it only after Load and Play succeed,
	/// Play also sets it, and Clear resets it.
	/// </summary>
	private bool _isStart = false;
	/// <summary>
	/// Remembers whether the user paused, so that Reset can put the player back into the same
	/// state.
	/// </summary>
	private bool _isPause = false;

	public bool IsActive()
	{
		return _isStart;
	}

	//----------------------------------------------------------------------------
	/*!
		ムービーのInit
	*/
	//----------------------------------------------------------------------------
	public void Init()
	{
		// The video object is made once here and reused by every Start. It stays inactive until
		// Start, and Clear hides it again.
		_videoManagerGo = Util.CreateGameObject(ResourcesBundle.Load("VideoManager"), null, false);

		GameObject root = Util.GetRoot();
		_videoManagerGo.transform.parent = root.transform.FindChild("UI Root (2D)");
		_videoManagerGo.SetActive(false);
		_videoManagerGo.transform.localScale = new Vector3(1280.0f, 720.0f, 1.0f);
		UiUtil.SetUiLayer(_videoManagerGo.transform, 9);

		// The other methods use _mediaPlayerCtrl and _videoManagerGo without null checks, so Init
		// must run before Start, Clear, Pause, Play or Reset.
		_mediaPlayerCtrl	= _videoManagerGo.GetComponent<MediaPlayerCtrl>();	
	}

	//----------------------------------------------------------------------------
	/*!
		ムービーのStart
	*/
	//----------------------------------------------------------------------------
	public void Start(string name)
	{
		// Captions and control UI are rebuilt on every Start and released by Clear. The same name
		// selects both the caption data and the movie file.
		_captionData = new FullCinemaCaption();
		_captionData.LoadCaption(name);

		_controlUI = new FullCinemaUI();
		_controlUI.Init();

		_videoManagerGo.SetActive(true);
		// レジューム時にファイルが存在しない場合は、再生しない
		try
		{
			string path = Util.PathForDocumentFiles(name);
			// Clear undoes the SetActive above and releases the captions and UI just created.
			// _isStart stays false, so Update ignores this movie.
			if ( path == string.Empty ) {
				Clear();
				return;
			}
			_mediaPlayerCtrl.Load("file:/" + path + ".mp4");
			_mediaPlayerCtrl.Play();
		}
		catch
		{
			// An exception from the path lookup, Load or Play is handled like a missing file:
			// everything is cleared and the flags stay as Clear left them.
			Clear();
			return;
		}
		// The flags are set only on success. Resetting _isStop and _isPause keeps a skip or pause
		// from an earlier movie from carrying over.
		_isStart = true;
		_isStop = false;
		_isPause  = false;
	}

	//----------------------------------------------------------------------------
	/*!
		ムービーのStop
	*/
	//----------------------------------------------------------------------------
	public void Clear()
	{
		_isStart = false;
		_videoManagerGo.SetActive(false);
		_mediaPlayerCtrl.Stop();
		
		// Thanks to the null checks, Clear can run more than once in a row, for example after a
		// failed Start and then from Uninit.
		if ( _captionData != null ) {
			_captionData.Clear();
			_captionData = null;
		}
		
		if ( _controlUI != null ) {
			_controlUI.Uninit();
			_controlUI	= null;
		}
	}

	//----------------------------------------------------------------------------
	/*!
		ムービーのUninit
	*/
	//----------------------------------------------------------------------------
	public void	Uninit()
	{
		// Clear runs first because it still needs the video object and its player. After Uninit,
		// Init must be called again before another Start.
		Clear();
		if ( _videoManagerGo != null ) {
			UnityEngine.Object.Destroy(_videoManagerGo);
		}
		_videoManagerGo	= null;
	}

	//----------------------------------------------------------------------------
	/*!
		ムービーの再生を終了
	*/
	//----------------------------------------------------------------------------
	public void	Stop()
	{
		// Only raises the flag. The teardown happens in the next Update, after that frame's
		// caption refresh.
		_isStop = true;
	}

	//----------------------------------------------------------------------------
	/*!
		ムービーの一時停止
	*/
	//----------------------------------------------------------------------------
	public void Pause()
	{
		// The pause goes straight to the player, and _isPause records it for Reset.
		_mediaPlayerCtrl.Pause();
		_isPause = true;
	}

	//----------------------------------------------------------------------------
	/*!
		ムービーの再生
	*/
	//----------------------------------------------------------------------------
	public void	Play()
	{
		// Play clears the flag set by Pause, so Reset keeps playing after the player has been
		// resumed from here.
		_isStart = true;
		_isPause = false;
		_mediaPlayerCtrl.Play();
	}

	//----------------------------------------------------------------------------
	/*!
		Update
	*/
	//----------------------------------------------------------------------------
	public void	Update()
	{
		if ( !_isStart )
		{
			return;
		}
		
		// Polled every frame. READY starts playback through Play. END and ERROR tear everything
		// down. Any other state refreshes the caption.
		switch ( _mediaPlayerCtrl.GetCurrentState() ){
			case MediaPlayerCtrl.MEDIAPLAYER_STATE.READY :
				Play();
				break;
			case MediaPlayerCtrl.MEDIAPLAYER_STATE.END :
			case MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR :
				// Clearing the flag here stops the check below from calling Clear a second time in
				// the same frame.
				_isStop	= false;
				Clear();
				break;

			default:
				float seekPosition = _mediaPlayerCtrl.GetSeekPosition();
				// The seek position picks the caption text. The offsets move the label relative to
				// the position it had in FullCinemaUI.Init.
				_controlUI.SetCaptionLabel( _captionData.GetDurationCaption(seekPosition), _captionData.GetOffsetX(), _captionData.GetOffsetY() );
				break;
		}
		
		if ( _isStop )
		{
			_isStop 	= false;
			Clear();
		}
	}

	//----------------------------------------------------------------------------
	//! ムービー再生を再開
	//----------------------------------------------------------------------------
	public void	Reset()
	{
		try 
		{
			// Reapplies the remembered pause state to the player. Any exception is swallowed, so
			// the caller is unaffected.
			if ( _isPause ) {
				_mediaPlayerCtrl.Pause();
			} else {
				_mediaPlayerCtrl.Play();
			}
		}
		catch { }
	}

}

/// <summary>
/// Control page for one movie: Start creates it and Clear destroys it. It shows the caption label
/// and the pause and play buttons.
/// </summary>
public	class	FullCinemaUI {
	public	GameObject		_pageUi			= null;
	private	GameObject		_bnNextGo		= null;
	private	GameObject		_bnPauseGo		= null;
	private	GameObject		_bnPlayGo		= null;
	private	GameObject		_captionLabelGo	= null;
	private	Transform		_captionLabelTr	= null;
	private	UILabel			_captionLabel	= null;
	private int 			_captionLabelSize = 0;
	private	Vector3			_captionLabelPosition	= Vector3.zero;
	
	//----------------------------------------------------------------------------
	/*!
		Init
	*/
	//----------------------------------------------------------------------------
	public void	Init()
	{
		// Uninit must unregister this same instance, because the click handler is registered
		// against it.
		_pageUi	= Util.AddUiPage(28, "UiPage/UI_Cinema", true, true, true, true);
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		
		_bnPauseGo			= _pageUi.transform.FindChild("Anchor/Cinema/Bn_Pause").gameObject;
		_bnPlayGo			= _pageUi.transform.FindChild("Anchor/Cinema/Bn_Play").gameObject;
		_captionLabelGo		= _pageUi.transform.FindChild("Anchor/Cinema/Caption").gameObject;

		_captionLabelTr 	= _captionLabelGo.transform;
		// The caption stays hidden until the first SetCaptionLabel. Its starting localPosition is
		// saved as the base for offsets, and its font size as the default for plain captions.
		_captionLabelGo.SetActive(false);
		_captionLabelPosition	= _captionLabelTr.localPosition;

		_captionLabel	= _captionLabelGo.GetComponent<UILabel>();
		_captionLabel.multiLine		= true;
		_captionLabel.maxLineCount	= 3;
		
		_captionLabelSize	= _captionLabel.fontSize;

		// At first only the pause button shows. OnClick swaps which of the two buttons is visible.
		_bnPlayGo.SetActive(false);

		// ページを表示
		_pageUi.SetActive(true);
	}

	//----------------------------------------------------------------------------
	/*!
		Uninit
	*/
	//----------------------------------------------------------------------------
	public void	Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		UnityEngine.Object.Destroy(_pageUi);
		_pageUi	= null;
	}

	//----------------------------------------------------------------------------
	/*!
		SetCaptionLabel
	*/
	//----------------------------------------------------------------------------
	public void SetCaptionLabel( string str, float offsetx, float offsety )
	{
		// A caption can start with a font-size prefix. For example, "(fs_24)Hello" leaves body
		// "24)Hello", and splitting on ')' gives ["24","Hello"], so the size becomes 24 and the
		// text "Hello". Only the part up to the next ')' becomes text. If there is no ')', the
		// label keeps its previous text and size. A non-number before ')' makes Convert.ToInt32
		// throw.
		if ( str.StartsWith("(fs_")) {
			string body = str.Substring("(fs_".Length);
			string [] fontsz = body.Split(')');
			if ( fontsz.Length > 1 ) {
				int sz = Convert.ToInt32(fontsz[0]);
				_captionLabel.fontSize = sz;
				_captionLabel.text = fontsz[1]; 
			}
		} else {
			_captionLabel.text = str;
			// Plain captions restore the font size saved in Init, so a size from an earlier prefix
			// does not persist.
			_captionLabel.fontSize = _captionLabelSize;
		}
		_captionLabelGo.SetActive( true );
		// Offsets are added to the saved base, not the current position, so they don't add up
		// across frames. A base of (0,-300) with offsets (10,5) gives (10,-295) on every frame.
		_captionLabelTr.localPosition = new Vector3( _captionLabelPosition.x + offsetx, _captionLabelPosition.y + offsety, _captionLabelPosition.z);
	}
	
	//----------------------------------------------------------------------------
	/*!
		OnClick
	*/
	//----------------------------------------------------------------------------
	public void OnClick(GameObject uiObj)
	{
		// Skip only requests a stop, which the manager carries out on its next Update.
		switch ( uiObj.name ) {
			case "Bn_Pause":
				_bnPlayGo.SetActive( true );
				_bnPauseGo.SetActive( false );
				Pj1._fullCinemaMgr.Pause();
				break;

			case "Bn_Play":
				_bnPlayGo.SetActive( false );
				_bnPauseGo.SetActive( true );
				Pj1._fullCinemaMgr.Play();
				break;

			case "Bn_Skip":
				Pj1._fullCinemaMgr.Stop();
				break;
		}
	}
}
