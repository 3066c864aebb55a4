using System.Collections.Generic;

namespace PlasmaInterconStandalone
{
    // One undo or redo entry: a snapshot of the whole list (Menu.Main), or one field of the menu
    // of step UID. UID -2 marks an empty stack.
    public class StackInfo
    {
        public int UID { get; set; } = -2;
        public MainWindow.Menu Menu { get; set; }
        public List<Data> Data { get; set; }
        public string Property { get; set; }
        public object Value { get; set; }
    }
}
