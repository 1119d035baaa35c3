// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using System;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Net.Mail;
using System.Net;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer object for Contact Support
    /// </summary>
    [HasSelfValidation]
    public class ContactSupportBL
    {
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Every setter in this class trims its input, so a null value throws
        /// NullReferenceException; callers must pass empty strings for absent fields, and all
        /// length checks measure the trimmed value.
        /// </summary>
        private string m_FullName;
        public string FullName
        {
            get
            {
                return this.m_FullName;
            }
            set
            {
                this.m_FullName = value.Trim();
            }
        }

        private string m_EmailAddress;
        /// <summary>
        /// The address is trimmed and lower-cased on set, so mixed-case input with surrounding
        /// spaces is stored, validated and emailed in its lower-case, trimmed form.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return this.m_EmailAddress;
            }
            set
            {
                this.m_EmailAddress = value.Trim().ToLower();
            }
        }

        private string m_PhoneNumber;
        public string PhoneNumber
        {
            get
            {
                return this.m_PhoneNumber;
            }
            set
            {
                this.m_PhoneNumber = value.Trim();
            }
        }

        private string m_Organization;
        public string Organization
        {
            get
            {
                return this.m_Organization;
            }
            set
            {
                this.m_Organization = value.Trim();
            }
        }

        private string m_Message;
        public string Message
        {
            get
            {
                return this.m_Message;
            }
            set
            {
                this.m_Message = value.Trim();
            }
        }

        #region Business Rule Validation

        #region Validate FullName

        /// <summary>
        /// Validate FullName
        /// </summary>
        [SelfValidation(Ruleset="ContactSupport")]
        private void Validate_FullName(ValidationResults results)
        {
            // The setter has already trimmed the value, so whitespace-only input becomes empty and
            // fails here; the length branch is reached only for a non-empty name.
            if (string.IsNullOrEmpty(this.FullName))
            {
                results.AddResult(new ValidationResult("Full name cannot be empty.",
                    this, "FullName", "FullName", null));
            }
            else if (this.FullName.Length > 100)
            {
                results.AddResult(new ValidationResult("Full name cannot be more than 100 characters.",
                    this, "FullName", "FullName", null));
            }
        }
        #endregion

        #region Validate EmailAddress

        /// <summary>
        /// Validate EmailAddress
        /// </summary>
        [SelfValidation(Ruleset = "ContactSupport")]
        private void Validate_EmailAddress(ValidationResults results)
        {
            if (string.IsNullOrEmpty(this.EmailAddress))
            {
                results.AddResult(new ValidationResult("Email address cannot be empty.",
                    this, "EmailAddress", "EmailAddress", null));
            }
            else if (this.EmailAddress.Length > 100)
            {
                results.AddResult(new ValidationResult("Email address cannot be more than 100 characters.",
                    this, "EmailAddress", "EmailAddress", null));
            }
            else
            {
                // Check the email format
                RegexValidator emailRegexValidator = new RegexValidator(@"^[\w\.=-]+@[\w\.-]+\.[\w]{2,}$");
                // A value made of word characters, dots, '=' or '-', then '@', then a part that
                // contains a dot followed by two or more word characters, matches; a value with no
                // dot after the '@', or with a space before it, fails.
                ValidationResults emailValidationResults = emailRegexValidator.Validate(this.EmailAddress);
                if (!emailValidationResults.IsValid)
                {
                    results.AddResult(new ValidationResult("Invalid email address format. Allowed format: name@company.domain",
                        this, "EmailAddress", "EmailAddress", null));
                }
            }
        }
        #endregion

        #region Validate PhoneNumber

        /// <summary>
        /// Validate PhoneNumber
        /// </summary>
        [SelfValidation(Ruleset = "ContactSupport")]
        private void Validate_PhoneNumber(ValidationResults results)
        {
            // There is no empty check, so a blank phone number passes and only the 50-character
            // limit applies; the value is not null here when it was set through the trimming
            // setter.
            if (this.PhoneNumber.Length > 50)
            {
                results.AddResult(new ValidationResult("Phone number cannot be more than 50 characters.",
                    this, "PhoneNumber", "PhoneNumber", null));
            }
        }
        #endregion

        #region Validate Organization

        /// <summary>
        /// Validate Organization
        /// </summary>
        [SelfValidation(Ruleset = "ContactSupport")]
        private void Validate_Organization(ValidationResults results)
        {
            // Like the phone number, the organization is optional: an empty value passes and only
            // the 50-character limit is enforced.
            if (this.Organization.Length > 50)
            {
                results.AddResult(new ValidationResult("Organization name cannot be more than 50 characters.",
                    this, "Organization", "Organization", null));
            }
        }
        #endregion


        #region Validate Message

        /// <summary>
        /// Validate Message
        /// </summary>
        [SelfValidation(Ruleset = "ContactSupport")]
        private void Validate_Message(ValidationResults results)
        {
            // Results for this rule are keyed 'SupportMessage' rather than the property name, so
            // anything that maps results to input fields must use that key.
            if (string.IsNullOrEmpty(this.Message))
            {
                results.AddResult(new ValidationResult("Message cannot be empty.",
                    this, "SupportMessage", "SupportMessage", null));
            }
            else if (this.Message.Length > 1000)
            {
                results.AddResult(new ValidationResult("Message cannot be more than 1000 characters.",
                    this, "SupportMessage", "SupportMessage", null));
            }
        }
        #endregion


        #endregion

        #region CRUD


        /// <summary>
        /// This value must match the Ruleset string on each SelfValidation method, because
        /// Validation.Validate runs only the methods tagged with this exact ruleset.
        /// </summary>
        public const string Ruleset_ContactSupport = "ContactSupport";


        #region AddContactSupport

        /// <summary>
        /// Method to add the contact support request. Includes business rule validation.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_ContactSupport</returns>
        public Response_ContactSupport AddContactSupport(Request_ContactSupport request)
        {
            Response_ContactSupport response = new Response_ContactSupport();
            try
            {
                // CreatedOn is stamped with local time before validation, so it is set even when
                // the request is later rejected; it is copied to the stored row and printed in the
                // email.
                this.CreatedOn = DateTime.Now;  
                // Each assignment goes through a trimming setter, so a null field in the request
                // throws here; the catch block logs that exception and rethrows it.
                this.FullName = request.FullName;
                this.EmailAddress = request.EmailAddress;
                this.PhoneNumber = request.PhoneNumber;
                this.Organization = request.Organization;
                this.Message = request.Message;

                // The five self-validation methods all add to the same results object, so every
                // field error is collected in one pass and returned together instead of stopping
                // at the first failure.
                ValidationResults results = Microsoft.Practices.EnterpriseLibrary.Validation.Validation.Validate<ContactSupportBL>(this, Ruleset_ContactSupport);
                if (results.IsValid)
                {
                    // Data-layer work inside this block joins one ambient transaction; leaving the
                    // block without calling Complete rolls the insert back.
                    using (TransactionScope ts = new TransactionScope())
                    {
                        ContactSupportDAL contactSupportDAL = new ContactSupportDAL();
                        contactSupportDAL.CreatedOn = this.CreatedOn;
                        contactSupportDAL.FullName = this.FullName;
                        contactSupportDAL.EmailAddress = this.EmailAddress;
                        contactSupportDAL.PhoneNumber = this.PhoneNumber;
                        contactSupportDAL.Organization = this.Organization;
                        contactSupportDAL.Message = this.Message;

                        // Store the request
                        int nResult = contactSupportDAL.AddContactSupport();
                        // When no row is added, the scope is not completed, nothing is committed,
                        // the status stays unset and no email goes out.
                        if (nResult > 0)
                        {
                            // Set return values
                            ts.Complete();
                            response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                        }
                    }   // end using (TransactionScope ts = new TransactionScope())

                    // The email is sent once the scope is disposed and the row committed.
                    // SendContactSupportEmail catches its own exceptions, so a mail failure
                    // neither loses the row nor reaches the caller.
                    if (response.Status.OperationStatus == ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success)
                    {
                        // Send email
                        this.SendContactSupportEmail();
                    }

                }

                // This runs on both the valid and the invalid path: when validation fails,
                // OperationStatus stays unset and these results carry the field errors to the
                // caller.
                response.Status.MessageResults = MessageResults.Populate<ContactSupportBL>(this, results);

            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                // The bare throw rethrows the original exception with its stack trace, after it
                // has been logged.
                throw;
            }
            return response;
        }

        #endregion

        #region SendContactSupportEmail

        /// <summary>
        /// Send a contact support email 
        /// </summary>
        private bool SendContactSupportEmail()
        {
            // The method returns true only after Send completes; it returns false when sending is
            // turned off in configuration or when any step below throws.
            bool bResult = false;
            try
            {
                // If send emails are disabled, just return
                if (!Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpSendEmail)))
                {
                    return bResult;
                }

                StringBuilder strBody = new StringBuilder();
                strBody.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
                strBody.Append("<html>");
                strBody.Append("<head>");
                strBody.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
                strBody.Append("<title>ValtaTo - Contact Support</title>");
                strBody.Append("</head>");
                strBody.Append("<body>");

                strBody.Append("<div style=\"border: solid 1px #C0E0F9; width: 600px; font-size: 14px; font-family: Helvetica, Arial, 'Lucida Sans'\">");
                strBody.Append("<div style=\"padding: 10px;\">");
                strBody.Append("<div style=\"font-size: 18px; color: #1F75CC; font-weight: bold; border-bottom: dotted 1px #BBC0F0; padding-bottom: 8px;\">");
                strBody.Append("ValtaTo &ndash; Contact Support");
                strBody.Append("</div>");

                // CreatedOn is formatted with the current culture and is not encoded, because it
                // comes from the code rather than from the user.
                strBody.AppendFormat("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\">Contacted On: {0}</p>",
                    CreatedOn.ToString());

                strBody.Append("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\">");
                // Each user-supplied field is HTML-encoded before it is placed in the body, so
                // characters such as < or & appear as text instead of being read as markup.
                strBody.AppendFormat("Full Name: {0}<br />", ValtaTo.Utilities.Helper.Encode(this.FullName, Helper.EncodeType.HTMLEncode));

                strBody.AppendFormat("Email Address: {0}<br />", ValtaTo.Utilities.Helper.Encode(this.EmailAddress, Helper.EncodeType.HTMLEncode));

                strBody.AppendFormat("Phone Number: {0}<br />", ValtaTo.Utilities.Helper.Encode(this.PhoneNumber, Helper.EncodeType.HTMLEncode));

                strBody.AppendFormat("Organization: {0}",
                    ValtaTo.Utilities.Helper.Encode(this.Organization, Helper.EncodeType.HTMLEncode));
                strBody.Append("</p>");

                // The message is encoded first and ConvertBreaks then runs on the already-encoded
                // text; reversing the order would encode whatever ConvertBreaks produces.
                strBody.AppendFormat("<p style=\"line-height: 18px; padding: 8px 0 8px 0; margin: 0;\">" +
                    "Message: <br />{0}</p>",
                    ValtaTo.Utilities.Helper.ConvertBreaks(ValtaTo.Utilities.Helper.Encode(this.Message, Helper.EncodeType.HTMLEncode)));

                strBody.Append("<p style=\"font-size: 12px; color: #706666; margin-bottom: 0;\">");
                strBody.Append("Note: This email was automatically generated. Please do not respond to this email address.");
                strBody.Append("</p>");
                strBody.Append("</div>");
                strBody.Append("</div>");

                strBody.Append("</body>");
                strBody.Append("</html>");

                SendEmail sendEmail = new SendEmail();
                sendEmail.SmtpServerName = Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerName);
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for
                // non-numeric text; that exception is caught below, logged, and the method returns
                // false.
                sendEmail.SmtpServerPort = Convert.ToInt32(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerPort));
                sendEmail.AppSmtpClient.Credentials = new NetworkCredential(
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerAuthUserName),    // SMTP user name
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerAuthUserPassword));   // SMTP user password
                sendEmail.AppSmtpClient.EnableSsl = Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpServerEnableSSL));


                // MailAddress throws when the configured address is empty or malformed; as with
                // every failure in this method, execution then goes to the catch block below.
                sendEmail.FromEmailAddress = new MailAddress(
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpFromEmailAddress),
                    Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpFromEmailLabel)
                    );

                // When the test-account switch is on, the email goes only to the configured test
                // recipient instead of the normal support address.
                if (Helper.ConvertToBool(Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpUseTestAccount)))
                {
                    sendEmail.ToEmailAddress = new MailAddress(
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpTestEmailAddress),
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpTestEmailLabel)
                        );
                }
                else
                {
                    sendEmail.ToEmailAddress = new MailAddress(
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpToEmailAddress),
                        Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpToEmailLabel)
                        );

                }

                sendEmail.Subject = "ValtaTo - Contact Support";
                sendEmail.Body = strBody.ToString();
                sendEmail.Send();
                bResult = true;
            }
            catch (Exception err)
            {
                // Errors are logged and swallowed rather than rethrown, so AddContactSupport still
                // reports success for a row that has already been committed.
                ErrorHandler.Instance.AppHandleError(err);
            }
            return bResult;
        }

        #endregion

        #endregion
    }
}
