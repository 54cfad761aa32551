/*
 * Sends one email built from Receiver, Subject and Body over SMTP, reading every server setting
 * from the SendMail configuration section on each call. SendMail decrypts the stored sender
 * password and builds a MailMessage and an SmtpClient. It then either sends synchronously and
 * disposes both, or starts SendAsync and leaves disposal to SendMailCompleted. That handler writes
 * failures to a debug file when debug output is enabled. Receiver must be set through the property
 * or the three-argument constructor before SendMail is called.
 */
namespace TalroRio.Message.Mail
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration;
    using System.Net;
    using System.Net.Mail;
    using System.Text;
    using TalroRio.Data.DataProvider;
    using TalroRio.ILDateTime;
    using TalroRio.Security.Cryptography;

    public class ILMail
    {
        private string _Receiver;
        /// <summary>
        /// 邮件接受者
        /// </summary>
        public string Receiver
        {
            get
            {
                return _Receiver;
            }
            set
            {
                _Receiver = value;
            }
        }

        private string _Subject;
        /// <summary>
        /// 邮件主题
        /// </summary>
        public string Subject
        {
            get
            {
                return _Subject;
            }
            set
            {
                _Subject = value;
            }
        }

        private string _Body;
        /// <summary>
        /// 邮件正文
        /// </summary>
        public string Body
        {
            get
            {
                return _Body;
            }
            set
            {
                _Body = value;
            }
        }

        /// <summary>
        /// ILMail 默认构造函数
        /// </summary>
        public ILMail()
        {
        }

        /// <summary>
        /// 邮件发送构造函数
        /// </summary>
        /// <param name="Receiver">邮件接受者</param>
        /// <param name="Subject">邮件主题</param>
        /// <param name="Body">邮件正文</param>
        public ILMail(string Receiver,string Subject,string Body)
        {
            // Values are not validated here; an empty or malformed receiver makes message.To.Add
            // throw later in SendMail.
            this._Receiver = Receiver;
            this._Subject = Subject;
            this._Body = Body;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <returns>同步方式为已发送；异步方式仅表示已开始发送，发送失败时于开启调试信息时写入调试文件</returns>
        public bool SendMail()
        {
            // Settings are read again on every call, so configuration changes apply to the next
            // send. Every key read below must exist, because a missing Hashtable entry is null and
            // calling ToString on it throws.
            Hashtable ht = SuitConfigProvider.GetSection("TalroRio.Message.Configuration/SendMail");

            string SenderName = ht["Sender"].ToString();
            // The configured password is stored encrypted and is decrypted with the token key item
            // before it is used as the SMTP credential.
            string SenderPwd = Cryptography.Decrypting(ht["SenderPwd"].ToString(), SuitConfigProvider.GetItem("TalroRio.Security.Configuration.TokenKey"));
            string SMTP = ht["SMTPAddr"].ToString();
            string SMTPAccount = ht["MailFrom"].ToString();
            // The display name always carries the fixed framework suffix, e.g. a DisplayName of
            // Support becomes Support(TalroRioFrameWork).
            string UserName = ht["DisplayName"].ToString() + "(TalroRioFrameWork)";
            Encoding encode = Encoding.UTF8;
            // Any value other than the five listed names, including a different casing, keeps the
            // UTF8 default set above.
            switch (ht["MailEncode"].ToString())
            {
                case "UTF8": encode = Encoding.UTF8; break;
                case "ASCII": encode = Encoding.ASCII; break;
                case "Default": encode = Encoding.Default; break;
                case "Unicode": encode = Encoding.Unicode; break;
                case "UTF32": encode = Encoding.UTF32; break;
            }
            // These flags are true only for the exact text True; true or 1 yields false.
            bool EnableSsl = ht["EnableSsl"].ToString() == "True" ? true : false;
            // The port is parsed through Int16, so a port above 32767 throws OverflowException
            // before any mail is built.
            int port = Convert.ToInt16(ht["SMTPPort"].ToString());
            bool IsBodyHtml = ht["IsBodyHtml"].ToString() == "True" ? true : false;//用作指示邮件正文是否为 HTML 的值。
            bool IsSendAsync = ht["IsSendAsync"].ToString() == "True" ? true : false;

            MailMessage message = new MailMessage();

            //发送人的邮箱地址            
            message.From = new MailAddress(SMTPAccount, UserName);
            //收件人
            message.To.Add(_Receiver);
            //邮件优先级
            message.Priority = System.Net.Mail.MailPriority.High;
            //邮件主题
            message.Subject = _Subject;
            message.SubjectEncoding = encode;
            //是否支持HTML
            message.IsBodyHtml = IsBodyHtml;
            //邮件内容
            message.Body = _Body;
            message.BodyEncoding = encode;
            //创建一个类型是SmtpClient 的类的实例
            //SMTP邮件服务器
            SmtpClient mySmtp = new SmtpClient();
            //指定SmtpClient用来进行身份验证的用户名和密码
            mySmtp.Credentials = new NetworkCredential(SenderName, SenderPwd);
            //SMTP服务器的名称
            mySmtp.Host = SMTP;
            //SMTP端口
            mySmtp.Port = port;
            mySmtp.EnableSsl = EnableSsl;
            //发送邮件
            //可以通过最简单的这种方法(同步方式),也可以是异步执行的方式发送邮件
            if (IsSendAsync)
            {
                //异步方式. 
                //邮件发送完毕时调用的回调方法。(须在开始发送前挂上)
                mySmtp.SendCompleted += new SendCompletedEventHandler(SendMailCompleted);
                //传递给当邮件发送完毕时调用的方法的唯一标记。（一般这个标记会设置和MailMessage实例相关的信息）
                mySmtp.SendAsync(message, message);
            }
            else
            {
                // Only the synchronous path disposes here; after SendAsync the message and client
                // are still in use, so SendMailCompleted disposes them.
                try
                {
                    mySmtp.Send(message);
                }
                finally
                {
                    message.Dispose();
                    mySmtp.Dispose();
                }
            }

            // Reached only when no exception escaped, because a synchronous send failure
            // propagates to the caller instead of returning false.
            return true;
        }

        /// <summary>
        /// UserState is the message passed as the SendAsync token, so both objects are disposed
        /// here whether the send succeeded, failed or was cancelled. Errors are written only when
        /// the debug flag reads exactly True.
        /// </summary>
        void SendMailCompleted(object sender, AsyncCompletedEventArgs e)
        {
            //异步发送失败时，开启调试信息则写入调试文件
            if (e.Error != null && SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.IsOpenDebugInfo") == "True")
                TextProvider.AppendFile("TalroRio(" + DateTimeFun.GetFullDateTime() + ")>\r\n" + e.Error.Message + "\r\n" + e.Error.Source + "\r\n" + e.Error.StackTrace + "\r\n" + e.Error.TargetSite, SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.DebugInfo"));
            ((MailMessage)e.UserState).Dispose();
            ((SmtpClient)sender).Dispose();
        }
    }
}
