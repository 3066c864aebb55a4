/*
 * Holds three visibility flags for WPF binding and derives two combined ones, mill and lathe
 * parameter visibility. Each combined value is Visible only when its machine flag and
 * ParameterVisibility are both Visible. Setters raise change events for the combined names too,
 * since those have no setters of their own.
 */
using System.ComponentModel;
using System.Windows;

namespace Wizard
{
    class ParmVisibility : INotifyPropertyChanged
    {
        #region -- Field Declarations --
        private Visibility _parameterVisibility, _millVisibility, _latheVisibility;
        #endregion

        #region -- Events --
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        #endregion

        #region -- Public Properties --
        public Visibility ParameterVisibility
        {
            get { return _parameterVisibility; }
            set
            {
                _parameterVisibility = value;
                // ParameterVisibility feeds both combined properties, so bindings to both must be
                // told to refresh.
                OnPropertyChanged("ParameterVisibility");
                OnPropertyChanged("MillParmVisibility");
                OnPropertyChanged("LatheParmVisibility");
            }
        }
        public Visibility MillVisibility
        {
            get { return _millVisibility; }
            set
            {
                _millVisibility = value;
                OnPropertyChanged("MillVisibility");
                OnPropertyChanged("MillParmVisibility");
            }
        }

        public Visibility LatheVisibility
        {
            get { return _latheVisibility; }
            set
            {
                _latheVisibility = value;
                OnPropertyChanged("LatheVisibility");
                OnPropertyChanged("LatheParmVisibility");
            }
        }

        public Visibility MillParmVisibility
        {
            get
            {
                // For example, MillVisibility Visible with ParameterVisibility Hidden gives
                // Collapsed, not Hidden.
                if (MillVisibility == Visibility.Visible && ParameterVisibility == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public Visibility LatheParmVisibility
        {
            get
            {
                if (LatheVisibility == Visibility.Visible && ParameterVisibility == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        #endregion
    }
}
