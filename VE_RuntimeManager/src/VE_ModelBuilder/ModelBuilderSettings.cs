using System.Configuration;

namespace VE_RuntimeManager.VE_ModelBuilder
{
    /// <summary>
    /// The "ModelBuilderSettings" section of the application config: how model code is generated.
    /// When the section is missing, Settings is a default instance whose values are the defaults
    /// below.
    /// </summary>
    public class ModelBuilderSettings : ConfigurationSection
    {
        private static ModelBuilderSettings settings =
            ConfigurationManager.GetSection("ModelBuilderSettings") as ModelBuilderSettings;

        public static ModelBuilderSettings Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = new ModelBuilderSettings();
                }
                return settings;
            }
        }

        [ConfigurationProperty("codeGenerationSettings", IsRequired = false)]
        public CodeGenerationSettings CodeGenerationSettings
        {
            get { return (CodeGenerationSettings)this["codeGenerationSettings"]; }
            set { this["codeGenerationSettings"] = value; }
        }
    }

    /// <summary>
    /// DefaultNamespace: the namespace of the generated model classes. GenerateIntentMarkers:
    /// whether the generated source carries comments naming the model item each part comes from.
    /// </summary>
    public class CodeGenerationSettings : ConfigurationElement
    {
        [ConfigurationProperty("defaultNamespace", DefaultValue = "GeneratedModel", IsRequired = false)]
        public string DefaultNamespace
        {
            get { return (string)this["defaultNamespace"]; }
            set { this["defaultNamespace"] = value; }
        }

        [ConfigurationProperty("generateIntentMarkers", DefaultValue = false, IsRequired = false)]
        public bool GenerateIntentMarkers
        {
            get { return (bool)this["generateIntentMarkers"]; }
            set { this["generateIntentMarkers"] = value; }
        }
    }
}
