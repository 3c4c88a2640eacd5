/*
 * Base for initializers exposing a menu name and image. Create gets a visitor, has the adapter
 * accept it and returns the visitor's result; an adapter that is not IAcceptsModelVisitor throws
 * InvalidCastException.
 */
using System.Drawing;
using GarveRo.Adapter;

namespace VE_RuntimeManager.Initialization
{
	public abstract class AbstractInitializer : IInitializationDataAdapter
	{
		public abstract string MenuName
		{
			get;
		}

		public abstract Image Image
		{
			get;
		}

		public abstract IModelVisitor GetVisitor();

		public virtual IModelVisitorResult Create(IRuntimeAdapter irta)
		{
			IModelVisitor iMV = GetVisitor();
			((IAcceptsModelVisitor)irta).Accept(iMV);
			return iMV.Result;
		}
	}
}
