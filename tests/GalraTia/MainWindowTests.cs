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
        private static T Field<T>(AppMainForm form, string name) =>
            (T)typeof(AppMainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static AppMainForm Show(AppMainForm form)
        {
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void TheWindowStartsUnlicensedOnTheStartPageAndOpensTheModelFolderItIsGiven()
        {
            VentityAuthenticatedLicenseInstallForm.CheckLicense();
            using (var form = Show(new AppMainForm()))
            {
                Assert.EndsWith(" - No License", form.Text);
                Assert.Equal(BarItemVisibility.Never, Field<BarSubItem>(form, "encryptionMenu").Visibility);
                Assert.True(Field<Control>(form, "startPage").Visible);
                Assert.Null(form.ModelDoc);
            }

            var dir = AppDataFolder.NewModelDir("Shop");
            var doc = ModelDocument.MakeEmptyModelAtDir("Shop", dir);
            new UndoManager().Do(new NewEntityTypeOp(doc, "Person"));
            doc.Save();
            using (var form = Show(new AppMainForm(dir + Path.DirectorySeparatorChar)))
            {
                Assert.Equal("Shop", form.ModelDoc.ModelName);
                Assert.NotNull(form.ModelDoc.ModelObj.EntityTypeByName("Person"));
                Assert.False(Field<Control>(form, "startPage").Visible);
            }
        }
    }
}
