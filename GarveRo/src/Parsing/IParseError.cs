/*
 * Describes one parse error: the offending symbol, its line, position and index span, a message,
 * the rule type and its containing expression.
 */
using SynoLio;

namespace GarveRo.Parsing
{
	public interface IParseError
	{
		object OffendingSymbol { get; }
		int LineNumber { get; }
		int Position { get; }
		int Length { get; }
		int IndexStart { get; }
		int indexEnd { get; }
		string Message { get; set; }
		VentityRuleType RuleType { get; }
		string ContainedBy { get; }
		string ExpressionOwner { get; set; }
	}

}
