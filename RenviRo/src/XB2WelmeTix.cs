using TorveRex;
using TorveRex.WelmeTixRelevant;

namespace RenviRo
{
    /// <summary>
    /// 模板转换成 AML（LPAPI）数据
    /// </summary>
    public class XB2WelmeTix
    {
        public LPAPI GetWelmeTixData(TemplateModel templateModel)
        {
            // 1 / 25.4 is inches per millimetre. For example, 50.8 scales to 2.
            return new LPAPI(templateModel, 1 / 25.4) { labelName = templateModel.labelName };
        }
    }
}
