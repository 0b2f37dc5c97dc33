/*
 * Checks the logger's daily file and the XML round trip of AppData, writing real files under the
 * common application data folder and the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ApplicationData;
using CGLibs.Serialization.Convertor;
using LoggerProject;
using Xunit;

namespace Tests
{
    public class LibrariesTests
    {
        [Fact]
        public void WriteLogAppendsMessageAndDataToTheDaysFile()
        {
            // Unique texts let Contains find this run's entry in a file that other runs append to.
            string message = "message " + Guid.NewGuid();
            string data = "data " + Guid.NewGuid();
            DateTime now = DateTime.Now;
            // Month, day and year are joined without zero padding, which is how the test expects
            // the log file to be named.
            string file = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/TalveVia/Web Client Integration Tool/log/LogFile_" + now.Month + "-" + now.Day + "-" + now.Year + ".txt";

            Logger.writeLog(message, data);

            string text = File.ReadAllText(file);
            Assert.Contains(message + " .      ", text);
            Assert.Contains(data + Environment.NewLine, text);
        }

        [Fact]
        public void AppDataComesBackTheSameThroughXml()
        {
            AppData saved = new AppData { organizations = new List<string> { "North", "South" }, webIntegrationID = 7, rememberLogin = true };
            string path = Path.GetTempFileName();

            Translate.ToXmlFile<AppData>(saved, path, false);
            AppData read = Translate.FromXmlFile<AppData>(path);

            Assert.Equal(saved.organizations, read.organizations);
            Assert.Equal(7, read.webIntegrationID);
            Assert.True(read.rememberLogin);
            // IsDWLogin was never set, yet the read copy is expected to have it true.
            Assert.True(read.IsDWLogin);
            Assert.Null(read.creds);
            File.Delete(path);
        }
    }
}
