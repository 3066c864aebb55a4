/*
 * Backs the DXF/SVG preferences menu with seven commands, each changing one import setting
 * inherited from MainViewModel. Each command property builds its RelayCommand on first read and
 * returns that same instance afterward. The command parameter is ignored, and CanExecuteCommand
 * decides whether the command is enabled. Lead types step through a fixed cycle, lead directions
 * flip between CW and CCW, and the kerf, sheet and apply-on-import flags are inverted.
 */
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Windows.Controls;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.ViewModel {
    internal class DXFSVGPreferencesMenuViewModel : MainViewModel {
        #region Commands
        private ICommand _leadInTypeCommand;
        public ICommand LeadInTypeCommand {
            get {
                // The first get stores the command, so every binding shares one instance and later
                // reads skip the allocation.
                if (_leadInTypeCommand == null) {
                    _leadInTypeCommand = new Commands.RelayCommand(param => LeadInTypeClick(), param => CanExecuteCommand());
                }
                return _leadInTypeCommand;
            }
        }

        private ICommand _leadInDirCommand;
        public ICommand LeadInDirCommand {
            get {
                if (_leadInDirCommand == null) {
                    _leadInDirCommand = new RelayCommand(param => LeadInDirClick(), param => CanExecuteCommand());
                }
                return _leadInDirCommand;
            }
        }

        private ICommand _leadOutTypeCommand;
        public ICommand LeadOutTypeCommand {
            get {
                if (_leadOutTypeCommand == null) {
                    _leadOutTypeCommand = new Commands.RelayCommand(param => LeadOutTypeClick(), param => CanExecuteCommand());
                }
                return _leadOutTypeCommand;
            }
        }

        private ICommand _leadOutDirCommand;
        public ICommand LeadOutDirCommand {
            get {
                if (_leadOutDirCommand == null) {
                    _leadOutDirCommand = new RelayCommand(param => LeadOutDirClick(), param => CanExecuteCommand());
                }
                return _leadOutDirCommand;
            }
        }

        private ICommand _assignKerfCommand;
        public ICommand AssignKerfCommand {
            get {
                if (_assignKerfCommand == null) {
                    _assignKerfCommand = new RelayCommand(param => AssignKerfClick(), param => CanExecuteCommand());
                }
                return _assignKerfCommand;
            }
        }

        private ICommand _sheetIncludedCommand;
        public ICommand SheetIncludedCommand {
            get {
                if (_sheetIncludedCommand == null) {
                    _sheetIncludedCommand = new RelayCommand(param => SheetIncludedClick(), param => CanExecuteCommand());
                }
                return _sheetIncludedCommand;
            }
        }

        private ICommand _applyOnImportCommand;
        public ICommand ApplyOnImportCommand {
            get {
                if (_applyOnImportCommand == null) {
                    _applyOnImportCommand = new RelayCommand(param => ApplyOnImportClick(), param => CanExecuteCommand());
                }
                return _applyOnImportCommand;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Steps the lead-in type through None, Arc, Tangent Line and Perp. Line, then back to
        /// None; for example, a click while on Arc selects TangentLine.
        /// </summary>
        private void LeadInTypeClick() {
            switch (DXFLeadInType) {
                case Constants.LeadType.None:
                    DXFLeadInType = Constants.LeadType.Arc;
                    break;
                case Constants.LeadType.Arc:
                    DXFLeadInType = Constants.LeadType.TangentLine;
                    break;
                case Constants.LeadType.TangentLine:
                    DXFLeadInType = Constants.LeadType.PerpLine;
                    break;
                case Constants.LeadType.PerpLine:
                // Default shares the PerpLine branch, so a value outside the enum resets to None
                // instead of getting stuck.
                default:
                    DXFLeadInType = Constants.LeadType.None;
                    break;
            }
        }

        /// <summary>
        /// Uses the same cycle order as LeadInTypeClick, applied to the lead-out type.
        /// </summary>
        private void LeadOutTypeClick() {
            switch (DXFLeadOutType) {
                case Constants.LeadType.None:
                    DXFLeadOutType = Constants.LeadType.Arc;
                    break;
                case Constants.LeadType.Arc:
                    DXFLeadOutType = Constants.LeadType.TangentLine;
                    break;
                case Constants.LeadType.TangentLine:
                    DXFLeadOutType = Constants.LeadType.PerpLine;
                    break;
                case Constants.LeadType.PerpLine:
                default:
                    DXFLeadOutType = Constants.LeadType.None;
                    break;
            }
        }

        private void LeadInDirClick() {
            // Anything that is not CW becomes CW, so the setting only alternates between the two
            // named directions.
            if (DXFLeadInDir == Constants.Direction.CW) {
                DXFLeadInDir = Constants.Direction.CCW;
            }
            else {
                DXFLeadInDir = Constants.Direction.CW;
            }
        }

        private void LeadOutDirClick() {
            // Same toggle as LeadInDirClick, applied to the lead-out direction.
            if (DXFLeadOutDir == Constants.Direction.CW) {
                DXFLeadOutDir = Constants.Direction.CCW;
            }
            else {
                DXFLeadOutDir = Constants.Direction.CW;
            }
        }

        private void AssignKerfClick() {
            // Each of these three handlers inverts its flag, so one click turns the setting on and
            // the next turns it off.
            DXFAutoAssignKerf = !DXFAutoAssignKerf;
        }

        private void SheetIncludedClick() {
            DXFSheetIncluded = !DXFSheetIncluded;
        }

        private void ApplyOnImportClick() {
            DXFApplyOnImport = !DXFApplyOnImport;
        }
        #endregion
    }
}
