namespace AlvaDex.BootStrap.UX
{
    /// <summary>
    /// Helper class ported from the WiX toolset wrapper library, used to determine if the called process failed
    /// and should be halted.
    /// </summary>
    class Hresult
    {
        #region Public Methods

        /// <summary>
        /// Zero and positive codes count as success; only negative HRESULT values mean failure.
        /// </summary>
        public static bool Succeeded(int status)
        {
            return (status >= 0);
        }
        #endregion
    }
}
