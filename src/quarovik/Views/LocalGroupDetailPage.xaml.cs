using quarovik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Renci.SshNet;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalGroupDetailPage : ContentPage
    {
        LocalGroupModel model;

        public LocalGroupDetailPage(LocalGroupModel infModel)
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;
            NavigationPage.SetBackButtonTitle(this, "Back");
            BindingContext = infModel;
            model = infModel;

            // Members are fetched synchronously while the page is built.
            lstDataItems.ItemsSource = getMembers();
        }

        public List<string> getMembers()
        {
            var members = new List<string>();


            SshCommand commandret = null;

            if (App.loginViewModel.isWMI)
            {
                DisplayAlert("Error", "This is only available when connected with shell", "OK");
                return members;
            }
            else
            {
                // Double quotes are stripped so the name cannot close the quoted argument early;
                // the result is "Target\Name" passed as one quoted argument.
                var groupName = (App.loginViewModel.Target + @"\" + model.Name).Replace("\"", "");
                commandret = App.sshconnection.RunCommand("net localgroup \"" + groupName + "\" /domain");
            }


            // Trailing line breaks are trimmed first so the split does not yield an empty last
            // entry; lines still end in '\r' until each is trimmed below.
            var arr = commandret.Result.TrimEnd('\r', '\n').Split('\n');
            // The first three lines are treated as header text, so output of three lines or fewer
            // gives an empty list.
            if (arr.Length > 3)
            {
                //loop through users in the group
                for (int i = 3; i < arr.Length; i++)
                {
                    var strimmed = arr[i];
                    strimmed = strimmed.Trim();

                    //add them to the lisr
                    members.Add(strimmed);
                }
            }


            return members;
        }
    }
}
