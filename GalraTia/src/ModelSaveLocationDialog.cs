/*
 * Shows a modal form that asks for a model folder name and its parent location, with a suggested
 * name that does not clash with existing entries. The two static factories pick the starting
 * folder and scan it to build the suggested name, then hand both to the private constructor. Every
 * edit to either text box reruns both validators. These set the error icons and enable OK only
 * when both return an empty string. After the form closes, callers read ModelName and
 * ModelLocation; OK and Cancel set DialogResult through the designer wiring.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VenUtils;
using VentityGlobals;
using SynoLio.Naming;

namespace GalraTia
{
    public class ModelSaveLocationDialog : Form
    {
        /// <summary>
        /// Used only when CreateNewModelDialog receives a null parent folder.
        /// </summary>
        private static readonly string DEFAULT_MODEL_DIR = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
            + @"\" + AppInfo.AppName + @"\Models";

        private System.ComponentModel.IContainer components;
        private TextBox nameField;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label locationLabel;
        private TextBox locationField;
        private Button browseButton;
        private ErrorProvider myErrorProvider;

        /// <summary>
        /// Private; instances come only from the two factory methods below.
        /// </summary>
        private ModelSaveLocationDialog(
            string caption,
            string parentDirPath,
            string modelDirName
        ) {
            // Must run first: it creates every control field and hooks up the TextChanged
            // handlers, so the error-provider calls and text assignments below need it.
            InitializeComponent();

            myErrorProvider.SetIconAlignment(nameField, ErrorIconAlignment.MiddleLeft);
            myErrorProvider.SetIconPadding(nameField, 2);

            myErrorProvider.SetIconAlignment(locationField, ErrorIconAlignment.MiddleLeft);
            myErrorProvider.SetIconPadding(locationField, 2);

            // Each assignment fires TextChanged and so revalidates. The location is set before the
            // name, so the last pass checks the name against the given folder.
            Text = caption;
            locationField.Text = parentDirPath;
            nameField.Text = modelDirName;
        }

        public static ModelSaveLocationDialog CreateNewModelDialog(
            string parentDirPath,
            string modelName = null
        ) {
            string location = parentDirPath ?? DEFAULT_MODEL_DIR;

            // When the caller supplies a name, that name is tried bare and numbering starts at 2.
            bool customNameProvided = true;
            int suffixNum = 2;
            if (string.IsNullOrEmpty(modelName)) {
                // Without a caller name the base is "Model", which GetErrorForNameField refuses.
                // Because tryBaseNameFirst is false, the bare base is not tried and a numbered
                // name is suggested instead.
                modelName = "Model";
                customNameProvided = false;
                suffixNum = 1;

                // Only a folder passed by the caller is scanned. With null, the default folder is
                // not scanned and the suffix stays 1.
                if (Directory.Exists(parentDirPath)) {
                    // Entry names, not full paths, are passed with the prefix "Model " (trailing
                    // space included). A null result falls back to 1.
                    int? highestSuffix = Directory.EnumerateFileSystemEntries(parentDirPath)
                        .Select(Path.GetFileName)
                        .GetHighestNumericSuffix("Model ");
                    suffixNum = highestSuffix ?? 1;
                }
            }

            // The predicate checks each candidate against the chosen location, which may be the
            // default folder even when no scan ran.
            modelName = VenUtils.StringUtils.CreateUniqueName(
                baseName: modelName,
                isUniqueValid: name => {
                    // An existing file of that name blocks the name just as a directory does.
                    string newModelPath = location + "\\" + name;
                    return !Directory.Exists(newModelPath) && !File.Exists(newModelPath);
                },
                tryBaseNameFirst: customNameProvided,
                nextSuffix: suffixNum,
                suffixSeparator: " ",
                false
            );

            return new ModelSaveLocationDialog("New Model", location, modelName);
        }

        public static ModelSaveLocationDialog CreateSaveAsDialog(
            string currModelDirPath
        ) {
            // For "C:\Models\Rates12" this gives location "C:\Models" and current name "Rates12".
            var location = Path.GetDirectoryName(currModelDirPath);
            var currModelDirName = Path.GetFileName(currModelDirPath);

            string suggestedName = currModelDirName;
            // Keeps everything up to the last non-digit and drops trailing digits, so "Rates12"
            // gives "Rates". An all-digit or empty name gives an empty match, so "2020" becomes
            // "2020_".
            Match match = Regex.Match(suggestedName, @".*\D(?=\d*$)");
            suggestedName = string.IsNullOrEmpty(match.Value) ? suggestedName + "_" : match.Value;

            // When no suffix is found, numbering starts from 2.
            int highestSuffix = Directory.EnumerateFileSystemEntries(location)
                .Select(Path.GetFileName)
                .GetHighestNumericSuffix(suggestedName) ?? 2;
            // Unlike the new-model path, the base is tried first and the separator is empty. The
            // same directory-or-file check under location decides uniqueness.
            string newModelDirName = StringUtils.CreateUniqueName(
                baseName: suggestedName,
                isUniqueValid: name => {
                    string newModelPath = location + "\\" + name;
                    return !Directory.Exists(newModelPath) && !File.Exists(newModelPath);
                },
                tryBaseNameFirst: true,
                nextSuffix: highestSuffix,
                suffixSeparator: "",
                true
            );

            // The caption names the model being copied, not the suggestion.
            return new ModelSaveLocationDialog("Save " + currModelDirName + " As", location, newModelDirName);
        }

        /// <summary>
        /// Surrounding whitespace is trimmed from the name; the location is returned as typed.
        /// </summary>
        public string ModelName => nameField.Text.Trim();
        /// <summary>
        /// Neither the existence of this folder nor any trimming is applied here. The value must
        /// only pass GetErrorForLocationField.
        /// </summary>
        public string ModelLocation => locationField.Text;

        private void BrowseButton_Click(object sender, EventArgs e) {
            // Falls back to Documents when no existing folder or parent is found.
            string startPath = locationField.Text.ExistingDirOrParent() 
                ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // This dialog's ShowDialog returns a bool rather than a DialogResult, so it is tested
            // directly.
            var openDialog = new FolderSelectDialog();
            openDialog.Title = "Model Location";
            openDialog.InitialDirectory = startPath;
            // The field changes only on confirmation. Setting it triggers revalidation.
            if (openDialog.ShowDialog())
                locationField.Text = openDialog.FileName;
        }

        /// <summary>
        /// Both handlers revalidate both fields, because the name check depends on the location
        /// text.
        /// </summary>
        private void NameField_TextChanged(object sender, EventArgs e) {
            UpdateOkButton();
        }

        private void LocationField_TextChanged(object sender, EventArgs e) {
            UpdateOkButton();
        }

        /// <summary>
        /// Checks run in order and the first failure wins, so a reserved or invalid name hides the
        /// duplicate-directory message. The untrimmed text is checked even though ModelName trims
        /// it.
        /// </summary>
        private string GetErrorForNameField() {
            string errorMessage;
            if (!NamingService.IsValidModelItemName(nameField.Text, out errorMessage))
                return errorMessage;

            // Compared in normalized form, so any spelling the normalizer maps to "Model" is also
            // refused.
            if (VarNameNormalizer.FromUserInputForm(nameField.Text)
                    == VarNameNormalizer.FromUserInputForm("Model"))
            {
                return @"The name ""Model"" is reserved";
            }

            // Only a directory blocks the name here. For location "C:\Models" and name "Rates2",
            // the path tested is "C:\Models\Rates2".
            if (Directory.Exists(locationField.Text + @"\" + nameField.Text))
                return $@"A directory named ""{nameField.Text}"" already exists";
            // An empty string means the name is acceptable.
            return "";
        }

        /// <summary>
        /// Checks run in order: empty or whitespace, then malformed, then relative. The folder does
        /// not have to exist yet.
        /// </summary>
        private string GetErrorForLocationField() {
            if (string.IsNullOrWhiteSpace(locationField.Text))
                return $@"The path must not be empty";

            try {
                // Constructed only so that a malformed path throws. Any exception is reported as
                // invalid characters.
                var dirInfo = new FileInfo(locationField.Text);
            }
            catch (Exception) {
                return $@"The path contains invalid characters";
            }

            // For example, "Models\New" is refused while "C:\Models" passes.
            if (!Path.IsPathRooted(locationField.Text))
                return $@"The path must be absolute, not relative";
            return "";
        }

        /// <summary>
        /// Runs on every keystroke in either field and during constructor setup. Each run replaces
        /// the previous messages on both fields.
        /// </summary>
        private void UpdateOkButton() {
            var nameError = GetErrorForNameField();
            var locationError = GetErrorForLocationField();
            // Each & is doubled so the error text shows it as a literal character.
            myErrorProvider.SetError(nameField, nameError?.Replace("&", "&&"));
            myErrorProvider.SetError(locationField, locationError?.Replace("&", "&&"));
            // An empty string means no error. OK is enabled only when both fields pass.
            okButton.Enabled = string.IsNullOrEmpty(nameError) && string.IsNullOrEmpty(locationError);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components owns myErrorProvider, which was created with it in InitializeComponent,
            // so disposing the container also releases the provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            nameField = new TextBox();
            nameLabel = new System.Windows.Forms.Label();
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            locationLabel = new System.Windows.Forms.Label();
            browseButton = new Button();
            locationField = new TextBox();
            myErrorProvider = new ErrorProvider(components);
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(myErrorProvider)).BeginInit();
            SuspendLayout();
            // 
            // nameField
            // 
            tableLayoutPanel1.SetColumnSpan(nameField, 2);
            nameField.Dock = System.Windows.Forms.DockStyle.Top;
            nameField.Location = new System.Drawing.Point(60, 3);
            nameField.Name = "nameField";
            nameField.Size = new System.Drawing.Size(281, 20);
            nameField.TabIndex = 0;
            nameField.TextChanged += NameField_TextChanged;
            // 
            // nameLabel
            // 
            nameLabel.AutoSize = true;
            nameLabel.Dock = System.Windows.Forms.DockStyle.Top;
            nameLabel.Location = new System.Drawing.Point(3, 0);
            nameLabel.Name = "nameLabel";
            nameLabel.Size = new System.Drawing.Size(51, 26);
            nameLabel.TabIndex = 1;
            nameLabel.Text = "Name:";
            nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // okButton
            // 
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(266, 67);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 3;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(347, 67);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 4;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.Controls.Add(cancelButton, 3, 3);
            tableLayoutPanel1.Controls.Add(okButton, 2, 3);
            tableLayoutPanel1.Controls.Add(nameField, 1, 0);
            tableLayoutPanel1.Controls.Add(nameLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(locationLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(browseButton, 3, 1);
            tableLayoutPanel1.Controls.Add(locationField, 1, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel1.Location = new System.Drawing.Point(6, 6);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(425, 93);
            tableLayoutPanel1.TabIndex = 4;
            // 
            // locationLabel
            // 
            locationLabel.AutoSize = true;
            locationLabel.Dock = System.Windows.Forms.DockStyle.Top;
            locationLabel.Location = new System.Drawing.Point(3, 26);
            locationLabel.Name = "locationLabel";
            locationLabel.Size = new System.Drawing.Size(51, 29);
            locationLabel.TabIndex = 4;
            locationLabel.Text = "Location:";
            locationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // browseButton
            // 
            browseButton.Location = new System.Drawing.Point(347, 29);
            browseButton.Name = "browseButton";
            browseButton.Size = new System.Drawing.Size(75, 23);
            browseButton.TabIndex = 2;
            browseButton.Text = "Browse...";
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += BrowseButton_Click;
            // 
            // locationField
            // 
            tableLayoutPanel1.SetColumnSpan(locationField, 2);
            locationField.Dock = System.Windows.Forms.DockStyle.Top;
            locationField.Location = new System.Drawing.Point(60, 31);
            locationField.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            locationField.Name = "locationField";
            locationField.Size = new System.Drawing.Size(281, 20);
            locationField.TabIndex = 1;
            locationField.TextChanged += LocationField_TextChanged;
            // 
            // myErrorProvider
            // 
            myErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            myErrorProvider.ContainerControl = this;
            // 
            // ModelSaveLocationDialog
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(437, 105);
            Controls.Add(tableLayoutPanel1);
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(999999, 144);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(453, 144);
            Name = "ModelSaveLocationDialog";
            Padding = new System.Windows.Forms.Padding(6);
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "(caption)";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(myErrorProvider)).EndInit();
            ResumeLayout(false);

        }

        #endregion
    }
}
