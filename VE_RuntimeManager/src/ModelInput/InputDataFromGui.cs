/*
 * One value entered through a slider or multislider, with the entity type and name it applies to;
 * InputDataFromGuiManager turns such records into input entities before a run.
 */
using SynoLio;
using GarveRo;
using GarveRo.Adapter;
using System;
using SynoLio.Naming;
using SynoLio.Model;
using SynoLio.ModelInput;

namespace VE_RuntimeManager.ModelInput
{
    public class InputDataFromGui
    {
        public CapsuleTag Tag { get; set; }
        public string SliderKey { get; }
        public string Value { get; set; }
        public string EntityType { get; set; }
        public string EntityName { get; set; }
        public bool IgnoreBaseRun { get; }

        // for multislider
        public double? Time { get; }
        public DateTime? CalendarTime { get; }

        /// <summary>
        /// Time and CalendarTime are read only for multislider entries; plain slider values are
        /// recorded at time 0, and IgnoreBaseRun is honoured only for multisliders.
        /// </summary>
        public InputDataFromGui(CapsuleTag tag,string sliderKey, string value, string entType, string entName, bool ignore, double? time = null, DateTime? calendarTime = null )
        {
            Tag = tag;
            this.SliderKey = sliderKey;
            this.Value = value;
            this.EntityType = entType;
            this.EntityName = entName;
            this.IgnoreBaseRun = ignore;
            this.Time = time;
            this.CalendarTime = calendarTime;
        }
    }
}
