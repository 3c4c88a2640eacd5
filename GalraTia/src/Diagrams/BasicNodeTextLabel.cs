/*
 * BasicNode uses this as its label. It cannot be selected by itself, grows to fit its text, wraps
 * lines at a width of 150, trims overflow with an ellipsis and can be edited in place.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace GalraTia.Diagrams
{
    [Serializable()]
    class BasicNodeTextLabel : ZenratorTextLabel
    {

        public BasicNodeTextLabel(string text)
        {
            Selectable = false;
            AutoResizes = true;
            AutoRescales = false;
            Resizable = false;
            Clipping = false;
            Multiline = true;
            Wrapping = true;
            Reshapable = true;
            this.StringTrimming = StringTrimming.EllipsisCharacter;
            this.WrappingWidth = 150f;

            EditableWhenSelected = true;
            Editable = true;
            ResizesRealtime = false;
            Alignment = GoObject.MiddleTop;
            Text = text;
        }
    }
}
