using System.Reflection;
using System.Text.RegularExpressions;
using quarovik.Helpers;
using quarovik.ViewModels;
using quarovik.Views;
using Xunit;

namespace quarovik.Tests
{
    // SRV-WEB01's System log (tests' fleet.json) holds records 1 to 130: record 11 is the Print
    // Spooler error, record 130 the DNS warning; its Security log holds two audit successes and one
    // audit failure. A page shows the records strictly between its cursor and the cursor + 50 (the
    // first page 0 to 25).
    [Collection("App")]
    public class EventLogTests : AppTest
    {
        /// <summary>
        /// Every static field, public or not, goes back to its type's default (zero or false for
        /// value types, null for the rest), so a cursor or filter from an earlier test does not
        /// carry over.
        /// </summary>
        public EventLogTests(GatewayFixture gateway) : base(gateway)
        {
            // The event log state is kept while the app runs; a phone starts each run afresh, these
            // tests share one process.
            foreach (var type in new[] { typeof(AppSettings), typeof(EventLogViewModel) })
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }

        /// <summary>
        /// Only "row: " right after "]" is counted, so other text holding the word is not.
        /// </summary>
        static int Rows(string screen) => Regex.Matches(screen, @"\] row: ").Count;

        string OpenSystemLog()
        {
            LoginAndChoose("SRV-WEB01");
            Open("Event logs");
            return Phone.Do("tap System");
        }

        [Fact]
        public void ListsTheTargetsLogs()
        {
            LoginAndChoose("SRV-WEB01");
            var screen = Open("Event logs");

            Assert.Contains("row: System | 20971520 | 2166784", screen);
            Assert.Contains("row: Security | 134217728 | 4263936", screen);
        }

        [Fact]
        public void PagesThroughALogNextAndPrevious()
        {
            var screen = OpenSystemLog();
            // The first page shows records 1 to 24, the lowest of them record 11.
            Assert.Equal(24, Rows(screen));
            Assert.Contains("Error | 7000", screen);

            screen = Phone.Do("tap btnNext");
            // Each Next starts after the last record shown: 25 to 73 here, 49 rows.
            Assert.Equal(49, Rows(screen));
            Assert.DoesNotContain("Error | 7000", screen);

            screen = Phone.Do("tap btnPrev");
            Assert.Equal(24, Rows(screen));
            Assert.Contains("Error | 7000", screen);
        }

        [Fact]
        public void AtEitherEndThePageStaysAndItsButtonIsDisabled()
        {
            OpenSystemLog();
            var screen = Phone.Do("tap btnPrev");
            Assert.Matches(@"#btnPrev:.*\(disabled\)", screen);
            // At the first page Previous keeps the same 24 rows.
            Assert.Equal(24, Rows(screen));

            for (int i = 0; i < 3; i++)
                screen = Phone.Do("tap btnNext");
            // The third Next reaches 123 to 130, 8 rows, after 25 to 73 and 74 to 122; record 130
            // is the DNS warning.
            Assert.Equal(8, Rows(screen));
            Assert.Contains("Warning | 1014", screen);

            screen = Phone.Do("tap btnNext");
            Assert.Matches(@"#btnNext:.*\(disabled\)", screen);
            // At the last page Next keeps the same 8 rows.
            Assert.Equal(8, Rows(screen));
        }

        [Fact]
        public void AFilterNarrowsTheEntries()
        {
            OpenSystemLog();
            // With no filter the label prompts for one; after Apply it is empty.
            Assert.StartsWith("Click to set a Filter", EventLogPage.ViewModel.Label);
            Phone.Do("tap 1");
            Phone.Do("check errorCheck");
            Phone.Do("check wrnCheck");
            Phone.Do("date startPicker 2024-05-01");
            Phone.Do("date endPicker 2024-05-03");
            var screen = Phone.Do("tap Apply");

            Assert.Contains("== EventLogPage", screen);
            // Of the errors and warnings dated 1 to 3 May 2024, only record 11 remains.
            Assert.Equal(1, Rows(screen));
            Assert.Contains("Error | 7000", screen);
            Assert.Equal("", EventLogPage.ViewModel.Label);
        }

        [Fact]
        public void OnAnEmptyPageNextAndPreviousAreDisabled()
        {
            OpenSystemLog();
            Phone.Do("tap 1");
            Phone.Do("date startPicker 2030-05-01");
            Phone.Do("date endPicker 2030-05-03");
            // No record is dated in 2030, so the page is empty and both buttons must be disabled.
            Assert.Equal(0, Rows(Phone.Do("tap Apply")));

            Assert.Matches(@"#btnNext:.*\(disabled\)", Phone.Do("tap btnNext"));
            Assert.Matches(@"#btnPrev:.*\(disabled\)", Phone.Do("tap btnPrev"));
        }

        [Fact]
        public void TheSecurityLogFiltersByAuditLevelsOnly()
        {
            LoginAndChoose("SRV-WEB01");
            Open("Event logs");
            // Two audit successes and one audit failure.
            Assert.Equal(3, Rows(Phone.Do("tap Security")));

            var screen = Phone.Do("tap 1");
            // The Security log offers only audit levels, so the error box cannot be ticked.
            Assert.Matches(@"#errorCheck:.*\(disabled\)", screen);
            Phone.Do("check auditFailureCheck");
            Phone.Do("date startPicker 2024-05-01");
            Phone.Do("date endPicker 2024-05-03");
            screen = Phone.Do("tap Apply");

            Assert.Equal(1, Rows(screen));
            Assert.Contains("Audit Failure | 4625", screen);
        }

        [Fact]
        public void AWmiOnlyTargetIsAskedInTheWmiForm()
        {
            LoginAndChoose("SRV-LEGACY02");
            Open("Event logs");
            var screen = Phone.Do("tap Application");

            Assert.Contains("Starting up database master.", screen);
            // A WMI target is asked for its logs, and then for their entries, through
            // Get-WmiObject.
            Assert.Contains("Get-WmiObject -Computer 'SRV-LEGACY02' -Class Win32_NTEventlogFile", GatewayLog);
            Assert.Contains("Get-WmiObject -Computer 'SRV-LEGACY02' -Class Win32_NTLogEvent -Filter \"Logfile='Application'", GatewayLog);
        }
    }
}
