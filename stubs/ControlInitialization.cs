// Stand-in for the agent framework's control initialization agent and its event arguments,
// which can't be had here: only the members that ControlInitializationAgent calls.
using System;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Data.CRE;
using Sage.Data.MetaData;

using tsMetaData;

namespace tsMetaData
{
	/// <summary>
	/// Stand-in: the list control whose list provider filter is to be set up.
	/// </summary>
	public class ListProviderFilterInitArgs : EventArgs
	{
		private ListControl _listControl;

		public ListProviderFilterInitArgs(ListControl listControl)
		{
			_listControl = listControl;
		}

		public ListControl ListControl
		{
			get { return _listControl; }
		}
	}
}

namespace Sage.Windows.Forms.AOF
{
	/// <summary>
	/// Stand-in: walks the controls of a container and raises ListProviderFilterInit for each
	/// ComboBox whose bound field the metadata holds.
	/// </summary>
	public class BaseControlInitializationAgent : Agent
	{
		private string _controlContainer = "ControlContainer";
		private string _controlExtender = "ControlExtender";

		public event EventHandler<ListProviderFilterInitArgs> ListProviderFilterInit;

		public string FormattingServiceWorkingSetId
		{
			get { return "FormattingService"; }
		}

		public string MetaDataLoaderWorkingSetId
		{
			get { return "MetaDataLoader"; }
		}

		public string MetaDataLoaderInformationWorkingSetId
		{
			get { return "MetaDataLoaderInformation"; }
		}

		/// <summary>
		/// The working-set name of the control container.
		/// </summary>
		public string ControlContainer
		{
			get { return _controlContainer; }
			set { _controlContainer = value; }
		}

		/// <summary>
		/// The working-set name of the AgentControlExtender.
		/// </summary>
		public string ControlExtender
		{
			get { return _controlExtender; }
			set { _controlExtender = value; }
		}

		protected override void OnActivate()
		{
			Control container = (Control)workingSet.GetValue(_controlContainer);
			AgentControlExtender extender = (AgentControlExtender)workingSet.GetValue(_controlExtender);
			MetaDataLoader loader = (MetaDataLoader)workingSet.GetValue(MetaDataLoaderWorkingSetId);
			MetaDataLoader.ConnectionType connectionType = (MetaDataLoader.ConnectionType)Enum.Parse(
				typeof(MetaDataLoader.ConnectionType), (string)workingSet.GetValue(MetaDataLoaderInformationWorkingSetId));

			InitializeControls(container, extender, loader, connectionType);
		}

		private void InitializeControls(Control parent, AgentControlExtender extender, MetaDataLoader loader, MetaDataLoader.ConnectionType connectionType)
		{
			foreach (Control control in parent.Controls)
			{
				string tableName = extender.GetSourceTableName(control);
				if (control is ComboBox && tableName != null && ListProviderFilterInit != null)
				{
					IMetaDataTable table = loader.GetMetaData(tableName, connectionType);
					if (table != null && table[extender.GetCurrentFieldName(control)] != null)
					{
						ListProviderFilterInit(this, new ListProviderFilterInitArgs((ComboBox)control));
					}
				}

				InitializeControls(control, extender, loader, connectionType);
			}
		}
	}
}
