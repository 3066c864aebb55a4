namespace PlasmaInterconStandalone.ViewModel
{
    public class NestingMenuViewModel : MainViewModel
    {
        double _sheetLength, _sheetWidth, _nestSpacing = .2;
        public double SheetLength { get => _sheetLength; set => Set(ref _sheetLength, value); }
        public double SheetWidth { get => _sheetWidth; set => Set(ref _sheetWidth, value); }
        public double NestSpacing { get => _nestSpacing; set => Set(ref _nestSpacing, value); }

        public NestingMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }
    }
}
