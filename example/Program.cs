using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace TalroRio.Example
{
    /// <summary>
    /// Hosts the example site (site/ beside this program) in-process and prints the response of each page
    /// named on the command line, e.g. "Default.ashx" or "Default.ashx?name=value".
    /// </summary>
    public class Host : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            Host host = Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site"));
            foreach (string page in args)
                Console.WriteLine(host.Process(page));
        }

        public static Host Create(string siteDir)
        {
            return (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", siteDir);
        }

        public string Process(string page)
        {
            string[] parts = page.Split(new[] { '?' }, 2);
            StringWriter writer = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(parts[0], parts.Length > 1 ? parts[1] : "", writer));
            return writer.ToString();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
