namespace TorveRex
{
    /// <summary>
    /// 多语言模型
    /// </summary>
    public class LanguageModel
    {
        /// <summary>
        /// 键值
        /// </summary>
        public int key { get; set; }

        /// <summary>
        /// 中文
        /// </summary>
        public string Chinese { get; set; }

        /// <summary>
        /// 英文
        /// </summary>
        public string English { get; set; }

        /// <summary>
        /// 韩文
        /// </summary>
        public string Korean { get; set; }

        /// <summary>
        /// 日文
        /// </summary>
        public string Japanese { get; set; }
    }
}
