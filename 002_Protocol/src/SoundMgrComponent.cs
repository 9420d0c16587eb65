/*
 * Asks Pj1._soundMgr to play a named sound or BGM, either in Awake or after _preDelayTime seconds
 * in Update. When _playOnAwake is false, the component destroys itself after the request.
 */
using UnityEngine;

public class SoundMgrComponent : MonoBehaviour
{
	public string _soundName = string.Empty;
	public float _preDelayTime = 0;
	public bool _bgm = false;
	public bool _playOnAwake = false;
	
	private bool _isPlay = false;
	private float _timer = 0;
	
	private void Awake()
	{
		_timer = 0;
		
		if(_preDelayTime == 0)
		{
			if(_bgm)
			{
				Pj1._soundMgr.AddBgm (_soundName);
			}
			else
			{
				Pj1._soundMgr.AddSound(_soundName);
			}
			
			// With no Pj1._gameMgr, the sound manager's Update is called here directly.
			if(Pj1._gameMgr == null)
			{
				Pj1._soundMgr.Update();
			}
			
			if( false == _playOnAwake )
			{
				Destroy(this);
			}
			else
			{
				_isPlay = true;
			}
		}
	}
	
	private void Update()
	{
		// After a request, _isPlay stops any repeat until OnDisable clears it.
		if(_isPlay)
			return;
		
		if(_preDelayTime == 0)
			return;
		
		if(_soundName != string.Empty)
		{
			_timer += Time.deltaTime;

			if(_soundName != string.Empty)
			{
				if(_timer >= _preDelayTime)
				{
					if(_bgm)
						Pj1._soundMgr.AddBgm (_soundName);
					else
						Pj1._soundMgr.AddSound(_soundName);
					
					if(Pj1._gameMgr == null)
						Pj1._soundMgr.Update();
					
					if( false == _playOnAwake )
					{
						Destroy(this);
					}
					else
					{
						_isPlay = true;
					}
				}
			}
		}
	}
	
	///<summary>
	///비활성화될 때 재생 상태와 타이머를 초기화한다.
	///</summary>
	private void OnDisable()
	{
		_isPlay = false;
		_timer = 0;
	}

}
