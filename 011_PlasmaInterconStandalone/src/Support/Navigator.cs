/*
 * Each shape Load method builds a new view model over the shared MainViewModel, assigns it to the
 * right-hand slot and returns it so the caller can keep working with it. The setup and preference
 * screens are not rebuilt: the same instances given to the constructor are reassigned, so their
 * state stays between openings. The Close methods empty a slot by setting it to null. Each view
 * model reaches the screen only through these context properties.
 */
using System.Collections.Generic;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    // Opens the menus: a shape menu goes on the right (RightSelectedViewModel), the insert menu on
    // the left, and the new-program and setup screens in the middle (SelectedViewModel). The
    // window's data templates pick each view model's view.
    internal partial class Navigator
    {
        readonly MainViewModel context;
        readonly SetupViewModel setupMenu;
        readonly PrefSetupViewModel prefSetupMenu;

        public Navigator(MainViewModel context, SetupViewModel setupMenu, PrefSetupViewModel prefSetupMenu)
        {
            this.context = context;
            this.setupMenu = setupMenu;
            this.prefSetupMenu = prefSetupMenu;
        }

        /// <summary>
        /// Sets vm and hands the same object back, so each Load method stays one expression that
        /// still returns its own view model type.
        /// </summary>
        T Right<T>(T vm) { context.RightSelectedViewModel = vm; return vm; }

        public RapidMenuViewModel LoadRapidMenuViewModel(List<Data> data, int i, bool modify) => Right(new RapidMenuViewModel(context, data, i, modify));
        public LineMenuViewModel LoadLineMenuViewModel(List<Data> data, int i, bool modify) => Right(new LineMenuViewModel(context, data, i, modify));
        public ArcMenuViewModel LoadArcMenuViewModel(List<Data> data, int i, bool modify) => Right(new ArcMenuViewModel(context, data, i, modify));
        public CircFrameViewModel LoadCircFrameViewModel(List<Data> data, int i, bool modify) => Right(new CircFrameViewModel(context, data, i, modify));
        public RecFrameViewModel LoadRecFrameViewModel(List<Data> data, int i, bool modify) => Right(new RecFrameViewModel(context, data, i, modify));
        /// <summary>
        /// The header is opened at index 0 and in modify mode, whatever list is passed.
        /// </summary>
        public HeaderMenuViewModel LoadHeaderMenuViewModel(List<Data> data) => Right(new HeaderMenuViewModel(context, data, 0, true));
        public EndProgViewModel LoadEndProgViewModel(List<Data> data, int i) => Right(new EndProgViewModel(context, data, i));
        public GroupEndViewModel LoadGroupEndViewModel(List<Data> data, int i) => Right(new GroupEndViewModel(context, data, i));

        /// <summary>
        /// Unlike the other slots, the left slot gets a view rather than a view model, bound
        /// directly to the main context.
        /// </summary>
        public void LoadInsertMenu() => context.LeftSelectedViewModel = new View.InsertMenuView { DataContext = context };
        public NewMenuViewModel LoadNewMenuViewModel() { var vm = new NewMenuViewModel(context); context.SelectedViewModel = vm; return vm; }
        public void LoadSetupViewModel() => context.SelectedViewModel = setupMenu;
        public void LoadPrefSetupViewModel() => context.SelectedViewModel = prefSetupMenu;

        public void CloseRightView() => context.RightSelectedViewModel = null;
        public void CloseLeftView() => context.LeftSelectedViewModel = null;
        public void CloseSelectedViewModel() => context.SelectedViewModel = null;
    }
}
