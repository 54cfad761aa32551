/*
 * Builds a separate ASP.NET site for each TestSite. Each one gets a unique folder under the temp
 * path, copies of the assemblies in bin, the shipped web.config with the test's edits applied, and
 * a Job.ashx that routes to WebJobs; Host then runs the site in-process. Tests call Get to send a
 * request with a query and Read to inspect the files the site wrote. WebJobs runs inside that
 * site, picks a job from the query string and writes what it observed to the response, so results
 * come back to the test as text.
 */
using System;
using System.IO;
using System.Web;
using System.Xml;
using TalroRio.AppLog.AppLogProvider;
using TalroRio.AppLog.Configuration;
using TalroRio.AppLog.DataTypeEnum;
using TalroRio.Data.ContainerDefiner;
using TalroRio.Data.DataProvider;
using TalroRio.Example;
using TalroRio.ExceptionProcess.ExceptionProcessProvider;
using TalroRio.HttpContent.HCDataTypeEnum;

namespace TalroRio.Tests
{
    /// <summary>
    /// A site made of the shipped web.config with the test's changes ("key=value" for appSettings,
    /// "//xpath=value" for a section field; "~" stands for the site folder) and Job.ashx, hosted in-process
    /// like the example.
    /// </summary>
    sealed class TestSite
    {
        /// <summary>
        /// A Guid keeps each instance's folder apart, so the sites of different tests never share
        /// files.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "TalroRioSite" + Guid.NewGuid().ToString("N"));
        readonly Host _host;

        public TestSite(params string[] settings)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(Dir, "bin"));
            // Host, the handler class and the library must sit in the site's bin for ASP.NET to
            // load them.
            foreach (string file in new[] { "TalroRio.dll", "TalroRio.Example.exe", "TalroRio.Tests.dll" })
                File.Copy(Path.Combine(bin, file), Path.Combine(Dir, "bin", file));
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(bin, "web.config"));
            foreach (string setting in settings)
            {
                // Splits at the first = only, so a value may itself contain =.
                string[] kv = setting.Split(new[] { '=' }, 2);
                // A key starting with // is used as an XPath; any other key becomes the value
                // attribute of the matching appSettings entry, and either form must select an
                // existing node. For example, //FileRender/AppenderInf=~/app.log sets that node's
                // text to the site folder followed by /app.log.
                doc.SelectSingleNode(kv[0].StartsWith("//") ? kv[0] : "//appSettings/add[@key='" + kv[0] + "']/@value").InnerText = kv[1].Replace("~", Dir);
            }
            doc.Save(Path.Combine(Dir, "web.config"));
            // The directive points the page at WebJobs, found in the tests assembly copied to bin.
            File.WriteAllText(Path.Combine(Dir, "Job.ashx"), "<%@ WebHandler Language=\"C#\" Class=\"TalroRio.Tests.WebJobs\" %>");
            // Create is called last, after every file the site needs exists.
            _host = Host.Create(Dir);
        }

        public string Get(string query)
        {
            // Every request goes to Job.ashx, and the query picks the job, e.g.
            // job=log&message=first.
            return _host.Process("Job.ashx?" + query);
        }

        public string Read(string file)
        {
            string path = Path.Combine(Dir, file);
            // A missing file reads as empty, so tests can check that nothing was written.
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }

    /// <summary>Job.ashx of a TestSite: runs inside the hosted site and writes what it saw to the response.</summary>
    public class WebJobs : IHttpHandler
    {
        /// <summary>
        /// False tells ASP.NET not to reuse this instance for another request.
        /// </summary>
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpResponse r = context.Response;
            switch (context.Request.QueryString["job"])
            {
                case "exception":
                    // Styles that rethrow the original exception reach the outer catch and print
                    // rethrown. Styles that return print returned and WriteLog's result. Any other
                    // exception thrown leaves the handler and reaches the response as the error
                    // page.
                    try
                    {
                        try { throw new InvalidOperationException("broken <job>"); }
                        catch (Exception ex) { r.Write("returned " + new ILException().WriteLog(ex)); }
                    }
                    catch (InvalidOperationException e) { r.Write("rethrown " + e.Message); }
                    break;
                case "log":
                    r.Write(new LogProvider(Appenders.File).WriteLog(new LogEntity(context.Request.QueryString["message"])));
                    break;
                case "burst":
                    // Makes 400 parallel writes; each message ends with a dot so that entry1.
                    // cannot match inside entry10.
                    System.Threading.Tasks.Parallel.For(0, 400, i => new LogProvider(Appenders.File).WriteLog(new LogEntity("entry" + i + ".")));
                    r.Write("done");
                    break;
                case "containers":
                    // null stands for a container built without a cache; both cached kinds use the
                    // name job.
                    foreach (CacheType? mode in new CacheType?[] { null, CacheType.HttpRuntimeCache, CacheType.HttpContextCache })
                    {
                        System.Data.DataSet ds = new System.Data.DataSet();
                        ContainerDefine c = mode == null ? new ContainerDefine() : new ContainerDefine(mode.Value, "job");
                        c.DataSet = ds;
                        ((IFileContainer)c).FileContent = "file text";
                        ContainerDefine other = mode == null ? new ContainerDefine() : new ContainerDefine(mode.Value, "job");
                        // Writes the mode, whether c keeps ds, c's file text, and whether a second
                        // container of the same name sees that DataSet and that text.
                        r.Write((mode == null ? "Plain" : mode.ToString()) + ":" + (c.DataSet == ds) + ":" + ((IFileContainer)c).FileContent
                            + ":" + (other.DataSet == ds) + ":" + (((IFileContainer)other).FileContent == "file text"));
                        c.Dispose();
                        // After c is disposed, reports whether the second container now sees no
                        // DataSet.
                        r.Write(":" + (other.DataSet == null) + "\n");
                    }
                    break;
                case "settings":
                    // Mono unloads the site as soon as web.config changes, killing this request; .NET lets it finish.
                    typeof(System.Web.Configuration.WebConfigurationManager).GetMethod("SuppressAppReload", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { true });
                    context.RewritePath("sub/Job.ashx"); // the settings are edited from a page in a subfolder
                    // Writes each call's result in order: modifying an existing key, modifying an
                    // unknown key, a first append, a repeated append of the same key, and the
                    // removal.
                    r.Write(SuitConfigProvider.ModifyItem("TalroRio.AppLog.Configuration.Level", "Warn") + " " + SuitConfigProvider.ModifyItem("No.Such.Key", "x") + " "
                        + SuitConfigProvider.AppendItem("TalroRio.Added", "added") + " " + SuitConfigProvider.AppendItem("TalroRio.Added", "again") + " "
                        + SuitConfigProvider.RemoveElement("TalroRio.ExceptionProcess.ExceptionProcessProvider.DebugInfo"));
                    break;
            }
        }
    }
}
