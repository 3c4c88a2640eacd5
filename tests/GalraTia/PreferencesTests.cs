/*
 * Checks that program preferences and per-model user state survive a write and a read back. One
 * test saves preferences through AppGlobals, reads the XML file again and round-trips the recent
 * models list through RecentModelsKeeper. It also writes a Village_State.xml file in the app data
 * folder and expects ModelUserState to take its values and remove it. The other test opens
 * ModelPreferencesDialog, flips every check box and expects the model's saved state to change only
 * when OK is clicked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalraTia;
using VenUtils.Storable;
using VentityGlobals;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class PreferencesTests
    {
        [Fact]
        public void PreferencesAndModelStatesAreThereWhenReadAgainAndRecentModelsKeepTheirOrderAndLength()
        {
            var configHome = AppDataFolder.ConfigHome;
            var recent = new RecentModelsKeeper();
            // Adds MAX_RECENT_MODELS + 2 paths, so the two oldest, m1 and m2, fall off the end of
            // the list.
            for (int i = 1; i <= RecentModelsKeeper.MAX_RECENT_MODELS + 2; i++)
                recent.AddRecentModel($"/models/m{i}/m{i}.vmdl");
            // Adding m5 again moves it to the front instead of making a second entry, so the count
            // stays at MAX_RECENT_MODELS.
            recent.AddRecentModel("/models/m5/m5.vmdl");
            var window = new StorableMap();
            window.PutString("Left", "10");
            window.PutBool("Maximized", true);

            AppGlobals.AppPreferences.PutBool("ReopenLastModel", true);
            AppGlobals.AppPreferences.PutString("LastOpenModelDir", "/models/m5");
            AppGlobals.AppPreferences.PutMap("MainWinLocation", window);
            AppGlobals.AppPreferences.PutMapList("RecentModels", recent.ToSettingsList());
            AppGlobals.SaveAppPreferences();
            var readAgain = StorableProperties.NewFromXmlFile(AppGlobals.AppPreferencesFilePath);
            var oldStateFile = Path.Combine(AppInfo.AppDataDirPath, "Village_State.xml");
            var oldState = new StorableProperties();
            oldState.PutBool("ModelCheckingEnabled", false);
            oldState.WriteToXmlFile(oldStateFile);
            // This ModelUserState for Village reads the file written just above; setting
            // CircularityWarnings stores the new value, as the later reads show.
            var movedState = new ModelUserState("Village");
            movedState.CircularityWarnings = false;
            var recentAgain = new RecentModelsKeeper();
            recentAgain.PopulateFromSettingsList(readAgain.GetMapList("RecentModels"));

            Assert.StartsWith(configHome, AppInfo.AppDataDirPath);
            // The file is gone once ModelUserState has read it, yet a new ModelUserState still
            // reports its false ModelCheckingEnabled, while Town, with no such file, reports true.
            Assert.False(File.Exists(oldStateFile));
            Assert.False(new ModelUserState("Village").ModelCheckingEnabled);
            Assert.False(new ModelUserState("Village").CircularityWarnings);
            Assert.True(new ModelUserState("Town").ModelCheckingEnabled);
            Assert.True(readAgain.KeyExists("ReopenLastModel") && readAgain.GetBool("ReopenLastModel"));
            Assert.Equal("/models/m5", readAgain.GetString("LastOpenModelDir"));
            Assert.Equal("10", readAgain.GetMap("MainWinLocation").GetString("Left"));
            Assert.True(readAgain.GetMap("MainWinLocation").GetBool("Maximized"));
            // ConsoleVisible was never put, so it must be absent from the file read back.
            Assert.False(readAgain.KeyExists("ConsoleVisible"));
            Assert.Equal(RecentModelsKeeper.MAX_RECENT_MODELS, recentAgain.RecentModelPaths.Count());
            // After m5 come the newest adds, m12 down to m10, and the list read back matches the
            // one written.
            Assert.Equal(new[] { "m5", "m12", "m11", "m10" }, recentAgain.RecentModelPaths.Take(4).Select(p => Path.GetFileNameWithoutExtension(p)));
            Assert.Equal(recent.RecentModelPaths, recentAgain.RecentModelPaths);
        }

        [Fact]
        public void TheModelPreferencesDialogWritesTheModelsPreferencesOnOkOnly()
        {
            var prefs = new ModelUserState("Harbour");
            // Cancel runs first and must leave the defaults, CircularityWarnings true and
            // MacroVarsInInspectors false; OK then stores every flipped box, so the two read back
            // as false and true. Cancel saved nothing, so the second dialog starts from the same
            // defaults.
            foreach (var (button, expected) in new[] { ("Cancel", true), ("OK", false) })
                using (var dlg = new ModelPreferencesDialog("Harbour", prefs))
                {
                    // PerformClick raises Click only on a button that can be selected, which needs
                    // the form shown.
                    dlg.Show();
                    var checks = AllControls(dlg).OfType<CheckBox>().ToList();
                    Assert.True(checks.Single(c => c.Text.StartsWith("Warn about circular")).Checked);
                    checks.ForEach(c => c.Checked = !c.Checked);
                    AllControls(dlg).OfType<Button>().Single(b => b.Text == button).PerformClick();
                    Assert.Equal(expected, new ModelUserState("Harbour").CircularityWarnings);
                    Assert.Equal(!expected, new ModelUserState("Harbour").MacroVarsInInspectors);
                }
        }

        private static IEnumerable<Control> AllControls(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(AllControls));
    }
}
