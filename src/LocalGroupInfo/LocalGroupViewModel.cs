/*
 * Lists the local groups of the target machine over the shared SSH connection as LocalGroupModel
 * records. LoadLocalGroups validates Target and builds a command by isWMI in which Target appears
 * twice. An exception or non-zero exit status gives an alert and an empty list. The output is read
 * as a table: the first two lines are skipped, and each later line is split by a string-table
 * pattern into four columns. On success it also assigns InfoModels, so registered handlers are
 * notified, and the returned list is the same instance the property holds.
 */
namespace LocalGroupInfo
{
    using global::quarovik;
    using global::quarovik.Models;
    using global::Localization;
    using global::System;
    using global::System.Diagnostics;
    using global::System.Text.RegularExpressions;
    using global::Renci.SshNet;
    using global::System.ComponentModel;
    using global::System.Collections.Generic;
    using global::Xamarin.Forms;


    internal class LocalGroupViewModel
    {
        public string Details;

        /// <summary>
        /// A no-op delegate at the start lets the event be invoked with no handlers added.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged = delegate { };

        private List<LocalGroupModel> infoModels;

        public void AddPropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            propertyChanged += handler;
        }

        public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            propertyChanged -= handler;
        }

        public List<LocalGroupModel> InfoModels
        {
            get
            {
                return infoModels;
            }
            set
            {
                infoModels = value;
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.GetString(7084)));
            }
        }

        public List<LocalGroupModel> LoadLocalGroups()
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            List<LocalGroupModel> list = new List<LocalGroupModel>();
            SshCommand lcmd = null;
            try
            {
                try
                {
                    if (!IsSafeTarget(App.loginViewModel.Target))
                    {
                        throw new Exception();
                    }
                    if (App.loginViewModel.isWMI)
                    {
                        // Target is inserted twice, both times after the single character check
                        // above.
                        lcmd = App.sshconnection.RunCommand(StringTable.GetString(41348) + App.loginViewModel.Target + StringTable.GetString(41896) + App.loginViewModel.Target + StringTable.GetString(42058));
                    }
                    else
                    {
                        lcmd = App.sshconnection.RunCommand(StringTable.GetString(7788) + App.loginViewModel.Target + StringTable.GetString(42374) + App.loginViewModel.Target + StringTable.GetString(42598));
                    }
                    if (lcmd.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch (Exception exc)
                {
                    // The alert is not awaited; the empty list is returned, so nothing is parsed.
                    Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(2464), StringTable.GetString(2746));
                    return list;
                }
                stopwatch.Stop();
                string[] infoStr = lcmd.Result.Trim('\r', '\n').Split(new char[] { '\n' });

                // More than three lines are needed: output of exactly three lines (two skipped
                // plus one row) produces no groups and leaves InfoModels unchanged.
                if (infoStr.Length>3)
                {
                    // Starts at 2 to pass over the two leading lines of the table output.
                    for (int i = 2; i < infoStr.Length; i++)
                    {
                        string InfoData = infoStr[i].Trim();
                        string name = string.Empty;
                        string description = string.Empty;
                        string sid = string.Empty;
                        string caption = string.Empty;

                        // Each row is split by the pattern into name, caption, SID and
                        // description, in that order. A row with fewer than four parts is skipped.
                        string[] spl = Regex.Split(InfoData, StringTable.GetString(2786));

                        if (spl.Length < 4)
                        {
                            continue;
                        }

                        // Parts beyond the fourth are ignored.
                        name = spl[0].Trim();
                        caption = spl[1].Trim();
                        sid = spl[2].Trim();
                        description = spl[3].Trim();

                        LocalGroupModel group = new LocalGroupModel();
                        group.Name = name;
                        group.Description = description;
                        group.Sid = sid;
                        group.Caption = caption;
                        list.Add(group);
                    }
                    // Assigned only after the loop finishes. If any line was read, even when every
                    // row was skipped, an empty list is assigned; if a catch below is reached,
                    // InfoModels keeps its earlier value.
                    InfoModels = list;
                }
            }
            catch (IndexOutOfRangeException)
            {
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(2806), StringTable.GetString(2746));
            }
            catch (ArgumentNullException)
            {
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(3382), StringTable.GetString(2746));
            }
            catch (Exception exx)
            {
                // Any failure after the command succeeds, such as an error from Regex.Split, shows
                // this alert and returns the rows added so far.
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(3382), StringTable.GetString(2746));
            }
            return list;
        }

        private static bool IsSafeTarget(string target)
        {
            // Whole-string match; null or empty returns true without testing the pattern.
            return string.IsNullOrEmpty(target) || Regex.IsMatch(target, "^[A-Za-z0-9._:@\\[\\]-]+$");
        }
    }
}
