/*
 * Runs the app's script interface from a fresh start and checks the first window, the config-file
 * alert and the source list with its help links. It also checks the step buttons that switch tabs,
 * which fields each export type shows, the filter checkboxes and the menu addresses. Opened
 * addresses are checked in the error log, where each appears in single quotes.
 */
using System.IO;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>The window as it opens, the source list, the step buttons, the option panes and the menu.</summary>
    public class StartTests
    {
        [Fact]
        public void WindowOpensOnTheSourceTabWithPop3Selected()
        {
            // Show with no control name prints the whole window.
            string output = new App().Run("show");
            Assert.Contains("window \"Pop3 Backup Demo\"", output);
            Assert.Contains("TabView: tab 0 \"Select Email Source\"", output);
            Assert.Contains("row 0: Email Source\n  row 1:   Pop3 (selected)", output);
            Assert.Contains("Tab1Host: \"\"", output);
            Assert.Contains("Tab1Port: \"\"", output);
        }

        [Fact]
        public void ConfigFileIsRefusedWithAnAlertAndTheDemoWindowOpens()
        {
            var app = new App();
            Directory.CreateDirectory(Path.Combine(app.Home, Constants.PRODUCTNAMEDIR));
            // Writes a config file into the product folder under the test home. Its content is
            // refused, and StartsWith proves the alert comes before any other output.
            File.WriteAllText(Path.Combine(app.Home, Constants.PRODUCTNAMEDIR, Constants.CONFIGFILE), "PType:2\n");
            string output = app.Run("\nshow\nshow Tab2Combo");
            Assert.StartsWith("ALERT Warning: ErrorCode008: Error in reading product config file.", output);
            Assert.Contains("window \"Pop3 Backup Demo\"", output);
            // The demo's export list still offers these choices.
            Assert.Contains("TXT, PDF, IMAP", output);
        }

        [Fact]
        public void SourceListKeepsTheHostBoxAndItsHelpLinksOpenTheImapHelp()
        {
            var app = new App();
            // Clicking the source rows leaves the host field empty, and both help links open the
            // IMAP help address. The error log also names each handler.
            string output = app.Run("row SourceList 0\nrow SourceList 1\nshow Tab1Host\nclick Tab1Help1\nclick Tab1HostHelp");
            Assert.Contains("Tab1Host: \"\"", output);
            string errors = app.ErrorLog;
            Assert.Contains("'" + Constants.IMAPHELPURL + "'", errors);
            Assert.Contains("VC.T1H1C01", errors);
            Assert.Contains("VC.T1HC01", errors);
        }

        [Fact]
        public void StepButtonsSwitchTabs()
        {
            string output = new App().Run("click StartEmailBk\nshow TabView\nclick FilterOptions\nshow TabView\n" +
                "click EmailBkReports\nshow TabView\nclick SelectEmailBkSource\nshow TabView");
            // Each step button's switch is checked with the tab title.
            Assert.Contains("TabView: tab 1 \"Start Email Backup\"\n> click FilterOptions\n> show TabView\nTabView: tab 2 \"Filter Options\"\n" +
                "> click EmailBkReports\n> show TabView\nTabView: tab 3 \"Email Backup Reports\"\n" +
                "> click SelectEmailBkSource\n> show TabView\nTabView: tab 0 \"Select Email Source\"", output);
        }

        [Fact]
        public void ExportTypeChoosesBetweenThePathAndTheAccountFields()
        {
            var app = new App();
            // Three show commands split the output into four parts: part 0 before the first show,
            // then the IMAP, mail-service and EML views.
            string[] shows = app.Run("click StartEmailBk\nchoose Tab2Combo IMAP\nshow\nchoose Tab2Combo Gmail\nshow\nchoose Tab2Combo EML\nshow").Split("> show\n");
            // The IMAP choice shows the host and password and hides the destination and naming.
            Assert.Contains("Tab2Box3HostEdit: \"\"", shows[1]);
            Assert.Contains("Tab2Box3PassEdit: \"\"", shows[1]);
            Assert.DoesNotContain("DestPathField", shows[1]);
            Assert.DoesNotContain("Tab2Combo2", shows[1]);
            Assert.Contains("Tab2Box3EmailText: \"Gmail Email\"", shows[2]);
            Assert.DoesNotContain("Tab2Box3HostEdit", shows[2]);
            // File formats show the destination, set to the Desktop, and the naming choice, with
            // no account field.
            Assert.Contains("DestPathField/Tab2Box1DestPathEdit: \"" + app.Desktop + "\"", shows[3]);
            Assert.Contains("Tab2Combo2: <Subject + Date (dd-mm-yyyy)>", shows[3]);
            Assert.DoesNotContain("Tab2Box3EmailEdit", shows[3]);
        }

        [Fact]
        public void FilterCheckboxesEnableTheirOptions()
        {
            string output = new App().Run("click FilterOptions\nshow Tab3Check1FromText\nclick Tab3Check1\nshow Tab3Check1FromText\n" +
                "click Tab3Check2\nshow Tab3Check22\nclick Tab3Check2\nshow Tab3Check22");
            // The filter text stays disabled until Tab3Check1 is clicked. Tab3Check22 is enabled
            // while Tab3Check2 is on and disabled after a second click.
            Assert.Contains("Tab3Check1FromText: \"\" (disabled)\n> click Tab3Check1\n> show Tab3Check1FromText\nTab3Check1FromText: \"\"\n", output);
            Assert.Contains("Tab3Check22: [ ] Headers only\n> click Tab3Check2\n> show Tab3Check22\nTab3Check22: [ ] Headers only (disabled)", output);
        }

        [Fact]
        public void HelpSupportAndBuyMenuItemsOpenTheirAddresses()
        {
            var app = new App();
            app.Run("menu Help\nmenu Support\nmenu Buy");
            // Each menu item's address must appear in the error log.
            Assert.Contains("'" + Constants.HELPURL + "'", app.ErrorLog);
            Assert.Contains("'" + Constants.SUPPORTURL + "'", app.ErrorLog);
            Assert.Contains("'" + Constants.BUYURL + "'", app.ErrorLog);
        }
    }
}
