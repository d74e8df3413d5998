namespace WelviDor.TransitionSystem
{
    /// <summary>
    /// Fade is the default value 0.
    /// </summary>
    public enum Transitions
    {
        Fade,
        Slide,
        Push, // 모두 뒤로가는 효과
    }
}
