/*
 * Math-help menu; it only copies the calling model's colours and decimal places.
 */
namespace PlasmaInterconStandalone.ViewModel
{
    public class MathHelpMenuViewModel : MainViewModel
    {
        public MathHelpMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }
    }
}
