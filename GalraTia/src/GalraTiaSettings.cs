/*
 * Maps the application's "GalraTiaSettings" configuration section to typed objects: one section
 * with three optional child elements for model execution throttling, chart colouring and
 * visualization switches. Every property reads and writes through the base class's string-keyed
 * indexer, so the name in each attribute and in its indexer calls must match. The static Settings
 * accessor hands out one shared section, and it falls back to a fresh section holding only
 * declared defaults when the config file has none.
 */
using System.Configuration;

namespace GalraTia
{
    public class GalraTiaSettings : ConfigurationSection
    {
        /// <summary>
        /// Read once, on first use of the class; the `as` cast gives null when the section is
        /// absent or registered under another type.
        /// </summary>
        private static GalraTiaSettings _settings =
            ConfigurationManager.GetSection("GalraTiaSettings") as GalraTiaSettings;
        /// <summary>
        /// Replaces a null with a new section, so callers never see null; such a section answers
        /// with each DefaultValue, e.g. ThrottlingScale 7.0.
        /// </summary>
        public static GalraTiaSettings Settings => _settings ?? (_settings = new GalraTiaSettings());

        [ConfigurationProperty("modelExecutionControlSettings", IsRequired = false)]
        public ModelExecutionControlSettings ModelExecutionControlSettings
        {
            get { return (ModelExecutionControlSettings)this["modelExecutionControlSettings"]; }
            set { this["modelExecutionControlSettings"] = value; }
        }

        [ConfigurationProperty("chartSettings", IsRequired = false)]
        public ChartSettings ChartSettings
        {
            get { return (ChartSettings)this["chartSettings"]; }
            set { this["chartSettings"] = value; }
        }

        [ConfigurationProperty("visualizationSettings", IsRequired = false)]
        public VisualizationSettings VisualizationSettings
        {
            get { return (VisualizationSettings)this["visualizationSettings"]; }
            set { this["visualizationSettings"] = value; }
        }

    }

    public class VisualizationSettings : ConfigurationElement
    {
        /// <summary>
        /// These bool defaults are written as strings; the configuration system converts them to
        /// the property's bool type, so the getter casts succeed.
        /// </summary>
        [ConfigurationProperty("enableVisualizations", DefaultValue = "true", IsRequired = false)]
        public bool EnableVisualizations
        {
            get { return (bool)this["enableVisualizations"]; }
            set { this["enableVisualizations"] = value; }
        }

        [ConfigurationProperty("enableGIS", DefaultValue = "false", IsRequired = false)]
        public bool EnableGIS
        {
            get => (bool)this["enableGIS"];
            set => this["enableGIS"] = value;
        }

        [ConfigurationProperty("enableGeoCities", DefaultValue = "false", IsRequired = false)]
        public bool EnableGeoCities
        {
            get => (bool)this["enableGeoCities"];
            set => this["enableGeoCities"] = value;
        }

        [ConfigurationProperty("enable3D", DefaultValue = "false", IsRequired = false)]
        public bool Enable3D
        {
            get { return (bool)this["enable3D"]; }
            set { this["enable3D"] = value; }
        }
    }

    public class ChartSettings : ConfigurationElement
    {
        [ConfigurationProperty("paletteName", DefaultValue = "", IsRequired = false)]
        public string PaletteName
        {
            get => (string) this["paletteName"];
            set => this["paletteName"] = value;
        }

        [ConfigurationProperty("randomColors", DefaultValue = false, IsRequired = false)]
        public bool RandomColors
        {
            get => (bool)this["randomColors"];
            set => this["randomColors"] = value;
        }

        /// <summary>
        /// Nothing here stops RandomColors, HsvGoldenAngleColors and PalettesColors from all being
        /// true; choosing among them is left to the readers.
        /// </summary>
        [ConfigurationProperty("hsvGoldenAngleColors", DefaultValue = false, IsRequired = false)]
        public bool HsvGoldenAngleColors
        {
            get => (bool)this["hsvGoldenAngleColors"];
            set => this["hsvGoldenAngleColors"] = value;
        }

        [ConfigurationProperty("maxNumberOfColors", DefaultValue = 100, IsRequired = true)]
        public int MaxNumberOfColors
        {
            get => (int)this["maxNumberOfColors"];
            set => this["maxNumberOfColors"] = value;
        }

        [ConfigurationProperty("palettesColors", DefaultValue = false, IsRequired = false)]
        public bool PalettesColors
        {
            get => (bool)this["palettesColors"];
            set => this["palettesColors"] = value;
        }
    }

    public class ModelExecutionControlSettings : ConfigurationElement
    {
        [ConfigurationProperty("throttleExecutionSpeed", DefaultValue = true, IsRequired = true)]
        public bool ThrottleExecutionSpeed
        {
            get => (bool) this["throttleExecutionSpeed"];
            set => this["throttleExecutionSpeed"] = value;
        }

        /// <summary>
        /// The property name differs from its attribute "throttleScale", and the config file must
        /// use the attribute name.
        /// </summary>
        [ConfigurationProperty("throttleScale", DefaultValue = 7.0, IsRequired = true)]
        public double ThrottlingScale
        {
            get => (double)this["throttleScale"];
            set => this["throttleScale"] = value;
        }
    }
}
