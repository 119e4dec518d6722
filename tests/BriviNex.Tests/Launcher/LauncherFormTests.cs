/*
 * Tests the launcher form on a new temporary folder that the constructor fills and Dispose
 * deletes, so each test instance gets its own folder and form. Controls are found by name, and the
 * browse control's list and tree are found by a recursive walk of its child controls. Protected
 * Windows Forms methods are invoked by reflection to imitate a double click, the Escape key and a
 * window menu command. One test instead starts the launcher as a separate mono process and looks
 * for its window caption with xwininfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.Browsing.Specialized.Internal;
using Launcher;
using Xunit;

namespace BriviNex.Tests.Launcher
{
    /// <summary>
    /// The launcher's jobs, through its form, on a folder made for each test: a subfolder with a
    /// file, a script that leaves a marker file when it runs, and a text file that can't be
    /// started.
    /// </summary>
    public sealed class LauncherFormTests : IDisposable
    {
        /// <summary>
        /// A GUID without hyphens makes the folder name unique for each test instance, so runs
        /// don't share files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
        private LauncherForm _form;

        public LauncherFormTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "sub"));
            File.WriteAllText(Path.Combine(_folder, "sub", "inner.txt"), "inner");
            File.WriteAllText(Path.Combine(_folder, "readme.txt"), "not a program");
            // The script writes a marker file next to itself, so the marker's appearance proves
            // the script ran. It needs the execute bit that chmod sets next.
            File.WriteAllText(Path.Combine(_folder, "run.sh"), "#!/bin/sh\necho started > \"$(dirname \"$0\")/marker\"\n");
            Process.Start("chmod", "+x " + Path.Combine(_folder, "run.sh")).WaitForExit();
            // The form is created, like every other use of it in these tests, inside UIThread.Run.
            UIThread.Run(() => _form = new LauncherForm());
        }

        public void Dispose()
        {
            UIThread.Run(() => _form.Dispose());
            // The recursive delete also removes the subfolder and any marker left behind.
            Directory.Delete(_folder, true);
        }

        private FileSystemBrowseControl Browser => (FileSystemBrowseControl)_form.Controls.Find("fileSystemBrowseControl1", true).Single();

        private Button Button(string name) => (Button)_form.Controls.Find(name, true).Single();

        private ListView List => Descendants(Browser).OfType<ListView>().Single();

        /// <summary>
        /// Walks depth-first, each child before its own descendants, because the list and tree are
        /// nested and are not direct children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>
        /// Shows the form, which browses the test runner's argument first, then browses the test
        /// folder as the launcher's argument would.
        /// </summary>
        private void ShowOnFolder()
        {
            _form.Show();
            // Setting CurrentInfo replaces whatever the form browsed on Show with the test folder.
            Browser.InputsOutputs.CurrentInfo = new DirectoryInfo(_folder);
        }

        private void SelectInList(string text)
        {
            List.Items.Cast<ListViewItem>().Single(i => i.Text == text).Selected = true;
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Polls up to 100 times at 100 ms, about 10 s in all, then checks once more so the
            // result reflects the final state.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void Start_OpensAWindowOnTheFolderThatTheArgumentNames()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Launcher.exe");
            // With UseShellExecute false, mono runs directly with the exe path and folder path as
            // quoted arguments.
            using (Process process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{_folder}\"") { UseShellExecute = false }))
            {
                try
                {
                    // The caption shows the argument after the form's text.
                    Assert.True(WaitFor(() =>
                    {
                        // xwininfo -root -tree prints each window name in quotes, so matching the
                        // caption with its quotes avoids partial hits.
                        var xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
                        return xwininfo.StandardOutput.ReadToEnd().Contains("\"Launcher - " + _folder + "\"");
                    }));
                    Assert.False(process.HasExited);
                }
                finally
                {
                    // Killing in finally ends the launcher even when the caption never appears.
                    process.Kill();
                }
            }
        }

        [Fact]
        public void Browse_ListsTheFilesWithoutExtensions_AndTheTreeOpensASubfolder()
        {
            UIThread.Run(() =>
            {
                ShowOnFolder();

                // Only files are listed, as names without extensions, so the sub folder is absent.
                // Go stays disabled while nothing is selected.
                Assert.Equal(new[] { "readme", "run" }, List.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.False(Button("goButton").Enabled);

                TreeView tree = Descendants(Browser).OfType<TreeView>().Single();
                TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
                root.Expand();
                tree.SelectedNode = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "sub");

                // Selecting a tree node changes the browsed folder, and the list follows it.
                Assert.Equal(Path.Combine(_folder, "sub"), Browser.InputsOutputs.CurrentInfo.FullName);
                Assert.Equal(new[] { "inner" }, List.Items.Cast<ListViewItem>().Select(i => i.Text));

                SelectInList("inner");
                Assert.True(Button("goButton").Enabled);
            });
        }

        [Fact]
        public void Go_AndADoubleClick_StartTheChosenFile()
        {
            UIThread.Run(() =>
            {
                string marker = Path.Combine(_folder, "marker");
                ShowOnFolder();
                SelectInList("run");
                Assert.True(Button("goButton").Enabled);

                Button("goButton").PerformClick();
                // The marker is polled because the started script runs on its own and may finish
                // after PerformClick returns.
                Assert.True(WaitFor(() => File.Exists(marker)));

                File.Delete(marker);
                // Calling the protected OnItemActivate imitates a double click on the selected
                // item. The marker was deleted first, so a new one proves a second start.
                typeof(ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(List, new object[] { EventArgs.Empty });
                Assert.True(WaitFor(() => File.Exists(marker)));
            });
        }

        [Fact]
        public void Go_OnAFileThatCannotStart_ShowsTheErrorAndThePath()
        {
            UIThread.Run(() =>
            {
                ShowOnFolder();
                SelectInList("readme");

                List<string> boxes = ModalBoxes.Capture(() => Button("goButton").PerformClick());

                string box = Assert.Single(boxes);
                // Capture joins the caption and the text box content with a newline. The box's own
                // text uses CRLF after "result:".
                Assert.StartsWith("Cannot start process\nAttempt to start \"" + Path.Combine(_folder, "readme.txt") + "\" gave result:\r\n", box);
                // "result:\r\n" is 9 characters long, so this demands some message text after that
                // line.
                Assert.True(box.Length > box.IndexOf("result:\r\n", StringComparison.Ordinal) + 9, "the message follows the path");
            });
        }

        [Fact]
        public void About_FromTheButtonAndTheWindowMenu_ShowsTheProgramAndItsVersion()
        {
            UIThread.Run(() =>
            {
                // No handle exists before Show. The WM_SYSCOMMAND message below needs the handle
                // that Show creates.
                Assert.False(_form.IsHandleCreated);
                ShowOnFolder();

                List<string> boxes = ModalBoxes.Capture(() => Button("aboutButton").PerformClick());
                // The window menu's About command arrives as WM_SYSCOMMAND with its command id.
                Message message = Message.Create(_form.Handle, 0x0112, (IntPtr)0x1000, IntPtr.Zero);
                // WndProc is protected, so it is invoked by reflection with the built message.
                MethodInfo wndProc = typeof(LauncherForm).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                boxes.AddRange(ModalBoxes.Capture(() => wndProc.Invoke(_form, new object[] { message })));

                Assert.Equal(2, boxes.Count);
                // Both boxes must show the version of the assembly that holds ModalBoxes, which is
                // this test assembly.
                Assert.All(boxes, box => Assert.Contains("Version " + typeof(ModalBoxes).Assembly.GetName().Version, box));
            });
        }

        [Fact]
        public void Exit_Esc_ClosesTheWindow()
        {
            UIThread.Run(() =>
            {
                ShowOnFolder();

                // Calling the protected ProcessDialogKey with Escape imitates the key press
                // without needing focus or a keyboard.
                typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_form, new object[] { Keys.Escape });

                // Either outcome counts, since a closed form may be disposed or only hidden.
                Assert.True(_form.IsDisposed || !_form.Visible);
            });
        }
    }
}
