using System.Collections.Generic;
using System.Text.RegularExpressions;
using VbFlowConverter;
using Xunit;

public class FlowchartConverterTests
{
	// Runs tsolve on the lines given, joined as Windows text, and reads the script back: each node
	// as "shape text" in drawing order, each link as "from -> to" or "from -label-> to".
	static (List<string> Nodes, List<string> Links, string Script) Draw (params string[] lines)
	{
		string script = new FlowchartConverter ().tsolve (string.Join ("\r\n", lines) + "\r\n", 80);
		var texts = new List<string> ();
		var nodes = new List<string> ();
		foreach (Match n in Regex.Matches (script, "\\.shape = (\\d+)\r\naf\\.nodes\\(\\d+\\)\\.text =\"(.*)\"\r\n")) {
			texts.Add (n.Groups [2].Value.Replace ("\"& Chr(34) &\"", "\"").Replace ("\"& Chr(13) & Chr(10) &\"", "\n"));
			nodes.Add (n.Groups [1].Value + " " + texts [texts.Count - 1]);
		}
		string Text (Group g) => int.Parse (g.Value) <= texts.Count ? texts [int.Parse (g.Value) - 1] : "#" + g.Value;
		var links = new List<string> ();
		foreach (Match l in Regex.Matches (script, "af\\.addlink af\\.nodes\\((\\d+)\\),af\\.nodes\\((\\d+)\\)\r\n(?:af\\.nodes.*\\.text = \"(.*)\"\r\n)?"))
			links.Add (Text (l.Groups [1]) + (l.Groups [3].Success ? " -" + l.Groups [3].Value + "-> " : " -> ") + Text (l.Groups [2]));
		return (nodes, links, script);
	}

	[Fact]
	public void DrawsTextBeforeTheFunctionItsHeaderAndStatements ()
	{
		var (nodes, links, script) = Draw ("#include <stdio.h>", "", "int main()", "{", "\tint n;", "\tscanf(\"%d\", &n);", "\treturn 0;", "}");
		Assert.Equal (new[] { "1 #include <stdio.h>\n", "8 int main()", "1 int n;", "53 scanf(\"%d\", &n);", "1 return 0;" }, nodes);
		Assert.Equal (new[] { "int main() -> int n;", "int n; -> scanf(\"%d\", &n);", "scanf(\"%d\", &n); -> return 0;" }, links);
		Assert.StartsWith ("af.nodes.add(1000,1000,2400,1200).shape = 1\r\naf.nodes(1).text =", script);
		Assert.Contains ("af.nodes(1).drawstyle = 2\r\n", script);
	}
}
