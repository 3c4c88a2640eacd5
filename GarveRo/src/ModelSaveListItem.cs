/*
 * Holds one save-list entry: an entity and field name, optional start, end and interval times, a
 * final-time flag and an enabled flag. Each setter compares the new value with the stored one and,
 * only when they differ, stores it and calls NotifyItemChanged on the owning container. Assigning
 * the same value again therefore raises no notification. Clone builds a copy tied to the same
 * container.
 */
using System;
using SynoLio;

namespace GarveRo
{
    public class ModelSaveListItem : IModelSaveListItem, ICloneable
    {
        /// <summary>
        /// Every setter that changes a value calls into this container, so it must be usable before
        /// any property is set with a new value.
        /// </summary>
        private readonly IModelSaveList _container;
        private string _fieldName;
        private string _entityName;
        private bool _finalTime;
        private int? _startTime;
        private int? _endTime;
        private int? _interval;
        /// <summary>
        /// Starts as true, so a new item is enabled and copying an enabled item's Enabled in Clone
        /// raises no notification.
        /// </summary>
        private bool _enabled = true;

        public ModelSaveListItem(IModelSaveList container)
        {
            _container = container;
        }

        public object Clone()
        {
            // The copy is filled through the public setters, so each value that differs from a
            // fresh item's default (null names, null times, false FinalTime, true Enabled) calls
            // NotifyItemChanged on the shared container.
            return new ModelSaveListItem(_container)
            {
                Enabled = Enabled,
                FieldName = FieldName,
                EntityName = EntityName,
                StartTime = StartTime,
                EndTime = EndTime,
                Interval = Interval,
                FinalTime = FinalTime,
            };
        }

        //Enabled
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    _container.NotifyItemChanged();
                }
            }
        }

        //FullFieldName
        public string FullFieldName
        {
            // A null part is treated as empty by string concatenation, e.g. EntityName null and
            // FieldName "Pop" gives ".Pop".
            get { return this.EntityName + "." + this.FieldName; }
        }

        //FieldName
        public string FieldName
        {
            get { return _fieldName; }
            set
            {
                // String inequality compares contents, so assigning an equal string from another
                // instance does not notify.
                if (_fieldName != value)
                {
                    _fieldName = value;
                    _container.NotifyItemChanged();
                }
            }
        }

        //EntityName
        public string EntityName
        {
            get { return _entityName; }
            set
            {
                if (_entityName != value)
                {
                    _entityName = value;
                    _container.NotifyItemChanged();
                }
            }
        }

        //FinalTime
        public bool FinalTime
        {
            get { return _finalTime; }
            set
            {
                if (_finalTime != value)
                {
                    _finalTime = value;
                    _container.NotifyItemChanged();
                }
            }
        }

        //StartTime
        public int? StartTime
        {
            get { return _startTime; }
            set
            {
                // Lifted nullable comparison: null against 5 counts as a change, null against null
                // does not.
                if (_startTime != value)
                {
                    _startTime = value;
                    _container.NotifyItemChanged();
                }
            }
        }

        //EndTime
        public int? EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime != value)
                {
                    _endTime = value;
                    _container.NotifyItemChanged();
                }
            }
        }

        //Interval
        public int? Interval
        {
            get { return _interval; }
            set
            {
                if (_interval != value)
                {
                    _interval = value;
                    _container.NotifyItemChanged();
                }
            }
        }
    }
}
