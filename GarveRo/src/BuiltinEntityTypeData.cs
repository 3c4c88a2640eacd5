/*
 * A typed DataTable for one entity type, whose rows are BuiltinEntityData. The constructor adds
 * four standard columns, puts key-attribute columns first, and adds columns for non-key attributes
 * and for constant auxiliaries, constant flows, stocks and table functions. Handlers on the entity
 * type's ItemAdded, ItemChanged and ItemRemoved events add, rename and drop columns, raise
 * OnColumnChanged for each change, and recompute the key columns. The key column list is kept as a
 * string in ExtendedProperties, and AddGuiInputItem uses it to find or create the row for a
 * "|"-joined entity name.
 */
using System;
using System.Collections;
using System.Data;
using SynoLio;
using SynoLio.Utils;
using System.Linq;
using System.Collections.Generic;
using SynoLio.Naming;


namespace GarveRo
{
    public class BuiltinEntityTypeData : FastInputDataTable, System.Collections.Generic.IEnumerable<BuiltinEntityData>
    {

        #region Construction
        #region Remove duplicate data
        private const string SCN_CALENDARTIME = "CalendarTime";
        private const string SCN_TIME = "Time";
        private const string SCN_ENABLED = "Enabled";
        private const string SCN_ENTITYNAME = "EntityName"; 
        #endregion
        /// <summary>
        /// Names of the four columns that every table built from an entity type starts with.
        /// </summary>
        private readonly static IEnumerable<string> StandardColumnNames = new List<string>()
        {
            SCN_CALENDARTIME, SCN_TIME, SCN_ENABLED, SCN_ENTITYNAME
        };

        /// <summary>
        /// Both sides go through VarNameNormalizer.FromUserInputForm, so a name matches whenever
        /// its normalized form equals that of a standard name, not only on exact spelling.
        /// </summary>
        public static bool MatchesAStandardColumnName(string name)
        {
            var normName = VarNameNormalizer.FromUserInputForm(name);

            return StandardColumnNames
                .Select(colName => VarNameNormalizer.FromUserInputForm(colName))
                .Any(normColName => normName.Equals(normColName));
        }

		/// <summary>
		/// Used when the columns come from loading data, so no entity type is needed at
		/// construction.
		/// </summary>
		internal BuiltinEntityTypeData()
        {
        }

		/// <summary>
		/// A null entity type is ignored, so a table read for an unknown type receives no updates.
		/// Each call adds another set of handlers.
		/// </summary>
		internal void RegisterForChangesInEntityType(EntityType et)
		{
			if (et == null)
			{
				return;
			}
			et.ItemAdded += new ItemAddedToCapsuleEventArgs(et_ItemAdded);
			et.ItemChanged += new ItemAddedToCapsuleEventArgs(et_ItemChanged);
			et.ItemRemoved += new ItemAddedToCapsuleEventArgs(et_ItemRemoved);
		}

		/// <summary>
		/// Looks the entity type up by this table's name, and an unnamed table registers nothing.
		/// </summary>
		internal void RegisterForChangesInEntityType(Model m)
		{
			if (!String.IsNullOrEmpty(this.EntityTypeName))
			{
				RegisterForChangesInEntityType(m.EntityTypeByName(EntityTypeName));
			}
		}

        /// <summary>
        /// Order matters here. The standard columns must exist before updateEntityKeyFields, which
        /// may fall back to EntityName, and the key columns are placed first before the other
        /// columns are appended.
        /// </summary>
        public BuiltinEntityTypeData(EntityType et) : base(et)
        {
            this.InitializeStandardColumns();

            this.updateEntityKeyFields(et);

            // Key attributes are left out here because updateEntityKeyFields has already made
            // their columns.
            var exclKeyAttributes = et.AllAttributes.Where(attr => !attr.IsKey);
            foreach (VAttribute att in exclKeyAttributes)
            {
                this.AddColumnForItem(att);
            }
            // Each variable goes through AddColumnAndGetLookupColumn, which adds its column. Only
            // table functions return a column, so the query keeps just those as lookup columns.
            this.LookupTableFields = from v in et.AllVariables
                         select this.AddColumnAndGetLookupColumn(v) into c
                         where c != null
                         select c;

			this.RegisterForChangesInEntityType(et);
		}

        /// <summary>
        /// Only a change to a key attribute recomputes the key columns, and the sender is cast to
        /// the EntityType whose event fired.
        /// </summary>
        private void updateEntityKeyFields(object sender, Capsule.CapsuleItemChangeEventArgsBase args)
        {
            if (args.ModelItem is VAttribute && ((VAttribute)args.ModelItem).IsKey)
            {
                var et = (EntityType) sender;
                this.updateEntityKeyFields(et);
            }
        }
        /// <summary>
        /// Existing key columns are reused, missing ones are added as strings, and each is moved to
        /// the front in attribute order, e.g. keys Region and Id end at ordinals 0 and 1. With no
        /// key attribute, EntityName becomes the only key at ordinal 0.
        /// </summary>
        private void updateEntityKeyFields(EntityType et)
        {
            var keyAttributes = et.AllAttributes.Where(attr => attr.IsKey);
            if (keyAttributes.Any())
            {
                var newKeyFields = new List<DataColumn>();
                var i = 0;
                foreach (var ka in keyAttributes)
                {
                    DataColumn keyCol = null;
                    if (Columns.Contains(ka.Name))
                    {
                        keyCol = Columns[ka.Name];
                    }
                    else
                    {
                        keyCol = Columns.Add(ka.Name, typeof(string));
                    }
                    keyCol.SetOrdinal(i++);
                    newKeyFields.Add(keyCol);
                }
                this.EntityKeyFields = newKeyFields;
            }
            else
            {
                this.EntityKeyFields = new[] { this.Columns[SCN_ENTITYNAME] };
                this.Columns[SCN_ENTITYNAME].SetOrdinal(0);
            }
        }

        #endregion Construction


        #region Add columns for various element types
        public IEnumerable<DataColumn> PropertyColumns
        {
            get;
            private set;
        }

        /// <summary>
        /// Only the lookup column is returned and the general column is discarded, so every
        /// variable other than a table function yields null.
        /// </summary>
        DataColumn AddColumnAndGetLookupColumn(Variable v) 
        {
            DataColumn ignore, newCol;
            this.AddColumnForItem(v, out ignore, out newCol);
            return newCol;
        }

        /// <summary>
        /// Decides whether an item that already has a column should lose it: a non-constant
        /// auxiliary or flow variable gets its column removed. The built-in Model's Time auxiliary
        /// is exempt, since removing a column by that name would remove the standard Time column.
        /// </summary>
        private DataColumn GetColumnToBeRemovedForItem(IModelTreeNode v)
        {
            if (v is AuxiliaryVariable)
            {
                var av = (v as AuxiliaryVariable);
                if (av.Parent.IsBuiltIn &&
                    string.Equals(av.Name,"Time",StringComparison.InvariantCultureIgnoreCase) 
                    && string.Equals((av.Parent).Name,"Model",StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }
                if (!av.IsConstant)
                {
                    return this.Columns[v.Name];
                }
            }
            else if (v is FlowVariable && !(v as FlowVariable).IsConstant)
            {
                return this.Columns[v.Name];
            }
            return null;
        }

        /// <summary>
        /// Returns true only when a column was added. Macro variables, non-constant auxiliaries and
        /// flows, and key attributes get no column, because key columns come from
        /// updateEntityKeyFields. A table function's column is created without a type, so it holds
        /// strings, and it is also returned as the lookup column. Columns.Add throws on a name
        /// already in use, so the handlers check Columns.Contains first.
        /// </summary>
        private bool AddColumnForItem(IModelTreeNode v, out DataColumn dc, out DataColumn lookup)
        {
            dc = null;
            lookup = null;
            var success = false;
            if (v is Variable)
            {
                var av = v as Variable;
                if (av.IsMacroVariable)
                {
                    return false;
                }
                else if (v is AuxiliaryVariable && (v as AuxiliaryVariable).IsConstant)
                {
                    dc = this.Columns.Add(v.Name, typeof(double));
                    success = true;
                }
                else if (v is FlowVariable && (v as FlowVariable).IsConstant)
                {
                    dc = this.Columns.Add(v.Name, typeof(double));
                    success = true;
                }
                else if (v is TableFunction)
                {
                    lookup = this.Columns.Add(v.Name);
                    dc = lookup;
                    success = true;
                }
                else if (v is StockVariable)
                {
                    dc = this.Columns.Add(v.Name, typeof(double));
                    success = true;
                }
            }
            else if (v is VAttribute)
            {
                var att = v as VAttribute;
                if (!att.IsKey)
                {
                    dc = this.Columns.Add(v.Name, typeof(string));
                    success = true;
                }
            }
            return success;
        }
        #endregion

        #region Model Updates
        /// <summary>
        /// After an add change, a new column is announced through OnColumnChanged with row-less
        /// event args whose proposed value is the column itself.
        /// </summary>
        void et_ItemChanged(object sender, Capsule.CapsuleItemChangeEventArgsBase args)
        {
            if (args.ChangeType == CapsuleItemChange.ItemAdd)
            {
                var v = args.ModelItem;
                if (!this.Columns.Contains(args.ModelItem.Name))
                {
                    DataColumn dc, lookup = null;
                    if (this.AddColumnForItem(v, out dc, out lookup))
                    {
                        if (lookup != null)
                        {
                            // LookupTableFields is assigned an array that holds only the new
                            // lookup column.
                            this.LookupTableFields = new DataColumn[]{ lookup };
                        }
                        var newArgs = new DataColumnChangeEventArgs(null, dc, dc);
                        this.OnColumnChanged(newArgs);
                    }
                    else
                    {
						this.updateEntityKeyFields(sender, args);
						return;
					}
                }
                // Each branch ends by letting updateEntityKeyFields react if the item is a key
                // attribute.
                this.updateEntityKeyFields(sender, args);
                return;
            }
            else if (args.ChangeType == CapsuleItemChange.ItemRename)
            {
                var newArgs = args as Capsule.CapsuleItemRenameEventArgs;
                if (newArgs == null)
                {
                    return;
                }
                // Renaming the column keeps its data, so values entered under the old name stay
                // with the renamed item.
                if (this.Columns.Contains(newArgs.OldName))
                {
                    var col = this.Columns[newArgs.OldName];
                    col.ColumnName = newArgs.NewName;

                    var colargs = new DataColumnChangeEventArgs(null, col, null);
                    this.OnColumnChanged(colargs);
                }
            }
            else
            {
                // For any other change, a missing column is added. An existing one is removed when
                // GetColumnToBeRemovedForItem finds that the item no longer takes input, e.g. an
                // auxiliary that stops being constant.
                var v = args.ModelItem;
                if (!this.Columns.Contains(args.ModelItem.Name))
                {
                    DataColumn dc, lookup = null; 
                    this.AddColumnForItem(v, out dc, out lookup);
                    if (lookup != null)
                    {
                        this.LookupTableFields = new DataColumn[] { lookup };
                    }
                    var newArgs = new DataColumnChangeEventArgs(null, dc, dc);
                    this.OnColumnChanged(newArgs);
                }
                else
                {
                    var col = this.GetColumnToBeRemovedForItem(v);
                    if (col != null)
                    {
                        this.Columns.Remove(col);
                        var newArgs = new DataColumnChangeEventArgs(null, col, null);
                        this.OnColumnChanged(newArgs);
                    }
                }
            }
			// Rename changes and the other change types reach this call; add changes returned
			// earlier after their own call.
			this.updateEntityKeyFields(sender, args);
		}

        /// <summary>
        /// Items of comment type are skipped, so a comment sharing a column's name does not drop
        /// that column. The column is fetched before removal so the event can report it.
        /// </summary>
        void et_ItemRemoved(object sender, Capsule.CapsuleItemChangeEventArgsBase args)
        {
            if (this.Columns.Contains(args.ModelItem.Name)
                && args.ModelItem.TargetTreeNodeType != ModelTreeNodeType.Comment)
            {
                var col = this.Columns[args.ModelItem.Name];
                this.Columns.Remove(args.ModelItem.Name);
                var newArgs = new DataColumnChangeEventArgs(null, col, null);
                this.OnColumnChanged(newArgs);
                
				this.updateEntityKeyFields(sender, args);
			}
        }

        /// <summary>
        /// Only items that have no column yet are handled, so repeated add events for one name
        /// change nothing.
        /// </summary>
        void et_ItemAdded(object sender, Capsule.CapsuleItemChangeEventArgsBase args)
        {
            if (!this.Columns.Contains(args.ModelItem.Name))
            {
                DataColumn dc, lookup = null;
                var v = args.ModelItem;
                this.AddColumnForItem(v, out dc, out lookup);
                if (lookup != null)
                {
                    this.LookupTableFields = new DataColumn[] { lookup };
                }
                var newArgs = new DataColumnChangeEventArgs(null, dc, dc);
                this.OnColumnChanged(newArgs);
				this.updateEntityKeyFields(sender, args);
			}
        }


        /// <summary>
        /// CalendarTime uses Unspecified mode so its values are not shifted between time zones when
        /// written. PropertyColumns lists the four standard columns.
        /// </summary>
        private void InitializeStandardColumns()
        {
            DataColumn dc1 = this.Columns.Add("CalendarTime", typeof(DateTime));
            dc1.DateTimeMode = DataSetDateTime.Unspecified;
            DataColumn dc2 = this.Columns.Add("Time", typeof(Double));
            DataColumn dc3 = this.Columns.Add("Enabled", typeof(Boolean));
            DataColumn dc4 = this.Columns.Add("EntityName", typeof(String));
            dc3.DefaultValue = null;
            this.PropertyColumns = new DataColumn[] { dc3, dc1, dc2, dc4 };
        }
        #endregion Model Updates

		#region Data reading code
		/// <summary>
		/// This override and NewRowFromBuilder make every row of this table a BuiltinEntityData,
		/// which the enumerators and AddInputData cast to.
		/// </summary>
		protected override Type GetRowType()
		{
			return typeof(BuiltinEntityData);
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
		{
			return new BuiltinEntityData(builder);
		}
		#endregion

		#region Enumerable
		/// <summary>
		/// Yields rows in table order, each cast to BuiltinEntityData.
		/// </summary>
		public new IEnumerator<BuiltinEntityData> GetEnumerator()
		{
			return (from row in Rows.Cast<BuiltinEntityData>() select row).GetEnumerator();
		}
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return (from row in Rows.Cast<BuiltinEntityData>() select row).GetEnumerator();
		}
        #endregion

		/// <summary>
		/// The row gets only its EntityName, and every other cell keeps its column default.
		/// </summary>
		public BuiltinEntityData AddInputData(string name)
		{
			var newData = this.NewRow() as BuiltinEntityData;
			newData.EntityName = name;			
			this.Rows.Add(newData);
			return newData;
		}



		/// <summary>
		/// The key columns are stored as a string through CollectionToString and rebuilt through
		/// StringToCollection. This lets BuiltinData restore them by copying extended properties
		/// after reading a file.
		/// </summary>
		public IEnumerable<DataColumn> EntityKeyFields
		{
			get
			{
                return StringToCollection(ExtendedProperties["EntityKeyFields"].ToString());
            }
            private set
            {
                ExtendedProperties["EntityKeyFields"] = CollectionToString(value);
            }
        }

		/// <summary>
		/// Writes a value entered in the GUI into the row that matches entityName, creating that
		/// row when none matches. An empty name, or a variable with no column, changes nothing.
		/// </summary>
		public void AddGuiInputItem(string entityName, string variableName, double newValue)
		{

			//Attempt to recombine key by reverting to string.split
			if ( String.IsNullOrEmpty(entityName))
			{
				return;
			}

			// keys has as many entries as the name has "|" parts; parts beyond the key columns
			// are ignored.
			var keys = entityName?.Split('|');
			var length = keys.Length;

			//variable
			var idxCol = this.GetColumnNumberForItem(variableName);
			if (idxCol < 0)
			{
				return;
			} 

			bool keymatch = true;

			//index keys
			this.PopulateKeyFieldColumnNumbers();
			// Only leading key columns that exist are counted, e.g. with key indexes {0, 1} the
			// name "North" gives length 1, so only the first key column is compared.
			length = Math.Min(length, KeyColumnIndexes.TakeWhile(k => k >= 0).Count());

			// With no usable key column, the table is treated as holding one entity. The value
			// goes into the first row, which is created with EntityName and Enabled set when the
			// table is empty.
			if (KeyColumnIndexes[0] < 0)
			{
				DataRow currentData;
				if (this.Rows.Count > 0)
				{
					currentData = this.Rows[0];
				}
				else
				{
					currentData = GetNewDataRow();
					currentData[SCN_ENTITYNAME] = entityName;
					currentData[SCN_ENABLED] = true;
					Rows.Add(currentData);
				}
				currentData[idxCol] = newValue;
				return;
			}

			// Key cells are compared as strings: a cell that is not a string reads as null and
			// matches no part. The first matching row wins.
			foreach (DataRow currentData in this.Rows)
			{
				keymatch = true;
				for (var i = 0; i < length; i++)
				{
					if (keys[i] != (currentData[KeyColumnIndexes[i]] as string))
					{
						keymatch = false;
						break;
					}
				}

				if (keymatch)
				{
					currentData[idxCol] = newValue;					
					return;
				}
			}

			// When no row matched, a new row gets the key parts, the value and Enabled true. Any
			// exception while filling or adding it is written to the console, and the method
			// returns.
			var newdata = GetNewDataRow();
			try
			{ 
			for (var i = 0; i < length; i++)
			{
				if (KeyColumnIndexes[i]<0)
				{
					break;
				}
				newdata[KeyColumnIndexes[i]] = keys[i];
			}
			newdata[idxCol] = newValue;
			newdata[SCN_ENABLED] = true;
			this.Rows.Add(newdata);
			} catch (Exception x)
			{
				Console.WriteLine(x);
			}
		}

        /// <summary>
        /// Moves columns that hold data ahead of empty ones, starting from index 5, and returns
        /// true when any column moved. Tables with fewer than six columns or with no rows are left
        /// as they are.
        /// </summary>
        public bool SortColumnsThatHaveContent()
        {
            var shift = false;
            try
            {
                //reorganize input file to eliminate empty columns
                //data columns:
                int cols = this.Columns.Count;

                if (cols < 6 || this.Rows.Count < 1)
                {
                    return false;
                }

                var hasdata = new bool[cols];

                //check which columns are empty
                foreach (DataRow r in this.Rows)
                {
                    // A column counts as having data when any row holds a non-empty string or a
                    // double in it. Values of other types, such as bool or DateTime, do not count.
                    for (var j = 4; j < cols; j++)
                    {
                        if (!hasdata[j])
                        {
                            var val = r[j] as string;
                            var actval = r[j];
                            if (!String.IsNullOrEmpty(val))
                            {
                                hasdata[j] = true;
                            }
                            else if (actval is Double)
                            {
                                hasdata[j] = true;
                            }
                        }
                    }
                }

                // firstEmpty is the first empty column from index 5 on. Nothing moves when it
                // falls in the last three columns or when no column is empty.
                var firstEmpty = cols;
                for (var j = 5; j < cols; j++)
                {
                    if (!hasdata[j])
                    {
                        firstEmpty = j;
                        break;
                    }
                }

                if (firstEmpty >= cols - 3)
                {
                    //no need to move anything
                    return false;
                }

                // Example: with ten columns, data at 6, 8 and 9 and none at 5 and 7, the data
                // columns move to ordinals 5, 6 and 7. Moving a column to a lower ordinal leaves
                // higher ordinals in place, so Columns[j] is still the column that hasdata[j] was
                // computed for.
                for (var j = firstEmpty + 1; j < cols; j++)
                {
                    if (hasdata[j])
                    {
                        this.Columns[j].SetOrdinal(firstEmpty++);
                        shift = true;
                    }
                }
            }
            catch (Exception x)
            {
                // An exception returns false even if some columns had already moved.
                return false;
            }
            return shift;
        }
        #region Column Initialization

        /// <summary>
        /// After the base load builds the columns from the reader, Enabled defaults to true for
        /// rows added later. PropertyColumns is rebuilt by name from the loaded columns, so a
        /// missing standard column leaves a null entry.
        /// </summary>
        public override void Load(System.Data.IDataReader reader, LoadOption loadOption, FillErrorEventHandler errorHandler)
        {
            base.Load(reader, loadOption, errorHandler);
            var dcCalendarTime = this.Columns["CalendarTime"];
            var dcTime = this.Columns["Time"];
            var dcEnabled = this.Columns["Enabled"];
            dcEnabled.DefaultValue = true;
            var dcEntityName = this.Columns["EntityName"];
            this.PropertyColumns = new DataColumn[] { dcCalendarTime, dcTime, dcEntityName, dcEnabled };
        }
        #endregion
    }
}
