/*
 * A Windows Forms launcher that browses the common Start Menu programs folder, or a subfolder
 * named by the first command-line argument, and tries to start the chosen file. On load the form
 * sets its subtitle and starting directory. Each selection change re-evaluates whether Go is
 * enabled. Go and a double-click both pass the item's full path to ProcessUtilities.TryStart, and
 * an error box reports any exception it returns. An About command is added to the system menu, and
 * WndProc forwards every message to that menu.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics.Utilities;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Forms.Krypton.Toolkit;
using BriviNex.BaseLib.Testing;

namespace Launcher
{
    [Designable]
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, " + AssemblyNames.UnitTestLib)]
    [ComVisible(false)]
    public class LauncherForm : KryptonForm
    {
        /// <summary>
        /// Created in the constructor and handed every window message by WndProc.
        /// </summary>
        [NotNull] private readonly SystemMenu _systemMenu;

        public LauncherForm()
        {
            // For the WinForms designer
            InitializeComponent();

            // System menu
            _systemMenu = new SystemMenu(this);
            // The system-menu entry runs OnAbout, the same handler as the About button.
            _systemMenu.AddCommand(Resource1.LauncherForm_LauncherForm_About, OnAbout, true);
        }

        private static void OnAbout()
        {
            AboutBox.Show();
        }

        private static void Error([NotNull] Exception exception, [NotNull] string fullName)
        {
            // The path fills {1} and the exception message {0}, so the quoted path comes first in
            // the text.
            ErrorBox.ShowText(Resource1.LauncherForm_Error_Cannot_start_process, String.Format(CultureInfo.CurrentCulture,
                "Attempt to start \"{1}\" gave result:\n{0}", exception.Message, fullName));
        }

        protected override void WndProc(ref Message msg)
        {
            // The system menu sees each message only after the form has processed it.
            base.WndProc(ref msg);
            _systemMenu.HandleMessage(ref msg);
        }

        private void aboutButton_Click([NotNull] object sender, [NotNull] EventArgs e)
        {
            OnAbout();
        }

        private void exitButton_Click([NotNull] object sender, [NotNull] EventArgs e)
        {
            Close();
        }

        private void fileSystemBrowseControl1_CurrentNodeChanged([NotNull] object sender, [NotNull] EventArgs e)
        {
            RefreshGoButton();
        }

        private void fileSystemBrowseControl1_NodeDoubleClick([NotNull] object sender, [NotNull] EventArgs e)
        {
            Go();
        }

        /// <summary>
        /// A double-click also reaches this method for a directory, because only the Go button is
        /// disabled by RefreshGoButton. TryStart returns an exception instead of throwing, and null
        /// is treated as success.
        /// </summary>
        private void Go()
        {
            string fullName = fileSystemBrowseControl1.InputsOutputs.CurrentInfo.FullName;
            Exception exception = ProcessUtilities.TryStart(fullName);
            if (exception != null)
            {
                Error(exception, fullName);
            }
        }

        private void goButton_Click([NotNull] object sender, [NotNull] EventArgs e)
        {
            Go();
        }

        private void LauncherForm_Load([NotNull] object sender, [NotNull] EventArgs e)
        {
            // An empty string stands for no argument. args[0] is the executable, so the folder
            // comes from args[1].
            string containedPath = "";
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                containedPath = args[1];
            }
            // Let's create a subtitle element that shows the directory.
            TextExtra = containedPath;

            // Initial folder to be browsed is a combination of the common Start Menu programs folder and the contained path
            string baseDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
            // A whitespace-only argument is still shown as the subtitle but is not combined. With
            // "Accessories", browsing starts at CommonPrograms\Accessories. An absolute argument
            // replaces the base, because Path.Combine returns it unchanged.
            if (!String.IsNullOrWhiteSpace(containedPath))
            {
                baseDirectory = Path.Combine(baseDirectory, containedPath);
            }
            fileSystemBrowseControl1.InputsOutputs.CurrentInfo = new DirectoryInfo(baseDirectory);

            // Sets Go for the starting item; a directory or an unreadable path leaves it disabled.
            RefreshGoButton();
        }

        /// <summary>
        /// Checks that the constructor and InitializeComponent assigned every field; the asserts
        /// only run in debug builds.
        /// </summary>
        [UsedImplicitly]
        private void ObjectInvariant()
        {
            Debug.Assert(_systemMenu != null);
            Debug.Assert(fileSystemBrowseControl1 != null);
            Debug.Assert(goButton != null);
            Debug.Assert(exitButton != null);
            Debug.Assert(aboutButton != null);
        }

        /// <summary>
        /// Reading Attributes on a missing or inaccessible item throws, so each listed exception
        /// disables Go instead of escaping the event handler. Any other exception type still
        /// propagates.
        /// </summary>
        private void RefreshGoButton()
        {
            bool found;
            var fileSystemInfo = fileSystemBrowseControl1.InputsOutputs.CurrentInfo;

            try
            {
                // Directory|ReadOnly gives a nonzero result, so found is false; a plain Archive
                // file gives zero, so found is true.
                found = (fileSystemInfo.Attributes & FileAttributes.Directory) == 0;
            }
            catch (FileNotFoundException)
            {
                found = false;
            }
            catch (DirectoryNotFoundException)
            {
                found = false;
            }
            catch (SecurityException)
            {
                found = false;
            }
            catch (IOException)
            {
                found = false;
            }

            goButton.Enabled = found;
        }

        [CanBeNull] private System.ComponentModel.IContainer components;

        /// <summary>
        /// components is released only on explicit disposal, and base.Dispose always runs
        /// afterward.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Assigned only in InitializeComponent, so the constructor must call it before anything
        /// uses these fields.
        /// </summary>
        [NotNull] private BriviNex.BaseLib.Forms.Browsing.Specialized.Internal.FileSystemBrowseControl fileSystemBrowseControl1;
        [NotNull] private System.Windows.Forms.Button goButton;
        [NotNull] private System.Windows.Forms.Button exitButton;
        [NotNull] private System.Windows.Forms.Button aboutButton;

        /// <summary>
        /// ApplyResources loads localized text and layout from the form's resource file.
        /// BeginInit/EndInit and SuspendLayout/ResumeLayout bracket the setup so the browse control
        /// and the layout take the changes together. Because exitButton is the CancelButton,
        /// pressing Escape closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LauncherForm));
            this.goButton = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.fileSystemBrowseControl1 = new BriviNex.BaseLib.Forms.Browsing.Specialized.Internal.FileSystemBrowseControl();
            this.aboutButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemBrowseControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // goButton
            // 
            resources.ApplyResources(this.goButton, "goButton");
            this.goButton.Image = global::Launcher.Properties.Resources._1475434388_button_play_green;
            this.goButton.Name = "goButton";
            this.goButton.UseVisualStyleBackColor = true;
            this.goButton.Click += new System.EventHandler(this.goButton_Click);
            // 
            // exitButton
            // 
            resources.ApplyResources(this.exitButton, "exitButton");
            this.exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.exitButton.Name = "exitButton";
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // fileSystemBrowseControl1
            // 
            resources.ApplyResources(this.fileSystemBrowseControl1, "fileSystemBrowseControl1");
            this.fileSystemBrowseControl1.Mode.ShowExtensions = false;
            this.fileSystemBrowseControl1.Mode.ShowListBranches = false;
            this.fileSystemBrowseControl1.Name = "fileSystemBrowseControl1";
            this.fileSystemBrowseControl1.View = System.Windows.Forms.View.Tile;
            this.fileSystemBrowseControl1.CurrentNodeChanged += new System.EventHandler(this.fileSystemBrowseControl1_CurrentNodeChanged);
            this.fileSystemBrowseControl1.NodeDoubleClick += new System.EventHandler(this.fileSystemBrowseControl1_NodeDoubleClick);
            // 
            // aboutButton
            // 
            resources.ApplyResources(this.aboutButton, "aboutButton");
            this.aboutButton.Name = "aboutButton";
            this.aboutButton.UseVisualStyleBackColor = true;
            this.aboutButton.Click += new System.EventHandler(this.aboutButton_Click);
            // 
            // LauncherForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.exitButton;
            this.Controls.Add(this.aboutButton);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.goButton);
            this.Controls.Add(this.fileSystemBrowseControl1);
            this.Name = "LauncherForm";
            this.Load += new System.EventHandler(this.LauncherForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemBrowseControl1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
