/*
 * Suggests formatted versions of a partly typed value. SearchStrings asks the adapter for the
 * sender's table and field and confirms, through cached metadata, that the field is formatted by a
 * correspondence code. It then reads that code's sections from the formatting service and splits
 * the typed text into those sections with their punctuation, once for each plausible first-section
 * length. The metadata loader and formatting service are created lazily and kept for the
 * extender's lifetime.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;

using Sage.AOF;
using Sage.Business.CRE;
using Sage.Data.CRE;
using Sage.Data.MetaData;

namespace Sage.Windows.Forms.AOF.STO
{
	/// <summary>
	/// Implementation of formatting references
	/// </summary>
	public class STOBestFitAgentExtender : IBestFitAgentExtender
	{
		public STOBestFitAgentExtender()
		{
		}

		/// <summary>
		/// Returns an empty collection unless both names are non-empty, the field is formatted, the
		/// text has at least two characters, the correspondence code is non-zero and the text
		/// contains no section punctuation.
		/// </summary>
		public StringCollection SearchStrings(string testString, object sender, IBestFitAdapter bestFitAdapter)
		{
			StringCollection results = new StringCollection();

			string sourceTableName = bestFitAdapter.GetSourceTableName(sender);
			string fieldName = bestFitAdapter.GetCurrentFieldName(sender);

			bool valid = sourceTableName != null && sourceTableName.Length > 0 && fieldName != null && fieldName.Length > 0;
			valid = valid && this.FieldIsFormatted(sourceTableName, fieldName) && testString.Length > 1;

			if (valid)
			{
				IDataField dataField = this.GetDataField(sourceTableName, fieldName);
				
				if (dataField != null && dataField.CorrespondenceCode != 0)
				{
					DataTable sections = this.Formatter.GetSectionsForFieldCode(dataField.CorrespondenceCode, dataField.SectionNumber);

					// Only sections numbered above zero take part, in ascending order, so index 0
					// is the first section the text is split into.
					DataRow[] searchSections = sections.Select("Section > 0", "Section ASC");
					// Takes only the first character of each non-empty punctuation string on a
					// section with positive length; if none qualify, the array is empty and the
					// check below always passes.
					char[] punctuation = GetPunctuation(searchSections);

					// Make sure there are no punctuation chars in the string or we skip the exercise
					if (testString.IndexOfAny(punctuation) < 0)
					{
						int firstSectionLength = Convert.ToInt32(searchSections[0]["Length"]);
						int maxLengthFromSections = GetMaxUnformattedLength(searchSections);
						// The shortest first section still leaves the remaining sections room for
						// the rest. Example: sections 3,2,2 (max 7) with 6 typed gives 6-(7-3)=2,
						// so lengths 2 and 3 are tried.
						int firstTry = Math.Max(1, testString.Length - (maxLengthFromSections - firstSectionLength));

						// Text longer than all sections combined yields nothing: with lengths
						// 3,2,2 and 8 characters, firstTry is 4, above the first length of 3.
						// Lengths at or above the text length return it unchanged, so with "-"
						// punctuation, "AB" over lengths 1..3 gives "A-B" and "AB" once each,
						// hence the Contains check.
						for (int testLength = firstTry; testLength <= firstSectionLength; testLength++)
						{
							string testFormatted = BuildFormatString(testString, testLength, searchSections);
							if (!results.Contains(testFormatted))
								results.Add(testFormatted);
						}
					}
				}
			}

			return results;
		}

		#region Private Properties and Methods

		private FormattingService _formattingService;
		private MetaDataLoader _metaDataLoader;

		// Cache a dictionary of FieldName-Boolean pairs to determine if a field is formatted
		private Hashtable _formattedCache = new Hashtable();

		/// <summary>
		/// Returns TRUE if the field is formatted (indirectly through a correspondence code)
		/// </summary>
		/// <param name="strFieldName">the name of the field to test for formatting</param>
		private bool FieldIsFormatted(string sourceTableName, string strFieldName)
		{
			bool result = false;
			string fldId = GetUniqueFieldId(sourceTableName, strFieldName);

			// Both true and false answers are cached, including false left after a swallowed
			// exception, so each table-field pair is looked up at most once here.
			if (_formattedCache.Contains(fldId))
				result = (bool) _formattedCache[fldId];
			else
			{
				try
				{
					IMetaDataTable table = this.MetaData.GetMetaData(sourceTableName, MetaDataLoader.ConnectionType.System);
					if (table != null)
					{
						IDataField field = table[strFieldName];
						if (field != null && field.Formatted && field.CorrespondenceCode != 0)
						{
							// A field flagged as formatted still counts as unformatted when the
							// formatter reports no sections for it.
							result = Formatter.GetSectionCount(sourceTableName, strFieldName) > 0;
						}
					}
				}
				catch {}

				_formattedCache.Add(fldId, result);
			}

			return result;
		}

		private static char[] GetPunctuation(DataRow[] sections)
		{
			ArrayList punctuation = new ArrayList();
			for (int i = 0; i < sections.Length; i++)
			{
				DataRow section = sections[i];
				if (section["Length"] != DBNull.Value && Convert.ToInt32(section["Length"]) > 0 && section["Punctuation"].ToString().Length > 0)
					punctuation.Add(section["Punctuation"].ToString()[0]);
			}

			char[] results = new char[punctuation.Count];
			punctuation.CopyTo(results, 0);
			return results;
		}

		private static int GetMaxUnformattedLength(DataRow[] sections)
		{
			int result = 0;
			for (int i = 0; i < sections.Length; i++)
			{
				DataRow section = sections[i];
				if (section["Length"] != DBNull.Value)
					result += Convert.ToInt32(section["Length"]);
			}
			return result;
		}

		/// <summary>
		/// Cuts off the first firstSectionLength characters, then fills each later positive-length
		/// section in turn, prefixing each piece with the trimmed punctuation of the section filled
		/// before it. With "-" on sections 3,2,2, "ABCDEF" gives "AB-CD-EF" at length 2 and
		/// "ABC-DE-F" at length 3; characters beyond the last section are dropped.
		/// </summary>
		private static string BuildFormatString(string testString, int firstSectionLength, DataRow[] sections)
		{
			if (testString.Length <= firstSectionLength)
				return testString;

			string result = testString.Substring(0, firstSectionLength);
			int soFarForward = testString.Length - firstSectionLength;
			int lastPunctIndex = 0;

			for (int secIndex = 1; secIndex < sections.Length && soFarForward > 0; secIndex++)
			{
				int nextLength = Convert.ToInt32(sections[secIndex]["Length"]);
				if (nextLength > 0)
				{
					int copyLength = Math.Min(soFarForward, nextLength);
					if (copyLength > 0)
					{
						result += sections[lastPunctIndex]["Punctuation"].ToString().Trim();
						result += testString.Substring(testString.Length - soFarForward, copyLength);
						soFarForward -= copyLength;
						lastPunctIndex = secIndex;
					}
				}
			}

			return result;
		}

		private static string GetUniqueFieldId(string sourceTableName, string fieldName)
		{
			return String.Format("{0}:{1}", sourceTableName, fieldName);
		}

		/// <summary>
		/// Exceptions are swallowed and yield null, and unlike FieldIsFormatted the result is not
		/// cached.
		/// </summary>
		private IDataField GetDataField(string sourceTableName, string strFieldName)
		{
			IDataField result = null;
			try
			{
				IMetaDataTable table = this.MetaData.GetMetaData(sourceTableName, MetaDataLoader.ConnectionType.System);
				if (table != null)
					result = table[strFieldName];
			}
			catch {}

			return result;
		}
		/// <summary>
		/// Created on first use and reused for every later call on this extender.
		/// </summary>
		private FormattingService Formatter
		{
			get
			{
				if (_formattingService == null)
				{
					_formattingService = new FormattingService();
				}
				return _formattingService;
			}
		}

		private MetaDataLoader MetaData
		{
			get
			{
				if (_metaDataLoader == null)
				{
					_metaDataLoader = new MetaDataLoader();
				}
				return _metaDataLoader;
			}
		}

		#endregion
	}
}
