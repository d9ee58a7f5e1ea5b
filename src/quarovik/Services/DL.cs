using System;
using System.Collections.Generic;
using Renci.SshNet;
using quarovik.Models;
using quarovik.ViewModels;

namespace quarovik.Services
{
    /// <summary>
    /// Queries of a target's event log entries, parsed into EventLogModel.
    /// </summary>
    public static class DL
    {
        /// <summary>
        /// Entries of logName whose record id lies strictly between from and to, oldest first. The
        /// dates, when set, bound the time created; filter is a condition on the entry's Level, Id
        /// and Message. Empty when the query fails.
        /// </summary>
        public static List<EventLogModel> GetElogs(String target, String endDate, String startDate, String logName, String filter, int from, int to)
        {
            List<EventLogModel> elogs = new List<EventLogModel>();
            string where = "$true";
            if (!String.IsNullOrEmpty(startDate))
                where += " -and $_.Time -ge [datetime]'" + EscapeSingleQuotes(startDate) + "'";
            if (!String.IsNullOrEmpty(endDate))
                where += " -and $_.Time -le [datetime]'" + EscapeSingleQuotes(endDate) + "'";
            if (!String.IsNullOrEmpty(filter))
                where += " -and (" + filter + ")";
            string output = " | Where-Object { " + where + " } | Sort-Object RecordId | % { Write-Host \"recordid: $($_.RecordId) | level: $($_.Level) | id: $($_.Id) | time: $($_.Time.ToString('s')) | provider: $($_.Provider) | message: $($_.Message -replace '\\s+',' ')\" }";

            SshCommand result = null;
            try
            {
                try
                {
                    if (App.loginViewModel.isWMI)
                    {
                        result = App.sshconnection.RunCommand("Get-WmiObject -Computer '" + EscapeSingleQuotes(target) + "' -Class Win32_NTLogEvent -Filter \"Logfile='" + EscapeSingleQuotes(logName) + "' AND RecordNumber > " + from + " AND RecordNumber < " + to + "\" | Select @{n='RecordId';e={$_.RecordNumber}},@{n='Level';e={@('','Error','Warning','Information','Audit Success','Audit Failure')[$_.EventType]}},@{n='Id';e={$_.EventCode}},@{n='Time';e={$_.ConvertToDateTime($_.TimeGenerated)}},@{n='Provider';e={$_.SourceName}},@{n='Message';e={$_.Message}}" + output);
                    }
                    else
                    {
                        result = App.sshconnection.RunCommand("Get-WinEvent -ComputerName '" + EscapeSingleQuotes(target) + "' -LogName '" + EscapeSingleQuotes(logName) + "' -FilterXPath \"*[System[EventRecordID > " + from + " and EventRecordID < " + to + "]]\" -ErrorAction SilentlyContinue | Select @{n='RecordId';e={$_.RecordId}},@{n='Level';e={$a = $_.KeywordsDisplayNames -match 'Audit'; if ($a) {$a[0]} else {$_.LevelDisplayName}}},@{n='Id';e={$_.Id}},@{n='Time';e={$_.TimeCreated}},@{n='Provider';e={$_.ProviderName}},@{n='Message';e={$_.Message}}" + output);
                    }

                    if (result.ExitStatus != 0)
                        throw new Exception();
                }
                catch (Exception)
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Error executing command/s. There is something wrong with the connection or the remote server. Please report this issue in GitHub.", "OK");
                    return elogs;
                }

                foreach (string line in result.Result.Split('\n'))
                {
                    if (line.Trim() == "")
                        continue;
                    // The message comes last, so a " | " inside it stays in the last part.
                    string[] parts = line.Trim().Split(new[] { " | " }, 6, StringSplitOptions.None);
                    EventLogModel elog = new EventLogModel();
                    elog.Recordid = parts[0].Split(new[] { ':' }, 2)[1].Trim();
                    elog.Leveldisplayname = parts[1].Split(new[] { ':' }, 2)[1].Trim();
                    elog.ID = parts[2].Split(new[] { ':' }, 2)[1].Trim();
                    elog.Timecreated = DateTime.Parse(parts[3].Split(new[] { ':' }, 2)[1].Trim());
                    elog.ProviderName = parts[4].Split(new[] { ':' }, 2)[1].Trim();
                    elog.Message = parts[5].Split(new[] { ':' }, 2)[1].Trim();
                    elog.Evtlog = logName;
                    elogs.Add(elog);
                }
            }
            catch (IndexOutOfRangeException)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "The file is not properly formatted.", "OK");
            }
            catch (ArgumentNullException)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "A null value was found.", "OK");
            }
            catch (Exception)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "An error has occured.", "OK");
            }
            return elogs;
        }

        /// <summary>
        /// The message of the current target's entry recordId in logName; empty when it is not found.
        /// </summary>
        public static String GetEntryMessage(String recordId, String logName)
        {
            int id = int.Parse(recordId);
            List<EventLogModel> elogs = GetElogs(new ProductsViewModel().productNumberPro, null, null, logName, null, id - 1, id + 1);
            return elogs.Count == 0 ? "" : elogs[0].Message;
        }

        internal static string EscapeSingleQuotes(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
