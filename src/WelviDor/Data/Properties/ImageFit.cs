namespace WelviDor.Data.Properties
{
    /// <summary>
    /// 이미지 사이즈 정책
    /// </summary>
    public enum ImageFit
    {
        /// <summary>
        /// None is the default value 0.
        /// </summary>
        None,
        Fit,
        Envelope,
        Stretch
    }
}
