using System;
using UnityEngine.Networking;

namespace UniRx
{
	/// <summary>
	/// A failed ObservableUWR request: a connection, HTTP or data error.
	/// </summary>
	public class UWRErrorException : Exception
	{
		public string url { get; }
		public string error { get; }
		public long responseCode { get; }

		public UWRErrorException(UnityWebRequest request) : base(request.error)
		{
			url = request.url;
			error = request.error;
			responseCode = request.responseCode;
		}

		public override string ToString()
			=> $"{nameof(UWRErrorException)}: url={url}, responseCode={responseCode}, error={error}";
	}
}
