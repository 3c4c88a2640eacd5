/*
 * Stock variable whose action-evaluation text is always empty.
 */
using SynoLio;

namespace GarveRo;

public class StockVariable : Variable
{
    public StockVariable(string name) : base(name, ModelTreeNodeType.Stock)
    {
    }

    public override string ActionEvaluationText
    {
        get { return ""; }
    }
}
