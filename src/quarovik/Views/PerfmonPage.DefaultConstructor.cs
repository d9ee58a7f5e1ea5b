using Microcharts;
using Microcharts.Forms;
using SkiaSharp;
using UserDialogs = Acr.UserDialogs.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Sockets;
using quarovik.Models;
using Renci.SshNet;

namespace quarovik.Views
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	public partial class PerfmonPage : ContentPage
	{
        #region INIT
        /// <summary>
        /// Page for the processor, memory, disk and network charts. The constructor only builds the
        /// XAML-defined view; no chart data is loaded here.
        /// </summary>
        public PerfmonPage()
        {
            InitializeComponent();
        }
        #endregion
    }
}
