using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// Coroutines yielding on this object resume once the request is done or disposed.
        /// </summary>
        public override bool keepWaiting { get { return _uwr != null && !_uwr.isDone; } }
        public void Dispose()
        {
            _uwr?.Dispose();
            _uwr = null;
        }
    }
}
