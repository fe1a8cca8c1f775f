/*
 * Drives an editor window for a user-defined clocked serial pattern, where each channel has a
 * name, a string of bits, a data/control flag and start and stop levels, and one channel is the
 * clock. Every button and text box handler writes its change into the static PatternGenerator
 * arrays and then calls getSetup, which redraws names, labels and bit strings from that state and
 * ends by calling getDataBits. getDataBits rebuilds PatternGenerator.dataBits from the bit strings
 * in three parts: a start region, a frame with two samples per bit and a toggling clock, and a
 * stop region that runs to the end of memory. The methods share clockChannelIndex and dataString.
 * The window can save or load the whole setup as a fixed sequence of text lines. It closes itself
 * when a timer tick finds PatternGenerator.closeCustomProtocolWindow set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for patternGeneratorCustomProtocol.xaml
    /// </summary>
    public partial class patternGeneratorCustomProtocol : Window
    {
        // set up the fields
        // arrays that hold the text boxes' data
        private string[] dataString;
        /// <summary>
        /// Display names for each channel, rebuilt by getSetup on every redraw. The clock channel
        /// shows "CK" and every other channel shows its entry in
        /// PatternGenerator.modifiedChannelNames, so anything written here directly is replaced on
        /// the next redraw.
        /// </summary>
        private string[] dataNames;
        /// <summary>
        /// Zero-based index of the channel that getDataBits drives as the clock and skips when it
        /// writes data. 16 is only the starting value: getSetup replaces it whenever some channel
        /// has its customProtocolDataIsClock flag set, and loading a settings file replaces it with
        /// the file's first line.
        /// </summary>
        private int clockChannelIndex;
        /// <summary>
        /// Slot in the PatternGenerator group tables that this window writes to, fixed at the last
        /// slot (maxNumberOfGroups - 1). refreshDisplay and makeProtocol both index the group
        /// arrays with it.
        /// </summary>
        private int protocolIndex;

        // constructor
        public patternGeneratorCustomProtocol()
        {
            // the default clock index
            clockChannelIndex = 16;
            // get the protocol index
            protocolIndex = PatternGenerator.maxNumberOfGroups - 1;

            // call the component
            InitializeComponent();

            // initialize the fields
            buttonCh0DC.Background = paint.getBrush();
            // Every Data/Control button, including those for channels 16 to 31, gets its
            // background here even when the 32-channel panel is removed a few lines below. These
            // writes touch only controls and not the per-channel arrays, so they need no
            // channel-count check.
            buttonCh1DC.Background = paint.getBrush();
            buttonCh2DC.Background = paint.getBrush();
            buttonCh3DC.Background = paint.getBrush();
            buttonCh4DC.Background = paint.getBrush();
            buttonCh5DC.Background = paint.getBrush();
            buttonCh6DC.Background = paint.getBrush();
            buttonCh7DC.Background = paint.getBrush();
            buttonCh8DC.Background = paint.getBrush();
            buttonCh9DC.Background = paint.getBrush();
            buttonCh10DC.Background = paint.getBrush();
            buttonCh11DC.Background = paint.getBrush();
            buttonCh12DC.Background = paint.getBrush();
            buttonCh13DC.Background = paint.getBrush();
            buttonCh14DC.Background = paint.getBrush();
            buttonCh15DC.Background = paint.getBrush();
            buttonCh16DC.Background = paint.getBrush();
            buttonCh17DC.Background = paint.getBrush();
            buttonCh18DC.Background = paint.getBrush();
            buttonCh19DC.Background = paint.getBrush();
            buttonCh20DC.Background = paint.getBrush();
            buttonCh21DC.Background = paint.getBrush();
            buttonCh22DC.Background = paint.getBrush();
            buttonCh23DC.Background = paint.getBrush();
            buttonCh24DC.Background = paint.getBrush();
            buttonCh25DC.Background = paint.getBrush();
            buttonCh26DC.Background = paint.getBrush();
            buttonCh27DC.Background = paint.getBrush();
            buttonCh28DC.Background = paint.getBrush();
            buttonCh29DC.Background = paint.getBrush();
            buttonCh30DC.Background = paint.getBrush();
            buttonCh31DC.Background = paint.getBrush();

            // Both arrays hold one entry per channel, so every channel index used below must stay
            // under maxNumberOfChannels. dataString entries start as null until getDataBits copies
            // the data text boxes into them. Both arrays must exist before the getSetup call
            // further down, because getSetup reads and writes them.
            dataString = new string[PatternGenerator.maxNumberOfChannels];
            dataNames = new string[PatternGenerator.maxNumberOfChannels];

            // With any channel count other than 32, stackPanelEverything32 is taken out of
            // stackPanelEverything. From here on, every access to controls or array entries 16 to
            // 31 is wrapped in a maxNumberOfChannels == 32 check. Rows 0 to 15 are used without a
            // check, so at least 16 channels are assumed.
            if (PatternGenerator.maxNumberOfChannels != 32)
            {
                stackPanelEverything.Children.Remove(stackPanelEverything32);
            }

            // this is the brush of the title bar
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // Exit uses the on brush, and reset, save and load share the utility brush. These
            // colours are set once here, unlike the invert-clock button, whose brush getSetup
            // recomputes from customProtocolInvertCK on every redraw.
            buttonExit.Background = paint.getOnBrush();
            buttonReset.Background = paint.getUtilityBrush();
            buttonSaveProtocol.Background = paint.getUtilityBrush();
            buttonLoadProtocol.Background = paint.getUtilityBrush();

            // get the setup
            getSetup();

            // use the timer to run the update() function
            timer.refresh += new EventHandler(update);
            // detach from the timer when the window isn't needed anymore, save computer resources
            this.Loaded += (sender, e) =>
            {
                // The Closed handler is attached only once Loaded fires and the host window can be
                // looked up. If GetWindow returns null, no handler is attached and the update
                // subscription stays in place.
                Window win = Window.GetWindow(this);
                if (win != null)
                {
                    win.Closed += (sender2, e2) =>
                    {
                        // A new EventHandler over the same instance method compares equal to the
                        // one added in the constructor, so this removal takes out that
                        // subscription and the timer stops calling update for a closed window.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }// end constractor
        //
        //
        //---------------------------------------------------------------------------------------------------
        // Functions
        // thsi function resets the custom protocol
        private void reset()
        {
            // Marks every channel as data, bounded by the flag array's own length rather than by
            // maxNumberOfChannels. The clock channel is switched back to control by getSetup,
            // which resetValues and buttonReset_Click both call afterwards.
            for (int index = 0; index < PatternGenerator.isCustomProtocolChData.Length; index++)
            {
                PatternGenerator.isCustomProtocolChData[index] = true;
            }
            // The reset frame length is eight bits. The length text box is not touched here, so it
            // can show a different number until the user edits it.
            PatternGenerator.customProtocolLength = 8;

            // resetValues then clears the stored pattern and every per-channel setting, and leaves
            // channel index 15 as the clock.
            resetValues();
        }// end reset
        //
        // this function gets the setup
        private void getSetup()
        {
            // dsiplay the channel names and the clock channel names
            for (int channelIndex = 0; channelIndex < PatternGenerator.maxNumberOfChannels; channelIndex++)
            {
                // check if the channel is clock
                if (PatternGenerator.customProtocolDataIsClock[channelIndex])
                {
                    // A clock channel shows "CK" instead of its stored name and is forced to
                    // control. Because the loop runs upward, if several clock flags are set, the
                    // highest-numbered one ends up in clockChannelIndex. When no flag is set,
                    // clockChannelIndex keeps its previous value.
                    dataNames[channelIndex] = "CK";
                    clockChannelIndex = channelIndex;
                    // let the clock be a control
                    PatternGenerator.isCustomProtocolChData[channelIndex] = false;
                }
                else
                {
                    // Non-clock channels show the entry in modifiedChannelNames, the same entry
                    // the name box handlers write to, so a name typed into a box survives the
                    // redraw.
                    dataNames[channelIndex] = PatternGenerator.modifiedChannelNames[channelIndex];
                }
            }

            // The invert-clock button colour is the window's only view of customProtocolInvertCK.
            // getDataBits reads the same flag to choose which clock phase is high.
            if (PatternGenerator.customProtocolInvertCK)
            {
                buttonInvertCk.Background = paint.getOnBrush();
            }
            else
            {
                buttonInvertCk.Background = paint.getOffBrush();
            }

            // Writing a name box can raise that box's change handler, which stores the box text
            // back into modifiedChannelNames and calls getSetup again, so getSetup can be
            // re-entered from inside these assignments. For the clock channel, this is how "CK"
            // can end up stored as the channel's name.
            if (PatternGenerator.maxNumberOfChannels == 32)
            {
                // Names for channels 16 to 31 are written only in the 32-channel layout, where
                // their boxes are still part of the window.
                TextBoxCh31.Text = dataNames[31];
                TextBoxCh30.Text = dataNames[30];
                TextBoxCh29.Text = dataNames[29];
                TextBoxCh28.Text = dataNames[28];
                TextBoxCh27.Text = dataNames[27];
                TextBoxCh26.Text = dataNames[26];
                TextBoxCh25.Text = dataNames[25];
                TextBoxCh24.Text = dataNames[24];
                TextBoxCh23.Text = dataNames[23];
                TextBoxCh22.Text = dataNames[22];
                TextBoxCh21.Text = dataNames[21];
                TextBoxCh20.Text = dataNames[20];
                TextBoxCh19.Text = dataNames[19];
                TextBoxCh18.Text = dataNames[18];
                TextBoxCh17.Text = dataNames[17];
                TextBoxCh16.Text = dataNames[16];
            }
            // Rows 0 to 15 exist in every layout, so these assignments run without a channel-count
            // check.
            TextBoxCh15.Text = dataNames[15];
            TextBoxCh14.Text = dataNames[14];
            TextBoxCh13.Text = dataNames[13];
            TextBoxCh12.Text = dataNames[12];
            TextBoxCh11.Text = dataNames[11];
            TextBoxCh10.Text = dataNames[10];
            TextBoxCh9.Text = dataNames[9];
            TextBoxCh8.Text = dataNames[8];
            TextBoxCh7.Text = dataNames[7];
            TextBoxCh6.Text = dataNames[6];
            TextBoxCh5.Text = dataNames[5];
            TextBoxCh4.Text = dataNames[4];
            TextBoxCh3.Text = dataNames[3];
            TextBoxCh2.Text = dataNames[2];
            TextBoxCh1.Text = dataNames[1];
            TextBoxCh0.Text = dataNames[0];
            if (PatternGenerator.maxNumberOfChannels == 32)
            {
                // Data boxes are filled from dataString, which holds either what getDataBits last
                // read from the boxes or what a settings file supplied. Each write can raise that
                // box's change handler and run getDataBits before this method reaches its own call
                // at the end.
                TextBoxCh31Data.Text = dataString[31];
                TextBoxCh30Data.Text = dataString[30];
                TextBoxCh29Data.Text = dataString[29];
                TextBoxCh28Data.Text = dataString[28];
                TextBoxCh27Data.Text = dataString[27];
                TextBoxCh26Data.Text = dataString[26];
                TextBoxCh25Data.Text = dataString[25];
                TextBoxCh24Data.Text = dataString[24];
                TextBoxCh23Data.Text = dataString[23];
                TextBoxCh22Data.Text = dataString[22];
                TextBoxCh21Data.Text = dataString[21];
                TextBoxCh20Data.Text = dataString[20];
                TextBoxCh19Data.Text = dataString[19];
                TextBoxCh18Data.Text = dataString[18];
                TextBoxCh17Data.Text = dataString[17];
                TextBoxCh16Data.Text = dataString[16];
            }
            TextBoxCh15Data.Text = dataString[15];
            TextBoxCh14Data.Text = dataString[14];
            TextBoxCh13Data.Text = dataString[13];
            TextBoxCh12Data.Text = dataString[12];
            TextBoxCh11Data.Text = dataString[11];
            TextBoxCh10Data.Text = dataString[10];
            TextBoxCh9Data.Text = dataString[9];
            TextBoxCh8Data.Text = dataString[8];
            TextBoxCh7Data.Text = dataString[7];
            TextBoxCh6Data.Text = dataString[6];
            TextBoxCh5Data.Text = dataString[5];
            TextBoxCh4Data.Text = dataString[4];
            TextBoxCh3Data.Text = dataString[3];
            TextBoxCh2Data.Text = dataString[2];
            TextBoxCh1Data.Text = dataString[1];
            TextBoxCh0Data.Text = dataString[0];

            // The labels follow isCustomProtocolChData. The first loop has already forced the
            // clock channel's flag to false, so the clock's button reads Control here whatever the
            // user last clicked.
            if (PatternGenerator.isCustomProtocolChData[0])
            {
                buttonCh0DC.Content = "Data";
            }
            else
            {
                buttonCh0DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[1])
            {
                buttonCh1DC.Content = "Data";
            }
            else
            {
                buttonCh1DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[2])
            {
                buttonCh2DC.Content = "Data";
            }
            else
            {
                buttonCh2DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[3])
            {
                buttonCh3DC.Content = "Data";
            }
            else
            {
                buttonCh3DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[4])
            {
                buttonCh4DC.Content = "Data";
            }
            else
            {
                buttonCh4DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[5])
            {
                buttonCh5DC.Content = "Data";
            }
            else
            {
                buttonCh5DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[6])
            {
                buttonCh6DC.Content = "Data";
            }
            else
            {
                buttonCh6DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[7])
            {
                buttonCh7DC.Content = "Data";
            }
            else
            {
                buttonCh7DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[8])
            {
                buttonCh8DC.Content = "Data";
            }
            else
            {
                buttonCh8DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[9])
            {
                buttonCh9DC.Content = "Data";
            }
            else
            {
                buttonCh9DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[10])
            {
                buttonCh10DC.Content = "Data";
            }
            else
            {
                buttonCh10DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[11])
            {
                buttonCh11DC.Content = "Data";
            }
            else
            {
                buttonCh11DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[12])
            {
                buttonCh12DC.Content = "Data";
            }
            else
            {
                buttonCh12DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[13])
            {
                buttonCh13DC.Content = "Data";
            }
            else
            {
                buttonCh13DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[14])
            {
                buttonCh14DC.Content = "Data";
            }
            else
            {
                buttonCh14DC.Content = "Control";
            }
            if (PatternGenerator.isCustomProtocolChData[15])
            {
                buttonCh15DC.Content = "Data";
            }
            else
            {
                buttonCh15DC.Content = "Control";
            }
            if (PatternGenerator.maxNumberOfChannels == 32)
            {
                if (PatternGenerator.isCustomProtocolChData[16])
                {
                    buttonCh16DC.Content = "Data";
                }
                else
                {
                    buttonCh16DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[17])
                {
                    buttonCh17DC.Content = "Data";
                }
                else
                {
                    buttonCh17DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[18])
                {
                    buttonCh18DC.Content = "Data";
                }
                else
                {
                    buttonCh18DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[19])
                {
                    buttonCh19DC.Content = "Data";
                }
                else
                {
                    buttonCh19DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[20])
                {
                    buttonCh20DC.Content = "Data";
                }
                else
                {
                    buttonCh20DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[21])
                {
                    buttonCh21DC.Content = "Data";
                }
                else
                {
                    buttonCh21DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[22])
                {
                    buttonCh22DC.Content = "Data";
                }
                else
                {
                    buttonCh22DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[23])
                {
                    buttonCh23DC.Content = "Data";
                }
                else
                {
                    buttonCh23DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[24])
                {
                    buttonCh24DC.Content = "Data";
                }
                else
                {
                    buttonCh24DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[25])
                {
                    buttonCh25DC.Content = "Data";
                }
                else
                {
                    buttonCh25DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[26])
                {
                    buttonCh26DC.Content = "Data";
                }
                else
                {
                    buttonCh26DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[27])
                {
                    buttonCh27DC.Content = "Data";
                }
                else
                {
                    buttonCh27DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[28])
                {
                    buttonCh28DC.Content = "Data";
                }
                else
                {
                    buttonCh28DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[29])
                {
                    buttonCh29DC.Content = "Data";
                }
                else
                {
                    buttonCh29DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[30])
                {
                    buttonCh30DC.Content = "Data";
                }
                else
                {
                    buttonCh30DC.Content = "Control";
                }
                if (PatternGenerator.isCustomProtocolChData[31])
                {
                    buttonCh31DC.Content = "Data";
                }
                else
                {
                    buttonCh31DC.Content = "Control";
                }
            }

            // Start and stop buttons show the stored level as "1" or "0". getDataBits copies the
            // start level into every sample before the frame and the stop level into every sample
            // after it.
            if (PatternGenerator.customProtocolStartBit[0])
            {
                buttonCh0Start.Content = "1";
            }
            else
            {
                buttonCh0Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[1])
            {
                buttonCh1Start.Content = "1";
            }
            else
            {
                buttonCh1Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[2])
            {
                buttonCh2Start.Content = "1";
            }
            else
            {
                buttonCh2Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[3])
            {
                buttonCh3Start.Content = "1";
            }
            else
            {
                buttonCh3Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[4])
            {
                buttonCh4Start.Content = "1";
            }
            else
            {
                buttonCh4Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[5])
            {
                buttonCh5Start.Content = "1";
            }
            else
            {
                buttonCh5Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[6])
            {
                buttonCh6Start.Content = "1";
            }
            else
            {
                buttonCh6Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[7])
            {
                buttonCh7Start.Content = "1";
            }
            else
            {
                buttonCh7Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[8])
            {
                buttonCh8Start.Content = "1";
            }
            else
            {
                buttonCh8Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[9])
            {
                buttonCh9Start.Content = "1";
            }
            else
            {
                buttonCh9Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[10])
            {
                buttonCh10Start.Content = "1";
            }
            else
            {
                buttonCh10Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[11])
            {
                buttonCh11Start.Content = "1";
            }
            else
            {
                buttonCh11Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[12])
            {
                buttonCh12Start.Content = "1";
            }
            else
            {
                buttonCh12Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[13])
            {
                buttonCh13Start.Content = "1";
            }
            else
            {
                buttonCh13Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[14])
            {
                buttonCh14Start.Content = "1";
            }
            else
            {
                buttonCh14Start.Content = "0";
            }
            if (PatternGenerator.customProtocolStartBit[15])
            {
                buttonCh15Start.Content = "1";
            }
            else
            {
                buttonCh15Start.Content = "0";
            }
            if (PatternGenerator.maxNumberOfChannels == 32)
            {
                if (PatternGenerator.customProtocolStartBit[16])
                {
                    buttonCh16Start.Content = "1";
                }
                else
                {
                    buttonCh16Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[17])
                {
                    buttonCh17Start.Content = "1";
                }
                else
                {
                    buttonCh17Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[18])
                {
                    buttonCh18Start.Content = "1";
                }
                else
                {
                    buttonCh18Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[19])
                {
                    buttonCh19Start.Content = "1";
                }
                else
                {
                    buttonCh19Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[20])
                {
                    buttonCh20Start.Content = "1";
                }
                else
                {
                    buttonCh20Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[21])
                {
                    buttonCh21Start.Content = "1";
                }
                else
                {
                    buttonCh21Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[22])
                {
                    buttonCh22Start.Content = "1";
                }
                else
                {
                    buttonCh22Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[23])
                {
                    buttonCh23Start.Content = "1";
                }
                else
                {
                    buttonCh23Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[24])
                {
                    buttonCh24Start.Content = "1";
                }
                else
                {
                    buttonCh24Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[25])
                {
                    buttonCh25Start.Content = "1";
                }
                else
                {
                    buttonCh25Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[26])
                {
                    buttonCh26Start.Content = "1";
                }
                else
                {
                    buttonCh26Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[27])
                {
                    buttonCh27Start.Content = "1";
                }
                else
                {
                    buttonCh27Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[28])
                {
                    buttonCh28Start.Content = "1";
                }
                else
                {
                    buttonCh28Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[29])
                {
                    buttonCh29Start.Content = "1";
                }
                else
                {
                    buttonCh29Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[30])
                {
                    buttonCh30Start.Content = "1";
                }
                else
                {
                    buttonCh30Start.Content = "0";
                }
                if (PatternGenerator.customProtocolStartBit[31])
                {
                    buttonCh31Start.Content = "1";
                }
                else
                {
                    buttonCh31Start.Content = "0";
                }
            }

            if (PatternGenerator.customProtocolStopBit[0])
            {
                buttonCh0Stop.Content = "1";
            }
            else
            {
                buttonCh0Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[1])
            {
                buttonCh1Stop.Content = "1";
            }
            else
            {
                buttonCh1Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[2])
            {
                buttonCh2Stop.Content = "1";
            }
            else
            {
                buttonCh2Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[3])
            {
                buttonCh3Stop.Content = "1";
            }
            else
            {
                buttonCh3Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[4])
            {
                buttonCh4Stop.Content = "1";
            }
            else
            {
                buttonCh4Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[5])
            {
                buttonCh5Stop.Content = "1";
            }
            else
            {
                buttonCh5Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[6])
            {
                buttonCh6Stop.Content = "1";
            }
            else
            {
                buttonCh6Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[7])
            {
                buttonCh7Stop.Content = "1";
            }
            else
            {
                buttonCh7Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[8])
            {
                buttonCh8Stop.Content = "1";
            }
            else
            {
                buttonCh8Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[9])
            {
                buttonCh9Stop.Content = "1";
            }
            else
            {
                buttonCh9Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[10])
            {
                buttonCh10Stop.Content = "1";
            }
            else
            {
                buttonCh10Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[11])
            {
                buttonCh11Stop.Content = "1";
            }
            else
            {
                buttonCh11Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[12])
            {
                buttonCh12Stop.Content = "1";
            }
            else
            {
                buttonCh12Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[13])
            {
                buttonCh13Stop.Content = "1";
            }
            else
            {
                buttonCh13Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[14])
            {
                buttonCh14Stop.Content = "1";
            }
            else
            {
                buttonCh14Stop.Content = "0";
            }
            if (PatternGenerator.customProtocolStopBit[15])
            {
                buttonCh15Stop.Content = "1";
            }
            else
            {
                buttonCh15Stop.Content = "0";
            }

            if (PatternGenerator.maxNumberOfChannels == 32)
            {
                if (PatternGenerator.customProtocolStopBit[16])
                {
                    buttonCh16Stop.Content = "1";
                }
                else
                {
                    buttonCh16Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[17])
                {
                    buttonCh17Stop.Content = "1";
                }
                else
                {
                    buttonCh17Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[18])
                {
                    buttonCh18Stop.Content = "1";
                }
                else
                {
                    buttonCh18Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[19])
                {
                    buttonCh19Stop.Content = "1";
                }
                else
                {
                    buttonCh19Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[20])
                {
                    buttonCh20Stop.Content = "1";
                }
                else
                {
                    buttonCh20Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[21])
                {
                    buttonCh21Stop.Content = "1";
                }
                else
                {
                    buttonCh21Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[22])
                {
                    buttonCh22Stop.Content = "1";
                }
                else
                {
                    buttonCh22Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[23])
                {
                    buttonCh23Stop.Content = "1";
                }
                else
                {
                    buttonCh23Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[24])
                {
                    buttonCh24Stop.Content = "1";
                }
                else
                {
                    buttonCh24Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[25])
                {
                    buttonCh25Stop.Content = "1";
                }
                else
                {
                    buttonCh25Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[26])
                {
                    buttonCh26Stop.Content = "1";
                }
                else
                {
                    buttonCh26Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[27])
                {
                    buttonCh27Stop.Content = "1";
                }
                else
                {
                    buttonCh27Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[28])
                {
                    buttonCh28Stop.Content = "1";
                }
                else
                {
                    buttonCh28Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[29])
                {
                    buttonCh29Stop.Content = "1";
                }
                else
                {
                    buttonCh29Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[30])
                {
                    buttonCh30Stop.Content = "1";
                }
                else
                {
                    buttonCh30Stop.Content = "0";
                }
                if (PatternGenerator.customProtocolStopBit[31])
                {
                    buttonCh31Stop.Content = "1";
                }
                else
                {
                    buttonCh31Stop.Content = "0";
                }
            }
            // The redraw ends by regenerating PatternGenerator.dataBits, so any handler that calls
            // getSetup also refreshes the pattern. The protocol length handlers call neither, so a
            // new length takes effect at the next call that does.
            getDataBits();
        }// end get the setup
        //
        // this function refresh the display
        private void refreshDisplay()
        {
            // Packs the indices of all channels flagged as data, in ascending order, into the
            // first columns of this window's group row, then stores how many there are. Columns
            // past that count keep whatever they held before. Example: with channels 0, 1 and 3 as
            // data, groups[protocolIndex, 0..2] become 0, 1 and 3, and the count becomes 3.
            int groupIndex = 0;
            for (int channelIndex = 0; channelIndex < PatternGenerator.maxNumberOfChannels; channelIndex++)
            {
                if (PatternGenerator.isCustomProtocolChData[channelIndex])
                {
                    // The k-th data channel found goes into column k, so the filled columns are
                    // contiguous from 0 and groupIndex ends as the count.
                    PatternGenerator.groups[protocolIndex, groupIndex] = channelIndex;
                    groupIndex = groupIndex + 1;
                }
            }
            PatternGenerator.numberOfelementsInTheGroup[protocolIndex] = groupIndex;
        }// end refresh display
        // this function resets the protocol and displays the setup
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            // reset changes only shared state, so getSetup runs afterwards to show channel index
            // 15 as "CK" and to rebuild the pattern from the emptied bit strings.
            reset();
            getSetup();
        }
        // this function does the iteration
        private void update(object sender, EventArgs e)
        {
            // Runs on every timer tick. Other code can ask for a close by setting
            // closeCustomProtocolWindow, and close clears that flag, so one request is acted on
            // once.
            if (PatternGenerator.closeCustomProtocolWindow)
            {
                close();
            }
        }// end the iteration
        //
        // this function gets the text boxes' messages
        private void getTextBoxes()
        {
            string messageForTextBoxInput;

            messageForTextBoxInput = "Please enter a  valid value. the values must be an integer between 0 and 524287.";
        }// end the getTextBoxes function
        //
        // this function resets the values
        private void resetValues()
        {
            // Clears every sample of every channel up to SignalGenerator.memorySize, the same
            // bound getDataBits writes up to, so no part of the previous pattern survives the
            // reset.
            for (int index1 = 0; index1 < PatternGenerator.maxNumberOfChannels; index1++)
            {
                for (int index2 = 0; index2 < SignalGenerator.memorySize; index2++)
                {
                    PatternGenerator.dataBits[index1, index2] = false;
                }
            }
            for (int index1 = 0; index1 < PatternGenerator.maxNumberOfChannels; index1++)
            {
                // Names reset to one-based labels, so index 0 becomes "Data1" and index 31 becomes
                // "Data32". The bit string is emptied, and the channel becomes a data channel with
                // start and stop levels of 0 and no clock flag.
                PatternGenerator.modifiedChannelNames[index1] = "Data" + Convert.ToString(index1 + 1);
                dataString[index1] = "";
                PatternGenerator.isCustomProtocolChData[index1] = true;
                PatternGenerator.customProtocolStartBit[index1] = false;
                PatternGenerator.customProtocolStopBit[index1] = false;
                PatternGenerator.customProtocolDataIsClock[index1] = false;
                // getSetup runs once per channel inside the loop, so channels above the current
                // index are still in their old state during these redraws. An old clock flag on
                // one of them can still be picked up by getSetup until that channel's own
                // iteration clears it.
                this.getSetup();
            }
            // Channel index 15 becomes the clock only after the loop, so none of the redraws
            // inside the loop see it. The getSetup call in buttonReset_Click is what shows it.
            PatternGenerator.customProtocolDataIsClock[15] = true;
        }// end reset values
        //
        // this function reset the data text boxes
        private void resetDataTextBoxes()
        {
            // Copies dataString back into the data boxes without reading them, the reverse of the
            // first step of getDataBits. Writing a box can raise its change handler, which calls
            // getDataBits.
            if (PatternGenerator.maxNumberOfChannels == 32)
            {
                TextBoxCh31Data.Text = dataString[31];
                TextBoxCh30Data.Text = dataString[30];
                TextBoxCh29Data.Text = dataString[29];
                TextBoxCh28Data.Text = dataString[28];
                TextBoxCh27Data.Text = dataString[27];
                TextBoxCh26Data.Text = dataString[26];
                TextBoxCh25Data.Text = dataString[25];
                TextBoxCh24Data.Text = dataString[24];
                TextBoxCh23Data.Text = dataString[23];
                TextBoxCh22Data.Text = dataString[22];
                TextBoxCh21Data.Text = dataString[21];
                TextBoxCh20Data.Text = dataString[20];
                TextBoxCh19Data.Text = dataString[19];
                TextBoxCh18Data.Text = dataString[18];
                TextBoxCh17Data.Text = dataString[17];
                TextBoxCh16Data.Text = dataString[16];
            }
            // The box for channel index 15 is set to an empty string instead of taking
            // dataString[15].
            TextBoxCh15Data.Text = "";
            TextBoxCh14Data.Text = dataString[14];
            TextBoxCh13Data.Text = dataString[13];
            TextBoxCh12Data.Text = dataString[12];
            TextBoxCh11Data.Text = dataString[11];
            TextBoxCh10Data.Text = dataString[10];
            TextBoxCh9Data.Text = dataString[9];
            TextBoxCh8Data.Text = dataString[8];
            TextBoxCh7Data.Text = dataString[7];
            TextBoxCh6Data.Text = dataString[6];
            TextBoxCh5Data.Text = dataString[5];
            TextBoxCh4Data.Text = dataString[4];
            TextBoxCh3Data.Text = dataString[3];
            TextBoxCh2Data.Text = dataString[2];
            TextBoxCh1Data.Text = dataString[1];
            TextBoxCh0Data.Text = dataString[0];
        }// end the reset data text boxes
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh31_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each name box handler stores the typed text as that channel's name and redraws. When
            // the channel is the clock, the redraw puts "CK" back into the box, so the typed name
            // does not stay on screen.
            PatternGenerator.modifiedChannelNames[31] = TextBoxCh31.Text;
            getSetup();
        }// end TextBoxCh31 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh30_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[30] = TextBoxCh30.Text;
            getSetup();
        }// end TextBoxCh30 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh29_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[29] = TextBoxCh29.Text;
            getSetup();
        }// end TextBoxCh29 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh28_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[28] = TextBoxCh28.Text;
            getSetup();
        }// end TextBoxCh28 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh27_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[27] = TextBoxCh27.Text;
            getSetup();
        }// end TextBoxCh27 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh26_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[26] = TextBoxCh26.Text;
            getSetup();
        }// end TextBoxCh26 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh25_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[25] = TextBoxCh25.Text;
            getSetup();
        }// end TextBoxCh25 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh24_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[24] = TextBoxCh24.Text;
            getSetup();
        }// end TextBoxCh24 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh23_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[23] = TextBoxCh23.Text;
            getSetup();
        }// end TextBoxCh23 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh22_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[22] = TextBoxCh22.Text;
            getSetup();
        }// end TextBoxCh22 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh21_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[21] = TextBoxCh21.Text;
            getSetup();
        }// end TextBoxCh21 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh20_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[20] = TextBoxCh20.Text;
            getSetup();
        }// end TextBoxCh20 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh19_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[19] = TextBoxCh19.Text;
            getSetup();
        }// end TextBoxCh19 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh18_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[18] = TextBoxCh18.Text;
            getSetup();
        }// end TextBoxCh18 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh17_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[17] = TextBoxCh17.Text;
            getSetup();
        }// end TextBoxCh17 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh16_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Channel 16's name box is one of the rows that exist only in the 32-channel layout.
            PatternGenerator.modifiedChannelNames[16] = TextBoxCh16.Text;
            getSetup();
        }// end TextBoxCh16 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh15_TextChanged(object sender, TextChangedEventArgs e)
        {
            // After a reset, channel index 15 is the clock, so in that state this box shows "CK".
            PatternGenerator.modifiedChannelNames[15] = TextBoxCh15.Text;
            getSetup();
        }// end TextBoxCh15 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh14_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[14] = TextBoxCh14.Text;
            getSetup();
        }// end TextBoxCh14 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh13_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[13] = TextBoxCh13.Text;
            getSetup();
        }// end TextBoxCh13 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh12_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[12] = TextBoxCh12.Text;
            getSetup();
        }// end TextBoxCh12 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh11_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[11] = TextBoxCh11.Text;
            getSetup();
        }// end TextBoxCh11 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh10_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[10] = TextBoxCh10.Text;
            getSetup();
        }// end TextBoxCh10
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh9_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[9] = TextBoxCh9.Text;
            getSetup();
        }// end TextBoxCh9 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh8_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[8] = TextBoxCh8.Text;
            getSetup();
        }// end TextBoxCh8 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh7_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[7] = TextBoxCh7.Text;
            getSetup();
        }// end TextBoxCh7 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh6_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[6] = TextBoxCh6.Text;
            getSetup();
        }// end TextBoxCh6 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh5_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[5] = TextBoxCh5.Text;
            getSetup();
        }// end TextBoxCh5 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh4_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[4] = TextBoxCh4.Text;
            getSetup();
        }// end TextBoxCh4 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh3_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[3] = TextBoxCh3.Text;
            getSetup();
        }// end TextBoxCh3 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh2_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[2] = TextBoxCh2.Text;
            getSetup();
        }// end TextBoxCh2 
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh1_TextChanged(object sender, TextChangedEventArgs e)
        {
            PatternGenerator.modifiedChannelNames[1] = TextBoxCh1.Text;
            getSetup();
        }// end TextBoxCh1
        //
        // this function chanes the channels's names to what the user has typed
        private void TextBoxCh0_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Channel index 0 is shown by default as "Data1", since default names are one-based.
            PatternGenerator.modifiedChannelNames[0] = TextBoxCh0.Text;
            getSetup();
        }// end TextBoxCh0
        //
        // this function minimizez the window
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }// end minimize
        //
        // this function close the window
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            close();
        }// end button X out
        //
        // this function moves the window when you drag the title bar
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is started only while the left button is down, because WPF throws
            // InvalidOperationException when DragMove is called without the primary button
            // pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }// end the drag window function
        //
        // this function is called when the user presses the x big button
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // The exit button, the title-bar close button and the window's Closed handler all end
            // in close, so the shared flags are cleared whichever way the window is dismissed.
            close();
        }// end button X out
        //
        // this function is called when the user clicks the x button to close the window
        private void Window_Closed(object sender, EventArgs e)
        {
            // Calls close even though the window is already closing, which clears
            // customProtocolWindowIsAdded for windows closed by any route that raises Closed.
            close();
        }// end Window closed
        //
        // this function closes the windoe for the custom protocol
        private void close()
        {
            // Both shared flags are reset to false before Close is called, whichever caller got
            // here, so a close request cannot stay pending after the window is gone.
            PatternGenerator.customProtocolWindowIsAdded = false;
            PatternGenerator.closeCustomProtocolWindow = false;

            this.Close();

            // let the garbage collector take care of the memory
            GC.Collect();
        }// end the close function
        //
        // the deconstructor
        ~patternGeneratorCustomProtocol()
        {
            // let the garbage collector take care of the memory
            GC.Collect();
        }// end the deconstructor
        //
        // this function toggles the channel between data and control
        private void buttonCh15DC_Click(object sender, RoutedEventArgs e)
        {
            // Each Data/Control button flips its channel's flag and redraws. For the clock
            // channel, getSetup sets the flag straight back to false, so the click has no lasting
            // effect there.
            PatternGenerator.isCustomProtocolChData[15] = !PatternGenerator.isCustomProtocolChData[15];
            getSetup();
        }// end button ch15
        private void buttonCh14DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[14] = !PatternGenerator.isCustomProtocolChData[14];
            getSetup();
        }// end button ch14
        private void buttonCh13DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[13] = !PatternGenerator.isCustomProtocolChData[13];
            getSetup();
        }// end button ch13
        private void buttonCh12DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[12] = !PatternGenerator.isCustomProtocolChData[12];
            getSetup();
        }// end button ch12
        private void buttonCh11DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[11] = !PatternGenerator.isCustomProtocolChData[11];
            getSetup();
        }// end button ch11
        private void buttonCh10DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[10] = !PatternGenerator.isCustomProtocolChData[10];
            getSetup();
        }// end button ch10
        private void buttonCh9DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[9] = !PatternGenerator.isCustomProtocolChData[9];
            getSetup();
        }// end button ch9
        private void buttonCh8DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[8] = !PatternGenerator.isCustomProtocolChData[8];
            getSetup();
        }// end button ch8
        private void buttonCh7DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[7] = !PatternGenerator.isCustomProtocolChData[7];
            getSetup();
        }// end button ch7
        private void buttonCh6DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[6] = !PatternGenerator.isCustomProtocolChData[6];
            getSetup();
        }// end button ch6
        private void buttonCh5DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[5] = !PatternGenerator.isCustomProtocolChData[5];
            getSetup();
        }// end button ch5
        private void buttonCh4DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[4] = !PatternGenerator.isCustomProtocolChData[4];
            getSetup();
        }// end button ch4
        private void buttonCh3DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[3] = !PatternGenerator.isCustomProtocolChData[3];
            getSetup();
        }// end button ch3
        private void buttonCh2DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[2] = !PatternGenerator.isCustomProtocolChData[2];
            getSetup();
        }// end button ch2
        private void buttonCh1DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[1] = !PatternGenerator.isCustomProtocolChData[1];
            getSetup();
        }// end button ch1
        /// <summary>
        /// Whether a channel is data or control is read by refreshDisplay when it groups the data
        /// channels. getDataBits does not read it, so flipping this flag does not change the
        /// generated samples.
        /// </summary>
        private void buttonCh0DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[0] = !PatternGenerator.isCustomProtocolChData[0];
            getSetup();
        }// end button ch0
        /// <summary>
        /// Handlers for channels 16 to 31 index the flag arrays without a channel-count check.
        /// Their buttons belong to stackPanelEverything32, which the constructor removes unless
        /// there are 32 channels.
        /// </summary>
        private void buttonCh31DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[31] = !PatternGenerator.isCustomProtocolChData[31];
            getSetup();
        }// end button ch31
        private void buttonCh30DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[30] = !PatternGenerator.isCustomProtocolChData[30];
            getSetup();
        }// end button ch30
        private void buttonCh29DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[29] = !PatternGenerator.isCustomProtocolChData[29];
            getSetup();
        }// end button ch29
        private void buttonCh28DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[28] = !PatternGenerator.isCustomProtocolChData[28];
            getSetup();
        }// end button ch28
        private void buttonCh27DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[27] = !PatternGenerator.isCustomProtocolChData[27];
            getSetup();
        }// end button ch27
        private void buttonCh26DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[26] = !PatternGenerator.isCustomProtocolChData[26];
            getSetup();
        }// end button ch26
        private void buttonCh25DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[25] = !PatternGenerator.isCustomProtocolChData[25];
            getSetup();
        }// end button ch25
        private void buttonCh24DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[24] = !PatternGenerator.isCustomProtocolChData[24];
            getSetup();
        }// end button ch24
        private void buttonCh23DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[23] = !PatternGenerator.isCustomProtocolChData[23];
            getSetup();
        }// end button ch23
        private void buttonCh22DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[22] = !PatternGenerator.isCustomProtocolChData[22];
            getSetup();
        }// end button ch22
        private void buttonCh21DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[21] = !PatternGenerator.isCustomProtocolChData[21];
            getSetup();
        }// end button ch21
        private void buttonCh20DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[20] = !PatternGenerator.isCustomProtocolChData[20];
            getSetup();
        }// end button ch20
        private void buttonCh19DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[19] = !PatternGenerator.isCustomProtocolChData[19];
            getSetup();
        }// end button ch19
        private void buttonCh18DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[18] = !PatternGenerator.isCustomProtocolChData[18];
            getSetup();
        }// end button ch18
        private void buttonCh17DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[17] = !PatternGenerator.isCustomProtocolChData[17];
            getSetup();
        }// end button ch17
        private void buttonCh16DC_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.isCustomProtocolChData[16] = !PatternGenerator.isCustomProtocolChData[16];
            getSetup();
        }// end button ch16
        //
        // this function changes the text box data 
        private void TextBoxCh15Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whichever data box changed, the full getDataBits runs again: it re-reads every box
            // and rebuilds the whole pattern, not only the edited channel.
            getDataBits();
        }// end TextBoxCh15Data_TextChanged
        private void TextBoxCh14Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh14Data_TextChanged
        private void TextBoxCh13Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh13Data_TextChanged
        private void TextBoxCh12Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh12Data_TextChanged
        private void TextBoxCh11Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh11Data_TextChanged
        private void TextBoxCh10Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh10Data_TextChanged
        private void TextBoxCh9Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh9Data_TextChanged
        private void TextBoxCh8Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh8Data_TextChanged
        private void TextBoxCh7Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh7Data_TextChanged
        private void TextBoxCh6Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh6Data_TextChanged
        private void TextBoxCh5Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh5Data_TextChanged
        private void TextBoxCh4Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh4Data_TextChanged
        private void TextBoxCh3Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh3Data_TextChanged
        private void TextBoxCh2Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh2Data_TextChanged
        private void TextBoxCh1Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh1Data_TextChanged
        private void TextBoxCh0Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh0Data_TextChanged
        /// <summary>
        /// These upper data box handlers belong to the 32-channel layout. getDataBits reads boxes
        /// 16 to 31 only when maxNumberOfChannels is 32.
        /// </summary>
        private void TextBoxCh31Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh31Data_TextChanged
        private void TextBoxCh30Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh30Data_TextChanged
        private void TextBoxCh29Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh29Data_TextChanged
        private void TextBoxCh28Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh28Data_TextChanged
        private void TextBoxCh27Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh27Data_TextChanged
        private void TextBoxCh26Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh26Data_TextChanged
        private void TextBoxCh25Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh25Data_TextChanged
        private void TextBoxCh24Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh24Data_TextChanged
        private void TextBoxCh23Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh23Data_TextChanged
        private void TextBoxCh22Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh22Data_TextChanged
        private void TextBoxCh21Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh21Data_TextChanged
        private void TextBoxCh20Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh20Data_TextChanged
        private void TextBoxCh19Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh19Data_TextChanged
        private void TextBoxCh18Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh18Data_TextChanged
        private void TextBoxCh17Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh17Data_TextChanged
        private void TextBoxCh16Data_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDataBits();
        }// end TextBoxCh16Data_TextChanged
        //
        // this function chanes the start bit value 
        private void buttonCh31Start_Click(object sender, RoutedEventArgs e)
        {
            // Each start button flips its channel's start level and redraws, and the final
            // getDataBits in getSetup writes the new level into every sample before
            // patternGeneratorProtocols.start. The clock channel has its own start loop in
            // getDataBits, so its start level is used too.
            PatternGenerator.customProtocolStartBit[31] = !PatternGenerator.customProtocolStartBit[31];
            getSetup();
        }
        private void buttonCh30Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[30] = !PatternGenerator.customProtocolStartBit[30];
            getSetup();
        }
        private void buttonCh29Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[29] = !PatternGenerator.customProtocolStartBit[29];
            getSetup();
        }
        private void buttonCh28Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[28] = !PatternGenerator.customProtocolStartBit[28];
            getSetup();
        }
        private void buttonCh27Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[27] = !PatternGenerator.customProtocolStartBit[27];
            getSetup();
        }
        private void buttonCh26Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[26] = !PatternGenerator.customProtocolStartBit[26];
            getSetup();
        }
        private void buttonCh25Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[25] = !PatternGenerator.customProtocolStartBit[25];
            getSetup();
        }
        private void buttonCh24Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[24] = !PatternGenerator.customProtocolStartBit[24];
            getSetup();
        }
        private void buttonCh23Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[23] = !PatternGenerator.customProtocolStartBit[23];
            getSetup();
        }
        private void buttonCh22Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[22] = !PatternGenerator.customProtocolStartBit[22];
            getSetup();
        }
        private void buttonCh21Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[21] = !PatternGenerator.customProtocolStartBit[21];
            getSetup();
        }
        private void buttonCh20Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[20] = !PatternGenerator.customProtocolStartBit[20];
            getSetup();
        }
        private void buttonCh19Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[19] = !PatternGenerator.customProtocolStartBit[19];
            getSetup();
        }
        private void buttonCh18Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[18] = !PatternGenerator.customProtocolStartBit[18];
            getSetup();
        }
        private void buttonCh17Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[17] = !PatternGenerator.customProtocolStartBit[17];
            getSetup();
        }
        private void buttonCh16Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[16] = !PatternGenerator.customProtocolStartBit[16];
            getSetup();
        }
        /// <summary>
        /// Channel index 15 is the clock after a reset, so in that state this button sets the
        /// clock's start level rather than a data channel's.
        /// </summary>
        private void buttonCh15Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[15] = !PatternGenerator.customProtocolStartBit[15];
            getSetup();
        }
        private void buttonCh14Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[14] = !PatternGenerator.customProtocolStartBit[14];
            getSetup();
        }
        private void buttonCh13Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[13] = !PatternGenerator.customProtocolStartBit[13];
            getSetup();
        }
        private void buttonCh12Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[12] = !PatternGenerator.customProtocolStartBit[12];
            getSetup();
        }
        private void buttonCh11Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[11] = !PatternGenerator.customProtocolStartBit[11];
            getSetup();
        }
        private void buttonCh10Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[10] = !PatternGenerator.customProtocolStartBit[10];
            getSetup();
        }
        private void buttonCh9Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[9] = !PatternGenerator.customProtocolStartBit[9];
            getSetup();
        }
        private void buttonCh8Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[8] = !PatternGenerator.customProtocolStartBit[8];
            getSetup();
        }
        private void buttonCh7Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[7] = !PatternGenerator.customProtocolStartBit[7];
            getSetup();
        }
        private void buttonCh6Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[6] = !PatternGenerator.customProtocolStartBit[6];
            getSetup();
        }
        private void buttonCh5Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[5] = !PatternGenerator.customProtocolStartBit[5];
            getSetup();
        }
        private void buttonCh4Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[4] = !PatternGenerator.customProtocolStartBit[4];
            getSetup();
        }
        private void buttonCh3Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[3] = !PatternGenerator.customProtocolStartBit[3];
            getSetup();
        }
        private void buttonCh2Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[2] = !PatternGenerator.customProtocolStartBit[2];
            getSetup();
        }
        private void buttonCh1Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[1] = !PatternGenerator.customProtocolStartBit[1];
            getSetup();
        }
        private void buttonCh0Start_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStartBit[0] = !PatternGenerator.customProtocolStartBit[0];
            getSetup();
        }
        //
        // this function chanes the stop bit value 
        private void buttonCh31Stop_Click(object sender, RoutedEventArgs e)
        {
            // Each stop button flips its channel's stop level. After the redraw, that level fills
            // every sample from the end of the frame up to SignalGenerator.memorySize, and this
            // includes the clock channel.
            PatternGenerator.customProtocolStopBit[31] = !PatternGenerator.customProtocolStopBit[31];
            getSetup();
        }
        private void buttonCh30Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[30] = !PatternGenerator.customProtocolStopBit[30];
            getSetup();
        }
        private void buttonCh29Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[29] = !PatternGenerator.customProtocolStopBit[29];
            getSetup();
        }
        private void buttonCh28Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[28] = !PatternGenerator.customProtocolStopBit[28];
            getSetup();
        }
        private void buttonCh27Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[27] = !PatternGenerator.customProtocolStopBit[27];
            getSetup();
        }
        private void buttonCh26Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[26] = !PatternGenerator.customProtocolStopBit[26];
            getSetup();
        }
        private void buttonCh25Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[25] = !PatternGenerator.customProtocolStopBit[25];
            getSetup();
        }
        private void buttonCh24Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[24] = !PatternGenerator.customProtocolStopBit[24];
            getSetup();
        }
        private void buttonCh23Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[23] = !PatternGenerator.customProtocolStopBit[23];
            getSetup();
        }
        private void buttonCh22Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[22] = !PatternGenerator.customProtocolStopBit[22];
            getSetup();
        }
        private void buttonCh21Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[21] = !PatternGenerator.customProtocolStopBit[21];
            getSetup();
        }
        private void buttonCh20Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[20] = !PatternGenerator.customProtocolStopBit[20];
            getSetup();
        }
        private void buttonCh19Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[19] = !PatternGenerator.customProtocolStopBit[19];
            getSetup();
        }
        private void buttonCh18Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[18] = !PatternGenerator.customProtocolStopBit[18];
            getSetup();
        }
        private void buttonCh17Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[17] = !PatternGenerator.customProtocolStopBit[17];
            getSetup();
        }
        private void buttonCh16Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[16] = !PatternGenerator.customProtocolStopBit[16];
            getSetup();
        }
        private void buttonCh15Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[15] = !PatternGenerator.customProtocolStopBit[15];
            getSetup();
        }
        private void buttonCh14Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[14] = !PatternGenerator.customProtocolStopBit[14];
            getSetup();
        }
        private void buttonCh13Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[13] = !PatternGenerator.customProtocolStopBit[13];
            getSetup();
        }
        private void buttonCh12Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[12] = !PatternGenerator.customProtocolStopBit[12];
            getSetup();
        }
        private void buttonCh11Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[11] = !PatternGenerator.customProtocolStopBit[11];
            getSetup();
        }
        private void buttonCh10Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[10] = !PatternGenerator.customProtocolStopBit[10];
            getSetup();
        }
        private void buttonCh9Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[9] = !PatternGenerator.customProtocolStopBit[9];
            getSetup();
        }
        private void buttonCh8Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[8] = !PatternGenerator.customProtocolStopBit[8];
            getSetup();
        }
        private void buttonCh7Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[7] = !PatternGenerator.customProtocolStopBit[7];
            getSetup();
        }
        private void buttonCh6Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[6] = !PatternGenerator.customProtocolStopBit[6];
            getSetup();
        }
        private void buttonCh5Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[5] = !PatternGenerator.customProtocolStopBit[5];
            getSetup();
        }
        private void buttonCh4Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[4] = !PatternGenerator.customProtocolStopBit[4];
            getSetup();
        }
        private void buttonCh3Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[3] = !PatternGenerator.customProtocolStopBit[3];
            getSetup();
        }
        private void buttonCh2Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[2] = !PatternGenerator.customProtocolStopBit[2];
            getSetup();
        }
        private void buttonCh1Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[1] = !PatternGenerator.customProtocolStopBit[1];
            getSetup();
        }
        private void buttonCh0Stop_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.customProtocolStopBit[0] = !PatternGenerator.customProtocolStopBit[0];
            getSetup();
        }
        //
        // this function chanes the protocol length
        private void TextBoxProtocolLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Accepted frame lengths are 1 to 16 bits. While typing, a value outside that range or
            // text that does not convert is ignored without a message, and the previous length
            // stays.
            int valueMax = 16;
            int valueMin = 1;
            try
            {

                int protocolLengh;
                // Convert.ToInt16 throws FormatException on empty or non-numeric text and
                // OverflowException beyond the short range, and the empty catch swallows both.
                // Example: "12" sets the length to 12, while "20" and "abc" leave it unchanged.
                protocolLengh = Convert.ToInt16(TextBoxProtocolLength.Text);
                if ((valueMin <= protocolLengh) && (protocolLengh <= valueMax))
                {
                    // Only the length is stored here. dataBits keeps the old frame until some
                    // handler calls getSetup or getDataBits.
                    PatternGenerator.customProtocolLength = protocolLengh;
                }
            }
            catch
            {
            }
        }// end protocol length text change
        private void TextBoxProtocolLength_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter repeats the same conversion and range check as the text handler, but
            // reports a rejected value in a message box titled with the window title.
            if (e.Key == Key.Return)
            {
                int valueMax = 16;
                int valueMin = 1;
                string errotMsg = " \"" + TextBoxProtocolLength.Text + "\"S is not a valid entry. Please enter a value between " +
                                        Convert.ToString(valueMin) + "  and " + Convert.ToString(valueMax) + " .";

                try
                {
                    int protocolLengh;
                    protocolLengh = Convert.ToInt16(TextBoxProtocolLength.Text);
                    if ((valueMin <= protocolLengh) && (protocolLengh <= valueMax))
                    {
                        PatternGenerator.customProtocolLength = protocolLengh;
                    }
                    else
                    {
                        MessageBox.Show(errotMsg, this.Title);
                    }
                }
                catch
                {
                    // Text that fails to convert gets the same message as a number outside 1 to
                    // 16.
                    MessageBox.Show(errotMsg, this.Title);
                }
            }// end the if key.return
        }// end protocol length key down 
        //
        // this function gets the data bits
        private void getDataBits()
        {
            // tempData holds the parsed bits per channel and is sized from the current frame
            // length, so every later read must keep its bit index below customProtocolLength.
            // Entries that are never set default to false.
            bool[,] tempData = new bool[PatternGenerator.maxNumberOfChannels, PatternGenerator.customProtocolLength];

            try
            {

                // The boxes are read back into dataString first, so the text on screen is the
                // source of the pattern. Rows 16 to 31 are read only in the 32-channel layout.
                dataString[0] = TextBoxCh0Data.Text;
                dataString[1] = TextBoxCh1Data.Text;
                dataString[2] = TextBoxCh2Data.Text;
                dataString[3] = TextBoxCh3Data.Text;
                dataString[4] = TextBoxCh4Data.Text;
                dataString[5] = TextBoxCh5Data.Text;
                dataString[6] = TextBoxCh6Data.Text;
                dataString[7] = TextBoxCh7Data.Text;
                dataString[8] = TextBoxCh8Data.Text;
                dataString[9] = TextBoxCh9Data.Text;
                dataString[10] = TextBoxCh10Data.Text;
                dataString[11] = TextBoxCh11Data.Text;
                dataString[12] = TextBoxCh12Data.Text;
                dataString[13] = TextBoxCh13Data.Text;
                dataString[14] = TextBoxCh14Data.Text;
                dataString[15] = TextBoxCh15Data.Text;
                if (PatternGenerator.maxNumberOfChannels == 32)
                {
                    dataString[16] = TextBoxCh16Data.Text;
                    dataString[17] = TextBoxCh17Data.Text;
                    dataString[18] = TextBoxCh18Data.Text;
                    dataString[19] = TextBoxCh19Data.Text;
                    dataString[20] = TextBoxCh20Data.Text;
                    dataString[21] = TextBoxCh21Data.Text;
                    dataString[22] = TextBoxCh22Data.Text;
                    dataString[23] = TextBoxCh23Data.Text;
                    dataString[24] = TextBoxCh24Data.Text;
                    dataString[25] = TextBoxCh25Data.Text;
                    dataString[26] = TextBoxCh26Data.Text;
                    dataString[27] = TextBoxCh27Data.Text;
                    dataString[28] = TextBoxCh28Data.Text;
                    dataString[29] = TextBoxCh29Data.Text;
                    dataString[30] = TextBoxCh30Data.Text;
                    dataString[31] = TextBoxCh31Data.Text;
                }

                // Each character position up to the frame length becomes one bit: "1" is true and
                // any other character is false. Example with length 8: "1011" gives 1,0,1,1
                // followed by 0,0,0,0, because a short string leaves the remaining entries false.
                // Characters past the eighth are ignored.
                for (int channelIndex = 0; channelIndex < PatternGenerator.maxNumberOfChannels; channelIndex++)
                {
                    for (int index = 0; index < PatternGenerator.customProtocolLength; index++)
                    {
                        // make sure the data is long enough
                        if (dataString[channelIndex].Length > index)
                        {
                            if (dataString[channelIndex].Substring(index, 1) == "1")
                            {
                                tempData[channelIndex, index] = true;
                            }
                            else
                                tempData[channelIndex, index] = false;
                        }


                    }// end index
                }// end channels 

                // set the start bit and the clock, we want it to be clock only
                for (int index = 0; index < patternGeneratorProtocols.start; index++)
                {
                    // Before the frame, the clock channel holds its own start level for every
                    // sample from 0 up to patternGeneratorProtocols.start.
                    if (PatternGenerator.customProtocolStartBit[clockChannelIndex]){
                        PatternGenerator.dataBits[clockChannelIndex, index] = true;
                    }
                    else{
                        PatternGenerator.dataBits[clockChannelIndex, index] = false;
                    }
                }
                // set the clock pulses
                int stopBegin = patternGeneratorProtocols.start + (2 * PatternGenerator.customProtocolLength);
                // The frame ends at stopBegin = start + 2 × customProtocolLength, two samples per
                // bit, and the clock changes level on every sample inside it. The phase follows
                // the absolute sample index, not the offset into the frame, and without inversion
                // even indices are high. If start were 4 and the length 8, samples 4 to 19 form
                // the frame, with 4, 6, … 18 high. If start were odd, the first frame sample would
                // be low instead.
                if (PatternGenerator.customProtocolInvertCK)
                {
                    for (int index = patternGeneratorProtocols.start; index < stopBegin; index++)
                    {
                        // With inversion, even absolute indices are low and odd ones high, the
                        // exact opposite of the other branch. The data samples do not move, so
                        // only the clock's phase relative to the data changes.
                        if ((index % 2) == 0)
                        {
                            PatternGenerator.dataBits[clockChannelIndex, index] = false;
                        }
                        else
                        {
                            PatternGenerator.dataBits[clockChannelIndex, index] = true;
                        }
                    }
                }
                else
                {
                    for (int index = patternGeneratorProtocols.start; index < stopBegin; index++)
                    {
                        if ((index % 2) == 0){
                            PatternGenerator.dataBits[clockChannelIndex, index] = true;
                        }
                        else{
                            PatternGenerator.dataBits[clockChannelIndex, index] = false;
                        }
                    }
                }
                // set the stop for the clock
                for (int index = stopBegin; index < SignalGenerator.memorySize; index++)
                {
                    // After the frame, the clock holds its stop level up to
                    // SignalGenerator.memorySize. If stopBegin is already at or past memorySize,
                    // this loop does nothing.
                    if (PatternGenerator.customProtocolStopBit[clockChannelIndex]){
                        PatternGenerator.dataBits[clockChannelIndex, index] = true;
                    }
                    else{
                        PatternGenerator.dataBits[clockChannelIndex, index] = false;
                    }
                }

                // Every channel other than the clock gets the same start-level treatment. No
                // data/control flag is read anywhere in this method, so control channels are
                // driven from their bit strings exactly like data channels.
                for (int channelIndex = 0; channelIndex < PatternGenerator.maxNumberOfChannels; channelIndex++)
                {
                    if (channelIndex != clockChannelIndex)
                    {
                        for (int index = 0; index < patternGeneratorProtocols.start; index++)
                        {
                            if (PatternGenerator.customProtocolStartBit[channelIndex])
                            {
                                PatternGenerator.dataBits[channelIndex, index] = true;
                            }
                            else
                            {
                                PatternGenerator.dataBits[channelIndex, index] = false;
                            }
                        }
                    }
                }
                for (int channelIndex = 0; channelIndex < PatternGenerator.maxNumberOfChannels; channelIndex++)
                {
                    if (channelIndex != clockChannelIndex)
                    {
                        // Data samples use the same frame bounds as the clock, so each bit starts
                        // at an even offset from start and covers one high and one low clock
                        // sample.
                        for (int index = patternGeneratorProtocols.start; index < stopBegin; index++)
                        {
                            // pol maps a frame sample to its bit: offsets 0 and 1 give bit 0,
                            // offsets 2 and 3 give bit 1, and offset 5 gives bit 2. Because index
                            // stays below start + 2 × length, pol never exceeds
                            // customProtocolLength − 1 and stays inside tempData.
                            int pol = (index - patternGeneratorProtocols.start) / 2;
                            // A bit position that the text did not reach reads as false, so a
                            // short bit string is padded with low samples across the rest of the
                            // frame.
                            if (tempData[channelIndex, (pol)])
                            {
                                PatternGenerator.dataBits[channelIndex, index] = true;
                            }
                            else
                            {
                                PatternGenerator.dataBits[channelIndex, index] = false;
                            }
                        }
                    }
                }
                for (int channelIndex = 0; channelIndex < PatternGenerator.maxNumberOfChannels; channelIndex++)
                {
                    if (channelIndex != clockChannelIndex)
                    {
                        // Non-clock channels then hold their stop level from stopBegin to the end
                        // of memory. This also overwrites samples left over from a previously
                        // longer frame.
                        for (int index = stopBegin; index < SignalGenerator.memorySize; index++)
                        {
                            if (PatternGenerator.customProtocolStopBit[channelIndex])
                            {
                                PatternGenerator.dataBits[channelIndex, index] = true;
                            }
                            else
                            {
                                PatternGenerator.dataBits[channelIndex, index] = false;
                            }
                        }
                    }
                }

            }
            catch
            { }

        }// end get data bits
        //
        // this function inverts the clock
        private void buttonInvertCk_Click(object sender, RoutedEventArgs e)
        {
            // Flipping the inversion swaps which clock samples in the frame are high. getSetup
            // then recolours the button and regenerates dataBits.
            PatternGenerator.customProtocolInvertCK = !PatternGenerator.customProtocolInvertCK;
            getSetup();
        }// end invert clock
        //
        // this changes the clock channel
        private void TextBoxProtocolCKChannel_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The clock channel is typed one-based, from 1 to maxNumberOfChannels, and stored
            // zero-based, so typing "16" marks index 15 as the clock.
            int valueMax = PatternGenerator.maxNumberOfChannels;
            int valueMin = 1;
            try
            {

                int protocolLengh;
                // While typing, values out of range and text that Convert.ToInt16 rejects are
                // ignored, and the current clock stays where it is.
                protocolLengh = Convert.ToInt16(TextBoxProtocolCKChannel.Text);
                if ((valueMin <= protocolLengh) && (protocolLengh <= valueMax))
                {
                    // All clock flags are cleared first, so exactly one channel is marked
                    // afterwards.
                    for (int index = 0; index < PatternGenerator.maxNumberOfChannels; index++)
                    {
                        PatternGenerator.customProtocolDataIsClock[index] = false;
                    }
                    // protocolLengh here holds the typed clock channel number; subtracting one
                    // turns it into the zero-based flag index.
                    PatternGenerator.customProtocolDataIsClock[protocolLengh - 1] = true;
                    // Nothing in this handler has moved clockChannelIndex yet, so it still names
                    // the previous clock, and this line restores that channel's default one-based
                    // name, which may have become "CK" while it was the clock. The old clock
                    // channel keeps its control setting, because getSetup only ever sets that flag
                    // to false.
                    PatternGenerator.modifiedChannelNames[clockChannelIndex] = "Data" + Convert.ToString(clockChannelIndex + 1);

                    // getSetup then picks up the new flag, moves clockChannelIndex, shows "CK" in
                    // the new clock's name box, forces that channel to control and regenerates the
                    // pattern.
                    getSetup();
                }
            }
            catch
            {
            }
        }// end clock channel text change
        private void TextBoxProtocolCKChannel_KeyDown(object sender, KeyEventArgs e)
        {
            // On Enter the same conversion and range check run, but a rejected value is reported
            // in a message box instead of being ignored. An accepted value repeats the whole clock
            // move, including the name restore for the previous clock.
            if (e.Key == Key.Return)
            {
                int valueMax = PatternGenerator.maxNumberOfChannels;
                int valueMin = 1;
                string errotMsg = " \"" + TextBoxProtocolCKChannel.Text + "\"S is not a valid entry. Please enter a value between " +
                                        Convert.ToString(valueMin) + "  and " + Convert.ToString(valueMax) + " .";

                try
                {

                    int protocolLengh;
                    protocolLengh = Convert.ToInt16(TextBoxProtocolCKChannel.Text);
                    if ((valueMin <= protocolLengh) && (protocolLengh <= valueMax))
                    {
                        for (int index = 0; index < PatternGenerator.maxNumberOfChannels; index++)
                        {
                            PatternGenerator.customProtocolDataIsClock[index] = false;
                        }
                        PatternGenerator.customProtocolDataIsClock[protocolLengh - 1] = true;
                        PatternGenerator.modifiedChannelNames[clockChannelIndex] = "Data" + Convert.ToString(clockChannelIndex + 1);

                        getSetup();
                    }
                    else
                    {
                        MessageBox.Show(errotMsg, this.Title);

                    }
                }
                catch
                {
                    MessageBox.Show(errotMsg, this.Title);

                }
            }// end the if key.return
        }// end clock channel key down 
        //
        // this function makes the protocol
        private void makeProtocol()
        {
            // Registers this window's group slot as a group named "Custom" shown in hex, with
            // every other display format switched off. The slot is marked as built, with
            // isTheGroupAProtocol set to false.
            PatternGenerator.groupNames[protocolIndex] = "Custom";
            PatternGenerator.isGroupDisplayedInHexFormat[protocolIndex] = true;
            PatternGenerator.isGroupDisplayedInBinaryFormat[protocolIndex] = false;
            PatternGenerator.isGroupDisplayedInDecimalFormat[protocolIndex] = false;
            PatternGenerator.isGroupDisplayedIn2sComplementFormat[protocolIndex] = false;
            PatternGenerator.isGroupDisplayedInASCIIFormat[protocolIndex] = false;
            PatternGenerator.isGroupDisplayedInAnalogFormat[protocolIndex] = false;
            PatternGenerator.isGroupDisplayedInHTMLFormat[protocolIndex] = false;
            PatternGenerator.isGroupDisplayedInOctalFormat[protocolIndex] = false;
            // The group's member channels come from refreshDisplay, which fills groups and
            // numberOfelementsInTheGroup for the same slot.
            PatternGenerator.isTheGroupBuilt[protocolIndex] = true;
            PatternGenerator.isTheGroupAProtocol[protocolIndex] = false;

            PatternGenerator.protocolCode[protocolIndex] = 100;

            //  let the group be displayed
            PatternGenerator.groupIndexToBeAdded = protocolIndex;
            // groupIndexToBeAdded and addGroup request that the slot be added. numberOfBuiltGroups
            // goes up by one on every call, with no check whether this slot was already counted.
            PatternGenerator.addGroup[protocolIndex] = true;
            PatternGenerator.isTheGroupDisPlayed[protocolIndex] = true;
            PatternGenerator.numberOfBuiltGroups = PatternGenerator.numberOfBuiltGroups + 1;

            // mark it as a protocol
            PatternGenerator.protocolIsMade = true;
        }// end make protocol
        //
        // this function is called whtn the user wants to save the protocol
        private void buttonSaveProtocol_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The save dialog starts in a subfolder of the user's documents folder and
                // proposes a .txt file name. Nothing is written unless ShowDialog returns true.
                Microsoft.Win32.SaveFileDialog fileDialog = new Microsoft.Win32.SaveFileDialog();

                fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                fileDialog.Filter = "(*.txt)|*.txt";
                fileDialog.FileName = "PatternGeneratorCustomProtocolSettings.txt";
                fileDialog.DefaultExt = ".txt";
                if ((bool)fileDialog.ShowDialog())
                {
                    // The file is a fixed sequence of 2 + 6N lines for N channels: clock index,
                    // inversion flag, then N names, N bit strings, N data/control flags, N start
                    // levels, N stop levels, and a sixth block holding the stop levels again. With
                    // 32 channels that is 194 lines. buttonLoadProtocol_Click reads the same
                    // positions, so the two methods must change together.
                    string[] tempString = new string[2 + 6 * PatternGenerator.maxNumberOfChannels];
                    string selectProtocol = fileDialog.FileName;
                    // save the clock channel and the clock inversion
                    tempString[0] = Convert.ToString(clockChannelIndex);
                    tempString[1] = Convert.ToString(PatternGenerator.customProtocolInvertCK);
                    int index0 = 2;

                    // Each block's loop is bounded by its source array's Length, and the offset
                    // advances by that Length. Every per-channel array must therefore have exactly
                    // maxNumberOfChannels entries for the layout to match, and a longer array
                    // would write past tempString and end in the message box below.
                    for (int i = index0; i < index0 + PatternGenerator.modifiedChannelNames.Length; i++)
                    {
                        tempString[i] = PatternGenerator.modifiedChannelNames[i - index0];
                    }
                    index0 = index0 + PatternGenerator.modifiedChannelNames.Length;
                    for (int i = index0; i < index0 + dataString.Length; i++)
                    {
                        // Bit strings come from dataString as last read by getDataBits, not from
                        // the boxes at this moment.
                        tempString[i] = dataString[i - index0];
                    }
                    index0 = index0 + dataString.Length;
                    for (int i = index0; i < index0 + PatternGenerator.isCustomProtocolChData.Length; i++)
                    {
                        // Data/control flags are saved as stored, so the clock channel's entry is
                        // normally False, because getSetup forced it to control.
                        tempString[i] = Convert.ToString(PatternGenerator.isCustomProtocolChData[i - index0]);
                    }
                    index0 = index0 + PatternGenerator.isCustomProtocolChData.Length;
                    for (int i = index0; i < index0 + PatternGenerator.customProtocolStartBit.Length; i++)
                    {
                        tempString[i] = Convert.ToString(PatternGenerator.customProtocolStartBit[i - index0]);
                    }
                    index0 = index0 + PatternGenerator.customProtocolStartBit.Length;
                    for (int i = index0; i < index0 + PatternGenerator.customProtocolStopBit.Length; i++)
                    {
                        tempString[i] = Convert.ToString(PatternGenerator.customProtocolStopBit[i - index0]);
                    }
                    index0 = index0 + PatternGenerator.customProtocolStopBit.Length;
                    // The sixth block reads customProtocolStopBit again to fill the last N lines.
                    for (int i = index0; i < index0 + PatternGenerator.customProtocolStopBit.Length; i++)
                    {
                        tempString[i] = Convert.ToString(PatternGenerator.customProtocolStopBit[i - index0]);
                    }

                    // customProtocolLength is not among the saved values, so loading a file keeps
                    // whatever frame length is current.
                    File.WriteAllLines(selectProtocol, tempString);
                }
            }
            catch (System.Exception ex)
            {
                // Dialog, conversion and file errors all end here as a message box. An error
                // before WriteAllLines leaves the file unwritten.
                MessageBox.Show(ex.Message, this.Title);

            }
        }// end save protocol
        private void buttonLoadProtocol_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();

                // The open dialog starts in the same folder the save dialog uses and lists only
                // .txt files.
                fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                fileDialog.Filter = "(*.txt)|*.txt";
                fileDialog.DefaultExt = ".txt";
                if ((bool)fileDialog.ShowDialog())
                {
                    string selectProtocol = fileDialog.FileName;
                    // Every line is copied into an array of the expected 2 + 6N size. A file with
                    // more lines throws IndexOutOfRangeException, which the catch below shows. A
                    // shorter file leaves the missing entries null.
                    string[] tempFile = File.ReadAllLines(selectProtocol);
                    string[] tempString = new string[2 + 6 * PatternGenerator.maxNumberOfChannels];
                    {
                        int index = 0;
                        foreach (string lines in tempFile)
                        {
                            tempString[index] = lines;
                            index = index + 1;
                        }
                    }

                    // Convert.ToInt16 and Convert.ToBoolean return 0 and false for null, so
                    // missing trailing lines turn into clock index 0 and false flags. Names and
                    // bit strings from missing lines become null.
                    clockChannelIndex = Convert.ToInt16(tempString[0]);
                    // The inversion flag is restored before the channel blocks. An unreadable
                    // value throws here and leaves every other setting unchanged except
                    // clockChannelIndex, which was already assigned.
                    PatternGenerator.customProtocolInvertCK = Convert.ToBoolean(tempString[1]);
                    int indexNow = 2;

                    // Values are written block by block straight into the shared arrays. An
                    // exception partway through leaves the earlier blocks loaded and the later
                    // ones as they were, with no rollback.
                    for (int i = indexNow; i < indexNow + PatternGenerator.modifiedChannelNames.Length; i++)
                    {
                        PatternGenerator.modifiedChannelNames[i - indexNow] = tempString[i];
                    }
                    indexNow = indexNow + PatternGenerator.modifiedChannelNames.Length;
                    // The bit-string and data/control loops are bounded by
                    // modifiedChannelNames.Length, while the offsets advance by dataString.Length
                    // and isCustomProtocolChData.Length. The positions match the save layout only
                    // while all these arrays have the same length.
                    for (int i = indexNow; i < indexNow + PatternGenerator.modifiedChannelNames.Length; i++)
                    {
                        dataString[i - indexNow] = tempString[i];
                    }
                    indexNow = indexNow + dataString.Length;
                    for (int i = indexNow; i < indexNow + PatternGenerator.modifiedChannelNames.Length; i++)
                    {
                        // A flag line that is neither True nor False, in any letter case, makes
                        // Convert.ToBoolean throw FormatException, and the load stops at this
                        // block.
                        PatternGenerator.isCustomProtocolChData[i - indexNow] = Convert.ToBoolean(tempString[i]);
                    }
                    indexNow = indexNow + PatternGenerator.isCustomProtocolChData.Length;
                    for (int i = indexNow; i < indexNow + PatternGenerator.customProtocolStartBit.Length; i++)
                    {
                        PatternGenerator.customProtocolStartBit[i - indexNow] = Convert.ToBoolean(tempString[i]);
                    }
                    indexNow = indexNow + PatternGenerator.customProtocolStartBit.Length;
                    for (int i = indexNow; i < indexNow + PatternGenerator.customProtocolStopBit.Length; i++)
                    {
                        PatternGenerator.customProtocolStopBit[i - indexNow] = Convert.ToBoolean(tempString[i]);
                    }
                    indexNow = indexNow + PatternGenerator.customProtocolStopBit.Length;
                    for (int i = indexNow; i < indexNow + PatternGenerator.customProtocolStopBit.Length; i++)
                    {
                        tempString[i] = Convert.ToString(PatternGenerator.customProtocolStopBit[i - indexNow]);
                    }
                    //
                    // make sure only one of the channels is clock
                    for (int index = 0; index < PatternGenerator.maxNumberOfChannels; index++)
                    {
                        // Clock flags are rebuilt from the loaded zero-based index, so at most one
                        // channel is the clock. An index outside 0 to N−1 matches no channel, and
                        // getSetup then keeps clockChannelIndex at the loaded value because no
                        // flag is set.
                        if (index == clockChannelIndex)
                        {
                            PatternGenerator.customProtocolDataIsClock[index] = true;
                        }
                        else
                        {
                            PatternGenerator.customProtocolDataIsClock[index] = false;
                        }
                    }


                    // getSetup writes the loaded names and bit strings into the boxes, forces the
                    // clock channel to control and regenerates dataBits from the loaded strings.
                    getSetup();
                }
            }
            catch (System.Exception ex)
            {
                // Errors from the dialog, the file read or a conversion are shown with the window
                // title. Values already applied before the error stay in place.
                MessageBox.Show(ex.Message, this.Title);

            }// end the loasd protocol
        }
    }
}
