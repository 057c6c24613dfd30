using System.Reflection;
using System.Resources;


namespace Sage.Windows.Forms.AOF.STO
{
	/// <summary> 
	/// Retrieves strings from the resx file StringTable.resx
	/// </summary>
	internal class StringTable
	{
		private StringTable() {}

		/// <summary>
		/// The resource base name comes from the namespace, so it breaks if StringTable.resx is
		/// moved or renamed.
		/// </summary>
		private static readonly ResourceManager _resources = new ResourceManager(typeof(StringTable).Namespace + ".StringTable", Assembly.GetExecutingAssembly()); 

		public static string GetString(string id)
		{
			// Returns null if the id is not found.
			return _resources.GetString(id);
		}
	}
}
