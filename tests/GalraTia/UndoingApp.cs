using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GalraTia;
using GalraTia.Undoable;

namespace Tests.GalraTia
{
    /// <summary>
    /// The program's command target, doing only the undoable operations the views hand it.
    /// </summary>
    internal class UndoingApp : RealProxy
    {
        private readonly UndoManager _undo;
        public UndoingApp(UndoManager undo) : base(typeof(IAppCommandTarget)) { _undo = undo; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (call.MethodName == nameof(IAppCommandTarget.DoUndoableOperation)) _undo.Do((IUndoable)call.Args[0]);
            return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
        }
    }
}
