using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Text;

using Microsoft.CSharp;

using Sage.Windows.Forms.AOF;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF.STO
{
	/// <summary>
	/// Compiles a list of StyleFilters into the class StyleChooser, which implements IStyleChooser.
	/// In a filter's criteria, [MappingName] stands for that column's value in the row, cast to
	/// the column's data type.
	/// </summary>
	public class StylerChooserCompiler
	{
		private ArrayList _criteria;
		private GridDataBoundGrid _grid;
		private Hashtable _hash = new Hashtable();

		public StylerChooserCompiler(ArrayList criteria, GridDataBoundGrid grid)
		{
			_criteria = criteria;
			_grid = grid;
		}

		/// <summary>
		/// Mapping name to column index, as Compile read them from the grid.
		/// </summary>
		public Hashtable GetHash()
		{
			return _hash;
		}

		/// <summary>
		/// Writes the source of StyleChooser and compiles it in memory. Throws with the compiler's
		/// message when the criteria don't compile.
		/// </summary>
		public Assembly Compile()
		{
			DataTable table = _grid.DataSource;
			_hash.Clear();
			foreach (DataColumn column in table.Columns)
			{
				_hash[column.ColumnName] = _grid.NameToColIndex(column.ColumnName);
			}

			StringBuilder source = new StringBuilder();
			source.Append("using System.Collections; using System.Data; using Syncfusion.Styles; using Syncfusion.Windows.Forms.Grid;\n");
			source.Append("namespace Sage.Windows.Forms.AOF.STO { public class StyleChooser : IStyleChooser {\n");
			source.Append("public void ChooseStyle(GridDataBoundGrid grid, Hashtable hash, ArrayList styles, Hashtable waterMarks, int rowIndex, int colIndex, ref GridStyleInfo style, DataRow row, DataColumn column, DataTable table) {\n");
			for (int i = 0; i < _criteria.Count; i++)
			{
				StyleFilter filter = (StyleFilter)_criteria[i];
				string criteria = filter.Criteria;
				foreach (DataColumn column in table.Columns)
				{
					criteria = criteria.Replace("[" + column.ColumnName + "]", String.Format("(({0})row[\"{1}\"])", column.DataType.FullName, column.ColumnName));
				}

				// A filter that names no column styles every column.
				string inColumn = filter.MappingName == null || filter.MappingName.Length == 0 ? "true" : String.Format("colIndex.Equals(hash[\"{0}\"])", filter.MappingName);
				source.AppendFormat("if ({0} && ({1})) style.ModifyStyle((GridStyleInfo)styles[{2}], StyleModifyType.Override);\n", inColumn, criteria, i);
			}
			source.Append("}}}\n");

			CompilerParameters parameters = new CompilerParameters(new string[] {
				"System.dll", "System.Data.dll", "System.Xml.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
				typeof(IStyleChooser).Assembly.Location, typeof(GridDataBoundGrid).Assembly.Location });
			parameters.GenerateInMemory = true;

			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source.ToString());
			foreach (CompilerError error in results.Errors)
			{
				if (!error.IsWarning)
					throw new InvalidOperationException(error.ErrorText);
			}
			return results.CompiledAssembly;
		}
	}
}
