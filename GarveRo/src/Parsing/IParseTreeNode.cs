/*
 * Describes one node of a parse tree: its depth, node and token types, the input span it covers,
 * its rule type, text, parent and children.
 */
using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Parsing
{
	public interface IParseTreeNode
	{
		int Level { get; }
		string NodeType { get; }
		int StartIndex { get; }
		int StopIndex { get; }
		int Length { get; }
		VentityTokenType VTokenType { get; }

		/// <summary>
		/// nspacesPerTab sets the indent width per tab in the display string and defaults to 3.
		/// </summary>
		string IndentedTreeDisplayString(int nspacesPerTab = 3);
		VentityRuleType RuleType { get; }
		string GetText();
		int ChildCount { get; }
		IParseTreeNode Parent { get; }
		List<IParseTreeNode> Children { get; }
		object Payload { get; }
		IParseTreeNode GetChild(int i);
		string ToStringTree();
	}
}
