/*
 * Drives the editor's twelve function keys and Escape key as a menu system over the program's list
 * of events (Context.DataSet). Each menu method first calls RestoreScreen, which detaches the
 * clickList handlers, shows every button and closes the side views. The method then relabels the
 * keys, attaches fresh Click handlers and hides the keys it does not use. Shape menus load a
 * navigator view model either for a new event at the Placeholder row or, when modifyClicked is
 * set, for the event at currEvent. Cut, copy and paste share a clipboard stack of buffers, and
 * posting builds cutter-compensated output on a BackgroundWorker. The checking flag lets menus
 * load their view models while leaving the screen and buttons untouched.
 */
using PlasmaInterconStandalone.MessageBox;
using CncSkinning;
using Microsoft.Win32;
using Svg2Xaml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using NestingLibPort;

namespace PlasmaInterconStandalone
{
	/// <summary>
	///     Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow
	{
		void Cleanse_Buttons()
		{
			// Detaches every delegate in clickList from all thirteen keys. Removing a handler that
			// is not attached does nothing, so each key can be swept against every entry. Handlers
			// not in clickList stay attached.
			for (int i = 0; i < clickList.Count; i++)
			{
				EscapeButton.Click -= clickList[i];
				f1Button.Click -= clickList[i];
				f2Button.Click -= clickList[i];
				f3Button.Click -= clickList[i];
				f4Button.Click -= clickList[i];
				f5Button.Click -= clickList[i];
				f6Button.Click -= clickList[i];
				f7Button.Click -= clickList[i];
				f8Button.Click -= clickList[i];
				f9Button.Click -= clickList[i];
				f10Button.Click -= clickList[i];
				f11Button.Click -= clickList[i];
				f12Button.Click -= clickList[i];
			}
		}

		#region Menu Items

		/// <summary>
		///     Restore screen to original.
		/// </summary>
		void RestoreScreen()
		{
			// While checking is set the screen is left as is, so menu methods can load view models
			// without disturbing the current buttons or panels.
			if (checking)
			{
				return;
			}
			// Handlers must be detached before ShowAllButtons and before the caller attaches new
			// ones; otherwise a key would keep its previous menu's handler and fire both.
			Cleanse_Buttons();
			ShowAllButtons();
			RightColBord.BorderThickness = new Thickness(0.25, 0.25, 0, 0);
			navigator.CloseRightView();
			navigator.CloseLeftView();
			editor.RemoveUnusedItems();
			CloseTeachMode();
			Help.CloseHelp();
			CloseMathHelp(true);
			navigator.CloseSelectedViewModel();
			InstructionList.Visibility = Visibility.Visible;
		}

		/// <summary>
		///     Escape button click function.
		/// </summary>
		void EscapeButtonFunction(bool fromBack)
		{
			// Back inside a sub-menu only toggles between it and MathHelp and returns early, so
			// currMenu and modifyClicked are left unchanged.
			if (fromBack && subMenu != Menu.Main)
			{
				if (subMenu == Menu.MathHelp)
				{
					// Math help is closed with false here, whereas RestoreScreen passes true, and
					// help text is refreshed afterwards when help mode is on.
					CloseMathHelp(false);
					if (helpMode)
					{
						Help.HelpFunction();
					}
				}
				else
				{
					MathHelpMenu();
				}
				return;
			}
			RestoreScreen();
			if (redrawGraph && fromBack)
			{
				DisplayCommands();
			}
			if (fromBack && modifyClicked)
			{
				currMenu = Menu.Main;
				MainMenuShow();
			}
			else if (!(currMenu != Menu.Line && currMenu != Menu.Arc && currMenu != Menu.CircFrame && currMenu != Menu.RecFrame &&
					 currMenu != Menu.Rapid && currMenu != Menu.Group && currMenu != Menu.GroupEnd && currMenu != Menu.Repeat &&
					 currMenu != Menu.Rotate && currMenu != Menu.Mirror && currMenu != Menu.Nest && currMenu != Menu.Unmodifiable))
			{
				// Back from an editing menu discards unused items, renumbers and returns to the
				// Insert menu, so the user can pick another shape at the same place.
				if (fromBack)
				{
					editor.RemoveUnusedItems();
					InstructionNumberRecount();
					InsertMenu();
				}
				else
				{
					// Escape without Back runs the full math check and returns before
					// modifyClicked is cleared. While checking is already set it falls through
					// instead and clears the flag.
					if (!checking)
					{
						CheckAllMath(false, false);
						return;
					}
				}
			}
			else if (currMenu == Menu.New)
			{
				FileMenu();
			}
			else
			{
				currMenu = Menu.Main;
				MainMenuShow();
			}
			modifyClicked = false;
		}

		/// <summary>
		///     Rapid menu.
		/// </summary>
		void RapidMenu()
		{
			// The guard shared by the shape menus: with no file name, only a dialog is shown and
			// currMenu is not changed.
			if (string.IsNullOrEmpty(context.FileName))
			{
				RYOMessageBox message = new RYOMessageBox("Please Create or Load a File");
				message.ShowDialog();
			}
			else
			{
				CheckLicenseType();
				// Limits are checked only when creating a new event; editing an existing one with
				// modifyClicked set skips the check.
				if (!modifyClicked && !CheckLimitations())
				{
					return;
				}
				// currMenu is set before RestoreScreen, and RestoreScreen does not read it.
				currMenu = Menu.Rapid;
				RestoreScreen();
				if (modifyClicked)
				{
					// In this branch modifyClicked is always true, so the view model edits the
					// event at currEvent. The else branch differs only in passing false,
					// renumbering and labelling the Placeholder row.
					rapidMenu = navigator.LoadRapidMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
				}
				else
				{
					rapidMenu = navigator.LoadRapidMenuViewModel(Context.DataSet.ToList(), currEvent, false);
					InstructionNumberRecount();
					Placeholder.Text = Data.Shape.Rapid.ToString();
				}
				// During a check the view model is loaded but the keys keep their current
				// handlers.
				if (!checking) SetButtonsForRapidMenu();
			}
		}

		/// <summary>
		///     Line menu.
		/// </summary>
		void LineMenu()
		{
			// Same flow as RapidMenu, with Line view model and keys, plus a help refresh when help
			// mode is on and no check is running.
			if (string.IsNullOrEmpty(context.FileName))
			{
				RYOMessageBox message = new RYOMessageBox("Please Create or Load a File");
				message.ShowDialog();
			}
			else
			{
				CheckLicenseType();
				if (!modifyClicked && !CheckLimitations())
				{
					return;
				}
				currMenu = Menu.Line;
				RestoreScreen();
				if (modifyClicked)
				{
					lineMenu = navigator.LoadLineMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
				}
				else
				{
					lineMenu = navigator.LoadLineMenuViewModel(Context.DataSet.ToList(), currEvent, false);
					InstructionNumberRecount();
					Placeholder.Text = Data.Shape.Line.ToString();
				}
				if (!checking) SetButtonsForLineMenu();
				if (helpMode && !checking)
				{
					Help.HelpFunction();
				}
			}
		}

		/// <summary>
		///     Arc menu.
		/// </summary>
		void ArcMenu()
		{
			// Same flow as LineMenu for arcs.
			if (string.IsNullOrEmpty(context.FileName))
			{
				RYOMessageBox message = new RYOMessageBox("Please Create or Load a File");
				message.ShowDialog();
			}
			else
			{
				CheckLicenseType();
				if (!modifyClicked && !CheckLimitations())
				{
					return;
				}
				currMenu = Menu.Arc;
				RestoreScreen();
				if (modifyClicked)
				{
					arcMenu = navigator.LoadArcMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
				}
				else
				{
					arcMenu = navigator.LoadArcMenuViewModel(Context.DataSet.ToList(), currEvent, false);
					InstructionNumberRecount();
					Placeholder.Text = Data.Shape.Arc.ToString();
				}
				if (!checking) SetButtonsForArcMenu();
				if (helpMode && !checking)
				{
					Help.HelpFunction();
				}
			}
		}

		/// <summary>
		///     Circle Frame menu.
		/// </summary>
		void CircleMenu()
		{
			// Same flow as LineMenu for circular frames; the Placeholder label is a literal here
			// rather than an enum name.
			if (string.IsNullOrEmpty(context.FileName))
			{
				RYOMessageBox message = new RYOMessageBox("Please Create or Load a File");
				message.ShowDialog();
			}
			else
			{
				CheckLicenseType();
				if (!modifyClicked && !CheckLimitations())
				{
					return;
				}
				currMenu = Menu.CircFrame;
				RestoreScreen();
				if (modifyClicked)
				{
					circMenu = navigator.LoadCircFrameViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
				}
				else
				{
					circMenu = navigator.LoadCircFrameViewModel(Context.DataSet.ToList(), currEvent, false);
					InstructionNumberRecount();
					Placeholder.Text = "Circular Frame";
				}
				if (!checking) SetButtonsForCircFrameMenu();
				if (helpMode && !checking)
				{
					Help.HelpFunction();
				}
			}
		}

		/// <summary>
		///     Rect. Frame menu.
		/// </summary>
		void RectMenu()
		{
			// Same flow as CircleMenu for rectangular frames.
			if (string.IsNullOrEmpty(context.FileName))
			{
				RYOMessageBox message = new RYOMessageBox("Please Create or Load a File");
				message.ShowDialog();
			}
			else
			{
				CheckLicenseType();
				if (!modifyClicked && !CheckLimitations())
				{
					return;
				}
				currMenu = Menu.RecFrame;
				RestoreScreen();
				if (modifyClicked)
				{
					recMenu = navigator.LoadRecFrameViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
				}
				else
				{
					recMenu = navigator.LoadRecFrameViewModel(Context.DataSet.ToList(), currEvent, false);
					InstructionNumberRecount();
					Placeholder.Text = "Rect. Frame";
				}
				if (!checking) SetButtonsForRectFrameMenu();
				if (helpMode && !checking)
				{
					Help.HelpFunction();
				}
			}
		}

		/// <summary>
		///     Insert menu.
		/// </summary>
		void InsertMenu()
		{
			if (string.IsNullOrEmpty(context.FileName))
			{
				RYOMessageBox message = new RYOMessageBox("Please Create or Load a File");
				message.ShowDialog();
			}
			else
			{
				// Unlike the shape menus, Insert does not check the license or limits; those
				// checks run once a shape is picked.
				currMenu = Menu.Insert;
				RestoreScreen();
				navigator.LoadInsertMenu();
				UnselectAllEvents();
				int currentlySelectedEvent = currEvent;
				Placeholder.Text = "";
				Placeholder.FontColor = context.centroidBlueColor;
				Placeholder.BackgroundColor = context.Highlight;
				// This recolours the last row of DataSet before any Placeholder is added, so
				// DataSet must not be empty at this point.
				Context.DataSet[Context.DataSet.Count - 1].FontColor = context.centroidWhiteColor;
				Context.DataSet[Context.DataSet.Count - 1].BackgroundColor = context.centroidBlueColor;
				// The Placeholder is inserted only once. Returning here from a shape menu keeps
				// its existing position and only renumbers.
				if (!Context.DataSet.Contains(Placeholder))
				{
					// After the header (currEvent 0), or once insertingFromHeader is set, the
					// Placeholder goes after the selected row. Example: currEvent 0 puts it at
					// index 1. Otherwise it goes in front of the selection: currEvent 5 puts it at
					// index 5 and pushes the old row 5 to index 6.
					if (currentlySelectedEvent == 0 || insertingFromHeader)
					{
						Context.DataSet.Insert(currentlySelectedEvent + 1, Placeholder);
						// Setting the flag makes later inserts also land after currEvent until
						// MainMenuShow clears it.
						insertingFromHeader = true;
					}
					else
					{
						Context.DataSet.Insert(currentlySelectedEvent, Placeholder);
					}
					InstructionNumberRecount();
				}
				else
				{
					InstructionNumberRecount();
				}
				EscapeButtonContent.Text = "Back";
				EscapeButton.Click += EscapeButton_Click;
				f1ButtonContent.Text = "Rapid";
				f1Button.Click += Rapid_Click;
				f2ButtonContent.Text = "Line";
				f2Button.Click += Line_Click;
				f3ButtonContent.Text = "Arc";
				f3Button.Click += Arc_Click;
				f4ButtonContent.Text = "Circle";
				f4Button.Click += Circle_Click;
				f5ButtonContent.Text = "Rect.";
				f5Button.Click += Rect_Click;
				f6ButtonContent.Text = "Repeat";
				f6Button.Click += Repeat_Click;
				f7ButtonContent.Text = "Mirror";
				f7Button.Click += Mirror_Click;
				f8ButtonContent.Text = "Rotate";
				f8Button.Click += Rotate_Click;
				f9ButtonContent.Text = "Nest";
				f9Button.Click += Nest_Click;
				f10ButtonContent.Text = "DXF";
				f10Button.Click += DXF_Click;
				f11ButtonContent.Text = "SVG";
				f11Button.Click += SVG_Click;
				f12ButtonContent.Text = "POST";
				f12Button.Click += Post_Click;
				// The offset scales with the row index, e.g. currEvent 4 scrolls to offset 120.
				InstructionList.ScrollToVerticalOffset(currEvent * 30);
			}
		}

		/// <summary>
		///     Modify.
		/// </summary>
		void ModifyFunction()
		{
			// -1 means no event is selected, so nothing is modified.
			if (currEvent == -1)
			{
				return;
			}
			// The flag must be set before dispatch, because the shape menus read it to choose edit
			// mode and to skip the limit check. It stays set for any type the switch does not
			// handle.
			modifyClicked = true;
			switch (Context.DataSet[currEvent].Type)
			{
				case Data.Shape.Line:
					LineMenu();
					break;
				case Data.Shape.Arc:
					ArcMenu();
					break;
				case Data.Shape.Circ:
					CircleMenu();
					break;
				case Data.Shape.Rect:
					RectMenu();
					break;
				case Data.Shape.Header:
					HeaderMenu();
					break;
				case Data.Shape.Rapid:
					RapidMenu();
					break;
				case Data.Shape.EndProg:
					EndProgMenu();
					break;
				case Data.Shape.Group:
					GroupMenu();
					break;
				case Data.Shape.GroupEnd:
					GroupEndMenu();
					break;
				case Data.Shape.Repeat:
					RepeatMenu();
					break;
				case Data.Shape.Rotate:
					RotateMenu();
					break;
				case Data.Shape.Mirror:
					MirrorMenu();
					break;
				case Data.Shape.Nest:
					NestMenu();
					break;
				case Data.Shape.Unmodifiable:
					UnmodifiableMenu();
					break;
				default:
					break;
			}
		}

		/// <summary>
		///     Sub-Menu functions
		/// </summary>
		#region


		/// <summary>
		///     File menu.
		/// </summary>
		void FileMenu()
		{
			// Both Save and Save As keys are wired to Save_As_Click. Keys 6 to 12 are hidden,
			// which keeps their layout space because Visibility.Hidden is used.
			currMenu = Menu.File;
			RestoreScreen();
			EscapeButtonContent.Text = "Back";
			EscapeButton.Click += EscapeButton_Click;
			f1ButtonContent.Text = "New";
			f1Button.Click += New_Click;
			f2ButtonContent.Text = "Load";
			f2Button.Click += Load_Click;
			f3ButtonContent.Text = "Save";
			f3Button.Click += Save_As_Click;
			f4ButtonContent.Text = "Save As";
			f4Button.Click += Save_As_Click;
			f5ButtonContent.Text = "Export DXF";
			f5Button.Click += DXF_Export_Click;
			HideButton(f6Button);
			HideButton(f7Button);
			HideButton(f8Button);
			HideButton(f9Button);
			HideButton(f10Button);
			HideButton(f11Button);
			HideButton(f12Button);
		}

		/// <summary>
		///     Setup menu.
		/// </summary>
		void SetupMenu()
		{
			// The setup screen hides the instruction list and drops the left border, so the view
			// model fills the right column.
			RestoreScreen();
			mainWindow.InstructionList.Visibility = Visibility.Hidden;
			RightColBord.BorderThickness = new Thickness(0, 0.25, 0, 0);
			navigator.LoadSetupViewModel();
			currMenu = Menu.Setup;
			EscapeButtonContent.Text = "Back";
			EscapeButton.Click += EscapeButton_Click;
			f1ButtonContent.Text = "Restore Defaults";
			f1Button.Click += Restore_Default_Settings_Click;
			f2ButtonContent.Text = "Load Preset 1";
			f2Button.Click += Load_Preset_One_Click;
			f3ButtonContent.Text = "Load Preset 2";
			f3Button.Click += Load_Preset_Two_Click;
			f4ButtonContent.Text = "Save Preset 1";
			f4Button.Click += Save_Preset_One_Click;
			f5ButtonContent.Text = "Save Preset 2";
			f5Button.Click += Save_Preset_Two_Click;
			HideButton(f6Button);
			HideButton(f7Button);
			HideButton(f8Button);
			HideButton(f9Button);
			f10ButtonContent.Text = "Accept";
			f10Button.Click += Setup_Color_Accept_Click;
			HideButton(f11Button);
			HideButton(f12Button);
		}

		/// <summary>
		///     Setup menu.
		/// </summary>
		void PrefSetupMenu()
		{
			// Identical key layout to SetupMenu, and it also sets currMenu to Setup. It differs
			// only in the view model it loads and in Accept going to Setup_Accept_Click.
			RestoreScreen();
			mainWindow.InstructionList.Visibility = Visibility.Hidden;
			RightColBord.BorderThickness = new Thickness(0, 0.25, 0, 0);
			navigator.LoadPrefSetupViewModel();
			currMenu = Menu.Setup;
			EscapeButtonContent.Text = "Back";
			EscapeButton.Click += EscapeButton_Click;
			f1ButtonContent.Text = "Restore Defaults";
			f1Button.Click += Restore_Default_Settings_Click;
			f2ButtonContent.Text = "Load Preset 1";
			f2Button.Click += Load_Preset_One_Click;
			f3ButtonContent.Text = "Load Preset 2";
			f3Button.Click += Load_Preset_Two_Click;
			f4ButtonContent.Text = "Save Preset 1";
			f4Button.Click += Save_Preset_One_Click;
			f5ButtonContent.Text = "Save Preset 2";
			f5Button.Click += Save_Preset_Two_Click;
			HideButton(f6Button);
			HideButton(f7Button);
			HideButton(f8Button);
			HideButton(f9Button);
			f10ButtonContent.Text = "Accept";
			f10Button.Click += Setup_Accept_Click;
			HideButton(f11Button);
			HideButton(f12Button);
		}

		/// <summary>
		///     Main menu.
		/// </summary>
		void MainMenuShow()
		{
			// Returning to the main menu discards any pending Placeholder row and renumbers the
			// rest.
			Context.DataSet.Remove(Placeholder);
			InstructionNumberRecount();
			// When SelectEvent returns a nonzero result, the selection moves to the last event in
			// DataSet instead.
			int selectedEvents = SelectEvent(currEvent, true);
			if (selectedEvents != 0)
			{
				currEvent = Context.DataSet.Count - 1;
				UnselectAllEvents();
				SelectEvent(currEvent, true);
			}
			RestoreScreen();
			// devInsertingFromHeader keeps the after-selection insert mode alive across visits to
			// the main menu.
			if (!devInsertingFromHeader)
			{
				insertingFromHeader = false;
			}
			// Escape has no function on the main menu, so it is hidden.
			HideButton(EscapeButton);
			f1ButtonContent.Text = "File";
			f1Button.Click += File_Click;
			f2ButtonContent.Text = "Modify";
			f2Button.Click += Modify_Click;
			f3ButtonContent.Text = "Insert";
			f3Button.Click += Insert_Click;
			f4ButtonContent.Text = "Cut";
			f4Button.Click += Cut_Click;
			// The label counts stacked clipboard buffers, not items, e.g. two prior cuts or copies
			// show "Paste 2".
			if (clipboard.Count > 0)
				f5ButtonContent.Text = string.Format("Paste {0}", clipboard.Count);
			else
				f5ButtonContent.Text = "Paste";
			f5Button.Click += Paste_Click;
			f6ButtonContent.Text = "Copy";
			f6Button.Click += Copy_Click;
			f7ButtonContent.Text = "Group";
			f7Button.Click += Group_Click;
			f8ButtonContent.Text = "Graph";
			f8Button.Click += Graph_Click;
			f9ButtonContent.Text = "Setup";
			f9Button.Click += PrefSetup_Click;
			f10ButtonContent.Text = "POST";
			f10Button.Click += Post_Click;
			HideButton(f11Button);
			HideButton(f12Button);
		}

		/// <summary>
		///     New menu.
		/// </summary>
		void NewMenu()
		{
			// currMenu New is what sends a later Escape to FileMenu.
			currMenu = Menu.New;
			RestoreScreen();
			newMenu = navigator.LoadNewMenuViewModel();
			mainWindow.InstructionList.Visibility = Visibility.Hidden;
			RightColBord.BorderThickness = new Thickness(0, 0.25, 0, 0);
			EscapeButtonContent.Text = "Back";
			EscapeButton.Click += EscapeButton_Click;
			HideButton(f1Button);
			HideButton(f2Button);
			HideButton(f3Button);
			HideButton(f4Button);
			HideButton(f5Button);
			HideButton(f6Button);
			HideButton(f7Button);
			HideButton(f8Button);
			HideButton(f9Button);
			// ShowButton is redundant after RestoreScreen but harmless.
			ShowButton(f10Button);
			f10ButtonContent.Text = "Accept";
			f10Button.Click += New_Accept_Click;
			HideButton(f11Button);
			HideButton(f12Button);
		}

		/// <summary>
		///     Header menu.
		/// </summary>
		void HeaderMenu()
		{
			// The header is edited at index 0, so the selection is forced there whatever row was
			// chosen.
			currEvent = 0;
			currMenu = Menu.Header;
			RestoreScreen();
			headerMenu = navigator.LoadHeaderMenuViewModel(Context.DataSet.ToList());
			if (!checking)
			{
				EscapeButtonContent.Text = "Back";
				EscapeButton.Click += EscapeButton_Click;
				HideButton(f1Button);
				HideButton(f2Button);
				HideButton(f3Button);
				HideButton(f4Button);
				HideButton(f5Button);
				HideButton(f6Button);
				HideButton(f7Button);
				HideButton(f8Button);
				HideButton(f9Button);
				f10ButtonContent.Text = "Accept";
				f10Button.Click += Header_Accept_Click;
				HideButton(f11Button);
				HideButton(f12Button);
			}
		}

		/// <summary>
		///     Footer menu.
		/// </summary>
		void EndProgMenu()
		{
			// Loaded only through ModifyFunction for an EndProg event; the view model receives the
			// current list and index.
			currMenu = Menu.Footer;
			RestoreScreen();
			navigator.LoadEndProgViewModel(Context.DataSet.ToList(), currEvent);
			if (!checking)
			{
				EscapeButtonContent.Text = "Back";
				EscapeButton.Click += EscapeButton_Click;
				HideButton(f1Button);
				HideButton(f2Button);
				HideButton(f3Button);
				HideButton(f4Button);
				HideButton(f5Button);
				HideButton(f6Button);
				HideButton(f7Button);
				HideButton(f8Button);
				HideButton(f9Button);
				f10ButtonContent.Text = "Accept";
				f10Button.Click += Footer_Accept_Click;
				HideButton(f11Button);
				HideButton(f12Button);
			}
		}

		/// <summary>
		///     Group end menu.
		/// </summary>
		void GroupEndMenu()
		{
			// Same pattern as EndProgMenu for the marker that closes a group.
			currMenu = Menu.GroupEnd;
			RestoreScreen();
			navigator.LoadGroupEndViewModel(Context.DataSet.ToList(), currEvent);
			if (!checking)
			{
				EscapeButtonContent.Text = "Back";
				EscapeButton.Click += EscapeButton_Click;
				HideButton(f1Button);
				HideButton(f2Button);
				HideButton(f3Button);
				HideButton(f4Button);
				HideButton(f5Button);
				HideButton(f6Button);
				HideButton(f7Button);
				HideButton(f8Button);
				HideButton(f9Button);
				f10ButtonContent.Text = "Accept";
				f10Button.Click += GroupEnd_Accept_Click;
				HideButton(f11Button);
				HideButton(f12Button);
			}
		}

		/// <summary>
		///     Cut function.
		/// </summary>
		void CutFunction()
		{
			if (selectedData.Count > 0)
			{
				// A deep copy of the whole list is saved before anything is removed, so the cut
				// can be undone.
				editor.SaveState(Context.DataSet.Select(objEntity => objEntity.Clone()).ToList());

				// Cut items are cloned with their UIDs and group numbers unchanged; CopyFunction,
				// by contrast, reassigns both.
				Stack<Data> buffer = new Stack<Data>();
				foreach (int index in selectedData)
				{
					buffer.Push(Context.DataSet[index].Clone());
				}

				// Each cut or copy pushes one buffer, so the most recent one is pasted first.
				clipboard.Push(buffer);
				cuttingItems = true;

				// startRemoved and endRemoved span the event numbers that are removed. A collapsed
				// group extends the end to its hidden sub-events. Example: selected events 4 to 6
				// with a collapsed group at 6 whose sub-events are 7 to 9 gives 4 to 9.
				startRemoved = Context.DataSet[selectedData.Min].EventNumber;
				endRemoved = 0;
				foreach (int index in selectedData)
				{
					endRemoved = System.Math.Max(endRemoved, Context.DataSet[index].EventNumber);
					if (Context.DataSet[index].Type == Data.Shape.Group && Context.DataSet[index].Collapsed)
					{
						for (int i = 0; i < Context.DataSet[index].SubEvents.Count; i++)
						{
							endRemoved = System.Math.Max(endRemoved, Context.DataSet[index].SubEvents[i].EventNumber);
						}
					}
				}

				// Removal walks the selection backwards. With ascending indices, each RemoveAt
				// then leaves the lower pending indices valid; forward removal of 3 then 5 would
				// delete what was originally 6.
				foreach (int index in selectedData.Reverse())
				{
					Context.DataSet.RemoveAt(index);
				}
				if (currMenu == Menu.Main) f5ButtonContent.Text = string.Format("Paste {0}", clipboard.Count);
				dataModified = true;

				// The selection lands on the row that slid into the first removed slot.
				currEvent = selectedData.Min;
				InstructionNumberRecount();
				Cleanse_Buttons();
				// Handlers are detached before the full math check, and the selection is cleared
				// only after it runs.
				CheckAllMath(true, false);
				selectedData.Clear();

				SelectEvent(currEvent, true);
				HighlightEventOnGraph();
			}
		}

		/// <summary>
		///     Copy function.
		/// </summary>
		void CopyFunction()
		{
			if (selectedData.Count == 0)
			{
				return;
			}
			Stack<Data> buffer = new Stack<Data>();
			// A lone group selection copies the group's contents without the group markers.
			if (selectedData.Count == 1 && Context.DataSet[selectedData.Min].Type == Data.Shape.Group)
			{
				if (Context.DataSet[selectedData.Min].Collapsed)
				{
					// The loop stops one short of the last stored sub-event.
					for (int i = 0; i < Context.DataSet[selectedData.Min].SubEvents.Count - 1; i++)
					{
						Data clone = Context.DataSet[selectedData.Min].SubEvents[i].Clone();
						clone.UID = UndoRedo.ValidateUID(Context.DataSet.ToList());
						clone.GroupNumber = 0;
						buffer.Push(clone);
					}
				}
				else
				{
					// With the group expanded, rows after it are copied up to the first GroupEnd.
					// No bound is checked, so a GroupEnd must follow the group row.
					for (int i = selectedData.Min + 1; ; i++)
					{
						if (Context.DataSet[i].Type == Data.Shape.GroupEnd)
						{
							break;
						}
						Data clone = Context.DataSet[i].Clone();
						// Each clone gets a UID from UndoRedo.ValidateUID against the current list
						// and group number 0, so pasted copies stand outside any group.
						clone.UID = UndoRedo.ValidateUID(Context.DataSet.ToList());
						clone.GroupNumber = 0;
						buffer.Push(clone);
					}
				}
			}
			else
			{
				foreach (int index in selectedData)
				{
					// In a mixed selection, collapsed groups contribute their sub-events (minus
					// the last), while expanded Group and GroupEnd rows themselves are skipped.
					if (Context.DataSet[index].Type == Data.Shape.Group && Context.DataSet[index].Collapsed)
					{
						for (int i = 0; i < Context.DataSet[index].SubEvents.Count - 1; i++)
						{
							Data clone = Context.DataSet[index].SubEvents[i].Clone();
							clone.UID = UndoRedo.ValidateUID(Context.DataSet.ToList());
							clone.GroupNumber = 0;
							buffer.Push(clone);
						}
					}
					else if (Context.DataSet[index].Type != Data.Shape.Group && Context.DataSet[index].Type != Data.Shape.GroupEnd)
					{
						Data clone = Context.DataSet[index].Clone();
						clone.UID = UndoRedo.ValidateUID(Context.DataSet.ToList());
						clone.GroupNumber = 0;
						buffer.Push(clone);
					}
				}
			}
			clipboard.Push(buffer);
			if (currMenu == Menu.Main)
				f5ButtonContent.Text = string.Format("Paste {0}", clipboard.Count);
			// Unlike cut, copy leaves the list intact and moves the selection to the highest
			// selected index.
			currEvent = selectedData.Max;

			UnselectAllEvents();
			SelectEvent(currEvent, true);
		}

		/// <summary>
		///     Paste function.
		/// </summary>
		void PasteFunction()
		{
			if (clipboard.Count > 0)
			{
				if (!CheckLimitations())
				{
					return;
				}

				// Paste saves an undo snapshot just as cut does, before the list changes.
				editor.SaveState(Context.DataSet.Select(objEntity => objEntity.Clone()).ToList());

				// Enumerating a Stack yields items in pop order, so Reverse restores push order.
				// Pushed A, B, C enumerates as C, B, A and is reversed back to A, B, C.
				List<Data> insertions = clipboard.Pop().ToList();
				insertions.Reverse();
				StoreInDataSet(insertions);

				// The else binds to the inner if, so the label is updated only on the main menu.
				if (currMenu == Menu.Main)
					if (clipboard.Count > 0)
						f5ButtonContent.Text = string.Format("Paste {0}", clipboard.Count);
					else
						f5ButtonContent.Text = "Paste";
				dataModified = true;
				UnselectAllEvents();
				InstructionNumberRecount();
				Cleanse_Buttons();
				CheckAllMath(true, false);
				UnselectAllEvents();
				// Selects the insertions.Count rows ending at currEvent, e.g. 3 items with
				// currEvent 8 selects rows 6 to 8.
				SelectEventRange(currEvent - insertions.Count + 1, currEvent, true);
				HighlightEventOnGraph();
			}
			else
			{
				RYOMessageBox message = new RYOMessageBox("Clipboard is empty");
				message.ShowDialog();
			}
		}

		/// <summary>
		///     Post function.
		/// </summary>
		void PostFunction()
		{
			// Posting always checks limits, even for existing data, then runs a full math check
			// that must leave failed false.
			CheckLicenseType();

			if (!CheckLimitations())
			{
				return;
			}
			
			CheckAllMath(true, true);

			if (failed)
			{
				RYOMessageBox message = new RYOMessageBox("ERROR\nCould not post");
				message.ShowDialog();
				return;
			}
			RYOMessageBox message0 = new RYOMessageBox("Posting...", (int)MsgVals.ShowNone);
			// post starts as an empty Post so the completion handler always has an instance; the
			// worker replaces it.
			Post post = new Post();
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += (o, ea) =>
			{
				// Cutter compensation and output building run off the UI thread. This lambda
				// touches no controls, only the data and settings.
				CutterComp cutterComp = new CutterComp(Context.DataSet.ToList(), context.KerfWidth, context.SVGBezierCurveTolerance, context.CutterCompLookAhead, context.CutterCompGapTolerance);
				post = new Post(cutterComp.OffsetData, context, startup.LastFile);
			};
			// RunWorkerCompleted runs back on the UI thread, so it can close the dialog and
			// rebuild the menu; an exception from DoWork arrives in ea.Error.
			worker.RunWorkerCompleted += (o, ea) =>
			{
				message0.Close();
				Cleanse_Buttons();
				currMenu = Menu.Main;
				MainMenuShow();
				if (ea.Error != null)
				{
					RYOMessageBox errorMessage = new RYOMessageBox("ERROR\nCould not post");
					errorMessage.ShowDialog();
					return;
				}
				post.WriteToFile();
				// The output file is written first, then the program is saved through
				// SaveAsFunction.
				SaveAsFunction(null, "Save");
				if (m_skin.IsConstructed())
				{
					// The job path drops the last four characters of the header's file name and
					// adds ".cnc", e.g. "bracket.ext" becomes "ncFiles\bracket.cnc". The window is
					// then minimised.
					m_skin.job.Load("ncFiles\\" + Context.DataSet[0].FileName.Substring(0, Context.DataSet[0].FileName.Length - 4) + ".cnc", "C:\\cncm");
					WindowState = WindowState.Minimized;
				}
			};
			// The progress dialog is shown non-modally so the worker can be started right after
			// it.
			message0.Show();
			worker.RunWorkerAsync();
		}

		#endregion
		/// <summary>
		///     Explanatory methods (show/hide buttons)
		/// </summary>
		#region

		/// <summary>
		///     Hide a button.
		/// </summary>
		private void HideButton(Button button)
		{
			// Each key must sit inside a Viewbox inside a Border, or these casts throw. Hiding the
			// Border hides the key's frame as well.
			Viewbox viewBox = (Viewbox)button.Parent;
			Border border = (Border)viewBox.Parent;
			border.Visibility = Visibility.Hidden;
			button.Visibility = Visibility.Hidden;
		}

		/// <summary>
		///     Show a button.
		/// </summary>
		private void ShowButton(Button button)
		{
			Viewbox viewBox = (Viewbox)button.Parent;
			Border border = (Border)viewBox.Parent;
			border.Visibility = Visibility.Visible;
			button.Visibility = Visibility.Visible;
		}

		/// <summary>
		///     Show all buttons.
		/// </summary>
		void ShowAllButtons()
		{
			// RestoreScreen calls this so every menu starts from all keys visible and hides only
			// what it does not use.
			ShowButton(EscapeButton);
			ShowButton(f1Button);
			ShowButton(f2Button);
			ShowButton(f3Button);
			ShowButton(f4Button);
			ShowButton(f5Button);
			ShowButton(f6Button);
			ShowButton(f7Button);
			ShowButton(f8Button);
			ShowButton(f9Button);
			ShowButton(f10Button);
			ShowButton(f11Button);
			ShowButton(f12Button);
		}
		#endregion
		#endregion

	}
}
