namespace AlvaDex.BootStrap.UX.Models.CustomLicensing
{
    using System.IO;

    /// <summary>
    /// Checks the licence file that the user or the command line names and hands its path to the
    /// product's installer through the bundle variable LICENSEFILE. The licence's content is checked
    /// by that installer.
    /// </summary>
    public class LicenseValidationViewModel : BindableUI
    {
        private const string LicenseFileVariable = "LICENSEFILE";

        public LicenseValidationViewModel(EngineModel root)
        {
            this.Model = root;
        }

        public EngineModel Model { get; private set; }

        /// <summary>
        /// Whether the last file checked is a valid licence file; enables the page's Next button.
        /// </summary>
        public bool IsLicenseFileValid
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// A file is valid when it exists. The path of a valid file is written to LICENSEFILE; an
        /// invalid one clears it.
        /// </summary>
        public bool ValidateLicenseFile(string path)
        {
            this.IsLicenseFileValid = !string.IsNullOrWhiteSpace(path) && File.Exists(path);
            this.Model.WriteVariableToBundle(LicenseFileVariable, this.IsLicenseFileValid ? path : string.Empty);
            return this.IsLicenseFileValid;
        }

        /// <summary>
        /// A passive run takes the licence file from LICENSEFILE on the command line.
        /// </summary>
        public bool OnPassiveMode()
        {
            return this.ValidateLicenseFile(this.Model.ReadVariableFromBundle(LicenseFileVariable));
        }

        /// <summary>
        /// A quiet or embedded run takes the licence file from LICENSEFILE on the command line.
        /// </summary>
        public bool OnSilentMode()
        {
            return this.ValidateLicenseFile(this.Model.ReadVariableFromBundle(LicenseFileVariable));
        }
    }
}
