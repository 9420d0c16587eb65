using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class EngineTests
{
	[Fact]
	public void FrameLoopRunsABehavioursCoroutineAfterItsDelay ()
	{
		EngineLoop.Reset ();
		GameObject cam = new GameObject ("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		Animator animator = cam.AddComponent<Animator> ();

		GameObject go = new GameObject ("Shake");
		go.SetActive (false);
		AutoCameraShake shake = go.AddComponent<AutoCameraShake> ();
		shake._aniName = "Shake";
		shake._delayTime = 1f;
		go.SetActive (true);

		EngineLoop.RunFrames (15);
		Assert.False (animator.GetCurrentAnimatorStateInfo (0).IsName ("Shake"));
		EngineLoop.RunFrames (30);
		Assert.True (animator.GetCurrentAnimatorStateInfo (0).IsName ("Shake"));
	}
}
