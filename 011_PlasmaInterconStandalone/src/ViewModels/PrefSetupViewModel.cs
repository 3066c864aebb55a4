namespace PlasmaInterconStandalone.ViewModel
{
    // The preferences screen: the settings of MainViewModel, and the decimal places as text.
    public class PrefSetupViewModel : MainViewModel
    {
        string _decPlaceAcc = ".0000";
        public string DecPlaceAcc { get => _decPlaceAcc; set => Set(ref _decPlaceAcc, value); }
    }
}
