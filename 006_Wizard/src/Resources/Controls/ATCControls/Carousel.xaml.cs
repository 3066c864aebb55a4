using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls.ATCControls
{
    /// <summary>
    /// Interaction logic for Carousel.xaml
    /// </summary>
    public partial class Carousel : UserControl, IWizardPage
    {
        private Data data;

        public Carousel()
        {
            InitializeComponent();
            CarouselXPOSInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            CarouselYPOSInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            CarouselZPOSInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            EngageSpeedInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            DisengageSpeedInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
        }

        public void Load(Data data)
        {
            this.data = data;
            SkipFirstCountCheckBox.IsChecked = data.ATCSetup.Carousel.SkipFirstCount;
            CarouselXPOSInput.Text = data.ATCSetup.Carousel.CarouselXPOS.ToString();
            CarouselYPOSInput.Text = data.ATCSetup.Carousel.CarouselYPOS.ToString();
            CarouselZPOSInput.Text = data.ATCSetup.Carousel.CarouselZPOS.ToString();
            EngageSpeedInput.Text = data.ATCSetup.Carousel.EngageSpeed.ToString();
            DisengageSpeedInput.Text = data.ATCSetup.Carousel.DisengageSpeed.ToString();
        }

        public void Refresh()
        {
        }

        public bool Save()
        {
            data.ATCSetup.Carousel.SkipFirstCount = SkipFirstCountCheckBox.IsChecked == true;
            data.ATCSetup.Carousel.CarouselXPOS = Convert.ToDouble(CarouselXPOSInput.Text);
            data.ATCSetup.Carousel.CarouselYPOS = Convert.ToDouble(CarouselYPOSInput.Text);
            data.ATCSetup.Carousel.CarouselZPOS = Convert.ToDouble(CarouselZPOSInput.Text);
            data.ATCSetup.Carousel.EngageSpeed = Convert.ToDouble(EngageSpeedInput.Text);
            data.ATCSetup.Carousel.DisengageSpeed = Convert.ToDouble(DisengageSpeedInput.Text);
            return true;
        }

        public void SetupCarouselSettings() => SkipFirstCountCheckBox.Visibility = Visibility.Visible;

        public void SetupSwingarmSettings() => SkipFirstCountCheckBox.Visibility = Visibility.Collapsed;
    }
}
