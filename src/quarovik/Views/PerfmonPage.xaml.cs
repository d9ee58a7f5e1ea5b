/*
 * Draws four Microcharts charts (CPU, memory, disk and network) from the string figures in the
 * view model's Perfmodels, parsing each string to a number. The constructor sets the title and
 * binding context, and on iOS in dark theme it turns the four chart frames black. OnAppearing
 * subscribes to property changes of networkLabel and draws the charts at once. After that, each
 * change rebuilds all four charts, provided the sent byte figure is present.
 */
using quarovik.ViewModels;
using System;
using Microcharts;
using SkiaSharp;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerfmonPage : ContentPage
    {
        /// <summary>
        /// Assigned once in the constructor and also used as the binding context, so bindings and
        /// UpdateCharts read the same Perfmodels.
        /// </summary>
        PerfmonViewModel viewModel;
        public PerfmonPage(PerfmonViewModel vm)
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;
            if(Device.RuntimePlatform == Device.iOS)
            {
                if(Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    cpuFrame.BackgroundColor = Color.Black;
                    memoryFrame.BackgroundColor = Color.Black;
                    diskFrame.BackgroundColor = Color.Black;
                    networkFrame.BackgroundColor = Color.Black;
                }
            }
            viewModel = vm;
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler runs on every property change of this label, not only on model changes,
            // and each run rebuilds all four charts.
            networkLabel.PropertyChanged += OnPerfmodelsChanged;
            // Draws straight away so figures already loaded appear without waiting for a change.
            UpdateCharts();
        }

        void UpdateCharts()
        {
            // The sent byte figure is read last, so a model whose figures are not all read yet is
            // skipped, as in the change handler.
            if(viewModel.Perfmodels?.SentByte == null)
            {
                return;
            }
            // Cpu Chart
            var cpuEntries = new[]
           {
                new ChartEntry(int.Parse(viewModel.Perfmodels.Cpu))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#68D60E"),
                },
                new ChartEntry(100 -int.Parse(viewModel.Perfmodels.Cpu))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#8A8A8A"),
                }

            };
            // Memory Chart
            var memoryEntries = new[]
            {
                new ChartEntry(float.Parse(viewModel.Perfmodels.Committedbytes))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#68D60E"),
                },
                new ChartEntry(float.Parse(viewModel.Perfmodels.Availablebytes))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#8A8A8A"),
                }

            };
           
            // Disk Chart
            var diskEntries = new[]
           {
                new ChartEntry(int.Parse(viewModel.Perfmodels.Diskread))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#017AFF"),
                },
                new ChartEntry(int.Parse(viewModel.Perfmodels.Diskwrite))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#363636"),
                }

            };
            // Network Chart
            var networkEntries = new[]
            {
                new ChartEntry(float.Parse(viewModel.Perfmodels.ReceivedByte))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#017AFF"),
                },
                new ChartEntry(float.Parse(viewModel.Perfmodels.SentByte))
                {
                    Label="",
                    ValueLabel="",
                    Color=SKColor.Parse("#363636"),
                }

            };
            cpuChart.Chart = new DonutChart() { Entries = cpuEntries,BackgroundColor=SKColors.Transparent,HoleRadius = 0.7f };
            memoryChart.Chart = new DonutChart() { Entries = memoryEntries, BackgroundColor = SKColors.Transparent, HoleRadius = 0.7f };
            // Disk read and write are parsed as ints and drawn against a fixed maximum of 100.
            diskChart.Chart = new RadialGaugeChart() {Entries=diskEntries, BackgroundColor = SKColors.Transparent, MaxValue = 100.0f };
            // The maximum is sent plus received, so each gauge shows its share of total traffic:
            // 300 received and 100 sent give a maximum of 400.
            networkChart.Chart = new RadialGaugeChart() { Entries = networkEntries, BackgroundColor = SKColors.Transparent, MaxValue = float.Parse(viewModel.Perfmodels.SentByte) + float.Parse(viewModel.Perfmodels.ReceivedByte) };
          
        }
        private void OnPerfmodelsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same null test as in UpdateCharts, so a model still being filled is skipped before
            // any parsing.
            if(viewModel.Perfmodels?.SentByte != null)
            {
                UpdateCharts();
            }
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
    }
}
