/*
 * Bundles what is needed to bind template controls to data: two string-to-string control
 * dictionaries, a DataTable source, a JSON string and TobaccoModel values keyed by string.
 */
using System.Collections.Generic;
using System.Data;

namespace TorveRex
{
    public class BindingDataModel
    {
        /// <summary>
        /// 当前模板控件字典
        /// </summary>
        public Dictionary<string, string> controlDic { get; set; }
        /// <summary>
        /// excel数据源
        /// </summary>
        public DataTable dtSource { get; set; }
        /// <summary>
        /// 带排序的json
        /// </summary>
        public string json { get; set; }
        /// <summary>
        /// 绑定模板控件字典
        /// </summary>
        public Dictionary<string, string> bindingDic { get; set; }

        public Dictionary<string, TobaccoModel> tabaccDic { get; set; }
    }
}
