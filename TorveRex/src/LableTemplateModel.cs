namespace TorveRex
{
    /// <summary>
    /// Template node. ParentId refers to another node's LableId and Level gives its tier, so the
    /// nodes form a tree.
    /// </summary>
    public class LableTemplateModel
    {
        /// <summary>
        /// 资源id
        /// </summary>
        public string LableId { get; set; }
        /// <summary>
        /// 标签名称
        /// </summary>
        public string LableName { get; set; }
        /// <summary>
        /// 访问路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 父级资源id
        /// </summary>
        public string ParentId { get; set; }
        /// <summary>
        /// 层级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 标签规格
        /// </summary>
        public string LableSpec { get; set; }
    }
}
