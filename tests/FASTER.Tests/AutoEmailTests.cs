/*
 * Exercises automatic e-mail end to end. A template row is inserted by plain SQL, and its body is
 * saved and edited through AutoEmailTemplateBody. AutoEmailMessageBodyGenerate reads that body
 * back by template name, and AutoEmailSend delivers it to an SmtpSink; a NotificationLog entry is
 * then saved and searched for. The template ID ties the body, the generated message and the log
 * together, while a GUID token in names and text lets each test find only its own rows. The
 * PmScheduler tests save schedules, compare the dates PmSchedulerInfo expands them into, and check
 * that a user without scheduler rights is refused. The constructor signs in as administrator again
 * before every test.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web.Configuration;
using Csla;
using Csla.Rules;
using FASTER.Application.AutoEmail;
using FASTER.Application.AutoEmail.Info;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Security;
using FASTER.MembershipProvider;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Automatic e-mail and notifications through the AutoEmail classes against the
    /// database, signed in as the program does; mail goes to an in-process SMTP sink whose port is
    /// put into the SmtpPort setting the sender reads.
    /// </summary>
    [Collection("Database")]
    public class AutoEmailTests
    {
        private const int SystemAdministratorPersonID = 1;

        /// <summary>Signs in through the configured membership provider, as the login page does.</summary>
        public AutoEmailTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        [Fact]
        public void TemplateBodyIsGeneratedSentLoggedAndFound()
        {
            // Format "N" gives the GUID as 32 hex digits with no hyphens, so it fits into names,
            // subjects and the 8-character asset number prefix cut from it.
            string token = Guid.NewGuid().ToString("N");
            string templateName = "Template " + token;
            int templateID = NewTemplate(templateName);

            AutoEmailTemplateBody body = AutoEmailTemplateBody.NewAutoEmailTemplateBody();
            body.AutoEmailTemplateID = templateID;
            body.Subject = "Service due " + token;
            body.Message = "<p>Draft</p>";
            body.EmailFrom = "fleet@localhost";
            // The returned copy is kept for its new ID, and the edit below works on a freshly
            // fetched copy instead.
            body = body.Save();

            AutoEmailTemplateBody edit = AutoEmailTemplateBody.Get(body.AutoEmailTemplateBodyID);
            edit.Message = "<p>Dear [Customer], service " + token + " is due.</p>";
            edit.Save();
            // The info reader looks the body up by template ID, so it must see the edited message.
            Assert.Equal(edit.Message, AutoEmailTemplateBodyInfo.GetInfoOfExistTemplate(templateID).Message);

            var generated = new AutoEmailMessageBodyGenerate();
            // Generation finds the body through the template's name. Because the result equals
            // edit.Message, the [Customer] placeholder is left as written by this call.
            Assert.True(generated.GenerateMessageBody(0, templateName));
            Assert.Equal(edit.Message, generated.MessageBody);
            Assert.Equal("Service due " + token, generated.Subject);
            Assert.Equal("fleet@localhost", generated.EmailFrom);

            // The sink must be started, and its port saved to the settings, before AutoEmailSend
            // runs; leaving the using block disposes it.
            using (SmtpSink sink = StartSink())
            {
                new AutoEmailSend("driver@localhost", null, null, generated.EmailFrom, generated.MessageBody, generated.Subject).SendAutoEmail();
                // Next gives the message the sink received, and the To list must hold exactly one
                // recipient.
                SmtpSink.Message mail = sink.Next();
                Assert.Contains("fleet@localhost", mail.From);
                Assert.Contains("driver@localhost", mail.To.Single());
                Assert.Contains(token, mail.Data);
            }

            NotificationLog log = NotificationLog.NewNotificationLog();
            log.AutoEmailTemplateID = templateID;
            log.AssetID = 1;
            log.AssetNumber = "A-" + token.Substring(0, 8);
            log.PersonID = SystemAdministratorPersonID;
            log.From = generated.EmailFrom;
            log.To = "driver@localhost";
            log.Description = generated.MessageBody;
            log.Subject = generated.Subject;
            log.NotificationType = "Email";
            log = log.Save();
            Assert.True(log.NotificationLogID > 0);

            // The token is passed as the first criterion to narrow the search to this run, so
            // Assert.Single holds. The window of a day either side of now includes the entry saved
            // moments ago at any time of day.
            NotificationLogInfoList found = NotificationLogInfoList.GetInfoList(new NotificationLogSearchCriteria(
                token, false, templateID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), null, "Administrator", null, "Email"));
            NotificationLogInfo entry = Assert.Single(found);
            Assert.Equal(log.NotificationLogID, entry.NotificationLogID);
            // Type comes back as the template's name, so the search result is joined to the
            // template the entry was logged under.
            Assert.Equal(templateName, entry.Type);
            Assert.Equal("driver@localhost", entry.To);
            Assert.Equal(generated.Subject, entry.Subject);
            // A single hit is below the record limit, so the flag stays false.
            Assert.False(found.ExceedsMaxRecords);
        }

        [Fact]
        public void TemplateBodyWithoutMessageForATakenTemplateOrFromAStaleCopyIsRefused()
        {
            string token = Guid.NewGuid().ToString("N");
            int templateID = NewTemplate("Template " + token);
            AutoEmailTemplateBody body = AutoEmailTemplateBody.NewAutoEmailTemplateBody();
            body.AutoEmailTemplateID = templateID;
            body.EmailFrom = "fleet@localhost";

            // The template ID and sender are set, so Message is the only broken rule. Save throws
            // before any write, and the rule's description appears in the exception text.
            var invalid = Assert.Throws<ValidationException>(() => body.Save());
            BrokenRule missing = Assert.Single(body.BrokenRulesCollection);
            Assert.Equal("Message", missing.Property);
            Assert.Contains(missing.Description, invalid.Message);

            body.Message = "<p>" + token + "</p>";
            body = body.Save();

            AutoEmailTemplateBody second = AutoEmailTemplateBody.NewAutoEmailTemplateBody();
            second.AutoEmailTemplateID = templateID;
            second.Message = "<p>second</p>";
            second.EmailFrom = "fleet@localhost";
            // A second body for a template that already has one is refused, so a template holds
            // one body.
            var duplicate = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(StringResources.EntityExist, duplicate.BusinessException.Message);

            AutoEmailTemplateBody first = AutoEmailTemplateBody.Get(body.AutoEmailTemplateBodyID);
            AutoEmailTemplateBody stale = AutoEmailTemplateBody.Get(body.AutoEmailTemplateBodyID);
            first.Message = "<p>first edit</p>";
            first.Save();
            stale.Message = "<p>stale edit</p>";
            // The stale copy was loaded before the first copy's save, so its save is refused as a
            // concurrent change.
            var concurrency = Assert.Throws<DataPortalException>(() => stale.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, typeof(AutoEmailTemplateBody).Name), concurrency.BusinessException.Message);
        }

        [Fact]
        public void TemplateBodyWithACalendarAppointmentIsSavedAgain()
        {
            AutoEmailTemplateBody body = AutoEmailTemplateBody.NewAutoEmailTemplateBody();
            body.AutoEmailTemplateID = NewTemplate("Template " + Guid.NewGuid().ToString("N"));
            body.Message = "<p>first</p>";
            body.EmailFrom = "fleet@localhost";
            // The calendar appointment flag is the condition under test. The rest saves again from
            // the copy each save returns, both after an insert and after a fetch.
            body.IsIncludeCalendarAppointment = true;
            body = body.Save();
            body.Message = "<p>second</p>";
            body.Save();

            AutoEmailTemplateBody fetched = AutoEmailTemplateBody.Get(body.AutoEmailTemplateBodyID);
            fetched.Message = "<p>third</p>";
            fetched = fetched.Save();
            fetched.Message = "<p>fourth</p>";
            fetched.Save();
            Assert.Equal("<p>fourth</p>", AutoEmailTemplateBody.Get(body.AutoEmailTemplateBodyID).Message);
        }

        [Fact]
        public void NotificationLogListLoadsTheContactAnEntryWasSentTo()
        {
            string token = Guid.NewGuid().ToString("N");
            int templateID = NewTemplate("Template " + token);
            NotificationLog log = NotificationLog.NewNotificationLog();
            log.AutoEmailTemplateID = templateID;
            log.AssetID = 1;
            log.AssetNumber = "A-" + token.Substring(0, 8);
            // A contact ID is set instead of a person ID, and the list below must load it back.
            log.ContactID = 7;
            log.From = "fleet@localhost";
            log.To = "contact@localhost";
            log.Description = token;
            log.NotificationType = "Text Message";
            log.Save();

            // The template was made in this test, so its list holds only this entry.
            NotificationLog entry = Assert.Single(NotificationLogList.GetList(templateID));
            Assert.Equal(7, entry.ContactID);
            Assert.Equal("contact@localhost", entry.To);
        }

        [Fact]
        public void DailyRecurrenceSkipsWeekendsUnlessItStepsEveryNDays()
        {
            // Friday 8 March 2024 to Tuesday 12 March 2024 at 07:15.
            PmSchedulerInfo weekdays = SaveSchedule(RecurrenceType.Daily, null, null, false, new DateTime(2024, 3, 8), new DateTime(2024, 3, 12), 7, 15);
            // Daily with no step and day type false gives Friday, Monday and Tuesday: the weekend
            // days between are dropped, and every date carries 07:15.
            Assert.Equal(Dates(7, 15, new DateTime(2024, 3, 8), new DateTime(2024, 3, 11), new DateTime(2024, 3, 12)), weekdays.GerRecurrenceDates());

            // With a step of two and day type true, every second calendar day counts, weekend
            // included, giving Friday, Sunday and Tuesday.
            PmSchedulerInfo everyTwoDays = SaveSchedule(RecurrenceType.Daily, 2, null, true, new DateTime(2024, 3, 8), new DateTime(2024, 3, 12), 7, 15);
            Assert.Equal(Dates(7, 15, new DateTime(2024, 3, 8), new DateTime(2024, 3, 10), new DateTime(2024, 3, 12)), everyTwoDays.GerRecurrenceDates());
        }

        [Fact]
        public void WeeklyRecurrenceStartingAfterTheLastSelectedDayBeginsNextWeekAndSkipsTheWeeksBetween()
        {
            // The seven flags run from Sunday, so the second and fourth select Monday and
            // Wednesday, as the expected dates confirm.
            int mondayAndWednesday = PmScheduler.NewPmScheduler().CalculateWeekDaysBitMask(false, true, false, true, false, false, false);
            // Thursday 7 March 2024 to Sunday 31 March 2024, every second week at 09:30.
            PmSchedulerInfo schedule = SaveSchedule(RecurrenceType.Weekly, 2, mondayAndWednesday, null, new DateTime(2024, 3, 7), new DateTime(2024, 3, 31), 9, 30);
            // The range starts on a Thursday, after that week's Wednesday, so the first dates fall
            // in the next week. The step of two then skips one week, giving the next Monday and
            // Wednesday two weeks later.
            Assert.Equal(Dates(9, 30, new DateTime(2024, 3, 11), new DateTime(2024, 3, 13), new DateTime(2024, 3, 25), new DateTime(2024, 3, 27)),
                schedule.GerRecurrenceDates());
        }

        [Fact]
        public void WeeklyRecurrenceEndingInsideItsFirstWeekStopsAtTheRangeEnd()
        {
            int mondayAndWednesday = PmScheduler.NewPmScheduler().CalculateWeekDaysBitMask(false, true, false, true, false, false, false);
            // Monday 4 March 2024 to Tuesday 5 March 2024, every week at 09:30.
            PmSchedulerInfo schedule = SaveSchedule(RecurrenceType.Weekly, 1, mondayAndWednesday, null, new DateTime(2024, 3, 4), new DateTime(2024, 3, 5), 9, 30);
            // The range ends on the Tuesday, so the first week's Wednesday falls outside it and
            // only the Monday is left.
            Assert.Equal(Dates(9, 30, new DateTime(2024, 3, 4)), schedule.GerRecurrenceDates());
        }

        [Fact]
        public void ScheduleIsNeitherMadeNorChangedWithoutTheSchedulerRights()
        {
            // The schedule is saved and loaded while still signed in as administrator, and the
            // rights are dropped only after that.
            PmScheduler scheduler = PmScheduler.GetPmScheduler(SaveSchedule(RecurrenceType.Daily, 1, null, true, new DateTime(2024, 3, 8), new DateTime(2024, 3, 12), 7, 15).SchedulerID);
            TestConfiguration.SignInWithoutRights();
            // Without rights, even creating a new scheduler is refused, before any save.
            Assert.Throws<System.Security.SecurityException>(() => PmScheduler.NewPmScheduler());
            scheduler.RecurEvery = 3;
            var refused = Assert.Throws<System.Security.SecurityException>(() => scheduler.Save());
            // Setting a property on the loaded copy does not throw; the refusal comes at Save,
            // with the object's display name in the message.
            Assert.Equal(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PM Scheduler"), refused.Message);
        }

        /// <summary>
        /// Builds and saves one schedule from the given recurrence values, then reads it back as
        /// PmSchedulerInfo for its expanded dates. The start and end dates stay at midnight, and
        /// only StartTime carries the hour and minute.
        /// </summary>
        private static PmSchedulerInfo SaveSchedule(RecurrenceType type, int? recurEvery, int? weekDays, bool? dayType,
            DateTime from, DateTime to, int hour, int minute)
        {
            PmScheduler scheduler = PmScheduler.NewPmScheduler();
            scheduler.RecurrenceTypeID = (int)type;
            scheduler.RecurEvery = recurEvery;
            scheduler.WeekDays = weekDays;
            scheduler.DayType = dayType;
            scheduler.StartTime = from.AddHours(hour).AddMinutes(minute);
            scheduler.RecurrenceStartDate = from;
            scheduler.RecurrenceEndDate = to;
            scheduler.AdminEmailID = "admin@localhost";
            scheduler = scheduler.Save();
            return PmSchedulerInfo.GetInfo(scheduler.SchedulerID);
        }

        private static List<DateTime> Dates(int hour, int minute, params DateTime[] days)
        {
            // Puts the schedule's time of day onto each given date, so Assert.Equal can compare
            // the lists element by element with the expanded dates.
            return days.Select(d => d.AddHours(hour).AddMinutes(minute)).ToList();
        }

        /// <summary>Starts the SMTP sink and points the SmtpPort setting the sender reads at it.</summary>
        internal static SmtpSink StartSink()
        {
            // The port is saved as a database setting, so it stays pointed at this sink after the
            // sink is disposed; each call writes the port of the sink it starts.
            var sink = new SmtpSink();
            ApplicationSettings port = ApplicationSettings.GetBySetting(ApplicationSetting.SmtpPort);
            port.Value = sink.Port.ToString();
            port.Save();
            return sink;
        }

        /// <summary>
        /// Adds an e-mail template of the test's own (the template list is a code table the
        /// product only reads), so each run has a template without a body.
        /// </summary>
        private static int NewTemplate(string name)
        {
            // LAST_INSERT_ID in the same command text returns the key this insert made on this
            // connection. ExecuteScalar returns it as an object, hence the Convert.ToInt32 call.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.Text,
                "INSERT INTO faster.IXLATOAutoEmailTemplate (AutoEmailTemplateName) VALUES (@p_Name); SELECT LAST_INSERT_ID();"))
            {
                // The name is bound as a parameter rather than spliced into the SQL text.
                cmd.Parameters.Add(ctx.CreateParameter("@p_Name", name));
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
    }
}
