using System.Configuration;

namespace ConnectivityExplorer.Properties
{
    /// <summary>
    /// The user's settings of the Connectivity Explorer, saved on exit.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        internal static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CopyDataAsDynamic
        {
            get { return (bool)this[nameof(CopyDataAsDynamic)]; }
            set { this[nameof(CopyDataAsDynamic)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CopyInExcelFormat
        {
            get { return (bool)this[nameof(CopyInExcelFormat)]; }
            set { this[nameof(CopyInExcelFormat)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseRtdFriendlyFormat
        {
            get { return (bool)this[nameof(UseRtdFriendlyFormat)]; }
            set { this[nameof(UseRtdFriendlyFormat)] = value; }
        }

        /// <summary>
        /// The docking layout of the project page, as its docking manager saves it; empty at first.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProjectPageLayout
        {
            get { return (string)this[nameof(ProjectPageLayout)]; }
            set { this[nameof(ProjectPageLayout)] = value; }
        }

        /// <summary>
        /// The active connectivity's index (OPC DA, OPC UA), chosen before the layout loads; OPC DA at first.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ActiveConnectivityIndex
        {
            get { return (int)this[nameof(ActiveConnectivityIndex)]; }
            set { this[nameof(ActiveConnectivityIndex)] = value; }
        }
    }
}
