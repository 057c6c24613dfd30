/*
 * Tests how ControlInitializationAgent's Activate fills a working set and raises
 * ListProviderFilterInit. The fixture puts a form in the working set with a combo box nested
 * inside a panel, plus an extender binding that combo box to Job.JobNumber. By default, activation
 * stores a FormattingService, a MetaDataLoader and "AccountingDataFolder" under the keys of a
 * BaseControlInitializationAgent, and raises the event once. With EstimatingDatabase as the
 * metadata source, a seeded service is kept and no event is raised.
 */
using System.Collections;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Business.CRE;
using Sage.Data.CRE;
using Sage.Windows.Forms.AOF;
using tsMetaData;
using Xunit;

namespace Sage.Windows.Forms.AOF.STO.Tests
{
	public class ControlInitializationAgentTests
	{
		/// <summary>
		/// Used only to read the working-set key properties.
		/// </summary>
		private BaseControlInitializationAgent _ids = new BaseControlInitializationAgent();
		private ComboBox _comboBox = new ComboBox();
		private WorkingSet _workingSet = new WorkingSet();
		private ControlInitializationAgent _agent = new ControlInitializationAgent();
		private ArrayList _senders = new ArrayList();

		public ControlInitializationAgentTests()
		{
			Form form = new Form();
			Panel panel = new Panel();
			// The combo box sits one level below the form's own controls, so reaching it needs a
			// search past the top level.
			panel.Controls.Add(_comboBox);
			form.Controls.Add(panel);

			AgentControlExtender extender = new AgentControlExtender();
			extender.SetDataField(_comboBox, "Job.JobNumber");
			_workingSet.AddValue("ControlContainer", form);
			_workingSet.AddValue("ControlExtender", extender);

			// The assertion inside runs only when the event is raised. _senders records each
			// raise, so an empty list means the event never fired.
			_agent.ListProviderFilterInit += delegate(object sender, ListProviderFilterInitArgs e)
			{
				Assert.Same(_comboBox, e.ListControl);
				_senders.Add(sender);
			};
		}

		[Fact]
		public void ActivationFillsTheWorkingSetAndInitializesTheComboBox()
		{
			_agent.Activate(_workingSet);

			Assert.IsType<FormattingService>(_workingSet.GetValue(_ids.FormattingServiceWorkingSetId));
			Assert.IsType<MetaDataLoader>(_workingSet.GetValue(_ids.MetaDataLoaderWorkingSetId));
			Assert.Equal("AccountingDataFolder", _workingSet.GetValue(_ids.MetaDataLoaderInformationWorkingSetId));
			// Exactly one raise, with the agent itself as sender.
			Assert.Equal(new object[] { _agent }, _senders.ToArray());
		}

		[Fact]
		public void MetaDataWithoutTheFieldLeavesTheComboBoxAndAnExistingServiceStays()
		{
			FormattingService service = new FormattingService();
			// Seeded before Activate so the test can check that activation leaves an existing
			// service in place.
			_workingSet.AddValue(_ids.FormattingServiceWorkingSetId, service);
			_agent.MetaDataConnectionType = ControlInitializationAgent.MetaDataSource.EstimatingDatabase;

			_agent.Activate(_workingSet);

			Assert.Same(service, _workingSet.GetValue(_ids.FormattingServiceWorkingSetId));
			Assert.Equal("EstimatingDatabase", _workingSet.GetValue(_ids.MetaDataLoaderInformationWorkingSetId));
			Assert.Empty(_senders);
		}
	}
}
