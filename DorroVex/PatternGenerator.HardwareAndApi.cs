/*
 * Drives the pattern generator's hardware and gives other code a static way to set and read its
 * patterns. Per-channel sample bits in dataBits are packed by updatehardware into one word per
 * sample, one bit per channel, and sent in two transfers through USBDevice.dataOut: a command
 * packet carrying word 0's high byte, then the whole buffer with the low three bits of dataOut[1]
 * forced to 1. Most static setters and per-channel loaders end by calling updatehardware, several
 * of them after changing bits of the third word through getThirdWordByteLSB and calling setScope.
 * Closing the window or turning the generator off sends a fixed shutdown sequence. resize keeps
 * the child controls in step with the window by applying width and height deltas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace DorroVex
{
    public partial class PatternGenerator : Window
    {
        /// <summary>
        /// In logic-analyzer-only mode the button flips single, writes it to bit 1 of the third
        /// word and pushes the pattern again through updatehardware. Otherwise it sets runPattern
        /// and resends the words already in signalInThememoryForThePatternGenerator. It does not
        /// rebuild them from dataBits, so an earlier updatehardware call must have packed them.
        /// getSetUp runs after either path.
        /// </summary>
        private void buttonRunPattern_Click(object sender, RoutedEventArgs e)
        {
            if (calibrate.onlyLogicAnalyzer)
            {
                single = !single;
                USBDevice.getThirdWordByteLSB(1, single);
                USBDevice.setScope();
                updatehardware();
            }
            else
            {
                runPattern = true;

                // Same command packet as in updatehardware: 4 in dataOut[1] and word 0's high byte
                // in dataOut[3].
                USBDevice.dataOut[3] = (byte)(signalInThememoryForThePatternGenerator[0] >> 8);
                USBDevice.dataOut[1] = 4;

                // This first send goes out before the buffer is filled, so apart from bytes 1 and
                // 3 it carries whatever dataOut held from earlier transfers.
                USBDevice.send();

                // Each word's low 16 bits are stored low byte first, at 2*i, then high byte, at
                // 2*i+1. For word 0x00001234 that is 0x34 then 0x12. This loop overwrites the 4
                // just placed in dataOut[1].
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    USBDevice.dataOut[2 * i + 1] = (byte)(signalInThememoryForThePatternGenerator[i] >> 8);
                    USBDevice.dataOut[2 * i] = Convert.ToByte(signalInThememoryForThePatternGenerator[i] % 256);
                }

                // With 32 channels, the upper 16 bits of word k go to the second half of the
                // buffer, at index 2*(k + memorySize), in the same low-then-high order. For word
                // 0xABCD1234 the bytes there are 0xCD then 0xAB.
                if (calibrate.CH32Bits == true)
                {
                    int normalize = 16;
                    int normalize2 = 256;
                    for (int i = SignalGenerator.memorySize; i < 2 * SignalGenerator.memorySize; i++)
                    {
                        USBDevice.dataOut[2 * i + 1] = (byte)(signalInThememoryForThePatternGenerator[i - SignalGenerator.memorySize] >> (normalize + 8));
                        USBDevice.dataOut[2 * i] = (byte)((signalInThememoryForThePatternGenerator[i - SignalGenerator.memorySize] >> normalize) % normalize2);
                    }
                }

                // These two lines keep the top five bits of dataOut[1], which now holds word 0's
                // high byte, and set its low three bits to 1. For 0x12 (00010010): 0x12 >> 3 = 2,
                // 2 << 3 = 16, plus 7 gives 23 (0x17). The largest result is 31 << 3 plus 7 = 255,
                // so Convert.ToByte cannot overflow.
                USBDevice.dataOut[1] = Convert.ToByte(USBDevice.dataOut[1] >> 3);
                USBDevice.dataOut[1] = Convert.ToByte((USBDevice.dataOut[1] << 3) + 7);
                USBDevice.send();
            }
            getSetUp();
        }

        /// <summary>
        /// Rebuilds every pattern word from dataBits and sends the full pattern memory to the
        /// device. It is the common end point of the static setters, the per-channel loaders and
        /// the turn-on path. The catch swallows any exception, so callers get no sign that a step
        /// threw, and a transfer already sent stays sent.
        /// </summary>
        private static void updatehardware()
        {
            try
            {
                // Every word is zeroed first because the next loop only adds bits. Without this, a
                // channel cleared since the last call would stay set in its word.
                for (int j = 0; j < SignalGenerator.memorySize; j++)
                {
                    for (int channel = 0; channel < maxNumberOfChannels; channel++)
                    {
                        signalInThememoryForThePatternGenerator[j] = 0;
                    }
                }

                // Channel c sets bit c of word j by adding 2^c. With channels 0 and 3 set at
                // sample j, the word becomes 1 + 8 = 9. The word was zeroed above, so no bit is
                // added twice.
                for (int j = 0; j < SignalGenerator.memorySize; j++)
                {
                    for (int channel = 0; channel < maxNumberOfChannels; channel++)
                    {
                        if (dataBits[channel, j])
                        {
                            signalInThememoryForThePatternGenerator[j] = (uint)(signalInThememoryForThePatternGenerator[j] + (int)Math.Pow(2, channel));
                        }
                    }
                }

                // Word 0's high byte goes into dataOut[3] for the command transfer, before the
                // word loop overwrites the buffer.
                USBDevice.dataOut[3] = (byte)(signalInThememoryForThePatternGenerator[0] >> 8);
                // The first send carries 4 in dataOut[1]. The second send below carries word 0's
                // high byte there instead, with its low three bits forced to 1.
                USBDevice.dataOut[1] = 4;
                USBDevice.send();

                // In 32-channel mode each word is split into four bytes: bits 0-15 go in the first
                // half of the buffer and bits 16-31 in the second half, the same layout
                // buttonRunPattern_Click writes. For 0x12345678 at sample i, dataOut[2i] = 0x78
                // and dataOut[2i+1] = 0x56. At index i + memorySize the two bytes are 0x34 and
                // 0x12.
                if (calibrate.CH32Bits == true)
                {
                    int normalize0 = 256;
                    int normalize1 = 65536;
                    int normalize2 = normalize1*256;
                    for (int i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        // The modulos only trim the intermediate ints, and each (byte) cast then
                        // keeps the low eight bits. byte0 is word % 2^24, whose low byte is bits
                        // 0-7. byte2 holds bits 8-15, byte4 bits 16-23 and byte5 bits 24-31. Each
                        // intermediate stays below 2^24, so the (int) casts stay in range.
                        int byte0 = (int)(signalInThememoryForThePatternGenerator[i] % (normalize2));
                        int byte1 = (int)(signalInThememoryForThePatternGenerator[i] >> 8);
                        int byte2 = byte1 % (normalize1);
                        int byte3 = (int)(signalInThememoryForThePatternGenerator[i] >> 16);
                        int byte4 = byte3 % (normalize0);
                        int byte5 = (int)(signalInThememoryForThePatternGenerator[i] >> 24);
                        USBDevice.dataOut[2 * i] = (byte)byte0;
                        USBDevice.dataOut[2 * i + 1] = (byte)byte2;
                        int index = i + SignalGenerator.memorySize;
                        USBDevice.dataOut[2 * index] = (byte)byte4;
                        USBDevice.dataOut[2 * index + 1] = (byte)byte5;
                    }
                }

                else
                {

                    // Without 32-channel mode only bits 0-15 of each word are sent, so rows 16 and
                    // up of dataBits do not reach the device.
                    for (int i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        USBDevice.dataOut[2 * i + 1] = (byte)(signalInThememoryForThePatternGenerator[i] >> 8);
                        USBDevice.dataOut[2 * i] = Convert.ToByte(signalInThememoryForThePatternGenerator[i] % 256);
                    }
                }

                // Same low-three-bit rewrite of dataOut[1] as in buttonRunPattern_Click. It comes
                // after the word loop, so it changes only the buffer copy of word 0's high byte;
                // the command packet already carried the unchanged byte in dataOut[3].
                USBDevice.dataOut[1] = Convert.ToByte(USBDevice.dataOut[1] >> 3);
                USBDevice.dataOut[1] = Convert.ToByte((USBDevice.dataOut[1] << 3) + 7);
                USBDevice.send();
            }
            catch{ }
        }

        /// <summary>
        /// Passes the window's Closed event to getClosingSetUP, which resets the device and the
        /// shared flags.
        /// </summary>
        void pattern_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        /// <summary>
        /// When the window object is finalized, this clears the shared sampling-clock flag in
        /// LogicAnalyzer. Nothing is sent to the device here; getClosingSetUP is the path that also
        /// writes the cleared flag out.
        /// </summary>
        ~PatternGenerator()
        {
            GC.Collect();
            LogicAnalyzer.samplingClockActive = false;
        }

        /// <summary>
        /// Undoes the generator's setup when its window closes. It raises close flags for the child
        /// windows, resets state, sends the device a fixed sequence of clock and mode updates,
        /// detaches the plot and list controls and clears Menu.pattern. turnOffThePatternGenerator
        /// sends the same device sequence without the window work and without resetArbgenOffset,
        /// and it writes false to bit 1 instead of the current single value.
        /// </summary>
        void getClosingSetUP()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            // These flags ask the group, signal and protocol windows to close too, so none stays
            // open without its parent. Only an open window reads and clears its flag, so each is
            // raised, as reset raises the math window's, before reset clears the ...IsAdded flags.
            if (groupWindowIsAdded) closeGroupWindow = true;
            if (signalWindowIsAdded) closeSignalWindow = true;
            if (protocolWindowIsAdded) closeProtocolWindow = true;
            reset();
            // turnOffThePatternGenerator and setClockToExternal make the same send(0) call.
            send(0);
            resetArbgenOffset();

            // A fixed packet with 1 in dataOut[1], 0 in dataOut[0] and 0x33 in dataOut[3], the
            // same bytes turnOffThePatternGenerator sends.
            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 0x33;
            USBDevice.send();

            // Bits 0, 4 and 1 of the third word receive the clock inversion, the now-cleared
            // sampling-clock flag and single. setScope comes after them, as it does wherever this
            // file changes these bits before a setScope call.
            USBDevice.getThirdWordByteLSB(0, invertClock);

            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);

            USBDevice.getThirdWordByteLSB(1, single);

            USBDevice.setScope();

            plotterGrid.Children.Remove(m);
            plotterGrid.Children.Remove(pp);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(plsl);
            // The state list unhooks its timer handler on Closed from its Loaded, which it never
            // gets when reset took it out of the grid before the window loaded.
            timer.refresh -= new EventHandler(plsl.update);

            // Menu.pattern goes false only after the device writes. turnOnThePatternGenerator
            // needs it false before it will start the generator again.
            Menu.pattern = false;
            GC.Collect();
            thelogicWindowHasJustBeenClosed = true;

        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Toggles between filling the work area from the top-left corner and the fixed 1175 x 720
        /// size. Restoring to normal size keeps the current window position.
        /// </summary>
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            windowIsMaximized = !windowIsMaximized;
            if (windowIsMaximized) { maximizeTheWindow(); }
            else { normalizeTheWindow(); }

            getSetUp();

        }

        void maximizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            // WorkArea is the primary screen minus the taskbar, so a maximized window does not
            // cover the taskbar.
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height; 
            resize();
        }

        void normalizeTheWindow()
        {
            // Both size paths call resize themselves. resize measures changes against the stored
            // previous size, so a later SizeChanged for the same size finds zero deltas.
            this.Width = 1175;
            this.Height = 720;
            resize();
        }


        /// <summary>
        /// hideMenus has an empty body, so only resize does any work here.
        /// </summary>
        private void pattern_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            resize();
        }

        /// <summary>
        /// Moves every sized child by the change in window size since the last completed call
        /// instead of computing sizes from scratch, so the children must start in step with
        /// previousWindowWidth/Height. A call with an unchanged window size gives zero deltas. If a
        /// step throws, the catch skips the update of previousWindowWidth/Height, and the next call
        /// measures its delta from the last completed call.
        /// </summary>
        void resize()
        {
            try
            {

                // Minimum window size is 390 x 300. The deltas below are taken after this clamp,
                // so children never shrink for a size the window did not reach.
                if (this.Width < 390) { this.Width = 390; }
                if (this.Height < 300) { this.Height = 300; }

                double deltaX = this.Width - previousWindowWidth;
                double deltaY = this.Height - previousWindowHeight;

                // mainGridHeightShoratge holds how far below zero the grid height would have gone,
                // so the grid regains height only after the window has grown back by that much.
                // Example: height 50, window shrinks by 80, x = -30, the shortage becomes -30 and
                // the height 0. A later growth of 40 gives x = 0 + 40 - 30 = 10.
                double x = mainGrid.Height + deltaY + mainGridHeightShoratge;
                if (x < 0)
                {
                    mainGridHeightShoratge = x;
                    x = 0;
                }
                else { mainGridHeightShoratge = 0; }
                mainGrid.Height = x;

                // The grid width is only clamped at zero and keeps no shortage. After a clamp it
                // grows back as soon as the window grows.
                double a = mainGrid.Width + deltaX;
                if (a < 0) { a = 0; }
                mainGrid.Width = a;

                // The title bar, resize strip, borders and plotter grid follow the deltas with no
                // clamp.
                borderTitleBar.Width = borderTitleBar.Width + deltaX;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + deltaX;


                // labelTime uses the same shortage carry as the grid height, through
                // labelWidthShortage.
                double b = labelTime.Width + deltaX + labelWidthShortage;

                if (b < 0)
                {
                    labelWidthShortage = b;
                    b = 0;
                }
                else { labelWidthShortage = 0; }

                labelTime.Width = b;
                borderLabel.Width = borderLabel.Width + deltaX;

                borderScreen.Width = borderScreen.Width + deltaX;
                borderScreen.Height = borderScreen.Height + deltaY;

                plotterGrid.Width = plotterGrid.Width + deltaX;
                plotterGrid.Height = plotterGrid.Height + deltaY;

                // The screen size fields are the window size truncated to ints, at least 1 and
                // rounded up to an even number. A height of 721 becomes 722, and a width of 1175
                // becomes 1176.
                patternGeneratorScreenHeight = (int)this.Height;
                patternGeneratorScreenWidth = (int)this.Width;

                if (patternGeneratorScreenHeight < 1) { patternGeneratorScreenHeight = 1; }
                if (patternGeneratorScreenWidth < 1) { patternGeneratorScreenWidth = 1; }

                if (patternGeneratorScreenHeight % 2 == 1) { patternGeneratorScreenHeight = patternGeneratorScreenHeight + 1; }
                if (patternGeneratorScreenWidth % 2 == 1) { patternGeneratorScreenWidth = patternGeneratorScreenWidth + 1; }

                // Only the stack panel follows deltaY. The list boxes and the rename box then copy
                // its height, which keeps them all the same height.
                stackPanelListBoxes.Height = stackPanelListBoxes.Height + deltaY;

                listBoxChannelNames.Height = stackPanelListBoxes.Height;
                textBoxRename.Height = listBoxChannelNames.Height;
                listBoxChannels.Height = listBoxChannelNames.Height;

                listBoxValueAtRef.Height = listBoxChannelNames.Height;
                listBoxValueAtT1.Height = listBoxChannelNames.Height;
                listBoxValueAtT2.Height = listBoxChannelNames.Height;

                listBoxValueAtTrigger.Height = listBoxChannelNames.Height;
                listBoxChannelStatus.Height = listBoxChannelNames.Height;

                listBoxChannelTriggerPatternA.Height = listBoxChannelNames.Height;
                listBoxChannelTriggerPatternEdgeA.Height = listBoxChannelNames.Height;
                patternPlotter.plotterHeight = patternPlotter.plotterHeight + deltaY;

                borderListBoxes.Height = borderListBoxes.Height + deltaY;
                listBoxAtTheRight.Height = listBoxAtTheRight.Height + deltaY;

                // previousWindowWidth/Height are stored only after every child has moved and
                // adjustDimensions has run, so they mark the last fully applied size.
                adjustDimensions();
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;

            }
            catch { }
        }

        /// <summary>
        /// Has an empty body; pattern_SizeChanged calls it before each resize.
        /// </summary>
        void hideMenus()
        {
        }

        /// <summary>
        /// DragMove throws unless the left button is down, which is why the button state is checked
        /// first.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) DragMove();
        }

        private void buttonEditGroup_Click(object sender, RoutedEventArgs e)
        {
            EditorchOptionMenu.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The edit menu shown by buttonEditGroup_Click is hidden as soon as the pointer leaves it.
        /// Entering it does nothing.
        /// </summary>
        private void EditorchOptionMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            hideEditorchOptionMenu();
        }

        private void EditorchOptionMenu_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        void hideEditorchOptionMenu()
        {
            EditorchOptionMenu.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Flips invertClock and calls getSetUp. In this file the flag is written to the device, as
        /// bit 0 of the third word, by getClosingSetUP and turnOffThePatternGenerator.
        /// </summary>
        private void buttonInvertClock_Click(object sender, RoutedEventArgs e)
        {
            invertClock = !invertClock;
            getSetUp();
        }


        /// <summary>
        /// Loads a capture into dataBits from a .bin, .txt or .m file the user picks. Binary files
        /// hold raw samples only. Text files carry a header whose second line gives the clock rate,
        /// followed by one sample per line. Any error is shown in a message box. getLabels,
        /// getSetUp and getMiniRefLine run even when the dialog is cancelled, and this method does
        /// not call updatehardware.
        /// </summary>
        private void buttonLoadDataCapturedByLogicAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // settingsAreRecalled stays true while the dialog and load run. The finally below
                // clears it also when the load throws.
                settingsAreRecalled = true;
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // Personal is the user's Documents folder, and the dialog opens in the PriveLia
                // folder under it.
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.Filter = " .txt|*.txt|.bin|*.bin|.m|*.m";
                dlg.DefaultExt = ".txt";

                if (dlg.ShowDialog() == true)
                {
                    // reset runs only after a file is chosen, so cancelling the dialog keeps the
                    // current pattern.
                    reset();

                    string fileName = dlg.FileName;
                    string fileType = System.IO.Path.GetExtension(fileName);

                    int startLine = 4;
                    int datalength = SignalGenerator.memorySize;
                    // The array is sized for a 4-line header plus the two extra lines of a .m
                    // file ("Data=[" and "];"). A longer file throws here, and the error is shown
                    // to the user.
                    string[] datastring = new string[startLine + datalength + 2];
                    int[] data = new int[SignalGenerator.memorySize];

                    if (fileType == ".bin")
                    {
                        // BinaryReader reads little-endian 16-bit samples, exactly memorySize of
                        // them, and ignores any extra bytes. A shorter file throws
                        // EndOfStreamException, which the catch reports; because the bit loop is
                        // never reached, dataBits keeps its state from before the load.
                        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(System.IO.File.Open(fileName, System.IO.FileMode.Open)))
                        {
                            for (int iii = 0; iii < datalength; iii++)
                            {
                                data[iii] = reader.ReadUInt16();
                            }
                        }
                    }

                    else
                    {
                        if (fileType == ".txt")
                        {
                            startLine = 4;
                        }
                        if (fileType == ".m")
                        {
                            startLine = 5;
                        }

                        int jjj = 0;
                        // Lines go into datastring in order. Entries past the end of a shorter
                        // file stay null.
                        foreach (string line in System.IO.File.ReadAllLines(fileName))
                        {
                            datastring[jjj] = line;
                            jjj = jjj + 1;
                        }

                        // The clock rate is the first run of digits on the second line. The
                        // pattern takes no sign or decimal point, so "12.5" reads as 12 and "-3"
                        // as 3. A line with no digits makes Double.Parse throw, and a missing line
                        // makes Regex.Match throw on null.
                        string s = Regex.Match(datastring[1], @"\d+").Value;
                        // Loading a text file switches synchronizedSampling off, as
                        // setClockToInternal does.
                        synchronizedSampling = false;
                        clockRate = Double.Parse(s);

                        textBoxClockrate.Text = Convert.ToString(clockRate);

                        for (int i = startLine; i < startLine + datalength; i++)
                        {
                            // Convert.ToUInt16 turns a null entry into 0, so a text file shorter
                            // than the data block ends in zero samples. Text that is not a whole
                            // number from 0 to 65535 throws.
                            data[i - startLine] = Convert.ToUInt16(datastring[i]);
                        }
                    }

                    // Bit j of sample i becomes dataBits[j, i]. Samples here are at most 16 bits,
                    // so any channel index of 16 or more is loaded as false. Example: a sample of
                    // 5 (binary 101) sets channels 0 and 2.
                    for (int i = 0; i < datalength; i++)
                    {
                        for (int j = 0; j < maxNumberOfChannels; j++)
                        {
                            if (((data[i] >> j) % 2) == 1) { dataBits[j, i] = true; }
                            else { dataBits[j, i] = false; }
                        }
                    }

                }

                // These run whether or not a file was chosen. fillListBoxes is raised last, after
                // the labels and setup are rebuilt.
                getLabels();
                getSetUp();
                getMiniRefLine();
                fillListBoxes = true;

            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Title);
            }
            finally { settingsAreRecalled = false; }
        }

        /// <summary>
        /// Starts the generator from static code only when no instrument mode in Menu is active, no
        /// calibration is running and the logic analyzer hardware is available. Otherwise it
        /// returns without acting or reporting why. Menu.pattern is set only after initialization
        /// and the first updatehardware call have returned.
        /// </summary>
        public static void turnOnThePatternGenerator()
        {
            if (!Menu.pattern && !Menu.logic && !Menu.scope && !Menu.spectrum && !Menu.logger && !Menu.generator && !Menu.TDR && !Menu.freqPhase && !Menu.bode && !Menu.VNA && !Menu.mixed && !Menu.lockIn && !InitializeTheInstrument.calibrationInProgress && Menu.LogicAnalyzerIsAvailable)
            {
                PatternGenerator.initialize();
                InitializeTheInstrument.initializePatternGeenrator();
                PatternGenerator.updatehardware();
                Menu.pattern = true;
            }


        }

        /// <summary>
        /// Static version of getClosingSetUP's device sequence, with no child windows, reset,
        /// resetArbgenOffset or control removal, and with bit 1 written as false instead of single.
        /// It does not check Menu.pattern, so calling it while the generator is off still sends the
        /// whole sequence.
        /// </summary>
        public static void turnOffThePatternGenerator()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            PatternGenerator.send(0);

            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 0x33;
            USBDevice.send();

            USBDevice.getThirdWordByteLSB(0, PatternGenerator.invertClock);

            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);

            USBDevice.getThirdWordByteLSB(1, false);

            USBDevice.setScope();
            Menu.pattern = false;
            GC.Collect();

        }

        /// <summary>
        /// Any failure in loadSettings or in the transfer is swallowed. If loadSettings throws,
        /// updatehardware does not run.
        /// </summary>
        public static void loadPatternGeneratorSettings(string fileName)
        {
            try
            {
                loadSettings(fileName);
                updatehardware();
            }

            catch { }
        }

        /// <summary>
        /// Each LoadChNPattern copies the caller's array into row N-1 of dataBits and pushes the
        /// whole pattern with updatehardware. Only the first memorySize entries are read. A null or
        /// shorter array throws inside the loop: the catch swallows it, the samples copied so far
        /// stay in dataBits and nothing is sent.
        /// </summary>
        public static void LoadCh1Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[0, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        /// <summary>
        /// Same as LoadCh1Pattern for row 1, which is bit 1 of each word.
        /// </summary>
        public static void LoadCh2Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[1, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh3Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[2, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh4Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[3, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh5Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[4, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh6Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[5, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh7Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[6, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh8Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[7, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        /// <summary>
        /// Row 8 is bit 8, stored in the high byte at 2*i+1 in both buffer layouts.
        /// </summary>
        public static void LoadCh9Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[8, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh10Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[9, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh11Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[10, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh12Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[11, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh13Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[12, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh14Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[13, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh15Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[14, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh16Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[15, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        /// <summary>
        /// Rows 16 to 31 are bits 16-31. updatehardware sends them only in 32-channel mode, in the
        /// second half of the buffer.
        /// </summary>
        public static void LoadCh17Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[16, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh18Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[17, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh19Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[18, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh20Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[19, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh21Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[20, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh22Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[21, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh23Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[22, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh24Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[23, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh25Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[24, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh26Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[25, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh27Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[26, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh28Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[27, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh29Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[28, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh30Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[29, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        public static void LoadCh31Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[30, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }


        /// <summary>
        /// Row 31 is the top bit of each word, carried in byte5 of the 32-channel layout.
        /// </summary>
        public static void LoadCh32Pattern(bool[] data)
        {
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    dataBits[31, i] = data[i];
                }
                PatternGenerator.updatehardware();
            }
            catch { }
        }

        /// <summary>
        /// Each getChNPattern returns a new array that holds a copy of row N-1 of dataBits, so
        /// changing the result does not change the pattern. If dataBits has fewer than memorySize
        /// columns, the catch stops the copy and the remaining entries stay false.
        /// </summary>
        public static bool[] getCh1Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[0, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh2Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[1, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh3Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[2, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh4Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[3, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh5Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[4, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh6Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[5, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh7Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[6, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh8Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[7, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh9Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[8, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh10Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[9, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh11Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[10, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh12Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[11, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh13Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[12, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh14Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[13, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh15Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[14, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh16Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[15, i];
                }
            }
            catch { }

            return data;
        }


        /// <summary>
        /// Rows 16 to 31 can hold data even when 32-channel mode is off. The getter returns them as
        /// stored, whether or not they reached the device.
        /// </summary>
        public static bool[] getCh17Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[16, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh18Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[17, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh19Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[18, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh20Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[19, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh21Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[20, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh22Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[21, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh23Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[22, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh24Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[23, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh25Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[24, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh26Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[25, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh27Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[26, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh28Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[27, i];
                }
            }
            catch { }

            return data;
        }


        public static bool[] getCh29Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[28, i];
                }
            }
            catch { }

            return data;
        }



        public static bool[] getCh30Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[29, i];
                }
            }
            catch { }

            return data;
        }

        public static bool[] getCh31Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[30, i];
                }
            }
            catch { }

            return data;
        }

        /// <summary>
        /// Row 31, the top bit of each word.
        /// </summary>
        public static bool[] getCh32Pattern()
        {
            bool[] data = new bool[SignalGenerator.memorySize];
            try
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    data[i] = dataBits[31, i];
                }
            }
            catch { }

            return data;
        }

        /// <summary>
        /// Accepts only values from minClockRate to maxClockRate inclusive. Anything else, NaN
        /// included, is ignored without a report and leaves clockRate unchanged. The new rate goes
        /// out through send before the pattern is pushed again.
        /// </summary>
        public static void setClockFrequency(double clockFrequency)
        {
            if (clockFrequency <= maxClockRate && clockFrequency >= minClockRate)
            {
                clockRate = clockFrequency;
                send(clockRate);
                updatehardware();
            }
        }

        /// <summary>
        /// The trigger bit is the inverse of risingTrig: a rising edge writes false to bit 3 of the
        /// third word and a falling edge writes true. setScope follows, then the pattern is pushed
        /// again.
        /// </summary>
        public static void setTriggerToRisingEdge()
        {
            Oscilloscope.risingTrig = true;
            USBDevice.getThirdWordByteLSB(3, !Oscilloscope.risingTrig);
            USBDevice.setScope();
            updatehardware();
        }

        /// <summary>
        /// Same as setTriggerToRisingEdge, with bit 3 written as true.
        /// </summary>
        public static void setTriggerToFallingEdge()
        {
            Oscilloscope.risingTrig = false;
            USBDevice.getThirdWordByteLSB(3, !Oscilloscope.risingTrig);
            USBDevice.setScope();
            updatehardware();
        }

        /// <summary>
        /// Switches to the internal clock by writing false to bit 5 for externalCk and true to bit
        /// 4 for the sampling clock. Then the stored clockRate is sent and the pattern is pushed.
        /// </summary>
        public static void setClockToInternal()
        {
            synchronizedSampling = false;
            externalCk = false;
            USBDevice.getThirdWordByteLSB(5, externalCk);
            LogicAnalyzer.samplingClockActive = true;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            PatternGenerator.send(PatternGenerator.clockRate);
            updatehardware();
        }

        /// <summary>
        /// Switches to the external clock. synchronizedSampling and externalCk become true, timeEnd
        /// covers the full memory size and bit 5 of the third word is set. setScope follows, and
        /// send(0) is called in place of the stored clock rate before the pattern is pushed.
        /// </summary>
        public static void setClockToExternal()
        {
            synchronizedSampling = true;
            externalCk = true;
            timeEnd = SignalGenerator.memorySize;
            externalCk = synchronizedSampling;
            USBDevice.getThirdWordByteLSB(5, externalCk);
            USBDevice.setScope();
            PatternGenerator.send(0);
            updatehardware();
        }
    }
}
