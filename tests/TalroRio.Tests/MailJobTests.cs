/*
 * Sends mail through ILMail and through the mail log appender to a netDumbster SMTP server, then
 * checks what arrived. Each test starts that server on port 2525, which must match the port in the
 * test settings. Received polls the server for a message. The async test runs ILMail in a second
 * AppDomain, whose copied configuration turns asynchronous sending on. Tests that stop the server
 * check instead the debug file that the library writes when sending fails.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using netDumbster.smtp;
using TalroRio.AppLog.AppLogProvider;
using TalroRio.AppLog.Configuration;
using TalroRio.AppLog.DataTypeEnum;
using TalroRio.Message.Mail;
using Xunit;

namespace TalroRio.Tests
{
    /// <summary>ILMail and the mail log appender against a local SMTP server on the port of the settings.</summary>
    public class MailJobTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own server because xUnit creates an instance per test, and Dispose
        /// stops it.
        /// </summary>
        readonly SimpleSmtpServer _smtp = SimpleSmtpServer.Start(2525);

        public void Dispose() { _smtp.Dispose(); }

        SmtpMessage Received()
        {
            // Waits at most 100 × 100 ms, about ten seconds, for a mail to arrive, then requires
            // exactly one.
            for (int i = 0; i < 100 && _smtp.ReceivedEmailCount == 0; i++) Thread.Sleep(100);
            Assert.Equal(1, _smtp.ReceivedEmailCount);
            return _smtp.ReceivedEmail[0];
        }

        [Fact]
        public void SendMailDeliversRecipientSubjectBodyAndSender()
        {
            Assert.True(new ILMail("someone@talrorio.example", "Hello", "<p>mail body</p>").SendMail());
            SmtpMessage mail = Received();
            Assert.Equal("someone@talrorio.example", mail.ToAddresses[0].ToString());
            Assert.Equal("Hello", mail.Headers["Subject"]);
            Assert.Contains("<p>mail body</p>", mail.MessageParts[0].BodyData);
            Assert.Equal("app@talrorio.example", mail.FromAddress.ToString());
            // The From header carries a display name alongside the sender address.
            Assert.Contains("TalroRio(TalroRioFrameWork)", mail.Headers["From"]);
        }

        [Fact]
        public void SendMailAsyncDelivers()
        {
            string config = Path.GetFullPath("TalroRio.Async.config");
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // Only this copy of the configuration turns IsSendAsync on; the current domain keeps
            // reading its own file.
            doc.SelectSingleNode("//SendMail/IsSendAsync").InnerText = "True";
            doc.Save(config);
            // The new AppDomain reads the edited copy as its configuration, so ILMail running
            // there sends asynchronously.
            AppDomain domain = AppDomain.CreateDomain("async", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            domain.DoCallBack(() => new ILMail("async@talrorio.example", "Async", "sent async").SendMail());
            Assert.Equal("async@talrorio.example", Received().ToAddresses[0].ToString());

            // With the server stopped, the asynchronous send fails away from the caller, so the
            // test waits up to ten seconds for the debug file instead of expecting an exception.
            _smtp.Stop();
            File.Delete("TalroRioDebug.txt");
            domain.DoCallBack(() => new ILMail("async@talrorio.example", "Async", "not sent").SendMail());
            for (int i = 0; i < 100 && !File.Exists("TalroRioDebug.txt"); i++) Thread.Sleep(100);
            Assert.Contains("TalroRio(", File.ReadAllText("TalroRioDebug.txt"));
            AppDomain.Unload(domain);
        }

        [Fact]
        public void MailAppenderSendsTheFilledTemplate()
        {
            Assert.True(new LogProvider(Appenders.Mail).WriteLog(new LogEntity("disk full") { Level = "Fatal", Source = "Storage" }));
            SmtpMessage mail = Received();
            Assert.Equal("admin@talrorio.example", mail.ToAddresses[0].ToString());
            Assert.Equal("TalroRioFW Log Message", mail.Headers["Subject"]);
            Assert.Contains("[Fatal]", mail.MessageParts[0].BodyData);
            // The filled template carries the level in brackets and puts the source before the
            // message.
            Assert.Contains("Storage Default: disk full<br> ->Default", mail.MessageParts[0].BodyData);
        }

        [Fact]
        public void MailAppenderWithoutAServerWritesTheDebugInfoAndRethrows()
        {
            _smtp.Stop();
            File.Delete("TalroRioDebug.txt");
            // The appender both records the failure in TalroRioDebug.txt and lets the exception
            // reach the caller.
            Assert.ThrowsAny<Exception>(() => new LogProvider(Appenders.Mail).WriteLog(new LogEntity("lost")));
            Assert.Contains("TalroRio(", File.ReadAllText("TalroRioDebug.txt"));
        }
    }
}
