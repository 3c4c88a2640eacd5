/*
 * Carries what one parse yields: input text, parse tree and its walk, and tokens. It also holds
 * recognized and unrecognized identifiers, errors, generated code, and flags for constructs the
 * parse found.
 */
using System.Collections.Generic;
using VentityGlobals;
using SynoLio;

namespace GarveRo.Parsing
{
	public interface IParseResults
	{
		IEnumerable<IParseTreeNode> WalkParseTree { get; }
		bool ParseHadErrors { get; }
		IParseTreeNode ParseTreeRoot { get; }
		string InputText { get; set; }
		IEnumerable<IdentifierInfo> RecognizedIdentifiers { get; }
		/// <summary>
		/// Unrecognized identifiers and unrecognized function names are kept in separate sequences,
		/// apart from the recognized ones.
		/// </summary>
		IEnumerable<IdentifierInfo> UnrecognizedIdentifiers { get; }
		IEnumerable<IdentifierInfo> UnrecognizedFunctionNames { get; }
		List<IParseError> Errors { get; }
		string GeneratedCode { get; }
		IEnumerable<ITokenInfo> Tokens { get; }
		List<string> Causes { get; }
		/// <summary>
		/// Looks up the token at a character position in the input, with a Capsule supplying the
		/// context for the lookup.
		/// </summary>
		ITokenInfo GetTokenInfoAt(int position, Capsule contextCapsule);
		ITokenInfo[] TokenArray { get; }
		/// <summary>
		/// These flags report whether the parsed text used dynamic, lookup, MACRO or random
		/// functions, a singleton entity reference, or a trigger.
		/// </summary>
		bool ContainsDynamicFunction { get; }
		bool ContainsLookup { get; }
		bool ContainsMACRO { get; }
		bool ContainsRandomFunction { get; }
		bool ContainsSingletonEntityReference { get; }
		bool ContainsTrigger { get; }
	}
	
}
