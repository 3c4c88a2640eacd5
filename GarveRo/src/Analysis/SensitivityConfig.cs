/*
 * Holds the setup of one sensitivity analysis: a name, a GUID string made fresh for each instance,
 * the sampling settings and the parameter set. The explicit interface property returns the same
 * settings object as the concrete property.
 */
using SynoLio.Results;

namespace GarveRo
{
    /// <summary>
    /// A sensitivity analysis: the parameters drawn for each run and how they are sampled.
    /// </summary>
    public class ModelSensitivityConfig : IModelSensitivityConfig
    {
        public ModelSensitivityConfig(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        /// <summary>
        /// Set anew for every instance, so two configs built with the same name still have
        /// different GUIDs.
        /// </summary>
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();
        public SensitivitySettings Settings { get; set; } = new SensitivitySettings();
        public ISensitivityParameters Parameters { get; set; } = new SensitivityParameters();
        ISensitivitySettings IModelSensitivityConfig.Settings => Settings;
    }

    public class SensitivitySettings : ISensitivitySettings
    {
        public int? Seed { get; set; }
        public int MaxSamples { get; set; }
        public SensitivitySamplingType SamplingType { get; set; }
        public bool SameSeed { get; set; }
    }
}
