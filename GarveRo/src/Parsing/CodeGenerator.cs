/*
 * Turns Ventity expressions, conditions, function calls and dotted names into C# source text,
 * returning one string per parse-tree node. VisitExpr and VisitLogexpr switch on each context's
 * rule number, emit operators as text and recurse into their operands. Identifiers take two
 * passes: EvaluateTokens resolves each token against the model tree and marks it recognized or
 * not, and VisitIdentifier then walks the same tokens to build a runtime member path. SBReplace
 * and SBReplaceAttribute wrap dereferenced paths in null-coalescing fallbacks. The capsule used
 * for name lookups is shared state held in m_localCapsule, and the model's collections act as a
 * fallback naming context for names that start the input.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SynoLio;
using SynoLio.Naming;
using GarveRo.FunctionImports;


namespace GarveRo.Parsing
{
  /*
   * Translates Ventity constants and expressions into C# code.
   * */
  class CodeGenerator : VentityBaseVisitor<string>
  {

      /// <summary>
      /// Thrown by VisitLogexpr when a logical expression carries rule number 0, after an error
      /// node has been added at its start token.
      /// </summary>
      public class LogicalParsingFailure : Exception
      {
          public LogicalParsingFailure(string message) : base(message)
          {

          }
      }

    /// <summary>
    /// Rule numbers that VisitLogexpr compares with context.rule; each value selects one branch of
    /// its switch, and any value not listed here goes to the default branch, which records an error
    /// node and returns the raw source text.
    /// </summary>
    private static class LogexprRule
    {
      public const int NotUsed = 0;
      public const int Parenthesized = 1;
      public const int Not = 2;
      public const int Or = 3;
      public const int And = 4;
      public const int Equality = 5;
      public const int Comparison = 6;
      public const int Boolean = 7;
      public const int Function = 8;
      public const int Identifier = 9;
    }

    /// <summary>
    /// Rule numbers for VisitExpr's switch. Numbers not listed here, such as 8, reach VisitExpr's
    /// default branch, which throws TranslationException.
    /// </summary>
    private static class ExprRule
    {
      public const int Double = 0;
      public const int SelfParen = 1;
      public const int Add = 2;
      public const int Mult = 3;
      public const int Pow = 4;
      public const int Minus = 5;
      public const int Int = 6;
      public const int Function = 7;
      public const int Identifier = 9;
      public const int If = 10;
      public const int CString = 11;
      public const int Null = 12;
      public const int SignedExpr = 13;
    }

    public static readonly bool m_diagnostics = false;

    /// <summary>
    /// Model root. It seeds the static naming context and is cast to Model in VisitTerminal to
    /// reach the literal string table.
    /// </summary>
    private readonly IModelTreeNode m_model;
    /// <summary>
    /// Node against which names are resolved right now; VisitFunction and VisitIdentifier read it,
    /// and PushContext and PopContext swap it.
    /// </summary>
    private IModelTreeNode m_localCapsule;
    /// <summary>
    /// Saved lookup capsules. The constructor pushes the initial null value of m_localCapsule, so
    /// the bottom entry is null.
    /// </summary>
    private readonly Stack<IModelTreeNode> m_callStack = new Stack<IModelTreeNode>();
    /// <summary>
    /// Built lazily the first time an identifier needs it, then reused for the lifetime of this
    /// generator.
    /// </summary>
    private IModelTreeNode STATIC_NAMING_CONTEXT = null;

    /// <summary>
    /// Shared registry that maps Ventity function names to specs carrying a compilable name, a
    /// short name and an identifier type.
    /// </summary>
    private FunctionImportManager m_funcManager = FunctionImportManager.Instance;

    /// <summary>
    /// VisitIdentifier checks unresolved tokens against these literals using exact, case-sensitive
    /// matching.
    /// </summary>
    public static string[] BOOLEANS = new string[] { "true", "false" };


    /// <summary>
    /// VisitIdentifier appends one of these after a resolved token's text. Plain and stock
    /// variables share "_CURRENT", so a variable token "v" becomes "v_CURRENT" either way.
    /// </summary>
    public static readonly string VARIABLE_SUFFIX = "_CURRENT";
    public static readonly string DATAVARIABLE_SUFFIX = ".CurrentDataValue";
    public static readonly string ATTRIBUTE_SUFFIX = ".AttributeValue";
    public static readonly string STOCKVARIABLE_SUFFIX = "_CURRENT";
    /// <summary>
    /// Follows a reference name so that the next members are read from the entity it points to;
    /// SBReplace and SBReplaceAttribute look for "referredtoentity." to decide whether to add a
    /// fallback.
    /// </summary>
    public static readonly string DEREFERENCING_SUFFIX = ".referredtoentity";
    /// <summary>
    /// Appended for the built-in Count variable after whatever prefix has been built; VisitFunction
    /// maps "_MyCount" back to the variable name "count".
    /// </summary>
    public static readonly string COUNTVARIABLE_SUFFIX = "_MyCount";

    /// <summary>
    /// Root-level pseudo node whose children are the model's VCollection capsules. Lookups use
    /// string.Equals, so matching is exact and case-sensitive. VisitIdentifier and EvaluateTokens
    /// use it when a name is not found in the current capsule.
    /// </summary>
    private class StaticNamingContext : IModelTreeNode
      {
          private List<IModelTreeNode> m_staticChildren;
          public StaticNamingContext(IModelTreeNode model)
          {

              m_staticChildren = new List<IModelTreeNode>();
              // A null model leaves the list empty, so lookups return null. A non-null model that
              // is not a Model makes the cast throw InvalidCastException.
              if(model!=null)
                  m_staticChildren.AddRange(((Model)model).AllCapsules.Where(n1=>n1 is VCollection));
          }

            /// <summary>
            /// Parent is always null and the setter discards its value, so this node is always a
            /// root.
            /// </summary>
            public IModelTreeNode Parent {
                get {
                    return null;
                }

                set {
                    
                }   // property
          }

          public string Name {
              get {
                  return "static naming context";
              }
          }   // property

          public string RuntimeName {
              get {
                  return "static_naming_context";
              }
          }   // property

          /// <summary>
          /// Returns itself, which matches its lack of a parent.
          /// </summary>
          public IModelTreeNode Root {
              get {
                  return this;
              }
          }   // property

          public IEnumerable<IModelTreeNode> Children {
              get {
                return m_staticChildren;
              }
          }   // property

          /// <summary>
          /// usedIn is ignored. The method returns the first child with that exact name, or null if
          /// there is none.
          /// </summary>
          public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn) {
              return m_staticChildren.FirstOrDefault(n=>n.Name.Equals(name));
          }   // method

          public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage) {
              return m_staticChildren.Where(n => n.Name.Equals(name));
          }   // method

          /// <summary>
          /// Always reports EnumeratedConstant, so VisitIdentifier moves its lookup into a
          /// collection found here without writing out the collection's name.
          /// </summary>
          public ModelTreeNodeType TargetTreeNodeType {
              get { return ModelTreeNodeType.EnumeratedConstant; }
          }   // property

          public IModelTreeNode SecondaryTreeNode {
              get { return null; }
          }   // property

          public VErrorStatus ErrorStatus { get; set; }

            public string Lineage {
                get {
                    return IModelTreeNodeExtensions.MyLineage(this);
                }
            }   // property

            public bool IsBuiltIn {
                get {
                    return false;
                }
            }   // property

        }
      
    /// <summary>
    /// PushContext saves the still-null m_localCapsule, so one PopContext after construction
    /// restores null.
    /// </summary>
    public CodeGenerator(IModelTreeNode model, IModelTreeNode localCapsule)
    {
      m_model = model;
      PushContext(localCapsule);
    }

    /// <summary>
    /// Push and pop must be paired. PopContext on an empty stack throws InvalidOperationException
    /// from Stack.Pop.
    /// </summary>
    private void PushContext(IModelTreeNode localCapsule)
    {
      m_callStack.Push(m_localCapsule);
      m_localCapsule = localCapsule;
    }

    private void PopContext()
    {
      m_localCapsule = m_callStack.Pop();
    }

    /// <summary>
    /// Carries the parser context that failed, so callers can report where translation stopped.
    /// </summary>
    [Serializable]
    public class TranslationException : Exception
    {
      public TranslationException() { }    // constructor

      /// <summary>
      /// Builds its message from the context's recorded recognition exception and its parent's
      /// text, so it expects both to be present. It then adds an error node at the start token,
      /// which makes the failure visible in the tree.
      /// </summary>
      public TranslationException(ParserRuleContext parserRuleContext) :
        this(String.Format("Code generation encountered an unrecoverable error parsing {2} at {0} - {1}",
            parserRuleContext.exception.OffendingToken.InputStream, 
            parserRuleContext.Parent == null ? "" : parserRuleContext.Parent.GetText(), parserRuleContext.Parent.GetText()), parserRuleContext)
      {
        parserRuleContext.AddErrorNode(parserRuleContext.Start);
      }

      public TranslationException(string message, ParserRuleContext parserRuleContext) : base(message)
      {
        m_prc = parserRuleContext;
      }
      public TranslationException(string message, Exception innerException) : base(message, innerException)
      {

      }

      private readonly ParserRuleContext m_prc;
      public ParserRuleContext ParserRuleContext => m_prc;

      protected TranslationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }    // constructor
    }   // class

    /// <summary>
    /// Rebuilds an if/elseif/else chain by pairing the i-th logical child with the i-th expression
    /// child. For "if a then x else z" the conditions are [a] and the expressions are [x, z]. The
    /// loop appends "a ? x : ", leaves i at 1, and the expression at index 1 is the else branch,
    /// giving "(a ? x :  z )" after translation.
    /// </summary>
    public override string VisitIfexpr(VentityParser.IfexprContext context)
    {
      var result = new StringBuilder();
      int i = 0;
      // GetChild<T>(i) counts only children of type T and returns null when there is no i-th
      // child; a null value ends the loop.
      var lexpression = context.GetChild<VentityParser.LogexprContext>(i);
      var expression = context.GetChild<VentityParser.ExprContext>(i);
      while (lexpression != null)
      {
        var cond = VisitLogexpr(lexpression);
        string expr = "<unspecified>";
        // If a branch expression is missing, an error node is recorded and "<unspecified>" is
        // emitted, so the ternary keeps its shape.
        if (expression == null)
        {
          context.AddErrorNode(context.Start);
        }
        else
        {
          expr = VisitExpr(expression);
        }

        // Each condition/branch pair adds "cond ? expr : " to the chain, so "if a then x elseif b
        // then y else z" becomes "(a ? x : b ? y : z)" with right-nested ternaries; the brackets
        // keep the chain whole inside a larger expression.
        result.AppendFormat("{0} ? {1} : ", cond, expr);

        lexpression = context.GetChild<VentityParser.LogexprContext>(++i);
        expression = context.GetChild<VentityParser.ExprContext>(i);


      }

      // After the loop, i equals the number of conditions, so this index points at the expression
      // that follows the last condition, which is the else value.
      expression = context.GetChild<VentityParser.ExprContext>(i);

      if (expression == null)
      {
        context.AddErrorNode(context.Start);
      }

      result.AppendFormat(" {0} ", expression == null ? "<unspecified>" : VisitExpr(expression));

      // The replacement covers the whole chain, conditions included; for example
      // "x.AttributeValue" becomes "x.ValueIndex".
      return "(" + result.ToString().Replace("AttributeValue", "ValueIndex") + ")";
    }

    public override string VisitLogexpr(VentityParser.LogexprContext context)
    {
      string result;

      // Branches that return directly produce bracketed or joined text; the others set result and
      // fall through to the shared return.
      switch (context.rule)
      {
        // Rule 0 is not a real alternative. It records an error node and throws, so callers must
        // expect LogicalParsingFailure.
        case LogexprRule.NotUsed:
          context.AddErrorNode(context.Start);

          throw new LogicalParsingFailure("tryme");
        case LogexprRule.Parenthesized:
          return "(" + VisitLogexpr(context.GetChild<VentityParser.LogexprContext>(0)) + ")";
        case LogexprRule.Not:
          // The operand is bracketed so that the negation covers all of it; "not a" becomes
          // "!(a)".
          return "!(" + VisitLogexpr(context.GetChild<VentityParser.LogexprContext>(0)) + ")";
        case LogexprRule.Or:
          return VisitLogexpr(context.GetChild<VentityParser.LogexprContext>(0)) + " || " + VisitLogexpr(context.GetChild<VentityParser.LogexprContext>(1));
        case LogexprRule.And:
          return VisitLogexpr(context.GetChild<VentityParser.LogexprContext>(0)) + " && " + VisitLogexpr(context.GetChild<VentityParser.LogexprContext>(1));
        case LogexprRule.Equality:
          {
            String left = VisitExpr(context.GetChild<VentityParser.ExprContext>(0));
            // The operator comes from whichever equality token is present, passed through
            // VisitTerminal. Ventity "<>" and "=" are rewritten to C# "!=" and "=="; other text
            // passes through unchanged.
            String op = context.LOGICAL_EQUALS() != null ? VisitTerminal(context.LOGICAL_EQUALS()) : VisitTerminal(context.LOGICAL_NOTEQUALS());

            if (op.Equals("<>"))
              op = "!=";
            if (op.Equals("="))
              op = "==";

            String right = VisitExpr(context.GetChild<VentityParser.ExprContext>(1));

            // "_null" counts as null too; the next check compares case-insensitively, so "NULL" is
            // also matched.
            if (right == "_null")
              right = "null";

            // When comparing with null, the ".UniqueID.CurrentValue" tail is cut so that the
            // entity itself is compared: "e.UniqueID.CurrentValue" and "null" give "e==null". A
            // match at position 0 is not cut because the test is > 0.
            if (right.ToLower() == "null")
            {
              var lastIndexof = left.LastIndexOf(".UniqueID.CurrentValue");
              if (lastIndexof > 0)
                left = left.Substring(0, lastIndexof);
            }


            result = left + op + right;
            break;
          }
        case LogexprRule.Comparison:
          {
            String left = VisitExpr(context.GetChild<VentityParser.ExprContext>(0));
            // GTEQ is the fallback when none of LT, LTEQ or GT is present. The operands and
            // operator are joined without spaces.
            String op = context.LT() != null ? VisitTerminal(context.LT()) : context.LTEQ() != null ? VisitTerminal(context.LTEQ()) : context.GT() != null ? VisitTerminal(context.GT()) : VisitTerminal(context.GTEQ());
            String right = VisitExpr(context.GetChild<VentityParser.ExprContext>(1));

            result = left + op + right;
            break;
          }
        case LogexprRule.Boolean:
          result = VisitTerminal(context.BOOLEAN());
          break;
        case LogexprRule.Function:
          result = VisitFunction(context.GetChild<VentityParser.FunctionContext>(0));
          break;
        case LogexprRule.Identifier:
          result = VisitIdentifier(context.GetChild<VentityParser.IdentifierContext>(0));
          break;
        // For an unknown rule, an error node is recorded and the untranslated source text is
        // returned instead of throwing.
        default:
          {
            context.AddErrorNode(context.Start);
            var t = context.GetText();
            result = t;
            break;
          }
      }
      return result;
    }   // method

    /// <summary>
    /// Unlike VisitLogexpr, every case returns directly, and an unknown rule throws
    /// TranslationException rather than returning raw text.
    /// </summary>
    public override string VisitExpr(VentityParser.ExprContext context)
    {
      switch (context.rule)
      {
        case ExprRule.Double:
            // Decimal literals are valid C# as written, so their text is emitted unchanged.
            return context.GetText();
        case ExprRule.SelfParen:
          return "(" + VisitExpr(context.GetChild<VentityParser.ExprContext>(0)) + ")";
        case ExprRule.Add:
          {
            string left = VisitExpr(context.GetChild<VentityParser.ExprContext>(0));
            string op = context.PLUS() != null ? VisitTerminal(context.PLUS()) : VisitTerminal(context.MINUS());
            string right = VisitExpr(context.GetChild<VentityParser.ExprContext>(1));
            return left + op + right;
          }
        case ExprRule.Mult:
          {
            String left = VisitExpr(context.GetChild<VentityParser.ExprContext>(0));
            string op = context.MULT() != null ? VisitTerminal(context.MULT()) : VisitTerminal(context.DIV());
            String right = VisitExpr(context.GetChild<VentityParser.ExprContext>(1));
            return left + op + right;
          }
        // C# has no power operator, so "x^y" becomes "System.Math.Pow(X,Y)", where X and Y are the
        // translated operands.
        case ExprRule.Pow:
          return string.Format("System.Math.Pow({0},{1})", 
            VisitExpr(context.GetChild<VentityParser.ExprContext>(0)),
            VisitExpr(context.GetChild<VentityParser.ExprContext>(1)));
        case ExprRule.Minus:
          return VisitTerminal(context.MINUS()) + VisitExpr(context.GetChild<VentityParser.ExprContext>(0));
        // Integer literals are cast to double so that division stays in floating point: Ventity
        // "1/2" yields ((double)1)/((double)2) = 0.5, whereas the C# integer expression 1/2 would
        // give 0.
        case ExprRule.Int:
          {
            string intPart = VisitTerminal(context.DOUBLE());
            return "((double)" + intPart + ")";
          }
        case ExprRule.Function:
          return VisitFunction(context.GetChild<VentityParser.FunctionContext>(0));
        case ExprRule.Identifier:
          return VisitIdentifier(context.GetChild<VentityParser.IdentifierContext>(0));
        case ExprRule.If:
          return VisitIfexpr(context.GetChild<VentityParser.IfexprContext>(0));

        case ExprRule.CString:
          // String constants are not emitted as C# literals; VisitTerminal maps them to the
          // runtime variable that holds the literal.
          return VisitTerminal(context.CSTRING());
        case ExprRule.Null:
          return VisitTerminal(context.NULL());
        case ExprRule.SignedExpr:
          // A unary plus is kept as a prefix on the translated operand.
          return VisitTerminal(context.PLUS()) + VisitExpr(context.GetChild<VentityParser.ExprContext>(0));
        default:
          throw new TranslationException(context);
      }
    }   // method

    /// <summary>
    /// Resolves the function name, picks the capsule to check argument names against, maps
    /// registered names to their compilable form, and writes a head that depends on the function.
    /// The remaining rule-context children are then appended as comma-separated arguments.
    /// DelayInformation, INITIAL and a complete IfThenElse return early with text they build
    /// themselves.
    /// </summary>
    public override string VisitFunction(VentityParser.FunctionContext context)
    {
      var result = new StringBuilder();
      int i = 0;
      RuleContext argument;

      var funcName = context.funcName.GetText();
      
      // The identifier type is stored on the name context before the name is visited, because
      // VisitIdentifier reads context.IdentifierType, for example to handle brackets on
      // occurrences.
      context.funcName.IdentifierType = GetFunctionType(funcName);

      IModelTreeNode localCapsule = m_localCapsule;
      // Inside a collection capsule, argument names are checked against the collection's parent
      // instead.
      bool shouldPreEvaluateFunctionTokens = m_localCapsule is VCollection;


      if (shouldPreEvaluateFunctionTokens)
      {
        localCapsule = m_localCapsule.Parent;
      }else if (m_localCapsule is EntityType)
      {
          // In an entity type, a reference whose pathless runtime name equals the first dotted
          // segment of the function name redirects the check to the parent of the referenced node.
          // The name is also cut to its last segment, so "r.f" becomes "f".
          var localReference = ((EntityType) m_localCapsule).AllReferences.FirstOrDefault(n =>
              NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(n.Name) == funcName.Split('.')[0]);
          if (localReference != null)
          {
              localCapsule = localReference.SecondaryTreeNode.Parent;
              shouldPreEvaluateFunctionTokens = true;

              funcName = funcName.Substring(funcName.LastIndexOf('.') + 1);
          }
      }
      
      if (shouldPreEvaluateFunctionTokens)
      {
        // Takes the text of every non-terminal child, drops the first one (the function name), and
        // sets the flag when any remaining text is not, ignoring case, the name of a child of
        // localCapsule.
        var unevaluatedIdentifierComponents = context.children.
                                                    Where(n => !(n is TerminalNodeImpl)).
                                                    Select(n => n.GetText()).
                                                    ToList();
        // The query is lazy, so each Contains call enumerates the children again.
        var nameLookups = localCapsule.Children.Select(n => n.Name);

        unevaluatedIdentifierComponents.RemoveAt(0);

        bool potentialEarlyWarning = false;
        foreach (string name in unevaluatedIdentifierComponents)
        {
          if (!nameLookups.Contains(name, StringComparer.InvariantCultureIgnoreCase))
          {
            potentialEarlyWarning = true;
            break;
          }
        }
      }


      // Set after any cut in the reference branch above, so the switch below sees the shortened
      // name when the function is not registered.
      var funcManagerName = funcName;

      // For a registered function, the compilable name is used, with the random-functions class
      // renamed to the runtime's random server, and its ShortName drives the switch. An
      // unregistered name is translated as an identifier instead.
      VentityFuncSpec methodInfo = m_funcManager.GetVentityMethod(funcName);

      if (methodInfo != null)
      {
          funcName = methodInfo.CompilableName.Replace("VentityRuntimeFunctions.RandomFunctions", "MyVentityRandomServer");
          funcManagerName = methodInfo.ShortName;
      }
      else
      {
          funcName = Visit(context.funcName);
      }

      // Time-based functions get runtime clock values inserted as their first arguments, and the
      // head ends with a comma so that the source arguments follow. Step(h, t) with compilable
      // name F becomes "F(MyRuntimeModel.RTModel_CurrentTimeStamp,H, T)".
      switch (funcManagerName)
      {
        case "Step":
        case "Pulse":
        case "Ramp":
          result.AppendFormat("{0}(MyRuntimeModel.RTModel_CurrentTimeStamp,", funcName);
          break;
        case "PulseTrain":
          result.AppendFormat("{0}(MyRuntimeModel.RTModel_CurrentTimeStamp, MyRuntimeModel.RTModel_RelativeTimeStep,", funcName);
          break;
        // These heads pass the current slice or simulation date as the first argument and add no
        // comma after it.
        case "CurrentTimeSlice":
          result.AppendFormat("{0}(MyRuntimeModel.RTModel_CurrentTimeSlice", funcName);
          break;
        case "SimDate":
          result.AppendFormat("{0}(MyRuntimeModel.RTModel_CurrentSimDateTime", funcName);
          break;
        case "SimulationYear":
          result.AppendFormat("{0}(MyRuntimeModel.RTModel_CurrentSimDateTime", funcName);
          break;
        case "SimulationMonth":
          result.AppendFormat("{0}(MyRuntimeModel.RTModel_CurrentSimDateTime", funcName);
          break;
        case "SimulationDay":
          result.AppendFormat("{0}(MyRuntimeModel.RTModel_CurrentSimDateTime", funcName);
          break;
        // The first argument names a variable whose earlier value is needed. That variable is
        // resolved to its owner and flagged IsDelayedVariable, and the call is emitted on the
        // owner with the variable's saved index as its last argument. There are three resolution
        // paths: a global collection path, a model built-in, or a local variable reached directly
        // or through a reference.
        case "DelayInformation":
        case "INITIAL":
          {
            // m_localCapsule must be a Capsule here, because ParentModel() is called on the result
            // of the as-cast.
            var capsule = m_localCapsule as Capsule;
            var model = capsule.ParentModel() as Model;
            var tempPrefix = string.Empty;
            var tempVariableName = string.Empty;
            var tempReferenceName = string.Empty;

            // Child 0 is the function name, so ++i reads the first argument. If it is missing, the
            // switch exits with an empty head.
            argument = context.GetChild<RuleContext>(++i);
            if (argument == null)
            {
              break;
            }

            var ref_index = -1;
            // The translated argument is reduced to a plain path by removing every
            // ".CurrentValue", "_CURRENT" and ".CurrentDataValue". For example,
            // "MyRuntimeModelGC.MainCollection_P.s_CURRENT" becomes
            // "MyRuntimeModelGC.MainCollection_P.s", with prefix
            // "MyRuntimeModelGC.MainCollection_P." and variable name "s".
            var referedvarname = Visit(argument).Replace(".CurrentValue", "");

            var param = referedvarname.Replace("_CURRENT", "");
            param = param.Replace(".CurrentDataValue", "");
            var isGlobal = param.StartsWith("MyRuntimeModelGC.");
            if (isGlobal)
            {
              var lastindex = param.LastIndexOf(".");
              if (lastindex > 0)
              {
                tempPrefix = (param.Substring(0, lastindex + 1));
                tempVariableName = param.Substring(lastindex + 1);
                // The built-in Count variable is emitted as "_MyCount" but is looked up under the
                // name "count".
                if (tempVariableName == "_MyCount")
                {
                  tempVariableName = "count";
                }

                var firstIndex = param.IndexOf("MainCollection_");
                // "MainCollection_" is 15 characters long, so the collection name starts at
                // firstIndex + 15 and ends at the last dot; the check makes sure the marker is
                // present and that name is not empty.
                if (firstIndex >= 0 && lastindex > firstIndex + 14)
                {
                  var _collectionName = param.Substring(firstIndex + 15, lastindex - firstIndex - 15);
                  // Collections are stored under their name followed by "[]", so "P" is looked up
                  // as "P[]". A missing collection or variable leaves nothing flagged.
                  var _collection = model.CollectionByName(_collectionName + "[]");
                  var _variable = _collection?.GetVariable(tempVariableName);
                  if (_variable != null)
                  {
                    _variable.IsDelayedVariable = true;
                  }
                }
              }
            }
            else if (param.StartsWith("MyRuntimeModel."))
            {
              isGlobal = true;
              tempPrefix = "MyRuntimeModelGC.Singleton_model.";
              var entityType = model.EntityTypeByName("model");
              // Each runtime path is mapped to the variable name it has on the model entity;
              // unlisted paths leave tempVariableName empty.
              switch (param)
              {
                case "MyRuntimeModel.RTModel_CurrentTimeStamp":
                  param = "model.time";
                  tempVariableName = "time";
                  break;
                case "MyRuntimeModel.RTModel_FinalTime":
                  param = "Model.final_time";
                  tempVariableName = "final_time";
                  break;
                case "MyRuntimeModel.RTModel_InitialTime":
                  tempVariableName = "initial_time";
                  param = "model.initial time";
                  break;
                case "RTModel_RelativeTimeStep":
                  param = "model.time step";
                  tempVariableName = "time_step";
                  break;
                case "MyRuntimeModel.RandomSeed":
                  param = "model.noise_seed";
                  tempVariableName = "noise_seed";
                  break;
                default:
                  break;
              }

              var _variable = entityType.GetVariable(tempVariableName);
              if (_variable != null)
              {
                _variable.IsDelayedVariable = true;
              }
            }

            // In the local path, the variable is looked up on the current capsule first. Otherwise
            // the text before the first dot is taken as a reference name, skipping the "(" that
            // SBReplace adds. For example, "(r.referredtoentity.v ?? Double.NaN)" gives reference
            // "r", and the text before " ??" ends in ".v", so the variable is "v".
            if (!isGlobal)
            {
              var _variable = capsule?.GetVariable(param);
              if (_variable == null)
              {
                ref_index = param.IndexOf(".");
                if (ref_index > 0)
                {
                  if (param.StartsWith("("))
                  {
                    tempReferenceName = param.Substring(1, ref_index - 1);
                  }
                  else
                  {
                    tempReferenceName = param.Substring(0, ref_index);
                  }
                  var reference = capsule?.GetReference(tempReferenceName);
                  if (reference == null)
                  {
                    // A reference that cannot be found records an error node, and the emitted call
                    // keeps its empty parts.
                    context.AddErrorNode(context.Start);
                  }
                  else
                  {
                    var _capsule = (reference.SecondaryTreeNode as Capsule);
                    var idx = param.IndexOf(" ??");
                    var actualparam = param;
                    if (idx > 0)
                    {
                      actualparam = param.Substring(0, idx);
                    }

                    var lastindex = actualparam.LastIndexOf(".");
                    if (lastindex > 0 && lastindex < param.Length + 2)
                    {
                      var _variablename = actualparam.Substring(lastindex + 1);
                      _variable = _capsule?.GetVariable(_variablename);
                      if (_variable != null)
                      {
                        tempVariableName = _variablename;
                        _variable.IsDelayedVariable = true;
                      }
                      else
                      {
                        context.AddErrorNode(context.Start);
                      }
                    }
                  }
                }
                else
                {
                  context.AddErrorNode(context.start);
                }
              }
              else
              {
                tempVariableName = param;
                _variable.IsDelayedVariable = true;
              }

              // Only paths that go through a reference reach this assignment.
              if (ref_index > 0)
              {
                tempPrefix = referedvarname + ".referredtoentity.";
              }
            }

            // Through a reference the call is emitted on the reference's runtime object, for
            // example "(r_REF.INITIAL(r_REFX.v_SAVEDINDEX) ?? Double.NaN)". Otherwise the owner
            // prefix is used, for example
            // "MyRuntimeModelGC.MainCollection_P.INITIAL(MyRuntimeModelGC.MainCollection_P.s_SAVEDINDEX)".
            if (ref_index > 0)
            {
              result.Append("(" + tempReferenceName + "_REF." + funcManagerName + "(");
            }
            else
            {
              result.Append(tempPrefix + funcManagerName + "(");
            }


            // DelayInformation passes its other arguments before the saved index, each followed by
            // ", ", so arguments a and b give "a, b, " and then the saved-index argument.
            if (funcManagerName == "DelayInformation")
            {
              argument = context.GetChild<RuleContext>(++i);
              while (argument != null)
              {
                result.Append(Visit(argument));
                argument = context.GetChild<RuleContext>(++i);
                result.Append(", ");
              }
            }

            if (ref_index > 0)
              result.Append(tempReferenceName + "_REFX." + tempVariableName + "_SAVEDINDEX) ?? Double.NaN)");
            else
              result.Append(tempPrefix + tempVariableName + "_SAVEDINDEX)");
            return result.ToString();
          }
        // Three arguments become a bracketed ternary, "((C) ? T : E )". If any of them is missing,
        // the switch exits with an empty head and the remaining children go through the generic
        // argument loop below.
        case "IfThenElse":
          {
            argument = context.GetChild<RuleContext>(++i);

            if (argument == null)
            {
              break;
            }

            var condition = Visit(argument).ToString();
            // A condition containing a null-coalescing fallback has its dereferences rewritten to
            // the null-conditional form "_REF?.", so "r.referredtoentity.x" becomes "r_REF?.x".
            if (condition.Contains("??"))
            {
              condition = condition.Replace(".referredtoentity.", "_REF?.");
            }

            argument = context.GetChild<RuleContext>(++i);
            if (argument == null)
            {
              break;
            }

            var thencase = Visit(argument);

            argument = context.GetChild<RuleContext>(++i);
            if (argument == null)
            {
              break;
            }

            var elsecase = Visit(argument);

            argument = context.GetChild<RuleContext>(++i);

            result.AppendFormat("(({0}) ? {1} : {2} )", condition, thencase, elsecase);
            return result.ToString();
          }
        default:
          // Unrecognized names and registered names without special handling get a plain "name("
          // head.
          result.AppendFormat("{0}(", funcName);
          break;
      }

      

      argument = context.GetChild<RuleContext>(++i);

      var notdefined = result.ToString();

      // When the translated name came back wrapped as "(X ?? Double.NaN)", the head ends in "??
      // Double.NaN)(", 15 characters from its end. The fallback is removed, so "(X ??
      // Double.NaN)(" becomes "(X (", and it is added back after the closing bracket, giving "(X
      // (a) ?? Double.NaN)".
      var haswhite = notdefined.IndexOf("?? Double.NaN)");
      if (haswhite > 0 && haswhite > notdefined.Length - 16)
      {
        result.Clear();
        result.Append(notdefined.Substring(0, haswhite));
        result.Append("(");
      }

      // Arguments are joined with ", ", and no separator follows the last one.
      while (argument != null)
      {
        result.Append(Visit(argument));
        argument = context.GetChild<RuleContext>(++i);
        if (argument != null)
        {
          result.Append(", ");
        }

      }

      result.Append(")");

      if (haswhite > 0)
      {
        result.Append(" ?? Double.NaN)");
      }

      // For IsNull, value accessors on the argument are replaced by ".CheckEntity".
      if (funcManagerName == "IsNull")
      {
        var tempstr = result.ToString();
        var targetTreeNodeType = localCapsule.TargetTreeNodeType;
        result = new StringBuilder(tempstr.Replace(".AttributeValue", ".CheckEntity").Replace(".referredtoentity", ".CheckEntity")); 
      }

      // IsActive needs the referenced entity rather than its value, so attribute-value reads
      // become dereferences.
      if (funcManagerName == "IsActive")
      {
        result = new StringBuilder(result.ToString().Replace(".AttributeValue", ".referredtoentity"));
      }

      return result.ToString();
    }

    /// <summary>
    /// Returns NoType for names that are not registered with the function manager.
    /// </summary>
    private ObjectIdentifierType GetFunctionType(string funcName)
    {
      VentityFuncSpec behavior = m_funcManager.GetVentityMethod(funcName);

      if (behavior != null)
      {
        return behavior.ObjectIdentifierType;
      }

      return ObjectIdentifierType.NoType;
    }

    /// <summary>
    /// Text wrapped in percent signs is passed through raw, with every leading and trailing '%'
    /// removed, so "%x%" gives "x". Otherwise the tokens are reset and resolved by EvaluateTokens,
    /// then walked left to right to build the runtime path, with the lookup capsule moving as the
    /// path goes deeper.
    /// </summary>
    public override string VisitIdentifier(VentityParser.IdentifierContext context)
    {
      string txt = context.GetText();

      if (txt.StartsWith("%") && txt.EndsWith("%"))
          return txt.Trim('%');
     VToken[]  tokenArray = new VToken[context.ChildCount];
      for (int index = 0; index < context.ChildCount; index++)
      {
        // Each child's payload is cast to VToken, so the lexer must produce VToken instances or
        // the cast throws.
        tokenArray[index] = ((VToken)(context.GetChild(index)).Payload);
        tokenArray[index].ObjectIdentifierType = ObjectIdentifierType.Undetermined;
      }


      EvaluateTokens(context, m_localCapsule, tokenArray);

      var resultString = new StringBuilder();
      IModelTreeNode localCapsule = m_localCapsule;
      int arrayIndex = 0;
      context.IsRecognized = false;
      while (arrayIndex < context.ChildCount)
      {
        // The flag is true when a dot appears at or after the token about to be read, meaning more
        // path follows it; attributes use it to choose between dereferencing and reading a value.
        var isthisdot = false;
        for (int i = arrayIndex; i < context.ChildCount; i++)
        {
          if (context.GetChild(i).GetText().Trim().Equals("."))
            isthisdot = true;
        }

        var childToken = context.GetChild(arrayIndex++);
        if (!(childToken.Payload is CommonToken grammarToken))
          throw new ApplicationException($"Parse Tree payload was not a CommonToken for {context.ToStringTree()}. This requires developer attention.");

        string textOfToken = null;
        switch (grammarToken.Type)
        {
          case VentityParser.WS:
              break;
          case VentityParser.CLOSEBRACKET:
            break;
          // Brackets matter only for occurrences. The text built so far, without its trailing dot,
          // is replaced by the main collection's global path, and lookup moves into that
          // collection's "name[]" child.
          case VentityParser.OPENBRACKET:
              if (context.IdentifierType != ObjectIdentifierType.OCURRENCE)
                  break;
              {
                  var preBracketBlockText = resultString.ToString().TrimEnd(new[] { '.' });
                  resultString.Clear();
                  var collectionName = VarNameNormalizer.FromUserInputForm(preBracketBlockText, false);
                  resultString.Append("MyRuntimeModelGC.MainCollection_" + VarNameNormalizer.FromUserInputForm(preBracketBlockText, false) + ".");
                  localCapsule = m_localCapsule.GetChildNodeByName(collectionName).GetChildNodeByName(string.Format("{0}[]", collectionName));
                  break;
              }

          case VentityParser.OBJECT_IDENTIFIER:
              // Visiting a terminal runs VisitTerminal, so the lookup uses the normalized name.
              textOfToken = Visit(childToken);
              if (localCapsule != null)
              {
                  var resultNode = localCapsule.GetChildNodeByName(textOfToken);
                  // The static naming context is consulted only when this identifier begins at
                  // offset 0 of the input text.
                  if (resultNode == null && context.Start.StartIndex == 0)
                  {
                      if (STATIC_NAMING_CONTEXT == null)
                      {
                          STATIC_NAMING_CONTEXT = new StaticNamingContext(m_model);
                      }

                      resultNode = STATIC_NAMING_CONTEXT.GetChildNodeByName(textOfToken);
                  }
                    
                if (resultNode != null)
                  {
                      var identifierToken = childToken.Payload as VToken;
                  // Each node type appends its own part of the path and, where members can follow,
                  // moves localCapsule so that the next token is resolved inside the node just
                  // found.
                  switch (resultNode.TargetTreeNodeType)
                  {
                      case ModelTreeNodeType.Immutable:
                          localCapsule = resultNode;
                          context.IdentifierType = ObjectIdentifierType.OCURRENCE;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.OCURRENCE;
                          resultString.AppendFormat("{0}.", textOfToken);
                          break;
                      case ModelTreeNodeType.Action:
                          localCapsule = resultNode;
                          context.IdentifierType = ObjectIdentifierType.ACTION;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.ACTION;
                          resultString.AppendFormat("{0}.", textOfToken);
                          resultString.AppendFormat("{0}().", textOfToken);                          
                          break;
                      case ModelTreeNodeType.BehaviorMember:
                          localCapsule = resultNode;
                          context.IdentifierType = ObjectIdentifierType.BEHAVIOR;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.BEHAVIOR;
                          resultString.AppendFormat("{0}.", textOfToken);
                          break;
                      // Lookup continues in the referenced node. A singular target is reached
                      // through its global main-collection or singleton path. A collection target
                      // gets the SUBCOLL marker, which SBReplace turns into a fallback and which
                      // is later removed. Any other target is dereferenced through the reference.
                      case ModelTreeNodeType.Reference:
                          localCapsule = resultNode.SecondaryTreeNode;
                          if (resultNode is VReference)
                          {
                              var r = resultNode as VReference;
                              context.ReferenceIdentifierType = r.ReferedIdentifierType;
                              identifierToken.ReferenceIdentifierType = r.ReferedIdentifierType;
                          }
                          context.IdentifierType = ObjectIdentifierType.REFERENCE;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.REFERENCE;

                          var contextCapsule = localCapsule as Capsule;
                          if (contextCapsule != null && contextCapsule.IsSingularCapsule)
                          {
                              if (contextCapsule.IsMainCollection)
                          {
                              var c = contextCapsule as VCollection;
                                  resultString.Append("MyRuntimeModelGC.MainCollection_" + VarNameNormalizer.FromUserInputForm(c?.BaseType, false) + ".");
                          }
                          else
                          {
                              resultString.Append("MyRuntimeModelGC.Singleton_" + contextCapsule.RuntimeName + ".");
                          }
                          }
                          else if (contextCapsule != null && contextCapsule.IsCollection)
                          {
                              resultString.AppendFormat("SUBCOLL{0}{1}.", textOfToken, DEREFERENCING_SUFFIX);
                          }
                          else
                          {
                              resultString.AppendFormat("{0}{1}.", textOfToken, DEREFERENCING_SUFFIX);
                          }
                          break;
                      // After the suffix is added, SBReplace adds a NaN fallback if the path goes
                      // through a non-parent, non-invoker reference.
                      case ModelTreeNodeType.StockVariable:
                          resultString.AppendFormat("{0}{1}", textOfToken, STOCKVARIABLE_SUFFIX);
                          context.IdentifierType = ObjectIdentifierType.VARIABLE;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.VARIABLE;
                            resultString = SBReplace(resultString);

                      break;
                      case ModelTreeNodeType.FlowVariable:
                      case ModelTreeNodeType.Variable:
                      case ModelTreeNodeType.Aggregate:
                      case ModelTreeNodeType.Parameter:
                          var v = resultNode as Variable;
                          if (v != null)
                          {
                              // Time, Final Time, Initial Time, Time Step and Noise Seed discard
                              // the path built so far and emit a runtime-model member. Count keeps
                              // the prefix and appends "_MyCount", giving for example
                              // "MyRuntimeModelGC.MainCollection_P._MyCount".
                              if (v.IsBuiltIn)
                              {
                                  if (v.Name == "Time")
                                  {
                                      resultString.Clear();
                                      resultString.Append("MyRuntimeModel.RTModel_CurrentTimeStamp");
                                  }
                                  else
                                  if (v.Name == "Count")
                                      resultString.AppendFormat("{0}", COUNTVARIABLE_SUFFIX);
                                  else
                                  if (v.Name == "Final Time")
                                  {
                                      resultString.Clear();
                                      resultString.Append("MyRuntimeModel.RTModel_FinalTime");
                                  }
                                  else
                                  if (v.Name == "Initial Time")
                                  {
                                      resultString.Clear();
                                      resultString.Append("MyRuntimeModel.RTModel_InitialTime");
                                  }
                                  else
                                  if (v.Name == "Time Step")
                                  {
                                      resultString.Clear();
                                      resultString.Append("RTModel_RelativeTimeStep");
                                  }
                                  else
                                  if (v.Name == "Noise Seed")
                                  {
                                      resultString.Clear();
                                      resultString.Append("MyRuntimeModel.RandomSeed");
                                  }
                              }
                              else
                              {
                                  // All three branches write the same text, because
                                  // VARIABLE_SUFFIX and STOCKVARIABLE_SUFFIX have the same value.
                                  if (v.IsSingletonVariable && resultString.Length > 1)
                                  {
                                      //  --> MyRuntimeModelGC.Singleton_simulationentityref.SimulationEntityRef_CURRENT;
                                      resultString.AppendFormat("{0}{1}", textOfToken, VARIABLE_SUFFIX);
                                  }
                                  else if (v.IsConstant && !v.IsBuiltIn)
                                  {
                                      resultString.AppendFormat("{0}{1}", textOfToken, STOCKVARIABLE_SUFFIX);
                                  }
                                  else
                                  {
                                      //  --> MyRuntimeModelGC.Singleton_simulationentityref.SimulationEntityRef_CURRENT;
                                      resultString.AppendFormat("{0}{1}", textOfToken, VARIABLE_SUFFIX);
                                  }                                  
                              }
                          }
                          // The variable is passed so that SBReplace can leave count variables
                          // without the NaN fallback.
                          resultString = SBReplace(resultString, v);
                        context.IdentifierType = ObjectIdentifierType.VARIABLE;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.VARIABLE;
                            break;
                      case ModelTreeNodeType.DataVariable:
                      resultString.AppendFormat("{0}{1}", textOfToken, DATAVARIABLE_SUFFIX);
                      context.IdentifierType = ObjectIdentifierType.VARIABLE;
                      identifierToken.ObjectIdentifierType = ObjectIdentifierType.VARIABLE;
                        resultString = SBReplace(resultString);

                        break;
                      case ModelTreeNodeType.TableFunction:
                      // A table function is called like a function; its runtime name is the
                      // entity's method that looks the argument up.
                      resultString.Append(textOfToken);
                      context.IdentifierType = ObjectIdentifierType.LookupTable;
                      identifierToken.ObjectIdentifierType = ObjectIdentifierType.LookupTable;
                      resultString = SBReplace(resultString);
                      break;
                    // Enumerated constants move the lookup but add no text, so only the members
                    // after them appear in the output.
                    case ModelTreeNodeType.EnumeratedConstant:
                      localCapsule = resultNode;
                      context.IdentifierType = ObjectIdentifierType.ENUM;
                      identifierToken.ObjectIdentifierType = ObjectIdentifierType.ENUM;
                      break;
                      // Local variables are emitted by bare name, with no suffix.
                      case ModelTreeNodeType.LocalVariable:
                          var localVariable = resultNode as Variable;
                          context.IdentifierType = ObjectIdentifierType.LOCALVARIABLE;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.LOCALVARIABLE;
                          resultString.Append(textOfToken);
                          resultString = SBReplace(resultString, localVariable);
                          break;
                      // An attribute followed by more path is dereferenced. The last attribute
                      // reads its value, and SBReplaceAttribute adds a -1 fallback when it is
                      // reached through a reference.
                      case ModelTreeNodeType.Attribute:
                      if (isthisdot)
                      {
                          resultString.AppendFormat("{0}{1}", textOfToken, DEREFERENCING_SUFFIX);
                      }
                      else
                      {
                          resultString.AppendFormat("{0}{1}", textOfToken, ATTRIBUTE_SUFFIX);
                          resultString = SBReplaceAttribute(resultString);
                      }

                      context.IdentifierType = ObjectIdentifierType.ATTRIBUTE;
                      identifierToken.ObjectIdentifierType = ObjectIdentifierType.ATTRIBUTE;
                      identifierToken.IsRecognized = true;
                      break;
                      case ModelTreeNodeType.Trigger:
                          identifierToken.IsRecognized = true;
                      context.IdentifierType = ObjectIdentifierType.TRIGGER;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.TRIGGER;
                          resultString.Append(textOfToken);
                          break;
                      // A view ends translation at once and returns the path built so far,
                      // ignoring any later tokens.
                      case ModelTreeNodeType.View:
                          context.IdentifierType = ObjectIdentifierType.FILE;
                          identifierToken.ObjectIdentifierType = ObjectIdentifierType.FILE;
                          return resultString.ToString();

                      // Structural nodes have no expression form; the identifier is marked untyped
                      // and the partial path is returned.
                      case ModelTreeNodeType.Model:
                      case ModelTreeNodeType.ModelBlock:
                      case ModelTreeNodeType.Behavior:
                      case ModelTreeNodeType.AnonymousBehaviorSpace:
                      case ModelTreeNodeType.WithInstanceNode:
                      case ModelTreeNodeType.WithEnsembleNode:
                      case ModelTreeNodeType.Collection:
                      case ModelTreeNodeType.ModelExperiment:
                      case ModelTreeNodeType.ModelView:
                      case ModelTreeNodeType.Endpoint:
                          context.IsRecognized = false;
                            context.IdentifierType = ObjectIdentifierType.NoType;
                            identifierToken.ObjectIdentifierType = ObjectIdentifierType.NoType;

                            return resultString.ToString();
                      // Any other node type stops generation with NotImplementedException.
                      default:
                          
                          var errorString = $"Unrecognized type of Model Tree Node ({resultNode.TargetTreeNodeType}) encountered. We need an implementation for it.";
                          context.IsRecognized = false;
                          throw new NotImplementedException(errorString);
                  }
                  
              }
              else
              {
                  // An unresolved "true" or "false" is typed BOOL; every unresolved token's text
                  // is then appended unchanged.
                  if (CodeGenerator.BOOLEANS.Contains(textOfToken))
                  {
                      var identifierToken = childToken.Payload as VToken;
                      context.IdentifierType = ObjectIdentifierType.BOOL;
                      identifierToken.ObjectIdentifierType = ObjectIdentifierType.BOOL;
                      }

                  resultString.Append(textOfToken);
              }
              }
              else
              {
                  // With no capsule left to search, tokens are copied as dotted text without any
                  // lookup.
                  resultString.Append(textOfToken + ".");
              }
              break;
          default:
              break;
        }
      }

      // Trailing dots and SUBCOLL markers are removed. A member reference that still ends in
      // ".referredtoentity" and sits at least two levels deep reads the value instead, so
      // "r.referredtoentity" becomes "r.AttributeValue".
      var identifierString = resultString.ToString();
      identifierString = identifierString.TrimEnd('.');
      identifierString = identifierString.Replace("SUBCOLL", "");
      if (identifierString.EndsWith(DEREFERENCING_SUFFIX) && context.ReferenceIdentifierType == ObjectIdentifierType.MEMBER)
      {
          if(context.Parent != null &&  context.Parent.Parent!=null)
              identifierString = identifierString.Substring(0, identifierString.Length - DEREFERENCING_SUFFIX.Length) + ATTRIBUTE_SUFFIX;            
      }

      return identifierString;
    }

    /// <summary>
    /// Acts only on paths that contain "referredtoentity.". Parent and invoker dereferences become
    /// the _myParent and _invoker members. Any other dereference is wrapped so that a missing
    /// referent yields NaN: "r.referredtoentity.v_CURRENT" becomes "(r.referredtoentity.v_CURRENT
    /// ?? Double.NaN)". Count variables are left without the fallback.
    /// </summary>
    public StringBuilder SBReplace(StringBuilder sb, Variable variable = null)
    {
        var text = sb.ToString();
        if (text.Contains("referredtoentity."))
        {
            var tempString = text.Replace("parent.referredtoentity", "_myParent");
            var rewritten = tempString.Replace("invoker.referredtoentity", "_invoker");
            // A SUBCOLL marker forces the fallback regardless of the variable, and the marker is
            // removed from the text.
            if (rewritten.Contains("SUBCOLL"))
            {
                tempString = rewritten.Replace("SUBCOLL", "");

                tempString += " " + "?? Double.NaN";

                sb = new StringBuilder("(" + tempString + ")");
            }
            else
            if (rewritten.Contains("referredtoentity"))
            {
                if (variable != null)
                {
                    if (variable.IsCountVariable)
                    {
                        sb = new StringBuilder(rewritten);
                    }
                    else
                    {
                        rewritten += " " + "?? Double.NaN";
                        sb = new StringBuilder("(" + rewritten + ")");
                    }

                }
                else
                {
                    rewritten += " " + "?? Double.NaN";
                    sb = new StringBuilder("(" + rewritten + ")");
                }
            }
            else
            {
                sb = new StringBuilder(rewritten);
            }
        }

        return sb;
    }
    /// <summary>
    /// Same rewriting as SBReplace, but the fallback is -1, and text that starts with "new" or
    /// "ref" is not wrapped.
    /// </summary>
    public StringBuilder SBReplaceAttribute(StringBuilder sb)
    {
        var text = sb.ToString();
        if (text.Contains("referredtoentity."))
        {
            var tempString = text.Replace("parent.referredtoentity", "_myParent");
            var rewritten = tempString.Replace("invoker.referredtoentity", "_invoker");
            if (rewritten.Contains("SUBCOLL"))
            {
                tempString = rewritten.Replace("SUBCOLL", "");
                tempString += " " + "?? (-1)";
                sb = new StringBuilder("(" + tempString + ")");
            }
            else if (rewritten.Contains("referredtoentity") && !text.StartsWith("new") && !text.StartsWith("ref"))
            {
                rewritten +=  " " + "?? (-1)";
                sb = new StringBuilder("(" + rewritten + ")");
            }
            else
            {
                sb = new StringBuilder(rewritten);
            }
        }

        return sb;
    }

    /// <summary>
    /// Resolves an identifier's tokens left to right, each in the node reached by the previous one,
    /// recording on every token its node, its context and whether it was recognized. Once a token
    /// is unrecognized, every later token is unrecognized too. A recognized placeholder token
    /// starts the chain so that the first real token is examined.
    /// </summary>
    private void EvaluateTokens(VentityParser.IdentifierContext context, IModelTreeNode localCapsule, VToken[] tokenArray)
    {

        bool isBaseContext = true;
        int number_of_children = context.ChildCount;
        var localCapsuleNode = localCapsule;
        VToken previousToken = new VToken(37, "") { IsRecognized = true };

        if (STATIC_NAMING_CONTEXT == null)
            STATIC_NAMING_CONTEXT = new StaticNamingContext(m_model);

        for (int childIndex = 0; childIndex < number_of_children; childIndex++)
        {
            VToken grammarToken = tokenArray[childIndex];
            // The context is set before any early exit, so skipped tokens still record the node
            // they were seen in.
            grammarToken.ModelTreeContext = localCapsuleNode;
            if (previousToken.IsRecognized == false)
            {
                grammarToken.IsRecognized = false;
                continue;
            }
            var tempChildString = grammarToken.Text.Trim();
            if (string.IsNullOrWhiteSpace(tempChildString))
                continue;

            // An end-of-file token is looked up as an empty name.
            if (tempChildString.Equals("<EOF>"))
                tempChildString = "";

            // When the previous token did not resolve to a node, this token is marked
            // unrecognized; localCapsuleNode stays null, so the tokens after it fail the same way.
            if (localCapsuleNode == null)
            {
                grammarToken.IsRecognized = false;
                continue;
            }

            grammarToken.ModelTreeContext = localCapsuleNode;
            // Dots are handled before the switch so that they pass recognition along without being
            // looked up as names.
            if (grammarToken.Type == VentityLexer.DOT)
            {
                // A dot takes on the previous token's state, so it does not break the chain.
                grammarToken.IsRecognized = previousToken.IsRecognized;
                previousToken = grammarToken;
                continue;
            }
            switch (grammarToken.Type)
            {
                    // Whitespace and bracket tokens copy the previous token's state and node, and
                    // they stop later unresolved names from being marked as base context.
                    case VentityParser.WS:
                        grammarToken.IsRecognized = previousToken.IsRecognized;
                        if (grammarToken.IsRecognized)
                        {
                            grammarToken.ModelTreeContext = previousToken.ModelTreeContext;
                        }
                        isBaseContext = false;
                        break;
                    case VentityParser.OPENBRACKET:
                        grammarToken.IsRecognized = previousToken.IsRecognized;
                        if (grammarToken.IsRecognized)
                        {
                            grammarToken.ModelTreeContext = previousToken.ModelTreeContext;
                        }
                        isBaseContext = false;
                        break;
                    case VentityParser.CLOSEBRACKET:
                        grammarToken.IsRecognized = previousToken.IsRecognized;
                        if (grammarToken.IsRecognized)
                        {
                            grammarToken.ModelTreeContext = previousToken.ModelTreeContext;
                        }
                        isBaseContext = false;
                        break;
                    default:
                        IModelTreeNode resultNode = null;
                        var capsule = localCapsuleNode as Capsule;
                        if (capsule != null)
                        {
                            // Lookup order is variable, reference, attribute, action, collection,
                            // then trigger; the first match wins, so a variable hides any other
                            // member with the same name.
                            resultNode = (IModelTreeNode)capsule.GetVariable(tempChildString) ??
                                         (IModelTreeNode)capsule.GetReference(tempChildString) ??
                                         (IModelTreeNode)capsule.GetAttribute(tempChildString) ??
                                         (IModelTreeNode)capsule.GetAction(tempChildString) ??
                                         (IModelTreeNode)capsule.GetCollection(tempChildString) ??
                                         (IModelTreeNode)capsule.GetTrigger(tempChildString);
                        }
                        if (resultNode == null)
                        {

                            // When the capsule has no such member, entity types are tried, but
                            // only for the first token. A singular type is used directly. "Name[]"
                            // followed by at least one more token resolves to the type's
                            // "RuntimeName[]" collection child. Any other type name resolves to
                            // the type itself.
                            var model = localCapsuleNode.ParentModel() as Model ?? localCapsuleNode as Model;

                            var entityType = model?.EntityTypeByName(tempChildString);
                                if (childIndex > 0)                                
                                {
                                    grammarToken.IsRecognized = false;

                                }
                                else if (entityType?.IsSingular == true)
                                {
                                    resultNode = entityType;
                                }
                                else
                                if (entityType!=null &&
                                    childIndex + 2 < number_of_children &&
                                    tokenArray[childIndex + 1].Type == VentityParser.OPENBRACKET &&
                                    tokenArray[childIndex + 2].Type == VentityParser.CLOSEBRACKET)
                                {
                                    var collections = entityType.GetChildNodesByName(entityType.RuntimeName + "[]");
                                    if (collections.Any())
                                        resultNode = collections.First();
                                }
                                else
                                {
                                    resultNode = entityType;
                                }
                        }

                        if (resultNode != null)
                        {
                            grammarToken.ModelTreeNode = resultNode;
                            grammarToken.IsRecognized = true;
                            grammarToken.Type = VentityParser.OBJECT_IDENTIFIER;
                            // After a reference, the next token is looked up in the referenced
                            // node.
                            if (resultNode.TargetTreeNodeType == ModelTreeNodeType.Reference)
                            {
                                localCapsuleNode = resultNode.SecondaryTreeNode;
                            }
                            else
                            {
                                localCapsuleNode = resultNode;
                            }

                            grammarToken.ModelTreeContext = localCapsuleNode;

                        }
                        else
                        {
                            // An unresolved name is still typed OBJECT_IDENTIFIER, but its node
                            // and context are cleared, which makes every following token
                            // unrecognized.
                            if (STATIC_NAMING_CONTEXT == null)
                                STATIC_NAMING_CONTEXT = new StaticNamingContext(m_model);

                            if (isBaseContext)
                            {
                                grammarToken.IsBaseContext = true;

                            }
                            else
                            {
                                grammarToken.IsBaseContext = false;
                            }
                            grammarToken.ModelTreeNode = null;
                            grammarToken.IsRecognized = false;
                            grammarToken.Type = VentityParser.OBJECT_IDENTIFIER;
                            localCapsuleNode = null;
                            grammarToken.ModelTreeContext = null;
                        }
                        break;

                }   // switch
                previousToken = grammarToken;
              }
            }
        

    /// <summary>
    /// String literals lose their quotes; any literal shorter than three characters, such as an
    /// empty pair of quotes, counts as empty. The content is then looked up in the model's literal
    /// string table and emitted as the runtime variable that holds it, read through
    /// ".AttributeValue". All other terminals are passed through VarNameNormalizer.
    /// </summary>
    public override String VisitTerminal(ITerminalNode node)
    {
      var tokenType = ((CommonToken) node.Payload).Type;
      var ruleType = node.Parent == null ? 0 : ((RuleContext) node.Parent.Payload).RuleIndex;
      if (tokenType == VentityParser.CSTRING)
      {
            var txt = (node as IParseTree).GetText();
            string actual;
            var len = txt.Length;
            if (len < 3)
            {
                actual = string.Empty;
            }
            else
            {
                actual = txt.Substring(1, len - 2);
            }
        
            // m_model must be a Model here, because the as-cast result is dereferenced directly.
            var columnIndex = (m_model as Model).LiteralStrings.GetStringIndex(actual);
            var r = AttributeLiteralNormalizer.Normalize(actual);
            return "MyRuntimeModelGC." + SynoLio.LiteralStringManager.GCVariableName(r) + ".AttributeValue";
      }
      else
      {
        return VarNameNormalizer.FromUserInputForm(node.GetText(), true);
      }
    }   // method

  }   // class
}   // namespace
