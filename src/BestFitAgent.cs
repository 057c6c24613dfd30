/*
 * Subclasses the base best-fit agent and, on construction, installs an STOBestFitAgentExtender as
 * its extender.
 */
using Sage.AOF;
using Sage.Data.MetaData;

namespace Sage.Windows.Forms.AOF.STO
{
	/// <summary>
	/// STO BestFitAgent
	/// </summary>
	public class BestFitAgent : Sage.Windows.Forms.AOF.BestFitAgent
	{
		public BestFitAgent() : base()
		{
			base.Extender = new STOBestFitAgentExtender();
		}
	}
}
