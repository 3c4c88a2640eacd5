/*
 * Keeps a registry of named functions that expressions may call. Each function is a
 * VentityFuncSpec that wraps a reflected method with its name, help text, prototype, identifier
 * type and argument-count bounds. The single instance, created by the static Instance field, fills
 * one case-insensitive table in this order: System.Math methods, then the built-in macro
 * templates, then attributed methods from the configured libraries. It then builds two sorted
 * autocomplete lists from that table. User macros live in a second table that callers add to,
 * remove from or clear at any time, and lookups search that table first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace GarveRo.FunctionImports
{
    public class FunctionImportManager
    {
        #region Static Members
        /// <summary>
        /// Built during type initialization; the private constructor below is the only place the
        /// two static tables are created and filled.
        /// </summary>
        public static FunctionImportManager Instance = new FunctionImportManager();
        /// <summary>
        /// Holds math functions, built-in macros and library functions, keyed by short name without
        /// regard to case; the first entry under a name stays, because later library additions with
        /// that name are skipped.
        /// </summary>
        private static Dictionary<string, VentityFuncSpec> _builtinFunctions;
        /// <summary>
        /// Holds macros defined by the user, replaced by name on each add; lookups check this table
        /// before the built-in one.
        /// </summary>
        private static Dictionary<string, VentityFuncSpec> _userMacroFunctions;
        #endregion




        private FunctionImportManager()
        {
            lock (this.GetType())
            {
                _builtinFunctions = new Dictionary<string, VentityFuncSpec>(StringComparer.InvariantCultureIgnoreCase);
                _userMacroFunctions = new Dictionary<string, VentityFuncSpec>(StringComparer.InvariantCultureIgnoreCase);
                // Add built-ins
                _builtinFunctions.Add("Abs", VentityFuncSpecFor("System.Math", "Abs", "Returns the absolute value of a double-precision floating-point number.", "Abs(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                // Angle functions are tagged UnitString and plain-value functions ValueArgument;
                // the VentityFuncSpec constructor also appends this tag to each prototype.
                _builtinFunctions.Add("Sin", VentityFuncSpecFor("System.Math", "Sin", "Returns the sine of the specified angle.", "Sin(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("Cos", VentityFuncSpecFor("System.Math", "Cos", "Returns the cosine of the specified angle.", "Cos(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("Tan", VentityFuncSpecFor("System.Math", "Tan", "Returns the tangent of the specified angle.", "Tan(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("Sinh", VentityFuncSpecFor("System.Math", "Sinh", "Returns the hyperbolic sine of the specified angle.", "Sinh(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("Cosh", VentityFuncSpecFor("System.Math", "Cosh", "Returns the hyperbolic cosine of the specified angle.", "Cosh(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("Tanh", VentityFuncSpecFor("System.Math", "Tanh", "Returns the hyperbolic tangent of the specified angle.", "Tanh(angle)", SynoLio.ObjectIdentifierType.UnitString));
                // The method name is matched ignoring case, so ASin, ACos and ATan find Math.Asin,
                // Math.Acos and Math.Atan.
                _builtinFunctions.Add("ASin", VentityFuncSpecFor("System.Math", "ASin", "Returns the angle whose sine is the specified number.", "ASin(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("ACos", VentityFuncSpecFor("System.Math", "ACos", "Returns the angle whose cosine is the specified number.", "ACos(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("ATan", VentityFuncSpecFor("System.Math", "ATan", "Returns the angle whose tangent is the specified number.", "ATan(angle)", SynoLio.ObjectIdentifierType.UnitString));
                _builtinFunctions.Add("Ceiling", VentityFuncSpecFor("System.Math", "Ceiling", "Returns the smallest integral value that is greater than or equal to the specified double-precision floating-point number.", "Ceiling(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                _builtinFunctions.Add("Floor", VentityFuncSpecFor("System.Math", "Floor", "Returns the largest integer less than or equal to the specified double-precision floating-point number.", "Floor(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                _builtinFunctions.Add("Truncate", VentityFuncSpecFor("System.Math", "Truncate", "Calculates the integral part of a specified double-precision floating-point number.", "Truncate(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                // Math.Sign(double) returns int, which the lookup accepts and Invoke later
                // converts to double.
                _builtinFunctions.Add("Sign", VentityFuncSpecFor("System.Math", "Sign", "Returns a value indicating the sign of a double-precision floating-point number.", "Sign(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                // LN and Log run the same lookup of Math.Log. Whether the one- or two-double
                // overload backs them depends on the order reflection returns, and that choice
                // sets their argument bounds.
                _builtinFunctions.Add("LN", VentityFuncSpecFor("System.Math", "Log", "Returns the natural (base e) logarithm of a specified number.", "LN(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                _builtinFunctions.Add("Log", VentityFuncSpecFor("System.Math", "Log", "Returns the natural (base e) logarithm of a specified number.", "Log(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                _builtinFunctions.Add("Log10", VentityFuncSpecFor("System.Math", "Log10", "Returns the base 10 logarithm of a specified number.", "Log10(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                _builtinFunctions.Add("Exp", VentityFuncSpecFor("System.Math", "Exp", "Returns e raised to the specified power.", "Exp(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                // Math.Pow takes two doubles, so its entry requires exactly two arguments.
                _builtinFunctions.Add("Pow", VentityFuncSpecFor("System.Math", "Pow", "Returns a specified number raised to the specified power.", "Pow(value,exponent)", SynoLio.ObjectIdentifierType.ValueArgument));
                _builtinFunctions.Add("Sqrt", VentityFuncSpecFor("System.Math", "Sqrt", "Returns the square root of a specified number.", "Sqrt(value)", SynoLio.ObjectIdentifierType.ValueArgument));
                // The built-in macros, as macros: a call of one is expanded into its variables.
                foreach (var template in GarveRo.Macros.MacroTemplateKeeper.BuiltinTemplates)
                {
                    // Inputs are the template variables with a positive InputNumber, ordered by
                    // it, with every M$ removed. For SMOOTHI this gives the prototype
                    // SMOOTHI(Input, DelayTime, InitialValue) with exactly three arguments
                    // required.
                    var inputs = template.MacroVariables.Where(v => v.InputNumber > 0).OrderBy(v => v.InputNumber).Select(v => v.Name.Replace("M$", "")).ToList();
                    // Add throws on a name already present, so a template named like one of the
                    // math entries would abort construction.
                    _builtinFunctions.Add(template.Name, new VentityFuncSpec(GetType().GetMethod("DummyMacroFunc"), template.Name, "Built-in macro " + template.Name + ".",
                        template.Name + "(" + string.Join(", ", inputs) + ")", SynoLio.ObjectIdentifierType.KeywordMacro, inputs.Count, inputs.Count));
                }
                // If any of them failed to load, remove them.
                List<string> removelist = new List<string>(_builtinFunctions.Keys);
                // The keys are copied first because removing from a dictionary while enumerating
                // it throws; null entries come from VentityFuncSpecFor when no qualifying method
                // was found.
                removelist.ForEach(n => { if (_builtinFunctions[n] == null) { _builtinFunctions.Remove(n); } });


                // Library functions are added after the built-ins, so a library method whose short
                // name is already taken is ignored.
                List<string> sourceLibraries = ModelSettings.Settings.FunctionImportSettings.SourceLibraries;

                // read them in here
                Load(sourceLibraries);

                // These lists are taken once, after loading, and only from the built-in table;
                // user macros are merged into the classic list on each read of
                // FunctionAutoComplete.
                List<string> classicAutoComplete = new List<string>();
                List<string> actionAutoComplete = new List<string>();
                foreach (VentityFuncSpec vfs in _builtinFunctions.Values)
                {
                    classicAutoComplete.Add(vfs.Prototype);
                    if (isActionFunction(vfs))
                    {
                        actionAutoComplete.Add(vfs.Prototype);
                    }
                }
                _functionAutoComplete = classicAutoComplete.ToArray();
                Array.Sort(_functionAutoComplete, StringComparer.InvariantCultureIgnoreCase);
                _actionFunctionAutoComplete = actionAutoComplete.ToArray();
                Array.Sort(_actionFunctionAutoComplete, StringComparer.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Only the two time-argument validated identifier types are kept out of the action list;
        /// every other type, macros included, counts as an action function.
        /// </summary>
        private bool isActionFunction(VentityFuncSpec vfs)
        {
            switch (vfs.ObjectIdentifierType)
            {
                case SynoLio.ObjectIdentifierType.TimeArgValidatedModelObject:
                case SynoLio.ObjectIdentifierType.TimeArgValidatedModelObjectOrSubscript: return false;
            }
            return true;
        }

        public IEnumerable<string> FunctionAutoComplete
        {
            get
            {
                if (_userMacroFunctions.Any())
                {
                    // Builds a new sequence on every read, ordered by the default string comparer
                    // rather than the invariant ignore-case order used for the cached array.
                    return _functionAutoComplete.Concat(_userMacroFunctions.Values.Select(vfs=>vfs.Prototype)).OrderBy(s=>s);
                }
                return _functionAutoComplete;
            }
        }
        /// <summary>
        /// User macros never appear in this list.
        /// </summary>
        public IEnumerable<string> ActionFunctionAutoComplete { get { return _actionFunctionAutoComplete; } }
        
        /// <summary>
        /// A user macro with the same name as a built-in hides it. Names match without regard to
        /// case, and an unknown name gives null.
        /// </summary>
        public VentityFuncSpec GetVentityMethod(string shortName)
        {
            if (_userMacroFunctions.ContainsKey(shortName))
            {
                return _userMacroFunctions[shortName];
            }
            if (_builtinFunctions.ContainsKey(shortName))
            {
                return _builtinFunctions[shortName];
            }
           return null;
        }

        public bool IsAFunction(string funcname)
        {
            return _userMacroFunctions.ContainsKey(funcname) || _builtinFunctions.ContainsKey(funcname);
        }

        
        /// <summary>
        /// Reads function import spec attributes from the specified libraries
        /// </summary>
        /// <param name="sourceLibraries">The list of libraries (DLLS) to source the functions.</param>
        private void Load(List<string> sourceLibraries)
        {
            foreach (string library in sourceLibraries)
            {
                try
                {
                    // A library that fails partway is logged and skipped. Functions already added
                    // from it stay registered. A library beside the program's assemblies is found
                    // from any current folder; otherwise the name is looked up as written.
                    string besideProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, library);
                    Assembly assm = Assembly.LoadFrom(File.Exists(besideProgram) ? besideProgram : library);
                    // If GetTypes throws, nothing from this library has been registered yet, so
                    // the whole library is skipped.
                    Type[] assmtypes = assm.GetTypes();
                    foreach (Type type in assmtypes)
                    {
                        // GetMethods returns public methods, static and instance, including
                        // inherited ones; only those carrying the attribute are taken.
                        MethodInfo[] methodinfolist = type.GetMethods();
                        foreach (MethodInfo methodInfo in methodinfolist)
                        {
                            SynoLio.VentityFuncSpecAttribute vfsa = methodInfo.GetCustomAttribute(typeof(SynoLio.VentityFuncSpecAttribute)) as SynoLio.VentityFuncSpecAttribute;
                            if (vfsa != null)
                            {
                                AddMethodInfo(methodInfo, vfsa);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(string.Format("Failure to fully load {0} : {1}.", library, e.Message));
                }
            }
        }

        private void AddMethodInfo(MethodInfo methodInfo, SynoLio.VentityFuncSpecAttribute vfsa)
        {
            // A short name already registered, by a built-in or by an earlier library, is skipped
            // without notice.
            if (!_builtinFunctions.ContainsKey(vfsa.ShortName))
            {
                // An attribute made without argument counts leaves both at 0: any count is taken.
                bool counted = vfsa.MinimumArguments != 0 || vfsa.MaximumArguments != 0;
                // For example, counts 1 and 3 give bounds 1..3, while 0 and 0 give
                // 0..int.MaxValue.
                _builtinFunctions.Add(vfsa.ShortName, new VentityFuncSpec(methodInfo, vfsa.ShortName, vfsa.Description, vfsa.Prototype, vfsa.ObjectIdentifierType,
                    vfsa.MinimumArguments, counted ? vfsa.MaximumArguments : int.MaxValue));
            }
        }

        /// <summary>
        /// Returns null when no matching method exists. An unknown type name makes Type.GetType
        /// return null, so the GetMethods call throws; that exception is logged here.
        /// </summary>
        private static VentityFuncSpec VentityFuncSpecFor(string typeName, string methodName, string description, string prototype, SynoLio.ObjectIdentifierType oidType)
        {
            try
            {
                // Only methods whose parameters are all double and whose return type is double or
                // int qualify. The first such overload found is used.
                MethodInfo info = Type.GetType(typeName).GetMethods().Where(n1 => n1.Name.Equals(methodName, StringComparison.OrdinalIgnoreCase) && n1.GetParameters().ToList().TrueForAll(n2 => n2.ParameterType.Equals(typeof(double))) && (n1.ReturnType.Equals(typeof(double)) || n1.ReturnType.Equals(typeof(int)))).FirstOrDefault();
                if (info != null)
                {
                    // Both bounds are the parameter count, so a one-parameter method accepts
                    // exactly one argument.
                    return new VentityFuncSpec(info, methodName, description, prototype, oidType, info.GetParameters().Length, info.GetParameters().Length);
                }
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error trying to find a library method called {0}.{1} that accepts and returns doubles.\r\n\t{2}", typeName, methodName, e.Message);
            }
            return null;
        }

        /// <summary>
        /// Sorted prototypes of every built-in, set once in the constructor.
        /// </summary>
        private string[] _functionAutoComplete;
        /// <summary>
        /// Same as above, minus the functions that isActionFunction rejects.
        /// </summary>
        private string[] _actionFunctionAutoComplete;

        public void ClearUserMacroFuncSpecs()
        {
            _userMacroFunctions.Clear();
        }

        public bool RemoveUserMacroFuncSpec(string macroName)
        {
            // Returns false when no user macro has that name; only this table is changed.
            return _userMacroFunctions.Remove(macroName);
        }




        public void AddUserMacroFuncSpec(GarveRo.VUserMacro userMacro)
        {
            // For a macro Foo with inputs a and b the prototype is Foo(a, b), to which the
            // constructor appends the identifier-type suffix.
            string prototype = userMacro.Name + "(" + string.Join(", ", userMacro.InputVarNames) + ")";

            MethodInfo dummyMacroFunc = this.GetType().GetMethod("DummyMacroFunc");
            // Assigning by index replaces any earlier spec of that name; the argument count must
            // equal the number of inputs.
            _userMacroFunctions[userMacro.Name] = new VentityFuncSpec(dummyMacroFunc, userMacro.Name, userMacro.Description, prototype, SynoLio.ObjectIdentifierType.KeywordMacro,
                userMacro.InputVarNames.Count, userMacro.InputVarNames.Count);

        }

        /// <summary>
        /// Serves as the reflected method behind every macro entry. It is public and static so that
        /// GetMethod finds it and Invoke's null target works; calling it yields NaN.
        /// </summary>
        public static double DummyMacroFunc()
        {
            return double.NaN;
        }



    }



    /// <summary>
    /// Describes one callable function: the reflected method plus the name, help text, prototype,
    /// identifier type and argument bounds used by the expression tools.
    /// </summary>
    public class VentityFuncSpec
    {
        private MethodInfo m_methodInfo;
        /// <summary>
        /// Cached text of LongName, built on first read.
        /// </summary>
        private string m_longName;
        public string ShortName { get; }
        public string Description { get; }
        public string Prototype { get; }
        public SynoLio.ObjectIdentifierType ObjectIdentifierType { get; }
        /// <summary>
        /// Bounds default to 0..int.MaxValue when the constructor is given no counts.
        /// </summary>
        public int MinimumArguments { get; }
        public int MaximumArguments { get; }

        public VentityFuncSpec(MethodInfo mi, string shortName, string description, string prototype, SynoLio.ObjectIdentifierType oidType = SynoLio.ObjectIdentifierType.Unknown,
            int minimumArguments = 0, int maximumArguments = int.MaxValue)
        {
            m_methodInfo = mi;
            MinimumArguments = minimumArguments;
            MaximumArguments = maximumArguments;
            // A null short name falls back to the method's own name.
            this.ShortName = shortName ?? m_methodInfo.Name;
            this.Description = description;
            this.ObjectIdentifierType = oidType;
            if (String.IsNullOrEmpty(prototype))
            {
                prototype = ShortName + "()";
            }
            // The stored prototype always ends with a question mark and the numeric value of the
            // identifier type. An empty prototype for Foo becomes Foo() followed by that suffix.
            this.Prototype = prototype + "?" + ((int)oidType).ToString();
        }

        public string LongName
        {
            get
            {
                if (m_longName == null)
                {
                    // Uses the short name, not the method name, so LN stays LN. For a method
                    // returning double with one double parameter v it reads Double
                    // LN(System.Double v).
                    string returnTypeName = m_methodInfo.ReturnType.Name;
                    StringBuilder sb = new StringBuilder();
                    foreach (ParameterInfo parameterInfo in m_methodInfo.GetParameters())
                    {
                        // ParameterType prints its full name while the return type uses Name; the
                        // trailing comma is trimmed after the loop.
                        sb.AppendFormat("{0} {1},", parameterInfo.ParameterType, parameterInfo.Name);
                    }
                    m_longName = string.Format("{2} {0}({1})", ShortName, sb.ToString().TrimEnd(','), returnTypeName);
                }
                return m_longName;
            }
        }

        /// <summary>
        /// Uses the reflected method's name, so ASin gives System.Math.Asin and both LN and Log
        /// give System.Math.Log; an instance method yields only its bare name.
        /// </summary>
        public string CompilableName { get { return (m_methodInfo.IsStatic ? m_methodInfo.DeclaringType.FullName + "." : "") + m_methodInfo.Name; } }

        public double Invoke(params object[] parameters)
        {
            // The target is null, so only static methods can be invoked. The result is converted
            // to double.
            return Convert.ToDouble(m_methodInfo.Invoke(null, parameters));
        }

        public override string ToString()
        {
            return this.LongName;
        }
    }
}
