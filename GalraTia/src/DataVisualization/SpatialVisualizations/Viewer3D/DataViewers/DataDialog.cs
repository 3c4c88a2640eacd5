/*
 * Dockable grid listing the Date and Size of each point of one entity, with the row at the chosen
 * time shown in orange. The data object and that time also decide whether two dialogs are equal.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using SynoLio;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data;
using GarveRo;
using EntitySpatialPoint = GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data.EntitySpatialPoint;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.DataViewers
{
    public partial class DataDialog : Control, IDockableControl
    {
        private readonly DateTime dateTime;
        public void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                WinProxy.SetCaption("Data for - " + Text);
                WinProxy.SetTabText(Text);
            }
        }

        private IWinStyleProxy _winProxy;

        /// <summary>
        /// Can be set only once, and a second assignment throws. Setting it copies Text into the
        /// caption and tab text, so any later change to Text needs another UpdateWindowDressing
        /// call.
        /// </summary>
        public IWinStyleProxy WinProxy
        {
            get { return _winProxy; }
            set
            {
                if (_winProxy != null)
                {
                    throw new InvalidOperationException("Already set!");
                }
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        public IAppCommandTarget App { get; set; }

        /// <summary>
        /// Two dialogs match only when they have the same time and the same data source object.
        /// Other panels fall back to inherited equality.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            if (panel is DataDialog)
            {
                var d2 = panel as DataDialog;
                return dateTime == d2.dateTime && gridControl1.DataSource == d2.gridControl1.DataSource;
            }

            return base.Equals(panel);
        }

        public DataDialog(ICoordinates position, DateTime dateTime)
        {
            InitializeComponent();
            this.dateTime = dateTime;
            gridControl1.DataSource = position;
            Text = position.UniqueIdentifier + " at " + dateTime;
        }

        /// <summary>
        /// Index must lie within Location and point at an EntitySpatialPoint, whose Date becomes
        /// the highlighted time.
        /// </summary>
        public DataDialog(ICoordinates rabbitData, int Index) : this(rabbitData, (rabbitData.Location[Index] as EntitySpatialPoint).Date)
        {
        }

        private void gridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            var row = (sender as GridView).GetRowCellValue(e.RowHandle, "Date") as DateTime?;
            if (row != null && row.Equals(dateTime))
            {
                e.Appearance.BackColor = System.Drawing.Color.Orange;
            }
        }
    }
}
