/*
 * Names what a parse aims at: a statement, a logical expression or a numeric expression.
 */
namespace GarveRo.Parsing
{
	public enum ParseTarget
	{
		Statement, LogicalExpression, NumericExpression
	}
}
