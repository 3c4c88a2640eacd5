/*
 * A typed DataTable of BuiltinEntityData rows holding input values for one entity type, with
 * columns created on demand per variable or attribute. GetColumnForItem looks a column up by name
 * and, on a miss, lets AddColumnForItem decide whether and how to create it. The string overloads
 * resolve the name through MyEntityType first. PopulateKeyFieldColumnNumbers caches key attribute
 * ordinals in KeyColumnIndexes, and enumeration yields the typed rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SynoLio;
using SynoLio.ModelInput;

namespace GarveRo
{
    public class FastInputDataTable : SynoLio.ModelInput.FastInputDataTableBase, IEnumerable<BuiltinEntityData>
    {
        public virtual EntityType MyEntityType { get; set; }

        public FastInputDataTable()
            : base()
        { }
        public FastInputDataTable(EntityType et)
            : base(et.Name)
        {
            MyEntityType = et;
        }

        public FastInputDataTable(string tablename)
            : base(tablename)
        { }

        protected void AddColumnForItem(IModelTreeNode v)
        {
            DataColumn dc;
            DataColumn lookup;
            AddColumnForItem(v, out dc, out lookup);
        }

        /// <summary>
        /// Creates a double column for constant auxiliaries, constant flows and stock variables, an
        /// untyped column for table functions and a string column for attributes. Macro variables
        /// and any other node get no column, return false and leave both outputs null.
        /// </summary>
        protected virtual bool AddColumnForItem(IModelTreeNode v, out DataColumn dc, out DataColumn lookup)
        {
            dc = null;
            lookup = null;
            bool retVal = false;
            if (v is Variable)
            {
                Variable vv = v as Variable;
                if (vv.IsMacroVariable)
                {
                    return false;
                }
                if (v is AuxiliaryVariable && (v as AuxiliaryVariable).IsConstant)
                {
                    dc = Columns.Add(v.Name, typeof(double));
                    retVal = true;
                }
                else if (v is FlowVariable && (v as FlowVariable).IsConstant)
                {
                    dc = Columns.Add(v.Name, typeof(double));
                    retVal = true;
                }
                else if (v is TableFunction)
                {
                    // Columns.Add with no type makes a string column, and the same column is
                    // returned as both dc and lookup.
                    lookup = Columns.Add(v.Name);
                    dc = lookup;
                    retVal = true;
                }
                else if (v is StockVariable)
                {
                    dc = Columns.Add(v.Name, typeof(double));
                    retVal = true;
                }
            }
            else if (v is VAttribute)
            {
                dc = Columns.Add(v.Name, typeof(string));
                retVal = true;
            }
            return retVal;
        }

        public virtual System.Data.DataColumn GetColumnForItem(IModelTreeNode v)
        {
            DataColumn dc = null;
            DataColumn lookup = null;
            // Exact-name linear scan, so a column added earlier under the same name is reused
            // rather than duplicated.
            foreach (DataColumn c in Columns)
            {
                if (c.ColumnName == v.Name)
                {
                    return c;
                }
            }
            // Can still return null when AddColumnForItem creates nothing, e.g. for a macro
            // variable or a non-constant auxiliary.
            AddColumnForItem(v, out dc, out lookup);
            return dc;
        }

        public virtual System.Data.DataColumn GetColumnForItem(string s)
        {
            DataColumn retval = null;
            // Requires MyEntityType to be set. Variables take precedence over attributes of the
            // same name, and for an unknown name this returns null without creating a column.
            Variable var = MyEntityType.GetVariable(s);
            if (var != null)
            {
                retval = GetColumnForItem((SynoLio.IModelTreeNode)var);
            }
            else
            {
                VAttribute attr = MyEntityType.GetAttribute(s);
                if (attr != null)
                {
                    retval = GetColumnForItem((SynoLio.IModelTreeNode)attr);
                }
            }

            return retval;
        }

        public int GetColumnNumberForItem(string item)
        {
            // Returns -1 when the name matches no variable or attribute, or when that item gets no
            // column.
            DataColumn dc = GetColumnForItem(item);
            if (dc != null)
            {
                return dc.Ordinal;
            }
            return -1;
        }

        public void PopulateKeyFieldColumnNumbers()
        {
            // A negative first index means not yet populated, so this runs once. Key i maps to
            // KeyColumnIndexes[i], and a key without a column leaves its slot unchanged.
            if (KeyColumnIndexes[0] < 0)
            {
                int i = 0;
                foreach (VAttribute key in MyEntityType.KeyAttributes)
                {
                    DataColumn dc = GetColumnForItem(key);
                    if (dc != null)
                    {
                        KeyColumnIndexes[i] = dc.Ordinal;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Unlike GetColumnForItem(string), this does not return null. Known items reuse or create
        /// their typed column. When that yields null, or the name is unknown and not already
        /// present, a string column named itemname is added.
        /// </summary>
        public virtual System.Data.DataColumn AddColumn(string itemname)
        {
            DataColumn dc;
            Variable v = MyEntityType.GetVariable(itemname);
            if (v != null)
            {
                dc = GetColumnForItem(v);
                if (dc != null)
                {
                    return dc;
                }
            }
            else
            {
                VAttribute a = MyEntityType.GetAttribute(itemname);
                if (a != null)
                {
                    dc = GetColumnForItem(a);
                    if (dc != null)
                    {
                        return dc;
                    }
                }
                else if (Columns.Contains(itemname))
                {
                    dc = Columns[itemname];
                    return dc;
                }
            }
            dc = Columns.Add(itemname, typeof(string));
            return dc;
        }

		public virtual IEnumerable<String> EntityKeys
		{
            get
            {
                // The cast holds because NewRowFromBuilder creates BuiltinEntityData rows; keys
                // are yielded lazily in row order.
                foreach(BuiltinEntityData r in this.Rows)
                {
                    yield return r.EntityKey;
                }
            }
		}

		/// <summary>
		/// Together with NewRowFromBuilder, this makes every new row a BuiltinEntityData, which the
		/// casts in EntityKeys and the enumerators depend on.
		/// </summary>
		protected override Type GetRowType()
		{
			return typeof(BuiltinEntityData);
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
		{
			return new global::GarveRo.BuiltinEntityData(builder);
		}

        public IEnumerator<BuiltinEntityData> GetEnumerator()
        {
            return this.Rows.Cast<BuiltinEntityData>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.Rows.Cast<BuiltinEntityData>().GetEnumerator();
        }
    }
}
