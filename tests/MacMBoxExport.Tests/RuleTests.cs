/*
 * Calls the controller's naming and filter methods directly, without a window, setting its private
 * fields by reflection. Both tests share one controller, so each test sets every field it depends
 * on. The naming test fetches the first seeded message from the local POP3 server and runs it
 * through each naming rule. The filter test toggles the four filter flags and their texts and
 * dates.
 */
using System;
using System.Reflection;
using Aspose.Email.Clients.Pop3;
using Aspose.Email.Mapi;
using Foundation;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>The naming rules (GetSavingName) and the message filter (CheckMessageSave) of the export.</summary>
    public class RuleTests
    {
        /// <summary>
        /// IntPtr.Zero gives a controller with no native object behind it.
        /// </summary>
        static readonly ViewController Controller = new ViewController(IntPtr.Zero);

        /// <summary>
        /// GetField returns null for a wrong field name and SetValue then throws, so a renamed
        /// field fails the test.
        /// </summary>
        static void Set(string field, object value) =>
            typeof(ViewController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Controller, value);

        [Fact]
        public void EachNamingRuleBuildsItsName()
        {
            // The first seeded message: "Quarterly report" from Bob Smith <bob@example.com>, 1 Dec 2026 09:15 UTC.
            using var client = new Pop3Client("127.0.0.1", 10110, "alice@example.com", "alice-pass");
            // POP3 message numbers start at 1.
            var message = client.FetchMessage(1);
            var mapi = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
            string[] expected =
            {
                "Quarterly report_1-12-2026",
                "Bob Smith _bob@example.com__Quarterly report_2026-12-1",
                "Bob Smith _bob@example.com__Quarterly report_1-12-2026",
                "1-12-2026_Bob Smith _bob@example.com__Quarterly report",
                "2026-12-1 9_15_0_Bob Smith _bob@example.com__Quarterly report",
                "2026-12-1-915",
                "Bob Smith _bob@example.com__2026-12-1-915",
                "12-1-2026_Quarterly report_Bob Smith _bob@example.com_",
                "2026-12-1_Bob Smith _bob@example.com__Quarterly report",
                "7",
            };
            for (int rule = 0; rule < expected.Length; rule++)
            {
                Set("SelectedNamingCon", rule);
                Assert.Equal(expected[rule], Controller.GetSavingName(mapi, message, 7));
            }
        }

        [Fact]
        public void AMessageIsSavedOnlyWhenEveryEnabledFilterMatches()
        {
            var date = new DateTime(2026, 12, 3, 11, 30, 0, DateTimeKind.Utc);
            bool Check() => Controller.CheckMessageSave("Carol <carol@example.com>", "alice@example.com", "Photos & notes", date);
            foreach (var flag in new[] { "T3C11", "T3C12", "T3C13", "T3C14" })
                Set(flag, false);
            // With all four flags off, the message passes.
            Assert.True(Check());

            Set("T3C12", true);
            Set("strFrom", "CAROL");
            // The sender filter ignores case; an empty text then fails, so an enabled filter needs
            // text.
            Assert.True(Check());
            Set("strFrom", "");
            Assert.False(Check());

            Set("strFrom", "carol");
            Set("T3C14", true);
            Set("strSub", "report");
            // The subject filter adds to the sender filter, and both must match.
            Assert.False(Check());
            Set("strSub", "notes");
            Assert.True(Check());

            Set("T3C12", false);
            Set("T3C14", false);
            Set("T3C13", true);
            Set("strTo", "bob");
            Assert.False(Check());

            Set("T3C13", false);
            Set("T3C11", true);
            Set("nsDate1", new NSDate(new DateTime(2026, 12, 3, 0, 0, 0, DateTimeKind.Utc)));
            Set("nsDate2", new NSDate(new DateTime(2026, 12, 4, 0, 0, 0, DateTimeKind.Utc)));
            // The range Dec 3 to Dec 4 holds 11:30 on Dec 3. Ending at midnight of Dec 3 does not,
            // so the end date is not widened to the end of the day.
            Assert.True(Check());
            Set("nsDate2", new NSDate(new DateTime(2026, 12, 3, 0, 0, 0, DateTimeKind.Utc)));
            Assert.False(Check());
        }
    }
}
