using System;

namespace Credentials
{
    /// <summary>
    /// The stored sign-in of AppData.creds. It holds nothing yet; it is kept public with a
    /// parameterless constructor so AppData stays XML-serializable.
    /// </summary>
    [Serializable]
    public class Credential
    {
    }
}
