using System;
using System.Collections.Generic;

namespace GalraTia.Undoable
{
    /// <summary>
    /// The undo and redo stacks of the main window. Do does an operation and puts it on the undo
    /// stack, which empties the redo stack; Undo and Redo move the latest operation from one stack
    /// to the other. ContentsChanged fires whenever either stack changes.
    /// </summary>
    public class UndoManager
    {
        private readonly Stack<IUndoable> _undoables = new Stack<IUndoable>();
        private readonly Stack<IUndoable> _redoables = new Stack<IUndoable>();

        public event EventHandler ContentsChanged;

        public bool HasUndoable => _undoables.Count > 0;

        public bool HasRedoable => _redoables.Count > 0;

        public IUndoableInfo NextUndoableInfo => HasUndoable ? _undoables.Peek() : null;

        public IUndoableInfo NextRedoableInfo => HasRedoable ? _redoables.Peek() : null;

        public void Do(IUndoable operation)
        {
            operation.Do();
            _undoables.Push(operation);
            _redoables.Clear();
            OnContentsChanged();
        }

        /// <summary>
        /// An operation whose Undo throws stays on the undo stack.
        /// </summary>
        public void Undo()
        {
            _undoables.Peek().Undo();
            _redoables.Push(_undoables.Pop());
            OnContentsChanged();
        }

        public void Redo()
        {
            _redoables.Peek().Do();
            _undoables.Push(_redoables.Pop());
            OnContentsChanged();
        }

        public void ClearAll()
        {
            _undoables.Clear();
            _redoables.Clear();
            OnContentsChanged();
        }

        private void OnContentsChanged() => ContentsChanged?.Invoke(this, EventArgs.Empty);
    }
}
