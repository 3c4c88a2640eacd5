using System;
using SynoLio;
using  SynoLio.Naming;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class TriggerData
    {
        #region Properties (11) 

        public string Name { get; set;}
        public string TriggerCondition { get; set;}
        public string CompilableTriggerCondition { get; set;}
        public DateTime TriggerTime { get; set; }
        public ActionScheduleTypes ActionScheduleType { get; set; }
        public string Target { get; set; }
        public string CompilableTarget { get; set; }
        /// <summary>
        /// RuntimeName is a get-only property, giving the name that an action
        /// will have in the runtime version of the model.  This name is created
        /// by the VarNameNormalizer based on the user-specified Name.  By contrast,
        /// the user-specified Name is the name that model authors see.
        /// </summary>
        public string RuntimeName => VarNameNormalizer.FromUserInputForm(Name, false);
        public int SequenceNumber { get; set; }
        /// <summary>
        /// Turns the dotted target path into an identifier, e.g. "a.b" becomes "a_b".
        /// CompilableTarget must be set before this is read.
        /// </summary>
        public string TriggerInvoker => CompilableTarget.Replace(".", "_");
        #endregion Properties

    }
}
