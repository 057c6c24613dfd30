// Stand-in for the agent framework's core (Agent, WorkingSet, AgentTipAttribute), which can't
// be had here: only the members that the agents in src/ call.
using System;
using System.Collections;
using System.ComponentModel;

namespace Sage.AOF
{
	/// <summary>
	/// Stand-in: an agent that the framework activates on a working set.
	/// </summary>
	public abstract class Agent : Component
	{
		/// <summary>
		/// The working set that the agent was last activated on.
		/// </summary>
		protected WorkingSet workingSet;

		private string _instanceName;

		public string InstanceName
		{
			get { return _instanceName; }
			set { _instanceName = value; }
		}

		/// <summary>
		/// Keeps the working set, then lets the agent do its work on it.
		/// </summary>
		public void Activate(WorkingSet workingSet)
		{
			this.workingSet = workingSet;
			OnActivate();
		}

		protected abstract void OnActivate();
	}

	/// <summary>
	/// Stand-in: the named objects that the agents of a form share.
	/// </summary>
	public class WorkingSet
	{
		private Hashtable _values = new Hashtable();

		public bool Contains(string name)
		{
			return _values.Contains(name);
		}

		/// <summary>
		/// Adds a new entry; throws if the name is already there.
		/// </summary>
		public void AddValue(string name, object value)
		{
			_values.Add(name, value);
		}

		/// <summary>
		/// Adds the entry or overwrites the one already there.
		/// </summary>
		public void SetValue(string name, object value)
		{
			_values[name] = value;
		}

		/// <summary>
		/// Returns null when the name is not there.
		/// </summary>
		public object GetValue(string name)
		{
			return _values[name];
		}
	}

	/// <summary>
	/// Stand-in: a tip that the designer shows for an agent.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class AgentTipAttribute : Attribute
	{
		private string _tip;

		public AgentTipAttribute(string tip)
		{
			_tip = tip;
		}
	}
}
