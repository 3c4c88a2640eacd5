using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using VenBaseGlobal;
using VenUtils;
using GalraTia.Undoable;
using GarveRo;

using static VenUtils.StringUtils;

namespace GalraTia.Import
{
   /// <summary>
   /// Represents information about a flow variable and its connections to stocks.
   /// </summary>
   internal class FlowConnections
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="FlowConnections"/> class with the specified flow information.
      /// </summary>
      /// <param name="flowInfo">The name and location of the flow variable.</param>
      public FlowConnections(VarNameWithLocation flowInfo)
      {
         FlowInfo = flowInfo;
         FromStockInfos = new List<VarNameWithLocation>();
         ToStockInfos = new List<VarNameWithLocation>();
      }

      /// <summary>
      /// Gets the flow variable name along with its entity type location.
      /// </summary>
      public VarNameWithLocation FlowInfo { get; }

      /// <summary>
      /// Gets a list of stock variable names with locations that feed into the flow.
      /// </summary>
      public List<VarNameWithLocation> FromStockInfos { get; }

      /// <summary>
      /// Gets a list of stock variable names with locations that are fed by the flow.
      /// </summary>
      public List<VarNameWithLocation> ToStockInfos { get; }
   }

   /// <summary>
   /// Represents a Vensim model and provides functionality to import and parse a Vensim model file.
   /// </summary>
   public class VensimModel
   {
      /// <summary>
      /// Represents a model document.
      /// </summary>
      private readonly ModelDocument _modelDoc;

      /// <summary>
      /// Characters used as delimiters for operators in Vensim equations.
      /// </summary>
      private readonly char[] _operatorDelims = new char[] { '+', '-', '(', ')', '<', '>', ',', '*', '/', '^', '=' };

      /// <summary>
      /// Delimiters used for subscripting in Vensim expressions.
      /// </summary>
      private readonly char[] _subscriptDelims = new char[] { '[', ']' };

      /// <summary>
      /// A regular expression object used to match and replace whitespace characters in a string.
      /// </summary>
      private readonly Regex _wsRegex = new Regex(@"\s+");

      /// <summary>
      /// Represents an array of strings containing built-in identifiers.
      /// </summary>
      private readonly string[] _builtInIdents = new string[]
      {
         "ACTIVE INITIAL", "LOOKUP EXTRAPOLATE", "LOOKUP_EXTRAPOLATE", "LOOKUP FORWARD", "LOOKUP BACKWARD",
         "Time", "INITIAL TIME", "FINAL TIME", "TIME STEP", "NOISE SEED"
      };

      /// <summary>
      /// An array of variable names to be skipped during model processing.
      /// </summary>
      private readonly string[] _skipVarNames = new string[] { "FINAL TIME", "INITIAL TIME", "SAVEPER", "TIME STEP" };

      /// <summary>
      /// A dictionary that stores the connections between flows and their corresponding stocks.
      /// The key is a <see cref="VarNameWithLocation"/> object representing the flow, and the value is a <see cref="FlowConnections"/> object representing the stocks it is connected to.
      /// </summary>
      private readonly Dictionary<VarNameWithLocation, FlowConnections> _flowConns = new Dictionary<VarNameWithLocation, FlowConnections>();

      /// <summary>
      /// Represents a collection of unique tuples containing information about references needed in the model.
      /// </summary>
      private readonly HashSet<Tuple<string, string, bool>> _neededRefs = new HashSet<Tuple<string, string, bool>>();

      public VensimModel(ModelDocument modelDoc)
      {
         _modelDoc = modelDoc;
      }

      public void ImportMdlFile(string filepath)
      {
         var modelEntType = _modelDoc.ModelObj.EntityTypeByName(_modelDoc.ModelName);
         if (modelEntType == null)
         {
            UndoableFactory.MakeOpForNewSingletonEntityType(_modelDoc, _modelDoc.ModelName).Do();
            modelEntType = _modelDoc.ModelObj.EntityTypeByName(_modelDoc.ModelName);
         }
         else
         {
            // On re-import, the attribute named after the model is removed from the existing model
            // entity type.
            modelEntType.RemoveAttribute(_modelDoc.ModelName);
         }
         modelEntType.IsSingular = true;

         using (var reader = new StreamReader(filepath))
         {
            while (!reader.EndOfStream)
            {
               var line = reader.ReadLine();
               if (line == null)
                  break;
               if (string.IsNullOrWhiteSpace(line))
                  continue;  // blank line
               if (line.StartsWith("{UTF"))
                  continue;

               if (line.Contains(":MACRO:"))
               {
                  ReadSection(reader, line, ":END OF MACRO:");
                  continue;
               }
               if (line.StartsWith("***"))
               {
                  ReadSection(reader, line, "|");
                  continue;
               }
               // A "---" line ends the equations section, and everything after it is left unread.
               if (line.Contains("---"))
                  break;

               // it must be a definition...
               var defText = line.Contains("|") ? line : JoinSectionLines(ReadSection(reader, line, "|"));

               // The test is on the first line only, so a definition whose '=' sits on a later
               // line is treated as a possible table. Failures are logged, and the import goes on
               // with the next definition.
               if (line.Contains("="))
               {
                  try
                  {
                     ProcessVariableDefinition(defText);
                  }
                  catch (Exception ex)
                  {
                     Console.WriteLine(ex);
                  }
               }
               else if (defText.Contains(@"[("))
               {
                  try
                  {
                     ProcessTableFunction(defText);
                  }
                  catch (Exception)
                  {
                     var clippedDefText = defText.Substring(0, defText.IndexOf("[("));
                     Debug.WriteLine(clippedDefText);
                  }
               }
            }
         }

         // Flows can only be converted once all definitions are read, because a flow may be
         // defined before the INTEG that names it.
         ProcessFlows();

         // Runs last because ProcessFlows and FixSubscripts both add to _neededRefs.
         CreateRefs();
      }

      private string[] ReadSection(StreamReader inStream, string firstLine, string endToken)
      {
         var sectionLines = new List<string> { firstLine };
         string readLn;

         // Lines are read until one contains endToken, or until the stream ends. The closing line
         // is included in the result.
         do
         {
            readLn = inStream.ReadLine();
            // if we hit the end of the stream, get out of loop
            if (readLn == null)
               break;

            sectionLines.Add(readLn);

         } while (!readLn.Contains(endToken));

         return sectionLines.ToArray();
      }

      private string JoinSectionLines(string[] sectionLines)
      {
         var textLines = sectionLines.Select(ln => ln.TrimStart('\t'));
         // A trailing backslash marks a continued line. It is stripped, and lines are joined with
         // no separator.
         textLines = textLines.Select(ln => ln.EndsWith(@"\") ? ln.Substring(0, ln.Length - 1) : ln);

         return string.Join("", textLines);
      }

      private void ParseDefinition(string defText, out string equation, out string units, out string description)
      {
         // A definition ends with '|'. The parts are equation ~ units ~ description, and missing
         // parts become empty strings.
         defText = defText.TrimEnd().TrimEnd('|');

         var defParts = defText.Split('~').Select(s => s.Trim()).ToArray();
         equation = defParts[0];
         units = (defParts.Length > 1) ? defParts[1] : "";
         description = (defParts.Length > 2) ? defParts[2] : "";

         // Anything from '{' onward in the equation is dropped.
         if (equation.Contains('{'))
         {
            var eqnParts = equation.Split('{');
            equation = eqnParts[0];
         }

         // A bracketed range after the units, as in "widgets [0,100]", is cut off to leave just
         // the unit name.
         var ix = units.IndexOf("[");
         if (ix > -1)
            units = units.Substring(0, ix).Trim();

         // A unit of "1" is stored as "dmnl".
         if (units == "1")
            units = "dmnl";
      }

      private void ProcessTableFunction(string tfDefText)
      {
         ParseDefinition(tfDefText, out var equation, out var units, out var description);

         var arg1Ix = equation.IndexOf("(");
         var identName = equation.Substring(0, arg1Ix).Trim();
         var parenIndex = equation.IndexOf("[(");
         var endIndex = equation.IndexOf("]", parenIndex);
         // Range text "[(x0,y0)-(x1,y1)]" is rewritten to a point list. Its first and second
         // points give the axis minimum and maximum.
         var axisMinMaxVals = TableFunction.StringToPoints(equation.Substring(parenIndex + 1, endIndex - parenIndex - 1).Replace(")-(", "),("));
         var funcArgsStr = "";
         if (endIndex != -1 && endIndex < equation.Length - 1)
            funcArgsStr = equation.Substring(endIndex + 1);
         // funcArgsStr is indexed without a length check, so a table with nothing after ']' throws
         // here. The caller catches that.
         if (funcArgsStr[0] == ',')
            funcArgsStr = funcArgsStr.Substring(1);
         if (funcArgsStr.EndsWith("))"))
            funcArgsStr = funcArgsStr.Substring(0, funcArgsStr.Length - 1);
         var xyValues = new List<VenUtils.PointD>();
         if (!string.IsNullOrWhiteSpace(funcArgsStr))
            xyValues = TableFunction.StringToPoints(funcArgsStr);

         var varWLoc = VarNameWithLocation.ParseSubscriptedVar(identName, _modelDoc.ModelObj.Name);

         var entType = _modelDoc.ModelObj.EntityTypeByName(varWLoc.EntTypeName);
         if (entType == null)
         {
            UndoableFactory.MakeOpForNewEntityType(_modelDoc, varWLoc.EntTypeName, varWLoc.AttributeList).Do();
            entType = _modelDoc.ModelObj.EntityTypeByName(varWLoc.EntTypeName);
         }

         var tableFunc = new TableFunction(varWLoc.VarName)
         {
            DataPoints = xyValues,
            UnitsIn = units,
            UnitsOut = units,
            Description = description
         };
         if (axisMinMaxVals.Count > 1)
         {
            tableFunc.XAxisMin = axisMinMaxVals[0].X;
            tableFunc.YAxisMin = axisMinMaxVals[0].Y;
            tableFunc.XAxisMax = axisMinMaxVals[1].X;
            tableFunc.YAxisMax = axisMinMaxVals[1].Y;
         }
         entType.AddItem(tableFunc);

         UpdateModelUnits(units);
      }

      private void ProcessVariableDefinition(string varDefText)
      {
         ParseDefinition(varDefText, out var equation, out var units, out var description);

         // fix up ambiguous range operator
         if (equation.Contains("=="))
         {
            equation = equation.Replace("==", "=");
         }

         var eqIdx = equation.IndexOf("=");
         var identName = equation.Substring(0, eqIdx).Trim();
         var expression = (eqIdx < equation.Length - 1) ? equation.Substring(eqIdx + 1).Trim() : "";

         if (_skipVarNames.Contains(identName, StringComparer.OrdinalIgnoreCase))
         {
            if (identName == "INITIAL TIME")
               UpdateModelUnits(units);
            return;
         }
         // Only the part before ':' is kept as the name.
         if (identName.Contains(':'))
            identName = identName.Split(':')[0];  // 'in the know' subscripts, limiting them to single dim.

         var varWLoc = VarNameWithLocation.ParseSubscriptedVar(identName, _modelDoc.ModelObj.Name);

         expression = FixExpression(expression, varWLoc.EntTypeName);

         var isInitialValue = false;
         // INITIAL marks the variable constant. The inner expression is then checked for INTEG
         // too.
         if (IsFunctionCall(expression, "INITIAL"))
         {
            isInitialValue = true;
            expression = ExtractParenContents(expression);  // INITIAL(Deaths Per Period, Deaths At Start Of Period) => Deaths Per Period, Deaths At Start Of Period
         }

         var isStock = false;
         if (IsFunctionCall(expression, "INTEG"))
         {
            isStock = true;
            expression = ExtractParenContents(expression);  // INTEG(Write Offs in Period-Bad Debts Repaid, 0) => Write Offs in Period-Bad Debts Repaid, 0
            ParseIntegParams(expression, out var inflows, out var outflows, out expression);  // Write Offs in Period-Bad Debts Repaid, 0 =>  { "Write Offs in Period" }, { "Bad Debts Repaid" }, "0"
            foreach (var fStr in inflows)
            {
               var toStock = VarNameWithLocation.ParseReferencedVar(fStr, varWLoc.EntTypeName);
               // Keyed by the flow, not the stock. One flow can feed or drain many stocks, and a
               // flow named in several INTEG equations collects all of them here.
               if (!_flowConns.ContainsKey(toStock))
                  _flowConns[toStock] = new FlowConnections(toStock);
               _flowConns[toStock].ToStockInfos.Add(varWLoc);
            }
            foreach (var fStr in outflows)
            {
               var fromStock = VarNameWithLocation.ParseReferencedVar(fStr, varWLoc.EntTypeName);
               if (!_flowConns.ContainsKey(fromStock))
                  _flowConns[fromStock] = new FlowConnections(fromStock);
               _flowConns[fromStock].FromStockInfos.Add(varWLoc);
            }
         }

         var varName = varWLoc.VarName;
         var entTypeName = varWLoc.EntTypeName;

         var entType = _modelDoc.ModelObj.EntityTypeByName(entTypeName);
         if (entType == null)
         {
            UndoableFactory.MakeOpForNewEntityType(_modelDoc, entTypeName, varWLoc.AttributeList).Do();
            entType = _modelDoc.ModelObj.EntityTypeByName(entTypeName);
         }

         var varRef = isStock ?
             new StockVariable(varName) as Variable :
             new AuxiliaryVariable(varName);
         varRef.EquationText = expression;
         varRef.IsConstant = isInitialValue;
         varRef.Units = units;
         varRef.Description = description;

         entType.AddItem(varRef);

         UpdateModelUnits(units);
      }

      private void ParseIntegParams(string integParams, out IList<string> inflows, out IList<string> outflows, out string initExpr)
      {
         // The first comma splits flows from the initial value, which keeps any commas of its own.
         var integParts = integParams.Split(new[] { ',' }, 2);
         initExpr = integParts.Length > 1 ? integParts[1].Trim() : "";

         // Splitting on '+' and '-' gives alternating sign and term tokens. A leading sign leaves
         // an empty first part, which is dropped. Otherwise an implicit "+" is inserted, so signs
         // always sit at even indexes and terms at odd ones. "A-B" becomes ["+","A","-","B"], so A
         // is an inflow and B an outflow.
         var stockEqnParts = integParts[0].SplitWithDelimiters(new[] { '+', '-' }).Select(s => s.Trim()).ToList();
         if (stockEqnParts[0] == "")
            stockEqnParts.RemoveAt(0);
         else
            stockEqnParts.Insert(0, "+");

         inflows = new List<string>();
         outflows = new List<string>();
         for (int i = 1; i < stockEqnParts.Count; i = i + 2)
         {
            if (stockEqnParts[i - 1] == "-")
               outflows.Add(stockEqnParts[i]);
            else
               inflows.Add(stockEqnParts[i]);
         }
      }

      private string ReplaceIdentifier(string expr, string oldName, string newName)
      {
         var ixs = new List<int>();
         var ix = expr.IndexOf(oldName, StringComparison.OrdinalIgnoreCase);
         while (ix != -1)
         {
            ixs.Add(ix);
            var ixNext = ix + oldName.Length;
            // Stop when the match ends the string, since IndexOf with a start index past the end
            // would throw.
            if (ixNext > expr.Length - 1) break;
            ix = expr.IndexOf(oldName, ixNext, StringComparison.OrdinalIgnoreCase);
         }

         if (!ixs.Any())
            return expr;

         // remove occurrences that ar NOT complete identifiers. easier to look around at neighboring chars rather than parse whole thing
         foreach (var ixNext in ixs.ToArray())
         {
            // check for char before ix preceded by a ws char
            var cIx = ixNext - 1;
            // Spaces are skipped before checking neighbours, because names contain spaces. "Time"
            // inside "Start Time" is therefore rejected as part of a longer identifier.
            while ((cIx > -1) && (expr[cIx] == ' '))
               cIx--;

            if (cIx > -1 && (char.IsLetterOrDigit(expr[cIx]) || expr[cIx] == '_'))
            {
               ixs.Remove(ixNext);
               continue;
            }
            // check for char after ix+oldName.Length followed by a ws chare
            cIx = ixNext + oldName.Length;
            while ((cIx < expr.Length) && (expr[cIx] == ' '))
               cIx++;

            if (cIx < expr.Length && (char.IsLetterOrDigit(expr[cIx]) || expr[cIx] == '_'))
            {
               ixs.Remove(ixNext);
               continue;
            }
         }

         if (!ixs.Any())
            return expr;

         // Replace from the last match backwards so earlier indexes stay valid when lengths
         // change.
         foreach (var ixNext in ixs.AsEnumerable().Reverse())
            expr = expr.ReplaceTextRange(ixNext, ixNext + oldName.Length - 1, newName);

         return expr;
      }

      private string FixExpression(string expr, string entTypeName)
      {
         if (expr.Equals(":NA:", StringComparison.OrdinalIgnoreCase))
            return "";

         expr = _wsRegex.Replace(expr, " ");
         expr = FixSubscripts(expr, entTypeName);

         // convert any Vensim conditional expression in the form "IF THEN ELSE" to "IfThenElse"
         expr = ReplaceIdentifier(expr, "If then else", "IfThenElse");
         expr = ReplaceIdentifier(expr, "if_then_else", "IfThenElse");
         expr = ReplaceIdentifier(expr, "ACTIVE INITIAL", "ActiveInitial");
         expr = ReplaceIdentifier(expr, "LOOKUP EXTRAPOLATE", "LookupExtrapolate");
         expr = ReplaceIdentifier(expr, "LOOKUP_EXTRAPOLATE", "LookupExtrapolate");
         expr = ReplaceIdentifier(expr, "LOOKUP FORWARD", "LookupForward");
         expr = ReplaceIdentifier(expr, "LOOKUP BACKWARD", "LookupBackward");

         // TIME, INITIAL TIME, FINAL TIME, TIME STEP, NOISE SEED
         expr = ReplaceIdentifier(expr, "Time", "Model.Time");
         expr = ReplaceIdentifier(expr, "INITIAL TIME", "Model.Initial Time");
         expr = ReplaceIdentifier(expr, "FINAL TIME", "Model.Final Time");
         expr = ReplaceIdentifier(expr, "TIME STEP", "Model.Time Step");
         expr = ReplaceIdentifier(expr, "NOISE SEED", "Model.Noise Seed");

         return expr;
      }

      private string FixSubscripts(string expression, string entTypeName)
      {
         var exprParts = expression.SplitWithDelimiters(_subscriptDelims);
         for (int i = 0; i < exprParts.Length; i++)
         {
            // Only text right after a '[' is rewritten. Commas between subscripts become '_' and
            // '!' markers are dropped, so "x[a,b!]" becomes "x[a_b]". That joined name is later
            // split on '_' into attributes in CreateRefs.
            if (i > 0 && exprParts[i - 1][0] == '[')
               exprParts[i] = exprParts[i].Replace(',', '_').Replace("!", "");
         }
         expression = string.Join("", exprParts);

         var tokParts = expression.SplitWithDelimiters(_operatorDelims);
         // Step by 2 because SplitWithDelimiters returns operand and delimiter tokens in turn, so
         // even indexes hold operands.
         for (int i = 0; i < tokParts.Length; i = i + 2)
         {
            if (tokParts[i].Contains(_subscriptDelims[0]))
            {
               var delimIset = tokParts[i].IndexOf(_subscriptDelims[0]);
               var delimIend = tokParts[i].IndexOf(_subscriptDelims[1]);
               if (delimIset >= 1 && delimIend >= delimIset)
               {
                  var baseName = tokParts[i].Substring(0, delimIset);
                  var refName = tokParts[i].Substring(delimIset + 1, delimIend - (delimIset + 1));
                  // A subscript naming the variable's own entity type is simply dropped. Any other
                  // subscript becomes a dotted reference, and a reference need with attributes is
                  // recorded.
                  if (refName == entTypeName)
                     tokParts[i] = baseName;
                  else
                  {
                     tokParts[i] = refName + "." + baseName;
                     _neededRefs.Add(Tuple.Create(entTypeName, refName, true));
                  }
               }
            }
            else if (entTypeName != _modelDoc.ModelObj.Name && !string.IsNullOrWhiteSpace(tokParts[i]))
            {
               // In a non-model entity type, a bare identifier that is not followed by '(' and is
               // not a built-in gets qualified with the model name. The spaces around it stay.
               var ident = tokParts[i].Trim();
               if (char.IsLetter(ident[0]) || ident[0] == '_')
                  if (i >= tokParts.Length - 1 || tokParts[i + 1][0] != '(')  // not a function call
                     if (!_builtInIdents.Contains(ident, StringComparer.OrdinalIgnoreCase))
                        tokParts[i] = tokParts[i].Replace(ident, _modelDoc.ModelObj.Name + "." + ident);
            }
         }

         return string.Join("", tokParts);
      }

      private void ProcessFlows()
      {
         Func<GarveRo.EntityType, VarNameWithLocation, string> makeQualifiedName =
               (entType, stockInfo) =>
               {
                  if (entType.Name == stockInfo.EntTypeName)
                     return stockInfo.VarName;

                  _neededRefs.Add(Tuple.Create(entType.Name, stockInfo.EntTypeName, false));
                  return stockInfo.EntTypeName + "." + stockInfo.VarName;
               };

         foreach (var flowConn in _flowConns.Values)
         {
            var flowInfo = flowConn.FlowInfo;
            var fromStocks = flowConn.FromStockInfos;
            var toStocks = flowConn.ToStockInfos;

            var entType = _modelDoc.ModelObj.EntityTypeByName(flowInfo.EntTypeName);
            if (entType != null)
            {
               var varRef = entType.GetVariable(flowInfo.VarName);
               if (varRef != null)
               {
                  var flowVar = new FlowVariable(varRef.Name)
                  {
                     EquationText = varRef.EquationText,
                     Units = varRef.Units,
                     Description = varRef.Description
                  };
                  if (fromStocks.Any())
                     flowVar.FromStock = makeQualifiedName(entType, fromStocks[0]);
                  if (toStocks.Any())
                     flowVar.ToStock = makeQualifiedName(entType, toStocks[0]);

                  // The auxiliary created while reading the definition is swapped for a
                  // FlowVariable under the same name. The equation, units and description carry
                  // over.
                  entType.RemoveVariable(varRef.Name);
                  entType.AddItem(flowVar);

                  // for now, any additional stocks that are fed into this flow need to be handled with a new flow var with same equation txt
                  var nrFlowVars = Math.Max(fromStocks.Count, toStocks.Count);
                  // Loop starts at 1 because index 0 of each stock list is already wired to
                  // flowVar. With 3 from-stocks and 1 to-stock, nrFlowVars is 3, so two extra
                  // flows are added and only the first flow has a ToStock.
                  for (int stockIx = 1; stockIx < nrFlowVars; stockIx++)
                  {
                     // Extra flows take their equation from the first flow's name, not its text,
                     // so they always track its value. They get a numbered name that is not yet
                     // used in this entity type.
                     var nextFlowName = flowVar.Name.CreateUniqueName((name) => entType.GetVariable(name) == null, applyFirstNumbering: true);
                     var anotherFlowVar = new FlowVariable(nextFlowName)
                     {
                        EquationText = flowVar.Name,  // alas, this must be name of other flow since the semantics of a Flow Variable include the values of the outflows (and appropos given the Vensim INTEG semantics with reversed sign for output perspective of a stock)
                        Units = flowVar.Units,
                        Description = flowVar.Description
                     };
                     if (fromStocks.Count > stockIx)
                        anotherFlowVar.FromStock = makeQualifiedName(entType, fromStocks[stockIx]);
                     if (toStocks.Count > stockIx)
                        anotherFlowVar.ToStock = makeQualifiedName(entType, toStocks[stockIx]);

                     entType.AddItem(anotherFlowVar);
                  }
               }
            }
         }
      }

      private void CreateRefs()
      {
         foreach (var neededRef in _neededRefs)
         {
            var entTypeName = neededRef.Item1;
            var refEntTypeName = neededRef.Item2;
            var createAttribs = neededRef.Item3;

            var entType = _modelDoc.ModelObj.EntityTypeByName(entTypeName);
            // Each entity type and target pair gets at most one reference. A target not yet
            // present gets a tag-based capsule.
            if (entType != null && entType.GetReference(refEntTypeName) == null)  // second condition is sanity test, not actually needed
            {
               Capsule refCapsule = _modelDoc.ModelObj.EntityTypeByName(refEntTypeName);

               var vRef = refCapsule != null ? new VReference(refEntTypeName, refCapsule) : new VReference(refEntTypeName, CapsuleTag.NewForEntityType(refEntTypeName));
               entType.AddItem(vRef);

               if (createAttribs)
               {
                  var attribs = refEntTypeName.Split('_');
                  foreach (var attrib in attribs)
                  {
                     if (entType.GetAttribute(attrib) == null)
                     {
                        var vAttrib = new VAttribute(attrib, attrib, false, false, null, null);
                        entType.AddItem(vAttrib);
                     }
                  }
               }
               // When a reference has several conditions, each one is set to the value of its own
               // name.
               if (vRef.Conditions.Count > 1)
               {
                  foreach (var condName in vRef.Conditions.Keys.ToList())
                  {
                     vRef.SetConditionValue(condName, condName);
                  }
               }
            }
         }
      }

      private bool IsFunctionCall(string expression, string funcName)
      {
         var fnPattern = @"^" + funcName + @"\s*\(";
         expression = expression.Trim();
         // The expression must both start with the call and end with ')'. "INTEG(a)+b" does not
         // count as a call.
         return Regex.IsMatch(expression, fnPattern, RegexOptions.IgnoreCase) && expression.EndsWith(")");
      }

      private string ExtractParenContents(string inputStr)
      {
         // SMOOTH(Y, ATime) => Y, ATime
         var openParenIz = inputStr.IndexOf('(');
         // The last ')' is used, so nested calls stay whole inside the extracted text.
         var closeParenIz = inputStr.LastIndexOf(')');
         if (openParenIz > -1 && closeParenIz > openParenIz)
            return inputStr.Substring(openParenIz + 1, closeParenIz - openParenIz - 1).Trim();
         return inputStr;
      }

      private void UpdateModelUnits(string unitsText)
      {
         if (string.IsNullOrEmpty(unitsText))
            return;
         // Compound units are split into parts, and each part not yet known is added to the model.
         var textParts = unitsText.Split(GarveRo.Model.UnitCombiningChars.ToArray()).Select(s => s.Trim());
         foreach (var uText in textParts)
            if (uText.Length > 0 && _modelDoc.ModelObj.GetUnit(uText) == null)
               _modelDoc.ModelObj.AddUnit(new GarveRo.VUnit(uText));
      }
   }
}
