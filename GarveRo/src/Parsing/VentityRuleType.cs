/*
 * Lists the grammar rule kinds a parse node or parse error can have, with Unknown for the rest.
 */
using System;

namespace GarveRo.Parsing
{
	public enum VentityRuleType
	{
		Function, Expression, LogicalExpression, IfExpression, Statement, Collection, String, Program,
		Identifier, Unknown
	}
}
