/*
 * Adds a FeedBackComponent to each SkeletonAnimation under the object, inactive ones included, and
 * subscribes its EventCallBack to that skeleton's state events.
 */
using UnityEngine;
using Spine;

public class SpineFeedBack 
{
	public static void SetSpineFeedBack(GameObject go)
	{
		if(go == null)
		{
			return;
		}
		
		if(go.transform == null)
		{
			return;
		}
		
		SkeletonAnimation[] skeletons = go.GetComponentsInChildren<SkeletonAnimation>(true);
		
		if(skeletons == null)
		{
			return;	
		}
		
		for(int i = 0;i < skeletons.Length; i++)
		{
			FeedBackComponent spn = skeletons[i].gameObject.AddComponent<FeedBackComponent>();
			if(spn != null)
			{
				// A skeleton whose state is still null gets the component but no subscription.
				if( skeletons[i].state != null )
					skeletons[i].state.Event += (spn.EventCallBack);
			}
		}
	}
}
