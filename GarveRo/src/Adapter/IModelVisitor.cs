/*
 * Defines a visitor over the model tree with a paired EnterVisit and LeaveVisit for each node
 * interface. Its Result holds what the walk produces, such as a spreadsheet workbook.
 */
using DevExpress.Spreadsheet;

namespace GarveRo.Adapter
{
	public interface IModelVisitor
	{
		void EnterVisit(IModelStructure ims);
		void LeaveVisit(IModelStructure ims);

		void EnterVisit(IEntityDefinition ied);
		void LeaveVisit(IEntityDefinition ied);

		void EnterVisit(IAttribute ied);
		void LeaveVisit(IAttribute ied);

		void EnterVisit(IReference ied);
		void LeaveVisit(IReference ied);

		void EnterVisit(IAuxiliary ied);
		void LeaveVisit(IAuxiliary ied);

		void EnterVisit(IFlow ied);
		void LeaveVisit(IFlow ied);

		void EnterVisit(IStock ied);
		void LeaveVisit(IStock ied);

		void EnterVisit(ITrigger ied);
		void LeaveVisit(ITrigger ied);

		void EnterVisit(ITableFunction ied);
		void LeaveVisit(ITableFunction ied);

		/// <summary>
		/// IEntityDefinition implements both ICollection and IAction. A call whose argument is
		/// typed as IEntityDefinition therefore binds to the more specific IEntityDefinition
		/// overload, not to these.
		/// </summary>
		void EnterVisit(ICollection ied);
		void LeaveVisit(ICollection ied);

		void EnterVisit(IAction ied);
		void LeaveVisit(IAction ied);

		/// <summary>
		/// Result has a setter, so a caller can attach or swap the result object the visitor writes
		/// into.
		/// </summary>
		IModelVisitorResult Result { get; set; }
	}
}
