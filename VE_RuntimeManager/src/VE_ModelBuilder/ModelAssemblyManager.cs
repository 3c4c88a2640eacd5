/*
 * Builds and caches in-memory compiled assemblies that hold a model's generated C# code.
 * ModelAssemblyManager keys each assembly by the adapter's namespace suffix and the enabled
 * save-list fields. On a miss it has ModelSourceWriter produce the whole source in one Write call,
 * then compiles it with CodeDOM. ModelSourceWriter records the model item behind each generated
 * line while writing, so compile errors can be traced back to variables, attributes, triggers or
 * actions. The numeric entity type index, meaning a class's position in m_classes, ties the
 * generated pieces together: NewEntity, FindEntity, CreateEntity, ForEach and the globals all use
 * it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.CSharp;
using SynoLio;
using SynoLio.Model;
using SynoLio.Naming;
using GarveRo;
using GarveRo.Adapter;
using VE_RuntimeManager.VE_ModelBuilder.ModelElements;

namespace VE_RuntimeManager.VE_ModelBuilder
{
    /// <summary>
    /// Turns a model, through its runtime adapter and the model elements, into one C# source (a
    /// class per entity type, the runtime model and its globals) and compiles it in memory.
    /// </summary>
    public static class ModelAssemblyManager
    {
        /// <summary>
        /// Cache of compiled results by key, shared across threads and guarded by locking the
        /// dictionary itself; entries are never removed, and a result with compile errors is cached
        /// like a good one.
        /// </summary>
        private static readonly Dictionary<string, ModelAssembly> s_assemblies = new Dictionary<string, ModelAssembly>();

        /// <summary>
        /// One assembly per adapter and save list: the iterations of a sensitivity run share it.
        /// </summary>
        public static ModelAssembly GetModelAssembly(IRuntimeAdapter adapter, IModelRunConfig modelRunConfig)
        {
            var runtimeAdapter = (RuntimeAdapter)adapter;
            // Example: suffix "A" with enabled save items "Town.Rate" and "Town.Pop" gives the key
            // "A|Town.Rate,Town.Pop"; a null save list gives "A|". Disabled items do not change
            // the key, and order matters, so the same set in a different order compiles again.
            var key = runtimeAdapter.ModelNamespaceSuffix + "|" + string.Join(",", modelRunConfig.SaveList?.Items.Where(i => i.Enabled).Select(i => i.FullFieldName) ?? new string[0]);
            // The lock is held through the whole compile, so concurrent callers for one key wait
            // and reuse a single compile; callers for other keys also wait meanwhile.
            lock (s_assemblies)
            {
                if (!s_assemblies.TryGetValue(key, out var modelAssembly))
                {
                    // The writer is built fresh per compile, because its line map and
                    // calculation-group list are filled during Write.
                    modelAssembly = Compile(new ModelSourceWriter(runtimeAdapter, modelRunConfig.SaveList), runtimeAdapter.LibraryDependencies);
                    s_assemblies[key] = modelAssembly;
                }
                return modelAssembly;
            }
        }

        /// <summary>
        /// Returns a ModelAssembly that always carries the source; CompiledAssembly and the globals
        /// instance are set only when there are no errors.
        /// </summary>
        private static ModelAssembly Compile(ModelSourceWriter writer, IEnumerable<string> libraries)
        {
            // Write must run before any ItemAtLine call below, since the line-to-item map is
            // filled only as the source is written.
            var modelAssembly = new ModelAssembly { Source = writer.Write() };
            // Compiles as UTF-8 source with the listed warnings suppressed; warnings are dropped
            // below anyway, so only errors matter.
            var parameters = new CompilerParameters { GenerateInMemory = true, CompilerOptions = "/codepage:65001 /nowarn:0168,0169,0219,0414,0649" };
            var programFolder = AppDomain.CurrentDomain.BaseDirectory;
            // MathNet.Numerics.dll is always appended to the adapter's libraries.
            foreach (var library in libraries.Append("MathNet.Numerics.dll"))
            {
                var besideProgram = Path.Combine(programFolder, library);
                // Uses the copy next to the running program when one exists; otherwise the bare
                // name is left for the compiler to resolve.
                parameters.ReferencedAssemblies.Add(File.Exists(besideProgram) ? besideProgram : library);
            }
            using (var provider = new CSharpCodeProvider())
            {
                var results = provider.CompileAssemblyFromSource(parameters, modelAssembly.Source);
                foreach (CompilerError error in results.Errors)
                {
                    // Only real errors are recorded; each error keeps its compiler position, and
                    // ItemAtLine maps that line back to a model item, or null for scaffolding
                    // lines.
                    if (!error.IsWarning)
                        modelAssembly.Errors.Add(new VModelCompileError($"({error.Line},{error.Column}) {error.ErrorNumber}: {error.ErrorText}", writer.ItemAtLine(error.Line), error.Line));
                }
                // With any error, the assembly is returned without CompiledAssembly or globals, so
                // callers must check Errors first.
                if (modelAssembly.Errors.Any())
                    return modelAssembly;
                modelAssembly.CompiledAssembly = results.CompiledAssembly;
                // Single throws unless exactly one compiled type derives from
                // VentityRuntimeGlobalsBase; the generated source declares one such class,
                // VentityRuntimeGlobals.
                var globalsType = results.CompiledAssembly.GetTypes().Single(t => typeof(VentityRuntimeGlobalsBase).IsAssignableFrom(t));
                // The globals instance's constructor registers every entity type, so creating it
                // here runs that registration once per cached assembly.
                modelAssembly.VentityRuntimeGlobals = (VentityRuntimeGlobalsBase)Activator.CreateInstance(globalsType);
            }
            return modelAssembly;
        }
    }

    /// <summary>
    /// Writes the C# source of one model and remembers which model item each line came from.
    /// </summary>
    internal class ModelSourceWriter
    {
        /// <summary>
        /// Supplies the model definition, root entity definitions, namespace includes, names and
        /// suffix used throughout the generated source.
        /// </summary>
        private readonly RuntimeAdapter m_adapter;
        /// <summary>
        /// Holds the EntityClassData of the root entity types; the header line and the
        /// intent-marker switch also come from it.
        /// </summary>
        private readonly EntitySet m_entitySet;
        /// <summary>
        /// Accumulates the generated source; lines are joined with '\n' only.
        /// </summary>
        private readonly StringBuilder m_source = new StringBuilder();
        /// <summary>
        /// Maps a 1-based generated line number to the model item that produced it, as used for
        /// compile errors.
        /// </summary>
        private readonly Dictionary<int, object> m_itemsByLine = new Dictionary<int, object>();
        /// <summary>
        /// Starts at 1 to match the compiler's 1-based error line numbers.
        /// </summary>
        private int m_line = 1;

        /// <summary>
        /// (sequence number, entity type index, class name, method name) of each calculation
        /// group; the runtime model runs them in sequence order.
        /// </summary>
        private readonly List<Tuple<int, int, string, string>> m_calculationGroups = new List<Tuple<int, int, string, string>>();

        /// <summary>
        /// The classes to write, by entity type index: the entity types in the adapter's order,
        /// then their collections.
        /// </summary>
        private readonly List<EntityClassData> m_classes = new List<EntityClassData>();

        /// <summary>
        /// Builds the class list in a fixed order (entity types, then all their collections, then
        /// all their actions), so each class's position becomes its entity type index in every
        /// generated switch and ForEach call.
        /// </summary>
        public ModelSourceWriter(RuntimeAdapter adapter, IModelSaveList saveList)
        {
            m_adapter = adapter;
            m_entitySet = new EntitySet { MyGarveRo = adapter.ModelDefinition };
            foreach (var entityDefinition in adapter.RootLevelEntityDefinitions)
                m_entitySet.Entities.Add(new EntityClassData(entityDefinition, m_entitySet, saveList, adapter.SaveMacroVariables));
            m_classes.AddRange(m_entitySet.Entities);
            m_classes.AddRange(m_entitySet.Entities.SelectMany(e => e.Collections));
            m_classes.AddRange(m_entitySet.Entities.SelectMany(e => e.Actions));
        }

        /// <summary>
        /// Returns null for lines without a recorded item, such as braces and switch scaffolding.
        /// </summary>
        public object ItemAtLine(int line) => m_itemsByLine.TryGetValue(line, out var item) ? item : null;

        /// <summary>
        /// Example: a capsule runtime name "Town Hall-2" gives "VE_Town_Hall_2". Collections use
        /// their RuntimeTypeName instead, and two names that differ only in non-alphanumeric
        /// characters map to the same class name.
        /// </summary>
        private static string ClassName(EntityClassData entityClass) =>
            "VE_" + new string((entityClass.IsCollection ? entityClass.RuntimeTypeName : entityClass.MyCapsule.RuntimeName).Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());

        /// <summary>
        /// The model's field of a main collection, named after its members' type.
        /// </summary>
        private static string MainCollectionField(EntityClassData collection) => "MainCollection_" + ((Capsule)collection.MyCapsule.Parent).RuntimeName;

        /// <summary>
        /// Returns -1 when the capsule has no class; some callers check for this, others index
        /// m_classes with the result directly.
        /// </summary>
        private int IndexOf(Capsule capsule) => m_classes.FindIndex(c => c.MyCapsule == capsule);

        /// <summary>
        /// Writes one source line. When an item is given, it is mapped to this line's number, and
        /// the number is then advanced.
        /// </summary>
        private void Line(string text, object item = null)
        {
            if (item != null && m_entitySet.GenerateIntentMarkers)
                Line("// " + ((item as IModelTreeNode)?.Lineage ?? item.ToString()));
            if (item != null)
                m_itemsByLine[m_line] = item;
            m_source.Append(text).Append('\n');
            m_line++;
        }

        /// <summary>
        /// The variables that are fields of the class; an action's variables named with a path
        /// (●) belong to other entities.
        /// </summary>
        private static IEnumerable<Variable> ValueVariables(Capsule capsule) =>
            capsule.AllVariables.Where(v => !v.IsBuiltIn && v.TargetTreeNodeType != ModelTreeNodeType.TableFunction
                && !v.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar));

        /// <summary>
        /// The order below matters: every entity class must be written before WriteRuntimeModel,
        /// because WriteEntityClass fills m_calculationGroups, which Calculate reads.
        /// </summary>
        public string Write()
        {
            Line($"// Generated {m_entitySet.Created:u} by {m_entitySet.CreatedBy} from model {m_adapter.Name}.");
            foreach (var include in m_adapter.NamespaceIncludes)
                Line($"using {include};");
            Line($"namespace {TypeBaseData.GENERATED_CODE_NAMESPACE}_{m_adapter.ModelNamespaceSuffix}");
            Line("{");
            // The loop index passed here is the entity type index used by the generated runtime
            // model.
            for (var index = 0; index < m_classes.Count; index++)
                WriteEntityClass(m_classes[index], index);
            WriteRuntimeModel();
            WriteGlobals();
            Line("}");
            return m_source.ToString();
        }

        /// <summary>
        /// Writes one generated class derived from VE_EntityTypeBase. The order inside follows the
        /// text: value fields, attributes, references, data variables, triggers, optional action
        /// and collection members, then the initialization, calculation, integration and setter
        /// overrides.
        /// </summary>
        private void WriteEntityClass(EntityClassData entityClass, int typeIndex)
        {
            var capsule = entityClass.MyCapsule;
            var className = ClassName(entityClass);
            Line($"public class {className} : VE_EntityTypeBase");
            Line("{");
            // Every class gets a back-pointer to the runtime model; NewEntity sets it when the
            // entity is created.
            Line("public VE_RuntimeModel MyRuntimeModelGC;");
            // "Town.Rate" in an equation reads the singular entity type Town as "town.", unless a reference
            // of the same name reaches it.
            foreach (var singular in m_entitySet.Entities.Where(e => e.IsSingular && capsule.AllReferences.All(r => r.RuntimeName != e.MyCapsule.RuntimeName)))
                Line($"public {ClassName(singular)} {singular.MyCapsule.RuntimeName} => MyRuntimeModelGC.Singleton_{singular.MyCapsule.RuntimeName};");
            // Each value variable gets a current value and a flag telling whether it has been
            // initialized; the _ICV and SetVariable members below use both.
            foreach (var variable in ValueVariables(capsule))
                Line($"public double {variable.RuntimeName}_CURRENT; public bool {variable.RuntimeName}_HASBEENINITIALIZED;", variable);
            var attributes = capsule.AllAttributes.Where(a => !a.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar)).ToList();
            // An attribute with no matching AttributeData falls back to one carrying only its
            // name, so its initial-value function name and definition come from that default
            // object.
            var attributeData = attributes.Select(a => entityClass.Attributes.FirstOrDefault(d => d.Name == a.Name) ?? new AttributeData { Name = a.Name }).ToList();
            Line($"public {className}()");
            Line("{");
            // The index passed to RuntimeAttribute is the attribute's position in this filtered
            // list, the same position that SetAttribute switches on.
            for (var i = 0; i < attributes.Count; i++)
                Line($"{attributes[i].RuntimeName} = new RuntimeAttribute(this, {i}) {{ InitialValue = {attributeData[i].InitialValueFunctionName} }};", attributes[i]);
            Line("}");
            for (var i = 0; i < attributes.Count; i++)
            {
                Line($"public RuntimeAttribute {attributes[i].RuntimeName};", attributes[i]);
                Line(attributeData[i].InitialValueFunctionDef, attributes[i]);
            }
            WriteReferences(entityClass);
            WriteDataVariables(capsule);
            WriteTriggers(capsule);
            if (entityClass.IsAction)
                WriteAction((ActionData)entityClass);
            if (entityClass.IsCollection)
            {
                // A collection's Members list is typed with the class of the collection's parent
                // capsule, which holds its members.
                var members = ClassName(m_classes[IndexOf((Capsule)capsule.Parent)]);
                Line($"public List<{members}> Members = new List<{members}>();");
                Line("public double _MyCount { get { return Members.Count; } }");
                foreach (var aggregate in capsule.AllVariables.OfType<AggregateVariable>().Where(a => a.TargetVariable != null))
                {
                    // Without an if-empty expression the aggregate passes 0 as its
                    // empty-collection value.
                    var ifEmpty = aggregate.HasEmptyExpression ? entityClass.OptimizeInstruction(aggregate.CompiledIfEmptyExpression) : "0";
                    Line($"public double {aggregate.AggregateMethodName}_SAFE() {{ return Aggregate(\"{aggregate.AggregateFunction}\", Members.Select(m => m.{aggregate.TargetVariable.RuntimeName}_CURRENT).ToList(), {ifEmpty}); }}", aggregate);
                }
            }
            // Saved indices count only stored value variables. Example: with stored Pop and Rate,
            // Pop_SAVEDINDEX is 0 and Rate_SAVEDINDEX is 1, matching GetSavedValue's cases.
            var saved = SavedVariables(capsule);
            for (var i = 0; i < saved.Count; i++)
                Line($"public int {saved[i].RuntimeName}_SAVEDINDEX = {i};");

            foreach (var variable in ValueVariables(capsule))
            {
                // _ICV evaluates the initialization equation only the first time and afterwards
                // returns the cached value; a value already set through SetVariable sets the flag,
                // so initialization will not overwrite it.
                Line($"public double {variable.RuntimeName}_ICV() {{ if (!{variable.RuntimeName}_HASBEENINITIALIZED) {{ {variable.RuntimeName}_HASBEENINITIALIZED = true; {variable.RuntimeName}_CURRENT = {entityClass.OptimizeInstruction(variable.InitializationEquationOrZero)}; }} return {variable.RuntimeName}_CURRENT; }}", variable);
                if (variable.IsOnDemandCalculation)
                    Line($"public double {variable.RuntimeName}_ODCV() {{ return {entityClass.OptimizeInstruction(variable.CompilableOnDemandEquation)}; }}", variable);
            }
            foreach (var table in entityClass.TableFunctions)
            {
                var name = capsule.GetVariable(table.Name).RuntimeName;
                // Table data is written into mutable arrays so SetTableFunction can swap them at
                // run time; the table name resolves to the variable's runtime name.
                Line($"public double[] {name}_X = {table.XValuesAsString}; public double[] {name}_Y = {table.YValuesAsString};", capsule.GetVariable(table.Name));
                Line($"public double {name}(double x) {{ return Lookup({name}_X, {name}_Y, x); }}");
            }
            Line("public void InitializeVariables()");
            Line("{");
            // Attributes already given a value, for example through SetAttribute, keep it; only
            // null ones take their initial value.
            foreach (var attribute in attributes)
                Line($"if ({attribute.RuntimeName}.CurrentValue == null) {attribute.RuntimeName}.CurrentValue = {attribute.RuntimeName}.InitialValue();", attribute);
            foreach (var variable in ValueVariables(capsule))
                Line($"{variable.RuntimeName}_ICV();", variable);
            Line("}");

            // Groups are written in sequence order and also recorded with this class's type index,
            // so Calculate can interleave groups of all classes by sequence number.
            foreach (var group in capsule.CalculationGroups.OrderBy(g => g.SequenceNumber))
            {
                m_calculationGroups.Add(Tuple.Create(group.SequenceNumber, typeIndex, className, group.CalculationGroupName));
                Line($"public void {group.CalculationGroupName}()");
                Line("{");
                // Aggregates are refreshed from the members first, so the sequenced variables
                // after them read current aggregate values.
                foreach (var aggregate in group.AggregateVariables)
                    Line($"{aggregate.RuntimeName}_CURRENT = {aggregate.AggregateMethodName}_SAFE();", aggregate);
                // Built-in variables are skipped; the others are assigned in the group's sequence
                // order.
                foreach (var variable in group.SequencedVariables.Where(v => !v.IsBuiltIn))
                {
                    Line($"{variable.RuntimeName}_CURRENT = {entityClass.OptimizeInstruction(variable.SafeCompiledExpression)};", variable);
                }
                Line("}");
            }

            Line("public override void Integrate()");
            Line("{");
            // Flow updates are copied verbatim as generated lines; a null list gives an empty
            // Integrate body.
            foreach (var update in capsule.FlowUpdateList ?? new List<string>())
                Line(update);
            Line("}");

            Line("public override void SetVariable(int index, double value)");
            Line("{");
            Line("switch (index)");
            Line("{");
            // The case index is the variable's position in AllVariables, including skipped ones.
            // Example: [Time (built-in), Pop, Rate] gives case 1 for Pop and case 2 for Rate, with
            // no case 0.
            var variableIndex = 0;
            foreach (var variable in capsule.AllVariables)
            {
                if (ValueVariables(capsule).Contains(variable))
                    Line($"case {variableIndex}: {variable.RuntimeName}_CURRENT = value; {variable.RuntimeName}_HASBEENINITIALIZED = true; break;", variable);
                variableIndex++;
            }
            Line("}");
            Line("}");

            Line("public override void SetTableFunction(int index, double[] xValues, double[] yValues)");
            Line("{");
            Line("switch (index)");
            Line("{");
            // Table-function indices count only table functions, independently of the SetVariable
            // numbering.
            var tables = capsule.AllVariables.Where(v => v.TargetTreeNodeType == ModelTreeNodeType.TableFunction).ToList();
            for (var i = 0; i < tables.Count; i++)
                Line($"case {i}: {tables[i].RuntimeName}_X = xValues; {tables[i].RuntimeName}_Y = yValues; break;");
            Line("}");
            Line("}");

            Line("public override void SetAttribute(int index, string value)");
            Line("{");
            Line("switch (index)");
            Line("{");
            for (var i = 0; i < attributes.Count; i++)
                Line($"case {i}: {attributes[i].RuntimeName}.CurrentValue = value; break;");
            Line("}");
            Line("}");

            // Any index that is not a saved variable returns 0.
            Line("protected override double GetSavedValue(int index)");
            Line("{");
            Line("switch (index)");
            Line("{");
            for (var i = 0; i < saved.Count; i++)
                Line($"case {i}: return {saved[i].RuntimeName}_CURRENT;");
            Line("}");
            Line("return 0;");
            Line("}");
            Line("}");
        }

        /// <summary>
        /// A field per reference, with its target as _REF (and _REFX), and ResolveReferences: a
        /// reference with conditions points at the target entity whose id the condition values
        /// make; one without points at the target singleton.
        /// </summary>
        private void WriteReferences(EntityClassData entityClass)
        {
            // Resolutions are collected while the fields are written, then emitted together inside
            // ResolveReferences.
            var resolutions = new List<string>();
            foreach (var reference in entityClass.References)
            {
                var target = reference.MyVReference.SecondaryTreeNode as Capsule;
                var targetIndex = target == null ? -1 : IndexOf(target);
                // References whose target is not a capsule with a generated class get neither a
                // field nor a resolution.
                if (targetIndex < 0)
                    continue;
                var targetClass = ClassName(m_classes[targetIndex]);
                var name = reference.MyVReference.RuntimeName;
                Line($"public RuntimeReference<{targetClass}> {name} = new RuntimeReference<{targetClass}>();", reference.MyVReference);
                Line($"public {targetClass} {name}_REF {{ get {{ return {name}.referredtoentity; }} }} public {targetClass} {name}_REFX {{ get {{ return {name}.referredtoentity; }} }}");
                // The UID is looked up from the values of the reference's discriminator condition,
                // which are evaluated on this entity when ResolveReferences runs.
                resolutions.Add(reference.TargetIsSingleton
                    ? $"{name}.referredtoentity = MyRuntimeModelGC.Singleton_{target.RuntimeName};"
                    : $"{name}.referredtoentity = ({targetClass})MyRuntimeModelGC.FindEntity({targetIndex}, MyRuntimeModelGC.MyRuntimeContext.RuntimeUIDManager.FindUID({reference.CompositeDiscriminatorCompilableCondition2}));");
            }
            // Written even when there are no references, giving the override an empty body.
            Line("public override void ResolveReferences()");
            Line("{");
            foreach (var resolution in resolutions)
                Line(resolution);
            Line("}");
        }

        /// <summary>
        /// RunTriggers: each trigger of the capsule, in sequence order, invokes its action in the
        /// phase of its schedule when its condition holds (ATTIME: at its time).
        /// </summary>
        private void WriteTriggers(Capsule capsule)
        {
            Line("public override void RunTriggers(int phase)");
            Line("{");
            // Unscheduled triggers and triggers whose action has no generated class are skipped.
            foreach (var trigger in capsule.AllTriggers.Where(t => t.ScheduleType != ActionScheduleTypes.NoSchedule).OrderBy(t => t.SequenceNumber))
            {
                var action = trigger.GetInvokedAction();
                var actionIndex = action == null ? -1 : IndexOf(action);
                if (actionIndex < 0)
                    continue;
                // StartOfPeriod maps to phase 0, EndOfPeriod to phase 2, and every other schedule,
                // ATTIME included, to phase 1.
                var phase = trigger.ScheduleType == ActionScheduleTypes.StartOfPeriod ? 0 : trigger.ScheduleType == ActionScheduleTypes.EndOfPeriod ? 2 : 1;
                // The trigger time is embedded as a tick count, so the generated code compares
                // against the exact instant.
                var when = trigger.ScheduleType == ActionScheduleTypes.ATTIME ? $" && MyRuntimeModel.RTModel_CurrentSimDateTime == new System.DateTime({trigger.TimeToTrigger.Ticks})" : "";
                // The trigger condition is wrapped in parentheses so that operators inside it
                // cannot bind with the phase test.
                Line($"if (phase == {phase}{when} && ({trigger.CompilableTriggerCondition})) MyRuntimeModelGC.RunAction_{ClassName(m_classes[actionIndex])}(this);", trigger);
            }
            Line("}");
        }

        /// <summary>
        /// An action's class: the entity that invokes it (_myParent, _invoker), the entities it
        /// makes (m_new...), and Run: make the entities, set the stocks its surrogates give, evaluate
        /// the action's variables in their sequence, log.
        /// </summary>
        private void WriteAction(ActionData action)
        {
            // Writes the action-specific members on top of the entity-class members already
            // written for this action capsule.
            var vAction = action.MyAction;
            // The parent is the capsule that owns the action; RunAction_ casts the invoker to this
            // class.
            var parentClass = ClassName(m_classes[IndexOf((Capsule)vAction.Parent)]);
            Line($"public {parentClass} _myParent; public VE_EntityTypeBase _invoker;");
            // A variable named with a path (parent●x, newperson●x, ref●x) sets x of that entity.
            var evaluations = (vAction.ActionVariableSequenceList ?? new List<Variable>()).Where(v => !(v is StockVariable)).Select(v =>
                v.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar)
                    ? action.ConvertFromSurrogateSeparator(v.RuntimeName) + "_CURRENT = " + action.OptimizeInstruction(v.ActionEvaluationText.Substring(v.ActionEvaluationText.IndexOf(" = ") + 3)) + ";"
                    : action.OptimizeInstruction(v.ActionEvaluationText) + ";").ToList();
            // Only Create actions look up the class of the entity type to create; -1 means nothing
            // is created.
            var createdIndex = vAction.ActionType == ActionTypes.Create ? IndexOf(m_adapter.ModelDefinition.EntityTypeByName(vAction.EntityTypeToCreate)) : -1;
            var created = createdIndex < 0 ? null : ClassName(m_classes[createdIndex]);
            var field = "m_" + vAction.newEntityTypeForCreate;
            if (createdIndex >= 0)
                Line($"public {created} {field};");
            // Allocate and Market actions write their own Run and return here, after the creation
            // field, if any, has been declared.
            if (vAction.ActionType == ActionTypes.Allocate || vAction.ActionType == ActionTypes.Market)
            {
                WriteAllocation(action);
                return;
            }
            // ProcessList is used only when its collection reference resolves to a main
            // collection; otherwise the action falls through to the plain branch.
            var processed = vAction.ActionType == ActionTypes.ProcessList ? ProcessedCollection(vAction, vAction.CollectionRefToProcess) : null;
            if (processed != null)
                Line($"public {ClassName(m_classes[IndexOf((Capsule)processed.MyCapsule.Parent)])} m_{vAction.refEntityTypeForProcessList};");
            Line("public void Run()");
            Line("{");
            if (createdIndex >= 0)
            {
                // The count defaults to 1, and the cast truncates. Example: 2.7 creates 2
                // entities, and 0 or less creates none.
                Line($"var count = (int)({action.OptimizeInstruction(vAction.CompilableNumberToCreate ?? "1")});", vAction);
                Line("for (var i = 0; i < count; i++)");
                Line("{");
                // The field is overwritten on each pass, so propagation and evaluations in this
                // iteration act on the entity just created.
                Line($"{field} = ({created})MyRuntimeModelGC.CreateEntity({createdIndex}, MyRuntimeModelGC.NewEntityUID({createdIndex}));");
                Line(action.PropagateStockFlowAuxAndAttributeCharacteristicsToNew(""), vAction);
                evaluations.ForEach(e => Line(e));
                Line(action.PropagateOtherAttributes(""), vAction);
                Line($"MyRuntimeModelGC.LogAction({Literal(vAction.Name)}, _invoker, {field});");
                Line("}");
            }
            else if (processed != null)
                WriteProcessList(action, processed, evaluations);
            else
            {
                Line(action.PropagateStockFlowAuxAndAttributeCharacteristicsToNew(""), vAction);
                evaluations.ForEach(e => Line(e));
                Line(action.PropagateOtherAttributes(""), vAction);
                // SelfDelete removes the parent only after the evaluations and propagation have
                // run; the log call that follows still passes that parent.
                if (vAction.ActionType == ActionTypes.SelfDelete)
                    Line("MyRuntimeModelGC.DeleteEntity(_myParent);");
                Line($"MyRuntimeModelGC.LogAction({Literal(vAction.Name)}, _invoker, _myParent);");
            }
            Line("}");
        }

        /// <summary>
        /// The main collection a ProcessList, Allocate or Market action goes through.
        /// </summary>
        private EntityClassData ProcessedCollection(VAction action, string collectionRef)
        {
            // Resolves the reference relative to the action; the order of fallbacks decides which
            // collection wins.
            var model = m_adapter.ModelDefinition;
            model.ResolveReferencedItemName(action, collectionRef, out var capsule, out var name);
            // The resolved capsule's collection is tried first, then the action's parent capsule,
            // then a model-wide lookup by the full reference text.
            var collection = capsule?.GetCollection(name) ?? (action.Parent as Capsule)?.GetCollection(name) ?? model.CollectionByName(collectionRef);
            // Returns null when the collection found is not one of the main collections.
            return MainCollections.FirstOrDefault(c => c.MyCapsule == collection);
        }

        /// <summary>
        /// Allocate: the quantity shared among the members of the first config's collection by what they request, in
        /// the order of their priorities (Allocation.ByPriority), each share set in the member's result variable.
        /// Market: the price at which the demand config's curves sum to the supply config's (Allocation.ClearingPrice),
        /// set in the market price, the curves reading it; each member gets its amount at that price in its result
        /// variable. Each member served is logged.
        /// </summary>
        private void WriteAllocation(ActionData action)
        {
            var vAction = action.MyAction;
            // Market uses two allocation configs, indices 0 and 1; Allocate uses one.
            var configs = Enumerable.Range(0, vAction.ActionType == ActionTypes.Market ? 2 : 1).Select(vAction.GetAllocationConfig).ToList();
            // Each config's member field name comes from the reference name at the same position.
            var fields = vAction.SpecificReferenceNames().Select(n => "m_" + n).ToList();
            var collections = configs.Select(c => ProcessedCollection(vAction, c.CollectionExpression.UserText)).ToList();
            // Code returns the optimized compilable text of an expression, or the fallback when
            // that text is empty.
            string Code(VExpressionText e, string otherwise) => string.IsNullOrEmpty(e.CompilableText) ? otherwise : action.OptimizeInstruction(e.CompilableText);
            // Set writes nothing when the target has no compilable text, so an unset result or
            // price variable simply is not assigned.
            string Set(VExpressionText target, string value) => string.IsNullOrEmpty(target.CompilableText) ? "" : $"{Code(target, "")} = {value};";
            for (var i = 0; i < configs.Count; i++)
                Line($"public {ClassName(m_classes[IndexOf((Capsule)collections[i].MyCapsule.Parent)])} {fields[i]};");
            Line("public void Run()");
            Line("{");
            for (var i = 0; i < configs.Count; i++)
                Line($"var members{i} = MyRuntimeModelGC.{MainCollectionField(collections[i])}.Members.ToList();");
            var log = $"MyRuntimeModelGC.LogAction({Literal(vAction.Name)}, _invoker, m);";
            if (vAction.ActionType == ActionTypes.Allocate)
            {
                var cfg = configs[0];
                Line("var requests = new double[members0.Count]; var priorities = new double[members0.Count]; var spreads = new double[members0.Count];");
                // The member field is set before each expression is evaluated, so RequestedAmount,
                // RequestPriority and StandardDeviation read that member's values.
                Line($"for (var i = 0; i < members0.Count; i++) {{ {fields[0]} = members0[i]; requests[i] = {Code(cfg.RequestedAmount, "0")}; priorities[i] = {Code(cfg.RequestPriority, "0")}; spreads[i] = {Code(cfg.StandardDeviation, "0")}; }}", vAction);
                Line($"var shares = SynoLio.Model.Allocation.ByPriority({Code(cfg.Quantity, "0")}, requests, priorities, spreads, {(cfg.IntegerAllocation ? "true" : "false")});", vAction);
                // The field is reset to each member before its share is stored and logged.
                Line($"for (var i = 0; i < members0.Count; i++) {{ var m = members0[i]; {fields[0]} = m; {Set(cfg.ResultVariable, "shares[i]")} {log} }}", vAction);
            }
            else
            {
                // A negative curve value counts as zero. Example: -3 becomes 0.
                string Amount(int i) => $"System.Math.Max(0, {Code(configs[i].DemandCurve, "0")})";
                for (var i = 0; i < 2; i++)
                    Line($"System.Func<double, double> total{i} = price => {{ {Set(vAction.MarketPrice, "price")} return members{i}.Sum(m => {{ {fields[i]} = m; return {Amount(i)}; }}); }};", vAction);
                // The market price is set to the clearing price after the search, since the totals
                // leave it at whichever price they evaluated last; the result amounts below then
                // read the clearing price.
                Line($"var clearing = SynoLio.Model.Allocation.ClearingPrice(price => total0(price) - total1(price)); {Set(vAction.MarketPrice, "clearing")}", vAction);
                for (var i = 0; i < 2; i++)
                    Line($"foreach (var m in members{i}) {{ {fields[i]} = m; {Set(configs[i].ResultVariable, Amount(i))} {log} }}", vAction);
            }
            Line("}");
        }

        /// <summary>
        /// ProcessList: the members of the collection that pass the filter, in the sort order, up
        /// to the maximum and while the condition holds, each in turn as m_ref... for the action's
        /// variables, and logged.
        /// </summary>
        private void WriteProcessList(ActionData action, EntityClassData collection, List<string> evaluations)
        {
            // Writes the body of Run for ProcessList; the surrounding braces come from
            // WriteAction.
            var vAction = action.MyAction;
            var field = "m_" + vAction.refEntityTypeForProcessList;
            string Code(string text, string otherwise) => string.IsNullOrEmpty(text) ? otherwise : action.OptimizeInstruction(text);
            // The filter runs with the member field set to each candidate in turn; without a
            // filter every member passes.
            Line($"var candidates = MyRuntimeModelGC.{MainCollectionField(collection)}.Members.Where(m => {{ {field} = m; return {Code(vAction.CompilableCollectionFilter, "true")}; }}).ToList();", vAction);
            if (vAction.SortOrder == ActionSortTypes.Ascending || vAction.SortOrder == ActionSortTypes.Descending)
                Line($"candidates = candidates.{(vAction.SortOrder == ActionSortTypes.Ascending ? "OrderBy" : "OrderByDescending")}(m => {{ {field} = m; return {Code(vAction.CompilableSortBy, "0")}; }}).ToList();", vAction);
            else if (vAction.SortOrder != ActionSortTypes.None)
                Line("candidates = candidates.OrderBy(m => MyVentityRandomServer.NextDouble()).ToList();");
            // Without a maximum every candidate may be processed. Example: a maximum of 3 with 5
            // candidates processes at most the first 3.
            Line($"var maximum = {Code(vAction.CompilableMaximumToSelect, "candidates.Count")};", vAction);
            Line("for (var i = 0; i < candidates.Count && i < maximum; i++)");
            Line("{");
            Line($"{field} = candidates[i];");
            // The first candidate that fails the while condition ends the loop, so later
            // candidates are not processed even if they would pass.
            Line($"if (!({Code(vAction.CompilableProcessWhileCondition, "true")})) break;", vAction);
            Line(action.PropagateStockFlowAuxAndAttributeCharacteristicsToNew(""), vAction);
            evaluations.ForEach(e => Line(e));
            Line(action.PropagateOtherAttributes(""), vAction);
            Line($"MyRuntimeModelGC.LogAction({Literal(vAction.Name)}, _invoker, {field});");
            Line("}");
        }

        /// <summary>
        /// A DataValue per data variable, set from the time series (NaN without one), and read into
        /// its _CURRENT each time slice.
        /// </summary>
        private void WriteDataVariables(Capsule capsule)
        {
            // The data-value index is the variable's position in AllVariables, the same numbering
            // SetVariable uses.
            var variables = capsule.AllVariables.ToList();
            var dataVariables = variables.OfType<DataVariable>().ToList();
            foreach (var data in dataVariables)
                Line($"public DataValue {data.RuntimeName} = new DataValue();", data);
            Line("public override void SetDataValues(int index, double[] interpolatedValues)");
            Line("{");
            Line("switch (index)");
            Line("{");
            foreach (var data in dataVariables)
                Line($"case {variables.IndexOf(data)}: {data.RuntimeName}.InterpolatedValues = interpolatedValues; break;");
            Line("}");
            Line("}");
            Line("public override void ReadDataValues(int timeSlice)");
            Line("{");
            foreach (var data in dataVariables)
            {
                // A data variable that was never given values falls back to a NaN series before it
                // is read.
                Line($"if ({data.RuntimeName}.InterpolatedValues == null) {data.RuntimeName}.InterpolatedValues = NaNSeries();");
                // Both the DataValue's current value and the variable's _CURRENT receive the time
                // slice's entry.
                Line($"{data.RuntimeName}_CURRENT = {data.RuntimeName}.CurrentDataValue = {data.RuntimeName}.InterpolatedValues[timeSlice];");
            }
            Line("}");
        }

        /// <summary>
        /// The variables the save list keeps (EntityClassData marks them IsStored).
        /// </summary>
        private static List<Variable> SavedVariables(Capsule capsule) => ValueVariables(capsule).Where(v => v.IsStored).ToList();

        /// <summary>
        /// Writes VE_RuntimeModel, which holds singletons, main collections and string literals,
        /// creates entities by type index, rebuilds memberships and references, dispatches actions
        /// and triggers, and runs initialization and calculation.
        /// </summary>
        private void WriteRuntimeModel()
        {
            Line("public class VE_RuntimeModel : RuntimeModel");
            Line("{");
            foreach (var entityClass in m_entitySet.Entities.Where(e => e.IsSingular))
                Line($"public {ClassName(entityClass)} Singleton_{entityClass.MyCapsule.RuntimeName};");
            foreach (var collection in MainCollections)
                Line($"public {ClassName(collection)} {MainCollectionField(collection)};");
            // One LiteralValue field per user string, named from its normalized form; the
            // constructor below initializes each one with the raw text.
            foreach (var literal in m_adapter.ModelDefinition.LiteralStrings.LiteralUserStrings)
                Line($"public LiteralValue {LiteralStringManager.GCVariableName(AttributeLiteralNormalizer.Normalize(literal))};");
            Line("public VE_RuntimeModel(RuntimeContext runtimeContext, string modelName, string userName, int? randomSeed, VentityRuntimeGlobalsBase globals)");
            Line(": base(runtimeContext, modelName, userName, randomSeed, globals)");
            Line("{");
            foreach (var literal in m_adapter.ModelDefinition.LiteralStrings.LiteralUserStrings)
                Line($"{LiteralStringManager.GCVariableName(AttributeLiteralNormalizer.Normalize(literal))} = new LiteralValue(runtimeContext, {Literal(literal)});");
            Line("}");

            Line("protected override VE_EntityTypeBase NewEntity(int entityTypeIndex)");
            Line("{");
            Line("switch (entityTypeIndex)");
            Line("{");
            // Case numbers are the m_classes indices, so they agree with FindEntity, CreateEntity
            // and ForEach calls everywhere else.
            for (var index = 0; index < m_classes.Count; index++)
                Line($"case {index}: return new {ClassName(m_classes[index])} {{ MyRuntimeModelGC = this }};");
            Line("}");
            Line("return null;");
            Line("}");

            Line("protected override void OnEntityCreated(VE_EntityTypeBase entity)");
            Line("{");
            // Each creation of a singular type or main collection replaces the stored instance, so
            // the most recently created one is kept.
            foreach (var entityClass in m_entitySet.Entities.Where(e => e.IsSingular))
                Line($"if (entity is {ClassName(entityClass)}) Singleton_{entityClass.MyCapsule.RuntimeName} = ({ClassName(entityClass)})entity;");
            foreach (var collection in MainCollections)
                Line($"if (entity is {ClassName(collection)}) {MainCollectionField(collection)} = ({ClassName(collection)})entity;");
            Line("}");

            Line("protected override void UpdateMembershipAndReferences()");
            Line("{");
            // Main collections are cleared and refilled with every live entity of their member
            // type.
            foreach (var collection in MainCollections)
            {
                var field = MainCollectionField(collection);
                var membersIndex = IndexOf((Capsule)collection.MyCapsule.Parent);
                Line($"{field}.Members.Clear();");
                Line($"ForEach<{ClassName(m_classes[membersIndex])}>({membersIndex}, e => {field}.Members.Add(e));");
            }
            foreach (var collection in m_classes.Where(c => c.IsCollection && !c.MyCapsule.IsMainCollection))
            {
                // A keyed collection has a bucket per value of its keys, made with the first member
                // that has them.
                var index = IndexOf(collection.MyCapsule);
                var membersIndex = IndexOf((Capsule)collection.MyCapsule.Parent);
                var bucketClass = ClassName(collection);
                // Example: arguments "Region, Size" give FindUID((int)e.Region, (int)e.Size), so
                // each bucket's UID comes from the member's key values.
                var uid = "MyRuntimeContext.RuntimeUIDManager.FindUID(" + string.Join(", ", collection.CollectionUIDArguments.Split(',').Select(a => "(int)e." + a.Trim())) + ")";
                var keys = ((VCollection)collection.MyCapsule).KeyAttributes.Select(k => $"b.{k.RuntimeName}.CurrentValue = e.{k.RuntimeName}.CurrentValue;");
                // Existing buckets are emptied but kept; a bucket is created, and its key
                // attributes copied, only when no bucket has the member's UID.
                Line($"ForEach<{bucketClass}>({index}, b => b.Members.Clear());");
                Line($"ForEach<{ClassName(m_classes[membersIndex])}>({membersIndex}, e => {{ var b = ({bucketClass})FindEntity({index}, {uid}); if (b == null) {{ b = ({bucketClass})CreateEntity({index}, {uid}); {string.Join(" ", keys)} }} b.Members.Add(e); }});");
            }
            // References are resolved after memberships are rebuilt, so references whose targets
            // are buckets or collections find current entities.
            for (var index = 0; index < m_classes.Count; index++)
            {
                if (m_classes[index].References.Any())
                    Line($"ForEach<{ClassName(m_classes[index])}>({index}, e => e.ResolveReferences());");
            }
            Line("}");

            foreach (var action in m_classes.Where(c => c.IsAction))
            {
                var index = IndexOf(action.MyCapsule);
                var parentClass = ClassName(m_classes[IndexOf((Capsule)action.MyCapsule.Parent)]);
                Line($"public void RunAction_{ClassName(action)}(VE_EntityTypeBase invoker)");
                // Each invocation makes a new action instance, links it to the invoker, and
                // initializes its variables before Run so the evaluations read fresh values.
                Line($"{{ var action = ({ClassName(action)})NewActionInstance({index}); action._myParent = ({parentClass})invoker; action._invoker = invoker; action.InitializeVariables(); action.Run(); }}");
            }
            Line("protected override void RunTriggers(int phase)");
            Line("{");
            for (var index = 0; index < m_classes.Count; index++)
            {
                // Only classes that have triggers are visited each phase.
                if (m_classes[index].MyCapsule.AllTriggers.Any())
                    Line($"ForEach<{ClassName(m_classes[index])}>({index}, e => e.RunTriggers(phase));");
            }
            Line("}");
            Line("protected override void Initialize()");
            Line("{");
            for (var index = 0; index < m_classes.Count; index++)
            {
                // Actions are left out here because RunAction_ initializes each instance when it
                // runs.
                if (!m_classes[index].IsAction)
                    Line($"ForEach<{ClassName(m_classes[index])}>({index}, e => e.InitializeVariables());");
            }
            Line("}");

            Line("protected override void Calculate()");
            Line("{");
            // All classes' groups are ordered by sequence number alone; OrderBy is stable, so ties
            // keep the order in which the classes were written.
            foreach (var group in m_calculationGroups.OrderBy(g => g.Item1))
                Line($"ForEach<{group.Item3}>({group.Item2}, e => e.{group.Item4}());");
            Line("}");
            Line("}");
        }

        /// <summary>
        /// Writes the globals class whose constructor registers each class's names and saved
        /// variables in m_classes order, and which creates VE_RuntimeModel on request.
        /// </summary>
        private void WriteGlobals()
        {
            Line("public class VentityRuntimeGlobals : VentityRuntimeGlobalsBase");
            Line("{");
            Line("public VentityRuntimeGlobals()");
            Line("{");
            foreach (var entityClass in m_classes)
            {
                var capsule = entityClass.MyCapsule;
                var saved = SavedVariables(capsule);
                // Main collections are registered as singular as well as being collections.
                var isMainCollection = MainCollections.Contains(entityClass);
                Line("AddEntityType(new EntityTypeInformation {");
                Line($"EntityTypeName = {Literal(capsule.Name)}, RuntimeName = {Literal(entityClass.IsCollection ? entityClass.RuntimeTypeName : capsule.RuntimeName)}, IsSingular = {(entityClass.IsSingular || isMainCollection ? "true" : "false")}, IsCollection = {(entityClass.IsCollection ? "true" : "false")}, IsAction = {(entityClass.IsAction ? "true" : "false")},");
                Line($"VariableNames = {Literals(capsule.AllVariables.Select(v => v.Name))},");
                Line($"AttributeNames = {Literals(capsule.AllAttributes.Select(a => a.Name))},");
                Line($"KeyAttributeNames = {Literals(capsule.AllAttributes.Where(a => a.IsKey).Select(a => a.Name))},");
                Line($"TableFunctionNames = {Literals(capsule.AllVariables.Where(v => v.TargetTreeNodeType == ModelTreeNodeType.TableFunction).Select(v => v.Name))},");
                Line($"SavedVariableNames = {Literals(saved.Select(v => v.Name))},");
                Line($"SavedVariableRuntimeNames = {Literals(saved.Select(v => v.RuntimeName))},");
                // Every saved variable gets the Range history type, one entry per name in
                // SavedVariableNames.
                Line($"HistoryTypes = new SynoLio.Variables.ValueHistoryType[] {{ {string.Join(", ", saved.Select(v => "SynoLio.Variables.ValueHistoryType.Range"))} }} }});");
            }
            Line("}");
            Line("public override RuntimeModel NewRuntimeModel(RuntimeContext runtimeContext, IRuntimeTaskBase task, string modelName, System.Version modelVersion, string userName, System.DateTime started, object tag, int? randomSeed, ModelErrorKeeper errorKeeper)");
            // Only the context, model name, user name and random seed are passed on; the other
            // parameters are not used.
            Line("{ return new VE_RuntimeModel(runtimeContext, modelName, userName, randomSeed, this); }");
            Line("}");
        }

        /// <summary>
        /// Collections marked as main; each has exactly one runtime instance, kept in its
        /// MainCollection_ field.
        /// </summary>
        private IEnumerable<EntityClassData> MainCollections => m_classes.Where(c => c.IsCollection && c.MyCapsule.IsMainCollection);

        /// <summary>
        /// Makes a verbatim C# string literal with quotes doubled; null becomes an empty literal.
        /// Example: He said "hi" becomes @"He said ""hi""".
        /// </summary>
        private static string Literal(string text) => "@\"" + (text ?? "").Replace("\"", "\"\"") + "\"";

        /// <summary>
        /// An empty sequence gives "new string[] {  }", an empty array.
        /// </summary>
        private static string Literals(IEnumerable<string> texts) => "new string[] { " + string.Join(", ", texts.Select(Literal)) + " }";
    }
}
