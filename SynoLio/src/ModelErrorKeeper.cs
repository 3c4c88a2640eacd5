/*
 * Holds a shared list of model errors and announces every change through INotifyCollectionChanged.
 * Each read and write of the list happens under a lock on the list, and reads return copies, so
 * callers can enumerate results while other threads add or remove. Events are raised after the
 * lock is released, and only when something was actually added or removed. ExtraWarnings is a
 * separate event that CountExtraWarning simply forwards to.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Collections.Specialized;

namespace SynoLio
{
    public class ModelErrorKeeper : INotifyCollectionChanged
    {

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler ExtraWarnings;

        public ModelErrorKeeper()
        {
            _errorList = new List<VModelError>();
        }

        public void Add(VModelError error)
        {
            lock (this._errorList)
            {
                this._errorList.Add(error);
            }

            // Built and raised after the lock is released, so handlers run without the list
            // locked.
            NotifyCollectionChangedEventArgs e = 
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, 
                    error);

            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        /// <summary>
        /// Raises ExtraWarnings with the caller's args; nothing is stored in the list.
        /// </summary>
        public void CountExtraWarning(EventArgs e)
        {
            if (this.ExtraWarnings != null)
            {
                ExtraWarnings(this, e);
            }
        }

        /// <summary>
        /// Used by elaborators, consolidates
        /// </summary>
        /// <param name="errors"></param>
        public void AddRange(IEnumerable<VModelError> errors)
        {
            // An empty input returns before any lock or event, so no Add notification carries zero
            // items. The sequence is walked again by AddRange and ToList below, so it must yield
            // the same items each time.
            if (!errors.Any())
            {
                return;
            }
            
            
            lock (_errorList)
            {
                _errorList.AddRange(errors);
            }

            NotifyCollectionChangedEventArgs e = 
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, 
                    errors.ToList());

        if (CollectionChanged != null)
                CollectionChanged(this, e);
        }


        public void ClearErrorsOfType<T>() 
            where T : VModelError
        {
            // The snapshot is taken under its own lock and the removal below takes the lock again;
            // List.Remove drops the first equal entry for each match.
            var matching = this.ErrorsOfType<T>().ToList();
            if (matching.Any())
            {
                lock (_errorList)
                {
                    var copying = matching;
                    foreach (T t in copying)
                    {
                        _errorList.Remove(t);
                    }
                }

                // All matched errors go out together in a single Remove notification.
                NotifyCollectionChangedEventArgs e = 
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, 
                        matching);

                if (CollectionChanged != null)
                    CollectionChanged(this, e);
            }
        }

        public void ClearErrorsWhere(Func<VModelError, bool> condition)
        {
            // The condition runs on a copy from AllErrors, outside the lock, so a slow condition
            // does not block other callers.
            var matching = this.AllErrors.Where(condition).ToList();
            if (matching.Any())
            {
                lock (_errorList)
                {
                    var copying = matching;

                    foreach (VModelError vModelError in copying)
                    {
                        _errorList.Remove(vModelError);
                    }
                }

                NotifyCollectionChangedEventArgs e = 
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, 
                        matching);

                if (CollectionChanged != null)
                    CollectionChanged(this, e);
            }
        }

        public void Remove(VModelError error)
        {
            bool success;
            lock (this._errorList)
            {
                // Remove reports false when the error is absent, and in that case no event is
                // raised.
                success = this._errorList.Remove(error);
            }

            if (success)
            {
                NotifyCollectionChangedEventArgs e = 
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, 
                        error);

                if (CollectionChanged != null)
                    CollectionChanged(this, e);
            }
        }


        public List<VModelError> AllErrors
        {
            get
            {
                List<VModelError> output;
                lock (_errorList)
                {
                    // Copied under the lock, so changes to the returned list never reach the
                    // keeper.
                    output = _errorList.ToList();
                }
                return output;
            }

        }

        public List<T> ErrorsOfType<T>() where T : VModelError
        {
            List<T> output;
            lock (_errorList)
            {
                output = _errorList.OfType<T>().ToList();
            }
            return output;

        }

        private List<VModelError> _errorList;

    }
}
