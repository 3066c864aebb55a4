/*
 * Rewrites the virtual control panel's XML files to match the wizard's machine settings. It first
 * picks a skin in options.xml, then edits that skin's button layout and saves it back. Save is the
 * only entry point that writes files. It loads each file into the shared static xml document, and
 * every Parse helper except ParsePlcInfo walks the direct children of that document's root, so a
 * file must be loaded before the helpers run and saved after them. Button slots are found by their
 * row and column attributes and replaced by new elements that copy the layout attributes and carry
 * a new button name as text; for lathes, a jog change also edits that button's own XML under
 * resources\vcp\Buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows;
using Wizard.Utility;

namespace Wizard.Vcp
{
    /// <summary>
    /// All state is static, and nothing in this class resets plus_done, minus_done, removed or
    /// lathe_4th_axis, so their values carry over from one Save to the next for the life of the
    /// process.
    /// </summary>
    public class Vcp
    {
        #region Variables
        /// <summary>
        /// Skin file paths are relative, so they resolve against the process's current directory;
        /// the folder part of skin_mill_dir also gives VCPSkinComboBoxItems the skins folder it
        /// lists.
        /// </summary>
        static string skin_lathe_dir = @".\resources\vcp\skins\acorn_lathe_vcp_skin.vcp";
        static string skin_mill_dir = @".\resources\vcp\skins\acorn_mill_vcp_skin.vcp";
        static string skin_router_dir = @".\resources\vcp\skins\acorn_router_vcp_skin.vcp";
        static string skin_plasma_dir = @".\resources\vcp\skins\acorn_plasma_vcp_skin.vcp";

        /// <summary>
        /// Files edited when XYJogging is on without CustomPLC; there is no lathe entry, and Save's
        /// diagonal branch loads skin_lathe_dir for lathes instead.
        /// </summary>
        static string skin_diagonal_mill_dir = @".\resources\vcp\skins\acorn_mill_vcp_diagonal_skin.vcp";
        static string skin_diagonal_router_dir = @".\resources\vcp\skins\acorn_router_vcp_diagonal_skin.vcp";
        static string skin_diagonal_plasma_dir = @".\resources\vcp\skins\acorn_plasma_vcp_diagonal_skin.vcp";

        /// <summary>
        /// Holds the VcpOption entries; Save rewrites its skin option before it edits any skin
        /// file.
        /// </summary>
        static string options = @".\resources\vcp\options.xml";

        /// <summary>
        /// Values written into the Skin option by ParseOptions; the default and diagonal names
        /// match the file names of the paths above without .vcp, so the selected skin is the file
        /// Save then edits.
        /// </summary>
        static string mill_default_skin = "acorn_mill_vcp_skin";
        static string mill_legacy_skin = "acorn_mill_vcp_legacy_skin";
        static string mill_diagonal_skin = "acorn_mill_vcp_diagonal_skin";

        static string router_default_skin = "acorn_router_vcp_skin";
        static string router_diagonal_skin = "acorn_router_vcp_diagonal_skin";

        static string plasma_default_skin = "acorn_plasma_vcp_skin";
        static string plasma_diagonal_skin = "acorn_plasma_vcp_diagonal_skin";

        static string lathe_default_skin = "acorn_lathe_vcp_skin";
        static string lathe_legacy_skin = "acorn_lathe_vcp_legacy_skin";
        static string lathe_diagonal_skin = "acorn_lathe_vcp_diagonal_skin";


        /// <summary>
        /// Set to true when a lathe gets a 4th-axis plus button at column 2; while it is false on a
        /// machine that is not a mill, ParseButton may insert new 4th-axis buttons at rows 7 and 9.
        /// </summary>
        private static bool lathe_4th_axis = false;
        /// <summary>
        /// Filled by Load with "None" followed by each readable mfunc file name; Load only appends,
        /// so a second call adds the entries again.
        /// </summary>
        public static List<string> MFuncComboBoxItems = new List<string>();
        /// <summary>
        /// The skin files under resources\vcp\skins, by name in sorted order, so a stored
        /// VCPSkinIndex keeps pointing at the same skin.
        /// </summary>
        public static List<string> VCPSkinComboBoxItems
        {
            get
            {
                // All machine types share this one list, because the folder is always the skins
                // folder taken from skin_mill_dir.
                string dir = Path.GetDirectoryName(skin_mill_dir);
                if (!Directory.Exists(dir))
                    return new List<string>();
                List<string> names = Directory.GetFiles(dir, "*.vcp").Select(Path.GetFileNameWithoutExtension).ToList();
                // Ordinal sort compares char codes, so the order does not depend on culture; for
                // example "acorn_lathe_vcp_skin" comes before "acorn_mill_vcp_skin".
                names.Sort(StringComparer.Ordinal);
                return names;
            }
        }
        /// <summary>
        /// Highest mfunc number Load checks; the loop bound is inclusive, so 101 names are tried,
        /// from mfunc0.mac to mfunc100.mac.
        /// </summary>
        private static int macro_num = 100;

        /// <summary>
        /// One-shot guards for the 4th-axis buttons ParseButton inserts at rows 7 and 9; once set
        /// they stay set, so each of those insertions happens at most once per process.
        /// </summary>
        private static bool plus_done = false;
        private static bool minus_done = false;
        /// <summary>
        /// Starts true and is cleared the first time ParseButton replaces a 4th-axis plus button at
        /// row 7, column 2; while it is true, ParseButton inserts 4th-axis buttons next to the
        /// nodes at (7,4) and (8,5).
        /// </summary>
        private static bool removed = true;

        /// <summary>
        /// The XML DOM of the vcp_xml_doc file, we want to search and talk to this instead of the actual file
        /// </summary>
        private static XmlDocument xml;

        /// <summary>
        /// Skin style passed to ParseOptions, which maps each value to a skin name per machine
        /// type.
        /// </summary>
        enum Skins
        {
            Defualt,
            Legacy,
            Diaganal
        }

        /// <summary>
        /// Bit mask of the lathe slots already rewritten in the current SwapLatheOrientation pass;
        /// SwapLathe explains which bit stands for which slot.
        /// </summary>
        private static int lathe_axes = 0;
        
        #endregion

        #region Public Functions
        /// <summary>
        /// Builds the M-function list with "None" first, then each mfunc&lt;i&gt;.mac that
        /// FileOps.TryReadFile returns non-null for, in number order. For example, if only
        /// mfunc3.mac and mfunc50.mac can be read, the list is None, mfunc3.mac, mfunc50.mac.
        /// </summary>
        public static void Load()
        {
            MFuncComboBoxItems.Add("None");
            for (int i = 0; i <= macro_num; i++)
            {
                List<string> l;

                l = FileOps.TryReadFile("mfunc" + i + ".mac", true);

                if (l != null)
                    MFuncComboBoxItems.Add("mfunc" + i + ".mac");
            }
        }

        /// <summary>
        /// Chooses the skin style from two wizard flags: neither set gives default, XYJogging alone
        /// gives diagonal, CustomPLC alone gives legacy, and with both set no file is touched. Only
        /// the default and diagonal branches go on to edit a skin file; the legacy branch rewrites
        /// options.xml alone.
        /// </summary>
        public static void Save()
        {
            // A fresh document on each call; it is the shared xml that every Parse helper reads,
            // so no helper may run before one of the loads below.
            xml = new XmlDocument();
            if (!MainWindow.wizardSettings.CustomPLC && !MainWindow.wizardSettings.XYJogging)
            {

                // Make sure the default skin is selected and saved
                try
                { 
                    // Only DirectoryNotFoundException is caught and shown; other load errors, such
                    // as a missing file or malformed XML, propagate out of Save.
                    xml.Load(options);
                }
                catch (DirectoryNotFoundException e)
                {
                    MessageBox.Show(e.Message);
                }

                // The skin option is rewritten in memory and saved to options.xml before the same
                // xml object is reloaded with a skin file, so that change must be saved first or
                // it is lost.
                SwapSkins(Skins.Defualt); 
                xml.Save(options); // Save it to overwrite the current skin with the default

                try
                {
                    // Loads the default skin file for the machine type; from here on the document
                    // holds button nodes instead of options.
                    if (MainWindow.mainWindow.IsMill)
                        xml.Load(skin_mill_dir);
                    else if (MainWindow.mainWindow.IsLathe)
                        xml.Load(skin_lathe_dir);
                    else if (MainWindow.mainWindow.IsRouter)
                        xml.Load(skin_router_dir);
                    else if (MainWindow.mainWindow.IsPlasma)
                        xml.Load(skin_plasma_dir);
                }
                catch (DirectoryNotFoundException e)
                {
                    MessageBox.Show(e.Message);
                }

                // Order matters: SaveAxis writes jog buttons, and SwapM55andAxesPair can then
                // remove the 4th-axis buttons at column 2 when axes are paired.
                // SwapLatheOrientation runs last and only for lathes.
                SaveAxis();
                SwapM55andAxesPair();
                if (MainWindow.mainWindow.IsLathe)
                    SwapLatheOrientation();

                // Writes the edited document back over the same skin file it was loaded from.
                if (MainWindow.mainWindow.IsMill)
                    xml.Save(skin_mill_dir);
                else if (MainWindow.mainWindow.IsLathe)
                    xml.Save(skin_lathe_dir);
                else if (MainWindow.mainWindow.IsRouter)
                    xml.Save(skin_router_dir);
                else if (MainWindow.mainWindow.IsPlasma) 
                    // Save plasma
                    ;
            }

            else if(!MainWindow.wizardSettings.CustomPLC && MainWindow.wizardSettings.XYJogging)
            {
                // Make sure the Diaganal skin is selected and saved
                try
                {
                    xml.Load(options);
                }
                catch (DirectoryNotFoundException e)
                {
                    MessageBox.Show(e.Message);
                }

                // The diagonal style is selected here, but for a lathe ParseOptions writes
                // lathe_default_skin, which matches the non-diagonal lathe file loaded below.
                SwapSkins(Skins.Diaganal);
                xml.Save(options); // Save it to overwrite the current skin with the diagonal

                try
                {
                    // A lathe loads and later saves skin_lathe_dir, just as in the default branch;
                    // the other machine types use their diagonal files.
                    if(MainWindow.mainWindow.IsMill)
                        xml.Load(skin_diagonal_mill_dir);
                    else if (MainWindow.mainWindow.IsLathe)
                        xml.Load(skin_lathe_dir);
                    else if(MainWindow.mainWindow.IsRouter)
                        xml.Load(skin_diagonal_router_dir);
                    else if(MainWindow.mainWindow.IsPlasma)
                        xml.Load(skin_diagonal_plasma_dir);
                }
                catch (DirectoryNotFoundException e)
                {
                    MessageBox.Show(e.Message);
                }

                // Same edit order as in the default branch, applied to the diagonal skin file.
                SaveAxis();
                SwapM55andAxesPair();
                if (MainWindow.mainWindow.IsLathe)
                    SwapLatheOrientation();

                if (MainWindow.mainWindow.IsMill)
                    xml.Save(skin_diagonal_mill_dir);
                else if (MainWindow.mainWindow.IsLathe)
                    xml.Save(skin_lathe_dir);
                else if (MainWindow.mainWindow.IsRouter)
                    xml.Save(skin_diagonal_router_dir);
                else if (MainWindow.mainWindow.IsPlasma)
                    // Save plasma
                    ;   
            }

            else if (MainWindow.wizardSettings.CustomPLC && !MainWindow.wizardSettings.XYJogging)
            {
                // Make sure the Legacy skin is selected and saved
                try
                {
                    xml.Load(options);
                }
                catch (DirectoryNotFoundException e)
                {
                    MessageBox.Show(e.Message);
                }

                // Legacy only changes which skin options.xml names; no skin file is loaded or
                // edited in this branch.
                SwapSkins(Skins.Legacy);
                xml.Save(options); // Save it to overwrite the current skin with the Legacy
            }
        }
        #endregion Public Functions

        #region Lathe
        /// <summary>
        /// Rewrites the four lathe jog slots to suit the orientation read from X_ORIENTATION_PARM.
        /// Any value other than the four handled leaves the slots as they are.
        /// </summary>
        private static void SwapLatheOrientation()
        {
            // Must happen before the ParseLatheAxes calls; bits left over from an earlier save
            // would otherwise block every slot.
            lathe_axes = 0;
            //          XSign   ZSign
            // FRONT      +      -
            // REAR       -      +
            if( (int)GeneralUtils.GetParameterValue(CNC12Parameters.X_ORIENTATION_PARM) == 9) //rear vertical
            {
                //  z positive vertical
                ParseLatheAxes(true, true, 'Z', '+');

                // x positive left vertical
                ParseLatheAxes(true, true, 'X', '+');

                // x negative left vertical 
                ParseLatheAxes(true, true, 'X', '-');

                // z negative vertical 
                ParseLatheAxes(true, true, 'Z', '-');
            }
            else if ((int)GeneralUtils.GetParameterValue(CNC12Parameters.X_ORIENTATION_PARM) == 8) //front vertical
            {
                // Front vertical trace: the four calls give z_positive_vertical, x_negative,
                // x_positive and z_negative_vertical in that order, each name going to the first
                // slot in document order whose bit is still clear.
                ParseLatheAxes(false, true, 'Z', '+');
                // front x negative
                ParseLatheAxes(false, true, 'X', '-');
                // front x positive
                ParseLatheAxes(false, true, 'X', '+');
                ParseLatheAxes(false, true, 'Z', '-');
            }
            else if ((int)GeneralUtils.GetParameterValue(CNC12Parameters.X_ORIENTATION_PARM) == 1) //rear horizontal
            {
                // Rear horizontal trace: the calls give x_negative_front_mount, lathe_z_negative,
                // lathe_z_positive and x_positive_front_mount.
                ParseLatheAxes(true, false, 'X', '-');
                ParseLatheAxes(true, false, 'Z', '-');
                ParseLatheAxes(true, false, 'Z', '+');
                ParseLatheAxes(true, false, 'X', '+');
            }
            else if ((int)GeneralUtils.GetParameterValue(CNC12Parameters.X_ORIENTATION_PARM) == 0) //front horizontal
            {
                // Front horizontal trace: the calls give x_positive_rear_mount, lathe_z_negative,
                // lathe_z_positive and x_negative_rear_mount.
                ParseLatheAxes(false, false, 'X', '+');
                ParseLatheAxes(false, false, 'Z', '-');

                ParseLatheAxes(false, false, 'Z', '+');
                ParseLatheAxes(false, false, 'X', '-');
            }
        }
        #endregion

        #region Swapping Skins and M55s and Axes Pair

        /// <summary>
        /// Just forwards to ParseSkin; the caller must have loaded options.xml into xml first.
        /// </summary>
        private static void SwapSkins(Skins skin) { ParseSkin(skin); }

        /// <summary>
        /// With pairing on, the (3,4) button becomes axes_paired and the 4th-axis buttons at (7,2)
        /// and (9,2) are removed, plus before minus; with pairing off, (3,4) becomes m55 and
        /// nothing is removed.
        /// </summary>
        private static void SwapM55andAxesPair()
        {
            if (MainWindow.data.PairedAxes.IsPairingEnabled)
            {
                ParseM55(true);
                Parse4thaxis(true);
                Parse4thaxis(false);
            }
            else
            {
                ParseM55(false);
            }
        }
        #endregion

        /// <summary>
        /// Edits the jog buttons of the axes that exist: for lathes Axis3 first, then Axis4 on any
        /// machine, each as plus then minus. Plus must come before minus, because the plus pass can
        /// clear removed and so change what the minus pass inserts.
        /// </summary>
        private static void SaveAxis()
        {
            char axis_label = ' ';

            // Handle the lathe 3rd axis, this is the only time we will reference 3rd axis as lathes always have a Z axis
            if (MainWindow.mainWindow.IsLathe)
            {
                // A label of 'N' is skipped; any other label character becomes the prefix of the
                // button names ParseButton writes.
                axis_label = MainWindow.data.Axis3.Label;

                // The axis is present, we want to make jog axis 3rd axis positive and negative
                if (axis_label != 'N')
                {
                    ParseAxis(axis_label, MainWindow.data.Axis3.AxisNumber, '+');
                    ParseAxis(axis_label, MainWindow.data.Axis3.AxisNumber, '-');
                }
            }
            
            // Handle the 4th axis
            axis_label = MainWindow.data.Axis4.Label;
            
            // The axis is present, we want to jog axis 4th axis positive and negative
            if (axis_label != 'N')
            {
                ParseAxis(axis_label, MainWindow.data.Axis4.AxisNumber, '+');
                ParseAxis(axis_label, MainWindow.data.Axis4.AxisNumber, '-');
            }
        }


        /// <summary>
        /// One SwapLathe walk over the root's direct children for a single label and sign.
        /// ReplaceChild detaches the visited node, whose NextSibling is then null, so the walk ends
        /// after the first rewrite and each call fills at most one slot.
        /// </summary>
        private static void ParseLatheAxes(bool xor, bool zor, char label, char sign)
        {
            // settings file is the dom
            XmlNode options = xml.DocumentElement;

            // iterate through all vcp_xml_doc nodes
            foreach (XmlNode node in options.ChildNodes)
                SwapLathe(node, options, xor, zor, label, sign);
        }

        /// <summary>
        /// The tree traversal function for lathe x orientation
        /// </summary>
        /// <param name="button_node">The current node</param>
        /// <param name="root_node">The parent node, to call the parent's ReplaceChild method</param>
        public static void SwapLathe(XmlNode button_node, XmlNode root_node, bool xor, bool zor, char label, char sign)
        {
            // We only want to manipulate buttons
            if (button_node.Name == "button")
            {
                // The sixteen cases cover every flag pair with X or Z and + or -; for example, xor
                // true, zor false, 'Z' and '+' give lathe_z_positive. Any other label keeps the
                // empty name.
                string button_name = "";
                if (xor && zor && label == 'Z' && sign == '+')
                    button_name = "z_positive_vertical";
                else if (!xor && zor && label == 'Z' && sign == '+')
                    button_name = "z_positive_vertical";
                else if (xor && !zor && label == 'X' && sign == '-')
                    button_name = "x_negative_front_mount";
                else if (!xor && !zor && label == 'X' && sign == '+')
                    button_name = "x_positive_rear_mount";
                
                else if (xor && zor && label == 'Z' && sign == '-')
                    button_name = "z_negative_vertical";
                else if (!xor && zor && label == 'Z' && sign == '-')
                    button_name = "z_negative_vertical";
                else if (xor && !zor && label == 'X' && sign == '+')
                    button_name = "x_positive_front_mount";
                else if (!xor && !zor && label == 'X' && sign == '-')
                    button_name = "x_negative_rear_mount";

                else if (xor && zor && label == 'X' && sign == '-')
                    button_name = "x_negative_left_vertical";
                else if (!xor && zor && label == 'X' && sign == '+')
                    button_name = "x_positive";
                else if (xor && !zor && label == 'Z' && sign == '+')
                    button_name = "lathe_z_positive";
                else if (!xor && !zor && label == 'Z' && sign == '+')
                    button_name = "lathe_z_positive";

                else if (xor && zor && label == 'X' && sign == '+')
                    button_name = "x_positive_left_vertical";
                else if (!xor && zor && label == 'X' && sign == '-')
                    button_name = "x_negative";
                else if (xor && !zor && label == 'Z' && sign == '-')
                    button_name = "lathe_z_negative";
                else if (!xor && !zor && label == 'Z' && sign == '-')
                    button_name = "lathe_z_negative";


                // A missing row or column defaults to 1; a non-integer value makes Convert.ToInt32
                // throw, and Save does not catch that.
                int row = 1;
                XmlAttribute row_xml = button_node.Attributes["row"];

                if(row_xml != null)
                {
                    row = Convert.ToInt32(row_xml.Value);
                }

                int col = 1;
                XmlAttribute col_xml = button_node.Attributes["column"];
                if(col_xml != null)
                {
                    col = Convert.ToInt32(col_xml.Value);
                }

                XmlAttribute row_span_xml = button_node.Attributes["row_span"];
                XmlAttribute col_span_xml = button_node.Attributes["column_span"];
                XmlAttribute hover_opacity_xml = button_node.Attributes["hover_opacity"];
                XmlAttribute hover_color_xml = button_node.Attributes["hover_color"];

                XmlAttribute click_opacity_xml = button_node.Attributes["click_opacity"];
                XmlAttribute click_color_xml = button_node.Attributes["click_color"];

                // Bits 0 to 3 of lathe_axes stand for the slots (7,4), (8,3), (8,5) and (9,4). The
                // bits are cleared at the start of each SwapLatheOrientation pass, so a slot is
                // rewritten at most once per save.
                if (row == 7 && col == 4 && !GeneralUtils.IsBitSet(lathe_axes,0)) // x_positive_left_vertical
                {
                    XmlElement button = xml.CreateElement("button");

                    // Both attributes exist here, because the default of 1 cannot match row 7 and
                    // column 4.
                    button.SetAttribute("row", button_node.Attributes["row"].Value);
                    button.SetAttribute("column", button_node.Attributes["column"].Value);

                    // Optional hover, click and span attributes are copied only when present, so
                    // the new button keeps those layout and look attributes from the old one.
                    if (hover_opacity_xml != null)
                        button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                    if (hover_color_xml != null)
                        button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                    if (click_opacity_xml != null)
                        button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                    if (click_color_xml != null)
                        button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                    if (row_span_xml != null)
                        button.SetAttribute("row_span", button_node.Attributes["row_span"].Value);
                    if (col_span_xml != null)
                        button.SetAttribute("column_span", button_node.Attributes["column_span"].Value);

                    button.InnerText = button_name;

                    // Marks slot (7,4) as done so later calls in this pass skip it.
                    lathe_axes = GeneralUtils.ModifyBit(lathe_axes,0,true);

                    // The new element takes the old node's place among its siblings, and the old
                    // node is detached.
                    root_node.ReplaceChild(button, button_node);
                }
                else if (row == 8 && col == 3 && !GeneralUtils.IsBitSet(lathe_axes,1)) // x_negative_left_vertical
                {
                    // Same copy-and-replace as for slot (7,4), here for slot (8,3) and bit 1.
                    XmlElement button = xml.CreateElement("button");
                    button.SetAttribute("row", button_node.Attributes["row"].Value);
                    button.SetAttribute("column", button_node.Attributes["column"].Value);

                    if (hover_opacity_xml != null)
                        button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                    if (hover_color_xml != null)
                        button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                    if (click_opacity_xml != null)
                        button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                    if (click_color_xml != null)
                        button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                    if (row_span_xml != null)
                        button.SetAttribute("row_span", button_node.Attributes["row_span"].Value);
                    if (col_span_xml != null)
                        button.SetAttribute("column_span", button_node.Attributes["column_span"].Value);

                    button.InnerText = button_name;

                    lathe_axes = GeneralUtils.ModifyBit(lathe_axes,1,true);

                    root_node.ReplaceChild(button, button_node);
                }
                else if (row == 8 && col == 5 && !GeneralUtils.IsBitSet(lathe_axes,2)) // z_positive_vertical_r
                {
                    // Same copy-and-replace, for slot (8,5) and bit 2.
                    XmlElement button = xml.CreateElement("button");

                    button.SetAttribute("row", button_node.Attributes["row"].Value);
                    button.SetAttribute("column", button_node.Attributes["column"].Value);

                    if (hover_opacity_xml != null)
                        button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                    if (hover_color_xml != null)
                        button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                    if (click_opacity_xml != null)
                        button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                    if (click_color_xml != null)
                        button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                    if (row_span_xml != null)
                        button.SetAttribute("row_span", button_node.Attributes["row_span"].Value);
                    if (col_span_xml != null)
                        button.SetAttribute("column_span", button_node.Attributes["column_span"].Value);

                    button.InnerText = button_name;

                    lathe_axes = GeneralUtils.ModifyBit(lathe_axes,2,true);

                    root_node.ReplaceChild(button, button_node);
                }
                else if (row == 9 && col == 4 && !GeneralUtils.IsBitSet(lathe_axes,3)) // z_negative_vertical_r
                {
                    // Same copy-and-replace, for slot (9,4) and bit 3.
                    XmlElement button = xml.CreateElement("button");

                    button.SetAttribute("row", button_node.Attributes["row"].Value);
                    button.SetAttribute("column", button_node.Attributes["column"].Value);

                    if (hover_opacity_xml != null)
                        button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                    if (hover_color_xml != null)
                        button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                    if (click_opacity_xml != null)
                        button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                    if (click_color_xml != null)
                        button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                    if (row_span_xml != null)
                        button.SetAttribute("row_span", button_node.Attributes["row_span"].Value);
                    if (col_span_xml != null)
                        button.SetAttribute("column_span", button_node.Attributes["column_span"].Value);

                    button.InnerText = button_name;

                    lathe_axes = GeneralUtils.ModifyBit(lathe_axes,3,true);

                    root_node.ReplaceChild(button, button_node);
                }
            }
        }

        /// <summary>
        /// One ParseButton walk for a label, axis number and direction. A ReplaceChild there ends
        /// the walk, while InsertBefore or InsertAfter lets it go on.
        /// </summary>
        private static void ParseAxis(char label, int axis, char dir)
        {
            // settings file is the dom
            XmlNode options = xml.DocumentElement;

            // iterate through all vcp_xml_doc nodes
            foreach (XmlNode node in options.ChildNodes)
            {
                ParseButton(node, options, label, axis, dir);
            }
        }

        /// <summary>
        /// Traverse and modify the appropriate skin
        /// </summary>
        /// <param name="skin">The skin we want to select</param>
        private static void ParseSkin(Skins skin)
        {
            // settings file is the dom
            XmlNode options = xml.DocumentElement;

            // iterate through all vcp nodes
            foreach (XmlNode node in options.ChildNodes)
            {
                ParseOptions(node, options, skin);
            }
        }

        /// <summary>
        /// Replaces a VcpOption node with a new one whose Name is Skin and whose Value is the
        /// machine's skin for the requested style, whatever the old node's Name was. Legacy on a
        /// router writes mill_legacy_skin, and plasma has no legacy name, so it falls back to its
        /// default. If no machine flag is set, the Value stays empty.
        /// </summary>
        private static void ParseOptions(XmlNode option_node, XmlNode root_node, Skins skin)
        {
            // We only want to manipulate options
            if (option_node.Name == "VcpOption")
            {
                XmlElement option = xml.CreateElement("VcpOption"); // The outer option tag
                XmlElement name = xml.CreateElement("Name");
                XmlElement value = xml.CreateElement("Value");

                name.InnerText = "Skin";

                if (MainWindow.mainWindow.IsMill)
                {
                    if (skin == Skins.Legacy)
                        value.InnerText = mill_legacy_skin;
                    else if (skin == Skins.Defualt)
                        value.InnerText = mill_default_skin;
                    else if (skin == Skins.Diaganal)
                        value.InnerText = mill_diagonal_skin;
                }
                else if (MainWindow.mainWindow.IsLathe)
                {
                    if (skin == Skins.Legacy)
                        value.InnerText = lathe_legacy_skin;
                    else if (skin == Skins.Defualt)
                        value.InnerText = lathe_default_skin;
                    else if (skin == Skins.Diaganal)
                        value.InnerText = lathe_default_skin; // Lathe does not have a diaganal skin because it does not work like a 3 or 4 axis mill
                }
                else if (MainWindow.mainWindow.IsRouter)
                {
                    if (skin == Skins.Legacy)
                        value.InnerText = mill_legacy_skin;
                    else if (skin == Skins.Defualt)
                        value.InnerText = router_default_skin;
                    else if (skin == Skins.Diaganal)
                        value.InnerText = router_diagonal_skin;
                }
                else if (MainWindow.mainWindow.IsPlasma)
                {
                    if (skin == Skins.Legacy)
                        value.InnerText = plasma_default_skin;
                    else if (skin == Skins.Defualt)
                        value.InnerText = plasma_default_skin;
                    else if (skin == Skins.Diaganal)
                        value.InnerText = plasma_diagonal_skin;
                }

                // Name goes before Value inside the new option element.
                option.AppendChild(name);
                option.AppendChild(value);

                // Swap the node
                root_node.ReplaceChild(option, option_node);
            }
        }

        /// <summary>
        /// One ParseButtonM55 walk; the first (3,4) button reached is rewritten, and the detached
        /// node ends the walk.
        /// </summary>
        private static void ParseM55(bool paired)
        {
            // settings file is the dom
            XmlNode options = xml.DocumentElement;

            // iterate through all vcp_xml_doc nodes
            foreach (XmlNode node in options.ChildNodes)
            {
                ParseButtonM55(node, options, paired);
            }
        }

        /// <summary>
        /// One Remove4thaxes walk. RemoveChild detaches the node, which ends the walk, so
        /// SwapM55andAxesPair calls this once for plus and once for minus.
        /// </summary>
        private static void Parse4thaxis(bool plus)
        {
            // settings file is the dom
            XmlNode options = xml.DocumentElement;

            // iterate through all vcp_xml_doc nodes
            foreach (XmlNode node in options.ChildNodes)
            {
                Remove4thaxes(node, options, plus);
            }
        }
        /// <summary>
        /// Traverse and remove the 4th axis buttons
        /// </summary>
        /// <param name="button_node">The current node</param>
        /// <param name="root_node">The parent</param>
        /// <param name="plus">If the plus button should be removed, otherwise the minus button</param>
        public static void Remove4thaxes(XmlNode button_node, XmlNode root_node, bool plus)
        {
            // We only want to manipulate buttons
            if (button_node.Name == "button")
            {
                // A missing row or column defaults to 1, which neither target slot uses.
                int row = 1;
                XmlAttribute row_xml = button_node.Attributes["row"];
                if (row_xml != null)
                {
                    row = Convert.ToInt32(row_xml.Value);
                }
                int col = 1;
                XmlAttribute col_xml = button_node.Attributes["column"];
                if (col_xml != null)
                {
                    col = Convert.ToInt32(col_xml.Value);
                }

                // plus position
                if (row == 7 && col == 2 && plus)
                {
                    // Remove it
                    root_node.RemoveChild(button_node);
                }

                // minus position
                if (row == 9 && col == 2 && !plus)
                {
                    // Remove it
                    root_node.RemoveChild(button_node);
                }
            }
        }

        /// <summary>
        /// Traverse and modify the appropriate m55
        /// </summary>
        /// <param name="button_node">The node to change</param>
        /// <param name="root_node">The parent</param>
        /// <param name="paired">If the m55 it replaced with a paired or an actual m55</param>
        public static void ParseButtonM55(XmlNode button_node, XmlNode root_node, bool paired)
        {
            if (button_node.Name == "button")
            {
                // For example, paired false turns the (3,4) button's text into m55.
                string button_name = "";
                if (paired)
                    button_name += "axes_paired";
                else
                    button_name += "m55";


                // The defaults of 1 never match (3,4), so a match below implies both attributes
                // exist.
                int row = 1;
                XmlAttribute row_xml = button_node.Attributes["row"];

                if (row_xml != null)
                {
                    row = Convert.ToInt32(row_xml.Value);
                }

                int col = 1;
                XmlAttribute col_xml = button_node.Attributes["column"];
                if (col_xml != null)
                {
                    col = Convert.ToInt32(col_xml.Value);
                }

                XmlAttribute row_span_xml = button_node.Attributes["row_span"];
                XmlAttribute col_span_xml = button_node.Attributes["column_span"];
                XmlAttribute hover_opacity_xml = button_node.Attributes["hover_opacity"];
                XmlAttribute hover_color_xml = button_node.Attributes["hover_color"];

                XmlAttribute click_opacity_xml = button_node.Attributes["click_opacity"];
                XmlAttribute click_color_xml = button_node.Attributes["click_color"];

                // If it is the m55 button 
                if (row == 3 && col == 4)
                {
                    // Rebuilds the (3,4) button with the same optional layout attributes and the
                    // chosen name as its text.
                    XmlElement button = xml.CreateElement("button");

                    button.SetAttribute("row", button_node.Attributes["row"].Value);
                    button.SetAttribute("column", button_node.Attributes["column"].Value);

                    if (hover_opacity_xml != null)
                        button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                    if (hover_color_xml != null)
                        button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                    if (click_opacity_xml != null)
                        button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                    if (click_color_xml != null)
                        button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                    if (row_span_xml != null)
                        button.SetAttribute("row_span", button_node.Attributes["row_span"].Value);
                    if (col_span_xml != null)
                        button.SetAttribute("column_span", button_node.Attributes["column_span"].Value);

                    button.InnerText = button_name;


                    root_node.ReplaceChild(button, button_node);
                }
            }
        }


        /// <summary>
        /// Traverse and modify the appropriate jog button for the given axis and direction
        /// </summary>
        /// <param name="button_node">The current node</param>
        /// <param name="root_node">The parent node, to call the parent's ReplaceChild method</param>
        public static void ParseButton(XmlNode button_node, XmlNode root_node, char label, int axis, char dir)
        {
            // We only want to manipulate buttons
            if (button_node.Name == "button")
            {
                // Records whether this node led to a replace or an insert; for lathes it triggers
                // the button-file update at the end.
                bool changed = false;
                string button_name = "";
                // The name is the lower-case label plus _positive or _negative; for example, label
                // 'A' and dir '+' give a_positive, and a dir other than + or - leaves just the
                // letter.
                button_name += char.ToLower(label).ToString();

                if (dir == '-')
                    button_name += "_negative";
                else if (dir == '+')
                    button_name += "_positive";

                int row = 1;
                XmlAttribute row_xml = button_node.Attributes["row"];
                if (row_xml != null)
                {
                    row = Convert.ToInt32(row_xml.Value);
                }

                int col = 1;
                XmlAttribute col_xml = button_node.Attributes["column"];
                if (col_xml != null)
                {
                    col = Convert.ToInt32(col_xml.Value);
                }

                XmlAttribute hover_opacity_xml = button_node.Attributes["hover_opacity"];
                XmlAttribute hover_color_xml = button_node.Attributes["hover_color"];

                XmlAttribute click_opacity_xml = button_node.Attributes["click_opacity"];
                XmlAttribute click_color_xml = button_node.Attributes["click_color"];

                XmlAttribute row_span_xml = button_node.Attributes["row_span"];
                XmlAttribute col_span_xml = button_node.Attributes["column_span"];

                // Axis3 edits the column-6 jog buttons, plus at row 7 and minus at row 9.
                if (axis == MainWindow.data.Axis3.AxisNumber)
                {
                    if (row == 7 && col == 6 && dir == '+') // z_positive_vertical
                    {
                        XmlElement button = xml.CreateElement("button");

                        button.SetAttribute("row", button_node.Attributes["row"].Value);
                        button.SetAttribute("column", button_node.Attributes["column"].Value);

                        if (hover_opacity_xml != null)
                            button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                        if (hover_color_xml != null)
                            button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                        if (click_opacity_xml != null)
                            button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                        if (click_color_xml != null)
                            button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                        if (row_span_xml != null)
                            button.SetAttribute("row_span", button_node.Attributes["row_span"].Value);
                        if (col_span_xml != null)
                            button.SetAttribute("column_span", button_node.Attributes["column_span"].Value);

                        button.InnerText = button_name;

                        root_node.ReplaceChild(button, button_node);

                        changed = true;
                    }
                    else if (row == 9 && col == 6 && dir == '-') // z_negative_vertical
                    {
                        XmlElement button = xml.CreateElement("button");

                        button.SetAttribute("row", button_node.Attributes["row"].Value);
                        button.SetAttribute("column", button_node.Attributes["column"].Value);
                        if (hover_opacity_xml != null)
                            button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                        if (hover_color_xml != null)
                            button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                        if (click_opacity_xml != null)
                            button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                        if (click_color_xml != null)
                            button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                        button.InnerText = button_name;
                        root_node.ReplaceChild(button, button_node);

                        changed = true;
                    }
                }

                // Mill Axes that should be affected
                else if (axis == MainWindow.data.Axis4.AxisNumber) // 4th axis
                {
                    // X axis
                    if (row == 7 && col == 2 && dir == '+') // x_positive_front_mount
                    {
                        // Replacing the plus button at (7,2) clears removed, so later walks in
                        // this process no longer insert 4th-axis buttons beside (7,4) and (8,5).
                        // On a lathe it also sets lathe_4th_axis, which stops the row 8 and row 10
                        // insertions.
                        XmlElement button = xml.CreateElement("button");

                        button.SetAttribute("row", button_node.Attributes["row"].Value);
                        button.SetAttribute("column", button_node.Attributes["column"].Value);

                        if (hover_opacity_xml != null)
                            button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                        if (hover_color_xml != null)
                            button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);
                        if(click_opacity_xml != null)
                            button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                        if(click_color_xml != null)
                            button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                        button.InnerText = button_name;

                        root_node.ReplaceChild(button, button_node);
                        changed = true;

                        removed = false;
                        if(MainWindow.mainWindow.IsLathe)
                            lathe_4th_axis = true;
                    }
                    else if (row == 9 && col == 2 && dir == '-') // x_negative_front_mount
                    {
                        XmlElement button = xml.CreateElement("button");

                        button.SetAttribute("row", button_node.Attributes["row"].Value);
                        button.SetAttribute("column", button_node.Attributes["column"].Value);

                        if (hover_opacity_xml != null)
                            button.SetAttribute("hover_opacity", button_node.Attributes["hover_opacity"].Value);
                        if (hover_color_xml != null)
                            button.SetAttribute("hover_color", button_node.Attributes["hover_color"].Value);

                        if (click_opacity_xml != null)
                            button.SetAttribute("click_opacity", button_node.Attributes["click_opacity"].Value);
                        if (click_color_xml != null)
                            button.SetAttribute("click_color", button_node.Attributes["click_color"].Value);

                        button.InnerText = button_name;

                        root_node.ReplaceChild(button, button_node);
                        changed = true;
                    }


                    // The mill was not switched, insert zero buttons
                    if (lathe_4th_axis == MainWindow.mainWindow.IsMill && !lathe_4th_axis)
                    {
                        // Reached only when lathe_4th_axis is false and the machine is not a mill.
                        // A row 8 node in any column gets a plus button at (7,2) inserted before
                        // it, and a row 10 node gets a minus button at (9,2). The new buttons
                        // carry only row, column and name.
                        if (row == 8 && dir == '+' && !plus_done)
                        {
                            XmlElement button = xml.CreateElement("button");

                            button.SetAttribute("row", "7");
                            button.SetAttribute("column", "2");

                            button.InnerText = button_name;

                            // InsertBefore puts the new node behind the walk, so this pass does
                            // not visit it.
                            root_node.InsertBefore(button, button_node);
                            changed = true;

                            plus_done = true;
                        }
                        else if (row == 10 && dir == '-' && !minus_done)
                        {
                            XmlElement button = xml.CreateElement("button");

                            button.SetAttribute("row", "9");
                            button.SetAttribute("column", "2");
                            button.InnerText = button_name;
                            changed = true;

                            root_node.InsertBefore(button, button_node);

                            minus_done = true;
                        }
                    }
                }

                // removed is still true only if no (7,2) plus button has been replaced yet, so in
                // that case this inserts the 4th-axis buttons next to the (7,4) and (8,5) nodes
                // instead.
                if (axis == MainWindow.data.Axis4.AxisNumber && removed)
                {
                    if (row == 7 && col == 4 && dir == '+') // x_positive_rear_mount
                    {
                        XmlElement button = xml.CreateElement("button");

                        button.SetAttribute("row", "7");
                        button.SetAttribute("column", "2");

                        button.InnerText = button_name;

                        root_node.InsertBefore(button, button_node);

                        changed = true;
                        if(MainWindow.mainWindow.IsLathe)
                            lathe_4th_axis = true;
                    }
                    else if (row == 8 && col == 5 && dir == '-') // x_negative_rear_mount
                    {
                        XmlElement button = xml.CreateElement("button");

                        button.SetAttribute("row", "9");
                        button.SetAttribute("column", "2");

                        button.InnerText = button_name;

                        // The walk visits this new (9,2) node next, where the minus branch for
                        // (9,2) above replaces it with a copy carrying the same name, ending the
                        // walk.
                        root_node.InsertAfter(button, button_node);

                        changed = true;
                    }
                }

                // For lathes, any change also updates the button's own definition file.
                // button_node is the node the walk was on, detached if it was replaced, and its
                // text names the folder and file.
                if (MainWindow.mainWindow.IsLathe && changed)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(@".\resources\vcp\Buttons\" + button_node.InnerText);

                    FileInfo[] files = dirInfo.GetFiles("*");

                    ParsePlcInfo(button_node, axis, dir);
                }
            }
        }
        
        /// <summary>
        /// Loads the button's XML file and sets its skin_event_num child to the code for this axis
        /// and direction. A load error of any kind returns with no change. The twelve lathe button
        /// names are left alone, and a file with no skin_event_num is not touched.
        /// </summary>
        private static void ParsePlcInfo(XmlNode button_node, int axis, char dir)
        {
            // Open the file of the actual button class, change the skin click event for that button
            XmlDocument changeDoc = new XmlDocument();
            int event_num = 0;

            // For example, text x_positive gives
            // .\resources\vcp\Buttons\x_positive\x_positive.xml.
            string title = ".\\resources\\vcp\\Buttons\\" + button_node.InnerText + '\\' + button_node.InnerText + ".xml";
            try
            {
                changeDoc.Load(title);
            }
            catch (Exception)
            { // continue if it is not a legacy custom plc, by not messing with it at all
                return;
            }
            // Get the root node of the button file
            XmlNode root = changeDoc.DocumentElement;
           
            
            // Find the node that is that plc number 
            XmlNode skin_event_num = changeDoc.DocumentElement.SelectSingleNode("skin_event_num");
            
            

            // Because there are two options for the left and right buttons in the lathe, 
            // these buttons are left as they are
            if (!(button_node.InnerText == "x_positive" || button_node.InnerText == "x_negative" 
                || button_node.InnerText == "x_positive_left_vertical" || button_node.InnerText == "x_negative_left_vertical" 
                || button_node.InnerText == "z_positive_vertical" || button_node.InnerText == "z_negative_vertical" 
                || button_node.InnerText == "x_negative_front_mount" || button_node.InnerText == "x_negative_rear_mount"
                || button_node.InnerText == "x_positive_rear_mount" || button_node.InnerText == "lathe_z_positive"
                || button_node.InnerText == "lathe_z_negative" || button_node.InnerText == "x_positive_front_mount"))
            {
                // Check that it is a legacy plc
                if (skin_event_num == null)
                    return;
                try
                {
                    // event_num stays 0 when the node's text is not an integer. In that case the
                    // comparisons below always treat the value as differing.
                    event_num = Convert.ToInt32(skin_event_num.InnerText);
                }
                catch(Exception){}

                // For example, on Axis3 with dir '+', an event_num of 35 is kept, while 0 from
                // unparsable text fails the check and the node is replaced with one holding 35.
                if (axis == MainWindow.data.Axis3.AxisNumber)
                {
                    if (event_num != 35 && dir == '+') // Left/Right button needs to be Z+
                    {
                        // SelectSingleNode with a bare name finds a direct child of root, so
                        // root.ReplaceChild can find the old node and put the new one in its
                        // place.
                        XmlElement skin_event_num_2 = changeDoc.CreateElement("skin_event_num");
                        skin_event_num_2.InnerText = "35";
                        root.ReplaceChild(skin_event_num_2, skin_event_num);
                    }
                    if (event_num != 45 && dir == '-') // Left/Right button needs to be Z-
                    {
                        XmlElement skin_event_num_2 = changeDoc.CreateElement("skin_event_num");
                        skin_event_num_2.InnerText = "45";
                        root.ReplaceChild(skin_event_num_2, skin_event_num);
                    }
                }
                // Now do the swap if the axis is rotary
                else if (axis == MainWindow.data.Axis4.AxisNumber) 
                {
                    if (event_num != 31 && dir == '+') // Left/Right button needs to be A+
                    {
                        XmlElement skin_event_num_2 = changeDoc.CreateElement("skin_event_num");
                        skin_event_num_2.InnerText = "31";
                        root.ReplaceChild(skin_event_num_2, skin_event_num);
                    }
                    if (event_num != 41 && dir == '-') // Left/Right button needs to be A-
                    {
                        XmlElement skin_event_num_2 = changeDoc.CreateElement("skin_event_num");
                        skin_event_num_2.InnerText = "41";
                        root.ReplaceChild(skin_event_num_2, skin_event_num);
                    }
                }
                // Saved whenever the name is not a lathe one and skin_event_num exists, even if
                // nothing changed, for example when the axis is neither Axis3 nor Axis4.
                changeDoc.Save(title);
            }
        }
    }
}
