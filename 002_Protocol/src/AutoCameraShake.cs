using UnityEngine;
using System.Collections;


	/// <summary>
	/// Plays _aniName on the main camera's Animator _delayTime seconds after each enable, so
	/// re-enabling the object replays the shake.
	/// </summary>
	public class AutoCameraShake : MonoBehaviour
	{
        public string _aniName;
        public float _delayTime;

		void OnEnable()
		{
			StartCoroutine ( PlayFx());
		}

		
		IEnumerator PlayFx()
		{
			yield return new WaitForSeconds(_delayTime);

            // Camera.main being null throws here before the null check. Disabling the object
            // during the delay stops the coroutine.
            GameObject _mainCamera = Camera.main.gameObject;
			if (_mainCamera != null)
			{
				Animator animator = _mainCamera.GetComponent<Animator>();
				if (animator != null && animator.enabled)
				{
					_mainCamera.GetComponent<Animator>().Play(_aniName);
				}
			}
		}
	}
