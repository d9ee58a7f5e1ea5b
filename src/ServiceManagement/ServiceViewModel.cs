/*
 * Views and changes one Windows service on a remote target by running commands over the shared SSH
 * connection held in App. The start and stop commands, bound through Xamarin.Forms commands, first
 * ask for confirmation, then run either wmic or net rpc against App.loginViewModel.Target,
 * depending on App.loginViewModel.isWMI, and report the outcome in alert dialogs. LoadAttributes
 * runs a query for the same service, parses its "KEY: value" output lines into the Attributes
 * list, and updates IsRunning, the service detail and the state text. All three operations read
 * the name set through SetServiceName, so it must be set before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Renci.SshNet;
using quarovik;
using quarovik.Models;

namespace ServiceManagement
{
    using App = quarovik.App;
    class ServiceViewModel : INotifyPropertyChanged

    {
        /// <summary>
        /// Backing field for StopServiceCommand; the constructor assigns it and nothing else in
        /// this class changes it.
        /// </summary>
        ICommand _stopServiceCommand;

        public ICommand StopServiceCommand
        {
            get => _stopServiceCommand;
            // The protected setter lets only this class or a subclass replace the command.
            protected set { _stopServiceCommand = value; }
        }

        ICommand _startServiceCommand;

        public ICommand StartServiceCommand
        {
            get => _startServiceCommand;
            protected set { _startServiceCommand = value; }
        }

        /// <summary>
        /// A plain public field, so changing it raises no PropertyChanged; only LoadAttributes sets
        /// it, from the STATE line.
        /// </summary>
        public bool IsRunning;


        /// <summary>
        /// Set from outside through SetServiceName and read by every command this class runs.
        /// </summary>
        private string _serviceName;
        /// <summary>
        /// Filled by LoadAttributes with the value of the SERVICE_NAME line.
        /// </summary>
        private string _serviceDetail;
        /// <summary>
        /// Filled by LoadAttributes with the value of the STATE line, whatever its text.
        /// </summary>
        private string _serviceState;

        public ServiceViewModel()
        {
            // Each command wraps an async void method, so executing it starts the work and returns
            // without waiting for the dialogs or the SSH call to finish.
            StopServiceCommand = new Xamarin.Forms.Command(StopService);
            StartServiceCommand = new Xamarin.Forms.Command(StartService);
        }
        private static string ShellQuote(string value)
        {
            // Wraps the text in single quotes and turns each embedded quote into '\'' (close
            // quote, escaped quote, reopen), so the remote shell reads it as one literal argument;
            // O'Brien becomes 'O'\''Brien'.
            return "'" + value.Replace("'", "'\\''") + "'";
        }

        public string GetServiceName() { return _serviceName; }
        public void SetServiceName(string value) { _serviceName = value; }
        public string GetServiceDetail() { return _serviceDetail; }
        public void SetServiceDetail(string value) { _serviceDetail = value; }
        public string GetServiceState() { return _serviceState; }
        public void SetServiceState(string value) { _serviceState = value; }


        #region INotifyPropertyChanged Implementation
        /// <summary>
        /// Starting with an empty delegate lets the event be raised without a null check when no
        /// one has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        #endregion

        List<ServiceDetailItem> attributes;

        public List<ServiceDetailItem> Attributes
        {
            get => attributes;
            // Only assigning a new list raises the notification; adding items to the current list
            // does not.
            set
            {
                attributes = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Attributes)));
            }
        }


        /// <summary>
        /// Stops the service: demo builds only show a notice, and otherwise nothing runs unless the
        /// user answers Yes.
        /// </summary>
        public async void StopService()
        {

            if (App.demoVersion)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Demo Version", "Buy full version to continue!", "OK");
            }
            else
            {
                bool answer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Change Service?", "Do you want to continue?", "Yes", "No");
                if (answer)
                {
                    try
                    {
                        SshCommand status = null;
                        if (App.loginViewModel.isWMI)
                        {
                            // The whole WQL clause goes through ShellQuote as one argument, so for
                            // MyService the shell passes service where name='MyService' call
                            // StopService to wmic unchanged.
                            status = App.sshconnection.RunCommand("wmic -U " + ShellQuote(App.loginViewModel.Target) + " " + ShellQuote("service where name='" + GetServiceName() + "' call StopService"));
                        }
                        else
                        {
                            status = App.sshconnection.RunCommand("net rpc -S " + ShellQuote(App.loginViewModel.Target) + " service " + ShellQuote(GetServiceName()) + " stop -N");
                        }
                        // A nonzero exit status is turned into an exception so the general catch
                        // below reports it; the command's error text is not shown.
                        if (status.ExitStatus != 0)
                        {
                            throw new Exception();
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Done Successfully!!!", "OK");
                        }
                    }
                    catch (IndexOutOfRangeException eIndex)
                    {
                        // Shown when an IndexOutOfRangeException escapes the try block.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Index error", "Try Again");
                    }
                    catch (ArgumentNullException eArg)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Argument error", "Try Again");
                    }
                    catch (Exception e)
                    {
                        // Also reached by the exception thrown above for a nonzero exit status.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Something went wrong!", "Try Again");
                    }
                }

            }
        }
        /// <summary>
        /// Same flow as StopService, except that a nonzero exit status shows the command's error
        /// output instead of throwing.
        /// </summary>
        public async void StartService()
        {
            if (App.demoVersion)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Demo Version", "Buy full version to continue!", "OK");
            }
            else
            {
                bool answer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Change Service?", "Do you want to continue?", "Yes", "No");
                if (answer)
                {
                    try
                    {
                        SshCommand status = null;
                        if (App.loginViewModel.isWMI)
                        {
                            status = App.sshconnection.RunCommand("wmic -U " + ShellQuote(App.loginViewModel.Target) + " " + ShellQuote("service where name='" + GetServiceName() + "' call StartService"));
                        }
                        else
                        {
                            status = App.sshconnection.RunCommand("net rpc -S " + ShellQuote(App.loginViewModel.Target) + " service " + ShellQuote(GetServiceName()) + " start -N");
                        }
                        if (status.ExitStatus != 0)
                        {
                            // Shows status.Error, the text the remote command wrote as error
                            // output.
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert!", status.Error, "OK");
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert!", "Done Successfully!!!", "OK");
                        }
                    }
                    catch (Exception e)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Something went wrong!", "Try Again");
                    }
                }

            }
        }


        /// <summary>
        /// Rebuilds Attributes from a fresh query of the service, then sets IsRunning and the
        /// stored detail and state from the lines it recognises.
        /// </summary>
        public async void LoadAttributes()
        {
            attributes = new List<ServiceDetailItem>();
            // Assigning through the property raises PropertyChanged with an empty list; the Add
            // calls below fill this same list and raise no further notification.
            Attributes = new List<ServiceDetailItem>();
            // Trims the name before quoting, so stray spaces around it do not reach the remote
            // command; it is used only in the net rpc branch.
            string quotedServiceName = ShellQuote(GetServiceName().Trim());
            SshCommand status = null;
            try
            {
                // The inner try separates a failing command from parse errors: it shows "Command
                // failed" and returns before any parsing.
                try
                {
                    if (App.loginViewModel.isWMI)
                    {
                        // Here the name is trimmed but not quoted on its own; the whole sc qc text
                        // is quoted once as a single argument.
                        status = App.sshconnection.RunCommand("wmic -U " + ShellQuote(App.loginViewModel.Target) + " " + ShellQuote("sc qc " + GetServiceName().Trim()));
                    }
                    else
                    {
                        status = App.sshconnection.RunCommand("net rpc -S " + ShellQuote(App.loginViewModel.Target) + " service status " + quotedServiceName + " -N");
                    }
                }
                catch (Exception eCommand)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Command failed", "Try Again");
                    return;
                }

                // Trims line breaks at both ends, splits on LF, then trims each line, which also
                // removes a trailing CR left by CRLF output.
                foreach (var line in status.Result.Trim('\r', '\n').Split('\n'))
                {
                    var aLine = line.Trim();
                    //now we will filter the property and attribute
                    if (!string.IsNullOrEmpty(aLine))
                    {
                        //property and attribute information - we need to split based on colon
                        string[] part = aLine.Split(new[] { ':' }, 2);
                        //part[0] is property info, part[1] is attribute
                        string property = part[0];
                        // Keys are compared after trimming and must match exactly; lines with any
                        // other key are skipped. Splitting into at most two parts keeps colons
                        // inside the value, so "BINARY_PATH_NAME : C:\x.exe" gives the value
                        // "C:\x.exe".
                        if (property.Trim().Equals("SERVICE_NAME"))
                        {
                            // A recognised key on a line with no colon makes part[1] throw
                            // IndexOutOfRangeException, which ends the loop and shows the "Index
                            // error" alert.
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "SERVICE_NAME",
                                Value = part[1].Trim()
                            });
                            // The SERVICE_NAME value is also kept as the service detail.
                            SetServiceDetail(part[1].Trim());
                        }
                        else if (property.Trim().Equals("DISPLAY_NAME"))
                        {
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "DISPLAY_NAME",
                                Value = part[1].Trim()
                            });
                        }
                        else if (property.Trim().Equals("TYPE"))
                        {
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "TYPE",
                                Value = part[1].Trim()
                            });
                        }
                        else if (property.Trim().Equals("STATE"))
                        {
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "STATE",
                                Value = part[1].Trim()
                            });

                            // The comparison is exact and case-sensitive, so any value other than
                            // Running, such as Stopped, sets IsRunning to false.
                            if (part[1].Trim() == "Running" && part[1].Trim() != null)
                            {
                                IsRunning = true;
                            }
                            else
                            {
                                IsRunning = false;
                            }
                            // The state text is stored whether or not it matched Running.
                            SetServiceState(part[1].Trim());
                        }
                        else if (property.Trim().Equals("PID"))
                        {
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "PID",
                                Value = part[1].Trim()
                            });
                        }
                        else if (property.Trim().Equals("START_TYPE"))
                        {
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "START_TYPE",
                                Value = part[1].Trim()
                            });
                        }
                        else if (property.Trim().Equals("BINARY_PATH_NAME"))
                        {
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "BINARY_PATH_NAME",
                                Value = part[1].Trim()
                            });
                        }
                        else if (property.Trim().Equals("EXIT_CODE"))
                        {
                            Attributes.Add(new ServiceDetailItem
                            {
                                Key = "EXIT_CODE",
                                Value = part[1].Trim()
                            });
                        }
                    }
                }


            }
            catch (IndexOutOfRangeException eIndex)
            {
                // Items added before the error stay in Attributes, because the list is not cleared
                // here.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Index error", "Try Again");
            }
            catch (ArgumentNullException eArg)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Argument error", "Try Again");
            }
            catch (Exception e)
            {
                // Catches any other failure during parsing, such as a null result from the
                // command.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Something went wrong!", "Try Again");
            }
        }

    }
}
