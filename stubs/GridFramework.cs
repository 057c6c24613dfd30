// Stand-in for the agent framework's grid helpers (StyleFilter, GridUtility, SelectedDataInfo,
// ImageHolder), which can't be had here: only the members that the agents in src/ call.
using System;
using System.Data;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows
{
	/// <summary>
	/// Stand-in: the GDI handle of a cached watermark image.
	/// </summary>
	public class ImageHolder
	{
		private IntPtr _imageHandle;

		public IntPtr ImageHandle
		{
			get { return _imageHandle; }
			set { _imageHandle = value; }
		}
	}
}

namespace Sage.Windows.Forms.AOF
{
	/// <summary>
	/// Stand-in: a style for the cells of one column (every column when MappingName is empty)
	/// whose row meets the criteria.
	/// </summary>
	public class StyleFilter
	{
		private string _mappingName = "";
		private string _criteria;
		private GridStyleInfo _style;

		public string MappingName
		{
			get { return _mappingName; }
			set { _mappingName = value; }
		}

		public string Criteria
		{
			get { return _criteria; }
			set { _criteria = value; }
		}

		public GridStyleInfo Style
		{
			get { return _style; }
			set { _style = value; }
		}
	}

	/// <summary>
	/// Stand-in: the data row, column and table behind a grid cell.
	/// </summary>
	public class SelectedDataInfo
	{
		private DataRow _row;
		private DataColumn _column;
		private DataTable _table;

		public SelectedDataInfo(DataRow row, DataColumn column, DataTable table)
		{
			_row = row;
			_column = column;
			_table = table;
		}

		public DataRow Row
		{
			get { return _row; }
		}

		public DataColumn Column
		{
			get { return _column; }
		}

		public DataTable Table
		{
			get { return _table; }
		}
	}

	public static class GridUtility
	{
		/// <summary>
		/// Throws for a cell with no data column or row behind it.
		/// </summary>
		public static SelectedDataInfo GetSelectedDataRowInfo(GridDataBoundGrid grid, int rowIndex, int colIndex)
		{
			DataTable table = grid.DataSource;
			string mappingName = grid.GetMappingName(colIndex);
			if (mappingName == null || rowIndex < 1 || rowIndex > table.Rows.Count)
				throw new ArgumentOutOfRangeException("rowIndex", "No data is behind the cell.");
			return new SelectedDataInfo(table.Rows[rowIndex - 1], table.Columns[mappingName], table);
		}
	}
}
