/*
 * Builds this page's whole view tree in code, with no XAML file behind it. A RefreshView, whose
 * refresh state and command are bound, wraps a vertical scroll area holding four bordered panels;
 * each panel pairs a chart with bound value labels and colored legend rows. Every piece of text,
 * binding path and alignment name is looked up by numeric key through GetText. The chart, label
 * and frame fields stay null until InitializeComponent has run.
 */
using Microcharts.Forms;
using Xamarin.Forms;


namespace quarovik.Views
{
    public partial class PerfmonPage : ContentPage
    {
        private static readonly Color UsedColor = Color.FromRgb(252, 55, 40);
        private static readonly Color FreeColor = Color.FromRgb(110, 201, 71);
        /// <summary>
        /// The two series colors are used by both the disk and network panels for their legend
        /// swatches.
        /// </summary>
        private static readonly Color FirstSeriesColor = Color.FromRgb(255, 130, 102);
        private static readonly Color SecondSeriesColor = Color.FromRgb(42, 157, 143);

        // The views InitializeComponent builds (there is no XAML file for this page).
        private RefreshView refreshView;
        private ChartView cpuChart, memoryChart, diskChart, networkChart;
        private Label cpuLabel, networkLabel;
        private Frame cpuFrame, memoryFrame, diskFrame, networkFrame;

        private void InitializeComponent()
        {
            refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, GetText(5382));
            refreshView.SetBinding(RefreshView.CommandProperty, GetText(5410));

            cpuChart = CreateChart(125d);
            cpuLabel = CreateBoundLabel(GetText(5756));
            cpuFrame = CreateFrame(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label { Text = GetText(5442) },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            cpuChart,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                HorizontalOptions = LayoutOptions.Start,
                                                VerticalOptions = LayoutOptions.StartAndExpand,
                                                Children =
                                                {
                                                    new StackLayout
                                                    {
                                                        Orientation = StackOrientation.Horizontal,
                                                        Children =
                                                        {
                                                            CreateBoundLabel(GetText(5452)),
                                                            new Label { Text = GetText(5484) }
                                                        }
                                                    },
                                                    CreateLegend(UsedColor, GetText(5490))
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Vertical,
                                                Children =
                                                {
                                                    CreateBoundLabel(GetText(5690)),
                                                    CreateCaptionLabel(GetText(5734), GetText(5516))
                                                }
                                            }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                VerticalOptions = LayoutOptions.StartAndExpand,
                                                Children =
                                                {
                                                    cpuLabel,
                                                    CreateCaptionLabel(GetText(5794), GetText(5516))
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Children =
                                                {
                                                    CreateBoundLabel(GetText(5810)),
                                                    CreateCaptionLabel(GetText(5850), GetText(5516))
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            memoryChart = CreateChart(125d);
            memoryFrame = CreateFrame(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label { Text = GetText(5868) },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            memoryChart,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Vertical,
                                                VerticalOptions = LayoutOptions.StartAndExpand,
                                                Children =
                                                {
                                                    CreateBoundLabel(GetText(5884)),
                                                    CreateLegend(UsedColor, GetText(5938))
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Children =
                                                {
                                                    CreateBoundLabel(GetText(5970)),
                                                    CreateLegend(FreeColor, GetText(6024))
                                                }
                                            }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                VerticalOptions = LayoutOptions.StartAndExpand,
                                                Children =
                                                {
                                                    CreateBoundLabel(GetText(6056)),
                                                    CreateCaptionLabel(GetText(6100), GetText(5516))
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Children =
                                                {
                                                    CreateBoundLabel(GetText(6122)),
                                                    CreateCaptionLabel(GetText(6164), GetText(5516))
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            diskChart = CreateChart(150d);
            diskFrame = CreateFrame(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label { Text = GetText(6184) },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            diskChart,
                            new StackLayout
                            {
                                VerticalOptions = LayoutOptions.Center,
                                Spacing = 15d,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    CreateCaptionLabel(GetText(6196), GetText(6236)),
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                VerticalOptions = LayoutOptions.Center,
                                                Children =
                                                {
                                                    new StackLayout
                                                    {
                                                        Orientation = StackOrientation.Horizontal,
                                                        Children =
                                                        {
                                                            CreateBoundLabel(GetText(6252)),
                                                            new Label { Text = GetText(5484) }
                                                        }
                                                    },
                                                    CreateLegend(FirstSeriesColor, GetText(6294))
                                                }
                                            },
                                            new StackLayout
                                            {
                                                VerticalOptions = LayoutOptions.Center,
                                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                                Children =
                                                {
                                                    new StackLayout
                                                    {
                                                        Orientation = StackOrientation.Horizontal,
                                                        Children =
                                                        {
                                                            CreateBoundLabel(GetText(6314)),
                                                            new Label { Text = GetText(5484) }
                                                        }
                                                    },
                                                    CreateLegend(SecondSeriesColor, GetText(6358))
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
            Grid.SetColumn(diskFrame, 0);

            networkChart = CreateChart(150d);
            networkLabel = CreateBoundLabel(GetText(6504));
            networkFrame = CreateFrame(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label { Text = GetText(6380) },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            networkChart,
                            new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Spacing = 15d,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    CreateCaptionLabel(GetText(6398), GetText(6236)),
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        VerticalOptions = LayoutOptions.Center,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Vertical,
                                                VerticalOptions = LayoutOptions.Center,
                                                Children =
                                                {
                                                    CreateBoundLabel(GetText(6434)),
                                                    CreateLegend(FirstSeriesColor, GetText(6484))
                                                }
                                            },
                                            new StackLayout
                                            {
                                                VerticalOptions = LayoutOptions.Center,
                                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                                Children =
                                                {
                                                    networkLabel,
                                                    CreateLegend(SecondSeriesColor, GetText(6546))
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
            Grid.SetColumn(networkFrame, 1);

            refreshView.Content = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new Thickness(0d, 5d, 0d, 0d),
                            // The disk and network panels share a row, in the grid columns set above.
                            Children = { cpuFrame, memoryFrame, new Grid { Children = { diskFrame, networkFrame } } }
                        }
                    }
                }
            };

            Content = refreshView;
        }

        /// <summary>
        /// Binding paths pass through here as well as visible text, so a wrong table entry breaks
        /// bindings as well as wording.
        /// </summary>
        private static string GetText(int key)
        {
            return Localization.StringTable.GetString(key);
        }

        private static Frame CreateFrame(View content)
        {
            return new Frame
            {
                BorderColor = Color.LightGray,
                Padding = new Thickness(5d),
                HasShadow = false,
                Margin = new Thickness(10d, 5d, 10d, 0d),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = content
            };
        }

        private static ChartView CreateChart(double size)
        {
            return new ChartView
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = size,
                HeightRequest = size
            };
        }

        private static Label CreateBoundLabel(string path)
        {
            var label = new Label();
            // The path resolves against the inherited BindingContext, so the label stays empty
            // until a matching context is set.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private static Label CreateCaptionLabel(string text, string alignment)
        {
            // Both the alignment name and the looked-up font size are parsed like XAML attribute
            // strings, and an unrecognized value makes the converter throw while the page is being
            // built.
            return new Label
            {
                Text = text,
                HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(alignment),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(GetText(5530)),
                TextColor = Color.Gray
            };
        }

        private static StackLayout CreateLegend(Color color, string text)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new BoxView
                    {
                        WidthRequest = 10d,
                        HeightRequest = 10d,
                        BackgroundColor = color
                    },
                    CreateCaptionLabel(text, GetText(5516))
                }
            };
        }
    }
}
