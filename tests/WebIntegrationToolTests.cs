/*
 * Tests four behaviours: how StoredObject builds its menu label from a key combination, how its
 * Path is rewritten to another folder name, that StoredObject lists and FunctionKey survive an XML
 * write and read through Translate, and how the FullStack extension lays out an exception chain.
 * The tests share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CGLibs.Serialization.Convertor;
using LorriTo.REST.WCIT.FunctionKeyObject;
using LorriTo.REST.WebIntegrationTool;
using Xunit;

namespace Tests
{
    public class WebIntegrationToolTests
    {
        [Fact]
        public void MenuNameShowsTheExtraKeysTheKeyAndTheName()
        {
            // The three extra-key slots are given in constructor order. The None slots add
            // nothing, so Ctrl and Alt join with "+" ahead of F9. Keys.D5 is shown as "5".
            Assert.Equal("F5 : Scan", new StoredObject("", 1, "Scan", FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.None, Keys.F5).MenuName);
            Assert.Equal("Ctrl+Alt+F9 : Scan", new StoredObject("", 1, "Scan", FunctionKey.AdditionalKeys.Ctrl, FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.Alt, Keys.F9).MenuName);
            Assert.Equal("Windows+5 : Scan", new StoredObject("", 1, "Scan", FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.Windows, FunctionKey.AdditionalKeys.None, Keys.D5).MenuName);
        }

        [Fact]
        public void PathIsRewrittenToTheToolsFolderName()
        {
            // The initializer only sets Path, so the rewrite of the WebIntegrationTool segment
            // must happen inside the property.
            StoredObject so = new StoredObject { Path = "/data/TalveVia/WebIntegrationTool/store/integrations/3.xml" };

            Assert.Equal("/data/TalveVia/Web Client Integration Tool/store/integrations/3.xml", so.Path);
        }

        [Fact]
        public void IntegrationsComeBackTheSameThroughXml()
        {
            string listPath = Path.GetTempFileName();
            string keyPath = Path.GetTempFileName();
            List<StoredObject> list = new List<StoredObject>
            {
                new StoredObject("/store/1.xml", 1, "Open", FunctionKey.AdditionalKeys.Ctrl, FunctionKey.AdditionalKeys.Alt, FunctionKey.AdditionalKeys.None, Keys.F2),
                new StoredObject("/store/2.xml", 2, "Other", FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.Windows, Keys.D7),
            };
            // The URL holds "?" and "&". XML must escape "&", so this checks the escape and its
            // reversal.
            FunctionKey fkey = new FunctionKey { ID = 2, Name = "Other", Url = "http://localhost/search?q=1&x=2", FKey = Keys.D7, AdditionalKey2 = FunctionKey.AdditionalKeys.Windows };

            Translate.ToXmlFile<List<StoredObject>>(list, listPath, false);
            Translate.ToXmlFile<FunctionKey>(fkey, keyPath, false);
            List<StoredObject> readList = Translate.FromXmlFile<List<StoredObject>>(listPath);
            FunctionKey readKey = Translate.FromXmlFile<FunctionKey>(keyPath);

            // Each item is reduced to its ToString, Path and MenuName joined together, so any of
            // the three coming back changed fails the test.
            Assert.Equal(list.Select(so => so.ToString() + so.Path + so.MenuName), readList.Select(so => so.ToString() + so.Path + so.MenuName));
            // AdditionalKey and AdditionalKey1 were never set, so None is expected for them after
            // reading back.
            Assert.Equal(new object[] { 2, "Other", "http://localhost/search?q=1&x=2", Keys.D7, FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.None, FunctionKey.AdditionalKeys.Windows },
                new object[] { readKey.ID, readKey.Name, readKey.Url, readKey.FKey, readKey.AdditionalKey, readKey.AdditionalKey1, readKey.AdditionalKey2 });
            File.Delete(listPath);
            File.Delete(keyPath);
        }

        [Fact]
        public void FullStackIndentsEachInnerExceptionOneSpaceDeeper()
        {
            Exception ex;
            // The outer exception is thrown so that it gets a stack trace.
            try
            {
                throw new InvalidOperationException("outer\nsecond line", new Exception("inner", new Exception("innermost\nmore")));
            }
            catch (Exception caught)
            {
                ex = caught;
            }

            // Empty entries are dropped, so blank lines in the output do not shift the indexes.
            string[] lines = ex.FullStack().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            // The newline inside the message must come out as a tab.
            Assert.Equal("outer\tsecond line", lines[0]);
            Assert.StartsWith("  ", lines[1]);
            Assert.Contains("FullStackIndentsEachInnerExceptionOneSpaceDeeper", lines[1]);
            // The inner exceptions were never thrown, so they have no trace. Their messages are
            // therefore the last two lines, at three and four spaces.
            Assert.Equal(new[] { "   inner", "    innermost\tmore" }, lines.Skip(lines.Length - 2));
        }
    }
}
