/*
 * Loads the bootstrapper configuration from an XML file beside the executing assembly. It returns
 * the parsed configuration when translation succeeds and a new default one otherwise, writing each
 * step and any exception to the engine log.
 */
namespace AlvaDex.BootStrap.UX.Readers
{
    using System;
    using System.IO;
    using System.Reflection;
    using AlvaDex.BootStrap.UX.Configuration;
    using CGLibs.Serialization.Convertor;


    /// <summary>
    /// Reader that deserializes XML data into a strongly typed object.
    /// </summary>
    class ConfigurationReader
    {
        public static BootstrapperConfiguration GetConfiguration()
        {
            // Logging goes through AlvaDexBA.Model.Engine, so the model must exist before this is
            // called.
            AlvaDexBA.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Starting GetConfiguration().");
            
            BootstrapperConfiguration configuration = null;
            try
            {
                AlvaDexBA.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Defining configuration payload path.");
                // The file is looked up in the directory of the running assembly, not the current
                // working directory.
                string file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AlvaDexConfiguration.xml");
                AlvaDexBA.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Configuration payload path defined as " + file);

                if (!string.IsNullOrWhiteSpace(file))
                {
                    AlvaDexBA.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Translating configuration into object.");

                    configuration = Translate.FromXmlFile<BootstrapperConfiguration>(file);
                    AlvaDexBA.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Configuration defined as " + ((configuration == null) ? "NULL" : configuration.GetType().Name));
                    // A null translation result falls through to the default below instead of
                    // being returned.
                    if (configuration != null)
                    {
                        return configuration;
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is logged at Error level with its stack trace and then swallowed,
                // so callers get the default configuration instead of an exception.
                AlvaDexBA.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, exception.Message + "\n" + exception.StackTrace);
            }

            // Reached on a null translation result or after a caught exception.
            return new BootstrapperConfiguration();
        }
    }
}
