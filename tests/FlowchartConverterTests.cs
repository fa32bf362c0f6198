/*
 * Runs FlowchartConverter.tsolve on small C programs and checks the script it prints. Draw turns
 * that script into readable node and link strings with two regular expressions, so each test can
 * compare shapes, texts and edges instead of raw script text. Most tests build source lines, draw
 * them, and assert the node order, the links, or the start of the script. One test reaches the
 * converter's private menu handler through reflection after a tsolve call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using VbFlowConverter;
using Xunit;

public class FlowchartConverterTests
{
	// Runs tsolve on the lines given, joined as Windows text, and reads the script back: each node
	// as "shape text" in drawing order, each link as "from -> to" or "from -label-> to".
	static (List<string> Nodes, List<string> Links, string Script) Draw (params string[] lines)
	{
		// The lines are joined, and ended, with "\r\n", matching the Windows text the converter
		// reads; 80 is the size the example program also defaults to.
		string script = new FlowchartConverter ().tsolve (string.Join ("\r\n", lines) + "\r\n", 80);
		var texts = new List<string> ();
		var nodes = new List<string> ();
		// Each node is the add line with its shape number, followed by the line that sets its
		// text, so nodes come out in drawing order.
		foreach (Match n in Regex.Matches (script, "\\.shape = (\\d+)\r\naf\\.nodes\\(\\d+\\)\\.text =\"(.*)\"\r\n")) {
			// This undoes the script's quoting: a quote written as "& Chr(34) &" and a line break
			// written as "& Chr(13) & Chr(10) &" become a plain quote and "\n".
			texts.Add (n.Groups [2].Value.Replace ("\"& Chr(34) &\"", "\"").Replace ("\"& Chr(13) & Chr(10) &\"", "\n"));
			nodes.Add (n.Groups [1].Value + " " + texts [texts.Count - 1]);
		}
		// Node indexes in the script start at 1; an index past the nodes read shows as "#n", so a
		// link to an undrawn node still appears in a failing assertion.
		string Text (Group g) => int.Parse (g.Value) <= texts.Count ? texts [int.Parse (g.Value) - 1] : "#" + g.Value;
		var links = new List<string> ();
		// The optional group picks up a label set on the line right after the link, such as "N" on
		// a condition's no branch.
		foreach (Match l in Regex.Matches (script, "af\\.addlink af\\.nodes\\((\\d+)\\),af\\.nodes\\((\\d+)\\)\r\n(?:af\\.nodes.*\\.text = \"(.*)\"\r\n)?"))
			links.Add (Text (l.Groups [1]) + (l.Groups [3].Success ? " -" + l.Groups [3].Value + "-> " : " -> ") + Text (l.Groups [2]));
		return (nodes, links, script);
	}

	[Fact]
	public void DrawsTextBeforeTheFunctionItsHeaderAndStatements ()
	{
		var (nodes, links, script) = Draw ("#include <stdio.h>", "", "int main()", "{", "\tint n;", "\tscanf(\"%d\", &n);", "\treturn 0;", "}");
		// The shapes seen here are 1 for text and plain statements, 8 for the function header and
		// 53 for the scanf call, and the header gets no incoming link.
		Assert.Equal (new[] { "1 #include <stdio.h>\n", "8 int main()", "1 int n;", "53 scanf(\"%d\", &n);", "1 return 0;" }, nodes);
		Assert.Equal (new[] { "int main() -> int n;", "int n; -> scanf(\"%d\", &n);", "scanf(\"%d\", &n); -> return 0;" }, links);
		Assert.StartsWith ("af.nodes.add(1000,1000,2400,1200).shape = 1\r\naf.nodes(1).text =", script);
		Assert.Contains ("af.nodes(1).drawstyle = 2\r\n", script);
	}

	[Fact]
	public void TheMenuHandlerRunsAgainAfterTsolve ()
	{
		var converter = new FlowchartConverter ();
		converter.tsolve ("int main()\r\n{\r\n\treturn 0;\r\n}\r\n", 80);
		// The test passes if the handler throws nothing; it gets a null sender.
		typeof (FlowchartConverter).GetMethod ("转换ToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke (converter, new object[] { null, EventArgs.Empty });
	}

	[Fact]
	public void ReadsNothingPastTheEndOfASingleStatementPart ()
	{
		var drawn = Draw ("#if 1", "#endif", "", "int main()", "{", "\tif (x) a = 1;", "\treturn 0;", "}");
		// Only the condition and its one statement are drawn for the if line, and "return 0;"
		// appears once.
		Assert.Equal (new[] { "1 #if 1\n#endif\n", "8 int main()", "3 x", "1 a = 1;", "1 return 0;" }, drawn.Nodes);
	}

	[Theory]
	[InlineData ("", "x > 0 -N-> d = 4;")]
	[InlineData ("else { b = 2; }", "x > 0 -N-> b = 2;", "b = 2; -> d = 4;")]
	[InlineData ("else b = min(a, 2);", "x > 0 -N-> b = min(a, 2);", "b = min(a, 2); -> d = 4;")]
	[InlineData ("else if (x < 0) { b = 2; }", "x > 0 -N-> x < 0", "x < 0 -> b = 2;", "x < 0 -N-> d = 4;", "b = 2; -> d = 4;")]
	[InlineData ("else if (x < 0) b = 2;", "x > 0 -N-> x < 0", "x < 0 -> b = 2;", "x < 0 -N-> d = 4;", "b = 2; -> d = 4;")]
	public void DrawsEachElseFormOnceAndJoinsItsExits (string els, params string[] links)
	{
		// Every else form is checked after both a braced and a bare then part.
		foreach (string then in new[] { "{ a = 1; }", "a = 1;" }) {
			var drawn = Draw ("int main()", "{", "\tif (x > 0) " + then + " " + els, "\td = 4;", "}");
			Assert.Equal (drawn.Nodes.Distinct (), drawn.Nodes);
			// Links are sorted on both sides, so only the set of links is compared, not their
			// order.
			Assert.Equal (links.Concat (new[] { "int main() -> x > 0", "x > 0 -> a = 1;", "a = 1; -> d = 4;" }).Order (), drawn.Links.Order ());
		}
	}

	[Fact]
	public void TakesAnElseOnlyWhenItIsTheNextWordAfterTheThenPart ()
	{
		var drawn = Draw ("int main()", "{", "\tif (x > 0) { a = 1; }", "\td = 4;", "\tif (x > 1) { e = 3; } else { f = 5; }", "\treturn 0;", "}");
		// The first if has no else, so its N branch goes to "d = 4;" rather than to the later
		// else.
		Assert.Equal (new[] { "int main() -> x > 0", "x > 0 -> a = 1;", "x > 0 -N-> d = 4;", "a = 1; -> d = 4;", "d = 4; -> x > 1", "x > 1 -> e = 3;", "x > 1 -N-> f = 5;", "e = 3; -> return 0;", "f = 5; -> return 0;" }, drawn.Links);
	}

	[Fact]
	public void DrawsBothForBodiesThenTheIncrementAndTheStatementAfterTheLoop ()
	{
		var drawn = Draw ("int main()", "{", "\tfor (i = 0; i < 3; i++)", "\t{", "\t\ta = 1;", "\t\tb = 2;", "\t}", "\td = 4;", "\tfor (j = 0; j < 2; j++) s = s + j;", "\ts = 0;", "}");
		// The for header is split at its semicolons, so the condition and increment keep a leading
		// space; the increment is drawn after the body and links back to the condition.
		Assert.Equal (new[] { "8 int main()", "1 i = 0", "3  i < 3", "1 a = 1;", "1 b = 2;", "1  i++", "1 d = 4;", "1 j = 0", "3  j < 2", "1 s = s + j;", "1  j++", "1 s = 0;" }, drawn.Nodes);
		Assert.Equal (new[] { "int main() -> i = 0", "i = 0 ->  i < 3", " i < 3 -> a = 1;", "a = 1; -> b = 2;", "b = 2; ->  i++", " i++ ->  i < 3", " i < 3 -N-> d = 4;",
			"d = 4; -> j = 0", "j = 0 ->  j < 2", " j < 2 -> s = s + j;", "s = s + j; ->  j++", " j++ ->  j < 2", " j < 2 -N-> s = 0;" }, drawn.Links);
	}

	[Fact]
	public void DrawsHeadersWithNoLineBeforeThemEveryReturnAndEachInputOutputCall ()
	{
		var drawn = Draw ("int add(int a, int b)", "{", "\treturn a + b;", "}", "int main()", "{", "\tprintf(\"n?\");", "\tscanf(\"%d\", &n);",
			"\tif (n > 0) cout << n;", "\telse printf(\"no\");", "\treturn add(n, n);", "}");
		Assert.Equal (new[] { "8 int add(int a, int b)", "1 return a + b;", "8 int main()", "53 printf(\"n?\");", "53 scanf(\"%d\", &n);", "3 n > 0", "53 cout << n;", "53 printf(\"no\");", "1 return add(n, n);" }, drawn.Nodes);
		Assert.Equal (new[] { "int add(int a, int b) -> return a + b;", "int main() -> printf(\"n?\");", "printf(\"n?\"); -> scanf(\"%d\", &n);", "scanf(\"%d\", &n); -> n > 0",
			"n > 0 -> cout << n;", "n > 0 -N-> printf(\"no\");", "cout << n; -> return add(n, n);", "printf(\"no\"); -> return add(n, n);" }, drawn.Links);
	}
}
