/*
 * Lists user accounts by running PowerShell over App.sshconnection and parsing the list-format
 * reply into LocalUserModel objects with eleven fields each. With App.loginViewModel.isWMI the
 * script reads Win32_UserAccount on the target. Otherwise Get-LocalUser runs on the SSH host and
 * its properties are mapped onto the same labels. LoadUsers returns the list, while InfoModels
 * only stores a list and raises PropertyChanged when set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using quarovik;
using quarovik.Models;

namespace SystemInfo.Users
{
    using App = quarovik.App;

    internal class LocalUserCollector
    {
        #region Property Change Notification
        PropertyChangedEventHandler PropertyChanged = delegate { };
        List<LocalUserModel> _infoModels;

        public string lastStatus;

        public void AddPropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged += handler;
        }

        public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
        }

        public List<LocalUserModel> InfoModels
        {
            set
            {
                _infoModels = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(InfoModels)));

            }
            get
            {
                return _infoModels;
            }

        }

        #endregion

        public LocalUserCollector()
        {
        }

        /// <summary>
        /// Escapes backticks first, then $ and the three double-quote forms, so the target stays
        /// literal between the quotes of $computer. For example, $a becomes `$a.
        /// </summary>
        static string EscapeForPowerShell(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("`", "``").Replace("$", "`$").Replace("\"", "`\"").Replace("\u201C", "`\u201C").Replace("\u201D", "`\u201D").Replace("\u201E", "`\u201E");
        }

        /// <summary>
        /// Returns one model per account block in reply order. On failure it shows an alert and
        /// returns the accounts parsed so far.
        /// </summary>
        public List<LocalUserModel> LoadUsers()
        {
            List<LocalUserModel> localUserModels = new List<LocalUserModel>();
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            Renci.SshNet.SshCommand result = null;
            try
            {
                try
                {
                    if (App.loginViewModel.isWMI)
                    {
                        // The select order, name first and PasswordRequired last, is the order the
                        // eleven reads below take. Adding a property therefore means adding a read
                        // in the same place.
                        result = App.sshconnection.RunCommand("$computer = \"" + EscapeForPowerShell(App.loginViewModel.Target) + "\"; get-wmiobject -class Win32_UserAccount -computername $computer | select name, FullName, Caption, Status,LocalAccount, PasswordExpires, AccountType, Disabled, Lockout, PasswordChangeable, PasswordRequired");
                    }
                    else 
                    {
                        // Each account is rebuilt as a psobject. Status holds Enabled, Disabled
                        // holds its negation and LocalAccount holds PrincipalSource. Caption is
                        // the description with every character other than tab, LF, CR and 0x20 to
                        // 0x7F removed. The closing Select-Object restores the property order the
                        // parser reads.
                        result = App.sshconnection.RunCommand("$computer = \"" + EscapeForPowerShell(App.loginViewModel.Target) + "\"; Get-LocalUser | ForEach-Object { $lu = $_; $luo1 = Get-LocalUser -Name $_.Name | Get-CimInstance -ResourceName A* | Select-Object -Property AccountType;  $luo = (New-Object -TypeName psobject -Property @{AccountType = $luo1.AccountType;Name = $lu.Name;FullName = $lu.FullName;Caption = $lu.Description -replace ('[^\\x09\\x0A\\x0D\\x20-\\x7F]', '');Status =  $lu.Enabled;LocalAccount = $lu.PrincipalSource;PasswordExpires = $lu.PasswordExpires;Disabled = -not $lu.Enabled;LockOut = $lu.LockedOut;PasswordChangeable = $lu.UserMayChangePassword;PasswordRequired = $lu.PasswordRequired;});$luo | Select-Object -Property @('name', 'FullName', 'Caption', 'Status', 'LocalAccount', 'PasswordExpires', 'AccountType', 'Disabled', 'LockOut', 'PasswordChangeable', 'PasswordRequired')}");
                    }



                    // Thrown only to reach the ExecuteError alert. Parsing still runs afterwards
                    // on whatever result holds.
                    if (result.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch (Exception e)
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ExecuteError, AppResources.OK);
                }

                sw.Stop();

                // The per-line Trim below removes any \r left by splitting on \n.
                string[] result2 = result.Result.Trim('\r', '\n').Split('\n');
                int iterator = 0;

                // Blocks are found by lines starting with the AppResources.AccountType text, and
                // the value of that first line is stored in Name.
                while (iterator < result2.Length && result2[iterator].StartsWith(AppResources.AccountType))
                {
                    var m = new LocalUserModel();
                    var u = result2[iterator].Trim();
                    // The line is split at the first colon only, so a value containing colons
                    // stays whole. A line with no colon throws IndexOutOfRangeException.
                    m.Name = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    // Each read advances without a bounds check, so a block with fewer than eleven
                    // lines throws and its model is not added.
                    u = result2[iterator].Trim();
                    m.FullName = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.Caption = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.Status = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.LocalAccount = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.PasswordExpires = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.AccountType = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.Disabled = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.LockOut = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.PasswordChangeable = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.PasswordRequired = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;

                    // Skips the separator lines up to the next block start or the end of the
                    // reply.
                    while (iterator < result2.Length && !result2[iterator].StartsWith(AppResources.AccountType))
                    {
                        iterator += 1;
                    }


                    localUserModels.Add(m);
                }
            }
            catch (System.IndexOutOfRangeException)
            {
                // Accounts completed before the failing block are still returned.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ResultEmpty, AppResources.OK);
            }
            catch (System.ArgumentNullException)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ResultEmptyVar, AppResources.OK);
            }
            catch (Exception e)
            {
                // Also catches the NullReferenceException from a null result when RunCommand
                // failed.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.UnknownError, AppResources.OK);
            }


            return localUserModels;
        }

    }
}
