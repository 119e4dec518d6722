/*
 * Dependency object used to force binding updates: RaiseRefresh assigns a fresh object to Refresh,
 * which never equals the previous value, so bindings on Refresh see a change on every call.
 */
using System.Windows;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class Refresher : DependencyObject
    {
        [NotNull]
        public static readonly DependencyProperty RefreshProperty =
            DependencyProperty.Register("Refresh", typeof(object), typeof(Refresher), new FrameworkPropertyMetadata(null));

        [CanBeNull]
        public object Refresh
        {
            get { return GetValue(RefreshProperty); }
            set { SetValue(RefreshProperty, value); }
        }

        [UsedImplicitly]
        private static void ClassInvariant()
        {
        }

        public void RaiseRefresh()
        {
            Refresh = new object();
        }
    }
}
