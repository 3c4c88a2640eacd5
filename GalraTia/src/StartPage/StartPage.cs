/*
 * Builds a start page of links: a title, New Model and Open Model links, and a list of recent
 * models that is rebuilt whenever the assigned keeper raises Changed. Each link runs a command on
 * App, so with App unset the links do nothing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VentityGlobals;

namespace GalraTia.StartPage
{
    /// <summary>
    /// Shown in the main window while no model is open: links to make a new model, open one, and
    /// reopen each recent model (its folder), through the command target.
    /// </summary>
    public class StartPage : UserControl
    {
        private readonly FlowLayoutPanel _recentLinks = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
        private RecentModelsKeeper _recentModelsKeeper;

        public StartPage()
        {
            var page = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            page.Controls.Add(new Label { Text = AppInfo.AppName, AutoSize = true, Font = new Font(Font.FontFamily, 20, FontStyle.Bold), Margin = new Padding(3, 3, 3, 18) });
            page.Controls.Add(Link("New Model...", () => App?.DoNewModelCmd()));
            page.Controls.Add(Link("Open Model...", () => App?.DoOpenModelCmd()));
            page.Controls.Add(new Label { Text = "Recent Models", AutoSize = true, Font = new Font(Font.FontFamily, 12, FontStyle.Bold), Margin = new Padding(3, 18, 3, 6) });
            page.Controls.Add(_recentLinks);
            Controls.Add(page);
        }

        public IAppCommandTarget App { get; set; }

        public RecentModelsKeeper RecentModelsKeeper
        {
            get => _recentModelsKeeper;
            set
            {
                // The previous keeper is unhooked before the new one is hooked, so an old keeper
                // no longer redraws this page. The list is rebuilt at once, and it empties when
                // null is assigned.
                if (_recentModelsKeeper != null)
                    _recentModelsKeeper.Changed -= RecentModelsChanged;
                _recentModelsKeeper = value;
                if (_recentModelsKeeper != null)
                    _recentModelsKeeper.Changed += RecentModelsChanged;
                ShowRecentModels();
            }
        }

        private void RecentModelsChanged(object sender, EventArgs e) => ShowRecentModels();

        /// <summary> One link per recent model file, named by the file and its folder. </summary>
        private void ShowRecentModels()
        {
            // Old links are removed first; with no keeper, the list stays empty.
            _recentLinks.Controls.Clear();
            foreach (var modelPath in _recentModelsKeeper?.RecentModelPaths ?? new string[0])
            {
                var modelDir = Path.GetDirectoryName(modelPath);
                // The link opens the model's folder, not the file: Farm/farm.mdl shows as "farm
                // (Farm)" and opens the folder Farm. modelDir is declared inside the loop, so each
                // link keeps its own folder.
                _recentLinks.Controls.Add(Link(Path.GetFileNameWithoutExtension(modelPath) + "  (" + modelDir + ")", () => App?.DoOpenModelAtDirCmd(modelDir)));
            }
        }

        private static LinkLabel Link(string text, Action open)
        {
            var link = new LinkLabel { Text = text, AutoSize = true };
            // Each link keeps the action it was given.
            link.LinkClicked += (s, e) => open();
            return link;
        }
    }
}
