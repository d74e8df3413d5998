using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// Coroutines yielding on this object resume once the request is done.
        /// </summary>
        public override bool keepWaiting { get { return !_uwr.isDone; } }
        public void Dispose()
        {
            _uwr.Dispose();
        }
    }
}
