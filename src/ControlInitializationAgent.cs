/*
 * Wraps a BaseControlInitializationAgent so it can be configured as an agent. The constructor
 * hooks the inner agent's ListProviderFilterInit event. OnActivate adds a formatting service and a
 * metadata loader to the working set if they are absent, records the chosen metadata connection
 * type, and copies the container name, extender name and instance name across. It then activates
 * the inner agent with the same working set. MetaDataConnectionType translates between the public
 * MetaDataSource enum and the loader's ConnectionType, and Dispose releases the inner agent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Windows;
using Sage.Windows.Forms.AOF;

using tsMetaData;

using Sage.Business.CRE;
using Sage.Data.CRE;

namespace Sage.Windows.Forms.AOF.STO
{
    /// <summary>
    /// Controls agent base methods
    /// </summary>
    [Category("Presentation")]
    [Description("Scans the controls in the given control container and initializes them with metadata information.  This includes grids and works recursively.")]
    public class ControlInitializationAgent : Agent, IDisposable
    {
        /// <summary>
        /// These are working-set key names rather than objects; OnActivate copies them onto the
        /// inner agent before activating it.
        /// </summary>
        private string _controlExtender = "ControlExtender";
        private string _controlContainer = "ControlContainer";
        private AgentControlExtender _agentControlExtender;
        /// <summary>
        /// OnActivate puts this instance into the working set only when that key is still empty;
        /// otherwise the value already stored there stays.
        /// </summary>
        private FormattingService _formattingService = new FormattingService();

        private MetaDataLoader _metaDataLoader = new MetaDataLoader();
        /// <summary>
        /// Stored as the loader's own enum type and defaults to AccountingDataFolder; OnActivate
        /// writes its name into the working set.
        /// </summary>
        private MetaDataLoader.ConnectionType _connectionType = MetaDataLoader.ConnectionType.AccountingDataFolder;

        /// <summary>
        /// All activation work is delegated to this inner agent; it is created with the object so
        /// the constructor can subscribe to its event.
        /// </summary>
        private BaseControlInitializationAgent _baseControlAgent = new BaseControlInitializationAgent();

        /// <summary>
        /// Each name maps one to one to the like-named MetaDataLoader.ConnectionType value through
        /// MetaDataConnectionType.
        /// </summary>
        public enum MetaDataSource
        {
            System,
            AccountingDataFolder,
            EstimatingData,
            EstimatingDatabase,
            UseHeuristics
        }

        #region Logic

        public ControlInitializationAgent()
        {
            // Subscribed in the constructor, before any activation, so the relay is in place
            // whenever the inner agent raises the event.
            _baseControlAgent.ListProviderFilterInit += new EventHandler<ListProviderFilterInitArgs>(_baseControlAgent_ListProviderFilterInit);
        }

        void _baseControlAgent_ListProviderFilterInit(object sender, ListProviderFilterInitArgs e)
        {
            // With no subscribers the inner agent's event is dropped; otherwise it is re-raised
            // with this agent, not the inner one, as sender.
            if (ListProviderFilterInit != null)
            {
                ListProviderFilterInit(this, e);
            }
        }

        protected override void OnActivate()
        {
            // Set formatting service
            if (!workingSet.Contains(_baseControlAgent.FormattingServiceWorkingSetId))
            {
                workingSet.AddValue(_baseControlAgent.FormattingServiceWorkingSetId, _formattingService);
            }

            // Set control container and extender
            _baseControlAgent.ControlContainer = this.ControlContainer;
            _baseControlAgent.ControlExtender = this.ControlExtender;

            // A new MetaDataLoader is stored only when the key is empty, so a loader already
            // placed there by another agent is kept.
            if (!workingSet.Contains(_baseControlAgent.MetaDataLoaderWorkingSetId))
            {
                workingSet.AddValue(_baseControlAgent.MetaDataLoaderWorkingSetId, new MetaDataLoader());
            }
            // SetValue rather than AddValue, so each activation overwrites the stored name (for
            // example "AccountingDataFolder" by default) with the current MetaDataConnectionType.
            workingSet.SetValue(_baseControlAgent.MetaDataLoaderInformationWorkingSetId, _connectionType.ToString());
 
            _baseControlAgent.InstanceName = InstanceName;
            // Activate comes last so the inner agent sees every value set above.
            _baseControlAgent.Activate(workingSet);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Controls the type of meta data used to load the forms
        /// </summary>
        [Category("Agent Properties")]
        [Description("Which type of meta data to use when initializing the controls on the form")]
        public MetaDataSource MetaDataConnectionType
        {
            get
            {
                // This fallback is returned if _connectionType holds a value none of the cases
                // match.
                MetaDataSource result = MetaDataSource.AccountingDataFolder;
                switch (_connectionType)
                {
                    case MetaDataLoader.ConnectionType.AccountingDataFolder:
                        result = MetaDataSource.AccountingDataFolder;
                        break;
                    case MetaDataLoader.ConnectionType.EstimatingDatabase:
                        result = MetaDataSource.EstimatingDatabase;
                        break;
                    case MetaDataLoader.ConnectionType.EstimatingData:
                        result = MetaDataSource.EstimatingData;
                        break;
                    case MetaDataLoader.ConnectionType.System:
                        result = MetaDataSource.System;
                        break;
                    case MetaDataLoader.ConnectionType.UseHeuristics:
                        result = MetaDataSource.UseHeuristics;
                        break;
                }
                return result;
            }
            set
            {
                // A value outside these five cases leaves _connectionType unchanged.
                switch (value)
                {
                    case MetaDataSource.AccountingDataFolder:
                        _connectionType = MetaDataLoader.ConnectionType.AccountingDataFolder;
                        break;
                    case MetaDataSource.EstimatingDatabase:
                        _connectionType = MetaDataLoader.ConnectionType.EstimatingDatabase;
                        break;
                    case MetaDataSource.EstimatingData:
                        _connectionType = MetaDataLoader.ConnectionType.EstimatingData;
                        break;
                    case MetaDataSource.System:
                        _connectionType = MetaDataLoader.ConnectionType.System;
                        break;
                    case MetaDataSource.UseHeuristics:
                        _connectionType = MetaDataLoader.ConnectionType.UseHeuristics;
                        break;
                }
            }
        }

        /// <summary>
        /// The name of the container object as it appears in the working set
        /// </summary>
        [Category("Agent Properties")]
        [Description("The name of the control container as it appears in the working set")]
		public string ControlContainer
		{
			get { return _controlContainer; }
			set { _controlContainer = value; }
		}

        /// <summary>
        /// The name of the ControlExtender object as it appears in the working set
        /// </summary>
        [Category("Agent Properties")]
        [Description("The name of the control extender as it appears in the working set")]
		public string ControlExtender
		{
			get { return _controlExtender; }
			set { _controlExtender = value; }
		}

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposes the inner agent and drops this object's reference to the formatting service;
        /// the service is not removed from the working set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_baseControlAgent != null)
            {
                _baseControlAgent.Dispose();
            }

            if (_formattingService != null)
            {
                _formattingService = null;
            }
        }

        #endregion
        #region EventHandling

        /// <summary>
        /// Raised with this agent as sender each time the inner agent raises its own
        /// ListProviderFilterInit.
        /// </summary>
        public event EventHandler<ListProviderFilterInitArgs> ListProviderFilterInit;

        #endregion
    }
}
