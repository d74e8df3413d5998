// Stand-in for Unity's Animator and RuntimeAnimatorController: only the controller and its clip list.
namespace UnityEngine
{
    /// <summary>Nothing is evaluated; the controller is kept and read back.</summary>
    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] m_Clips;

        /// <summary>Host factory: a controller using these clips.</summary>
        internal RuntimeAnimatorController(string name, params AnimationClip[] clips)
        {
            this.name = name ?? "";
            m_Clips = clips == null ? new AnimationClip[0] : (AnimationClip[])clips.Clone();
        }

        /// <summary>A copy of the clip list.</summary>
        public AnimationClip[] animationClips
        {
            get { return (AnimationClip[])m_Clips.Clone(); }
        }
    }
}
