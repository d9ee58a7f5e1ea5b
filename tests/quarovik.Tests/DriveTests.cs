using Xunit;

namespace quarovik.Tests
{
    // The target's drives and files: DrivePage, FileSystemPage and its file options.
    [Collection("App")]
    public class DriveTests : AppTest
    {
        public DriveTests(GatewayFixture gateway) : base(gateway) { }

        // Logs in to the target, lists its drives and opens drive C.
        private string OpenDriveC(string target = "SRV-WEB01")
        {
            LoginAndChoose(target);
            Open("List drives");
            return Phone.Do("tap C");
        }

        [Fact]
        public void ListsDrives()
        {
            LoginAndChoose("SRV-WEB01");
            var screen = Open("List drives");
            // df -h gives mount point, size, use%, used, free and filesystem.
            Assert.Contains("row: C | 100G | 62% | Used 62G | Free 38G | C:", screen);
            Assert.Contains("row: D | 500G | 18% | Used 90G | Free 410G | D:", screen);
        }

        [Fact]
        public void WmiTargetListsDrives()
        {
            LoginAndChoose("SRV-LEGACY02");
            // WMI rows give the file system, serial and sizes in bytes, not df's rounded sizes.
            Assert.Contains("row: C | NTFS | 11D07F3E | Used 54760833024 | Free 9663676416 | Local Fixed Disk", Open("List drives"));
            Assert.Contains("wmic /node:'SRV-LEGACY02' logicaldisk get", GatewayLog);
        }

        [Fact]
        public void BrowsesFolderAndSubfolder()
        {
            Assert.Contains("row: notes.txt | 1.2K", OpenDriveC());
            // Users and Public are folders, so their rows show size 0.
            Assert.Contains("row: Public | 0", Phone.Do("tap Users"));
            Assert.Contains("row: readme.txt | 2.0K", Phone.Do("tap Public"));
            Phone.Do("back");
            // Two backs return from Public to drive C's own listing.
            Assert.Contains("row: Users | 0", Phone.Do("back"));
        }

        [Fact]
        public void DeleteRemovesFile()
        {
            OpenDriveC();
            // The number picks notes.txt only while the listing keeps its present order.
            Phone.Do("tap 6"); // notes.txt's options
            Phone.Do("answer Delete");
            Phone.Do("answer Yes");
            Assert.Contains("toast: Done", Phone.Lines);
            Phone.Do("back");
            // Tapping C again lists the drive anew, so the missing file shows the delete reached
            // the target.
            Assert.DoesNotContain("notes.txt", Phone.Do("tap C"));
        }

        [Fact]
        public void DeleteThatFailsShowsError()
        {
            OpenDriveC();
            // files[1] must stay notes.txt in the fleet data; removing it after the listing keeps
            // the row on screen while the delete fails.
            Fleet.Target("SRV-WEB01")["drives"][0]["files"][1].Remove(); // notes.txt, deleted meanwhile
            Phone.Do("tap 6");
            Phone.Do("answer Delete");
            Assert.Contains("alert \"Error\": An error occurred.", Phone.Do("answer Yes"));
            // A failed delete must not also report success.
            Assert.DoesNotContain("toast: Done", Phone.Lines);
        }

        [Fact]
        public void RenameRenamesFileInSubfolder()
        {
            OpenDriveC();
            Phone.Do("tap Users");
            Phone.Do("tap Public");
            Phone.Do("tap 4"); // readme.txt's options
            Phone.Do("answer Rename");
            Phone.Do("answer guide.txt");
            Assert.Contains("toast: Done", Phone.Lines);
            Phone.Do("back");
            // Reopening Public lists it anew, so the new name comes from the target.
            Assert.Contains("row: guide.txt | 2.0K", Phone.Do("tap Public"));
        }

        [Fact]
        public void RenameRenamesFolder()
        {
            OpenDriveC();
            Phone.Do("tap 4"); // Users' options
            Phone.Do("answer Rename");
            Phone.Do("answer Home");
            Phone.Do("back");
            Assert.Contains("row: Home | 0", Phone.Do("tap C"));
        }

        [Fact]
        public void FolderCannotBeDeleted()
        {
            OpenDriveC();
            Phone.Do("tap 4"); // Users' options
            // A folder is refused as soon as Delete is chosen, before any confirmation.
            Assert.Contains("alert \"Device\": A folder cannot be deleted.", Phone.Do("answer Delete"));
        }

        [Fact]
        public void WmiTargetListsFilesButRefusesChanges()
        {
            Assert.Contains("row: boot.ini | 211", OpenDriveC("SRV-LEGACY02"));
            Assert.Contains("wmic /node:'SRV-LEGACY02' logicaldisk where \"Caption='C' \"", GatewayLog);
            Phone.Do("tap 4");
            // A WMI target lists files, but any change is refused before it is sent.
            Assert.Contains("alert \"Device\": This operation is not possible on this target.", Phone.Do("answer Delete"));
        }

        [Fact]
        public void DemoVersionRefusesChanges()
        {
            OpenDriveC();
            // The login marks a host ending in "e" as the demo; no such host reaches the gateway here.
            App.demoVersion = true;
            Phone.Do("tap 6");
            Assert.Contains("alert \"Info\": This is not possible in the demo version.", Phone.Do("answer Delete"));
        }
    }
}
