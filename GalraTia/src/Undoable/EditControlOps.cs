/*
 * Sets one property, or a group of properties, on a named control (button, slider, multi-slider or
 * multi-chart) inside a capsule, as an undoable operation. The generic base does all the work. A
 * subclass only passes the capsule tag, the control name, the new value and three delegates: one
 * finds the control in the capsule, one reads the value and one writes it. Do reads the current
 * value before writing the new one, and Undo writes that saved value back. Values made of several
 * properties travel as tuples, so one undo step restores all of them together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GarveRo;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Sets a value of a control (button, slider, multi-slider, multi-chart) of the capsule
    /// found by tag; the value it had before Do comes back on Undo.
    /// </summary>
    public abstract class EditCapsuleControlOp<TControl, TValue> : UndoableOperation
    {
        private readonly CapsuleTag _capsuleTag;
        private readonly string _controlName;
        private readonly TValue _newValue;
        /// <summary>
        /// Given the capsule found by tag, returns the control to edit; each subclass looks it up
        /// by the control name.
        /// </summary>
        private readonly Func<Capsule, TControl> _findControl;
        /// <summary>
        /// The getter and setter must touch the same property or properties, or Undo would restore
        /// something other than what Do changed.
        /// </summary>
        private readonly Func<TControl, TValue> _getValue;
        private readonly Action<TControl, TValue> _setValue;
        /// <summary>
        /// Filled only by DoOp, so UndoOp needs a prior Do; before that it holds default(TValue),
        /// for example null, 0 or false.
        /// </summary>
        private TValue _oldValue;

        protected EditCapsuleControlOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string controlName, TValue newValue,
            Func<Capsule, TControl> findControl, Func<TControl, TValue> getValue, Action<TControl, TValue> setValue) : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _controlName = controlName;
            _newValue = newValue;
            _findControl = findControl;
            _getValue = getValue;
            _setValue = setValue;
        }

        public override string Description => "Edit " + _controlName;

        /// <summary>
        /// The capsule and the control are looked up again on each access, so the edit always lands
        /// on the current model's objects.
        /// </summary>
        private TControl Control => _findControl(ModelDoc.ModelObj.CapsuleByTag(_capsuleTag));

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var control = Control;
            // Read again on every Do, so a redo records the value in effect at that moment before
            // it overwrites it.
            _oldValue = _getValue(control);
            _setValue(control, _newValue);
            // UNKNOWN is returned as the descriptor because this edit gives no finer detail about
            // what changed.
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            _setValue(Control, _oldValue);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>What a button does, and the capsule and diagram it goes to.</summary>
    public class EditButtonActionOp : EditCapsuleControlOp<VButton, (string, CapsuleTag, string)>
    {
        /// <summary>
        /// The tuple holds (Action, NaviCapsuleTag, NaviDiagName); the setter writes all three by
        /// deconstruction, so an undo puts back the action and the navigation target together.
        /// </summary>
        public EditButtonActionOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, string action, CapsuleTag naviCapsuleTag, string naviDiagName)
            : base(modelDoc, capsuleTag, name, (action, naviCapsuleTag, naviDiagName), c => c.GetButton(name),
                b => (b.Action, b.NaviCapsuleTag, b.NaviDiagName), (b, v) => (b.Action, b.NaviCapsuleTag, b.NaviDiagName) = v) { }
    }

    /// <summary>A button's back colour (backClr) or fore colour.</summary>
    public class EditButtonColorOp : EditCapsuleControlOp<VButton, Color>
    {
        /// <summary>
        /// backClr is captured by both lambdas, so the saved value and the written value always
        /// refer to the same colour property.
        /// </summary>
        public EditButtonColorOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, Color color, bool backClr)
            : base(modelDoc, capsuleTag, name, color, c => c.GetButton(name),
                b => backClr ? b.BackClr : b.ForeClr, (b, v) => { if (backClr) b.BackClr = v; else b.ForeClr = v; }) { }
    }

    /// <summary>The variable a slider sets and its initial value.</summary>
    public class EditSliderOp : EditCapsuleControlOp<VSlider, (string, string)>
    {
        /// <summary>
        /// The slider's BoundVar and InitialValue are read and written together as one pair.
        /// </summary>
        public EditSliderOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, string boundVar, string initialValue)
            : base(modelDoc, capsuleTag, name, (boundVar, initialValue), c => c.GetSlider(name),
                s => (s.BoundVar, s.InitialValue), (s, v) => (s.BoundVar, s.InitialValue) = v) { }
    }

    /// <summary>A slider's back colour (backClr) or fore colour.</summary>
    public class EditSliderColorOp : EditCapsuleControlOp<VSlider, Color>
    {
        public EditSliderColorOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, Color color, bool backClr)
            : base(modelDoc, capsuleTag, name, color, c => c.GetSlider(name),
                s => backClr ? s.BackClr : s.ForeClr, (s, v) => { if (backClr) s.BackClr = v; else s.ForeClr = v; }) { }
    }

    /// <summary>
    /// Sets the slider's Precision value.
    /// </summary>
    public class EditSliderPrecisionOp : EditCapsuleControlOp<VSlider, int>
    {
        public EditSliderPrecisionOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, int precision)
            : base(modelDoc, capsuleTag, name, precision, c => c.GetSlider(name), s => s.Precision, (s, v) => s.Precision = v) { }
    }

    /// <summary>The entity (by name, and its entity type) whose variable a slider sets.</summary>
    public class AssignEntityToSliderOp : EditCapsuleControlOp<VSlider, (string, string)>
    {
        /// <summary>
        /// The tuple is (EntName, EntType), in that order.
        /// </summary>
        public AssignEntityToSliderOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, string entityName, string entityTypeName)
            : base(modelDoc, capsuleTag, name, (entityName, entityTypeName), c => c.GetSlider(name),
                s => (s.EntName, s.EntType), (s, v) => (s.EntName, s.EntType) = v) { }
    }

    /// <summary>The variable a multi-slider sets and its initial value.</summary>
    public class EditMultiSliderOp : EditCapsuleControlOp<VMultiSlider, (string, string)>
    {
        public EditMultiSliderOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, string boundVar, string initialValue)
            : base(modelDoc, capsuleTag, name, (boundVar, initialValue), c => c.GetMultiSlider(name),
                s => (s.BoundVar, s.InitialValue), (s, v) => (s.BoundVar, s.InitialValue) = v) { }
    }

    /// <summary>
    /// Sets AutoSetMinMax on the multi-slider found by name.
    /// </summary>
    public class EditMultiSliderAutoSetOp : EditCapsuleControlOp<VMultiSlider, bool>
    {
        public EditMultiSliderAutoSetOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, bool autoSet)
            : base(modelDoc, capsuleTag, name, autoSet, c => c.GetMultiSlider(name), s => s.AutoSetMinMax, (s, v) => s.AutoSetMinMax = v) { }
    }

    /// <summary>
    /// Sets the multi-slider's SliderCaption.
    /// </summary>
    public class EditMultiSliderCaptionOp : EditCapsuleControlOp<VMultiSlider, string>
    {
        public EditMultiSliderCaptionOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, string caption)
            : base(modelDoc, capsuleTag, name, caption, c => c.GetMultiSlider(name), s => s.SliderCaption, (s, v) => s.SliderCaption = v) { }
    }

    /// <summary>A multi-slider's fore colour (foreClr, as its editor passes it) or back colour.</summary>
    public class EditMultiSliderColorOp : EditCapsuleControlOp<VMultiSlider, Color>
    {
        /// <summary>
        /// Unlike the button and slider colour ops, the flag here is true for the fore colour and
        /// false for the back colour.
        /// </summary>
        public EditMultiSliderColorOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, Color color, bool foreClr)
            : base(modelDoc, capsuleTag, name, color, c => c.GetMultiSlider(name),
                s => foreClr ? s.ForeClr : s.BackClr, (s, v) => { if (foreClr) s.ForeClr = v; else s.BackClr = v; }) { }
    }

    /// <summary>A multi-slider's lowest (isMin) or highest value.</summary>
    public class EditMultiSliderGlobalMinMaxOp : EditCapsuleControlOp<VMultiSlider, double>
    {
        /// <summary>
        /// isMin picks GlobalMin when true and GlobalMax when false, for both reading and writing.
        /// </summary>
        public EditMultiSliderGlobalMinMaxOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, double value, bool isMin)
            : base(modelDoc, capsuleTag, name, value, c => c.GetMultiSlider(name),
                s => isMin ? s.GlobalMin : s.GlobalMax, (s, v) => { if (isMin) s.GlobalMin = v; else s.GlobalMax = v; }) { }
    }

    /// <summary>
    /// Sets the multi-slider's IgnoreBaseRun flag.
    /// </summary>
    public class EditMultiSliderIgnoreBaseRunOp : EditCapsuleControlOp<VMultiSlider, bool>
    {
        public EditMultiSliderIgnoreBaseRunOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, bool ignoreBaseRun)
            : base(modelDoc, capsuleTag, name, ignoreBaseRun, c => c.GetMultiSlider(name), s => s.IgnoreBaseRun, (s, v) => s.IgnoreBaseRun = v) { }
    }

    /// <summary>
    /// Sets the multi-slider's Precision value.
    /// </summary>
    public class EditMultiSliderPrecisionOp : EditCapsuleControlOp<VMultiSlider, int>
    {
        public EditMultiSliderPrecisionOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, int precision)
            : base(modelDoc, capsuleTag, name, precision, c => c.GetMultiSlider(name), s => s.Precision, (s, v) => s.Precision = v) { }
    }

    /// <summary>The entity whose values a multi-chart shows.</summary>
    public class AssociateEntityToMultichartOp : EditCapsuleControlOp<VMultiChart, string>
    {
        /// <summary>
        /// Stores the entity name as AssociatedEntity on the multi-chart found by name.
        /// </summary>
        public AssociateEntityToMultichartOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string name, string entity)
            : base(modelDoc, capsuleTag, name, entity, c => c.GetMultiChart(name), m => m.AssociatedEntity, (m, v) => m.AssociatedEntity = v) { }
    }
}
