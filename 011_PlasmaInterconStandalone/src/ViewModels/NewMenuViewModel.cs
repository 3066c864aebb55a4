namespace PlasmaInterconStandalone.ViewModel
{
    public class NewMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Starts empty, never null, so a bound text box always has a string.
        /// </summary>
        string _jobName = "";
        public string JobName { get => _jobName; set => Set(ref _jobName, value); }

        public NewMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }
    }
}
