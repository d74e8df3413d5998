/*
 * Loads the scene at sceneIndex asynchronously from Start and mirrors its progress on a slider
 * until loading finishes.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WelviDor
{
	public class SceneLoader : MonoBehaviour
	{
		[SerializeField] Slider progress;
		[SerializeField] int sceneIndex;

		private void Start()
		{
			MainThreadDispatcher.StartCoroutine(OnLoadScene());
		}

		public IEnumerator OnLoadScene()
		{
			AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

			while (!operation.isDone)
			{
				// Unity reports progress only up to 0.9 while loading, so 0.45 shows as 0.5.
				progress.value = Mathf.Clamp01(operation.progress / 0.9f);

				yield return null;
			}
		}
	}
}
