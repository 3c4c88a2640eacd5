/*
 * Top-level container for the generated entity data. It records the creation time and user when
 * built, reads the intent-marker setting once from the model builder settings, and holds the model
 * that ActionData copies into ModelDefiniiton.
 */
using System;
using System.Collections.Generic;
using GarveRo;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class EntitySet
    {
        public EntitySet()
        {
            Created = DateTime.Now;
            CreatedBy = Environment.UserName;
            GenerateIntentMarkers = ModelBuilderSettings.Settings.CodeGenerationSettings.GenerateIntentMarkers;
        }

        public bool BreakIntoDebuggerOnGeneratedCodeLoad;
        public List<EntityClassData> Entities = new List<EntityClassData>();
        public DateTime Created { get; set; }
        public string CreatedBy { get; set; }
        public Model MyGarveRo { get; set; }

        public bool GenerateIntentMarkers { get; private set; }
    }
}
