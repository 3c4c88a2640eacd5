/*
 * Builds a five-column table of causal chains. AddContext stores context strings by depth in a
 * 20-slot buffer. AddVariable stores a variable at its depth and adds a row that copies the
 * buffer's first three slots, plus the depth and variable path when the depth is above 2.
 */
using System;
using System.Data;

namespace GarveRo.Calculation
{
    public class ActionPrerequisitesTable : DataTable
    {
        String[] causalStrings = new string[20];
        int lastidx=-1;
        int maxidx=-1;

        public ActionPrerequisitesTable(string tableName)
            : base(tableName)
        {
            BuildColumns();
        }

        public string Context { get; set; }

        private void BuildColumns()
        {
            this.Columns.Add("ActionName");
            this.Columns.Add("[Primary Variable");
            this.Columns.Add("Direct Cause");
            this.Columns.Add("Cause Level");
            this.Columns.Add("Cause Variable");
            Context = "Model";

        }

        public void AddContext(int ix, string causeContext)
        {
            if (ix < 20)
            {
                causalStrings[ix] = causeContext;
                lastidx = ix;
            }
        }

        public void AddVariable(int ix, string variablepath)
        {
            // Depths above 19 are clamped to the last slot, so deeper variables overwrite slot 19
            // instead of running past the array.
            if (ix > 19)
            {
                ix = 19;
            }
            if (ix > maxidx)
            {
                maxidx = ix;
            }
            causalStrings[ix] = variablepath;
            DataRow dr = this.NewRow();
            // For depths 0 and 1, slot 2 is blanked so that a value left by an earlier, deeper
            // call does not appear in this row.
            if (ix < 2)
            {
                causalStrings[2] = "";
            }
            for (int i = 0; i <= 2; i++)
            {
                dr[i] = causalStrings[i];
            }
            if (ix > 2)
            {
                dr[3] = ix.ToString();
                dr[4] = variablepath;
            }
            Rows.Add(dr);
        }
    }
}
