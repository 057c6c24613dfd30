/*
 * Builds a four-row Job table and a form that shows it in a grid, with a text box, list box and
 * combo box beside it. The text box and combo box are bound to Job.JobNumber through one extender.
 * The form, extender, grid and style criteria are put into one working set, and the agents are
 * activated on that set before the form runs. Each change to the text box's text asks the
 * read-only agent's best-fit extender for suggestions and lists them.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.AOF.STO;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using tsMetaData;

namespace Example
{
	/// <summary>
	/// Does the framework host's part: builds a form and its working set, activates the agents on
	/// it and runs the form.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Static so that the TextChanged handler can reach the text box, list box, extender and
		/// agent.
		/// </summary>
		private static TextBox _textBox = new TextBox();
		private static ListBox _listBox = new ListBox();
		private static AgentControlExtender _extender = new AgentControlExtender();
		private static Sage.Windows.Forms.AOF.STO.GridReadOnlyAgent _readOnlyAgent = new Sage.Windows.Forms.AOF.STO.GridReadOnlyAgent();

		[STAThread]
		public static void Main()
		{
			DataTable jobs = new DataTable("Job");
			jobs.Columns.Add("JobNumber", typeof(string));
			jobs.Columns.Add("Amount", typeof(decimal));
			jobs.Columns.Add("Closed", typeof(bool));
			jobs.Rows.Add("100-01-01", 750m, false);
			jobs.Rows.Add("100-01-02", 12500m, false);
			jobs.Rows.Add("100-02-01", 3200m, true);
			jobs.Rows.Add("200-01-01", 90m, true);

			Form form = new Form();
			form.Text = "Jobs";
			form.ClientSize = new Size(420, 300);
			GridDataBoundGrid grid = new GridDataBoundGrid();
			// Under the grid shown here, 401 fits four 100-pixel columns (row header plus Job's
			// three) and the last border; 101 fits five 20-pixel rows (header plus four jobs).
			grid.Bounds = new Rectangle(10, 10, 401, 101);
			grid.DataSource = jobs;
			Panel panel = new Panel();
			panel.Bounds = new Rectangle(10, 120, 400, 170);
			_textBox.Bounds = new Rectangle(0, 0, 190, 20);
			_listBox.Bounds = new Rectangle(0, 30, 190, 130);
			ComboBox comboBox = new ComboBox();
			comboBox.Name = "JobNumberComboBox";
			comboBox.Bounds = new Rectangle(210, 0, 190, 20);
			panel.Controls.AddRange(new Control[] { _textBox, _listBox, comboBox });
			form.Controls.AddRange(new Control[] { grid, panel });

			// For a bound control, the extender gives "Job" as its table and "JobNumber" as its
			// field.
			_extender.SetDataField(_textBox, "Job.JobNumber");
			_extender.SetDataField(comboBox, "Job.JobNumber");
			_textBox.TextChanged += new EventHandler(_textBox_TextChanged);

			WorkingSet workingSet = new WorkingSet();
			workingSet.AddValue("ControlContainer", form);
			workingSet.AddValue("ControlExtender", _extender);
			workingSet.AddValue("Grid", grid);
			// The first filter turns Amount cells orange only in rows above 1000 (12500 and 3200).
			// The second filter names no column, so it greys every cell of the closed rows.
			workingSet.AddValue("StyleCriteria", new ArrayList(new StyleFilter[] {
				Filter("Amount", "[Amount] > 1000", new BrushInfo(Color.Orange), Color.Empty),
				Filter("", "[Closed]", null, Color.Gray) }));

			ControlInitializationAgent controlAgent = new ControlInitializationAgent();
			controlAgent.ListProviderFilterInit += new EventHandler<ListProviderFilterInitArgs>(controlAgent_ListProviderFilterInit);
			controlAgent.Activate(workingSet);
			new GridDynamicStyleSetupAgent().Activate(workingSet);
			_readOnlyAgent.Activate(workingSet);

			Application.Run(form);
		}

		private static void controlAgent_ListProviderFilterInit(object sender, ListProviderFilterInitArgs e)
		{
			Console.WriteLine("ListProviderFilterInit: {0}", e.ListControl.Name);
		}

		private static void _textBox_TextChanged(object sender, EventArgs e)
		{
			_listBox.Items.Clear();
			// The text box is the sender and the extender is the adapter, so suggestions follow
			// its Job.JobNumber binding.
			foreach (string suggestion in _readOnlyAgent.BestFitAgent.Extender.SearchStrings(_textBox.Text, _textBox, _extender))
			{
				_listBox.Items.Add(suggestion);
			}
		}

		/// <summary>
		/// A null interior or Color.Empty leaves that property unset, so ModifyStyle does not copy
		/// it onto a cell.
		/// </summary>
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
