/*
 * Tests UICommandRouter through a form that hands out the router via IServiceProvider and user
 * controls that each own a UICommandTarget with attributed handler methods. Commands are run by
 * name, and a shared list of calls shows which handler ran and in what order. The tests check how
 * a command passes over handlers that decline or are disabled, when a target joins and leaves the
 * router as its control moves into and out of the form, and how invalidation waits for idle time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.CommandRouting;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The command router's rules, with targets on user controls of a form that gives the router.
    /// </summary>
    public class CommandRoutingTests
    {
        private class RouterForm : Form, IServiceProvider
        {
            public readonly UICommandRouter Router = new UICommandRouter();

            /// <summary>
            /// Answers a UICommandRouter request with the router; any other service type gets null.
            /// </summary>
            object IServiceProvider.GetService(Type serviceType) => serviceType == typeof(UICommandRouter) ? Router : null;
        }

        /// <summary>
        /// Holds the target, as a project page's base does.
        /// </summary>
        private class Pane : UserControl
        {
            public readonly List<string> Calls;
            public readonly UICommandTarget Target;
            public bool CanSave = true;

            public Pane(string name, List<string> calls)
            {
                Name = name;
                Calls = calls;
                // The pane is both the container and the observed control of its target; the
                // second test shows the target takes the router only while the pane sits in a
                // RouterForm.
                Target = new UICommandTarget { ContainerControl = this, ObservableControl = this };
            }

            /// <summary>
            /// Returning false declines the command, so the router goes on; the first test expects
            /// b's Open to run after this one.
            /// </summary>
            [UIExecuteCommand("Open")]
            private bool ExecuteOpen()
            {
                Calls.Add(Name + " declines Open");
                return false;
            }

            /// <summary>
            /// Save is enabled only while CanSave is true; a disabled handler is passed over by
            /// both IsCommandEnabled and ExecuteCommand.
            /// </summary>
            [UICheckCommandEnabled("Save")]
            private bool EnableSave() => CanSave;

            [UIExecuteCommand("Save")]
            private void ExecuteSave() => Calls.Add(Name + " Save");
        }

        /// <summary>
        /// Its handlers are private methods of the derived class, as the project page's are.
        /// </summary>
        private class DerivedPane : Pane
        {
            public DerivedPane(string name, List<string> calls) : base(name, calls)
            {
            }

            /// <summary>
            /// Pane b records only "b Open", so the base class's declining Open handler is not
            /// reached for b.
            /// </summary>
            [UIExecuteCommand("Open")]
            private void ExecuteOpenHere() => Calls.Add(Name + " Open");

            /// <summary>
            /// Receives the command's argument; when no UICommandEventArgs is given, the parameter
            /// is null.
            /// </summary>
            [UIExecuteCommand("Navigate")]
            private void ExecuteNavigate(object node) => Calls.Add(Name + " Navigate " + (node ?? "null"));
        }

        [Fact]
        public void TheFirstEnabledHandlerThatHandlesACommandRunsIt_WithTheArgument()
        {
            UIThread.Run(() =>
            {
                using (var form = new RouterForm())
                {
                    var calls = new List<string>();
                    var first = new Pane("a", calls);
                    var second = new DerivedPane("b", calls);
                    form.Controls.Add(first);
                    form.Controls.Add(second);
                    UICommandRouter router = form.Router;

                    // For Open, a declines and b handles, so the result is Handled.
                    Assert.Equal(UICommandResult.Handled, router.ExecuteCommand("Open"));
                    // With a's Save disabled, Save passes over a to b.
                    first.CanSave = false;
                    Assert.True(router.IsCommandEnabled("Save"));
                    Assert.Equal(UICommandResult.Handled, router.ExecuteCommand("Save"));
                    // The value 42 travels in UICommandEventArgs to ExecuteNavigate's parameter,
                    // giving "b Navigate 42".
                    Assert.Equal(UICommandResult.Handled, router.ExecuteCommand("Navigate", new UICommandEventArgs(42)));
                    Assert.Equal(UICommandResult.Handled, router.ExecuteCommand("Navigate"));
                    Assert.Equal(new[] { "a declines Open", "b Open", "b Save", "b Navigate 42", "b Navigate null" }, calls);

                    second.CanSave = false;
                    calls.Clear();
                    // With both Save handlers disabled, the result is the same as for a command
                    // that no target handles: not enabled, NotHandled, and no call made.
                    Assert.False(router.IsCommandEnabled("Save"));
                    Assert.Equal(UICommandResult.NotHandled, router.ExecuteCommand("Save"));
                    Assert.False(router.IsCommandEnabled("Unknown"));
                    Assert.Equal(UICommandResult.NotHandled, router.ExecuteCommand("Unknown"));
                    Assert.Empty(calls);
                }
            });
        }

        [Fact]
        public void ATargetJoinsOnceItsControlIsInTheForm_AndLeavesWhenTakenOutOrDisposed()
        {
            UIThread.Run(() =>
            {
                using (var form = new RouterForm())
                {
                    var calls = new List<string>();
                    var pane = new DerivedPane("b", calls);
                    var panel = new Panel();
                    panel.Controls.Add(pane);
                    // Inside a Panel that is not yet in a form, the target has no router and Open
                    // goes unhandled.
                    Assert.Null(pane.Target.Router);
                    Assert.Equal(UICommandResult.NotHandled, form.Router.ExecuteCommand("Open"));

                    // Adding the panel that holds the pane is enough for the target to take the
                    // form's router.
                    form.Controls.Add(panel);
                    Assert.Same(form.Router, pane.Target.Router);
                    Assert.Equal(UICommandResult.Handled, form.Router.ExecuteCommand("Open"));

                    // Removing the panel clears the router again.
                    form.Controls.Remove(panel);
                    Assert.Null(pane.Target.Router);
                    Assert.Equal(UICommandResult.NotHandled, form.Router.ExecuteCommand("Open"));

                    form.Controls.Add(panel);
                    // Disposing the target also removes it from the router, even with the panel
                    // back in the form; the calls list shows that Open ran only the one time in
                    // between.
                    pane.Target.Dispose();
                    Assert.Null(pane.Target.Router);
                    Assert.Equal(UICommandResult.NotHandled, form.Router.ExecuteCommand("Open"));
                    Assert.Equal(new[] { "b Open" }, calls);
                }
            });
        }

        [Fact]
        public void InvalidateUI_RaisesUpdateUIOnceAtIdle()
        {
            UIThread.Run(() =>
            {
                using (var form = new RouterForm())
                {
                    var pane = new Pane("a", new List<string>());
                    form.Controls.Add(pane);
                    // Mono's Application.DoEvents does not raise Idle, so idle time is raised here.
                    Application.RaiseIdle(EventArgs.Empty);
                    // The idle pass above runs before any handler is attached, so only updates
                    // after it are recorded.
                    var updates = new List<string>();
                    pane.Target.UpdateUI += (sender, e) => updates.Add("target");
                    form.Router.UpdateUI += (sender, e) => updates.Add("router");

                    // Both invalidations are requested before any idle time, and nothing fires
                    // yet.
                    pane.Target.InvalidateUI();
                    form.Router.InvalidateUI();
                    Assert.Empty(updates);
                    // Two idle passes give one update each for the target and then the router; the
                    // second pass adds nothing.
                    Application.RaiseIdle(EventArgs.Empty);
                    Application.RaiseIdle(EventArgs.Empty);

                    Assert.Equal(new[] { "target", "router" }, updates);
                }
            });
        }
    }
}
