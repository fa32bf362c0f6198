/*
 * Converts C-style source text into a script of lines that add shaped, coloured nodes and the
 * links between them, returned as one string. tsolve stores the text as a char array and passes
 * the whole range to solve, which walks it recursively. In "normal" mode solve finds each function
 * header and the text before it. In "scan" mode it reads each statement's first word and picks a
 * case for input/output calls, if/else, for, return or any other statement. Each statement becomes
 * a node through draw, which numbers nodes from 1 and places them on a row and column grid through
 * transform; link joins node numbers but skips pairs recorded by del. All state lives in shared
 * fields, so node numbers, rows, columns and the suppressed-link stack carry from call to call,
 * with node lines gathered in drawnode and link lines in drawlink.
 */
using System;

namespace VbFlowConverter
{
	public class FlowchartConverter
	{
    /// <summary>
    /// Filled by tsolve; every start and end index passed between solve, draw and elseform points
    /// into this array.
    /// </summary>
    private char[] code; //The C code
    /// <summary>
    /// Set by solve in "normal" mode to the last '(' before a function's opening brace; the
    /// function name is read from the letters just before it.
    /// </summary>
    private int paren; //Location of '('
    /// <summary>
    /// One name per function header found, with ftop as its fill count; the "return" case compares
    /// the word after return against these names.
    /// </summary>
    private string[] ftable; //The table of the user defined functions.
    /// <summary>
    /// Incremented once for each link line that link actually writes.
    /// </summary>
    private int linkcount; //The number of the links
    /// <summary>
    /// Index of the 'e' of an else found right after a then-part; elseform and the single-statement
    /// else range both start from it.
    /// </summary>
    private int elsei; //The index of "else"
    private int bottomif;
    private int bottomif2;

    /// <summary>
    /// Pairs pushed by del; link refuses to write any pair found here, which is how if/else and for
    /// stop the plain chain link between two consecutive nodes.
    /// </summary>
    private int[] delstart; //Start nodes of the links that must not be drawn.
    private int[] delend; //End nodes of the links that must not be drawn.
    private int[] info;
    private int ptop; //Top of the stack in delstart and delend.
    private string output = "";
    private int count = 0; //The length of the source string.
    /// <summary>
    /// Also the brace-matching cursor; after the match it sits one past the function body's closing
    /// '}'.
    /// </summary>
    private int bodyend = 0; //Used to find the end of a function body.
    /// <summary>
    /// Number of the last node drawn. draw increments it before writing, so the first node is 1,
    /// and callers use nodeindex + 1 to name the node the next draw will create.
    /// </summary>
    private int nodeindex = 0; //Index of the node.
    /// <summary>
    /// Set to the decision node's number each time an "if" node is drawn.
    /// </summary>
    private int preifnode = -1; //The node before the if
    private int functionindex = 0; //The number of the function nodes.
    private string drawnode = ""; //The node frame.
    private string drawlink = ""; //The links, plus at last, we get the main frame.
    /// <summary>
    /// Each case of draw appends escaped text and a closing quote, then resets this to a lone
    /// opening quote, so it is a single quoted literal between calls.
    /// </summary>
    private string content = "\""; //The node's contents
    private string func = ""; //"Function" called by main code.
    /// <summary>
    /// Number of names stored in ftable, and the next free slot.
    /// </summary>
    private int ftop = 0;
    /// <summary>
    /// row is raised before each normal, input and if node and set to 0 by predefinition and
    /// function nodes, which open a new column; transform turns row and column into coordinates.
    /// </summary>
    private int row = 1; //Node position property
    private int column = 1; //Node position property
    /// <summary>
    /// rowelse holds the latest decision node's row so the else part can restart level with it;
    /// columnelse holds the column where the latest if was read, and while column equals it draw
    /// counts nodes in rowcount.
    /// </summary>
    private int rowelse = 0;
    private int columnelse = 0;
    /// <summary>
    /// Percentage scale; transform multiplies every spacing and size by size / 100 using integer
    /// division.
    /// </summary>
    private int size = 80; //Node scale
    /// <summary>
    /// rowcount is the row an if/else resumes from once both parts are drawn; columncount grows by
    /// one or two per else and is added to column when the next function header is read, shifting
    /// later functions right.
    /// </summary>
    private int rowcount = 0;
    private int columncount = 0;
    private bool iselse = false; //Is there "else"

    public string tsolve (string main, int s)
    {
     
        // New 101-slot tables for function names and suppressed links; ptop and ftop are not reset
        // here, so they start from 0 only on a new instance.
        ftable = new string[101];
        delstart = new int[101];
        delend = new int[101];
        info = new int[5];
        code = main.ToCharArray ();
        //Turn the string to char
        //Get the length.
        size = s;
		// On a new instance count starts at 0 and ends equal to code.Length, so solve gets the
		// range from 0 to the last index.
		foreach (char d in code)
			count = count + 1;
        solve (0, count - 1, "normal", 0, 0, 0, 0, 0, false, false, false, false); 
        // Link lines are appended after all node lines, so in the returned string every node add
        // comes before any link that names it.
        drawnode = drawnode + drawlink;
        //Record the nodes and links.
        return drawnode;
    }



    //Transform the index of the node to the position of the node
    private string transform (int r, int c)
    {
        // Rows step by 750*size/100 + 10*size + 100 and columns by 3000*size/100 + 5*size + 50,
        // both offset by 1000, with column 2 at x 1000. Example with size 80: row 1, column 2
        // gives (1000,2500,2400,1200), and column 3 moves x to 3850.
        int x, y, a, b;
        string s = "(";
        //will focus on the order and position of nodes
        y = r * (750 * size / 100 + 10 * size + 100) + 1000;
        x = (c - 2) * (3000 * size / 100 + 5 * size + 50) + 1000;
        a = 3000 * size / 100;
        b = 1500 * size / 100;
        s += x;
        s += ",";
        s += y;
        s += ",";
        s += a;
        s += ",";
        s += b;
        s += ")";
        return s;
    }

    //Similar to a data type conversion function
    private void draw (int start, int end, string method)
    {
        // Every case turns code[start..end] into one quoted literal: '\r' and '\t' are dropped,
        // while '"' and '\n' become concatenations with Chr(34) and Chr(13) & Chr(10), keeping the
        // text on one script line. The cases differ in shape, colours and how they move row and
        // column.
        switch (method) {
        case "normal": 
            // Nodes drawn in the column where the latest if was read are counted in rowcount,
            // which the if case later copies back into row.
            if (column == columnelse)
                rowcount++; 
    
            // Unlike input and if, this case does not reset content first; it relies on the
            // previous draw having left it as a lone quote.
            int i;
			for (i = start; i <= end; i++) {
				if (code [i] == '\r') {
				} else if (code [i] == '"') {
					content += "\"& Chr(34) &\"";
				} else if (code [i] == '\t') {
				} else if (code [i] == '\n') {
					content += "\"& Chr(13) & Chr(10) &\"";
				} else
					content += code [i].ToString ();
			}
            content += "\""; 
            // row moves down before the node is placed, so each normal node lands one row below
            // the previous one.
            row++;
            nodeindex++; 
            drawnode = drawnode + "af.nodes.add" + transform (row, column) + ".shape = 1\r\naf.nodes(" + nodeindex.ToString () + ").text =" + content + "\r\naf.nodes(" + nodeindex.ToString () + ").gradient =true\r\naf.nodes(" + nodeindex.ToString () + ").fillcolor=16777152\r\naf.nodes(" + nodeindex.ToString () + ").gradientcolor=12648192\r\naf.nodes(" + nodeindex.ToString () + ").drawcolor=16760832\r\n";
            content = "\"";
            break;
        case "predefinition": 
			for (i = start; i <= end; i++) {
				if (code [i] == '\r') {
				} else if (code [i] == '"') {
					content += "\"& Chr(34) &\"";
				} else if (code [i] == '\t') {
				} else if (code [i] == '\n') {
					content += "\"& Chr(13) & Chr(10) &\"";
				} else
					content += code [i].ToString ();
			}
            // A predefinition node opens a new column at row 0, the top of the grid.
            column++; 
            row = 0; 
            content += "\"";
            nodeindex++; 
            drawnode = drawnode + "af.nodes.add" + transform (row, column) + ".shape = 1\r\naf.nodes(" + nodeindex.ToString () + ").text =" + content + "\r\naf.nodes(" + nodeindex.ToString () + ").gradient =true\r\naf.nodes(" + nodeindex.ToString () + ").fillcolor=14745591\r\naf.nodes(" + nodeindex.ToString () + ").gradientcolor=8454112\r\naf.nodes(" + nodeindex.ToString () + ").drawcolor=49296\r\n"; 
            // Only predefinition nodes get this extra drawstyle line.
            drawnode = drawnode + "af.nodes(" + nodeindex.ToString () + ").drawstyle = 2\r\n";
            content = "\"";
            break;
        case "input":
            if (column == columnelse)
                rowcount++; 
            content = "\"";
			for (i = start; i <= end; i++) {
				if (code [i] == '\r') {
				} else if (code [i] == '"') {
					content += "\"& Chr(34) &\"";
				} else if (code [i] == '\t') {
				} else if (code [i] == '\n') {
					content += "\"& Chr(13) & Chr(10) &\"";
				} else
					content += code [i].ToString ();
			}
            row++; 
            content += "\"";
            nodeindex++; 
            drawnode = drawnode + "af.nodes.add" + transform (row, column) + ".shape = 53\r\naf.nodes(" + nodeindex.ToString () + ").text =" + content + "\r\naf.nodes(" + nodeindex.ToString () + ").gradient =true\r\naf.nodes(" + nodeindex.ToString () + ").fillcolor=16761087\r\naf.nodes(" + nodeindex.ToString () + ").gradientcolor=14713087\r\naf.nodes(" + nodeindex.ToString () + ").drawcolor=16744672\r\n"; 
            content = "\"";
            break;
        case "if":
            if (column == columnelse)
                rowcount++;
            content = "\""; 
			for (i = start; i <= end; i++) {
				if (code [i] == '\r') {
				} else if (code [i] == '"') {
					content += "\"& Chr(34) &\"";
				} else if (code [i] == '\t') {
				} else if (code [i] == '\n') {
					content += "\"& Chr(13) & Chr(10) &\"";
				} else
					content += code [i].ToString ();
			}
            content += "\""; 
            nodeindex++; 
            row++; 
            // The if case in solve puts row back to rowelse before drawing the else part, so the
            // else part starts beside the then-part.
            rowelse = row; 
            preifnode = nodeindex; 
            drawnode = drawnode + "af.nodes.add" + transform (row, column) + ".shape = 3\r\naf.nodes(" + nodeindex.ToString () + ").text =" + content + "\r\naf.nodes(" + nodeindex.ToString () + ").gradient =true\r\naf.nodes(" + nodeindex.ToString () + ").fillcolor=14743551\r\naf.nodes(" + nodeindex.ToString () + ").gradientcolor=57599\r\naf.nodes(" + nodeindex.ToString () + ").drawcolor=4254207\r\n";
            content = "\"";
            break;
        case "function":
			if (column==columnelse)
				rowcount++;
			for (i = start; i <= end; i++) {
				if (code [i] == '\r') {
				} else if (code [i] == '\t') {
				} else if (code [i] == '"') {
					content += "\"& Chr(34) &\"";
				} else if (code [i] == '\n') {
					content += "\"& Chr(13) & Chr(10) &\"";
				} else
					content += code [i].ToString ();
			}
			// Each function header starts a new column at row 0; its body's nodes then run down
			// that column.
			column++;
			row = 0;
			content += "\"";
			nodeindex++;
			functionindex++;
			drawnode = drawnode + "af.nodes.add" + transform (row, column) + ".shape = 8\r\naf.nodes(" + nodeindex.ToString () + ").text =" + content + "\r\naf.nodes(" + nodeindex.ToString () + ").gradient =true\r\naf.nodes(" + nodeindex.ToString () + ").fillcolor=16771552\r\naf.nodes(" + nodeindex.ToString () + ").gradientcolor=16761024\r\naf.nodes(" + nodeindex.ToString () + ").drawcolor=16765120\r\n";
			content = "\"";
			break;
        }
    }
        
    //just connect
    private void link (int start, int end, string txt)
    {
        int i;
        //A link that was abandoned is not drawn
        bool abandoned = false;
		// Searches slots 0 through ptop for the exact (start, end) pair; matching is directional,
		// so a suppressed (3, 4) does not block (4, 3).
		for (i = 0; i <= ptop; i++) {
			if (start == delstart [i] && end == delend [i]) {
				abandoned = true;
				break;
			}
		}
        if (!abandoned) {
            linkcount++;
            drawlink = drawlink + "af.addlink af.nodes(" + start.ToString () + "),af.nodes(" + end.ToString () + ")\r\n";
            // The label line addresses the start node's link at position links.count and is
            // written straight after the addlink line it labels; in this class only "N" is ever
            // passed as a label.
            if (txt != "") {
                drawlink = drawlink + "af.nodes(" + start.ToString () + ").links" + "(af.nodes(" + start.ToString () + ").links.count).text = \"" + txt + "\"\r\n";
            }
        }
    }

    //Because of the goto and continue key words and what so ever,some code have to be abandoned which may cause duplicate.
    //If a code only appears once,it should not cause duplicate.
    //But it does,so I try to avoid this problem.This function is trying to control a little.
    private void del (int start, int end)
    {
        // Pairs are pushed onto arrays of 101 slots that double when full. link also reads the slot
        // at ptop, so one slot past the top is kept free.
        if (ptop + 1 >= delstart.Length) {
            Array.Resize (ref delstart, delstart.Length * 2);
            Array.Resize (ref delend, delend.Length * 2);
        }
        // ptop++ stores at the old top and then moves it, so delend is written at ptop - 1, the
        // same slot.
        delstart [ptop++] = start; //Add to stack
        delend [ptop - 1] = end;
    }

    //The else part's form is its first word: the index of its '{', of the 'i' of "if", or else of the
    //';' that ends its statement.
    private int elseform (int elsei, int end)
    {
        // Skips the four letters of "else" and any whitespace after them.
        int c = elsei + 4;
        while (code [c] == ' ' || code [c] == '\r' || code [c] == '\n' || code [c] == '\t')
            c++;
        // The letter test keeps a word such as "ifx" from counting as an else-if.
        if (code [c] == '{' || code [c] == 'i' && code [c + 1] == 'f' && !char.IsLetter (code [c + 2]))
            return c;
        // Otherwise the else has a single statement; the scan stops at end if no ';' comes first.
        while (c < end && code [c] != ';')
            c++;
        return c;
    }

    //Begin!
    //It is gross to care about make sure every start is less than the end.
    //You need to note the structure.
    private int solve (int start, int end, string method, int bif, int belse, int bfor, int bwhile, int ifposition, bool duringif, bool duringelse, bool duringfor, bool duringwhile)
    {
        // solve reads code[start..end] in the mode given by method and returns i, which each
        // caller stores to continue the chain. "scan" draws the first statement of the range and
        // then calls itself on the rest, so every statement adds one level of recursion. m is the
        // decision node that the next "N" link or loop edge leaves from.
        int i;
        int j;
        int k;
        int l;
        int m;
        bool inif;
        bool infor;
        bool inelse;
        int c;
        int num;
        int brace;
        int prevline;
        int headline;
        bool found;
        bool isheader;
        bool hasline;
        bool notempty;
        bool nonblank;
        int g;
        int firstsemi;
        int secondsemi;
        bool elsefound;
        bool isword;
        string westring;
        int westart;
        int weend;
        int westend;
        int retstart;
        int retend;
        // An empty range (start equal to or past end) draws nothing and hands back the incoming
        // value unchanged.
        if (start >= end)
            return bif;
        
        // i, j, k and l carry the last node drawn inside an if branch, an else branch, a for and a
        // while. Which one is updated depends on which of inif, inelse, infor or inwhile is set.
        i = bif;
        j = belse;
        k = bfor;
        l = bwhile;
        m = ifposition;
        inif = duringif;
        infor = duringfor;
        inelse = duringelse;
        bool inwhile = duringwhile;
        //Reading....
        switch (method) {
        // A range with no '{' holds no function body, so nothing is drawn.
        case "normal": 
            brace = 0;
            prevline = 0;
            headline = 0;
            found = false; 
    
            for (c = start; c <= end; c++) {
                if (code [c] == '{') {
                    brace = c;
                    found = true;
                    break;
                }
            }
            if (!found) {
                return i;
            }
            // The brace opens a function only when the first non-blank character before it is ')',
            // or only blanks lie before it; any other brace is skipped and the search resumes
            // after it.
            isheader = true;
            for (c = brace - 1; c >= start; c--) {
                if (code [c] == ')') {
                    break;
                }
                if (code[c] != ' ' && code[c] !=	'\r'	&&	code[c]	!=	'\n'	&&	code[c]	!='\t')	{
                    isheader = false;
                    break;
                }
            }
            if (!isheader) {
                i = solve (brace + 1, end, "normal", i, j, k, l, m, inif, inelse, infor, inwhile);
                return i;
            }

            for (c = brace - 1; c >= start; c--) {
                if (code [c] == '(') {
                    paren = c;
                    break;
                }
            }
            // The name is the unbroken run of ASCII letters just before '('; digits and '_' end
            // the run, so for "my_func(" only "func" is stored.
            int namestart=-1;
            for (c=paren-1;c>=start;c--)
            {
                if (code[c]<='Z'&&code[c]>='A'||code[c]>='a'&&code[c]<='z')
                {
                    namestart=c;
                }
                else
                {
                    break;
                }
            }
            if (namestart!=-1)
            {
                for (c=namestart;c<paren;c++)
                    func=func+code[c];
                ftable[ftop++]=func;
                func="";
            }
            // headline is the newline before the line holding '{' and prevline the newline before
            // that; with '{' on its own line under "int main()", the text between them is that
            // header line.
            for (c = brace - 1; c >= start; c--) {
                if (code [c] == '\n') {
                    headline = c;
                    break;
                }
            }
            hasline = false;
            for (c = headline - 1; c >= start; c--) {
                if (code [c] == '\n') {
                    prevline = c;
                    hasline = true;
                    break;
                }
            }
            // With no earlier newline the header starts at start, so prevline is placed one before
            // it.
            if (!hasline)	prevline=start - 1; 
            // Shifts this function right by the columns earlier else parts claimed.
            column = column + columncount;

            if (hasline) {
                notempty = false;
                // Everything before the header line, stopping at prevline - 2 to leave out its
                // line ending, becomes one predefinition node if it is not blank.
                for (c = start; c <= prevline - 2; c++) {
                    if (code [c] != ' ' && code [c] != '\r' && 	code [c]!='\n'	&&	code [c] != '\t') {
                        notempty = true;
                        break;
                    }
                }
                if (notempty) {
                    draw (start, prevline - 2, "predefinition");
                }
            }
            bodyend = brace + 1;

            num = 1;
            // Brace matching runs from the character after '{' until the count returns to 0.
            // bodyend then sits one past the matching '}', and g is that '}'. An unbalanced body
            // runs past the end of the array.
            while(num!=0){
                if(code[bodyend]=='{')
                    num++;
                else if(code[bodyend]=='}')
                    num--;
                bodyend++;
            }
            g=bodyend-1;

            // The header node gets no incoming link; the body's first node links to it through the
            // chain link(nodeindex - 1, nodeindex).
            draw (prevline + 1, headline - 1, "function");
            i = solve (brace + 1, g - 1, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
            // Resumes at g + 3, skipping the two characters after '}' (its "\r\n" when the line
            // ends that way), to look for the next function.
            i =	solve (g + 3, end, "normal", i, j, k, l, m, inif, inelse, infor, inwhile);

            break;
        case "scan": 
            // The first word starts at the first letter or '_' and continues over letters only,
            // leaving westart one past the word; reaching end in either loop leaves the range
            // undrawn.
            westring = "";
            westart = 0;
            weend = 0;
            for (c = start; c <= end; c++) {
                if (c == end)
                    return i;
                if (code [c] <= 'Z' && code [c] >= 'A' || code [c] >= 'a' && 	code [c] <= 'z' || code [c] == '_') {
                    westring += code [c];
                    westart = c;
                    break;
                }
            }
            for (c = westart + 1; c <= end; c++) {
                if (c == end)
                    return i;
                if (code [c] <= 'Z' && code [c] >= 'A' || 
                       code [c] >= 'a' && code [c] <= 'z') {
                    westring += code [c];
                } else {
                    westart = c;
                    break;
                }
            }


            // Keyword cases draw from the keyword's first character, westart minus the word
            // length, through the next ';' as an input node; a statement with no ';' before end is
            // dropped.
            switch (westring) {

                    //The prediction is from here
                case "cin": 
                    for (c = westart; c <= end; c++) {
                        if (c == end && code [c] != ';')
                            return i;
                        if (code [c] == ';') {
                            weend = c;
                            break;
                        }
                    }
                    // westart - 3 is the 'c' of "cin".
                    draw (westart - 3, weend, "input");
                    // Records the node in the variable of the enclosing block kind, then chains it
                    // to the node drawn just before it.
                    if (inif) {
                        i = nodeindex;
                    } else if (inelse) {
                        j = nodeindex;
                    } else if (infor) {
                        k = nodeindex;
                    } else if (inwhile) {
                        l = nodeindex;
                    }

                    link (nodeindex - 1, nodeindex, "");
                    // The rest after the ';' is scanned next, and its return value becomes this
                    // call's i.
                    i = solve (weend + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                    break;
                case "getchar":
                    for (c = westart; c <= end; c++) {
                        if (c == end && code [c] != ';')
                            return i;
                        if (code [c] == ';') {
                            weend = c;
                            break;
                        }
                    }
                    // 7 is the length of "getchar".
                    draw (westart - 7, weend, "input");

                    if (inif) {
                        i = nodeindex;
                    } else if (inelse) {
                        j = nodeindex;
                    } else if (infor) {
                        k = nodeindex;
                    } else if (inwhile) {
                        l = nodeindex;
                    }

                    link (nodeindex - 1, nodeindex, "");
                    i = solve (weend + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                    break;
                case "scanf":
                    for (c = westart; c <= end; c++) {
                        if (c == end && code [c] != ';')
                            return i;
                        if (code [c] == ';') {
                            weend = c;
                            break;
                        }
                    }
                    // 5 is the length of "scanf".
                    draw (westart - 5, weend, "input");

                    if (inif) {
                        i = nodeindex;
                    } else if (inelse) {
                        j = nodeindex;
                    } else if (infor) {
                        k = nodeindex;
                    } else if (inwhile) {
                        l = nodeindex;
                    }

                    link (nodeindex - 1, nodeindex, "");
                    i = solve (weend + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                    break;

                case "fscanf":
                // fscanf and printf both have 6 letters, so one offset serves both.
                case "printf":
                    for (c = westart; c <= end; c++) {
                        if (c == end && code [c] != ';')
                            return i;
                        if (code [c] == ';') {
                            weend = c;
                            break;
                        }
                    }
                    draw (westart - 6, weend, "input");

                    if (inif) {
                        i = nodeindex;
                    } else if (inelse) {
                        j = nodeindex;
                    } else if (infor) {
                        k = nodeindex;
                    } else if (inwhile) {
                        l = nodeindex;
                    }

                    link (nodeindex - 1, nodeindex, "");
                    i = solve (weend + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                    break;

                case "cout":
                    for (c = westart; c <= end; c++) {
                        if (c == end && code [c] != ';')
                            return i;
                        if (code [c] == ';') {
                            weend = c;
                            break;
                        }
                    }
                    // 4 is the length of "cout".
                    draw (westart - 4, weend, "input");

                    if (inif) {
                        i = nodeindex;
                    } else if (inelse) {
                        j = nodeindex;
                    } else if (infor) {
                        k = nodeindex;
                    } else if (inwhile) {
                        l = nodeindex;
                    }

                    link (nodeindex - 1, nodeindex, "");
                    i = solve (weend + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                    break;
                //printf set input type,i think this is acceptable.
                case "fprintf":
                    for (c = westart; c <= end; c++) {
                        if (c == end && code [c] != ';')
                            return i;
                        if (code [c] == ';') {
                            weend = c;
                            break;
                        }
                    }
                    // 7 is the length of "fprintf".
                    draw (westart - 7, weend, "input");

                    if (inif) {
                        i = nodeindex;
                    } else if (inelse) {
                        j = nodeindex;
                    } else if (infor) {
                        k = nodeindex;
                    } else if (inwhile) {
                        l = nodeindex;
                    }

                    link (nodeindex - 1, nodeindex, "");
                    i = solve (weend + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                    break;
                case "if":
                    // Nodes drawn from now on in this column count toward rowcount.
                    columnelse = column;
                    for (c = westart; c <= end; c++) {
                        if (c == end)
                            return i;
                        if (code [c] == '(') {
                            westart = c;
                            break;
                        }
                    }

                    // weend ends one past the ')' matching the first '(', counting nested
                    // parentheses; the text between them becomes the decision node.
                    weend = westart + 1; 

                    num = 1;
                    while(num!=0){
                        if(code[weend]=='(')
                            num++;
                        else if(code[weend]==')')
                            num--;
                        weend++;
                    }
                    draw (westart + 1, weend - 2, "if");
                    // m keeps the decision node so the "N" link leaves from it; i is set to it as
                    // well, so an empty then-part leaves i on the decision node.
                    m = nodeindex;
                    i = nodeindex;
                    link (nodeindex - 1, nodeindex, "");

                    // The then-part counts as braced when '{' comes before any ';'.
                    for (c = weend; c <= end; c++) {
                        if (code [c] == '{' || code [c] == ';') {
                            westart = c;
                            break;
                        }
                    }

					if (code [westart] == '{') {
						// weend ends one past the matching '}', so weend - 2 is the last character
						// inside the block.
						num = 1;
						weend = westart + 1;
						while (num != 0) {
							if (code [weend] == '{')
								num++;
							else if (code [weend] == '}')
								num--;
							weend++;
						}
						// inif routes each then-part node into i.
						inif = true;
						i = solve (westart + 1, weend - 2, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
						inif = false;

						iselse = false; 
						for (c = weend; c <= end; c++) {
							// The else belongs to this if only when it is the next word after the
							// then-block. It reads c + 3, so it needs three characters after c to exist.
							if (code [c] == 'e' && code [c + 1] == 'l' && code [c + 2] == 's' && code [c + 3] == 'e') {
								elsei = c;
								iselse = true;
								break;
							}
							if (code [c] != ' ' && code [c] != '\r' && code [c] != '\n' && code [c] != '\t')
								break;
						}
						// No else: the decision node's "N" link points at nodeindex + 1, the next
						// node the rest of the range will draw, so it is written before that node
						// exists.
						if (!iselse) {
							link (m, nodeindex + 1, "N");
							i = solve (weend, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							return i;
						}
						// The else part starts back on the decision node's row, one column to the
						// right.
						row = rowelse;
						column = column + 1;
						westart = elseform (elsei, end);
						j = nodeindex + 1;
						if (code [westart] == '{') { 
							num = 1;
							weend = westart + 1;
							while (num != 0) {
								if (code [weend] == '{')
									num++;
								else if (code [weend] == '}')
									num--;
								weend++;
							}
							row = rowelse;
							inelse = true;

							del (nodeindex, nodeindex + 1); //Avoid blocking.get more details in del()                        
							link (m, nodeindex + 1, "N"); 
							// j starts at the then-part's last node; else-part nodes overwrite it
							// as they are drawn.
							j = nodeindex; 
							i = solve (westart + 1, weend - 2, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							inelse = false; 
							// Inside the else part statements record into j, so i normally still
							// names the then-part's last node; this joins it to the first node
							// after the whole if/else, while the else part's last node reaches
							// that node through the ordinary chain link.
							link (i, nodeindex + 1, "");

							// Later statements return to the if's column, while columncount keeps
							// the used column for later functions.
							column = column - 1;
							columncount = columncount + 1;

							i = solve (weend, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);

						} else if (code [westart] == 'i') { //Else if
							row = rowelse;
							columncount = columncount + 1;
							// Scanning from westend, the 'i' of the inner if, lets the "if" case
							// handle it recursively within its own then-part; the result goes to
							// j, and columncount grows here and again afterwards, two columns per
							// else-if.
							westend = westart;
							for (c = westart; c <= end; c++) {
								if (code [c] == '{' || code [c] == ';') {
									westart = c;
									break;
								}
							}
							if (code [westart] == '{') {

								num = 1;
								weend = westart + 1;
								while (num != 0) {
									if (code [weend] == '{')
										num++;
									else if (code [weend] == '}')
										num--;
									weend++;
								}
								del (nodeindex, nodeindex + 1); 
								link (m, nodeindex + 1, "N");
								inelse = true;
								j = solve (westend, weend - 2, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
								inelse = false;
								link (i, nodeindex + 1, "");
								column = column - 1;
								columncount = columncount + 1;
								i = solve (weend, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							} else if (code [westart] == ';') { 

								// Same steps as the braced else-if, with the inner if's range
								// ending at its ';' and scanning resuming after it.
								del (nodeindex, nodeindex + 1);
								link (m, nodeindex + 1, "N");
								inelse = true;
								j = solve (westend, westart, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
								inelse = false;
								link (i, nodeindex + 1, "");
								column = column - 1;
								columncount = columncount + 1;
								i = solve (westart + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);

							}

						} else {
							//else
							row = rowelse; 
							del (nodeindex, nodeindex + 1);

							link (m, nodeindex + 1, "N");
							inelse = true;
							// Single-statement else: the range runs from just after "else" to its
							// ';', and scanning resumes past that ';'.
							i = solve (elsei + 4, westart, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							inelse = false;
							link (i, nodeindex + 1, "");

							column = column - 1;
							columncount = columncount + 1;
							i = solve (westart + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
						}
						// Runs after the rest of the range has already been drawn, so the reset
						// row only affects drawing that resumes in the callers.
						row = rowcount;
					} else { //if pression has only one line.
						inif = true;
						// Unbraced then-part: the range from after ')' to the first ';' holds one
						// statement.
						i = solve (weend, westart, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
						inif = false;

						elsefound = false; 
						// The else test starts one past that statement's ';'.
						for (c = westart + 1; c <= end; c++) {
							if (code [c] == 'e' && code [c + 1] == 'l' && code [c + 2] == 's' && code [c + 3] == 'e') {
								elsei = c;
								elsefound = true; 
								break;
							}
							if (code [c] != ' ' && code [c] != '\r' && code [c] != '\n' && code [c] != '\t')
								break;
						}
						if (!elsefound) {//no else
							link (m, nodeindex + 1, "N");
							i = solve (westart + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							return i;
						}
						row = rowelse;
						column = column + 1;
						westart = elseform (elsei, end);
						j = nodeindex + 1; //Prediction
						if (code [westart] == '{') { //if and else all {} code
							num = 1;
							weend = westart + 1;
							while (num != 0) {
								if (code [weend] == '{')
									num++;
								else if (code [weend] == '}')
									num--;
								weend++;
							}
							row = rowelse;
							inelse = true;
							// Suppresses the chain link from the then-part's last node to the else
							// part's first node, as in the braced then-part.
							del (nodeindex, nodeindex + 1);
							link (m, nodeindex + 1, "N");
							j = nodeindex;
							i = solve (westart + 1, weend - 2, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							inelse = false;
							link (i, nodeindex + 1, "");
							column = column - 1;
							columncount = columncount + 1;
							i = solve (weend, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
						} else if (code [westart] == 'i') { //Else if
							row = rowelse;
							columncount = columncount + 1;
							westend = westart;
							for (c = westart; c <= end; c++) {
								if (code [c] == '{' || code [c] == ';') {
									westart = c;
									break;
								}
							}
							if (code [westart] == '{') {

								num = 1;
								weend = westart + 1;
								while (num != 0) {
									if (code [weend] == '{')
										num++;
									else if (code [weend] == '}')
										num--;
									weend++;
								}
								del (nodeindex, nodeindex + 1);
								link (m, nodeindex + 1, "N");
								inelse = true;
								j = solve (westend, weend - 2, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
								inelse = false;
								link (i, nodeindex + 1, "");
								column = column - 1;
								columncount = columncount + 1;
								i = solve (weend, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							} else if (code [westart] == ';') { 
								del (nodeindex, nodeindex + 1);
								link (m, nodeindex + 1, "N");
								inelse = true;
								j = solve (westend, westart, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
								inelse = false;
								link (i, nodeindex + 1, "");
								column = column - 1;
								columncount = columncount + 1;
								i = solve (westart + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							}

						} else {
							//else
							row = rowelse;
							del (nodeindex, nodeindex + 1);
							link (m, nodeindex + 1, "N");
							inelse = true;
							i = solve (elsei + 4, westart, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							inelse = false;
							link (i, nodeindex + 1, "");
							column = column - 1;
							columncount = columncount + 1;
							i = solve (westart + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
						}
						// As in the braced branch, this row reset only affects drawing in the
						// callers.
						row = rowcount;
					}

                    
                    break;
                case "for":
                    // Finds the '(' after "for" and its matching ')', leaving weend one past it.
                    for (c = westart; c <= end; c++) {
                        if (c == end) {
                            return i;
                        }
                        if (code [c] == '(') {
                            westart = c;
                            break;
                        }
                    }
                    weend = westart + 1; 
                    num = 1;
                    while(num!=0){
                        if(code[weend]=='(')
                            num++;
                        else if(code[weend]==')')
                            num--;
                        weend++;
                    } 
                    // On the first ';' both tests fire, and each later ';' moves secondsemi, so
                    // secondsemi ends on the last ';' inside the parentheses. For
                    // "for(i=0;i<n;i++)" at offset 0 they are 7 and 11, giving init "i=0",
                    // condition "i<n" and increment "i++" at 12 through 14.
                    firstsemi = -1; 
                    secondsemi = -1; 
    
                    for (c = westart; c < weend; c++) {
                        if (code [c] == ';' && firstsemi == -1)
                            firstsemi = c; 
                        if (code [c] == ';' && firstsemi != -1)
                            secondsemi = c;
					
                    }
                    // The init part becomes a normal node only if a character other than space,
                    // '\r' or '\n' lies before the first ';'.
                    nonblank = false;
                    if (firstsemi - westart > 1) {
                        for (c = westart + 1; c <= firstsemi - 1; 	c++) {
                            if (code [c] != ' ' && code [c] != '\r'	&&	code[c]	!=	'\n') {
                                nonblank = true;
                                break;
                            }
                        }
                    }
                    if (nonblank) {
                        draw (westart + 1, firstsemi - 1, "normal");
                        link (nodeindex - 1, nodeindex, "");
                    }

                    nonblank = false;
                    if (secondsemi - firstsemi > 1) {
                        for (c = firstsemi + 1; c <= secondsemi - 1; c++) {
                            if (code [c] != ' ' && code [c] != '\r'	&&	code[c]	!=	'\n') {
                                nonblank = true;
                                break;
                            }
                        }
                    }
                    // The condition becomes a decision node and m moves to it; a blank condition
                    // leaves m as it came in.
                    if (nonblank) {
                        draw (firstsemi + 1, secondsemi - 1, "if");
                        link (nodeindex - 1, nodeindex, "");
                        m = nodeindex;
                    }

                    // g is two past ')', so g - 3 is the last character of the increment.
                    g = weend + 1; 

                    for (c = weend; c <= end; c++) {
                        if (code [c] == '{' || code [c] == ';') {
                            weend = c;
                            break;
                        }
                    }
                    // A braced body is scanned up to its matching '}', a single-statement body up
                    // to its ';'. Both are followed by the increment, then by the rest after them.
                    westart = g - 1;
                    // This brace match advances before testing, so weend stops on the matching '}'
                    // itself rather than one past it.
                    if (code [weend] == '{') {
                        westart = weend + 1;
                        num = 1;
                        while (num != 0) {
                            weend++;
                            if (code [weend] == '{')
                                num++;
                            else if (code [weend] == '}')
                                num--;
                        }
                    }
                    // With a single-statement body westart is one past ')' and weend its ';'.
                    if (code [weend] == '}' || code [weend] == ';') {
                        i = solve (westart, weend, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                        
                        nonblank = false;
                        // g - 2 is ')', so the test asks for at least one character between the
                        // last ';' and ')'.
                        if (g - 2 - secondsemi > 1) {
                            for (c = secondsemi + 1; c <= g - 3; c++) {
                                if (code [c] != ' ' && code [c] != '\r' && code[c] != '\n') {
                                    nonblank = true;
                                    break;
                                }
                            }
                        }
                        // With an increment, the body's last node links to the increment node, the
                        // increment links back to m, and m's "N" link points to the node after the
                        // loop; del stops the increment chaining straight into that node. A blank
                        // increment writes none of these loop edges.
                        if (nonblank) {
                            draw (secondsemi + 1, g - 3, "normal");
                            del (nodeindex, nodeindex + 1);
                            link (nodeindex - 1, nodeindex, "");
                            link (nodeindex, m, "");
                            link (m, nodeindex + 1, "N");
                        }
//End of for,scan again
                        i = solve (weend + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
                    }
                    break;
                    
                case "return":
                    // westart is one past "return"; the next word, if any, is compared with the
                    // stored function names.
                    isword = false;
                    westring = "";
                    retstart = westart;
                    for (c = westart; c <= end; c++) {
                        if (code [c] <= 'Z' && code [c] >= 'A' || 	code [c] >= 'a' 
                               && code [c] <= 'z' || code [c] == '_') {
                            westart = c;
                            westring +=	code [c];
                            isword = true;
                            break;
                        }
                    }
                    if (isword) {
                        for (c = westart + 1; c <= end; c++) {
                            if (code [c] <= 'Z' && code [c] >= 'A' || code [c] >= 'a' && code [c] <= 'z') {
                                westring += code [c];
                            } else {
                                westart = c;
                                break;
                            }
                        }
                        // A return whose word matches a recorded function name is drawn through its
                        // ';' here. Every other return is drawn through its ';' below.
                        for (c = 0; c <= ftop - 1; c++) {
                            if (westring == ftable [c]) {
                                for (retend = retstart; retend <= end; retend++) {
                                    if (code [retend] == ';') {
                                        draw (retstart - 6, retend, "normal");
                                        link (nodeindex - 1, nodeindex, "");
                                        return i;
                                    }
                                }
                            }
                        }
                    }
                    // The node runs from the 'r' of return (retstart - 6) to the ';'. Returning
                    // here skips the rest of the range, so statements after a return in the same
                    // block are not drawn.
                    for (c = retstart; c <= end; c++) {
                        if (code [c] == ';') {
                            draw (retstart - 6, c, "normal");
                            link (nodeindex - 1, nodeindex, "");
                            return i;
                        }
                    }
                    break;
                // Any word without its own case, such as a declaration or "while", is drawn from
                // the first non-blank character of the range through the first ';' as one normal
                // node.
                default:
			        //The code here is for margin.
					westart = start;
					//continue till it's not space
					while (code[westart] == ' ' || code[westart] == '\r' || code[westart] == '\n' || code[westart] == '\t')
						westart = westart + 1;
					//Jump out;try to find ";"
					for (c = westart; c <= end; c++) {
						if (code [c] == ';') {
							draw (westart, c, "normal");
							if (inif) {
								i = nodeindex;
							} else if (inelse) {
								j = nodeindex;
							} else if (infor) {
								k = nodeindex;
							} else if (inwhile) {
								l = nodeindex;
							}
							link (nodeindex - 1, nodeindex, "");
							// After the ';' the rest is scanned; with no ';' before end the range
							// draws nothing.
							i = solve (c + 1, end, "scan", i, j, k, l, m, inif, inelse, infor, inwhile);
							return i;
						}
					}
                    //i am lucky if I ever get here.
					break;
			}
            break;
        }
        return	i;
    }


    //Retype the loop that is used to solve(normal)
    private void 转换ToolStripMenuItem_Click (object sender, EventArgs e)
    {
        // Repeats the tsolve steps on the existing code array, with no size argument. count, ptop
        // and ftop start again from 0 with their arrays. The output fields are not reset here, so
        // they keep their previous values.
        ftable = new string[101];
        delstart = new int[101];
        delend = new int[101];
        info = new int[5];
        count = 0;
        ptop = 0;
        ftop = 0;

		// code must already hold text from an earlier tsolve call; a null array throws here.
		foreach (char d in code)
			count = count + 1;
        solve (0, count - 1, "normal", 0, 0, 0, 0, 0, false, false, false, false);
        // This handler returns nothing, so the joined script stays only in drawnode.
        drawnode = drawnode + drawlink;
	}
	}
}
