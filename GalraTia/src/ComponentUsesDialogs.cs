/*
 * Two confirmation dialogs for changing a component that capsules include, both laid out by one
 * builder that lists the capsules' names between a header and a question, above a row of buttons.
 * The delete dialog records the clicked InclusionRemovalChoice in Result; the update dialog
 * reports only OK or Cancel through DialogResult.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarveRo;

namespace GalraTia
{
    /// <summary>
    /// Asks how to delete a component that capsules include: with the items the inclusions
    /// brought in, or keeping them as each capsule's own items. Closing it cancels.
    /// </summary>
    public class DeleteComponentConfirmDlg : Form
    {
        /// <summary>
        /// Starts at Cancel so closing the window without any button still reads as cancel.
        /// </summary>
        public InclusionRemovalChoice Result { get; private set; } = InclusionRemovalChoice.Cancel;

        public DeleteComponentConfirmDlg(string compName, Capsule[] users)
        {
            // Cancel is passed last because Build makes the last button the form's CancelButton.
            ComponentUsesDialogLayout.Build(this, "Delete " + compName, $"Component \"{compName}\" is included in:", users,
                "Delete the items it brought into them, or keep those items as their own?",
                Choice("Delete Items", InclusionRemovalChoice.DeleteInclusions, DialogResult.OK),
                Choice("Keep Items", InclusionRemovalChoice.RetainInclusions, DialogResult.OK),
                Choice("Cancel", InclusionRemovalChoice.Cancel, DialogResult.Cancel));
        }

        private Button Choice(string text, InclusionRemovalChoice choice, DialogResult dialogResult)
        {
            var button = new Button { Text = text, DialogResult = dialogResult, AutoSize = true };
            // The Click handler runs before the modal loop closes the form for the button's
            // DialogResult, so Result is set by the time ShowDialog returns.
            button.Click += (s, e) => Result = choice;
            return button;
        }
    }

    /// <summary>
    /// Asks whether to bring a component's current contents into every capsule that includes it.
    /// </summary>
    public class UpdateComponentUsesConfirmDlg : Form
    {
        public UpdateComponentUsesConfirmDlg(string compName, Capsule[] users)
        {
            ComponentUsesDialogLayout.Build(this, "Update Uses of " + compName, $"Component \"{compName}\" is included in:", users,
                "Include it again in each of them, as it now is?",
                new Button { Text = "Update", DialogResult = DialogResult.OK, AutoSize = true },
                new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true });
        }
    }

    internal static class ComponentUsesDialogLayout
    {
        /// <summary>
        /// The capsules listed between a header and a question, with the buttons below; the last
        /// button is the cancel one.
        /// </summary>
        public static void Build(Form form, string caption, string header, Capsule[] users, string question, params Button[] buttons)
        {
            form.Text = caption;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MinimizeBox = form.MaximizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.ClientSize = new Size(440, 260);

            var userList = new ListBox { Dock = DockStyle.Fill };
            userList.Items.AddRange(users.Select(cap => (object)cap.Name).ToArray());
            var buttonRow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // The row flows right to left, so the buttons are added reversed to appear left to
            // right in the order given, the last at the right edge.
            buttonRow.Controls.AddRange(Enumerable.Reverse(buttons).ToArray());

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4 };
            table.RowStyles.Add(new RowStyle());
            // Only the list row stretches; the label and button rows take their content's height,
            // so extra space goes to the capsule list.
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.Controls.Add(new Label { Text = header, AutoSize = true }, 0, 0);
            table.Controls.Add(userList, 0, 1);
            // A zero height in MaximumSize lets the question wrap at 420 pixels instead of
            // widening the label.
            table.Controls.Add(new Label { Text = question, AutoSize = true, MaximumSize = new Size(420, 0) }, 0, 2);
            table.Controls.Add(buttonRow, 0, 3);
            form.Controls.Add(table);
            // At least one button is required; with none, Last throws.
            form.CancelButton = buttons.Last();
        }
    }
}
