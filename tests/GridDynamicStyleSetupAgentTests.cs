/*
 * Tests GridDynamicStyleSetupAgent, which takes a "Grid" and a "StyleCriteria" list of StyleFilter
 * entries from the working set and styles grid cells whose rows meet each filter's expression. The
 * fixture binds a four-row Jobs table and two filters. The first gives an orange interior to
 * Amount cells over 1000, and the second, with an empty mapping name, gives gray text to closed
 * rows. Styles are checked through the grid indexer and when painted, after a column move and a
 * rebind, and after criteria changes or a grid swap followed by EvaluateStyles. The tests also
 * check that Activate rejects bad criteria and a non-grid control.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Windows.Forms.AOF;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Sage.Windows.Forms.AOF.STO.Tests
{
	public class GridDynamicStyleSetupAgentTests
	{
		private GridDataBoundGrid _grid = new GridDataBoundGrid();
		private WorkingSet _workingSet = new WorkingSet();
		private GridDynamicStyleSetupAgent _agent = new GridDynamicStyleSetupAgent();

		public GridDynamicStyleSetupAgentTests()
		{
			_grid.DataSource = Jobs("JobNumber", "Amount", "Closed");
			_workingSet.AddValue("Grid", _grid);
			// AssertStyledByFilters expects the second filter's gray text on every mapped cell of
			// a closed row, not on a single column.
			_workingSet.AddValue("StyleCriteria", Filters(
				Filter("Amount", "[Amount] > 1000", new BrushInfo(Color.Orange), Color.Empty),
				Filter("", "[Closed]", null, Color.Gray)));
		}

		[Fact]
		public void CellsWhoseRowMeetsAFilterCarryItsStyleInTheIndexerAndWhenPainted()
		{
			_agent.Activate(_workingSet);
			AssertStyledByFilters(IndexerStyle);

			Hashtable painted = new Hashtable();
			_grid.PrepareViewStyleInfo += delegate(object sender, GridPrepareViewStyleInfoEventArgs e)
			{
				// The "row,col" key format must match the lookup in the delegate passed to
				// AssertStyledByFilters below.
				painted[e.RowIndex + "," + e.ColIndex] = e.Style;
			};
			_grid.Size = new Size(400, 100);
			using (Bitmap bitmap = new Bitmap(400, 100))
			{
				// The pixel check proves the orange interior reaches the drawn output, not only
				// the style objects.
				_grid.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 100));
				Assert.Equal(Color.Orange.ToArgb(), bitmap.GetPixel(202, 42).ToArgb());
			}
			AssertStyledByFilters(delegate(int rowIndex, int colIndex) { return (GridStyleInfo)painted[rowIndex + "," + colIndex]; });
		}

		[Fact]
		public void StylesStayWithTheirColumnsAfterAMoveAndANewDataSource()
		{
			_agent.Activate(_workingSet);

			_grid.Model.MoveCols(2, 1, 1);
			// AssertStyledByFilters resolves columns by mapping name, so this passes only if
			// styles moved with their column.
			AssertStyledByFilters(IndexerStyle);

			_grid.DataSource = Jobs("Closed", "JobNumber", "Amount");
			AssertStyledByFilters(IndexerStyle);
		}

		[Fact]
		public void EvaluateStylesPicksUpChangedCriteria()
		{
			_agent.Activate(_workingSet);
			// Of the four job numbers, only "100-01-0A" in grid row 1 ends in "A".
			_workingSet.SetValue("StyleCriteria", Filters(Filter("JobNumber", "[JobNumber].EndsWith(\"A\")", new BrushInfo(Color.Blue), Color.Empty)));

			_agent.EvaluateStyles();

			Assert.Equal(Color.Blue, _grid[1, 1].Interior.BackColor);
			// Row 2 holds Amount 1500, which met the old filter. A null interior at column 2,
			// which is Amount here, shows the old styles were cleared.
			Assert.Null(_grid[2, 1].Interior);
			Assert.Null(_grid[2, 2].Interior);
		}

		[Fact]
		public void EvaluateStylesStylesAGridThatReplacedTheFirst()
		{
			_agent.Activate(_workingSet);
			// Reassigning the field makes AssertStyledByFilters and IndexerStyle read the new
			// grid.
			_grid = new GridDataBoundGrid();
			_grid.DataSource = Jobs("JobNumber", "Amount", "Closed");
			_workingSet.SetValue("Grid", _grid);

			_agent.EvaluateStyles();

			AssertStyledByFilters(IndexerStyle);
		}

		[Fact]
		public void ActivateRejectsCriteriaThatDoNotCompileAndAGridOfAnotherType()
		{
			// The expression stops after its operator.
			_workingSet.SetValue("StyleCriteria", Filters(Filter("Amount", "[Amount] >", null, Color.Red)));
			ArgumentException compileError = Assert.Throws<ArgumentException>(delegate { _agent.Activate(_workingSet); });
			Assert.StartsWith("GridDynamicStyleSetupAgent: ", compileError.Message);

			_workingSet.SetValue("Grid", new TextBox());
			ArgumentException gridError = Assert.Throws<ArgumentException>(delegate { new GridDynamicStyleSetupAgent().Activate(_workingSet); });
			Assert.StartsWith("GridDynamicStyleSetupAgent: ", gridError.Message);
		}

		/// <summary>
		/// Checks every cell against the two filters of the constructor, column by mapping name.
		/// </summary>
		private void AssertStyledByFilters(Func<int, int, GridStyleInfo> styleOf)
		{
			DataTable table = _grid.DataSource;
			// Both loops include index 0 and the count, because grid index 0 is a header and data
			// rows are 1-based. For example, grid row 2 maps to table row 1 (1500, open): it has
			// an orange Amount cell and empty text color.
			for (int rowIndex = 0; rowIndex <= table.Rows.Count; rowIndex++)
			{
				for (int colIndex = 0; colIndex <= table.Columns.Count; colIndex++)
				{
					string mappingName = _grid.GetMappingName(colIndex);
					// Header cells and unmapped columns get no row, so no style is expected there.
					DataRow row = rowIndex > 0 && mappingName != null ? table.Rows[rowIndex - 1] : null;
					GridStyleInfo style = styleOf(rowIndex, colIndex);

					Assert.Equal(row != null && mappingName == "Amount" && (decimal)row["Amount"] > 1000, style.Interior != null);
					Assert.Equal(row != null && (bool)row["Closed"] ? Color.Gray : Color.Empty, style.TextColor);
				}
			}
		}

		private GridStyleInfo IndexerStyle(int rowIndex, int colIndex)
		{
			return _grid[rowIndex, colIndex];
		}

		private static DataTable Jobs(params string[] columnOrder)
		{
			DataTable table = new DataTable("Jobs");
			foreach (string name in columnOrder)
			{
				// Only Amount and Closed get non-string types, which the casts in
				// AssertStyledByFilters rely on.
				table.Columns.Add(name, name == "Amount" ? typeof(decimal) : name == "Closed" ? typeof(bool) : typeof(string));
			}
			// Amounts 500, 1500, 2500 and 200 with the last two closed, so grid rows 2 and 3 get
			// orange Amount cells and rows 3 and 4 get gray text.
			object[][] jobs = { new object[] { "100-01-0A", 500m, false }, new object[] { "100-01-0B", 1500m, false }, new object[] { "100-01-0C", 2500m, true }, new object[] { "100-01-0D", 200m, true } };
			foreach (object[] job in jobs)
			{
				DataRow row = table.NewRow();
				// Values are set by column name, so columnOrder changes only positions, never
				// data.
				row["JobNumber"] = job[0];
				row["Amount"] = job[1];
				row["Closed"] = job[2];
				table.Rows.Add(row);
			}
			return table;
		}

		private static ArrayList Filters(params StyleFilter[] filters)
		{
			return new ArrayList(filters);
		}

		private static StyleFilter Filter(string mappingName, string criteria, BrushInfo interior, Color textColor)
		{
			StyleFilter filter = new StyleFilter();
			filter.MappingName = mappingName;
			filter.Criteria = criteria;
			filter.Style = new GridStyleInfo();
			filter.Style.Interior = interior;
			filter.Style.TextColor = textColor;
			return filter;
		}
	}
}
