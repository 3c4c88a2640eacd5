/*
 * Gives a do-nothing base for model visitors: every IModelVisitor enter/leave hook is an empty
 * virtual method, so a subclass overrides only the element kinds it needs and inherits no-ops for
 * the rest. Elements drive the walk through their Accept method. The adapters shown call
 * EnterVisit and then LeaveVisit on the same element back to back, so per-element work can go in
 * either hook.
 */
namespace GarveRo.Adapter
{
    public abstract class AbstractModelVisitor : IModelVisitor
    {
        #region IModelVisitor Members

        /// <summary>
        /// Overloads are chosen by the argument's compile-time type, so an adapter passing this as,
        /// say, an AttributeAdapter reaches the IAttribute pair.
        /// </summary>
        public virtual void EnterVisit(IModelStructure ims) { }
        public virtual void LeaveVisit(IModelStructure ims) { }

        //--------Objects---------------------------

        public virtual void EnterVisit(IEntityDefinition ied) { }
        public virtual void LeaveVisit(IEntityDefinition ied) { }

        //--------Operator and super collection
        public virtual void EnterVisit(IAction action) { }
        public virtual void LeaveVisit(IAction action) { }
        //-----------------------------------------

        // Member Variables
        public virtual void EnterVisit(IAttribute attribute) { }
        public virtual void LeaveVisit(IAttribute attribute) { }
        
        public virtual void EnterVisit(IReference reference) { }
        public virtual void LeaveVisit(IReference reference) { }
        
        //-----------------------------------------
        //Operators

        public virtual void EnterVisit(IAuxiliary auxiliary)
        {
        }

        public virtual void LeaveVisit(IAuxiliary auxiliary)
        {
        }

        public virtual void EnterVisit(IConstant constant) { }
        public virtual void LeaveVisit(IConstant constant) { }

        public virtual void EnterVisit(IData data) { }
        public virtual void LeaveVisit(IData data) { }

        public virtual void EnterVisit(IFlow flow) { }
        public virtual void LeaveVisit(IFlow flow) { }

        public virtual void EnterVisit(IPeriodEndingStatistic ipes) { }
        public virtual void LeaveVisit(IPeriodEndingStatistic ipes) { }

        public virtual void EnterVisit(IStock stock) { }
        public virtual void LeaveVisit(IStock stock) { }

        public virtual void EnterVisit(ITrigger trigger) { }
        public virtual void LeaveVisit(ITrigger trigger) { }

        //-----------------------------------------
        //Supers
        public virtual void EnterVisit(ITableFunction tableFunction) { }
        public virtual void LeaveVisit(ITableFunction tableFunction) { }

        public virtual void EnterVisit(ICollection collection) { }
        public virtual void LeaveVisit(ICollection collection) { }


        /// <summary>
        /// Result is a plain stored property that nothing in this class assigns, so it stays null
        /// unless a subclass or caller sets it.
        /// </summary>
        public virtual IModelVisitorResult Result
        { get; set; }
        #endregion
    }
}
