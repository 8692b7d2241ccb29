namespace brinenor.ui
{
    /// <summary>
    /// How a page is placed and which container it is created under.
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// 全屏
        /// </summary>
        FullScreen,

        /// <summary>
        /// 采用对话框形式的UI页需要通过ui root容器的子集进行创建 例如 root/dialogue/xxxpage
        /// </summary>
        Dialogue,

        /// <summary>
        /// 靠在某个ui组件的旁边，作为UIManager容器的子集  uimanager/anchor/xxxpage
        /// </summary>
        Anchor,
    }
}
