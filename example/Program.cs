using System;
using System.IO;
using VbFlowConverter;

// Prints the script that draws the flowchart of the C file named by the first argument.
// The converter reads Windows text, as a text box hands it, so every line break becomes "\r\n".
string text = File.ReadAllText (args [0]).Replace ("\r\n", "\n").Replace ("\n", "\r\n");
int size = args.Length > 1 ? int.Parse (args [1]) : 80;
Console.Write (new FlowchartConverter ().tsolve (text, size));
