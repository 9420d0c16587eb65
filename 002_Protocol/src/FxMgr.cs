/*
 * Tracks spawned visual effects by integer handle and destroys them when they finish. Each PlayFx
 * overload creates the effect as a UI page or from a resource bundle, places it, and starts the
 * first Spine animation of each skeleton and every particle system. It then stores the effect
 * under the next key, or returns -1 while the application is quitting. FxMgr is a plain class, so
 * its owner must call LateUpdate each frame. That pass drops entries whose object is gone, counts
 * down timed ones, removes untimed ones once nothing in them plays, and then runs their callbacks.
 * DestroyFx and Clear remove effects directly, without callbacks.
 */
using UnityEngine;
using System.Collections.Generic;




	public class FxMgr
	{

	/// <summary>
	/// Completion callback; it receives the key that PlayFx returned for the removed effect.
	/// </summary>
	public delegate void FeedBackFunc( int key);

	/// <summary>
	/// Per-effect record. A _timer of -1 means no timer, and _disableActive keeps an untimed effect
	/// alive past the end of its playback and through Clear(false).
	/// </summary>
	private class FxData
	{
		public GameObject	_fxObj = null;
		public FeedBackFunc _feedBackFunc = null;
		public bool			_disableActive = false;
		public float		_timer = -1.0f;
	}

	private Dictionary<int, FxData> _playFx = new Dictionary<int, FxData>();
	/// <summary>
	/// Keys found finished during LateUpdate's scan. They are removed afterwards because the
	/// dictionary cannot change while it is being enumerated.
	/// </summary>
	private List<int>		_deleteKey	= new List<int>();
   

	/// <summary>
	/// Next handle to give out; successful PlayFx calls hand out 0, 1, 2 and so on in creation
	/// order.
	/// </summary>
	private int key=0;


	public FxMgr()
	{

	}


        public void Init()
        {

        }


        /// <summary>
        /// Destroys every tracked effect through Clear(true).
        /// </summary>
        public void Uninit()
        {
            Clear();

        }


        /// <summary>
        /// Clear(true) destroys and forgets everything. Clear(false) removes only effects without
        /// _disableActive and leaves the rest tracked.
        /// </summary>
        public void Clear( bool allClear = true)
        {
            if ( allClear )
            {
                Dictionary<int, FxData>.Enumerator it = _playFx.GetEnumerator();
                while (it.MoveNext())
                {
                    Object.Destroy(it.Current.Value._fxObj);
                }
                _playFx.Clear();
            }
            else
            {
                // Keys are gathered first and removed afterwards because a Dictionary cannot be
                // modified while it is enumerated.
                List<int> removeKey = new List<int>();

                Dictionary<int, FxData>.Enumerator it = _playFx.GetEnumerator();
                while (it.MoveNext())
                {
                    if (!it.Current.Value._disableActive)
                    {
                        Object.Destroy(it.Current.Value._fxObj);
                        removeKey.Add(it.Current.Key);
                    }
                }
                for (int i = 0; i < removeKey.Count; i++)
                {
                    _playFx.Remove(removeKey[i]);
                }
                removeKey.Clear();
            }
        }


        /// <summary>
        /// Runs the per-frame cleanup pass. Finished keys are collected during the scan, the
        /// effects are destroyed and removed, and only then are callbacks run.
        /// </summary>
        public void LateUpdate()
        {

            if (_playFx.Count > 0)
            {
                Dictionary<int, FxData>.Enumerator it = _playFx.GetEnumerator();
                while (it.MoveNext())
                {
                    int fxKey = it.Current.Key;
                    FxData fxData = it.Current.Value;

                    bool deleteFx = true;

                    // A null object means the effect was destroyed elsewhere, so its entry is
                    // queued for removal without any playback checks; deleteFx false here means
                    // drop now.
                    if (fxData._fxObj == null)
                    {
                        deleteFx = false;
                    }

                    if (!deleteFx)
                    {
                    	_deleteKey.Add(fxKey);
                        continue;
                    }

                    // Any timer above -1 counts down, whatever _disableActive says. It uses
                    // Time.deltaTime, so it stops while the time scale is 0. A timer of 1.5 at 60
                    // frames per second ends after about 90 frames. A value such as 0 or -0.5 ends
                    // on the first pass.
                    if (fxData._timer > -1.0f)
                    {
                        fxData._timer -= Time.deltaTime;
                        if (fxData._timer <= 0.0f)
                        {
                            _deleteKey.Add(fxKey);
                            continue;
                        }
                    }
                    else
                    {
                        // Untimed effects flagged _disableActive are never removed here once their
                        // object exists; only DestroyFx, Clear(true) or destroying the object
                        // elsewhere ends them.
                        if (fxData._disableActive)
                            continue;

                     
                        // 모든 spine의 재생이 끝났는가

                        SkeletonAnimation[] skAnis = fxData._fxObj.GetComponentsInChildren<SkeletonAnimation>();
                        foreach (SkeletonAnimation skAni in skAnis)
                        {
                            if (Ani.IsPlaying(skAni))
                            {
                                deleteFx = false;
                                break;
                            }
                        }
                        if ( !deleteFx )
                            continue;

                        // 모든 파티클의 재생이 끝났는가
                        ParticleSystem[] pars = fxData._fxObj.GetComponentsInChildren<ParticleSystem>();
                        foreach (ParticleSystem par in pars)
                        {
                            if (par.isPlaying)
                            {
                                deleteFx = false;
                                break;
                            }
                        }
                        if (!deleteFx)
                            continue;

                        // Legacy emitters that are still emitting keep the effect. Their result is
                        // checked together with the animators at the check below.
                        ParticleEmitter[] pareEmis = fxData._fxObj.GetComponentsInChildren<ParticleEmitter>();
                        foreach (ParticleEmitter pareEmi in pareEmis)
                        {
                            if (pareEmi.emit)
                            {
                                deleteFx = false;
                                break;
                            }
                        }

                        // 모든 에니메이터의 재생이 끝났는가

                        Animator[] anims = fxData._fxObj.GetComponentsInChildren<Animator>();
                        for (int i = 0; i < anims.Length; i++)
                        {
                            // A current state of non-zero length counts as playing until its
                            // clip has reached its end.
                            AnimatorStateInfo stateInfo = anims[i].GetCurrentAnimatorStateInfo(0);
                            if (stateInfo.length != 0f && stateInfo.normalizedTime < 1f)
                            {
                                deleteFx = false;
                                break;
                            }
                        }
                        if ( !deleteFx )
                            continue;

                        _deleteKey.Add(fxKey);
                    }

                }
            }


            // Callbacks are collected while removing and invoked only after _playFx and _deleteKey
            // are settled. A callback can therefore call PlayFx or DestroyFx, and GetFx on its own
            // key returns null.
            Dictionary<int,FeedBackFunc> feedBackFuncs = new Dictionary<int,FeedBackFunc>();


            
            for( int i=0;i<_deleteKey.Count;++i)
            {
                Object.Destroy(_playFx[_deleteKey[i]]._fxObj);
                
                if ( _playFx[_deleteKey[i]]._feedBackFunc != null)
                    feedBackFuncs.Add( _deleteKey[i], _playFx[_deleteKey[i]]._feedBackFunc);
                
                
                _playFx.Remove(_deleteKey[i]);
            }
            _deleteKey.Clear();

            Dictionary<int, FeedBackFunc>.Enumerator itFeedBackFunc = feedBackFuncs.GetEnumerator();
            while (itFeedBackFunc.MoveNext())
            {
                itFeedBackFunc.Current.Value(itFeedBackFunc.Current.Key);
                
                
            }
            feedBackFuncs.Clear();
        }


        /// <summary>
        /// Plays an effect at a world position. Pass a timer to remove it after that many seconds,
        /// or leave -1 to remove it when its playback ends.
        /// </summary>
        public int PlayFx( string name, Vector3 pos, float _timer = -1.0f, FeedBackFunc func = null, bool attachedUi = false, bool disableActive = false )
        {
            if (Util._applicationQuit)
                return -1;


            GameObject fxObj = null;
			// UI effects come from Util.AddUiPage; other effects are created from the bundle asset
			// and get SpineFeedBack attached.
			if (attachedUi)
			{
				fxObj = Util.AddUiPage(name, true, true, true, true);
                fxObj.SetActive(true);
			}
			else
			{
                fxObj = Util.CreateGameObject( ResourcesBundle.Load( name ), null );
				fxObj.SetActive(true);

				SpineFeedBack.SetSpineFeedBack(fxObj);
			}
			if (fxObj != null)
			{
				
				fxObj.transform.position = pos;

				SkeletonAnimation[] skAnis = fxObj.GetComponentsInChildren<SkeletonAnimation>();

				for (int i = 0; i < skAnis.Length; ++i)
				{
					// Each skeleton starts its first animation, and skeletons with no animations
					// are left idle.
					if (skAnis[i].state.Data.skeletonData.Animations.Count > 0)
						Ani.Play(skAnis[i], skAnis[i].state.Data.skeletonData.Animations[0].name);
				}


				ParticleSystem[] pars = fxObj.GetComponentsInChildren<ParticleSystem>();
				
				for (int i = 0; i < pars.Length; ++i)
				{
					pars[i].Play();
				}

				FxData fxData		= new FxData();
				fxData._fxObj			= fxObj;
				fxData._feedBackFunc	= func;
				fxData._timer			= _timer;
				fxData._disableActive	= disableActive;

				// The current counter becomes this effect's handle and is advanced only after the
				// entry is stored.
				int _key = key;

				_playFx.Add( _key, fxData );

				++key;

				return _key;
			}

			return -1;
		}

        /// <summary>
        /// Same as the world-position overload, but it first applies the given layer to the effect
        /// through UiUtil.SetUiLayer.
        /// </summary>
        public int PlayFx(string name, Vector3 pos, int layer, float _timer = -1.0f, FeedBackFunc func = null, bool attachedUi = false, bool disableActive = false)
        {
            if (Util._applicationQuit)
                return -1;


            GameObject fxObj = null;
			if (attachedUi)
			{
				fxObj = Util.AddUiPage(name, true, true, true, true);
				fxObj.SetActive(true);
			}
			else
			{
                fxObj = Util.CreateGameObject( ResourcesBundle.Load( name ), null);
				fxObj.SetActive(true);


				SpineFeedBack.SetSpineFeedBack(fxObj);
			}
			if (fxObj != null)
			{
                UiUtil.SetUiLayer( fxObj.transform, layer);
				fxObj.transform.position = pos;

				SkeletonAnimation[] skAnis = fxObj.GetComponentsInChildren<SkeletonAnimation>();

				for (int i = 0; i < skAnis.Length; ++i)
				{
					if (skAnis[i].state.Data.skeletonData.Animations.Count > 0)
						Ani.Play(skAnis[i], skAnis[i].state.Data.skeletonData.Animations[0].name);
				}


				ParticleSystem[] pars = fxObj.GetComponentsInChildren<ParticleSystem>();
				
				for (int i = 0; i < pars.Length; ++i)
				{
					pars[i].Play();
				}

				FxData fxData		= new FxData();
				fxData._fxObj			= fxObj;
				fxData._feedBackFunc	= func;
				fxData._timer			= _timer;
				fxData._disableActive	= disableActive;

				int _key = key;
				_playFx.Add( _key, fxData );
				++key;

				return _key;
			}
            return -1;
        }


        /// <summary>
        /// Attaches the effect to parent at the local offset. A scale of Vector3.zero keeps the
        /// scale the object had when created; any other value replaces it.
        /// </summary>
        public int PlayFx(string name, Transform parent, Vector3 offset, Vector3 scale, float _timer = -1.0f, FeedBackFunc func = null, bool attachedUi = false, bool disableActive = false)
        {
            if (Util._applicationQuit)
                return -1;
            

			GameObject fxObj = null;
			if ( attachedUi )
			{
				fxObj = Util.AddUiPage(name, true, true, true, true);
				fxObj.SetActive(true);
			}
			else
			{
                fxObj = Util.CreateGameObject( ResourcesBundle.Load( name ), null );
				fxObj.SetActive(true);

				SpineFeedBack.SetSpineFeedBack(fxObj);
			}
			if (fxObj != null)
			{
				// Read before reparenting, because setting transform.parent keeps the world
				// transform and so changes localScale.
				Vector3 org = fxObj.transform.localScale;

				fxObj.transform.parent				= parent;
				fxObj.transform.localPosition		= offset;

				if (scale == Vector3.zero)
					fxObj.transform.localScale			= org;
				else
					fxObj.transform.localScale			= scale;

				SkeletonAnimation[] skAnis = fxObj.GetComponentsInChildren<SkeletonAnimation>();

				for (int i = 0; i < skAnis.Length; ++i)
				{
					if (skAnis[i].state.Data.skeletonData.Animations.Count > 0)
						Ani.Play(skAnis[i], skAnis[i].state.Data.skeletonData.Animations[0].name);
				}


				ParticleSystem[] pars = fxObj.GetComponentsInChildren<ParticleSystem>();
				
				for (int i = 0; i < pars.Length; ++i)
				{
					pars[i].Play();
				}

				FxData fxData		= new FxData();
				fxData._fxObj			= fxObj;
				fxData._feedBackFunc	= func;
				fxData._timer			= _timer;
				fxData._disableActive	= disableActive;

				int _key = key;
				_playFx.Add( _key, fxData );
				++key;

				return _key;
			}

			return -1;
		}


        /// <summary>
        /// Attaches the effect to parent, places it at its creation local position plus offset, and
        /// forces unit scale.
        /// </summary>
        public int PlayFx(string name, Transform parent, Vector3 offset, float _timer = -1.0f, FeedBackFunc func = null, bool attachedUi = false, bool disableActive = false)
        {
            if (Util._applicationQuit)
                return -1;

            GameObject fxObj = null;
			if (attachedUi)
			{
				fxObj = Util.AddUiPage(name, true, true, true, true);
				fxObj.SetActive(true);
			}
			else
			{
                fxObj = Util.CreateGameObject( ResourcesBundle.Load( name ), null);
				fxObj.SetActive(true);


				SpineFeedBack.SetSpineFeedBack(fxObj);
			}
			if (fxObj != null)
			{
				// Read before reparenting, so the offset is added to the position the object had
				// under its creation parent. For example, (0,1,0) plus an offset of (2,0,0) gives
				// (2,1,0).
				Vector3 org = fxObj.transform.localPosition;

				fxObj.transform.parent				= parent;
				fxObj.transform.localPosition		= org + offset;
				fxObj.transform.localScale			= Vector3.one;

				SkeletonAnimation[] skAnis = fxObj.GetComponentsInChildren<SkeletonAnimation>();

				for (int i = 0; i < skAnis.Length; ++i)
				{
					if (skAnis[i].state.Data.skeletonData.Animations.Count > 0)
						Ani.Play(skAnis[i], skAnis[i].state.Data.skeletonData.Animations[0].name);
				}


				ParticleSystem[] pars = fxObj.GetComponentsInChildren<ParticleSystem>();
				
				for (int i = 0; i < pars.Length; ++i)
				{
					pars[i].Play();
				}

				FxData fxData		= new FxData();
				fxData._fxObj			= fxObj;
				fxData._feedBackFunc	= func;
				fxData._timer			= _timer;
				fxData._disableActive	= disableActive;


				int _key = key;

				_playFx.Add( _key, fxData );

				++key;

				return _key;
			}

			return -1;
		}


        /// <summary>
        /// Attaches the effect to parent at offset with unit scale after applying the layer. Unlike
        /// the previous overload, the offset replaces the local position instead of being added to
        /// it.
        /// </summary>
        public int PlayFx(string name, Transform parent, Vector3 offset, int layer, float _timer = -1.0f, FeedBackFunc func = null, bool attachedUi = false, bool disableActive = false)
        {
            if (Util._applicationQuit)
                return -1;

            GameObject fxObj = null;

            if (attachedUi)
            {
                fxObj = Util.AddUiPage(name, true, true, true, true);

                fxObj.SetActive(true);
            }
            else
            {
                fxObj = Util.CreateGameObject( ResourcesBundle.Load( name ), null);
                fxObj.SetActive(true);
                SpineFeedBack.SetSpineFeedBack(fxObj);
            }
			if (fxObj != null)
			{
                UiUtil.SetUiLayer(fxObj.transform, layer);

				fxObj.transform.parent				= parent;
				fxObj.transform.localPosition		= offset;
				fxObj.transform.localScale			= Vector3.one;

				SkeletonAnimation[] skAnis = fxObj.GetComponentsInChildren<SkeletonAnimation>();

				for (int i = 0; i < skAnis.Length; ++i)
				{
					if (skAnis[i].state.Data.skeletonData.Animations.Count > 0)
						Ani.Play(skAnis[i], skAnis[i].state.Data.skeletonData.Animations[0].name);
				}


				ParticleSystem[] pars = fxObj.GetComponentsInChildren<ParticleSystem>();
				
				for (int i = 0; i < pars.Length; ++i)
				{
					pars[i].Play();
				}

				FxData fxData		= new FxData();
				fxData._fxObj			= fxObj;
				fxData._feedBackFunc	= func;
				fxData._timer			= _timer;
				fxData._disableActive	= disableActive;

				int _key = key;
				_playFx.Add( _key, fxData );
                ++key;

				return _key;
			}

			return -1;
		}

		/// <summary>
		/// Stops and destroys one effect. An unknown key does nothing, an entry whose object is
		/// already gone is just removed, and no callback runs.
		/// </summary>
		public void DestroyFx(int key )
		{

			if ( _playFx.ContainsKey(key))
			{
				if(_playFx[key]._fxObj != null )
				{
					SkeletonAnimation[] skAnis = _playFx[key]._fxObj.GetComponentsInChildren<SkeletonAnimation>();

					for (int i = 0; i < skAnis.Length; ++i)
					{
						Ani.Stop(skAnis[i]);
					}


					ParticleSystem[] pars = _playFx[key]._fxObj.GetComponentsInChildren<ParticleSystem>();
					
					for (int i = 0; i < pars.Length; ++i)
					{
						pars[i].Stop();
					}

					
					ParticleEmitter[] pareEmis = _playFx[key]._fxObj.GetComponentsInChildren<ParticleEmitter>();

					for (int i = 0; i < pareEmis.Length; ++i)
					{
						pareEmis[i].emit= false;
					}

					// Object.Destroy takes effect at the end of the frame, so every Spine
					// animation, particle system and emitter is stopped first and does not keep
					// playing for the rest of this frame.
					Object.Destroy(_playFx[key]._fxObj);
				}
				_playFx.Remove(key);
				return;
			}


			return;
		}


		/// <summary>
		/// Returns null for an unknown key. For an effect destroyed elsewhere, it returns the
		/// stored reference, which compares equal to null.
		/// </summary>
		public GameObject GetFx(int key)
		{
			if ( _playFx.ContainsKey(key))
				return _playFx[key]._fxObj;
            return null;
		}
	}
