// Stand-in for the grid control library, which can't be had here: a grid that shows a DataTable,
// with only the members that the agents in src/ and the compiled style chooser call.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Drawing;
using Syncfusion.Styles;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Styles
{
	public enum StyleModifyType
	{
		/// <summary>
		/// The properties set in the other style replace those of this one.
		/// </summary>
		Override
	}
}

namespace Syncfusion.Drawing
{
	/// <summary>
	/// Stand-in: a brush of one colour.
	/// </summary>
	public class BrushInfo
	{
		private Color _backColor;

		public BrushInfo(Color backColor)
		{
			_backColor = backColor;
		}

		public Color BackColor
		{
			get { return _backColor; }
		}
	}
}

namespace Syncfusion.Windows.Forms
{
	/// <summary>
	/// Stand-in: the cell of a grid that the user is on.
	/// </summary>
	public class GridCurrentCell
	{
		private GridDataBoundGrid _grid;
		private int _rowIndex;
		private int _colIndex;

		internal GridCurrentCell(GridDataBoundGrid grid)
		{
			_grid = grid;
		}

		public int RowIndex
		{
			get { return _rowIndex; }
		}

		public int ColIndex
		{
			get { return _colIndex; }
		}

		/// <summary>
		/// Validates the cell that is left, then moves to the other.
		/// </summary>
		public void MoveTo(int rowIndex, int colIndex)
		{
			_grid.RaiseCurrentCellValidated();
			_rowIndex = rowIndex;
			_colIndex = colIndex;
		}

		/// <summary>
		/// Accepts the changes made in the cell; false when a handler cancels.
		/// </summary>
		public bool ConfirmChanges()
		{
			return _grid.RaiseCurrentCellAcceptedChanges();
		}
	}
}

namespace Syncfusion.Windows.Forms.Grid
{
	public delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);
	public delegate void GridPrepareViewStyleInfoEventHandler(object sender, GridPrepareViewStyleInfoEventArgs e);
	public delegate void GridRangeMovedEventHandler(object sender, GridRangeMovedEventArgs e);
	public delegate void GridRangeRemovedEventHandler(object sender, GridRangeRemovedEventArgs e);
	public delegate void GridRangeInsertedEventHandler(object sender, GridRangeInsertedEventArgs e);

	/// <summary>
	/// Stand-in: the style of a cell as it is built up; a property not set is null or Empty.
	/// </summary>
	public class GridStyleInfo
	{
		private string _cellType;
		private object _cellValue;
		private Color _textColor;
		private BrushInfo _interior;

		public GridStyleInfo()
		{
		}

		public GridStyleInfo(GridStyleInfo style)
		{
			ModifyStyle(style, StyleModifyType.Override);
		}

		public string CellType
		{
			get { return _cellType; }
			set { _cellType = value; }
		}

		public object CellValue
		{
			get { return _cellValue; }
			set { _cellValue = value; }
		}

		public Color TextColor
		{
			get { return _textColor; }
			set { _textColor = value; }
		}

		public BrushInfo Interior
		{
			get { return _interior; }
			set { _interior = value; }
		}

		/// <summary>
		/// Copies the properties that are set in the other style.
		/// </summary>
		public void ModifyStyle(GridStyleInfo style, StyleModifyType modifyType)
		{
			if (style._cellType != null)
				_cellType = style._cellType;
			if (style._cellValue != null)
				_cellValue = style._cellValue;
			if (!style._textColor.IsEmpty)
				_textColor = style._textColor;
			if (style._interior != null)
				_interior = style._interior;
		}
	}

	/// <summary>
	/// Stand-in: a cell and its style, for the handlers that style it.
	/// </summary>
	public class GridCellStyleEventArgs : EventArgs
	{
		private int _rowIndex;
		private int _colIndex;
		private GridStyleInfo _style;

		public GridCellStyleEventArgs(int rowIndex, int colIndex, GridStyleInfo style)
		{
			_rowIndex = rowIndex;
			_colIndex = colIndex;
			_style = style;
		}

		public int RowIndex
		{
			get { return _rowIndex; }
		}

		public int ColIndex
		{
			get { return _colIndex; }
		}

		public GridStyleInfo Style
		{
			get { return _style; }
		}
	}

	public class GridQueryCellInfoEventArgs : GridCellStyleEventArgs
	{
		public GridQueryCellInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style) : base(rowIndex, colIndex, style)
		{
		}
	}

	public class GridPrepareViewStyleInfoEventArgs : GridCellStyleEventArgs
	{
		public GridPrepareViewStyleInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style) : base(rowIndex, colIndex, style)
		{
		}
	}

	public class GridRangeMovedEventArgs : EventArgs
	{
	}

	public class GridRangeRemovedEventArgs : EventArgs
	{
	}

	public class GridRangeInsertedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Stand-in: the columns of a grid, by mapping name in the order shown, and its events.
	/// </summary>
	public class GridModel
	{
		private ArrayList _mappingNames = new ArrayList();

		public event GridQueryCellInfoEventHandler QueryCellInfo;
		public event GridRangeMovedEventHandler ColsMoved;
		public event GridRangeRemovedEventHandler ColsRemoved;
		public event GridRangeInsertedEventHandler ColsInserted;
		public event CollectionChangeEventHandler CellModelsChanged;

		internal ArrayList MappingNames
		{
			get { return _mappingNames; }
		}

		/// <summary>
		/// Moves count columns from fromCol so that they start at targetCol.
		/// </summary>
		public void MoveCols(int fromCol, int count, int targetCol)
		{
			ArrayList moved = new ArrayList(_mappingNames.GetRange(fromCol - 1, count));
			_mappingNames.RemoveRange(fromCol - 1, count);
			_mappingNames.InsertRange(targetCol - 1, moved);
			if (ColsMoved != null)
				ColsMoved(this, new GridRangeMovedEventArgs());
		}

		internal void SetColumns(DataTable table)
		{
			_mappingNames.Clear();
			foreach (DataColumn column in table.Columns)
			{
				_mappingNames.Add(column.ColumnName);
			}
			if (CellModelsChanged != null)
				CellModelsChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		internal void RaiseQueryCellInfo(GridQueryCellInfoEventArgs e)
		{
			if (QueryCellInfo != null)
				QueryCellInfo(this, e);
		}
	}

	/// <summary>
	/// Stand-in: shows a DataTable with the headers in row 0, a row header in column 0 and one
	/// column per data column. A click moves the current cell and flips a CheckBox cell.
	/// </summary>
	public class GridDataBoundGrid : Control
	{
		private const int CellWidth = 100;
		private const int CellHeight = 20;

		private GridModel _model = new GridModel();
		private GridCurrentCell _currentCell;
		private DataTable _dataSource;

		public event GridPrepareViewStyleInfoEventHandler PrepareViewStyleInfo;
		public event EventHandler CurrentCellValidated;
		public event CancelEventHandler CurrentCellAcceptedChanges;

		public GridDataBoundGrid()
		{
			_currentCell = new GridCurrentCell(this);
		}

		public GridModel Model
		{
			get { return _model; }
		}

		public GridCurrentCell CurrentCell
		{
			get { return _currentCell; }
		}

		public DataTable DataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				_model.SetColumns(value);
				Invalidate();
			}
		}

		/// <summary>
		/// The column that shows the data column of that mapping name; -1 when none does.
		/// </summary>
		public int NameToColIndex(string mappingName)
		{
			int index = _model.MappingNames.IndexOf(mappingName);
			return index < 0 ? -1 : index + 1;
		}

		/// <summary>
		/// The mapping name of the data column that the column shows; null for none.
		/// </summary>
		public string GetMappingName(int colIndex)
		{
			return colIndex > 0 && colIndex <= _model.MappingNames.Count ? (string)_model.MappingNames[colIndex - 1] : null;
		}

		/// <summary>
		/// Builds the style of a cell and lets the model's QueryCellInfo handlers change it.
		/// </summary>
		public GridStyleInfo this[int rowIndex, int colIndex]
		{
			get
			{
				GridStyleInfo style = new GridStyleInfo();
				string mappingName = GetMappingName(colIndex);
				if (mappingName != null && rowIndex == 0)
				{
					style.CellValue = mappingName;
				}
				else if (mappingName != null && rowIndex > 0 && rowIndex <= _dataSource.Rows.Count)
				{
					style.CellValue = _dataSource.Rows[rowIndex - 1][mappingName];
					if (_dataSource.Columns[mappingName].DataType == typeof(bool))
						style.CellType = "CheckBox";
				}
				_model.RaiseQueryCellInfo(new GridQueryCellInfoEventArgs(rowIndex, colIndex, style));
				return style;
			}
		}

		internal void RaiseCurrentCellValidated()
		{
			if (CurrentCellValidated != null)
				CurrentCellValidated(this, EventArgs.Empty);
		}

		internal bool RaiseCurrentCellAcceptedChanges()
		{
			CancelEventArgs e = new CancelEventArgs();
			if (CurrentCellAcceptedChanges != null)
				CurrentCellAcceptedChanges(this, e);
			return !e.Cancel;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int rowIndex = e.Y / CellHeight;
			int colIndex = e.X / CellWidth;
			_currentCell.MoveTo(rowIndex, colIndex);
			if (this[rowIndex, colIndex].CellType == "CheckBox")
			{
				DataRow row = _dataSource.Rows[rowIndex - 1];
				row[GetMappingName(colIndex)] = !(bool)row[GetMappingName(colIndex)];
				_currentCell.ConfirmChanges();
			}
		}

		/// <summary>
		/// Paints each cell's back colour and text, after the PrepareViewStyleInfo handlers.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int rowCount = _dataSource == null ? 0 : _dataSource.Rows.Count;
			for (int rowIndex = 0; rowIndex <= rowCount; rowIndex++)
			{
				for (int colIndex = 0; colIndex <= _model.MappingNames.Count; colIndex++)
				{
					GridStyleInfo style = this[rowIndex, colIndex];
					if (PrepareViewStyleInfo != null)
						PrepareViewStyleInfo(this, new GridPrepareViewStyleInfoEventArgs(rowIndex, colIndex, style));

					Rectangle bounds = new Rectangle(colIndex * CellWidth, rowIndex * CellHeight, CellWidth, CellHeight);
					Color backColor = rowIndex == 0 || colIndex == 0 ? SystemColors.Control : BackColor;
					using (Brush brush = new SolidBrush(style.Interior != null ? style.Interior.BackColor : backColor))
					{
						e.Graphics.FillRectangle(brush, bounds);
					}
					e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
					TextRenderer.DrawText(e.Graphics, Convert.ToString(style.CellValue), Font, bounds,
						style.TextColor.IsEmpty ? ForeColor : style.TextColor, TextFormatFlags.VerticalCenter);
				}
			}
		}
	}
}
