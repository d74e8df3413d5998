namespace WelviDor.Data.Properties
{
    /// <summary>
    /// 배경의 종류
    /// </summary>
    public enum BackgroundType
    {
        /// <summary>
        /// None is the default value 0.
        /// </summary>
        None,
        Image,
        Color,
        Overlay
    }
}
