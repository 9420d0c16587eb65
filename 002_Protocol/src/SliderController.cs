/*
 * Moves a UISlider linearly from _startRatio to _targetRatio between _startTime and _endTime on
 * each Update. Either time at -1 means idle, and reaching the end snaps the slider to the target
 * and resets both times.
 */
using UnityEngine;

public class SliderController
{
	public UISlider _slider;
	public float	_startRatio;
	public float	_targetRatio;
	
	public float	_startTime = -1f;
	public float	_endTime = -1f;

	public SliderController() {
	}

	public void
	Update()
	{
		if( _startTime == -1f ||
			_endTime == -1f ) {
			return;
		}
		
		if( Time.time <= _startTime ) {
			return;
		}

		if( Time.time < _endTime )
		{
			float	total				=  _endTime - _startTime;
			float	time				= Time.time - _startTime;
			float	range				= _targetRatio - _startRatio;
			_slider.value				= _startRatio + range * ( time / total );
		} else {
			_slider.value				= _targetRatio;
			_startTime					= -1f;
			_endTime					= -1f;
		}
	}
}
