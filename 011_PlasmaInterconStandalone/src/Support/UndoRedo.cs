using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PlasmaInterconStandalone
{
    // The undo and redo stacks of list snapshots and menu-field edits.
    public class UndoRedo
    {
        // Set while an undo or redo writes a menu field, so the field's setter records nothing.
        public static bool undoing = false;

        List<StackInfo> undoStack = new List<StackInfo>();
        List<StackInfo> redoStack = new List<StackInfo>();

        static List<Data> Copy(List<Data> data) => data.Select(d => d.Clone()).ToList();

        // Keeps uid when it is positive and not already taken (the step being modified may hold it);
        // otherwise gives one above every UID in the list and the header's MaxUID.
        public static int ValidateUID(List<Data> data, int uid = 0)
        {
            var all = data.Concat(data.SelectMany(d => d.SubEvents)).ToList();
            int holders = all.Count(d => d.UID == uid);
            if (uid > 0 && (holders == 0 || (holders == 1 && MainWindow.modifyClicked)))
                return uid;
            int max = all.Count == 0 ? 0 : all.Max(d => Math.Max(d.UID, d.MaxUID));
            if (data.Count > 0 && data[0].Type == Data.Shape.Header) data[0].MaxUID = max + 1;
            return max + 1;
        }

        void Push(List<StackInfo> stack, StackInfo info) => stack.Add(info);

        StackInfo Pop(List<StackInfo> stack)
        {
            if (stack.Count == 0) return new StackInfo();
            var info = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            return info;
        }

        public void SaveState(List<Data> data)
        {
            Push(undoStack, new StackInfo { UID = -1, Menu = MainWindow.Menu.Main, Data = Copy(data) });
            redoStack.Clear();
        }

        void SaveField(MainWindow.Menu menu, string property, object value, int uid)
        {
            Push(undoStack, new StackInfo { UID = uid, Menu = menu, Property = property, Value = value });
            redoStack.Clear();
        }

        public void SaveRapidState(string property, double value, int uid) => SaveField(MainWindow.Menu.Rapid, property, value, uid);
        public void SaveLineState(string property, double value, int uid) => SaveField(MainWindow.Menu.Line, property, value, uid);
        public void SaveCircState(string property, double value, int uid) => SaveField(MainWindow.Menu.CircFrame, property, value, uid);
        public void SaveRecState(string property, double value, int uid) => SaveField(MainWindow.Menu.RecFrame, property, value, uid);

        public StackInfo Undo(List<Data> data) => Pop(undoStack);
        public StackInfo Redo(List<Data> data) => Pop(redoStack);

        // A snapshot entry: the list it replaces goes on the other stack.
        public void AddToRedoStackAndUpdateValues(StackInfo info, List<Data> data) => Push(redoStack, new StackInfo { UID = -1, Menu = MainWindow.Menu.Main, Data = Copy(data) });
        public void AddToUndoStackAndUpdateValues(StackInfo info, List<Data> data)
        {
            if (data == null) AddToUndoStackAndUpdateValues(info);
            else Push(undoStack, new StackInfo { UID = -1, Menu = MainWindow.Menu.Main, Data = Copy(data) });
        }

        // A field entry: the open menu's current value goes on the other stack and the entry's
        // value is written back into the menu.
        public void AddToRedoStackAndUpdateValues(StackInfo info) => Swap(info, redoStack);
        public void AddToUndoStackAndUpdateValues(StackInfo info) => Swap(info, undoStack);

        void Swap(StackInfo info, List<StackInfo> other)
        {
            var menu = MainWindow.mainWindow.GetCurrentMenu();
            var prop = menu?.GetType().GetProperty(info.Property ?? "");
            if (prop == null) return;
            object current = prop.GetValue(menu);
            if (current is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out double v)) current = v;
            Push(other, new StackInfo { UID = info.UID, Menu = info.Menu, Property = info.Property, Value = current });
            undoing = true;
            try { prop.SetValue(menu, prop.PropertyType == typeof(string) ? Convert.ToString(info.Value) : info.Value); }
            finally { undoing = false; }
        }

        // Drops field entries of steps no longer in the list (menus left without accepting).
        public void RemoveUnusedItems()
        {
            var uids = new HashSet<int>(MainWindow.mainWindow.Context.DataSet.Select(d => d.UID));
            undoStack = undoStack.Where(i => i.Menu == MainWindow.Menu.Main || i.UID < 0 || uids.Contains(i.UID)).ToList();
            redoStack = redoStack.Where(i => i.Menu == MainWindow.Menu.Main || i.UID < 0 || uids.Contains(i.UID)).ToList();
        }

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
        }
    }
}
