/*
 * Describes one token of parsed text: its text, span and token type, whether it was recognized,
 * and the model tree node it refers to and is parsed in.
 */
using SynoLio;

namespace GarveRo.Parsing
{
	public interface ITokenInfo 
	{
		string Text { get; set; }
		ObjectIdentifierType ObjectIdentifierType { get; set; }
		/// <summary>
		/// Unlike ObjectIdentifierType, this identifier type has no setter.
		/// </summary>
		ObjectIdentifierType ReferenceIdentifierType { get; }
		IModelTreeNode ModelTreeNode { get; set; }
		bool IsRecognized { get; set; }
		int StartIndex { get; }
		int StopIndex { get; }
		int TokenType { get; }
		int VTokenIndex { get; set; }
		bool IsBaseContext { get; set; }
		IModelTreeNode ModelTreeContext { get; set; }
	}
}
