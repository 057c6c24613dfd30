using Sage.Windows.Forms.AOF;

namespace Sage.Windows.Forms.AOF.STO
{
	/// <summary>
	/// Returns a Grid in Read Only mode and Read Only Styles.
	/// </summary>
	public class GridReadOnlyAgent : Sage.Windows.Forms.AOF.GridReadOnlyAgent
	{
		public GridReadOnlyAgent() : base()
		{
			// The read-only grid uses the formatted-code best-fit agent, not the base one.
			base.SetBestFitAgent(new BestFitAgent());
		}
	}
}
