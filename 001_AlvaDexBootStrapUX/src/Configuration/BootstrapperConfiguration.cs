namespace AlvaDex.BootStrap.UX.Configuration
{
    /// <summary>
    /// The bundle's UI settings, read from AlvaDexConfiguration.xml beside the assembly. A value
    /// missing from the file keeps the default set here.
    /// </summary>
    public class BootstrapperConfiguration
    {
        public BootstrapperConfiguration()
        {
            this.Theme = "Default";
            this.ShowLicenseFile = true;
            this.ShowInstallDirectorySelection = true;
        }

        /// <summary>
        /// Default, Orange or Blue.
        /// </summary>
        public string Theme { get; set; }

        /// <summary>
        /// An install needs a licence file, chosen on the licence page or given as LICENSEFILE.
        /// </summary>
        public bool RequireCustomLicense { get; set; }

        public bool AllowModify { get; set; }

        public bool ShowLicenseFile { get; set; }

        public bool ShowInstallDirectorySelection { get; set; }
    }
}
