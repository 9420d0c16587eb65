/*
 * Rescales every UIDragScrollView child along one axis by _controlRate. It runs on enable, and
 * every frame when _reflashUpdate is set, but it skips its work while the child count is unchanged
 * unless direct is true.
 */
using UnityEngine;

public class ScrollViewScreenRateComponent : MonoBehaviour {

	public float _controlRate = 0f;
	public UIScrollView.Movement movement;
	
	/// <summary>
	/// Reset on disable so the next OnEnable always processes the children again.
	/// </summary>
	private int _childCount = 0;
	
	public bool _reflashUpdate = false;
	
	#region UNITY_MESSAGE
	
	private void OnEnable()
	{
		ProcessChildRate();
	}
	
	private void OnDisable()
	{
		_childCount = 0;
	}
		
	private void Update()
	{
		if(_reflashUpdate)
			ProcessChildRate();
	}
	
	#endregion
	
	public void ProcessChildRate(bool direct = false)
	{
		UIDragScrollView[] dragScrollViewArray = GetComponentsInChildren<UIDragScrollView>(true);
		
		if(!direct && _childCount == dragScrollViewArray.Length)
			return;
		
		if(movement == UIScrollView.Movement.Vertical)
		{
			for(int i=0; i<dragScrollViewArray.Length; i++)
			{
				Transform tr = dragScrollViewArray[i].gameObject.transform;
				
				// Only children still at unit scale are changed, so a child that was already
				// rescaled is not scaled twice.
				if(tr.localScale == Vector3.one)
				{
					Vector3 oriScale = tr.localScale;
					Vector3 oriPos = tr.localPosition;
					
					// For example, in vertical mode with a rate of 2, x = 100 becomes 50 and
					// scale.x becomes 0.5; horizontal mode multiplies y instead.
					oriScale.x /= _controlRate;
					oriPos.x /= _controlRate;
					
					tr.localPosition = oriPos;
					tr.localScale = oriScale;
				}
			}
		}
		else if(movement == UIScrollView.Movement.Horizontal)
		{
			for(int i=0; i<dragScrollViewArray.Length; i++)
			{
				Transform tr = dragScrollViewArray[i].gameObject.transform;
				
				if(tr.localScale == Vector3.one)
				{
					Vector3 oriScale = tr.localScale;
					Vector3 oriPos = tr.localPosition;
					
					oriScale.y *= _controlRate;
					oriPos.y *= _controlRate;
					
					tr.localPosition = oriPos;
					tr.localScale = oriScale;
				}
			}
		}
		
		_childCount = dragScrollViewArray.Length;
	}
	
	
	
}
