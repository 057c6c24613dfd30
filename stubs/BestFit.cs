// Stand-in for the agent framework's best-fit and read-only grid agents and its control
// extender, which can't be had here: only the members that the agents in src/ call.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;

using Sage.AOF;

namespace Sage.Windows.Forms.AOF
{
	/// <summary>
	/// Stand-in: tells the best-fit logic which table and field the sending control shows.
	/// </summary>
	public interface IBestFitAdapter
	{
		string GetSourceTableName(object sender);
		string GetCurrentFieldName(object sender);
	}

	/// <summary>
	/// Stand-in: supplies the suggestions of a best-fit agent for the text typed so far.
	/// </summary>
	public interface IBestFitAgentExtender
	{
		StringCollection SearchStrings(string testString, object sender, IBestFitAdapter bestFitAdapter);
	}

	/// <summary>
	/// Stand-in: the agent that offers best-fit suggestions through its extender.
	/// </summary>
	public class BestFitAgent : Agent
	{
		private IBestFitAgentExtender _extender;

		public IBestFitAgentExtender Extender
		{
			get { return _extender; }
			set { _extender = value; }
		}

		/// <summary>
		/// The framework's wiring of suggestions into its controls is not rebuilt here; callers
		/// ask the Extender.
		/// </summary>
		protected override void OnActivate()
		{
		}
	}

	/// <summary>
	/// Stand-in: the read-only grid agent, which hands best-fit work to its best-fit agent.
	/// </summary>
	public class GridReadOnlyAgent : Agent
	{
		private BestFitAgent _bestFitAgent;

		public BestFitAgent BestFitAgent
		{
			get { return _bestFitAgent; }
		}

		public void SetBestFitAgent(BestFitAgent agent)
		{
			_bestFitAgent = agent;
		}

		protected override void OnActivate()
		{
			_bestFitAgent.Activate(workingSet);
		}
	}

	/// <summary>
	/// Stand-in: binds controls to data fields, written "Table.Field", and tells the best-fit
	/// logic the table and field of a bound control.
	/// </summary>
	public class AgentControlExtender : IBestFitAdapter
	{
		private Hashtable _dataFields = new Hashtable();

		public void SetDataField(Control control, string dataField)
		{
			_dataFields[control] = dataField;
		}

		public string GetSourceTableName(object sender)
		{
			return GetDataFieldPart(sender, 0);
		}

		public string GetCurrentFieldName(object sender)
		{
			return GetDataFieldPart(sender, 1);
		}

		/// <summary>
		/// Returns null for a control that is not bound to a "Table.Field".
		/// </summary>
		private string GetDataFieldPart(object sender, int index)
		{
			string dataField = (string)_dataFields[sender];
			string[] parts = dataField == null ? new string[0] : dataField.Split('.');
			return parts.Length == 2 ? parts[index] : null;
		}
	}
}
