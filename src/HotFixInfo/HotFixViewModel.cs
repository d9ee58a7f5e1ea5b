/*
 * Queries installed updates on the target machine over the shared SSH connection and parses the
 * output into HotFixModel records. LoadHotFixes follows the same steps as LoadAppInfo: it checks
 * Target's characters, chooses a command template by isWMI, and turns an exception or non-zero
 * exit status into an alert and an empty list. It then reads marker-led blocks of five "key:
 * value" lines. The result is returned without being assigned to InfoModels, whose setter is where
 * change notifications are raised.
 */
namespace HotFixInfo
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

    internal class HotFixViewModel
    {
        public string Summary;

        /// <summary>
        /// A no-op delegate at the start lets the event be invoked with no handlers added.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged = delegate { };
        private List<HotFixModel> infoModels;

        public void AddPropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            propertyChanged += handler;
        }

        public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            propertyChanged -= handler;
        }

        public List<HotFixModel> InfoModels
        {
            get
            {
                return infoModels;
            }
            set
            {
                infoModels = value;
                // Raised on every assignment, including null; this class keeps no empty-list flag.
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(StringTable.GetString(7084)));
            }
        }

        public List<HotFixModel> LoadHotFixes()
        {
            List<HotFixModel> list = new List<HotFixModel>();
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            SshCommand lcmd = null;
            try
            {
                try
                {
                    // A null or empty Target passes; otherwise only the characters allowed by
                    // IsSafeTarget may reach the command text.
                    if (!IsSafeTarget(App.loginViewModel.Target))
                    {
                        throw new Exception();
                    }
                    if (App.loginViewModel.isWMI)
                    {
                        lcmd = App.sshconnection.RunCommand(StringTable.GetString(41348) + App.loginViewModel.Target + StringTable.GetString(41414));
                    }
                    else
                    {
                        lcmd = App.sshconnection.RunCommand(StringTable.GetString(1784) + App.loginViewModel.Target + StringTable.GetString(41622));
                    }
                    // A non-zero exit status is handled like a thrown error: same alert, empty
                    // list.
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
                // Only outer CR/LF is stripped here; each line's Trim removes any '\r' left
                // inside.
                string[] infoStr = lcmd.Result.Trim('\r', '\n').Split(new char[] { '\n' });
                int index = 0;
                // The block marker here differs from the one used for software blocks. A first
                // line without it, or with leading spaces before it, yields no records.
                while (index < infoStr.Length && infoStr[index].StartsWith(StringTable.GetString(7516)))
                {
                    HotFixModel hotFix = new HotFixModel();
                    hotFix.theModelList = new List<DetailRowModel>();

                    DetailRowModel dInfModel = new DetailRowModel();
                    string HotFixID = infoStr[index].Trim();
                    // Splitting at the first colon only keeps later colons in the value: "Time :
                    // 10:30" gives key "Time" and value "10:30". A line without a colon throws
                    // IndexOutOfRangeException at [1].
                    dInfModel.Key = HotFixID.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel.Value = HotFixID.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    hotFix.theModelList.Add(dInfModel);
                    hotFix.HotFixID = dInfModel.Value;

                    // The remaining four lines are read by position with no key check; a short
                    // final block throws IndexOutOfRangeException.
                    DetailRowModel dInfModel1 = new DetailRowModel();
                    string Caption = infoStr[index].Trim();
                    dInfModel1.Key = Caption.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel1.Value = Caption.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    hotFix.theModelList.Add(dInfModel1);

                    DetailRowModel dInfModel2 = new DetailRowModel();
                    string Description = infoStr[index].Trim();
                    dInfModel2.Key = Description.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel2.Value = Description.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    hotFix.theModelList.Add(dInfModel2);

                    DetailRowModel dInfModel3 = new DetailRowModel();
                    string InstalledOn = infoStr[index].Trim();
                    dInfModel3.Key = InstalledOn.Split(new char[] { ':' }, 2)[0].Trim();
                    string dateText = InstalledOn.Split(new char[] { ':' }, 2)[1].Trim();
                    try
                    {
                        // Parsed with the current culture's rules and no fixed format, so the same
                        // text can parse differently, or fail, under other regional settings. A
                        // failure stores an empty value.
                        dInfModel3.Value = DateTime.Parse(dateText).ToShortDateString();
                    }
                    catch
                    {
                        dInfModel3.Value = "";
                    }
                    index++;
                    hotFix.theModelList.Add(dInfModel3);
                    hotFix.InstalledOn = dInfModel3.Value;
                   
                    DetailRowModel dInfModel4 = new DetailRowModel();
                    string InstalledBy = infoStr[index].Trim();
                    dInfModel4.Key = InstalledBy.Split(new char[] { ':' }, 2)[0].Trim();
                    dInfModel4.Value = InstalledBy.Split(new char[] { ':' }, 2)[1].Trim();
                    index++;
                    hotFix.theModelList.Add(dInfModel4);

                    // Extra lines after the fifth are skipped up to the next marker or the end of
                    // the output.
                    while (index < infoStr.Length && !infoStr[index].StartsWith(StringTable.GetString(7516)))
                    {
                        index++;
                    }

                    list.Add(hotFix);
                }
            }
            catch (IndexOutOfRangeException)
            {
                // The records completed before the short block or colonless line are still
                // returned.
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
            // Whole-string match; null or empty returns true without testing the pattern.
            return string.IsNullOrEmpty(target) || Regex.IsMatch(target, "^[A-Za-z0-9._:@\\[\\]-]+$");
        }
    }
}
