/*
 * Lists the kinds a parse tree node's token can be classed as, from values and operators to
 * identifiers and errors.
 */
namespace GarveRo.Parsing
{
	public enum VentityTokenType
	{
		Value, Operator, LogicalOperator, ConditionalOperator, Delimiter, Comment, Error,
		Default, Keyword, Function, ObjectIdentifier, Constant, ParserError
	}
}
