/*
 * Maps a configuration section named RuntimeSettings onto typed objects, with one
 * ConfigurationElement subclass per child element and one typed property per XML attribute. The
 * section is loaded once into a static field and handed out through Settings, which puts a fresh
 * empty section in its place when loading yields null. Each property reads and writes through the
 * base indexer under the same name given in its ConfigurationProperty attribute. The configuration
 * system converts the attribute text to the property's type and supplies DefaultValue when the
 * attribute is absent.
 */
using System.Configuration;

namespace VE_RuntimeManager
{
    /// <summary>
    /// Its element properties are either required (reporting, optimization, sensitivity, both
    /// causal tracing blocks and newCompareTo) or optional (all the others); when the section is
    /// loaded from a file, a missing required element is rejected as the section is read.
    /// </summary>
    public class RuntimeSettings : ConfigurationSection
    {
        /// <summary>
        /// Read once, when the type is first used. If the section is missing, Settings creates an
        /// empty instance, whose properties fall back to their defaults.
        /// </summary>
        private static RuntimeSettings settings =
            ConfigurationManager.GetSection("RuntimeSettings") as RuntimeSettings;

        /// <summary>
        /// GetSection runs inside the static field initializer, so a ConfigurationErrorsException
        /// it raises, such as one for a missing required element, surfaces as a
        /// TypeInitializationException on the first use of the type, and every later use of the
        /// type fails the same way.
        /// </summary>
        public static RuntimeSettings Settings
        {
            get
            {
                // Null covers both a missing section and a section registered under this name with
                // a different type, because the as cast yields null instead of throwing. The
                // replacement is stored in the field, so later calls return the same object.
                if (settings == null)
                {
                    settings = new RuntimeSettings();
                }
                return settings;
            }
        }

        /// <summary>
        /// Optional: when the element is absent, the property still returns an element whose values
        /// are the DefaultValues declared on ScenarioManagementSettings, so UseMultiScenarioConfig
        /// then reads false.
        /// </summary>
        [ConfigurationProperty("scenarioManagementSettings", IsRequired = false)]
        public ScenarioManagementSettings ScenarioManagementSettings
        {
            // The key must match the name in the ConfigurationProperty attribute above, because
            // the indexer finds the value by that name; renaming one without the other breaks the
            // property.
            get { return (ScenarioManagementSettings)this["scenarioManagementSettings"]; }
            set { this["scenarioManagementSettings"] = value; }
        }

        /// <summary>
        /// Required: unlike the optional blocks, a section loaded from a file without a
        /// reportingSettings element is rejected, so the configuration file must include this
        /// element.
        /// </summary>
        [ConfigurationProperty("reportingSettings", IsRequired = true)]
        public ReportingSettings ReportingSettings
        {
            get { return (ReportingSettings)this["reportingSettings"]; }
            set { this["reportingSettings"] = value; }
        }

        [ConfigurationProperty("optimizationSettings", IsRequired = true)]
        public OptimizationSettings OptimizationSettings
        {
            get { return (OptimizationSettings)this["optimizationSettings"]; }
            set { this["optimizationSettings"] = value; }
        }

        [ConfigurationProperty("sensitivitySettings", IsRequired = true)]
        public SensitivitySettings SensitivitySettings
        {
            get { return (SensitivitySettings)this["sensitivitySettings"]; }
            set { this["sensitivitySettings"] = value; }
        }

        [ConfigurationProperty("causalTracingTableOfAllVariablesSettings", IsRequired = true)]
        public CausalTracingTableOfAllVariablesSettings CausalTracingTableOfAllVariablesSettings
        {
            get { return (CausalTracingTableOfAllVariablesSettings)this["causalTracingTableOfAllVariablesSettings"]; }
            set { this["causalTracingTableOfAllVariablesSettings"] = value; }
        }

        [ConfigurationProperty("causalTracingTableOfOneVariableSettings", IsRequired = true)]
        public CausalTracingTableOfOneVariableSettings CausalTracingTableOfOneVariableSettings
        {
            get { return (CausalTracingTableOfOneVariableSettings)this["causalTracingTableOfOneVariableSettings"]; }
            set { this["causalTracingTableOfOneVariableSettings"] = value; }
        }

        [ConfigurationProperty("newCompareToSettings", IsRequired = true)]
        public NewCompareToSettings NewCompareToSettings
        {
            get { return (NewCompareToSettings)this["newCompareToSettings"]; }
            set { this["newCompareToSettings"] = value; }
        }

        [ConfigurationProperty("stringManagementSettings", IsRequired = false)]
        public StringManagementSettings StringManagementSettings
        {
            get { return (StringManagementSettings)this["stringManagementSettings"]; }
            set { this["stringManagementSettings"] = value; }
        }

        [ConfigurationProperty("simulationSettings", IsRequired = false)]
        public SimulationSettings SimulationSettings
        {
            get { return (SimulationSettings)this["simulationSettings"]; }
            set { this["simulationSettings"] = value; }
        }

        [ConfigurationProperty("runRosterSettings", IsRequired = false)]
        public RunRosterSettings RunRosterSettings
        {
            get { return (RunRosterSettings)this["runRosterSettings"]; }
            set { this["runRosterSettings"] = value; }
        }

        [ConfigurationProperty("builtinGridViewSettings", IsRequired = false)]
        public BuiltinGridViewSettings BuiltinGridViewSettings
        {
            get { return (BuiltinGridViewSettings)this["builtinGridViewSettings"]; }
            set { this["builtinGridViewSettings"] = value; }
        }

        [ConfigurationProperty("chartDataStyleSettings", IsRequired = false)]
        public ChartDataStyleSettings ChartDataStyleSettings
        {
            get { return (ChartDataStyleSettings)this["chartDataStyleSettings"]; }
            set { this["chartDataStyleSettings"] = value; }
        }

        [ConfigurationProperty("fastDataSettings", IsRequired = false)]
        public FastDataSettings FastDataSettings
        {
            get { return (FastDataSettings)this["fastDataSettings"]; }
            set { this["fastDataSettings"] = value; }
        }

        [ConfigurationProperty("flickeringSettings", IsRequired = false)]
        public FlickeringSettings FlickeringSettings
        {
            get { return (FlickeringSettings)this["flickeringSettings"]; }
            set { this["flickeringSettings"] = value; }
        }

        /// <summary>
        /// Returning false lets code set these values at runtime, although the configuration system
        /// normally treats loaded sections as read-only.
        /// </summary>
        public override bool IsReadOnly()
        {
            return false;
        }
    }

    /// <summary>
    /// The simulation block is optional; when it is absent, every value below takes its
    /// DefaultValue.
    /// </summary>
    public class SimulationSettings : ConfigurationElement
    {
        /// <summary>
        /// Each attribute is converted to bool by the configuration system, so text other than true
        /// or false makes the section fail to load instead of falling back to the default.
        /// </summary>
        [ConfigurationProperty("showGuiProgress", DefaultValue = false, IsRequired = false)]
        public bool ShowGuiProgress
        {
            get { return (bool)this["showGuiProgress"]; }
            set { this["showGuiProgress"] = value; }
        }
        /// <summary>
        /// Unlike ShowGuiProgress, this defaults to true, so task progress is shown unless the
        /// attribute sets it to false.
        /// </summary>
        [ConfigurationProperty("showTaskProgress", DefaultValue = true, IsRequired = false)]
        public bool ShowTaskProgress
        {
            get { return (bool)this["showTaskProgress"]; }
            set { this["showTaskProgress"] = value; }
        }
        /// <summary>
        /// Text that does not parse as an int makes the section fail to load rather than falling
        /// back to 1200.
        /// </summary>
        [ConfigurationProperty("guiProgressDelay", DefaultValue = 1200, IsRequired = false)]
        public int GuiProgressDelay
        {
            get { return (int)this["guiProgressDelay"]; }
            set { this["guiProgressDelay"] = value; }
        }
    }

    /// <summary>
    /// EnableOptimization defaults to false, while every other bool property here defaults to true.
    /// An empty optimizationSettings element therefore leaves optimization off but keeps GUI
    /// progress, console output, parameter output and save lists on.
    /// </summary>
    public class OptimizationSettings : ConfigurationElement
    {
        [ConfigurationProperty("enableOptimization", DefaultValue = false, IsRequired = false)]
        public bool EnableOptimization
        {
            get { return (bool)this["enableOptimization"]; }
            set { this["enableOptimization"] = value; }
        }
        [ConfigurationProperty("showGuiProgress", DefaultValue = true, IsRequired = false)]
        public bool ShowGuiProgress
        {
            get { return (bool)this["showGuiProgress"]; }
            set { this["showGuiProgress"] = value; }
        }
        /// <summary>
        /// Has the same attribute name and default as the interval in SensitivitySettings, but the
        /// two sit in different elements and are set independently.
        /// </summary>
        [ConfigurationProperty("guiProgressInterval", DefaultValue = 0.5, IsRequired = false)]
        public double GuiProgressInterval
        {
            get { return (double)this["guiProgressInterval"]; }
            set { this["guiProgressInterval"] = value; }
        }
        [ConfigurationProperty("outputToConsole", DefaultValue = true, IsRequired = false)]
        public bool OutputToConsole
        {
            get { return (bool)this["outputToConsole"]; }
            set { this["outputToConsole"] = value; }
        }
        /// <summary>
        /// With the default of 0.0, the interval does not hold output back.
        /// </summary>
        [ConfigurationProperty("consoleOutputInterval", DefaultValue = 0.0, IsRequired = false)]
        public double ConsoleOutputInterval
        {
            get { return (double)this["consoleOutputInterval"]; }
            set { this["consoleOutputInterval"] = value; }
        }
        [ConfigurationProperty("consoleOutputParams", DefaultValue = true, IsRequired = false)]
        public bool ConsoleOutputParams
        {
            get { return (bool)this["consoleOutputParams"]; }
            set { this["consoleOutputParams"] = value; }
        }

        [ConfigurationProperty("useSaveLists", DefaultValue = true, IsRequired = false)]
        public bool UseSaveLists
        {
            get { return (bool)this["useSaveLists"]; }
            set { this["useSaveLists"] = value; }
        }
    }

    public class SensitivitySettings : ConfigurationElement
    {
        /// <summary>
        /// Defaults to true, the reverse of EnableOptimization, so an empty sensitivitySettings
        /// element leaves sensitivity enabled.
        /// </summary>
        [ConfigurationProperty("enableSensitivity", DefaultValue = true, IsRequired = false)]
        public bool EnableSensitivity
        {
            get { return (bool)this["enableSensitivity"]; }
            set { this["enableSensitivity"] = value; }
        }
        [ConfigurationProperty("guiProgressInterval", DefaultValue = 0.5, IsRequired = false)]
        public double GuiProgressInterval
        {
            get { return (double)this["guiProgressInterval"]; }
            set { this["guiProgressInterval"] = value; }
        }
    }

    /// <summary>
    /// This and each of the single-flag elements below hold one bool attribute; apart from
    /// StringManagementSettings, all of them default to false when the attribute is absent.
    /// </summary>
    public class CausalTracingTableOfAllVariablesSettings : ConfigurationElement
    {
        [ConfigurationProperty("enableCausalTracingTableOfAllVariables", DefaultValue = false, IsRequired = false)]
        public bool EnableCausalTracingTableOfAllVariables
        {
            get { return (bool) this["enableCausalTracingTableOfAllVariables"]; }
            set { this["enableCausalTracingTableOfAllVariables"] = value; }
        }
    }

    public class CausalTracingTableOfOneVariableSettings : ConfigurationElement
    {
        [ConfigurationProperty("enableCausalTracingTableOfOneVariable", DefaultValue = false, IsRequired = false)]
        public bool EnableCausalTracingTableOfOneVariable
        {
            get { return (bool)this["enableCausalTracingTableOfOneVariable"]; }
            set { this["enableCausalTracingTableOfOneVariable"] = value; }
        }
    }

    public class NewCompareToSettings : ConfigurationElement
    {
        [ConfigurationProperty("enableNewCompareTo", DefaultValue = false, IsRequired = false)]
        public bool EnableNewCompareTo
        {
            get { return (bool)this["enableNewCompareTo"]; }
            set { this["enableNewCompareTo"] = value; }
        }
    }

    public class StringManagementSettings : ConfigurationElement
    {
        /// <summary>
        /// Defaults to true, making this the only single-flag element here whose flag is on when
        /// its attribute is missing.
        /// </summary>
        [ConfigurationProperty("useCaseSensitiveKeys", DefaultValue = true, IsRequired = false)]
        public bool UseCaseSensitiveKeys
        {
            get { return (bool)this["useCaseSensitiveKeys"]; }
            set { this["useCaseSensitiveKeys"] = value; }
        }
    }

    public class RunRosterSettings : ConfigurationElement
    {
        /// <summary>
        /// Defaults to false, and the element is optional on the section, so the flag reads false
        /// whether the attribute or the whole element is left out.
        /// </summary>
        [ConfigurationProperty("useRunRoster", DefaultValue = false, IsRequired = false)]
        public bool UseRunRoster
        {
            get { return (bool)this["useRunRoster"]; }
            set { this["useRunRoster"] = value; }
        }
    }

    public class BuiltinGridViewSettings : ConfigurationElement
    {
        [ConfigurationProperty("enableGridViewLayoutSave", DefaultValue = false, IsRequired = false)]
        public bool EnableGridViewLayoutSave
        {
            get { return (bool)this["enableGridViewLayoutSave"]; }
            set { this["enableGridViewLayoutSave"] = value; }
        }
    }

    public class ChartDataStyleSettings : ConfigurationElement
    {
        [ConfigurationProperty("enableChartDataStyle", DefaultValue = false, IsRequired = false)]
        public bool EnableChartDataStyle
        {
            get { return (bool)this["enableChartDataStyle"]; }
            set { this["enableChartDataStyle"] = value; }
        }
    }

    public class FastDataSettings : ConfigurationElement
    {
        [ConfigurationProperty("enableFastData", DefaultValue = false, IsRequired = false)]
        public bool EnableFastData
        {
            get { return (bool)this["enableFastData"]; }
            set { this["enableFastData"] = value; }
        }
    }

    public class FlickeringSettings : ConfigurationElement
    {
        [ConfigurationProperty("disableFlickering", DefaultValue = false, IsRequired = false)]
        public bool DisableFlickering
        {
            get { return (bool)this["disableFlickering"]; }
            set { this["disableFlickering"] = value; }
        }
    }

    public class ScenarioManagementSettings : ConfigurationElement
    {
        [ConfigurationProperty("useMultiScenarioConfig", DefaultValue = false, IsRequired = false)]
        public bool UseMultiScenarioConfig
        {
            get { return (bool)this["useMultiScenarioConfig"]; }
            set { this["useMultiScenarioConfig"] = value; }
        }
    }

    /// <summary>
    /// Both attributes are required, so in a loaded section their DefaultValue is never used; it
    /// applies only to an instance created in code, such as the empty section that Settings makes
    /// when none is loaded.
    /// </summary>
    public class ReportingSettings : ConfigurationElement
    {
        /// <summary>
        /// DefaultValue is given as the string "false", and the configuration system converts it to
        /// bool. IsRequired means the attribute must be present in the section.
        /// </summary>
        [ConfigurationProperty("openReportOnCompletion", DefaultValue = "false", IsRequired = true)]
        public bool OpenReportOnCompletion
        {
            get { return (bool)this["openReportOnCompletion"]; }
            set { this["openReportOnCompletion"] = value; }
        }

        /// <summary>
        /// Declared the same way as OpenReportOnCompletion, so the same rules apply: the string
        /// default is converted to bool, and the attribute must be present when the section is
        /// loaded from a file.
        /// </summary>
        [ConfigurationProperty("suppressDuplicateWarnings", DefaultValue = "false", IsRequired = true)]
        public bool SuppressDuplicateWarnings
        {
            get { return (bool)this["suppressDuplicateWarnings"]; }
            set
            {
                this["suppressDuplicateWarnings"] = value;
            }
        }
    }
}
