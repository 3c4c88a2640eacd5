/*
 * Typed access to the configuration section named "ModelSettings", split into four child elements
 * for function import, model loading, runtime and parsing. The static field reads the section
 * once, when the type is initialized. Settings returns that section, or a new instance with
 * default values if the section is absent or of another type. Each property reads and writes
 * through the base indexer under its configuration name, so omitted attributes fall back to their
 * DefaultValue. FunctionImportSettings also presents its pipe-separated library string as a list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace GarveRo
{
    /// <summary>
    /// Represents a model settings (config) file.
    /// </summary>
    public class ModelSettings : ConfigurationSection
    {
        /// <summary>
        /// The one and only ModelSettings instance based on config found at application load.
        /// </summary>
        public static ModelSettings Settings
        {
            get
            {
                // Reached when the section was not found or could not be cast. The instance
                // created here is not loaded from the config file, and it is kept for all later
                // calls.
                if (settings == null)
                {
                    settings = new ModelSettings();
                }
                return settings;
            }
        }

        //functionImportSettings
        [ConfigurationProperty("functionImportSettings", IsRequired = false)]
        public FunctionImportSettings FunctionImportSettings
        {
            get { return (FunctionImportSettings)this["functionImportSettings"]; }
            set { this["functionImportSettings"] = value; }
        }

        //modelLoadSettings
        [ConfigurationProperty("modelLoadSettings", IsRequired = false)]
        public ModelLoadSettings ModelLoadSettings
        {
            get { return (ModelLoadSettings)this["modelLoadSettings"]; }
            set { this["modelLoadSettings"] = value; }
        }

        //modelRuntimeSettings
        [ConfigurationProperty("modelRuntimeSettings", IsRequired = false)]
        public ModelRuntimeSettings ModelRuntimeSettings
        {
            get { return (ModelRuntimeSettings)this["modelRuntimeSettings"]; }
            set { this["modelRuntimeSettings"] = value; }
        }

        //parserSettings
        [ConfigurationProperty("parserSettings", IsRequired = false)]
        public ParserSettings ParserSettings
        {
            get { return (ParserSettings)this["parserSettings"]; }
            set { this["parserSettings"] = value; }
        }

        /// <summary>
        /// Runs during type initialization, before Settings is first read. The as cast leaves null
        /// for a missing section or one of another type.
        /// </summary>
        private static ModelSettings settings = ConfigurationManager.GetSection("ModelSettings") as ModelSettings;
    }

    /// <summary>
    /// Represents model loading settings.
    /// </summary>
    public class ModelLoadSettings : ConfigurationElement
    {
        //regenerateCompilableCode
        [ConfigurationProperty("regenerateCompilableCode", DefaultValue = "true", IsRequired = false)]
        public bool RegenerateCompilableCode
        {
            // The string default "true" is converted to bool by the configuration system, so an
            // omitted attribute reads as true.
            get { return (bool)this["regenerateCompilableCode"]; }
            set { this["regenerateCompilableCode"] = value; }
        }
    }

    /// <summary>
    /// Represents model runtime settings.
    /// </summary>
    public class ModelRuntimeSettings : ConfigurationElement
    {
        //warnIfMemoryPagingOccurring
        [ConfigurationProperty("warnIfMemoryPagingOccurring", DefaultValue = "true", IsRequired = false)]
        public bool WarnIfMemoryPagingOccurring
        {
            get { return (bool)this["warnIfMemoryPagingOccurring"]; }
            set { this["warnIfMemoryPagingOccurring"] = value; }
        }
    }

    /// <summary>
    /// Represents parser related settings.
    /// </summary>
    public class ParserSettings : ConfigurationElement
    {
        //reportUnrecognizedIdentifiers
        [ConfigurationProperty("reportUnrecognizedIdentifiers", DefaultValue = "false", IsRequired = false)]
        public bool ReportUnrecognizedIdentifiers
        {
            get { return (bool)this["reportUnrecognizedIdentifiers"]; }
            set { this["reportUnrecognizedIdentifiers"] = value; }
        }
    }

    /// <summary>
    /// Represents Function Import related settings.
    /// </summary>
    public class FunctionImportSettings : ConfigurationElement
    {
        //sourceLibraries
        [ConfigurationProperty("sourceLibraries", DefaultValue = "VentityRuntimeFunctions.DLL", IsRequired = false)]
        public string SourceLibrariesSeedVal
        {
            get { return (string)this["sourceLibraries"]; }
            set { this["sourceLibraries"] = value; }
        }

        /// <summary>
        /// Caches the split list. It is built from SourceLibrariesSeedVal only on first read or
        /// replaced by the setter, so later direct writes to SourceLibrariesSeedVal are not
        /// reflected here.
        /// </summary>
        private List<string> m_srcLibs;

        public List<string> SourceLibraries
        {
            get
            {
                if (m_srcLibs == null)
                {
                    // Splits on '|', e.g. "A.dll|B.dll" gives two entries. Changes made to the
                    // returned list are not written back to the string.
                    m_srcLibs = new List<string>(SourceLibrariesSeedVal.Split('|'));
                }
                return m_srcLibs;
            }
            set
            {
                m_srcLibs = value;
                // Rebuilds the seed string by appending each name with a trailing pipe, e.g.
                // ["A","B"] gives "A|B|", and TrimEnd then yields "A|B".
                var sb = new System.Text.StringBuilder();
                // For a null value nothing is appended, so the seed becomes empty and the cache
                // stays null. The next read then splits "" into a list holding one empty string.
                m_srcLibs?.ForEach(n => sb.AppendFormat("{0}|", n));
                SourceLibrariesSeedVal = sb.ToString().TrimEnd('|');
            }
        }
    }
}
