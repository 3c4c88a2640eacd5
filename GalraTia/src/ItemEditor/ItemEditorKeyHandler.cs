/*
 * Routes keyboard and focus events from a model item editor's text fields so they commit or reload
 * the edited item. The constructor walks the editor's control tree recursively, collects every
 * TextBoxBase and ScintillaAdorner, and registers each one. Enter commits, key code 27 (Escape)
 * repopulates the editor, and leaving the editor commits only if its target still exists in the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using DevExpress.XtraEditors.Controls;

using SynoLio;

using GalraTia.AutoCompletion;

namespace GalraTia.ItemEditor
{
    internal class ItemEditorKeyHandler
    {
        private readonly IModelItemEditor _editor;

        public ItemEditorKeyHandler(IModelItemEditor editor)
        {
            this._editor = editor;

            if (editor is Control)
                (editor as Control).Leave += Editor_Leave;

            // Assigned null first so the lambda can refer to itself when it descends into child
            // controls.
            Action<Control, List<Control>> findTextFields = null;
            findTextFields = (ctrl, list) =>
            {
                if (ctrl is TextBoxBase || ctrl is ScintillaAdorner)
                    list.Add(ctrl);

                foreach (Control child in ctrl.Controls)
                    findTextFields(child, list);
            };

            List<Control> textFields = new List<Control>();
            findTextFields(editor as Control, textFields);

            foreach (Control tf in textFields)
            {
                Register(tf);
            }
        }

        public void Register(Control textField)
        {
            // Unsubscribing before subscribing keeps repeat registrations from firing the handler
            // twice.
            textField.KeyDown -= TextField_KeyDown;
            textField.KeyDown += TextField_KeyDown;
            if (textField is RichTextBox)
            {
                (textField as RichTextBox).LinkClicked -= RichTextBox_LinkClicked;
				(textField as RichTextBox).LinkClicked += RichTextBox_LinkClicked;
			}
		}

        private void RichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.LinkText) { UseShellExecute = true });
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            if (_editor.TargetExistsInModel())
            {
                _editor.CommitChanges();
            }
        }

        private void TextField_KeyDown(object sender, KeyEventArgs e)
        {
            // While the autocompletion list is open, keys are left unhandled so that the list can
            // accept or dismiss a suggestion instead of committing.
            if (sender is ScintillaAdorner && (sender as ScintillaAdorner).AutoCActive)
            {
                e.Handled = false;
                return;
            }
            if (e.KeyData == Keys.Return || e.KeyData == Keys.Enter)
            {
                this._editor.CommitChanges();
                e.Handled = true;
                // SuppressKeyPress keeps the key from reaching the control, so no newline is
                // inserted.
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyValue == 27)
            {
                this._editor.Repopulate();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
    }
}
