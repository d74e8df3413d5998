using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace UniRx
{
	/// <summary>
	/// UnityWebRequest as observables, in the manner of UniRx's ObservableWWW. Each subscription
	/// sends its own request, emits the result once and completes, or fails with a
	/// UWRErrorException. Disposing the subscription stops the wait and disposes the request.
	/// </summary>
	public static class ObservableUWR
	{
		public static IObservable<string> Get(string url)
			=> new Request<string>(() => UnityWebRequest.Get(url), uwr => uwr.downloadHandler.text);

		public static IObservable<AudioClip> GetAudioClip(string url, AudioType audioType)
			=> new Request<AudioClip>(() => UnityWebRequestMultimedia.GetAudioClip(url, audioType), DownloadHandlerAudioClip.GetContent);

		public static IObservable<Texture2D> GetTexture2D(string url)
			=> new Request<Texture2D>(() => UnityWebRequestTexture.GetTexture(url), DownloadHandlerTexture.GetContent);

		public static IObservable<AssetBundle> GetAssetBundle(string url)
			=> new Request<AssetBundle>(() => UnityWebRequestAssetBundle.GetAssetBundle(url), DownloadHandlerAssetBundle.GetContent);

		/// <summary>
		/// Saves the download to the file at path and emits path.
		/// </summary>
		public static IObservable<string> GetFileAndGetPath(string url, string path)
			=> new Request<string>(() =>
			{
				var uwr = UnityWebRequest.Get(url);
				uwr.downloadHandler = new DownloadHandlerFile(path);
				return uwr;
			}, uwr => path);

		private class Request<T> : IObservable<T>
		{
			private readonly Func<UnityWebRequest> create;
			private readonly Func<UnityWebRequest, T> read;

			public Request(Func<UnityWebRequest> create, Func<UnityWebRequest, T> read)
			{
				this.create = create;
				this.read = read;
			}

			public IDisposable Subscribe(IObserver<T> observer)
			{
				var subscription = new Subscription();
				MainThreadDispatcher.StartUpdateMicroCoroutine(Send(observer, subscription));
				return subscription;
			}

			/// <summary>
			/// Polls once per frame on the main thread; the request is disposed however this ends.
			/// </summary>
			private IEnumerator Send(IObserver<T> observer, Subscription subscription)
			{
				if (subscription.isDisposed) yield break;
				using (var uwr = create())
				{
					uwr.SendWebRequest();
					while (!uwr.isDone)
					{
						yield return null;
						if (subscription.isDisposed) yield break;
					}

					if (uwr.result != UnityWebRequest.Result.Success)
					{
						observer.OnError(new UWRErrorException(uwr));
						yield break;
					}

					observer.OnNext(read(uwr));
					observer.OnCompleted();
				}
			}
		}

		private class Subscription : IDisposable
		{
			public bool isDisposed { get; private set; }

			public void Dispose()
			{
				isDisposed = true;
			}
		}
	}
}
