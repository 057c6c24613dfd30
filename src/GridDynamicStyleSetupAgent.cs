using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

using Syncfusion.Drawing;
using Syncfusion.Styles;

using Sage.AOF;
using Sage.Windows;
using Sage.Windows.Forms.AOF;

namespace Sage.Windows.Forms.AOF.STO
{
	/// <summary>
	/// Takes a collection of WorkFilters and makes grid styles out of them
    /// This is a more robust version of the equivalent in Agents.
	/// </summary>
    [Category("Grid")]
    [AgentTip("Remember - your criteria should use the mapping name (or data table column names) when specifying column names.  This makes the filters less subject to changes in the display name of the column.")]
    [Description("Allows you to specify different styles for different data types on a row by row basis.  Assumption: all cells within a column are the same data type: (i.e. all integers or all doubles or dates, etc). This agent uses the mapping names of the columns to distinguish columns within the style filter.  This agent listens for mapping name change events and updates all style filter criteria AUTOMATICALLY.")]
    public class GridDynamicStyleSetupAgent : Agent
    {
        #region Fields

        private GridDataBoundGrid _grid;

        private bool _recursiveHalter;
        private string _gridName = "Grid";
        private ArrayList _criteria;
        private Assembly _compiledAssembly;
        private IStyleChooser _styleChooser;
        private StylerChooserCompiler _compiler;
        private ArrayList _distilledStyles = new ArrayList();
        private Hashtable _waterMarks = new Hashtable();

        private string _criteriaID = "StyleCriteria";

        // This timer is used periodically to destory the watermarks that are
        // maintained for rendering blending support.  They must be manually
        // destroyed.  The problem is that when 255 icons are loaded at one time,
        // the programmer is out of luck... even though there may be 2000 cells in
        // the grid using those same 255 icons.
        private System.Windows.Forms.Timer _cleanWaterMarksTimer = new System.Windows.Forms.Timer();

        [DllImport("gdi32.dll", CharSet=CharSet.Auto)]
        static extern bool DeleteObject(IntPtr hObject);

        #endregion

        #region Logic

        /// <summary>
        /// Generate the style delegates from the style filters defined as the StyleCriteria property.
        /// </summary>
        protected override void OnActivate()
        {
            try
            {
                // The timer ticks every 10 ms, so the check that watermarks number over 200 runs
                // almost continuously while the agent is active.
                _cleanWaterMarksTimer.Interval = 10;
                _cleanWaterMarksTimer.Tick += new EventHandler(_cleanWaterMarksTimer_Tick);
                _cleanWaterMarksTimer.Start();

                // The cast throws if the entry is not a GridDataBoundGrid; OnActivate rethrows
                // this as an ArgumentException that carries only the message.
                _grid = (GridDataBoundGrid)workingSet.GetValue(_gridName);

                EvaluateStyles();
                AddEventHandlers();
            }
            catch (Exception e)
            {
                // The original exception type and stack trace are lost; only the message text
                // survives.
                throw new ArgumentException(string.Format("GridDynamicStyleSetupAgent: {0}", e.Message));
            }
        }

        /// <summary>
        /// Can be called by another agent to recreate grid styles because of host event.
        /// </summary>
        public void EvaluateStyles()
        {
            // Needed since the GridDataBoundGrid can be replaced via data desktop dock
            GridDataBoundGrid grid = (GridDataBoundGrid)workingSet.GetValue(_gridName);
            if (grid != _grid)
            {
                // The handlers move to the new grid, so it is styled and the old one is let go.
                RemoveEventHandlers();
                _grid = grid;
                AddEventHandlers();
            }
            _criteria = (ArrayList)workingSet.GetValue(_criteriaID);

            // The style list must be rebuilt before compiling, because ChooseStyle receives
            // _distilledStyles alongside the compiled chooser.
            BuildStyleList();
            CompileCriteria();

            // The redraw makes the grid ask for cell info again, so the new chooser applies at
            // once.
            _grid.Refresh();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The id of the GridDataBoundGrid, defaults to 'Grid'.
        /// </summary>
        [Category("Agent Properties")]
        [Description("The name of the grid that will be found in the workingset")]
        public string Grid
        {
            get { return _gridName; }
            set { _gridName = value; }
        }

        /// <summary>
        /// The id of the StyleFilter ArrayList, defaults to 'StyleCriteria'.
        /// </summary>
        [Category("Agent Properties")]
        [Description("The workingset name of the style criteria array list")]
        public string StyleCriteria
        {
            get { return _criteriaID; }
            set { _criteriaID = value; }
        }

        #endregion

        #region Synchronous Methods

        private void BuildStyleList()
        {
            _distilledStyles.Clear();

            // Build a collection of styles to be baked into the viewstyleinfos.
            foreach (StyleFilter filter in _criteria)
            {
                // The list keeps criteria order, so index i is the style of filter i in _criteria.
                _distilledStyles.Add(filter.Style);
            }
        }

        private void CompileCriteria()
        {
            // Compile to an assembly.
            _compiler = new StylerChooserCompiler(_criteria, _grid);

            _compiledAssembly = _compiler.Compile();
            // The type name must match the class the compiler emits; otherwise CreateInstance
            // returns null and the cast yields a null chooser.
            _styleChooser = (IStyleChooser)_compiledAssembly.CreateInstance("Sage.Windows.Forms.AOF.STO.StyleChooser");
        }

        private void AddEventHandlers()
        {
            // Both hooks run the same styling, so styles apply at the model level and again just
            // before drawing.
            _grid.Model.QueryCellInfo += new GridQueryCellInfoEventHandler(Model_QueryCellInfo);
            _grid.PrepareViewStyleInfo += new GridPrepareViewStyleInfoEventHandler(_grid_PrepareViewStyleInfo);

            // Anticipate the user manipulating the order of columns.
            _grid.Model.ColsMoved += new GridRangeMovedEventHandler(Model_ColsMoved);
            _grid.Model.ColsRemoved += new GridRangeRemovedEventHandler(Model_ColsRemoved);
            _grid.Model.ColsInserted += new GridRangeInsertedEventHandler(Model_ColsInserted);

            // Anticipate a new data source being assigned after the style filters are compiled.
            _grid.Model.CellModelsChanged += new System.ComponentModel.CollectionChangeEventHandler(Model_CellModelsChanged);

            _grid.CurrentCellValidated += new EventHandler(_grid_CurrentCellValidated);

            _grid.CurrentCellAcceptedChanges += new System.ComponentModel.CancelEventHandler(_grid_CurrentCellAcceptedChanges);
        }

        private void RemoveEventHandlers()
        {
            _grid.Model.QueryCellInfo -= new GridQueryCellInfoEventHandler(Model_QueryCellInfo);
            _grid.PrepareViewStyleInfo -= new GridPrepareViewStyleInfoEventHandler(_grid_PrepareViewStyleInfo);
            _grid.Model.ColsMoved -= new GridRangeMovedEventHandler(Model_ColsMoved);
            _grid.Model.ColsRemoved -= new GridRangeRemovedEventHandler(Model_ColsRemoved);
            _grid.Model.ColsInserted -= new GridRangeInsertedEventHandler(Model_ColsInserted);
            _grid.Model.CellModelsChanged -= new System.ComponentModel.CollectionChangeEventHandler(Model_CellModelsChanged);
            _grid.CurrentCellValidated -= new EventHandler(_grid_CurrentCellValidated);
            _grid.CurrentCellAcceptedChanges -= new System.ComponentModel.CancelEventHandler(_grid_CurrentCellAcceptedChanges);
        }

        private void _grid_CurrentCellAcceptedChanges(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _grid.Refresh();
        }

        private void _grid_CurrentCellValidated(object sender, EventArgs e)
        {
            // Since the trigger is done so slowly when loading possibily hundreds of rows with checkboxes 
            // in them, the grid doesn't allow the user to change to another row before all the triggers are
            // done firing.  This means that if the user edits one check box on one row, while another
            // row is triggering, the grid focus goes to the second row, but the timer for the refresh for the first row is triggered.  And we wind up with a blank grid.  The user is stuck until they minimize the app.
            // So we simply refresh the grid.  It's a kluge, but it works.
            if (_grid[_grid.CurrentCell.RowIndex, _grid.CurrentCell.ColIndex].CellType == "CheckBox")
            {
                _grid.Refresh();
            }
        }

        private void _cleanWaterMarksTimer_Tick(object sender, EventArgs e)
        {
            // Handles are freed in a batch only once more than 200 are cached, which keeps the
            // count well below the limit described above.
            if (_waterMarks.Count > 200)
            {
                foreach (ImageHolder image in _waterMarks.Values)
                {
                    // GDI handles are not released by the garbage collector, so each one is
                    // deleted before the table is cleared.
                    DeleteObject(image.ImageHandle);
                }
                _waterMarks.Clear();
            }
        }

        #endregion

        #region Private Event Handlers

        private void Model_ColsMoved(object sender, GridRangeMovedEventArgs e)
        {
            // Column positions are compiled into the chooser, so any change in columns needs a
            // recompile.
            CompileCriteria();
        }

        private void Model_ColsRemoved(object sender, GridRangeRemovedEventArgs e)
        {
            CompileCriteria();
        }

        private void Model_ColsInserted(object sender, GridRangeInsertedEventArgs e)
        {
            CompileCriteria();
        }

        private void Model_CellModelsChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            CompileCriteria();
        }

        private void _grid_PrepareViewStyleInfo(object sender, GridPrepareViewStyleInfoEventArgs e)
        {
            // Reading cell styles inside the handler can raise these events again; the flag stops
            // that reentry.
            if (_recursiveHalter)
                return;

            // Row 0 holds the headers and is never styled.
            if (e.RowIndex > 0)
            {
                // The flag is cleared after the catch, so an exception cannot leave it set and
                // stop all later styling.
                _recursiveHalter = true;
                try
                {
                    SelectedDataInfo selectedDataInfo = GridUtility.GetSelectedDataRowInfo(_grid, e.RowIndex, e.ColIndex);

                    // Need a copy so Visio can redraw grid orange-dot selection.
                    GridStyleInfo gridStyleInfo = new GridStyleInfo(e.Style);

                    _styleChooser.ChooseStyle(
                        _grid,
                        _compiler.GetHash(),
                        _distilledStyles,
                        _waterMarks,
                        e.RowIndex, e.ColIndex,
                        ref gridStyleInfo,
                        selectedDataInfo.Row,
                        selectedDataInfo.Column,
                        selectedDataInfo.Table);

                    // This is necessary to keep a STIdentity.SemiTransparentWatermark
                    // from blocking orange-dot selection drawing.
                    // It is a bug that has worked its way into the syncfusion's GridCompactGraphicCell.Draw method.
                    // But this fix is workable.
                    e.Style.ModifyStyle(gridStyleInfo, StyleModifyType.Override);
                }

                // Style agents would sometimes throw an exception for MyGrid_PrepareViewStyleInfo
                // for a cell when the user is editing that cell and an undo is triggered.
                // GetSelectedDataRowInfo would throw an exception because of missing column name.
                catch (Exception)
                {
                }

                _recursiveHalter = false;
            }
        }

        private void Model_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            if (_recursiveHalter)
                return;

            // Mirrors _grid_PrepareViewStyleInfo and shares the same reentry flag, so one handler
            // is skipped while the other is running.
            if (e.RowIndex > 0)
            {
                _recursiveHalter = true;
                try
                {
                    SelectedDataInfo selectedDataInfo = GridUtility.GetSelectedDataRowInfo(_grid, e.RowIndex, e.ColIndex);

                    // Need a copy so Visio can redraw grid orange-dot selection.
                    GridStyleInfo gridStyleInfo = new GridStyleInfo(e.Style);

                    _styleChooser.ChooseStyle(
                        _grid,
                        _compiler.GetHash(),
                        _distilledStyles, 
                        _waterMarks,
                        e.RowIndex, e.ColIndex, 
                        ref gridStyleInfo,
                        selectedDataInfo.Row, 
                        selectedDataInfo.Column, 
                        selectedDataInfo.Table);

                    // This is necessary to keep a STIdentity.SemiTransparentWatermark
                    // from blocking orange-dot selection drawing.
                    // It is a bug that has worked its way into the syncfusion's GridCompactGraphicCell.Draw method.
                    // But this fix is workable.
                    e.Style.ModifyStyle(gridStyleInfo, StyleModifyType.Override);
                }

                // Style agents would sometimes throw an exception for MyGrid_PrepareViewStyleInfo
                // for a cell when the user is editing that cell and an undo is triggered.
                // GetSelectedDataRowInfo would throw an exception because of missing column name.
                catch (Exception)
                {
                }

                _recursiveHalter = false;
            }
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cleanWaterMarksTimer.Stop();
                _cleanWaterMarksTimer.Dispose();

                // The timer frees the cached handles only in batches, so the rest are freed here.
                foreach (ImageHolder image in _waterMarks.Values)
                {
                    DeleteObject(image.ImageHandle);
                }
                _waterMarks.Clear();
            }
        }

        #endregion
    }
}
