namespace WelviDor
{
    /// <summary>
    /// 타다의 구동 환경
    /// </summary>
    public enum TadaMode
    {
        /// <summary>
        /// 플레이어
        /// </summary>
        Player,

        /// <summary>
        /// 에디터
        /// </summary>
        Editor,

        /// <summary>
        /// 편집기의 재생 모드
        /// </summary>
        Preview
    }
}
