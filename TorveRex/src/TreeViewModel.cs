using System.Collections.Generic;

namespace TorveRex
{
    /// <summary>
    /// TreeView模型
    /// </summary>
    public class TreeViewModel
    {
        /// <summary>
        /// 平时图标
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 编辑时图标
        /// </summary>
        public string EditIcon { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// 标签名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 演示id
        /// </summary>
        public string Demo_id { get; set; }

        /// <summary>
        /// 节点id
        /// </summary>
        public string node_id { get; set; }

        /// <summary>
        /// 父节点id
        /// </summary>
        public string parentId { get; set; }
        /// <summary>
        /// Expanded state of this node. It defaults to false, so a new node starts collapsed.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// 标签类型：Lable_New/临时标签，Red_Head/红头模板，Local_Lable/本地标签，Web_Lable/网络标签
        /// </summary>
        public string Demo_Type { get; set; }

        /// <summary>
        /// 数据库标签ID，用于排序
        /// </summary>
        public string Sort_id { get; set; }

        /// <summary>
        /// 存储节点列表
        /// </summary>
        public List<TreeViewModel> Children { get; set; }
        public TreeViewModel()
        {
            // Children starts as an empty list, so callers can add nodes without a null check. It
            // stays non-null unless the setter assigns null.
            Children = new List<TreeViewModel>();
        }
    }
}
