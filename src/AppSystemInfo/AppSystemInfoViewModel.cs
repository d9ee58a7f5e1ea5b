/*
 * Runs an installed-software query on the target machine over the shared SSH connection and turns
 * its text output into one AppSysInfModel per program. LoadAppInfo checks
 * App.loginViewModel.Target against an allowed-character pattern and picks one of two command
 * templates by isWMI. A thrown error or a non-zero exit status shows an alert and yields an empty
 * list. The output is read as blocks of seven "key: value" lines, each opened by a line with a
 * marker prefix from the string table. The records are only returned; the InfoModels setter, which
 * recomputes HasNoProcess and notifies handlers registered through the add/remove methods, is not
 * called here.
 */
namespace AppSystemInfo
{
    using global::System;
    using global::System.Diagnostics;
    using global::System.Text.RegularExpressions;
    using global::Renci.SshNet;
    using global::quarovik;
    using global::quarovik.Models;
    using global::Localization;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::Xamarin.Forms;

    internal class AppSystemInfoViewModel
    {
        public string Caption;

        /// <summary>
        /// Starts as a no-op delegate so the event can be invoked before any handler is added;
        /// handlers come and go only through the two methods below.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged = delegate { };
        private List<AppSysInfModel> infoModels;
        /// <summary>
        /// Backing field for HasNoProcess; it follows infoModels only when the list is assigned
        /// through InfoModels.
        /// </summary>
        private bool hasNoProcess;

        public void AddPropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            propertyChanged += handler;
        }

        public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            propertyChanged -= handler;
        }

        public List<AppSysInfModel> InfoModels
        {
            get
            {
                return infoModels;
            }
            set
            {
                infoModels = value;
                // Recomputed on every assignment: a null or empty list sets it true, and a list of
                // 3 sets it false. Because this assignment raises its own notification, listeners
                // see the HasNoProcess change before the InfoModels notification below.
                HasNoProcess = infoModels == null || infoModels.Count == 0;
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.GetString(7084)));
            }
        }

        public bool HasNoProcess
        {
            get
            {
                return hasNoProcess;
            }
            set
            {
                hasNoProcess = value;
                // Raised on every set, even when the value is unchanged.
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.GetString(1150)));
            }
        }

        public List<AppSysInfModel> LoadAppInfo()
        {
            // Records are appended as each block is parsed, so if parsing fails partway the list
            // returned at the end still holds every complete block read before the failure.
            List<AppSysInfModel> list = new List<AppSysInfModel>();

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();


            SshCommand lcmd = null;

            try
            {
                try
                {
                    // A null or empty Target passes; any other value must contain only letters,
                    // digits and . _ : @ [ ] - before it is inserted into the command text.
                    if (!IsSafeTarget(App.loginViewModel.Target))
                    {
                        throw new Exception();
                    }
                    if (App.loginViewModel.isWMI)
                    {
                        // The target sits between two fixed fragments from the string table; isWMI
                        // only selects which pair is used.
                        lcmd = App.sshconnection.RunCommand(StringTable.GetString(40750) + App.loginViewModel.Target + StringTable.GetString(40808));
                    }
                    else
                    {
                        lcmd = App.sshconnection.RunCommand(StringTable.GetString(41006) + App.loginViewModel.Target + StringTable.GetString(41070));
                    }
                    // A command that ran but reported failure goes to the same catch as a thrown
                    // error, so both give the same alert and an empty list.
                    if (lcmd.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch (Exception exc)
                {
                    // DisplayAlert is not awaited; the empty list is returned while the alert is
                    // shown, so nothing is parsed.
                    Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(2464), StringTable.GetString(2746));
                    return list;
                }


                stopwatch.Stop();

                // Only leading and trailing CR/LF are stripped from the whole output; a '\r' left
                // at the end of an inner line is removed by each line's own Trim.
                string[] infoStr = lcmd.Result.Trim('\r', '\n').Split(new char[] { '\n' });
                int index = 0;
                // Parsing stops at the first line that does not begin with the marker, so output
                // whose first line lacks it yields no records. StartsWith is tested on the
                // untrimmed line, so a leading space keeps a line from counting as a marker.
                while (index < infoStr.Length && infoStr[index].StartsWith(StringTable.GetString(6988)))
                {
                    AppSysInfModel app = new AppSysInfModel();
                    app.theModelList = new List<DetailRowModel>();

                    DetailRowModel dInfModel = new DetailRowModel();
                    string SoftwareName = infoStr[index].Trim();
                    // Split with a count of 2 divides only at the first colon, so values keep
                    // later colons: "Path : C:\Apps" gives key "Path" and value "C:\Apps". A line
                    // with no colon yields one part, and [1] throws IndexOutOfRangeException.
                    dInfModel.Key = SoftwareName.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel.Value = SoftwareName.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    app.theModelList.Add(dInfModel);
                    app.Name = dInfModel.Value;


                    // The next six lines are read by position with no check of their keys, so
                    // every block must keep this order. A block cut short at the end of the output
                    // throws IndexOutOfRangeException from infoStr[index].
                    DetailRowModel dInfModel2 = new DetailRowModel();
                    string DisplayVersion = infoStr[index].Trim();
                    dInfModel2.Key = DisplayVersion.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel2.Value = DisplayVersion.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    app.theModelList.Add(dInfModel2);

                    DetailRowModel dInfModel3 = new DetailRowModel();
                    string InstallLocation = infoStr[index].Trim();
                    dInfModel3.Key = InstallLocation.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel3.Value = InstallLocation.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    app.theModelList.Add(dInfModel3);

                    DetailRowModel dInfModelExtra = new DetailRowModel();
                    string extraLine = infoStr[index].Trim();
                    dInfModelExtra.Key = extraLine.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModelExtra.Value = extraLine.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    app.theModelList.Add(dInfModelExtra);

                    DetailRowModel dInfModel4 = new DetailRowModel();
                    string InstalledOn = infoStr[index].Trim();
                    dInfModel4.Key = InstalledOn.Split(new char[] { ':' }, 2)[0].Trim();
                    string dateText = InstalledOn.Split(new char[] { ':' }, 2)[1].Trim();
                    try
                    {
                        // The text must match the string-table format exactly under the invariant
                        // culture, and is then shown in the current culture's short date form. A
                        // parse failure stores an empty value instead of ending the parse.
                        dInfModel4.Value = DateTime.ParseExact(dateText, StringTable.GetString(41328), System.Globalization.CultureInfo.InvariantCulture).ToShortDateString();
                    }
                    catch
                    {
                        dInfModel4.Value = "";
                    }
                    index++;
                    app.theModelList.Add(dInfModel4);
                    app.InstalledOn = dInfModel4.Value;

                    DetailRowModel dInfModel5 = new DetailRowModel();
                    string Publisher = infoStr[index].Trim();
                    dInfModel5.Key = Publisher.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel5.Value = Publisher.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    app.theModelList.Add(dInfModel5);

                    DetailRowModel dInfModel6 = new DetailRowModel();
                    string UninstallString = infoStr[index].Trim();
                    dInfModel6.Key = UninstallString.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel6.Value = UninstallString.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    app.theModelList.Add(dInfModel6);

                    // Lines after the seventh are skipped up to the next marker line or the end,
                    // so extra fields in a block do not shift the next record.
                    while (index < infoStr.Length && !infoStr[index].StartsWith(StringTable.GetString(6988)))
                    {
                        index++;
                    }

                    list.Add(app);
                }
            }
            catch (IndexOutOfRangeException)
            {
                // Reached when a block is short or a line lacks a colon; the records completed
                // earlier are still returned.
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(2806), StringTable.GetString(2746));
            }
            catch (ArgumentNullException)
            {
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(3382), StringTable.GetString(2746));
            }
            catch (Exception exx)
            {
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(3382), StringTable.GetString(2746));
            }

            return list;
        }

        private static bool IsSafeTarget(string target)
        {
            // The pattern is anchored, so the whole string must match and one other character,
            // such as a space or ';', rejects it. Null or empty returns true without testing the
            // pattern.
            return string.IsNullOrEmpty(target) || Regex.IsMatch(target, "^[A-Za-z0-9._:@\\[\\]-]+$");
        }
    }
}
