/*
 * Checks the sequence-text expansion through a helper that builds a model, asserts the L and
 * control-name columns and the L1..Ln row labels, and returns the generated texts for each case to
 * compare.
 */
using System.Data;
using System.Linq;
using TorveRex;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>序列文本：打开模板时按目标文字生成自增数据表</summary>
    public class SequenceTextTests
    {
        private static string[] Rows(string source, string goal, int step, int count)
        {
            var model = new SequenceTextModel { ControlName = "cc_text_1", IsSet = true, SourceText = source, GoalText = goal, SelfGrowth = step, SelfGrowthCount = count };
            DataTable dt = new AotuAddTextHelper().GetVariableData(model);
            Assert.Equal(new[] { "L", "cc_text_1" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(Enumerable.Range(1, count).Select(i => "L" + i), dt.Rows.Cast<DataRow>().Select(r => (string)r[0]));
            return dt.Rows.Cast<DataRow>().Select(r => (string)r[1]).ToArray();
        }

        [Fact]
        public void NumberGrowsByTheStepAndCarries()
        {
            // Adding 2 to 8 twice gives 10 and 12, so the number grows past one digit while the
            // prefix NO. and the suffix stay.
            Assert.Equal(new[] { "NO.8号", "NO.10号", "NO.12号" }, Rows("NO.8号", "8", 2, 3));
        }

        [Fact]
        public void LetterGrowsAtItsLastPlaceInTheText()
        {
            // LastIndexOf picks the second A in A-A1, so the prefix A- stays fixed.
            Assert.Equal(new[] { "A-A1", "A-B1", "A-C1", "A-D1" }, Rows("A-A1", "A", 1, 4));
        }

        [Fact]
        public void LetterGoalKeepsTheRestOfItsText()
        {
            // Only the first letter of AB advances and the B is kept.
            Assert.Equal(new[] { "X-AB1", "X-BB1", "X-CB1" }, Rows("X-AB1", "AB", 1, 3));
        }

        [Fact]
        public void CountOfOneGivesOnlyTheSourceText()
        {
            Assert.Equal(new[] { "X9" }, Rows("X9", "9", 5, 1));
        }
    }
}
