/*
 * Parses text into parse results, with the model and parse context nodes both defaulting to null.
 */
using SynoLio;

namespace GarveRo.Parsing
{
	public delegate IParseResults ParseMethod(string text, IModelTreeNode model = null, IModelTreeNode parseContext = null);
}
