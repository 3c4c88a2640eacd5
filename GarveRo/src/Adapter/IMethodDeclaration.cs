/*
 * Names the field, function variable, function and parent type of a method declaration.
 */
namespace GarveRo.Adapter
{
	public interface IMethodDeclaration
	{
		string FieldName { get; }
		string FunctionVarName { get; }
		string FunctionName { get; }
		string ParentTypeName { get; }
	}
}
