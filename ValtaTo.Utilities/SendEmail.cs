namespace ValtaTo.Utilities
{
    #region USING DIRECTIVES

    using System;
    using System.Net.Mail;
    using System.Text;

    #endregion

    /// <summary>
    ///     The send email.
    /// </summary>
    public class SendEmail
    {
        /// <summary>
        ///     Gets or sets the application SMTP client.
        /// </summary>
        /// <value>
        ///     The application SMTP client.
        /// </value>
        public SmtpClient AppSmtpClient { get; set; }

        /// <summary>
        ///     Gets or sets the name of the SMTP server.
        /// </summary>
        /// <value>
        ///     The name of the SMTP server.
        /// </value>
        public string SmtpServerName { get; set; }

        /// <summary>
        ///     Gets or sets the SMTP server port.
        /// </summary>
        /// <value>
        ///     The SMTP server port.
        /// </value>
        public int SmtpServerPort { get; set; }

        /// <summary>
        ///     Gets or sets the email address of the person the email is from.
        /// </summary>
        /// <value>
        ///     The email address of the person the email is from.
        /// </value>
        public MailAddress FromEmailAddress { get; set; }

        /// <summary>
        ///     Gets or sets the reply to email address for the email.
        /// </summary>
        /// <value>
        ///     The reply to email address.
        /// </value>
        public MailAddress ReplyToEmailAddress { get; set; }

        /// <summary>
        ///     Gets or sets the email address of the person the email is being sent to.
        /// </summary>
        /// <value>
        ///     The email address of the person the email is being sent to.
        /// </value>
        public MailAddress ToEmailAddress { get; set; }

        /// <summary>
        ///     Gets or sets the cc email addresses.
        /// </summary>
        /// <value>
        ///     The cc email addresses.
        /// </value>
        public MailAddressCollection CcEmailAddresses { get; set; }

        /// <summary>
        ///     Gets or sets the BCC email addresses.
        /// </summary>
        /// <value>
        ///     The BCC email addresses.
        /// </value>
        public MailAddressCollection BccEmailAddresses { get; set; }

        /// <summary>
        ///     Gets or sets the subject line for the email being sent.
        /// </summary>
        /// <value>
        ///     The subject.
        /// </value>
        public string Subject { get; set; }

        /// <summary>
        ///     Gets or sets the body of the email being sent.
        /// </summary>
        /// <value>
        ///     The body.
        /// </value>
        public string Body { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the body of the email being sent contains HTML (TRUE) or plain text (FALSE).
        /// </summary>
        /// <value>
        ///     <c>true</c> if [is body HTML]; otherwise, <c>false</c>.
        /// </value>
        public bool IsBodyHtml { get; set; }

        /// <summary>
        ///     Gets or sets the attachment for the email being sent.
        /// </summary>
        /// <value>
        ///     The attachment.
        /// </value>
        public Attachment Attachment { get; set; }

        /// <summary>
        ///     Gets or sets a MailMessage object containing the full written email.
        /// </summary>
        /// <value>
        ///     The mail message.
        /// </value>
        public MailMessage MailMessage { get; set; }

        /// <summary>
        ///     Prepares the email object for a send email request by initializing all appropriate objects.
        /// </summary>
        public SendEmail()
        {
            this.AppSmtpClient = new SmtpClient();
            // Left empty, the Host assignment in both send methods throws, so a server name must
            // be set before sending.
            this.SmtpServerName = string.Empty;
            // Port 25 is the standard SMTP port and stays in use unless the caller sets another.
            this.SmtpServerPort = 25;
            this.FromEmailAddress = null;
            this.ReplyToEmailAddress = null;
            this.ToEmailAddress = null;
            this.CcEmailAddresses = null;
            this.BccEmailAddresses = null;
            this.Subject = string.Empty;
            this.Body = string.Empty;
            // Bodies are sent as HTML by default; set this to false for plain text.
            this.IsBodyHtml = true;
            this.Attachment = null;

            // SendPreppedMessage sends this instance, and nothing here disposes it. On that path
            // the caller adds recipients to it directly.
            this.MailMessage = new MailMessage();
        }

        /// <summary>
        ///     Sends a prepared email message previously prepped with the MailMessage object.
        /// </summary>
        /// <returns>
        ///     If the email is succesfully sent (True) or not (False).
        /// </returns>
        public bool SendPreppedMessage()
        {
            var returnValue = false;
            try
            {
                // populate email client object
                this.AppSmtpClient.Host = this.SmtpServerName;
                this.AppSmtpClient.Port = this.SmtpServerPort;
                // Network delivery sends through Host and Port rather than to a pickup directory
                // that configuration could otherwise choose.
                this.AppSmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                // populate mail message object
                this.MailMessage.Sender = this.FromEmailAddress;
                this.MailMessage.From = this.FromEmailAddress;
                // The fallback writes back to ReplyToEmailAddress, so later sends from this
                // instance keep this address even if FromEmailAddress changes.
                if (this.ReplyToEmailAddress == null)
                {
                    // if the reply to address is not supplied use the from address
                    this.ReplyToEmailAddress = this.FromEmailAddress;
                }

                this.MailMessage.ReplyTo = this.ReplyToEmailAddress;

                // UTF-8 lets non-ASCII subject and body text be encoded rather than lost.
                this.MailMessage.SubjectEncoding = Encoding.UTF8;
                this.MailMessage.Subject = this.Subject;

                this.MailMessage.IsBodyHtml = this.IsBodyHtml;
                this.MailMessage.BodyEncoding = Encoding.UTF8;
                this.MailMessage.Body = this.Body;

                if (this.Attachment != null)
                {
                    this.MailMessage.Attachments.Add(this.Attachment);
                } 

                // This path never copies ToEmailAddress, CcEmailAddresses or BccEmailAddresses.
                // Recipients must already be on MailMessage.
                this.AppSmtpClient.Send(this.MailMessage);

                returnValue = true;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                // The exception is rethrown with its stack trace after logging, so this method
                // never returns false and callers must catch failures themselves.
                throw;
            }

            return returnValue;
        }

        /// <summary>
        /// Constructs an email object then sends the email using the email parameters provided by the user.
        /// </summary>
        /// <returns>
        /// If the email is succesfully sent (True) or not (False).
        /// </returns>
        public bool Send()
        {
            var returnValue = false;

            // Declared outside the try so the finally block can dispose it when a later step
            // fails.
            MailMessage message = null;
            // A null FromEmailAddress or ToEmailAddress makes the MailMessage constructor throw
            // here. It is logged and rethrown like a send failure.
            try
            {
                // populate email client object
                this.AppSmtpClient.Host = this.SmtpServerName;
                this.AppSmtpClient.Port = this.SmtpServerPort;
                this.AppSmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                // populate mail message object
                message = new MailMessage(this.FromEmailAddress, this.ToEmailAddress);
                message.Sender = this.FromEmailAddress;
                if (this.ReplyToEmailAddress == null)
                {
                    // if the reply to address is not supplied use the from address
                    this.ReplyToEmailAddress = this.FromEmailAddress;
                }

                message.ReplyTo = this.ReplyToEmailAddress;

                // A null CC or BCC list is skipped. Otherwise each address is copied into the new
                // message.
                if (this.CcEmailAddresses != null)
                {
                    foreach (MailAddress ccAddress in this.CcEmailAddresses)
                    {
                        message.CC.Add(ccAddress);
                    }
                }

                if (this.BccEmailAddresses != null)
                {
                    foreach (MailAddress bccAddress in this.BccEmailAddresses)
                    {
                        message.Bcc.Add(bccAddress);
                    }
                }

                message.SubjectEncoding = Encoding.UTF8;
                message.Subject = this.Subject;

                message.IsBodyHtml = this.IsBodyHtml;
                message.BodyEncoding = Encoding.UTF8;
                message.Body = this.Body;

                if (this.Attachment != null)
                {
                    message.Attachments.Add(this.Attachment);
                }

                this.AppSmtpClient.Send(message);

                returnValue = true;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
            finally
            {
                if (message != null)
                {
                    // Disposing the message also disposes its attachments, so the same Attachment
                    // object cannot be sent again after this call.
                    message.Dispose();
                }
            }

            return returnValue;
        }
    }
}
