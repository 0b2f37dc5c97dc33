/*
 * Holds application settings as a serializable object: organization names, an integration
 * identifier, saved credentials and two login flags, with constructor defaults.
 */
using System;
using System.Collections.Generic;
using Credentials;

namespace ApplicationData
{
    [Serializable]
    public class AppData
    {
        public AppData()
        {
            this.organizations = new List<string>();
            this.webIntegrationID = 1;
            // Starts with no credentials until one is assigned, so readers must handle null.
            this.creds = null;
            this.IsDWLogin = true;
            this.rememberLogin = false;
        }
        public List<string> organizations { get; set; }
        public int webIntegrationID { get; set; }
        public Credential creds { get; set; }
        public bool IsDWLogin { get; set; }
        public bool rememberLogin { get; set; }
    }

}
