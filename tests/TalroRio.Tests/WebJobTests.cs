/*
 * Drives each WebJobs job through a fresh TestSite whose web.config edits select the behaviour
 * under test, then checks the response text and the files the site wrote. Each test builds its own
 * site, so settings and log files never carry over between tests.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace TalroRio.Tests
{
    /// <summary>The jobs that run only inside an ASP.NET site, through in-process hosting.</summary>
    public class WebJobTests
    {
        /// <summary>
        /// The short message that the Simple styles put in the response.
        /// </summary>
        const string Simple = "您的操作未能完成，请稍后再试。";

        [Theory]
        [InlineData("ThrowOriginalWithLog", true, "rethrown broken <job>")]
        [InlineData("ThrowFriendlyWithLog", true, "错误信息：broken &lt;job&gt;")]
        [InlineData("ThrowSimpleWithoutLog", false, Simple)]
        [InlineData("ShowSimpleWithLog", true, Simple + "returned True")]
        [InlineData("HideWithLog", true, "returned True")]
        public void ExceptionIsProcessedInTheConfiguredStyle(string style, bool logged, string response)
        {
            // Sets the style and points the file log at app.log in the site folder.
            TestSite site = new TestSite("TalroRio.ExceptionProcess.Configuration.ProcessStyle=" + style, "//FileRender/AppenderInf=~/app.log");
            string page = site.Get("job=exception");
            Assert.Contains(response, page);
            // Throw styles never return from WriteLog, so returned must be absent exactly when the
            // style starts with Throw.
            Assert.Equal(style.StartsWith("Throw"), !page.Contains("returned"));
            // A logged entry carries the style in brackets and the raw, unencoded message.
            Assert.Equal(logged, site.Read("app.log").Contains("[" + style + "]") && site.Read("app.log").Contains("broken <job>"));
        }

        [Fact]
        public void ContainersKeepDataInTheirCacheUntilDisposed()
        {
            string page = new TestSite().Get("job=containers");
            // The fields are the mode, whether c keeps its DataSet, c's text, whether the other
            // container sees the DataSet, whether it sees the text, and whether its DataSet is
            // null after Dispose; only the cached kinds share data by name.
            Assert.Contains("Plain:True:file text:False:False:False", page);
            Assert.Contains("HttpRuntimeCache:True:file text:True:True:True", page);
            Assert.Contains("HttpContextCache:True:file text:True:True:True", page);
        }

        [Fact]
        public void BufferedFileLogWritesNothingUntilTheBufferIsFull()
        {
            // With BufferSize 2, the first two entries stay buffered and the third writes all
            // three in order; the fourth starts a new buffer and is not yet on disk.
            TestSite site = new TestSite("TalroRio.AppLog.Configuration.BufferSize=2", "//FileRender/AppenderInf=~/app.log");
            Assert.Equal("True", site.Get("job=log&message=first"));
            Assert.Equal("True", site.Get("job=log&message=second"));
            Assert.Equal("", site.Read("app.log"));
            site.Get("job=log&message=third");
            string log = site.Read("app.log");
            Assert.True(log.IndexOf("first") >= 0 && log.IndexOf("first") < log.IndexOf("second") && log.IndexOf("second") < log.IndexOf("third"));
            site.Get("job=log&message=fourth");
            Assert.DoesNotContain("fourth", site.Read("app.log"));
        }

        [Fact]
        public void BufferedFileLogKeepsEveryEntryOfConcurrentRequestsOnce()
        {
            TestSite site = new TestSite("TalroRio.AppLog.Configuration.BufferSize=4", "//FileRender/AppenderInf=~/app.log");
            Assert.Equal("done", site.Get("job=burst"));
            string log = site.Read("app.log");
            for (int i = 0; i < 400; i++)
                Assert.Equal(1, Regex.Matches(log, "entry" + i + @"\.").Count);
        }

        [Fact]
        public void SettingsAreEditedInTheSitesWebConfig()
        {
            TestSite site = new TestSite();
            // Expected results: modifying the existing key gives True, the unknown key gives
            // False, the first append gives True, the repeated append gives False and the removal
            // gives True.
            Assert.Equal("True False True False True", site.Get("job=settings"));
            string config = site.Read("web.config");
            Assert.Contains("<add key=\"TalroRio.AppLog.Configuration.Level\" value=\"Warn\" />", config);
            // The first appended value stays; the repeated append did not overwrite it.
            Assert.Contains("<add key=\"TalroRio.Added\" value=\"added\" />", config);
            Assert.DoesNotContain("ExceptionProcessProvider.DebugInfo", config);
        }
    }
}
