/*
 * Holds the icon-class list for the insert-icon window; the constructor stores the given list
 * reference as is.
 */
using System.Collections.Generic;
using TorveRex;

namespace RenviRo
{
    /// <summary>
    /// 插入图标窗口的数据源
    /// </summary>
    public class MainViewModel
    {
        public MainViewModel(List<IconClassModel> list)
        {
            IconList = list;
        }

        public List<IconClassModel> IconList { get; set; }
    }
}
