/*
 * Checks the search strings that a BestFitAgent's extender offers for text typed into a box bound
 * to Job.JobNumber. For example, "ABCDEFG" yields only "ABC-DE-FG" and "ABCD" yields three
 * layouts. One character, input that already holds a hyphen, or a box bound to another field
 * yields nothing, and an activated GridReadOnlyAgent exposes a BestFitAgent giving the same
 * results.
 */
using System.Linq;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Windows.Forms.AOF;
using Xunit;

namespace Sage.Windows.Forms.AOF.STO.Tests
{
	public class BestFitAgentTests
	{
		private TextBox _textBox = new TextBox();
		private AgentControlExtender _controlExtender = new AgentControlExtender();

		public BestFitAgentTests()
		{
			// xUnit builds a new instance for each test, so every test starts with _textBox bound
			// to Job.JobNumber.
			_controlExtender.SetDataField(_textBox, "Job.JobNumber");
		}

		[Fact]
		public void ExtenderSuggestsEachWayToFormatTheTypedCode()
		{
			IBestFitAgentExtender extender = new BestFitAgent().Extender;

			Assert.Equal(new[] { "ABC-DE-FG" }, extender.SearchStrings("ABCDEFG", _textBox, _controlExtender).Cast<string>());
			Assert.Equal(new[] { "A-BC-D", "AB-CD", "ABC-D" }, extender.SearchStrings("ABCD", _textBox, _controlExtender).Cast<string>());
		}

		[Fact]
		public void ExtenderSuggestsNothingForOneCharacterPunctuationOrAPlainField()
		{
			IBestFitAgentExtender extender = new BestFitAgent().Extender;
			TextBox plainBox = new TextBox();
			// plainBox uses the same extender but a different field, so the last assertion
			// isolates the binding as the reason for the empty result.
			_controlExtender.SetDataField(plainBox, "Job.Description");

			Assert.Empty(extender.SearchStrings("A", _textBox, _controlExtender));
			Assert.Empty(extender.SearchStrings("AB-C", _textBox, _controlExtender));
			Assert.Empty(extender.SearchStrings("ABCD", plainBox, _controlExtender));
		}

		[Fact]
		public void GridReadOnlyAgentUsesTheFormattedCodeBestFitAgent()
		{
			GridReadOnlyAgent agent = new GridReadOnlyAgent();
			// Activation runs with an empty working set before BestFitAgent is read.
			agent.Activate(new WorkingSet());

			Assert.IsType<BestFitAgent>(agent.BestFitAgent);
			Assert.Equal(new[] { "A-BC-D", "AB-CD", "ABC-D" }, agent.BestFitAgent.Extender.SearchStrings("ABCD", _textBox, _controlExtender).Cast<string>());
		}
	}
}
