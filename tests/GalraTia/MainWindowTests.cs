/*
 * Drives the main window the way its menus do: each test builds a real AppMainForm, reads its
 * private fields and calls its private click handlers by reflection, and answers its modal dialogs
 * with a polling timer. The first test checks the unlicensed start page, then opening a saved
 * model from its folder and from a bare file name. The second test takes a new model through save,
 * save-as, close, open and exit, then reads the stored preferences to check that the next window
 * reopens the last model. Every class in the "Model documents" collection runs one test at a time,
 * never in parallel.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using GalraTia;
using GalraTia.AppMain;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Serial;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// The main window driven as its menu items and panes drive it.
    /// </summary>
    [Collection("Model documents")]
    public class MainWindowTests
    {
        /// <summary>
        /// Looks the private instance field up by its exact name and casts it to T, so a renamed
        /// field or a wrong T fails the test with an exception rather than an assertion.
        /// </summary>
        private static T Field<T>(AppMainForm form, string name) =>
            (T)typeof(AppMainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static AppMainForm Show(AppMainForm form)
        {
            form.Show();
            // Lets the form handle the messages that showing it queued before the caller's asserts
            // read its state.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// The handler gets null for both sender and event args, so only handlers that use neither
        /// can be called this way.
        /// </summary>
        private static void Handler(AppMainForm form, string name) =>
            typeof(AppMainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });

        // Accepts the next modal dialog of type T, once it is open, with the values it suggests.
        private static void AcceptNext<T>() where T : Form
        {
            // A WinForms timer ticks on the UI thread, and only while a message loop runs, here
            // the loop of the modal dialog. The call must therefore come before the command that
            // opens the dialog, and it checks for the dialog every 50 ms.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dlg == null)
                    return;
                // Disposing the timer on the first dialog it finds means each later dialog of type
                // T needs its own AcceptNext call. Setting DialogResult then closes the modal
                // dialog as if OK had been pressed.
                timer.Dispose();
                dlg.DialogResult = DialogResult.OK;
            };
            timer.Start();
        }

        [Fact]
        public void TheWindowStartsUnlicensedOnTheStartPageAndOpensTheModelFolderItIsGiven()
        {
            VentityAuthenticatedLicenseInstallForm.CheckLicense();
            VentityGlobals.AppGlobals.AppPreferences.PutBool("ReopenLastModel", false); // as at a first start, whatever windows closed before
            using (var form = Show(new AppMainForm()))
            {
                // With the licence check done before the window exists, the title bar is expected
                // to end with " - No License".
                Assert.EndsWith(" - No License", form.Text);
                Assert.Equal(BarItemVisibility.Never, Field<BarSubItem>(form, "encryptionMenu").Visibility);
                Assert.True(Field<Control>(form, "startPage").Visible);
                Assert.Null(form.ModelDoc);
            }

            // Builds and saves a model on disk with one entity type, so the window has a file to
            // load and an item to look for.
            var dir = AppDataFolder.NewModelDir("Shop");
            var doc = ModelDocument.MakeEmptyModelAtDir("Shop", dir);
            new UndoManager().Do(new NewEntityTypeOp(doc, "Person"));
            doc.Save();
            // The folder is passed with a trailing separator, so the constructor must accept a
            // directory path written that way.
            using (var form = Show(new AppMainForm(dir + Path.DirectorySeparatorChar)))
            {
                Assert.Equal("Shop", form.ModelDoc.ModelName);
                Assert.NotNull(form.ModelDoc.ModelObj.EntityTypeByName("Person"));
                Assert.False(Field<Control>(form, "startPage").Visible);
            }
            // given the model file's bare name, from its folder
            var cwd = System.Environment.CurrentDirectory;
            // A bare file name is resolved against the current directory. The finally block puts
            // the old directory back even when an assertion fails, so later tests are not
            // affected.
            System.Environment.CurrentDirectory = dir;
            try
            {
                using (var form = Show(new AppMainForm("Shop.vmdl")))
                    Assert.Equal("Shop", form.ModelDoc.ModelName);
            }
            finally
            {
                System.Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void ANewModelIsSavedSavedAsClosedOpenedAndReopenedAtTheNextStart()
        {
            // The parent of a freshly created model folder, which is where the new-model and
            // save-as dialogs are expected to put their folders.
            string parentDir = Path.GetDirectoryName(AppDataFolder.NewModelDir("unused"));
            using (var form = new AppMainForm { Size = new System.Drawing.Size(1400, 900) })
            {
                Show(form);
                // Queued before DoNewModelCmd, which opens the save-location dialog modally;
                // accepting it keeps the folder and name passed in.
                AcceptNext<ModelSaveLocationDialog>();
                Assert.True(form.DoNewModelCmd(parentDir, "Farm"));
                form.DoUndoableOperation(new NewEntityTypeOp(form.ModelDoc, "Cow"));
                // The title shows the model name with an asterisk while there are unsaved edits.
                Assert.StartsWith("Farm* - ", form.Text);

                Handler(form, "SaveMenuItem_ItemClick");
                Assert.False(form.ModelDoc.IsModified);
                // Save writes the model file as Farm/Farm.<ext> under the parent folder.
                Assert.True(File.Exists(Path.Combine(parentDir, "Farm", "Farm." + ModelSerializer.MODEL_EXT)));

                AcceptNext<ModelSaveLocationDialog>();
                // Accepting the dialog's suggestion is expected to save into a sibling folder
                // named Farm2, which becomes the document's storage folder.
                Handler(form, "SaveAsMenuItem_ItemClick");
                string farm2 = Path.Combine(parentDir, "Farm2");
                Assert.Equal(farm2, form.ModelDoc.StorageDirPath);
                Assert.True(File.Exists(Path.Combine(farm2, "Farm2." + ModelSerializer.MODEL_EXT)));

                form.DoCloseModelCmd();
                Assert.Null(form.ModelDoc);
                Assert.True(Field<Control>(form, "startPage").Visible);

                // Reopens the first folder, not Farm2, so the preference checked after exit must
                // name the model that was open last.
                form.DoOpenModelAtDirCmd(Path.Combine(parentDir, "Farm"));
                Assert.Equal("Farm", form.ModelDoc.ModelName);
                Handler(form, "ExitMenuItem_ItemClick");
            }
            // Reads the preferences back from their file rather than from memory, so this checks
            // what the exit handler actually wrote to disk.
            var prefs = VenUtils.Storable.StorableProperties.NewFromXmlFile(VentityGlobals.AppGlobals.AppPreferencesFilePath);
            Assert.True(prefs.GetBool("ReopenLastModel"));
            Assert.Equal(Path.Combine(parentDir, "Farm"), prefs.GetString("LastOpenModelDir"));

            using (var form = new AppMainForm { Size = new System.Drawing.Size(1400, 900) })
            {
                Show(form);
                // With no path given and ReopenLastModel set, the new window loads Farm again,
                // including the entity type saved before the save-as.
                Assert.Equal("Farm", form.ModelDoc.ModelName);
                Assert.NotNull(form.ModelDoc.ModelObj.EntityTypeByName("Cow"));
            }
        }
    }
}
