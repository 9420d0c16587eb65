/*
 * Steps the stub engine loop directly; parallel tests are off for the whole assembly since the
 * stubs keep static state, and the camera shake must not start within 15 run frames but must by
 * 45.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class EngineTests
{
	[Fact]
	public void FrameLoopRunsABehavioursCoroutineAfterItsDelay ()
	{
		EngineLoop.Reset ();
		ToolScene.Build ("AutoCameraShake");
		Animator animator = Host.Find ("Main Camera").GetComponent<Animator> ();

		EngineLoop.RunFrames (15);
		Assert.False (animator.GetCurrentAnimatorStateInfo (0).IsName ("Shake"));
		EngineLoop.RunFrames (30);
		Assert.True (animator.GetCurrentAnimatorStateInfo (0).IsName ("Shake"));
	}
}
