// Stand-in for Unity's AsyncOperation and SceneManagement.SceneManager.LoadSceneAsync.
namespace UnityEngine
{
    /// <summary>
    /// An operation that finishes later. isDone and progress are read on the main thread; the
    /// stand-ins complete it either at once or over frames (see the factories).
    /// </summary>
    public class AsyncOperation : EngineComponents.ITicking
    {
        private volatile bool m_IsDone;
        private float m_Progress;
        private int m_FramesTotal;
        private int m_FramesDone;

        internal AsyncOperation()
        {
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        /// <summary>0..1; 1 when done.</summary>
        public float progress
        {
            get { return m_IsDone ? 1f : m_Progress; }
        }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
        }

        /// <summary>
        /// Completes after that many frames (after Update); progress rises evenly towards 0.9
        /// meanwhile, as Unity's scene loads report, and is 1 when done.
        /// </summary>
        internal void CompleteAfterFrames(int frames)
        {
            if (frames <= 0)
            {
                Complete();
                return;
            }
            m_FramesTotal = frames;
            m_FramesDone = 0;
            m_Progress = 0f;
            EngineComponents.Add(this);
        }

        bool EngineComponents.ITicking.Tick(float dt)
        {
            if (m_IsDone)
                return false;
            m_FramesDone++;
            if (m_FramesDone >= m_FramesTotal)
            {
                Complete();
                return false;
            }
            m_Progress = 0.9f * m_FramesDone / m_FramesTotal;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// There are no scene files: the operation only completes, over 3 frames; nothing is
        /// loaded or unloaded.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.CompleteAfterFrames(3);
            return operation;
        }
    }
}
