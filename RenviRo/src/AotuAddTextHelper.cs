/*
 * Expands one sequence template into a table of rows by stepping a target fragment inside the
 * source text. The one-argument overload finds the fragment's last occurrence in the source and
 * passes that position to the table builder. The builder splits the source into three parts: the
 * text before the fragment, the fragment itself and the text after it. It then rebuilds the text
 * once per row, each time with the fragment advanced further.
 */
using System;
using System.Data;
using TorveRex;

namespace RenviRo
{
    /// <summary>
    /// 序列文本自增长数据
    /// </summary>
    public class AotuAddTextHelper
    {
        /// <summary>
        /// 模板只保存目标文字，取它在源文字中最后出现的位置（与序列文本窗口默认选中的位置一致）
        /// </summary>
        public DataTable GetVariableData(SequenceTextModel sequenceTextModel)
        {
            return GetVariableData(sequenceTextModel, sequenceTextModel.SourceText.LastIndexOf(sequenceTextModel.GoalText));
        }

        /// <summary>
        /// 生成数据表：列 L 和控件名，行 L1..Ln 为目标文字按步长自增后的文本
        /// </summary>
        public DataTable GetVariableData(SequenceTextModel sequenceTextModel, int goalTextLocation)
        {
            DataTable dt_source = new DataTable();

            dt_source.Columns.Add("L");
            dt_source.Columns.Add(sequenceTextModel.ControlName);
            //有菜单定位时
            string soureText = sequenceTextModel.SourceText;

            // goalTextLocation must point at where GoalText starts in SourceText, and the parts
            // before and after it are kept unchanged in every row.
            string beginText = soureText.Substring(0, goalTextLocation);
            string goalText = sequenceTextModel.GoalText;
            string endText = soureText.Substring(goalTextLocation + goalText.Length);

            int qty = sequenceTextModel.SelfGrowthCount;
            int add = sequenceTextModel.SelfGrowth;
            string add_str = "";

            //获取目标字符串列表
            char[] goalTemp = goalText.ToCharArray();

            // Row L1 is always the source text as given, so a count of 1 or less yields only this
            // row.
            dt_source.Rows.Add(new object[] { "L" + 1, beginText + goalText + endText });

            // A leading letter steps only the fragment's first character by its character code, so
            // 'A' with step 1 gives B, C, D while the rest of the fragment is copied as it is.
            if (goalTemp[0] >= 'A' && goalTemp[0] <= 'z')
            {
                char value = goalTemp[0];

                for (int i = 0; i <= qty - 2; i++)
                {
                    char loopValue = Convert.ToChar(value + add);
                    value = loopValue;
                    add_str = loopValue + goalText.Substring(1);
                    dt_source.Rows.Add(new object[] { "L" + (i + 2), beginText + add_str + endText });
                }
            }
            else if (goalTemp[0] >= '0' && goalTemp[0] <= '9')
            {
                // A leading digit parses the whole fragment as an integer and adds the step again
                // for each row, so 8 with step 2 gives 10 and then 12.
                int value = Convert.ToInt32(goalText);

                for (int i = 0; i <= qty - 2; i++)
                {
                    int loopValue = value + add;
                    value = loopValue;
                    add_str = loopValue.ToString();
                    dt_source.Rows.Add(new object[] { "L" + (i + 2), beginText + add_str + endText });
                }
            }

            return dt_source;
        }
    }
}
