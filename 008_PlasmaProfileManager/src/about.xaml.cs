/*
 * Shows an About window styled and placed from shared application state. When skip is false, the
 * constructor stores the data object, aligns the window to the main skin's right edge, and applies
 * its colors. It then adds an SVG picture and an icon behind the other grid content, and fills the
 * build label. Closing the window clears a static flag on MainWindow.
 */
using Svg2Xaml;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace PlasmaProfileManager
{

    /// <summary>
    /// Логика взаимодействия для about.xaml
    /// </summary>
    public partial class About : Window
    {
        /// <summary>
        /// Holds the color settings as hex digits without a leading '#'; it is assigned only when
        /// skip is false.
        /// </summary>
        public Data data;

        public About(Data data,bool skip)
        {
            InitializeComponent();

            // With skip true, only the XAML components are created: data stays null, and no
            // colors, images, position or build text are set.
            if (skip == false)
            {
                // Must be assigned before LoadColors, which reads every color from it.
                this.data = data;
                SetWindowLocation();
                LoadColors();

                string linkimage = "crazy_cnc_squirrel.svg";
                System.Windows.Controls.Image img = null;

                // Any failure while opening or parsing the SVG is caught and discarded, so img
                // stays null and nothing is added.
                try
                {
                    img = new System.Windows.Controls.Image
                    {
                        Source = SvgReader.Load(new StreamReader(linkimage).BaseStream),
                    };
                    img.Width = 250;
                    img.Height = 200;
                }
                catch (Exception e)
                {
                    e.ToString();
                }

                if (img != null)
                {
                    // A Z index of -1 draws the picture behind the grid's other children.
                    Panel.SetZIndex(img, -1);
                    IconGrid.Children.Add(img);
                }

                linkimage = "C:\\cncm\\profile.ico";
                System.Windows.Controls.Image img2 = new System.Windows.Controls.Image();
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(linkimage);
                image.EndInit();
                img2.Source = image;
                img2.Width = 65;
                img2.Height = 65;
                img2.Name = "icon";
                img2.Stretch = Stretch.UniformToFill;
                img2.Margin = new Thickness(0, 0, 0, 20);
                Grid.SetRow(img2, 0);
                Grid.SetColumn(img2, 0);
                Panel.SetZIndex(img2, -1);
                InfoIconGrid.Children.Add(img2);
                Branch version = new Branch();
                branchLabel.Content = "BUILD INFORMATION: " + version.REPO_VERSION;
            }
        }

        public void LoadColors()
        {
            // A '#' prefix is added to each stored value, so "FFFFFF" becomes "#FFFFFF", which
            // converts to a white brush.
            verisonLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.HeadlineFontColor}");
            copyrightLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.HeadlineFontColor}");
            webLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.HeadlineFontColor}");
            fullverisonLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.HeadlineFontColor}");
            branchLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.HeadlineFontColor}");
            lineLabel.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.DivisionColor}");
            this.Background = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.BackgroundColor}");
            this.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString($"#{data.DivisionColor}");
        }

        public void SetWindowLocation()
        {
            MainWindow.m_skin.state.GetScreenPosition(out int current_x, out int current_y);
            MainWindow.m_skin.state.GetScreenSize(out int width, out int height);
            MainWindow.m_skin.state.GetMonitorSize(out int monitor_width, out int monitot_height);

            // This right-aligns the window with the skin: with x 100, skin width 800 and window
            // width 400, Left is 500.
            Left = current_x+width-this.Width;
            Top = 65;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close and resets the static MainWindow.aboutmenuOpened flag.
            MainWindow.aboutmenuOpened = false;
        }
    }
}
