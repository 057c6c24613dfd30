using System.Collections;
using System.Data;

using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF.STO
{
	/// <summary>
	/// Gives a grid cell the styles of the style filters that hold for its row and column. The
	/// class that implements it, StyleChooser, is compiled at run time by StylerChooserCompiler.
	/// </summary>
	public interface IStyleChooser
	{
		/// <summary>
		/// Modifies style with styles[i] for each filter i that holds for the cell; hash maps the
		/// mapping names to the column indexes that the chooser was compiled against.
		/// </summary>
		void ChooseStyle(GridDataBoundGrid grid, Hashtable hash, ArrayList styles, Hashtable waterMarks, int rowIndex, int colIndex, ref GridStyleInfo style, DataRow row, DataColumn column, DataTable table);
	}
}
