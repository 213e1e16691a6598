/*
 * Logs in through the app's script runner against the local POP3 account. It checks the tab
 * switch, the status text and the folder tree, the start check on an unticked tree, and the alerts
 * for a wrong password, an unreachable probe and missing fields.
 */
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>Tab 0's login against the local POP3 server, and tab 1's folder tree.</summary>
    public class LoginTests
    {
        [Fact]
        public void LoginConnectsAndShowsTheInboxTree()
        {
            string output = new App().Run(App.Login + "show TabView\nshow Tab1ConnectionStatusText\nshow Tab2OutlineView");
            Assert.Contains("TabView: tab 1 \"Start Email Backup\"", output);
            Assert.Contains("Tab1ConnectionStatusText: \"Connected\"", output);
            // The tree shows a checkbox per row and the Inbox's message count, 5.
            Assert.Contains("row 0: [x] alice@example.com\n  row 1:   [x] Inbox(5)", output);
        }

        [Fact]
        public void UntickedInboxIsNotBackedUpAndTickedAgainItIs()
        {
            // Unticking row 1, the Inbox, also unticks the account row above it. Starting then
            // raises an alert, and ticking the row again lets the run complete.
            string output = new App().Run(App.Login + "row Tab2OutlineView 1\nshow Tab2OutlineView\nclick Tab2StartBackup\n\n" +
                "row Tab2OutlineView 1\nclick Tab2StartBackup\nwait 60 StopButton Show Report\n\n\nshow TabView");
            Assert.Contains("row 0: [ ] alice@example.com\n  row 1:   [ ] Inbox(5)", output);
            Assert.Contains("ALERT Warning: Missing User Input | You have not selected any files or folders.", output);
            Assert.Contains("ALERT Informational: Conversion Complete", output);
            Assert.Contains("TabView: tab 3 \"Email Backup Reports\"", output);
        }

        [Fact]
        public void WrongPasswordFailsAuthentication()
        {
            // LoginAs builds the login script with the given password; after the failed login the
            // app stays on tab 0.
            string output = new App().Run(App.LoginAs("wrong") + "wait 30 Tab1ConnectionStatusText Unable\n\nshow TabView");
            Assert.Contains("ALERT Warning: Authentication failed | Email or password is wrong.", output);
            Assert.Contains("wait: Tab1ConnectionStatusText: \"Unable to connect.\"", output);
            Assert.Contains("TabView: tab 0", output);
        }

        [Fact]
        public void LoginWithoutTheProbeReportsNoInternet()
        {
            // The proxy points at a local port that serves no probe, so even the correct password
            // ends in the no-internet status.
            string output = new App().Run(App.LoginAs("alice-pass") + "show Tab1ConnectionStatusText", proxy: "http://127.0.0.1:9");
            Assert.Contains("Tab1ConnectionStatusText: \"Connection failed. No internet.\"", output);
        }

        [Fact]
        public void MissingFieldsAreRefusedAndResetClearsTheAccount()
        {
            // The third click has both host and port empty but alerts Host, so host is checked
            // before port. Reset then clears the email, password and host but keeps the port.
            string output = new App().Run("type Tab1Email alice@example.com\nclick Tab1LoginButton\n\ntype Tab1Pass alice-pass\n" +
                "type Tab1Host 127.0.0.1\nclick Tab1LoginButton\n\ntype Tab1Host \nclick Tab1LoginButton\n\n" +
                "type Tab1Port 10110\nclick Tab1ResetButton\nshow");
            Assert.Contains("ALERT Warning: Password is missing", output);
            Assert.Contains("ALERT Warning: Port is missing", output);
            Assert.Contains("ALERT Warning: Host is missing", output);
            Assert.Contains("Tab1Email: \"\"\n", output);
            Assert.Contains("Tab1Pass: \"\"\n", output);
            Assert.Contains("Tab1Host: \"\"\n", output);
            Assert.Contains("Tab1Port: \"10110\"\n", output);
        }
    }
}
