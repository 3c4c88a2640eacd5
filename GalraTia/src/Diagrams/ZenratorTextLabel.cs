/*
 * Base label that shows a move cursor and remembers the view it was last painted in. During
 * in-place editing it hooks each editor TextBox so that Enter commits and Escape cancels. Before
 * editing starts, it swaps the shown text for the parent BasicNode's LabelText, so the
 * ReferenceName prefix is never part of the edited text.
 */
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;

namespace GalraTia.Diagrams
{
    class ZenratorTextLabel : GoText
    {
        protected GoView MyView;

        public override string GetCursorName(GoView view)
        {
            return "move";
        }

        public override void Paint(System.Drawing.Graphics g, GoView view)
        {
            this.MyView = view;
            base.Paint(g, view);
        }

        /// <summary>
        /// Enter passes the TextBox text to DoEdit as the new value and then closes the editor,
        /// while Escape only closes it. KeyData includes modifiers, so Shift+Enter matches neither
        /// case.
        /// </summary>
        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Enter:
                    DoEdit(MyView, this.Text, ((TextBox)sender).Text);
                    DoEndEdit(MyView);
                    break;
                case Keys.Escape:
                    DoEndEdit(MyView);
                    break;
            }
        }

        public override void DoBeginEdit(GoView view)
        {
            if (ParentNode is BasicNode)
            {
                this.Text = (ParentNode as BasicNode).LabelText;
            }

            base.DoBeginEdit(view);
            if (this.MyView == null)
            {
                this.MyView = view;
            }

            if(this.Editor is not null)
            {
                foreach(TextBox tb in this.Editor.Map.Values.OfType<TextBox>())
                {
                    tb.KeyDown += new KeyEventHandler(TextBox_KeyDown);
                }
            }
        }
    }
}
