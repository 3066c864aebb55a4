/*
 * Persists automatic tool changer (ATC) settings and related machine I/O configuration. The two
 * save methods each write a Table XML file of settings and then generate G53 macro text: one file
 * per rack mount bin, or a single file for the fixed carousel. In each macro, #A picks a block
 * from N100 to N800, and every block jumps to N1000. SetPlcInputInversion pushes input inversion
 * states to the PLC. The three Update helpers fill HomeLimitTable, whose columns 0 and 1
 * SetupLimitOverride packs into per-bank bit masks for CNC12 parameters. The nested ATCSetupData
 * holds the positions and speeds that the macros read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Controls;
using Wizard.Utility;
using static MivoLor.CNCPipe;

namespace Wizard
{
    public partial class Data
    {
        /// <summary>
        /// Writes the rack mount bin XML and then one macro file per bin. Both parts read the same
        /// RackMountBins entries and the ATCSetup engage, disengage and hole speeds, so the XML and
        /// the macros describe the same values.
        /// </summary>
        private void SaveRackMountBinData()
        {
            // The document is built from concatenated text rather than DOM calls. Each value goes
            // in through its ToString or string concatenation, so numbers appear in the current
            // culture's format.
            XmlDocument xmlDoc = new XmlDocument();
            // The fragments appended here have no single root element; they are wrapped in a Table
            // element before parsing.
            StringBuilder stringBuilder = new StringBuilder();

            //Carousel Speeds
            stringBuilder.Append("<EngageSpeed>" + this.ATCSetup.EngageSpeed.ToString() + "</EngageSpeed>");
            // The speed elements sit directly under Table, next to the Bin elements rather than
            // inside any of them.
            stringBuilder.Append("<DisengageSpeed>" + this.ATCSetup.DisengageSpeed.ToString() + "</DisengageSpeed>");
            stringBuilder.Append("<HoleSpeed>" + this.ATCSetup.HoleSpeed.ToString() + "</HoleSpeed>");

            // Reads indexes 0 to Constants.RackMountBins minus one, so RackMountBins must hold at
            // least that many entries or indexing throws.
            for (int i = 0; i < Constants.RackMountBins; i++)
            {
                // Each Bin element holds the six per-bin fields in a fixed order: number, X, Y,
                // distance to clear, clearing axis and Z height.
                stringBuilder.Append("<Bin>");
                //Bin Number
                stringBuilder.Append("<BinNumber>" + this.RackMountBins[i].BinNumber + "</BinNumber>");
                //X Position
                stringBuilder.Append("<XPosition>" + this.RackMountBins[i].XPosition + "</XPosition>");
                //Y Position
                stringBuilder.Append("<YPosition>" + this.RackMountBins[i].YPosition + "</YPosition>");
                //Distance to Clear
                stringBuilder.Append("<DistancetoClear>" + this.RackMountBins[i].DistancetoClear + "</DistancetoClear>");
                //Clearing Axis
                stringBuilder.Append("<ClearingAxis>" + this.RackMountBins[i].ClearingAxis + "</ClearingAxis>");
                //ZHeight
                stringBuilder.Append("<ZHeight>" + this.RackMountBins[i].ZHeight + "</ZHeight>");

                stringBuilder.Append("</Bin>");
            }

            // Wrapping the fragments in Table gives LoadXml the single root it needs. Malformed
            // text, such as a value containing a markup character, makes LoadXml throw before any
            // file is written.
            xmlDoc.LoadXml("<Table>" + stringBuilder.ToString() + "</Table>");
            // XmlTextWriter creates or overwrites the file at RTCRackMountBinXML. The null
            // encoding makes it write UTF-8.
            using (XmlTextWriter textWriter = new XmlTextWriter(RTCRackMountBinXML, null))
            {
                // Indented formatting puts each element on its own line; the values themselves are
                // unchanged.
                textWriter.Formatting = Formatting.Indented;
                xmlDoc.Save(textWriter);
            }

            //RackMountBin Macro

            //create an rackmount macro for every defined bin

            string filePath = MainWindow.rootPath + "\\system\\rackmountbins\\";
            //if the directory does not exist, creat it now
            if (!Directory.Exists(filePath))
            {
                // Creates the rackmountbins folder under MainWindow.rootPath so File.Create below
                // has a directory to write into.
                Directory.CreateDirectory(filePath);
            }

            // This second loop revisits the same bins in the same order as the XML loop.
            for (int i = 0; i < Constants.RackMountBins; i++)
            {
                // The bin number is appended to the directory path, so BinNumber 3 gives
                // tool3position.cnc. The path is reset to the directory at the end of each pass;
                // without that reset, names would chain onto each other. Two bins with the same
                // BinNumber write the same file, and the later bin's macro replaces the earlier
                // one.
                filePath = filePath + "tool" + Convert.ToString(RackMountBins[i].BinNumber) + "position.cnc";

                if (File.Exists(filePath))
                {
                    // Any old macro is removed first, so the new file holds only this run's text.
                    File.Delete(filePath);
                }

                // The stream is disposed at the end of the block, which closes the file before the
                // next bin is handled.
                using (FileStream fs = File.Create(filePath))
                {
                    // Holds the empty string only if no branch runs; every ClearingAxis value
                    // reaches one branch below, so it is always replaced.
                    String tempString = "";


                    //CLEARING AXIS = X
                    if (RackMountBins[i].ClearingAxis == 1)
                    {

                        // Clearing axis 1 adds DistancetoClear to X in N500 and N700, while N600
                        // engages at the plain X. For example, with X 10 and a clearance of 2,
                        // N500 is G53 X12 at the bin's Y, N600 is X10 with L set to EngageSpeed,
                        // and N700 is X12 with L set to DisengageSpeed. N800 pairs ZHeight with
                        // HoleSpeed.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}Y{3}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{4}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{5}Y{6}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 X{7} L{8}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 X{9} L{10}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{11} L{12}\r\nGOTO 1000\r\n\r\nN1000",
                                                RackMountBins[i].XPosition, RackMountBins[i].YPosition, RackMountBins[i].XPosition, RackMountBins[i].YPosition, RackMountBins[i].ZHeight, RackMountBins[i].XPosition + RackMountBins[i].DistancetoClear, RackMountBins[i].YPosition, RackMountBins[i].XPosition, ATCSetup.EngageSpeed, RackMountBins[i].XPosition + RackMountBins[i].DistancetoClear, ATCSetup.DisengageSpeed, RackMountBins[i].ZHeight, ATCSetup.HoleSpeed);
                    }

                    //CLEARING AXIS = Y
                    else if (RackMountBins[i].ClearingAxis == 2)
                    {
                        // Clearing axis 2 moves the clearance to Y. N500 keeps X and uses Y plus
                        // DistancetoClear, and N600 and N700 emit Y alone. For example, Y 40 with
                        // a clearance of 5 gives N700 G53 Y45 with L set to DisengageSpeed.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}Y{3}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{4}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{5}Y{6}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 Y{7} L{8}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 Y{9} L{10}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{11} L{12}\r\nGOTO 1000\r\nN1000",
                                                RackMountBins[i].XPosition, RackMountBins[i].YPosition, RackMountBins[i].XPosition, RackMountBins[i].YPosition, RackMountBins[i].ZHeight, RackMountBins[i].XPosition, RackMountBins[i].YPosition + RackMountBins[i].DistancetoClear, RackMountBins[i].YPosition, ATCSetup.EngageSpeed, RackMountBins[i].YPosition + RackMountBins[i].DistancetoClear, ATCSetup.DisengageSpeed, RackMountBins[i].ZHeight, ATCSetup.HoleSpeed);
                    }

                    //CLEARING AXIS = Z
                    else
                    {
                        // This branch takes every ClearingAxis value other than 1 or 2. N500, N600
                        // and N700 all use the plain X with no clearance added, so N500 produces
                        // the same move as N300.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}Y{3}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{4}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{5}Y{6}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 X{7} L{8}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 X{9} L{10}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{11} L{12}\r\nGOTO 1000\r\nN1000",
                                                RackMountBins[i].XPosition, RackMountBins[i].YPosition, RackMountBins[i].XPosition, RackMountBins[i].YPosition, RackMountBins[i].ZHeight, RackMountBins[i].XPosition, RackMountBins[i].YPosition, RackMountBins[i].XPosition, ATCSetup.EngageSpeed, RackMountBins[i].XPosition, ATCSetup.DisengageSpeed, RackMountBins[i].ZHeight, ATCSetup.HoleSpeed);
                    }
                    //Convert the string to a Unicode text array
                    byte[] FileBytes = new UTF8Encoding(true).GetBytes(tempString);
                    //Write the Unicode to file
                    fs.Write(FileBytes, 0, FileBytes.Length);
                }

                //Update the filepath
                filePath = MainWindow.rootPath + "\\system\\rackmountbins\\";
            }
        }

        private void SaveFixedCarouselData()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Collects the four fixed carousel settings as XML fragments, in the same style as the
            // rack mount data.
            StringBuilder stringBuilder = new StringBuilder();

            //FixedCarousel enabled
            stringBuilder.Append("<FixedCarousel>" + this.FixedCarousel.IsFixedCarousel.ToString() + "</FixedCarousel>");
            //Distance To Clear
            stringBuilder.Append("<DistanceToClear>" + this.FixedCarousel.DistanceToClear + "</DistanceToClear>");
            //Clearing Axis
            stringBuilder.Append("<ClearingAxis>" + this.FixedCarousel.ClearingAxis + "</ClearingAxis>");
            //Move Clearance and Z Axis Only
            stringBuilder.Append("<MoveClearanceAndZAxis>" + this.FixedCarousel.MoveOnlyClearanceAndZAxis + "</MoveClearanceAndZAxis>");

            // The Table wrapper gives LoadXml one root element. Bad text in a value throws here,
            // before the settings file or the macro is written.
            xmlDoc.LoadXml("<Table>" + stringBuilder.ToString() + "</Table>");
            // Creates or overwrites the file named by FixedCarouselSettings, writing UTF-8 because
            // the encoding argument is null.
            using (XmlTextWriter textWriter = new XmlTextWriter(FixedCarouselSettings, null))
            {
                textWriter.Formatting = Formatting.Indented;
                xmlDoc.Save(textWriter);
            }

            //Fixed Carousel Macro

            string filePath = MainWindow.rootPath + "\\system\\fixedcarousel\\";
            //if the directory does not exist, creat it now
            if (!Directory.Exists(filePath))
            {
                // Ensures the fixedcarousel folder exists under MainWindow.rootPath before the
                // macro file is created in it.
                Directory.CreateDirectory(filePath);
            }

            // Only one macro is written for the fixed carousel, unlike the per-bin files for the
            // rack mount.
            filePath = filePath + "fixedcarouselpositions.cnc";

            if (File.Exists(filePath))
            {
                // Removes any earlier macro so the new file holds only this run's text.
                File.Delete(filePath);
            }

            // The macro takes its coordinates from ATCSetup.Carousel and only the clearance from
            // FixedCarousel, so both objects must be set before saving.
            using (FileStream fs = File.Create(filePath))
            {
                // Every path through the branches below assigns this variable, so it is never
                // written out empty.
                String tempString = "";


                //MOVE ONLY THE CLEARANCE AXIS AND Z AXIS
                if (FixedCarousel.MoveOnlyClearanceAndZAxis == true)
                {
                    //CLEARING AXIS = X
                    if (this.FixedCarousel.ClearingAxis == 1)
                    {

                        // In move-only mode with clearing axis X, N300 and N500 emit X alone, so Y
                        // stays where it is, and this template has eleven placeholders instead of
                        // thirteen. N500 and N700 add DistanceToClear to CarouselXPOS; for
                        // example, X 50 with a clearance of 5 gives X55.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{3}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{4}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 X{5} L{6}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 X{7} L{8}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{9} L{10}\r\nGOTO 1000\r\nN1000",
                                                this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselZPOS, this.ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear, this.ATCSetup.Carousel.CarouselXPOS, ATCSetup.EngageSpeed, this.ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear, ATCSetup.DisengageSpeed, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.HoleSpeed);
                    }

                    //CLEARING AXIS = Y
                    else if (this.FixedCarousel.ClearingAxis == 2)
                    {
                        // In move-only mode with clearing axis Y, N300 and N500 emit Y alone, and
                        // N500 and N700 add DistanceToClear to CarouselYPOS. For example, Y 20 with
                        // a clearance of 3 gives Y23.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 Y{2}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{3}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 Y{4}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 Y{5} L{6}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 Y{7} L{8}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{9} L{10}\r\nGOTO 1000\r\nN1000",
                                                this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselZPOS, this.ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear, this.ATCSetup.Carousel.CarouselYPOS, ATCSetup.EngageSpeed, this.ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear, ATCSetup.DisengageSpeed, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.HoleSpeed);
                    }

                    //CLEARING AXIS = Z
                    else
                    {
                        // The move-only fallback, taken for any ClearingAxis other than 1 or 2,
                        // still emits full XY moves in N300 and N500, with no clearance in N500.
                        // N600 engages at CarouselZPOS and N700 adds the clearance to Z; for
                        // example, Z 100 with a clearance of 4 gives N700 G53 Z104.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}Y{3}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{4}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{5}Y{6}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 Z{7} L{8}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 Z{9} L{10}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{11} L{12}\r\nGOTO 1000\r\nN1000",
                                                this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselZPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.EngageSpeed, this.ATCSetup.Carousel.CarouselZPOS + this.FixedCarousel.DistanceToClear, ATCSetup.DisengageSpeed, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.HoleSpeed);
                    }
                }

                //LOCATION WHERE THE MACHINE TO LOCATION OF FIXED CAROUSEL PRIOR TO MACRO/SEARCH PROCEDURE
                else
                {
                    // Without move-only mode, every template emits full XY moves in N300 and N500,
                    // and the clearing axis decides which coordinate gets the clearance.
                    if (this.FixedCarousel.ClearingAxis == 1)
                    {
                        // Matches the rack mount X template, but uses the carousel coordinates:
                        // N500 is X plus DistanceToClear at the carousel Y, N600 is the plain X,
                        // and N700 is X plus the clearance.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}Y{3}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{4}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{5}Y{6}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 X{7} L{8}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 X{9} L{10}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{11} L{12}\r\nGOTO 1000\r\nN1000",
                                                this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselZPOS, this.ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselXPOS, ATCSetup.EngageSpeed, this.ATCSetup.Carousel.CarouselXPOS + this.FixedCarousel.DistanceToClear, ATCSetup.DisengageSpeed, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.HoleSpeed);
                    }

                    //CLEARING AXIS = Y
                    else if (this.FixedCarousel.ClearingAxis == 2)
                    {
                        // Clearing axis 2 adds DistanceToClear to Y in N500 and N700 and keeps the
                        // plain X in N500. N600 and N700 emit Y with the engage and disengage
                        // speeds as L.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}Y{3}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{4}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{5}Y{6}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 Y{7} L{8}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 Y{9} L{10}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{11} L{12}\r\nGOTO 1000\r\nN1000",
                                                this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselZPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear, this.ATCSetup.Carousel.CarouselYPOS, ATCSetup.EngageSpeed, this.ATCSetup.Carousel.CarouselYPOS + this.FixedCarousel.DistanceToClear, ATCSetup.DisengageSpeed, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.HoleSpeed);
                    }

                    //CLEARING AXIS = Z
                    else
                    {
                        // The format string and arguments match the move-only fallback branch, so
                        // for any ClearingAxis other than 1 or 2 the macro text is the same
                        // whether or not MoveOnlyClearanceAndZAxis is set.
                        tempString = string.Format("IF #A == 1 THEN GOTO 100 ;X Position of Tool\r\nIF #A == 2 THEN GOTO 200 ;Y Position of Tool\r\nIF #A == 3 THEN GOTO 300 ;XY Position of Tool\r\nIF #A == 4 THEN GOTO 400 ;Z Position of Tool\r\nIF #A == 5 THEN GOTO 500 ;Finger Clearance Position\r\nIF #A == 6 THEN GOTO 600 ;Engage Fingers\r\nIF #A == 7 THEN GOTO 700 ;Disengage Fingers\r\nIF #A == 8 THEN GOTO 800 ;Z Position of Tool with L\r\n\r\nN100 ;X Position of Tool\r\nG53 X{0}\r\nGOTO 1000\r\n\r\nN200 ;Y Position of Tool\r\nG53 Y{1}\r\nGOTO 1000\r\n\r\nN300 ;XY Position of Tool\r\nG53 X{2}Y{3}\r\nGOTO 1000\r\n\r\nN400 ;Z Height \r\nG53 Z{4}\r\nGOTO 1000\r\n\r\nN500 ;XY Position with Clearance Added\r\nG53 X{5}Y{6}\r\nGOTO 1000\r\n\r\nN600 ;Position of Tool (Based on Clearance Axis)\r\nG53 Z{7} L{8}\r\nGOTO 1000\r\n\r\nN700 ;Cleared Position of Tool (Based on Clearance Axis)\r\nG53 Z{9} L{10}\r\nGOTO 1000\r\n\r\nN800 ;Z Height with L (For Hole Type Rack)\r\nG53 Z{11} L{12}\r\nGOTO 1000\r\nN1000",
                                                this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselZPOS, this.ATCSetup.Carousel.CarouselXPOS, this.ATCSetup.Carousel.CarouselYPOS, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.EngageSpeed, this.ATCSetup.Carousel.CarouselZPOS + this.FixedCarousel.DistanceToClear, ATCSetup.DisengageSpeed, this.ATCSetup.Carousel.CarouselZPOS, ATCSetup.HoleSpeed);
                    }
                }

                //Convert the string to a Unicode text array
                byte[] FileBytes = new UTF8Encoding(true).GetBytes(tempString);
                //Write the Unicode to file
                fs.Write(FileBytes, 0, FileBytes.Length);
            }
        }

        /// <summary>
        /// Clears all inversions first, so an input missing from plcTable ends up not inverted
        /// instead of keeping an earlier setting. Normally closed inputs are inverted, and every other
        /// state is not.
        /// </summary>
        private void SetPlcInputInversion(Plc.Configuration.Manager plcTable)
        {
            // Runs before the loop so that a plcTable with no inputs leaves every input cleared.
            ClearInputInversions();

            // Each definition overwrites the state of its own I/O number. If two definitions share
            // a number, the later one in plcTable.Inputs decides.
            foreach (Plc.Definition plc in plcTable.Inputs)
            {
                // Only InputType.NormallyClosed maps to Inverted; every other state maps to
                // NotInverted.
                MivoLor.CNCPipe.Plc.InversionState inversionState = plc.State == InputType.NormallyClosed ? MivoLor.CNCPipe.Plc.InversionState.Inverted : MivoLor.CNCPipe.Plc.InversionState.NotInverted;
                // When IsHickory is set, numbers of 129 or more are lowered by 96 before use. For
                // example, 130 becomes 34, while 128 is passed on unchanged.
                int ioNumber = plc.IONumber;

                //HICKORY FIX
                if (MainWindow.mainWindow.IsHickory && ioNumber >= 129)
                    ioNumber -= 96;

                // Sends the possibly adjusted number, not plc.IONumber, to MainWindow.skin.plc.
                MainWindow.skin.plc.SetInputInversionState(ioNumber, inversionState);
            }
        }

        /// <summary>
        /// Builds six 16-input bank masks from HomeLimitTable columns 0 and 1 and stores each in
        /// its CNC12 parameter. It reads whatever the Update helpers have written, so it reflects
        /// their results only when it runs after them.
        /// </summary>
        private void SetupLimitOverride()
        {
            int axis, // current axis
                i;
            // One mask per bank, in order: inputs 1 to 16, 17 to 32, 33 to 48, 49 to 64, 65 to 80
            // and 81 to 96. All start at zero, so a bank with no matching inputs is stored as 0.
            int a = 0, b = 0, c = 0, d = 0, e = 0, f = 0;

            foreach (Axis axis1 in Axes)
            {
                // AxisNumber is treated as 1-based and turned into the HomeLimitTable row index.
                axis = axis1.AxisNumber - 1;
                // Only columns 0 and 1 are read here; the home columns written at HomingDirection
                // plus two are not part of the masks.
                for (int j = 0; j < 2; j++)
                {
                    // When HomeLimitAll is selected, the same I/O number is used for every axis
                    // and both columns, so at most one bit is set in total.
                    i = Plc.Definitions.IsSelected(DefinitionTypes.HomeLimitAll) ? Plc.Definitions.FindIONumber(DefinitionTypes.HomeLimitAll) : HomeLimitTable[axis, j];
                    // Numbers outside 1 to 96, including 0 and 71000, match no bank and add
                    // nothing to any mask.
                    if (i >= 1 && i <= 16) // Acorn - 1st bank
                    {
                        a = GeneralUtils.ModifyBit(a, i, true);
                    }
                    else if (i >= 17 && i <= 32) // Ethernet 16/16 #1 - 2nd bank
                    {
                        // Turns the input number into a 1-based position within its bank. For
                        // example, input 20 becomes 20 minus 17 plus 1, which is 4. The other
                        // banks repeat this with their own first input.
                        i -= 17;
                        i++;
                        b = GeneralUtils.ModifyBit(b, i, true);
                    }
                    else if (i >= 33 && i <= 48) // Ethernet 16/16 #2 - 3rd bank
                    {
                        i -= 33;
                        i++;
                        c = GeneralUtils.ModifyBit(c, i, true);
                    }
                    else if (i >= 49 && i <= 64) // Ethernet 16/16 #3 - 4th bank
                    {
                        i -= 49;
                        i++;
                        d = GeneralUtils.ModifyBit(d, i, true);
                    }
                    else if (i >= 65 && i <= 80) // Ethernet 16/16 #4 - 5th bank
                    {
                        i -= 65;
                        i++;
                        e = GeneralUtils.ModifyBit(e, i, true);
                    }
                    else if (i >= 81 && i <= 96) // Ethernet 16/16 #5 - 6th bank
                    {
                        i -= 81;
                        i++;
                        f = GeneralUtils.ModifyBit(f, i, true);
                    }
                }
            }

            // ModifyBit receives 1-based positions, and each mask is shifted right by one before
            // it is stored.
            a >>= 1;
            b >>= 1;
            c >>= 1;
            d >>= 1;
            e >>= 1;
            f >>= 1;

            // Convert.ToUInt32 throws on a negative int, so this conversion depends on each mask
            // staying non-negative after the shift.
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_LIMITS, Convert.ToUInt32(a));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_1, Convert.ToUInt32(b));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_2, Convert.ToUInt32(c));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_3, Convert.ToUInt32(d));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_4, Convert.ToUInt32(e));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_5, Convert.ToUInt32(f));
        }

        /// <summary>
        /// For each axis that passes the filter, puts boundaries[i].IONumber into the home column
        /// at the axis's HomingDirection plus two. An axis qualifies if its label is not 'N', or if
        /// its 1-based index equals MasterAxisPairingValue while 4th or 5th axis pairing is
        /// enabled. Axes homing InPlace are skipped. A column is written only while it holds 0, so
        /// the first value set is kept across calls. The index i must be valid in boundaries.
        /// </summary>
        private void UpdateForHomeAll(List<Plc.Definition> boundaries, int i)
        {
            for (int index = 0; index < Axes.Count; index++)
            {
                if ((AxisHoming.MasterAxisPairingValue == index + 1 && AxisHoming.Is4thAxisPairingEnabled) ||
                    (AxisHoming.MasterAxisPairingValue == index + 1 && AxisHoming.Is5thAxisPairingEnabled) ||
                    Axes[index].Label != 'N')
                    if (Axes[index].HomingDirection != Direction.InPlace && HomeLimitTable[index, (int)Axes[index].HomingDirection + 2] == 0)
                        HomeLimitTable[index, (int)Axes[index].HomingDirection + 2] = boundaries[i].IONumber;
            }
        }

        /// <summary>
        /// Overwrites both limit columns, 0 and 1, of every axis with the same I/O number. No
        /// label, pairing or direction check is made, and any earlier value is replaced.
        /// </summary>
        private void UpdateForLimitAll(List<Plc.Definition> boundaries, int i)
        {
            for (int index = 0; index < Axes.Count; index++)
            {
                HomeLimitTable[index, 0] = boundaries[i].IONumber;
                HomeLimitTable[index, 1] = boundaries[i].IONumber;
            }
        }

        /// <summary>
        /// Fills home columns under the same filter and first-value-wins rule as UpdateForHomeAll.
        /// It then sets columns 0 and 1 of every axis to 71000 without the filter, a value outside
        /// the 1 to 96 range that SetupLimitOverride packs into its masks.
        /// </summary>
        private void UpdateForHomeLimitAll(List<Plc.Definition> boundaries, int i)
        {
            for (int index = 0; index < Axes.Count; index++)
            {
                if ((AxisHoming.MasterAxisPairingValue == index + 1 && AxisHoming.Is4thAxisPairingEnabled) ||
                    (AxisHoming.MasterAxisPairingValue == index + 1 && AxisHoming.Is5thAxisPairingEnabled) ||
                    Axes[index].Label != 'N')
                    if (Axes[index].HomingDirection != Direction.InPlace && HomeLimitTable[index, (int)Axes[index].HomingDirection + 2] == 0)
                        HomeLimitTable[index, (int)Axes[index].HomingDirection + 2] = boundaries[i].IONumber;

                HomeLimitTable[index, 0] = 71000;
                HomeLimitTable[index, 1] = 71000;
            }
        }

        public partial class ATCSetupData : IPageData
        {
            #region File Paths
            /// <summary>
            /// Read-only reference to the owning Data object; it can only be assigned at
            /// construction.
            /// </summary>
            private readonly Data data;
            /// <summary>
            /// The paths start with .\ and so resolve against the process's current directory, not
            /// the executable's folder. The resource paths come in mill/router and lathe pairs.
            /// </summary>
            private const String MillRouterUniversalM6 = ".\\resources\\ATC\\Universal\\mfunc6.mac";
            private const String MillRouterFixedCarouselM6 = ".\\resources\\ATC\\FixedCarousel\\mfunc6.mac";
            private const String LatheUniversalM6 = ".\\resources\\ATC\\Universal\\cnctch.mac";
            private const String LatheDefaultM6 = ".\\resources\\ATC\\Default\\cnctch.mac";
            private const String MillRouterM6 = ".\\mfunc6.mac";
            private const String LatheM6 = ".\\cnctch.mac";
            #endregion

            /// <summary>
            /// Selects the tool changer kind; the data objects below hold the settings for each
            /// kind.
            /// </summary>
            public ATCTypes AtcType { get; set; }
            public bool CustomToolChangeMacro { get; set; }
            /// <summary>
            /// Bin count as stored on this object; SaveRackMountBinData loops over
            /// Constants.RackMountBins instead.
            /// </summary>
            public int NumberofBins { get; set; }
            private int atctypes;
            public RackMountData RackMount { get; set; }
            /// <summary>
            /// SaveFixedCarouselData reads CarouselXPOS, CarouselYPOS and CarouselZPOS from this
            /// object, so it must be set before that method runs.
            /// </summary>
            public CarouselData Carousel { get; set; }
            public AxisDrivenTurrentData AxisDrivenTurret { get; set; }
            public CounterTurretData CounterTurret { get; set; }
            public TimeTurretData TimeTurret { get; set; }
            public GreyCodeData GreyCode { get; set; }
            public ElectricTurretData ElectricTurret { get; set; }
            /// <summary>
            /// Written into the macros as the L value of N600, the engage move, and saved in the
            /// rack mount XML as EngageSpeed.
            /// </summary>
            public double EngageSpeed { get; set; }
            /// <summary>
            /// Written into the macros as the L value of N700, the disengage move, and saved in the
            /// rack mount XML next to EngageSpeed.
            /// </summary>
            public double DisengageSpeed { get; set; }
            /// <summary>
            /// A public field rather than a property, so callers can replace or change the array
            /// directly.
            /// </summary>
            public int[] ToolBits;
        }
    }
}
