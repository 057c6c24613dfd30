// Stand-in for the data layer (metadata loader and formatting service), which can't be had
// here: both read the example data in MetaData.xml next to the program.
using System;
using System.Collections;
using System.Data;
using System.IO;

using Sage.Data.MetaData;

namespace Sage.Data.MetaData
{
	/// <summary>
	/// Stand-in: the metadata of one field.
	/// </summary>
	public interface IDataField
	{
		bool Formatted { get; }
		int CorrespondenceCode { get; }
		int SectionNumber { get; }
	}

	/// <summary>
	/// Stand-in: the metadata of the fields of one table.
	/// </summary>
	public interface IMetaDataTable
	{
		/// <summary>
		/// Returns null when the table has no such field.
		/// </summary>
		IDataField this[string fieldName] { get; }
	}
}

namespace Sage.Data.CRE
{
	/// <summary>
	/// Stand-in: reads the metadata of a table from one of the metadata sources.
	/// </summary>
	public class MetaDataLoader
	{
		public enum ConnectionType
		{
			System,
			AccountingDataFolder,
			EstimatingData,
			EstimatingDatabase,
			UseHeuristics
		}

		/// <summary>
		/// Returns null when that source has no such table.
		/// </summary>
		public IMetaDataTable GetMetaData(string table, ConnectionType connectionType)
		{
			MetaDataTable result = null;
			foreach (DataRow row in MetaDataFile.Tables["Field"].Rows)
			{
				if ((string)row["ConnectionType"] == connectionType.ToString() && (string)row["Table"] == table)
				{
					if (result == null)
						result = new MetaDataTable();
					result.Add(row);
				}
			}
			return result;
		}

		/// <summary>
		/// The example data, read once from MetaData.xml next to the program.
		/// </summary>
		internal static DataSet MetaDataFile
		{
			get
			{
				if (_metaDataFile == null)
				{
					DataSet metaData = new DataSet();
					metaData.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MetaData.xml"));
					_metaDataFile = metaData;
				}
				return _metaDataFile;
			}
		}

		private static DataSet _metaDataFile;

		private class MetaDataTable : IMetaDataTable
		{
			private Hashtable _fields = new Hashtable();

			public void Add(DataRow row)
			{
				_fields[(string)row["Field"]] = new DataField(row);
			}

			public IDataField this[string fieldName]
			{
				get { return (IDataField)_fields[fieldName]; }
			}
		}

		private class DataField : IDataField
		{
			private DataRow _row;

			public DataField(DataRow row)
			{
				_row = row;
			}

			public bool Formatted
			{
				get { return Convert.ToBoolean(_row["Formatted"]); }
			}

			public int CorrespondenceCode
			{
				get { return Convert.ToInt32(_row["CorrespondenceCode"]); }
			}

			public int SectionNumber
			{
				get { return Convert.ToInt32(_row["SectionNumber"]); }
			}
		}
	}
}

namespace Sage.Business.CRE
{
	using Sage.Data.CRE;

	/// <summary>
	/// Stand-in: the sections of the formatted codes (correspondence codes) of the system
	/// metadata.
	/// </summary>
	public class FormattingService
	{
		/// <summary>
		/// The number of sections above 0 of the field's code; 0 for a field with no code.
		/// </summary>
		public int GetSectionCount(string table, string field)
		{
			IMetaDataTable metaData = new MetaDataLoader().GetMetaData(table, MetaDataLoader.ConnectionType.System);
			IDataField dataField = metaData == null ? null : metaData[field];
			int result = 0;
			if (dataField != null && dataField.CorrespondenceCode != 0)
			{
				foreach (DataRow section in GetSectionsForFieldCode(dataField.CorrespondenceCode, 0).Rows)
				{
					if ((int)section["Section"] > 0)
						result++;
				}
			}
			return result;
		}

		/// <summary>
		/// Section, Length and Punctuation of all sections of the code for section number 0,
		/// else of that one section.
		/// </summary>
		public DataTable GetSectionsForFieldCode(int code, int sectionNumber)
		{
			DataTable result = new DataTable("Sections");
			result.Columns.Add("Section", typeof(int));
			result.Columns.Add("Length", typeof(int));
			result.Columns.Add("Punctuation", typeof(string));

			foreach (DataRow row in MetaDataLoader.MetaDataFile.Tables["Section"].Rows)
			{
				int section = Convert.ToInt32(row["Section"]);
				if (Convert.ToInt32(row["CorrespondenceCode"]) == code && (sectionNumber == 0 || section == sectionNumber))
				{
					result.Rows.Add(section, Convert.ToInt32(row["Length"]), (string)row["Punctuation"]);
				}
			}
			return result;
		}
	}
}
