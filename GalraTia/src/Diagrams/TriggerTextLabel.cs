/*
 * Label placed beneath a trigger node. Unlike the other labels, it is selectable and resizable and
 * clips its text. It shows the default cursor rather than the move cursor of its base class.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace GalraTia.Diagrams
{
    [Serializable()]
    class TriggerTextLabel : ZenratorTextLabel
    {

        public override string GetCursorName(GoView view)
        {
            return "default";
        }

        /// <summary>
        /// Uses the width of the parent's shape, reading the parent as a BasicNode. A label with no
        /// parent falls back to its own width.
        /// </summary>
        float MinimumWidth
        {
            get
            {
                if (this.Parent is not null)
                {
                    return ((BasicNode)this.Parent).Shape.Width;
                }
                else
                {
                    return this.Width;
                }
            }
        }

        float MinimumHeight => this.Font.Height * 2;

        public TriggerTextLabel(string text)
        {
            Selectable = true;
            Clipping = true;
            ResizesRealtime = true;
            Resizable = true;
            Multiline = true;
            Wrapping = true;
            Editable = true;
            EditableWhenSelected = true;
            Alignment = GoObject.MiddleTop;
            Text = text;
            this.StringTrimming = StringTrimming.EllipsisCharacter;
        }

        /// <summary>
        /// Grows the label, keeping its location, to at least the shape's width and two font lines
        /// of height. For example, with a 50-wide shape and 12-unit lines, a 30 by 10 label becomes
        /// 50 by 24.
        /// </summary>
        void CheckMinSize()
        {
            if (Width < MinimumWidth || Height < MinimumHeight)
            {
                var w = Math.Max(Width, this.MinimumWidth);
                var h = Math.Max(Height, this.MinimumHeight);
                this.SetSizeKeepingLocation(new SizeF(w, h));
            }
        }
    }
}
