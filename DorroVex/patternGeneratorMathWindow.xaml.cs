/*
 * Fills an address range of one pattern-generator channel in the shared PatternGenerator.dataBits
 * table. The bits come either from a Boolean formula over the other channels or from one bit of a
 * sampled pulse, sine, ramp or random waveform. Button handlers build the text formula for the
 * target channel (channelSelection) in the formula array and then call apply. apply validates the
 * range boxes and, in function mode, the frequency and duty boxes, then dispatches to applyLogic
 * or applyFunction. getSetup redraws the whole panel from the fields, so handlers change state
 * first and call it afterwards. The channel count comes from PatternGenerator.maxNumberOfChannels,
 * which the constructor raises to 32 when calibrate.CH32Bits is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for patternGeneratorMathWindow.xaml
    /// </summary>
    public partial class patternGeneratorMathWindow : Window
    {
        /// <summary>
        /// Zero-based index of the target channel. Its formula is being built and its bits are
        /// overwritten. Every formula read and write in the class goes through this index,
        /// including the text-box handlers for other channels.
        /// </summary>
        int channelSelection;
        /// <summary>
        /// Zero-based index of the last source channel button pressed. maxNumberOfChannels serves
        /// as the "none" value; it is restored after a successful logic evaluation and whenever a
        /// waveform is chosen.
        /// </summary>
        int logicChannelSelection;
        /// <summary>
        /// Operator code written by the operator buttons: 0 not, 1 and, 2 nand, 3 or, 4 nor, 5 xor,
        /// 6 xnor.
        /// </summary>
        int logicSelection;
        /// <summary>
        /// Chosen waveform: 0 pulse, 1 sine, 2 ramp, 6 random, matching the cases that light a
        /// button in getSetup. The value maxNumberOfChannels means no function is chosen, and the
        /// channel buttons then ask the user to pick one.
        /// </summary>
        int functionSelection;
        /// <summary>
        /// Inclusive address range that apply writes. getTextBoxes copies it from the range boxes
        /// on every apply, so any value set elsewhere is replaced before use.
        /// </summary>
        int fromMemory;
        int toMemory;
        /// <summary>
        /// Duty cycle in percent (0 to 100). It sets how much of each period is high for the pulse,
        /// or rising for the ramp.
        /// </summary>
        int dutyCycle;
        /// <summary>
        /// Period length in addresses, not a rate. The pulse and ramp tables repeat every freq
        /// addresses through i % freq, and the sine advances 2π/freq radians per address.
        /// </summary>
        int freq;
        /// <summary>
        /// Half of full scale: 32768 (2^15) in 16-channel mode and 2147483648 (2^31) in 32-channel
        /// mode. Waveform samples therefore span 0 to 2*amplitude - 1, which needs one bit per
        /// channel.
        /// </summary>
        uint amplitude;
        /// <summary>
        /// Formula text per target channel, indexed like channelSelection. Entries start as null,
        /// and C# concatenation treats null as empty, so the first token appended to an untouched
        /// entry stands alone.
        /// </summary>
        string[] formula;
        /// <summary>
        /// Outcome of the last getTextBoxes call. apply reads it immediately after calling that
        /// method, so it reflects only the latest check.
        /// </summary>
        bool edittextBoxesAreGood;
        /// <summary>
        /// Outcome of the last getTextFreqAndDuty call. It is false from the start of each check
        /// until both values pass.
        /// </summary>
        bool freqAndDutyAreGood;
        /// <summary>
        /// True in function (waveform) mode, false in logic-formula mode. It decides which panel
        /// getSetup shows, how source buttons are labelled, and which path apply takes.
        /// </summary>
        bool analog;
        /// <summary>
        /// Set when building or evaluating a formula throws. getSetup paints the selected box red
        /// once and then clears it.
        /// </summary>
        bool faultInFormula;
        /// <summary>
        /// Set by the constant-high buttons only for the duration of one apply call. applyLogic
        /// then fills the range with true instead of parsing the formula.
        /// </summary>
        bool level1;
        /// <summary>
        /// Counterpart of level1 for the constant-low buttons and Clear. applyLogic fills the range
        /// with false while it is set.
        /// </summary>
        bool level0;
        /// <summary>
        /// Set by the opening-bracket button and cleared by the closing one; while set, apply skips
        /// logic evaluation. It is a single flag, not a depth count, so after "((" one ")" already
        /// re-enables evaluation.
        /// </summary>
        bool leftparantOpen;
        /// <summary>
        /// Waveform name ("Pulse", "Sine", "Ramp" or "Random") that function mode combines with
        /// "[n]" to form a formula such as "Sine[3]".
        /// </summary>
        string functionString;

        /// <summary>
        /// The field defaults here are the 16-channel values. The 32-channel branch and reset
        /// overwrite them, and the steps below must keep their order: formula can be allocated only
        /// once maxNumberOfChannels is final, and reset writes into formula.
        /// </summary>
        public patternGeneratorMathWindow()
        {
            channelSelection = 15;
            logicChannelSelection = 16;
            functionSelection = 16;
            dutyCycle = 50;
            freq = 1000;
            amplitude = 32768;
            functionString = "";

            // Creates the XAML controls; every control access below depends on it having run
            // first.
            InitializeComponent();

            // The 32 source-channel buttons all get the same brush; only the operator, range and
            // target buttons use different ones.
            buttonCh0.Background = paint.getBrush();
            buttonCh1.Background = paint.getBrush();
            buttonCh2.Background = paint.getBrush();
            buttonCh3.Background = paint.getBrush();
            buttonCh4.Background = paint.getBrush();
            buttonCh5.Background = paint.getBrush();
            buttonCh6.Background = paint.getBrush();
            buttonCh7.Background = paint.getBrush();
            buttonCh8.Background = paint.getBrush();
            buttonCh9.Background = paint.getBrush();
            buttonCh10.Background = paint.getBrush();
            buttonCh11.Background = paint.getBrush();
            buttonCh12.Background = paint.getBrush();
            buttonCh13.Background = paint.getBrush();
            buttonCh14.Background = paint.getBrush();
            buttonCh15.Background = paint.getBrush();
            buttonCh16.Background = paint.getBrush();
            buttonCh17.Background = paint.getBrush();
            buttonCh18.Background = paint.getBrush();
            buttonCh19.Background = paint.getBrush();
            buttonCh20.Background = paint.getBrush();
            buttonCh21.Background = paint.getBrush();
            buttonCh22.Background = paint.getBrush();
            buttonCh23.Background = paint.getBrush();
            buttonCh24.Background = paint.getBrush();
            buttonCh25.Background = paint.getBrush();
            buttonCh26.Background = paint.getBrush();
            buttonCh27.Background = paint.getBrush();
            buttonCh28.Background = paint.getBrush();
            buttonCh29.Background = paint.getBrush();
            buttonCh30.Background = paint.getBrush();
            buttonCh31.Background = paint.getBrush();
            
            // In 32-channel mode the shared PatternGenerator limits are raised here, so code
            // reading them after this window is built sees 32. In 16-channel mode the limits are
            // left as they are and the 32-channel panels are taken out of the layout.
            if (calibrate.CH32Bits)
            {
                PatternGenerator.maxNumberOfChannels = 32;
                PatternGenerator.maxNumberOfGroups = 32;
                channelSelection = 31;
                logicChannelSelection = 32;
                functionSelection = 32;
                // 2^31, so 2*amplitude is 2^32 and samples fill all 32 bits.
                amplitude = 2147483648;
                // Widens the 16-channel block in the 32-channel layout.
                stackPanelEverything16.Width = 327;
            }
            else
            {
                // Removing the panels, rather than hiding them, keeps the extra channel controls
                // out of the visual tree entirely.
                stackPanelEverything.Children.Remove(stackPanelEverything32);
                stackPanelLogic.Children.Remove(stackPanelChannelsFor32Channels);
            }

            // Allocated after the branch so its length matches the final channel count. It must
            // exist before reset, because clearing the text boxes there raises TextChanged
            // handlers that write formula[channelSelection].
            formula = new string[PatternGenerator.maxNumberOfChannels];
            // The title bar takes the brush shared with the other windows.
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // reset also clears the formula of the default target channel, which is the last
            // channel.
            reset();

            // Repeats the values reset just wrote. 524287 is the highest address getTextBoxes
            // accepts.
            textBoxInitialMemory.Text = "0";
            textBoxEndingMemory.Text = "524287";
            textBoxFreq.Text = "1000";
            textBoxDuty.Text = "50";

            // Exit, Reset and the formula-building buttons get their fixed colours. The selection
            // buttons are coloured on every redraw by getSetup instead.
            buttonExit.Background = paint.getOnBrush();
            buttonReset.Background = paint.getUtilityBrush();
            buttonTransfer.Background = paint.getBrush();
            buttonOpenP.Background = paint.getBrush();
            buttonCloseP.Background = paint.getBrush();
            buttonAHigh.Background = paint.getBrush();
            buttonALow.Background = paint.getBrush();
            buttonHigh.Background = paint.getBrush();
            buttonLow.Background = paint.getBrush();
            buttonNot.Background = paint.getBrush();
            buttonAnd.Background = paint.getBrush();
            buttonOr.Background = paint.getBrush();
            buttonXor.Background = paint.getBrush();
            buttonClear.Background = paint.getBrush();

            // First paint of the panel from the state reset left, which is logic mode.
            getSetup();

             // Subscribes to the shared refresh timer so update can poll for a close request on
             // each tick.
             timer.refresh += new EventHandler(update);

             // Unsubscribes when the hosting window closes. Removing a freshly created delegate
             // works because delegates with the same target and method compare equal, so update
             // stops being called after close.
             this.Loaded += delegate
             {
                 Window window = Window.GetWindow(this);

                 if (window != null)
                     window.Closed += delegate
                     {
                         timer.refresh -= new EventHandler(update);
                     };
             };

             
        }
        /// <summary>
        /// Returns every selection to its "none" value (maxNumberOfChannels) or default, refills
        /// the range and waveform boxes, and clears the target's formula. It does not redraw;
        /// buttonReset_Click calls getSetup afterwards.
        /// </summary>
        private void reset()
        {
            // With 16 channels this makes channel index 15 (CH16) the target.
            channelSelection = PatternGenerator.maxNumberOfChannels - 1;
            logicChannelSelection = PatternGenerator.maxNumberOfChannels;
            logicSelection = 0;
            functionSelection = PatternGenerator.maxNumberOfChannels;
            fromMemory = 0;
            // Not used as is: getTextBoxes rereads the boxes on every apply, so the range becomes
            // 0 to 524287 from the refilled text.
            toMemory = 0;
            dutyCycle = 50;
            freq = 1000;
            // Back to logic mode; getSetup will then drop any chosen function as well.
            analog = false;
            functionString = "";
            
            textBoxInitialMemory.Text = "0";
            textBoxEndingMemory.Text = "524287";
            textBoxFreq.Text = "1000";
            textBoxDuty.Text = "50";

            // resetEquations clears every channel box but only the target's formula entry.
            resetEquations();
        }
        /// <summary>
        /// Disables every channel text box. getSetup calls it last, after enabling and filling the
        /// selected box, so every box ends up disabled.
        /// </summary>
        private void falsifyTextBoxes()
        {
            TextBoxCh31.IsEnabled = false;
            TextBoxCh30.IsEnabled = false;
            TextBoxCh29.IsEnabled = false;
            TextBoxCh28.IsEnabled = false;
            TextBoxCh27.IsEnabled = false;
            TextBoxCh26.IsEnabled = false;
            TextBoxCh25.IsEnabled = false;
            TextBoxCh24.IsEnabled = false;
            TextBoxCh23.IsEnabled = false;
            TextBoxCh22.IsEnabled = false;
            TextBoxCh21.IsEnabled = false;
            TextBoxCh20.IsEnabled = false;
            TextBoxCh19.IsEnabled = false;
            TextBoxCh18.IsEnabled = false;
            TextBoxCh17.IsEnabled = false;
            TextBoxCh16.IsEnabled = false;
            TextBoxCh15.IsEnabled = false;
            TextBoxCh14.IsEnabled = false;
            TextBoxCh13.IsEnabled = false;
            TextBoxCh12.IsEnabled = false;
            TextBoxCh11.IsEnabled = false;
            TextBoxCh10.IsEnabled = false;
            TextBoxCh9.IsEnabled = false;
            TextBoxCh8.IsEnabled = false;
            TextBoxCh7.IsEnabled = false;
            TextBoxCh6.IsEnabled = false;
            TextBoxCh5.IsEnabled = false;
            TextBoxCh4.IsEnabled = false;
            TextBoxCh3.IsEnabled = false;
            TextBoxCh2.IsEnabled = false;
            TextBoxCh1.IsEnabled = false;
            TextBoxCh0.IsEnabled = false;
        }
        /// <summary>
        /// Redraws the panel from the fields. Every target and function button is first turned off;
        /// then the mode panel and button labels follow analog, and the chosen function and target
        /// channel are lit. Finally the target's formula is loaded into its box. It also clears
        /// faultInFormula, so a red formula is shown only until the next redraw.
        /// </summary>
        private void getSetup()
        {
            // All target buttons go off first so exactly one is lit after the channelSelection
            // switch below.
            buttonCh0Equal.Background = paint.getOffBrush();
            buttonCh1Equal.Background = paint.getOffBrush();
            buttonCh2Equal.Background = paint.getOffBrush();
            buttonCh3Equal.Background = paint.getOffBrush();
            buttonCh4Equal.Background = paint.getOffBrush();
            buttonCh5Equal.Background = paint.getOffBrush();
            buttonCh6Equal.Background = paint.getOffBrush();
            buttonCh7Equal.Background = paint.getOffBrush();
            buttonCh8Equal.Background = paint.getOffBrush();
            buttonCh9Equal.Background = paint.getOffBrush();
            buttonCh10Equal.Background = paint.getOffBrush();
            buttonCh11Equal.Background = paint.getOffBrush();
            buttonCh12Equal.Background = paint.getOffBrush();
            buttonCh13Equal.Background = paint.getOffBrush();
            buttonCh14Equal.Background = paint.getOffBrush();
            buttonCh15Equal.Background = paint.getOffBrush();
            buttonCh16Equal.Background = paint.getOffBrush();
            buttonCh17Equal.Background = paint.getOffBrush();
            buttonCh18Equal.Background = paint.getOffBrush();
            buttonCh19Equal.Background = paint.getOffBrush();
            buttonCh20Equal.Background = paint.getOffBrush();
            buttonCh21Equal.Background = paint.getOffBrush();
            buttonCh22Equal.Background = paint.getOffBrush();
            buttonCh23Equal.Background = paint.getOffBrush();
            buttonCh24Equal.Background = paint.getOffBrush();
            buttonCh25Equal.Background = paint.getOffBrush();
            buttonCh26Equal.Background = paint.getOffBrush();
            buttonCh27Equal.Background = paint.getOffBrush();
            buttonCh28Equal.Background = paint.getOffBrush();
            buttonCh29Equal.Background = paint.getOffBrush();
            buttonCh30Equal.Background = paint.getOffBrush();
            buttonCh31Equal.Background = paint.getOffBrush();
            
            // Same for the waveform buttons, so at most one is lit after the functionSelection
            // switch.
            buttonPulse.Background = paint.getOffBrush();
            buttonSine.Background = paint.getOffBrush();
            buttonRamp.Background = paint.getOffBrush();
            buttonPsedourandom.Background = paint.getOffBrush();


            // Both panels are removed before one is added back. This way the visible panel is
            // present exactly once, whichever panel was showing before.
            if (analog)
            {
                stackPanelLogic.Children.Remove(stackPanelLogicOpeartion);
                stackPanelLogic.Children.Remove(stackPanelFunction);
                stackPanelLogic.Children.Add(stackPanelFunction);
                
                // The mode buttons show which mode is active.
                buttonFunction.Background = paint.getOnBrush();
                buttonLogic.Background = paint.getOffBrush();

                // Function mode labels the source buttons as bit numbers B1 to B32, because a
                // function-mode formula picks one bit of the waveform.
                buttonCh0.Content = "B1";
                buttonCh1.Content = "B2";
                buttonCh2.Content = "B3";
                buttonCh3.Content = "B4";
                buttonCh4.Content = "B5";
                buttonCh5.Content = "B6";
                buttonCh6.Content = "B7";
                buttonCh7.Content = "B8";
                buttonCh8.Content = "B9";
                buttonCh9.Content = "B10";
                buttonCh10.Content = "B11";
                buttonCh11.Content = "B12";
                buttonCh12.Content = "B13";
                buttonCh13.Content = "B14";
                buttonCh14.Content = "B15";
                buttonCh15.Content = "B16";
                buttonCh16.Content = "B17";
                buttonCh17.Content = "B18";
                buttonCh18.Content = "B19";
                buttonCh19.Content = "B20";
                buttonCh20.Content = "B21";
                buttonCh21.Content = "B22";
                buttonCh22.Content = "B23";
                buttonCh23.Content = "B24";
                buttonCh24.Content = "B25";
                buttonCh25.Content = "B26";
                buttonCh26.Content = "B27";
                buttonCh27.Content = "B28";
                buttonCh28.Content = "B29";
                buttonCh29.Content = "B30";
                buttonCh30.Content = "B31";
                buttonCh31.Content = "B32";

                
            }
            else
            {
                
                // Leaving function mode also drops the chosen waveform. Returning to function mode
                // then requires choosing a waveform again before any source button works.
                stackPanelLogic.Children.Remove(stackPanelFunction);
                stackPanelLogic.Children.Remove(stackPanelLogicOpeartion);
                stackPanelLogic.Children.Add(stackPanelLogicOpeartion);
                functionSelection = PatternGenerator.maxNumberOfChannels;
                functionString = "";
                buttonFunction.Background = paint.getOffBrush();
                buttonLogic.Background = paint.getOnBrush();


                // Logic mode labels the buttons with the same CH1 to CH32 names that the formulas
                // use.
                buttonCh0.Content = "CH1";
                buttonCh1.Content = "CH2";
                buttonCh2.Content = "CH3";
                buttonCh3.Content = "CH4";
                buttonCh4.Content = "CH5";
                buttonCh5.Content = "CH6";
                buttonCh6.Content = "CH7";
                buttonCh7.Content = "CH8";
                buttonCh8.Content = "CH9";
                buttonCh9.Content = "CH10";
                buttonCh10.Content = "CH11";
                buttonCh11.Content = "CH12";
                buttonCh12.Content = "CH13";
                buttonCh13.Content = "CH14";
                buttonCh14.Content = "CH15";
                buttonCh15.Content = "CH16";
                buttonCh16.Content = "CH17";
                buttonCh17.Content = "CH18";
                buttonCh18.Content = "CH19";
                buttonCh19.Content = "CH20";
                buttonCh20.Content = "CH21";
                buttonCh21.Content = "CH22";
                buttonCh22.Content = "CH23";
                buttonCh23.Content = "CH24";
                buttonCh24.Content = "CH25";
                buttonCh25.Content = "CH26";
                buttonCh26.Content = "CH27";
                buttonCh27.Content = "CH28";
                buttonCh28.Content = "CH29";
                buttonCh29.Content = "CH30";
                buttonCh30.Content = "CH31";
                buttonCh31.Content = "CH32";
            }


            // Only the codes 0, 1, 2 and 6 light a button. The "none" value maxNumberOfChannels
            // falls through and leaves all waveform buttons off.
            switch (functionSelection)
            {
                case 0:
                    buttonPulse.Background = paint.getOnBrush();
                    break;

                case 1:
                    buttonSine.Background = paint.getOnBrush();
                    break;

                case 2:
                    buttonRamp.Background = paint.getOnBrush();
                    break;

                case 6:
                    buttonPsedourandom.Background = paint.getOnBrush();
                    break;


            }

            // Only the target channel's button and box are updated. Assigning Text raises that
            // box's TextChanged, which writes the same text back into formula[channelSelection],
            // so the array and box stay equal.
            switch (channelSelection)
            {
                case 0:
                    buttonCh0Equal.Background = paint.getOnBrush();
                    TextBoxCh0.IsEnabled = true;
                    TextBoxCh0.Text = formula[channelSelection];
                    // Red marks the formula whose last evaluation threw; black otherwise.
                    if (faultInFormula)
                        TextBoxCh0.Foreground = Brushes.Red;
                    else
                        TextBoxCh0.Foreground = Brushes.Black;
                    break;
                case 1:
                    buttonCh1Equal.Background = paint.getOnBrush();
                    TextBoxCh1.IsEnabled = true;
                    TextBoxCh1.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh1.Foreground = Brushes.Red;
                    else
                        TextBoxCh1.Foreground = Brushes.Black;
                    break;
                case 2:
                    buttonCh2Equal.Background = paint.getOnBrush();
                    TextBoxCh2.IsEnabled = true;
                    TextBoxCh2.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh2.Foreground = Brushes.Red;
                    else
                        TextBoxCh2.Foreground = Brushes.Black;
                    break;
                case 3:
                    buttonCh3Equal.Background = paint.getOnBrush();
                    TextBoxCh3.IsEnabled = true;
                    TextBoxCh3.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh3.Foreground = Brushes.Red;
                    else
                        TextBoxCh3.Foreground = Brushes.Black;
                    break;
                case 4:
                    buttonCh4Equal.Background = paint.getOnBrush();
                    TextBoxCh4.IsEnabled = true;
                    TextBoxCh4.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh4.Foreground = Brushes.Red;
                    else
                        TextBoxCh4.Foreground = Brushes.Black;
                    break;
                case 5:
                    buttonCh5Equal.Background = paint.getOnBrush();
                    TextBoxCh5.IsEnabled = true;
                    TextBoxCh5.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh5.Foreground = Brushes.Red;
                    else
                        TextBoxCh5.Foreground = Brushes.Black;
                    break;
                case 6:
                    buttonCh6Equal.Background = paint.getOnBrush();
                    TextBoxCh6.IsEnabled = true;
                    TextBoxCh6.Text = formula[channelSelection];
                     if (faultInFormula)
                        TextBoxCh6.Foreground = Brushes.Red;
                    else
                        TextBoxCh6.Foreground = Brushes.Black;
                    break;
                case 7:
                    buttonCh7Equal.Background = paint.getOnBrush();
                    TextBoxCh7.IsEnabled = true;
                    TextBoxCh7.Text = formula[channelSelection];
                     if (faultInFormula)
                        TextBoxCh7.Foreground = Brushes.Red;
                    else
                        TextBoxCh7.Foreground = Brushes.Black;
                    break;
                case 8:
                    buttonCh8Equal.Background = paint.getOnBrush();
                    TextBoxCh8.IsEnabled = true;
                    TextBoxCh8.Text = formula[channelSelection];
                     if (faultInFormula)
                        TextBoxCh8.Foreground = Brushes.Red;
                    else
                        TextBoxCh8.Foreground = Brushes.Black;
                    break;
                case 9:
                    buttonCh9Equal.Background = paint.getOnBrush();
                    TextBoxCh9.IsEnabled = true;
                    TextBoxCh9.Text = formula[channelSelection];
                     if (faultInFormula)
                        TextBoxCh9.Foreground = Brushes.Red;
                    else
                        TextBoxCh9.Foreground = Brushes.Black;
                    break;
                case 10:
                    buttonCh10Equal.Background = paint.getOnBrush();
                    TextBoxCh10.IsEnabled = true;
                    TextBoxCh10.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh10.Foreground = Brushes.Red;
                    else
                        TextBoxCh10.Foreground = Brushes.Black;
                    break;
                case 11:
                    buttonCh11Equal.Background = paint.getOnBrush();
                    TextBoxCh11.IsEnabled = true;
                    TextBoxCh11.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh11.Foreground = Brushes.Red;
                    else
                        TextBoxCh11.Foreground = Brushes.Black;
                    break;
                case 12:
                    buttonCh12Equal.Background = paint.getOnBrush();
                    TextBoxCh12.IsEnabled = true;
                    TextBoxCh12.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh12.Foreground = Brushes.Red;
                    else
                        TextBoxCh12.Foreground = Brushes.Black;
                    break;
                case 13:
                    buttonCh13Equal.Background = paint.getOnBrush();
                    TextBoxCh13.IsEnabled = true;
                    TextBoxCh13.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh13.Foreground = Brushes.Red;
                    else
                        TextBoxCh13.Foreground = Brushes.Black;
                    break;
                case 14:
                    buttonCh14Equal.Background = paint.getOnBrush();
                    TextBoxCh14.IsEnabled = true;
                    TextBoxCh14.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh14.Foreground = Brushes.Red;
                    else
                        TextBoxCh14.Foreground = Brushes.Black;
                    break;
                case 15:
                    buttonCh15Equal.Background = paint.getOnBrush();
                    TextBoxCh15.IsEnabled = true;
                    TextBoxCh15.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh15.Foreground = Brushes.Red;
                    else
                        TextBoxCh15.Foreground = Brushes.Black;
                    break;
                    
                case 16:
                    buttonCh16Equal.Background = paint.getOnBrush();
                    TextBoxCh16.IsEnabled = true;
                    TextBoxCh16.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh16.Foreground = Brushes.Red;
                    else
                        TextBoxCh16.Foreground = Brushes.Black;
                    break;

                case 17:
                    buttonCh17Equal.Background = paint.getOnBrush();
                    TextBoxCh17.IsEnabled = true;
                    TextBoxCh17.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh17.Foreground = Brushes.Red;
                    else
                        TextBoxCh17.Foreground = Brushes.Black;
                    break;

                case 18:
                    buttonCh18Equal.Background = paint.getOnBrush();
                    TextBoxCh18.IsEnabled = true;
                    TextBoxCh18.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh18.Foreground = Brushes.Red;
                    else
                        TextBoxCh18.Foreground = Brushes.Black;
                    break;

                case 19:
                    buttonCh19Equal.Background = paint.getOnBrush();
                    TextBoxCh19.IsEnabled = true;
                    TextBoxCh19.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh19.Foreground = Brushes.Red;
                    else
                        TextBoxCh19.Foreground = Brushes.Black;
                    break;

                case 20:
                    buttonCh20Equal.Background = paint.getOnBrush();
                    TextBoxCh20.IsEnabled = true;
                    TextBoxCh20.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh20.Foreground = Brushes.Red;
                    else
                        TextBoxCh20.Foreground = Brushes.Black;
                    break;

                case 21:
                    buttonCh21Equal.Background = paint.getOnBrush();
                    TextBoxCh21.IsEnabled = true;
                    TextBoxCh21.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh21.Foreground = Brushes.Red;
                    else
                        TextBoxCh21.Foreground = Brushes.Black;
                    break;

                case 22:
                    buttonCh22Equal.Background = paint.getOnBrush();
                    TextBoxCh22.IsEnabled = true;
                    TextBoxCh22.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh22.Foreground = Brushes.Red;
                    else
                        TextBoxCh22.Foreground = Brushes.Black;
                    break;

                case 23:
                    buttonCh23Equal.Background = paint.getOnBrush();
                    TextBoxCh23.IsEnabled = true;
                    TextBoxCh23.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh23.Foreground = Brushes.Red;
                    else
                        TextBoxCh23.Foreground = Brushes.Black;
                    break;

                case 24:
                    buttonCh24Equal.Background = paint.getOnBrush();
                    TextBoxCh24.IsEnabled = true;
                    TextBoxCh24.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh24.Foreground = Brushes.Red;
                    else
                        TextBoxCh24.Foreground = Brushes.Black;
                    break;

                case 25:
                    buttonCh25Equal.Background = paint.getOnBrush();
                    TextBoxCh25.IsEnabled = true;
                    TextBoxCh25.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh25.Foreground = Brushes.Red;
                    else
                        TextBoxCh25.Foreground = Brushes.Black;
                    break;

                case 26:
                    buttonCh26Equal.Background = paint.getOnBrush();
                    TextBoxCh26.IsEnabled = true;
                    TextBoxCh26.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh26.Foreground = Brushes.Red;
                    else
                        TextBoxCh26.Foreground = Brushes.Black;
                    break;

                case 27:
                    buttonCh27Equal.Background = paint.getOnBrush();
                    TextBoxCh27.IsEnabled = true;
                    TextBoxCh27.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh27.Foreground = Brushes.Red;
                    else
                        TextBoxCh27.Foreground = Brushes.Black;
                    break;

                case 28:
                    buttonCh28Equal.Background = paint.getOnBrush();
                    TextBoxCh28.IsEnabled = true;
                    TextBoxCh28.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh28.Foreground = Brushes.Red;
                    else
                        TextBoxCh28.Foreground = Brushes.Black;
                    break;

                case 29:
                    buttonCh29Equal.Background = paint.getOnBrush();
                    TextBoxCh29.IsEnabled = true;
                    TextBoxCh29.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh29.Foreground = Brushes.Red;
                    else
                        TextBoxCh29.Foreground = Brushes.Black;
                    break;

                case 30:
                    buttonCh30Equal.Background = paint.getOnBrush();
                    TextBoxCh30.IsEnabled = true;
                    TextBoxCh30.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh30.Foreground = Brushes.Red;
                    else
                        TextBoxCh30.Foreground = Brushes.Black;
                    break;

                case 31:
                    buttonCh31Equal.Background = paint.getOnBrush();
                    TextBoxCh31.IsEnabled = true;
                    TextBoxCh31.Text = formula[channelSelection];
                    if (faultInFormula)
                        TextBoxCh31.Foreground = Brushes.Red;
                    else
                        TextBoxCh31.Foreground = Brushes.Black;
                    break;
            }

            // Cleared after use, so a failed formula is shown in red on one redraw only.
            faultInFormula = false;
            falsifyTextBoxes();
            

     
        }
        /// <summary>
        /// reset changes only fields and box texts, so the redraw must follow it.
        /// </summary>
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            reset();
            getSetup();
        }
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            apply();
        }
        /// <summary>
        /// Common entry point for every evaluation. The range boxes are checked first; logic mode
        /// then evaluates only when no bracket is open, and function mode also checks frequency and
        /// duty. A failed check has already shown its message and leaves dataBits untouched.
        /// </summary>
        private void apply()
        {
            getTextBoxes();
            if (edittextBoxesAreGood)
            {
                if (!analog)
                {
                    // An open bracket means the formula is incomplete, so nothing is written until
                    // the closing bracket button calls apply again.
                    if(!leftparantOpen)
                        applyLogic();
                    
                }
                else
                {
                    // Frequency and duty are read only in function mode; logic formulas do not use
                    // them.
                    getTextFreqAndDuty();
                  
                    if (freqAndDutyAreGood)
                    {
                        applyFunction();
                    }
                }
            }
        }
        /// <summary>
        /// Choosing a target channel only changes channelSelection and redraws. getSetup then loads
        /// that channel's stored formula into its box, so switching targets keeps each channel's
        /// own formula.
        /// </summary>
        private void buttonCh0Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 0;
            getSetup();
        }
        private void buttonCh1Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 1;
            getSetup();
        }
        private void buttonCh2Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 2;
            getSetup();
        }
        private void buttonCh3Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 3;
            getSetup();
        }
        private void buttonCh4Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 4;
            getSetup();
        }
        private void buttonCh5Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 5;
            getSetup();
        }
        private void buttonCh6Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 6;
            getSetup();
        }
        private void buttonCh7Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 7;
            getSetup();
        }
        private void buttonCh8Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 8;
            getSetup();
        }
        private void buttonCh9Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 9;
            getSetup();
        }
        private void buttonCh10Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 10;
            getSetup();
        }
        private void buttonCh11Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 11;
            getSetup();
        }
        private void buttonCh12Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 12;
            getSetup();
        }
        private void buttonCh13Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 13;
            getSetup();
        }
        private void buttonCh14Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 14;
            getSetup();
        }
        private void buttonCh15Equal_Click(object sender, RoutedEventArgs e)
        {
            // Target selection for CH16; the handlers for CH17 to CH32 follow the same pattern
            // further down.
            channelSelection = 15;
            getSetup();
        }

        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {            
            Close();
        }
        ~patternGeneratorMathWindow()
        {
            GC.Collect();
        }
        
        /// <summary>
        /// Source button for channel 1. In logic mode it appends CH1 to the target's formula and
        /// evaluates at once; for example "CH3 &amp;&amp; " becomes "CH3 &amp;&amp; CH1". In
        /// function mode it replaces the formula with the waveform name and bit number, such as
        /// "Sine[1]", which selects the lowest waveform bit. Without a chosen waveform it asks the
        /// user to pick one.
        /// </summary>
        private void buttonCh0_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 0;
            if (!analog)
            {
                // The name appended is the 1-based channel number, matching the names applyLogic
                // registers (index 0 is registered as CH1).
                formula[channelSelection] = formula[channelSelection] + "CH1";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                // Replaces rather than appends, because a function formula names exactly one bit.
                // applyFunction reads the digits just before the closing bracket.
                formula[channelSelection] = functionString + "[1]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// Same pattern with CH2, or bit [2] (Bit 1) of the waveform in function mode.
        /// </summary>
        private void buttonCh1_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 1;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH2";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[2]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH3 in logic mode; in function mode "[3]" gives Bit 2.
        /// </summary>
        private void buttonCh2_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 2;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH3";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[3]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH4, or "[4]" selecting Bit 3 of each sample.
        /// </summary>
        private void buttonCh3_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 3;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH4";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[4]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH5, or "[5]" selecting Bit 4.
        /// </summary>
        private void buttonCh4_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 4;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH5";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[5]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH6, or "[6]" selecting Bit 5.
        /// </summary>
        private void buttonCh5_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 5;
            if (!analog)
            {

                formula[channelSelection] = formula[channelSelection] + "CH6";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[6]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH7, or "[7]" selecting Bit 6.
        /// </summary>
        private void buttonCh6_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 6;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH7";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[7]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH8, or "[8]" selecting Bit 7.
        /// </summary>
        private void buttonCh7_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 7;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH8";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[8]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH9, or "[9]" selecting Bit 8, the last single-digit number; for it the tens position
        /// holds '['.
        /// </summary>
        private void buttonCh8_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 8;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH9";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[9]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH10, or "[10]". This is the first two-digit number: units '0' and tens '1' give Bit 0 +
        /// 10 - 1 = 9.
        /// </summary>
        private void buttonCh9_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 9;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH10";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[10]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH11, or "[11]" giving Bit 10.
        /// </summary>
        private void buttonCh10_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 10;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH11";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[11]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH12, or "[12]" giving Bit 11.
        /// </summary>
        private void buttonCh11_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 11;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH12";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[12]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH13, or "[13]" giving Bit 12.
        /// </summary>
        private void buttonCh12_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 12;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH13";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[13]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH14, or "[14]" giving Bit 13.
        /// </summary>
        private void buttonCh13_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 13;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH14";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[14]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH15, or "[15]" giving Bit 14.
        /// </summary>
        private void buttonCh14_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 14;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH15";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[15]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        /// <summary>
        /// CH16, or "[16]" giving Bit 15. With amplitude 32768 this is the top bit of the 16-bit
        /// samples, so for a sine it is high during the first half of each period.
        /// </summary>
        private void buttonCh15_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 15;

            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH16";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[16]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }
        

        /// <summary>
        /// Constant 1 while in function mode. analog is switched off only for the apply call, so
        /// apply takes the applyLogic constant path; it is then set back to true. The window is
        /// left in function mode whatever mode it was in before.
        /// </summary>
        private void buttonAHigh_Click(object sender, RoutedEventArgs e)
        {
            // Stored as the formula so the box shows what was written; the level1 flag, not this
            // text, drives the fill.
            formula[channelSelection] = " 1 ";
            analog = false;
            level1 = true;
            apply();
            level1 = false;
            // Restored before the redraw so getSetup keeps the function panel and B labels.
            analog = true;
            getSetup();

        }

        /// <summary>
        /// Constant 0 counterpart of buttonAHigh_Click, using the same temporary switch out of
        /// function mode.
        /// </summary>
        private void buttonALow_Click(object sender, RoutedEventArgs e)
        {
            formula[channelSelection] = " 0 ";
            analog = false;
            level0 = true;
            apply();
            level0 = false;
            analog = true;
            getSetup();
        }

        /// <summary>
        /// Fills the range with 1 through apply. level1 is cleared right after, so later applies
        /// parse the formula again.
        /// </summary>
        private void buttonHigh_Click(object sender, RoutedEventArgs e)
        {
            formula[channelSelection] = " 1 ";
            level1 = true;
            apply();
            level1 = false;
            getSetup();

        }
        private void buttonLow_Click(object sender, RoutedEventArgs e)
        {
            applyLow();

        }

        /// <summary>
        /// Shared by the Low and Clear buttons. It writes " 0 " as the formula and fills the range
        /// with false through the level0 path of applyLogic.
        /// </summary>
        private void applyLow()
        {
            formula[channelSelection] = " 0 ";
            level0 = true;
            apply();
            level0 = false;
            getSetup();
        }
        /// <summary>
        /// Operator buttons only append text and redraw; they do not evaluate. The formula stays
        /// incomplete until the next source button, which calls apply. The spaced tokens become
        /// part of the text BoolSignalExp is built from.
        /// </summary>
        private void buttonNot_Click(object sender, RoutedEventArgs e)
        {
            formula[channelSelection] = formula[channelSelection] + " ! ";
            logicSelection = 0;
            getSetup();
        }
        private void buttonAnd_Click(object sender, RoutedEventArgs e)
        {

            // Appends the and-operator token.
            formula[channelSelection] = formula[channelSelection] + " && ";
            logicSelection = 1;
            getSetup();
        }
        private void buttonNand_Click(object sender, RoutedEventArgs e)
        {
            logicSelection = 2;
            getSetup();
        }
        private void buttonOr_Click(object sender, RoutedEventArgs e)
        {
            // Appends the or-operator token.
            formula[channelSelection] = formula[channelSelection] + " || ";
            logicSelection = 3;
            getSetup();
        }
        private void buttonNor_Click(object sender, RoutedEventArgs e)
        {
            logicSelection = 4;
            getSetup();
        }
        private void buttonXor_Click(object sender, RoutedEventArgs e)
        {
            // Appends the xor-operator token.
            formula[channelSelection] = formula[channelSelection] + " ^ ";
            logicSelection = 5;
            getSetup();
        }
        private void buttonXnor_Click(object sender, RoutedEventArgs e)
        {
            logicSelection = 6;
            getSetup();
        }
        /// <summary>
        /// Choosing a waveform marks no source channel and, when coming from logic mode, clears the
        /// formulas before entering function mode. A source button then builds a formula such as
        /// "Pulse[1]".
        /// </summary>
        private void buttonPulse_Click(object sender, RoutedEventArgs e)
        {
            functionSelection = 0;
            logicChannelSelection = PatternGenerator.maxNumberOfChannels;
            if (!analog)
            {
                // Clears only when the mode actually changes, so choosing another waveform while
                // in function mode keeps the current formula text.
                resetEquations();
            }
            analog = true;
            getSetup();
            functionString = "Pulse";
        }
        /// <summary>
        /// Selects the sine waveform, code 1, and the "Sine" name prefix.
        /// </summary>
        private void buttonSine_Click(object sender, RoutedEventArgs e)
        {
            functionSelection = 1;
            logicChannelSelection = PatternGenerator.maxNumberOfChannels;
            if (!analog)
            {
                resetEquations();
            }
            analog = true;
            getSetup();
            functionString = "Sine";
        }
        /// <summary>
        /// Selects the ramp waveform, code 2, and the "Ramp" name prefix.
        /// </summary>
        private void buttonRamp_Click(object sender, RoutedEventArgs e)
        {
            functionSelection = 2;
            logicChannelSelection = PatternGenerator.maxNumberOfChannels;
            if (!analog)
            {
                resetEquations();
            }
            analog = true;
            getSetup();
            functionString = "Ramp";
        }
        
        /// <summary>
        /// Code 6 lights the random button in getSetup. applyFunction recognises the waveform by
        /// the "Random" prefix of the formula, not by this code.
        /// </summary>
        private void buttonPsedourandom_Click(object sender, RoutedEventArgs e)
        {
            functionSelection = 6;
            logicChannelSelection = PatternGenerator.maxNumberOfChannels;
            if (!analog)
            {
                resetEquations();
            }
            analog = true;
            functionString = "Random";
            getSetup();
        }
       
        /// <summary>
        /// Appends "(" without evaluating; leftparantOpen then holds apply back from evaluating in
        /// logic mode.
        /// </summary>
        private void buttonOpenP_Click(object sender, RoutedEventArgs e)
        {
            leftparantOpen = true;
            formula[channelSelection] = formula[channelSelection] + "(";
            getSetup();

        }
        /// <summary>
        /// Closing the bracket re-enables evaluation and applies at once, since the bracketed part
        /// may have been the last missing piece.
        /// </summary>
        private void buttonCloseP_Click(object sender, RoutedEventArgs e)
        {
            leftparantOpen = false;
            formula[channelSelection] = formula[channelSelection] + ")";
            getSetup();
            apply();
        }
        /// <summary>
        /// Empties the formula and then drives the range low through applyLow. applyLow replaces
        /// the formula with " 0 ", so the box shows 0 afterwards, not an empty string.
        /// </summary>
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            formula[channelSelection] = "";
            applyLow();
            getSetup();
        }
        /// <summary>
        /// Writes the target channel's bits over fromMemory to toMemory, inclusive. The bits come
        /// from a constant when a level flag is set, or from evaluating the formula with
        /// BoolSignalExp against slices of every channel. An exception from building or evaluating
        /// the expression is shown and marks the formula as faulty; the final getSetup then redraws
        /// it.
        /// </summary>
        private void applyLogic()
        {
            try
            {
                // The constant path ignores the formula text entirely.
                if (level1 || level0)
                {
                    if (level1)
                    {
                        // Inclusive bounds: fromMemory 10 and toMemory 13 write four addresses.
                        for (int k = fromMemory; k <= toMemory; k++)
                        {
                            PatternGenerator.dataBits[channelSelection, k] = true;
                        }
                    }
                    else
                    {
                        for (int k = fromMemory; k <= toMemory; k++)
                        {
                            PatternGenerator.dataBits[channelSelection, k] = false;
                        }
                    }
                    logicChannelSelection = PatternGenerator.maxNumberOfChannels;
                    // Returns before the getSetup at the end; the constant buttons call getSetup
                    // themselves after apply.
                    return;
                }
                BoolSignalExp graph = new BoolSignalExp(formula[channelSelection]);

                // Inclusive length: from 10 to 13 gives 4.
                int length = toMemory - fromMemory + 1;

                // Every channel is sliced, the target included, before any result is written. A
                // formula that refers to the target's own channel therefore reads its old bits,
                // and the slices are copies, so later writes do not change them.
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    bool[] lData = new bool[length];
                    for (int j = 0; j < length; j++)
                    {
                        // lData[0] is the bit at fromMemory, so results are indexed relative to
                        // the start of the range.
                        lData[j] = PatternGenerator.dataBits[i, fromMemory + j];
                    }


                    // Registered under 1-based names (index 0 as CH1) to match the text the source
                    // buttons append.
                    graph.setValue(string.Format("CH{0}", (i + 1)), lData);
                }
                // Evaluates positions 0 through length - 1 of the slices; bExp[k - fromMemory]
                // below maps them back to absolute addresses.
                bool[] bExp = graph.eval(0, length);

                for (int k = fromMemory; k <= toMemory; k++)
                {

                    PatternGenerator.dataBits[channelSelection, k] = bExp[k - fromMemory];
                }
                // Marks no source channel after a successful write.
                logicChannelSelection = PatternGenerator.maxNumberOfChannels;
            }
            catch (Exception ee)
            {
                // The target keeps its previous bits when evaluation fails.
                faultInFormula = true;
                MessageBox.Show(ee.Message, this.Title);

            }
            getSetup();
       }
        /// <summary>
        /// Builds one waveform over the range as unsigned samples, picks the bit named by the
        /// trailing "[n]" of the formula, and writes that bit of each sample into the target
        /// channel. Run for every channel with n = channel + 1, as the transfer button does, this
        /// spreads the whole waveform across the channels, bit n - 1 per channel.
        /// </summary>
        private void applyFunction()
        {

            string formulaCopy = formula[channelSelection];

            // Guards against a target with no function formula yet, which would otherwise reach
            // the character indexing below.
            if (formulaCopy == "" || formulaCopy == null)
            {
                MessageBox.Show(" Please select a bit from B1 to B16.", this.Title);
                return;
            }
            // Same inclusive length as in applyLogic; sample i belongs to address fromMemory + i.
            int length = 1 + toMemory - fromMemory;
            uint[] convertedCalibratedData = new uint[length];
            bool[] tmp = new bool[length];
            // Radians per address: with freq 1000 one full sine period spans 1000 addresses.
            double angularFreq = 2 * Math.PI / freq;

            int select = PatternGenerator.maxNumberOfChannels;
            int Bit = PatternGenerator.maxNumberOfChannels;

            // Integer division. freq 1000 at duty 50 gives 500 high or rising addresses; freq 3 at
            // duty 50 gives 1.
            int timeOn = (dutyCycle * freq) / 100;

            // The digits come from fixed positions before the closing bracket. For "Ramp[12]" the
            // units digit is '2' and the tens digit '1'. For "Sine[3]" the tens position holds
            // '[', whose numeric value is -1 and is clamped to 0 below.
            char hundred = formulaCopy[formulaCopy.Length - 2];
            char tens = formulaCopy[formulaCopy.Length - 3];
            int ths = Convert.ToInt16(Convert.ToString(hundred));
            int hs = 0;

            try
            {
                hs = (int)Char.GetNumericValue(tens);
            }
            catch
            {
                ;
            }

            // GetNumericValue returns -1 for a non-digit such as '[', so single-digit bit numbers
            // get a tens value of 0.
            if (hs < 0)
                hs = 0;

            // Converts the 1-based n to a 0-based bit: "Ramp[12]" gives 2 + 10 - 1 = 11, and
            // "Sine[3]" gives 2.
            Bit = ths + 10 * hs - 1;

            // Compares only the first four characters of the formula ("Puls", "Sine", "Ramp",
            // "Rand"). select stays at maxNumberOfChannels when none matches.
            if (String.Compare(formula[channelSelection], 0, "Pulse", 0, 4) == 0)
            {
                select = 0;
                // One period is built once and then tiled with i % freq. For example freq 4 at
                // duty 50 gives 1,1,0,0,1,1,0,0 across the range.
                uint[] tmpData = new uint[freq];

                for (int i = 0; i < freq; i++)
                {
                    if (i < timeOn)
                        tmpData[i] = 1;
                    else
                        tmpData[i] = 0;
                }

                for (int i = 0; i < length; i++)
                {

                    // Tiling starts at phase 0 at fromMemory, whatever the absolute address.
                    convertedCalibratedData[i] = tmpData[i % freq];

                }
            }
            else if (String.Compare(formula[channelSelection], 0, "Sine", 0, 4) == 0)
            {
                // At i = 0 the sample is amplitude, the mid-scale value. With amplitude 32768 the
                // sample stays at or above 32768 for the first half period, so bit 15 is 1 there
                // and 0 in the second half.
                select = 1;

                for (int i = 0; i < length; i++)
                {

                    // Offsetting by amplitude keeps every sample non-negative, so the cast below
                    // yields a value from 0 to 2*amplitude - 1.
                    double sample = amplitude + amplitude * Math.Sin(i * angularFreq);
                   
                    // The peak 2*amplitude would need one bit more than the selectable range. The
                    // comparison is done in double, so at amplitude 2^31 it does not wrap to 0.
                    if (sample >= 2.0 * amplitude)
                        sample = 2.0 * amplitude - 1;
                    convertedCalibratedData[i] = (uint)sample;
                }
            }
            else if (String.Compare(formula[channelSelection], 0, "Ramp", 0, 4) == 0)
            {
                // Ramp: rises from 0 over timeOn addresses, then falls back from the top over the
                // rest of the period. One period is tabulated and tiled like the pulse.
                select = 2;
                uint[] tmpData = new uint[freq];
                // 2 * amplitude is int times uint, which C# evaluates in long, so the 32-channel
                // case gives 4294967295 instead of wrapping. With amplitude 32768, freq 1000 and
                // duty 50, slope is 65535 / 500 = 131.07.
                double slope = ((1.0) * ((2 * amplitude) - 1) / timeOn);
                double slopeDown = ((1.0) * ((2 * amplitude) - 1) / (freq - timeOn));

                // Worked values for that case: i = 499 gives 65403, i = 500 gives the peak 65535,
                // and i = 999 gives 65535 - 499 * 131.07, which truncates to 132. At duty 0 or 100
                // one slope divides by zero in double and becomes infinite, but that half of the
                // period has no addresses, so the infinite slope is never used.
                for (int i = 0; i < freq; i++)
                {
                    if (i < timeOn)
                        tmpData[i] = (uint)(i * slope);
                    else
                        tmpData[i] = (uint)((2 * amplitude) - 1 - ((i - timeOn) * slopeDown));
                }

                for (int i = 0; i < length; i++)
                {

                    convertedCalibratedData[i] = tmpData[i % freq];
                }
            }
            else if (String.Compare(formula[channelSelection], 0, "Random", 0, 4) == 0)
            {
                // Seeded from the first eight hex digits of a fresh GUID, so each run produces a
                // different sequence.
                Random randomPulse = new Random(int.Parse(Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
                select = 3;
                for (int i = 0; i < length; i++)
                {
                    // Next excludes its upper bound. With amplitude 32768 each draw lies in 0 to
                    // 32766, so the sum lies in 0 to 65532 and clusters toward the middle.
                    uint x = (uint)randomPulse.Next(0, (int)amplitude-1);
                    uint y = (uint)randomPulse.Next(0, (int)amplitude-1);
                    convertedCalibratedData[i] = x + y;        
                }
            }

            // Upper bound that the parsed Bit is tested against below; it is one larger in
            // function mode.
            int maxSelect = PatternGenerator.maxNumberOfChannels;
            if (analog)
                maxSelect = PatternGenerator.maxNumberOfChannels + 1;

            // A formula without a recognised waveform name is rejected with a message, and the
            // range keeps its previous bits.
            if (select == PatternGenerator.maxNumberOfChannels || Bit == maxSelect)
                MessageBox.Show(" Please correct the equation.", this.Title);
            else
            {
                // Pulse (select 0) samples are already 0 or 1, so Bit is ignored and the pulse
                // lands on the target whatever n was. The other waveforms take bit Bit of each
                // sample; for example 40000 >> 15 is 1, so bit 15 of 40000 is set.
                if (select > 0)
                {
                    for (int i = 0; i < length; i++)
                    {
                        if (((convertedCalibratedData[i] >> Bit) % 2) == 1)
                            tmp[i] = true;
                        else
                            tmp[i] = false;
                    }
                }
                else
                {
                    for (int i = 0; i < length; i++)
                    {
                        if (convertedCalibratedData[i] == 1)
                            tmp[i] = true;
                        else
                            tmp[i] = false;
                    }
                }

                // Writes only inside the inclusive range; addresses outside it keep their bits.
                for (int i = fromMemory; i <= toMemory; i++)
                    PatternGenerator.dataBits[channelSelection, i] = tmp[i - fromMemory];

            }
        }
        /// <summary>
        /// Clears the shared PatternGenerator.mathWindowIsAdded flag when this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            PatternGenerator.mathWindowIsAdded = false;


        }

        /// <summary>
        /// Each box writes into the slot of the target channel, not the box's own channel. This
        /// stays consistent because getSetup fills only the target's box, and clearing any other
        /// box only writes an empty string into that same slot.
        /// </summary>
        private void TextBoxCh15_TextChanged(object sender, TextChangedEventArgs e)
        {

            formula[channelSelection] = TextBoxCh15.Text;

        }

        private void TextBoxCh14_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh14.Text;

        }

        private void TextBoxCh13_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh13.Text;

        }

        private void TextBoxCh12_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh12.Text;

        }

        private void TextBoxCh11_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh11.Text;

        }

        private void TextBoxCh10_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh10.Text;

        }

        private void TextBoxCh9_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh9.Text;

        }

        private void TextBoxCh8_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh8.Text;

        }

        private void TextBoxCh7_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh7.Text;

        }

        private void TextBoxCh6_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh6.Text;

        }

        private void TextBoxCh5_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh5.Text;

        }

        private void TextBoxCh4_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh4.Text;

        }

        private void TextBoxCh3_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh3.Text;

        }

        private void TextBoxCh2_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh2.Text;

        }

        private void TextBoxCh1_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh1.Text;

        }

        private void TextBoxCh0_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh0.Text;

        }

        /// <summary>
        /// Runs on each shared timer tick. Another part of the program asks for this window to
        /// close by setting closeMathWindow; the flag is cleared after Close, so one request closes
        /// one window.
        /// </summary>
        private void update(object sender, EventArgs e)
        {

            if (PatternGenerator.closeMathWindow)
            {
                Close();
                PatternGenerator.closeMathWindow = false;
            }


        }
        /// <summary>
        /// Reads and checks the frequency and duty boxes and stores them only when both pass. Every
        /// failure, including non-numeric text, shows the same message and leaves
        /// freqAndDutyAreGood false.
        /// </summary>
        private void getTextFreqAndDuty()
        {
            freqAndDutyAreGood = false;
            string message = "Please enter a value between 2 and 524287 for the frequency and a value between 0 and 100 for the duty cycle.";
            try
            {

                if (textBoxFreq.Text != "")
                {
                    int ttDuty = 50;
                    // An empty duty box falls back to 50 and is refilled, so only the frequency
                    // box must be filled in.
                    if (textBoxDuty.Text != "")
                    {
                        // Int16 conversion: text above 32767 throws an overflow exception, which
                        // the catch below turns into the common message.
                        ttDuty = Convert.ToInt16(textBoxDuty.Text);

                    }
                    else
                    {
                        textBoxDuty.Text = "50";
                    }

                    int ttFreq = Convert.ToInt32(textBoxFreq.Text);

                    // A frequency of at least 2 keeps every waveform period at two or more
                    // addresses.
                    if (ttDuty >= 0 && ttDuty <= 100 && ttFreq >= 2 && ttFreq <= 524287)
                    {
                        freq = ttFreq;
                        dutyCycle = ttDuty;
                        freqAndDutyAreGood = true;

                    }

                    else 
                    {
                        MessageBox.Show(message, this.Title);
                    }

                }
                else
                {
                    MessageBox.Show(message, this.Title);
                }
            }
            catch
            {
                MessageBox.Show(message, this.Title);
            }
        }
        /// <summary>
        /// Reads the two address boxes into fromMemory and toMemory, accepting 0 to 524287. If one
        /// box is empty it takes the other's value and writes it back; if the two are reversed it
        /// swaps them and writes both back. Any failure shows the same message and leaves
        /// edittextBoxesAreGood false.
        /// </summary>
        private void getTextBoxes()
        {
            bool flag = false;
            edittextBoxesAreGood = false;
            string message = "Please enter a  valid value. the values must be an integer between 0 and 524287.";
            try
            {
                // Both boxes empty is rejected; one filled box is enough.
                if (textBoxInitialMemory.Text != "" || textBoxEndingMemory.Text != "")
                {

                    int from = 0, to = 0;
                    // Single-address case: an ending value of "300" with an empty start gives 300
                    // to 300 and fills the start box.
                    if (textBoxInitialMemory.Text == "") 
                    {
                        to = Convert.ToInt32(textBoxEndingMemory.Text);
                        if (to >= 0 && to <= 524287)
                        {
                            from = to;
                            textBoxInitialMemory.Text = Convert.ToString(from);
                        }
                        else
                        {
                            flag = true;
                        }
                            
                    }
                    else if(textBoxEndingMemory.Text == "")
                    {
                        from = Convert.ToInt32(textBoxInitialMemory.Text);
                        if (from >= 0 && from <= 524287)
                        {
                            to = from;
                            textBoxEndingMemory.Text = Convert.ToString(to);
                        }
                        else
                        {
                            flag = true;
                        }
                        
                    }
                    else
                    {
                        from = Convert.ToInt32(textBoxInitialMemory.Text);
                        to = Convert.ToInt32(textBoxEndingMemory.Text);
                    }

                    // Reversed input is corrected, not rejected: start "100" and end "20" become
                    // 20 to 100 in both fields and boxes.
                    if (from > to && !flag)
                    {
                        int tmp = from;
                        from = to;
                        to = tmp;

                        textBoxInitialMemory.Text = Convert.ToString(from);
                        textBoxEndingMemory.Text = Convert.ToString(to);

                    }

                    // This final check also covers the case where both boxes were filled, which
                    // the branches above did not range-check.
                    if (from >= 0 && from <= 524287 && to >= 0 && to <= 524287 && !flag)
                    {
                        fromMemory = from;
                        toMemory = to;
                        edittextBoxesAreGood = true;

                    }
                    else 
                    {
                        MessageBox.Show(message, this.Title);
                    }
                    
                }
                else
                {
                    MessageBox.Show(message, this.Title);
                }
            }
            catch
            {
                // Non-numeric or out-of-Int32 text lands here.
                MessageBox.Show(message, this.Title);
            }
        }
        /// <summary>
        /// Enters function mode; formulas are cleared only when the mode actually changes.
        /// </summary>
        private void buttonFunction_Click(object sender, RoutedEventArgs e)
        {
            if(!analog)
            {
                resetEquations();
            }
            analog = true;
            getSetup();
        }

        /// <summary>
        /// Enters logic mode; formulas are cleared only when coming from function mode. getSetup
        /// then also drops the chosen waveform.
        /// </summary>
        private void buttonLogic_Click(object sender, RoutedEventArgs e)
        {
            if (analog)
            {
                resetEquations();
            }

            analog = false;
            getSetup();
        }

        /// <summary>
        /// Clears the target's formula entry and every channel box; formula entries for other
        /// channels keep their text. Each box clear raises TextChanged, which writes the empty
        /// string into formula[channelSelection] again.
        /// </summary>
        private void resetEquations()
        {
            formula[channelSelection] = "";
            TextBoxCh31.Text = "";
            TextBoxCh30.Text = "";
            TextBoxCh29.Text = "";
            TextBoxCh28.Text = "";
            TextBoxCh27.Text = "";
            TextBoxCh26.Text = "";
            TextBoxCh25.Text = "";
            TextBoxCh24.Text = "";
            TextBoxCh23.Text = "";
            TextBoxCh22.Text = "";
            TextBoxCh21.Text = "";
            TextBoxCh20.Text = "";
            TextBoxCh19.Text = "";
            TextBoxCh18.Text = "";
            TextBoxCh17.Text = "";
            TextBoxCh16.Text = "";
            TextBoxCh15.Text = "";
            TextBoxCh14.Text = "";
            TextBoxCh13.Text = "";
            TextBoxCh12.Text = "";
            TextBoxCh11.Text = "";
            TextBoxCh10.Text = "";
            TextBoxCh9.Text = "";
            TextBoxCh8.Text = "";
            TextBoxCh7.Text = "";
            TextBoxCh6.Text = "";
            TextBoxCh5.Text = "";
            TextBoxCh4.Text = "";
            TextBoxCh3.Text = "";
            TextBoxCh2.Text = "";
            TextBoxCh1.Text = "";
            TextBoxCh0.Text = "";
        }
        /// <summary>
        /// Sets the application-wide cursor override to the arrow, replacing any override set
        /// elsewhere while the pointer is over this window.
        /// </summary>
        private void mainGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        /// <summary>
        /// Spreads the chosen waveform across all channels. Each channel in turn becomes the target
        /// and gets the formula "Name[i+1]", so for 16 channels "Sine[1]" through "Sine[16]" put
        /// bit 0 on the first channel and bit 15 on the last. In function mode with no waveform
        /// chosen, nothing happens.
        /// </summary>
        private void buttonTransfer_Click(object sender, RoutedEventArgs e)
        {
            if (analog)
            {
                if (functionSelection < PatternGenerator.maxNumberOfChannels)
                {
                    // Checked once up front so invalid frequency or duty stops the whole loop;
                    // apply checks them again for each channel.
                    getTextFreqAndDuty();
                    if (freqAndDutyAreGood)
                    {

                        for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                        {
                            // channelSelection is left at the last channel after the loop.
                            channelSelection = i;
                            getSetup();
                            logicChannelSelection = i;
                            // Replaces each channel's formula, discarding any logic formula stored
                            // for it.
                            formula[i] = functionString + "[" + Convert.ToString(i+1) + "]";
                            getSetup();
                            apply();
                            
                        }

                    }
                }

              
                

            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {

            // Minimizes the window.
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Clears the shared open-window flag before closing.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.mathWindowIsAdded = false;
            Close();
        }

        /// <summary>
        /// Dragging the title bar while the left button is held moves the window.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Source button for channel 17: appends "CH17" in logic mode or sets bit "[17]" (Bit 16)
        /// in function mode. With amplitude 32768 samples never exceed 65535, so Bit 16 is always 0
        /// there; it carries data only with the 32-channel amplitude.
        /// </summary>
        private void buttonCh16_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 16;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH17";
                getSetup();
                apply();

            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[17]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH18, or "[18]" giving Bit 17.
        /// </summary>
        private void buttonCh17_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 17;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH18";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[18]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH19, or "[19]" giving Bit 18.
        /// </summary>
        private void buttonCh18_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 18;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH19";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[19]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH20, or "[20]": units '0' and tens '2' give Bit 19.
        /// </summary>
        private void buttonCh19_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 19;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH20";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[20]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH21, or "[21]" giving Bit 20.
        /// </summary>
        private void buttonCh20_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 20;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH21";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[21]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH22, or "[22]" giving Bit 21.
        /// </summary>
        private void buttonCh21_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 21;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH22";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[22]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH23, or "[23]" giving Bit 22.
        /// </summary>
        private void buttonCh22_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 22;
            if (!analog)
            {

                formula[channelSelection] = formula[channelSelection] + "CH23";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[23]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH24, or "[24]" giving Bit 23.
        /// </summary>
        private void buttonCh23_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 23;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH24";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[24]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH25, or "[25]" giving Bit 24.
        /// </summary>
        private void buttonCh24_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 24;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH25";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[25]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH26, or "[26]" giving Bit 25.
        /// </summary>
        private void buttonCh25_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 25;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH26";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[26]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH27, or "[27]" giving Bit 26.
        /// </summary>
        private void buttonCh26_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 26;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH27";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[27]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH28, or "[28]" giving Bit 27.
        /// </summary>
        private void buttonCh27_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 27;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH28";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[28]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH29, or "[29]" giving Bit 28.
        /// </summary>
        private void buttonCh28_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 28;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH29";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[29]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH30, or "[30]": units '0' and tens '3' give Bit 29.
        /// </summary>
        private void buttonCh29_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 29;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH30";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[30]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH31, or "[31]" giving Bit 30.
        /// </summary>
        private void buttonCh30_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 30;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH31";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[31]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// CH32, or "[32]" giving Bit 31, the top bit of a 32-bit sample. With amplitude 2^31 it is
        /// 1 for the first half of a sine period.
        /// </summary>
        private void buttonCh31_Click(object sender, RoutedEventArgs e)
        {
            logicChannelSelection = 31;
            if (!analog)
            {
                formula[channelSelection] = formula[channelSelection] + "CH32";
                getSetup();
                apply();
            }
            else if (functionSelection < PatternGenerator.maxNumberOfChannels)
            {
                formula[channelSelection] = functionString + "[32]";
                getSetup();
                apply();
            }
            else
                MessageBox.Show("Please select a function first.", this.Title);
        }

        /// <summary>
        /// Like the handlers for the first 16 boxes, this writes into the target channel's slot,
        /// not into the box's own channel.
        /// </summary>
        private void TextBoxCh31_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh31.Text;
        }

        private void TextBoxCh30_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh30.Text;
        }

        private void TextBoxCh29_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh29.Text;
        }

        private void TextBoxCh28_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh28.Text;
        }

        private void TextBoxCh27_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh27.Text;
        }

        private void TextBoxCh26_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh26.Text;
        }

        private void TextBoxCh25_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh25.Text;
        }

        private void TextBoxCh24_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh24.Text;
        }

        private void TextBoxCh23_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh23.Text;
        }

        private void TextBoxCh22_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh22.Text;
        }

        private void TextBoxCh21_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh21.Text;
        }

        private void TextBoxCh20_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh20.Text;
        }

        private void TextBoxCh19_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh19.Text;
        }

        private void TextBoxCh18_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh18.Text;
        }

        private void TextBoxCh17_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh17.Text;
        }

        private void TextBoxCh16_TextChanged(object sender, TextChangedEventArgs e)
        {
            formula[channelSelection] = TextBoxCh16.Text;
        }

        /// <summary>
        /// Target selection for the 32-channel layout. It changes channelSelection and redraws,
        /// loading that channel's stored formula into its box.
        /// </summary>
        private void buttonCh31Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 31;
            getSetup();
        }

        private void buttonCh30Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 30;
            getSetup();
        }

        private void buttonCh29Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 29;
            getSetup();
        }

        private void buttonCh28Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 28;
            getSetup();
        }

        private void buttonCh27Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 27;
            getSetup();
        }

        private void buttonCh26Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 26;
            getSetup();
        }

        /// <summary>
        /// Makes channel index 25 (CH26) the target.
        /// </summary>
        private void buttonCh25qual_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 25;
            getSetup();
        }

        private void buttonCh24Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 24;
            getSetup();
        }

        private void buttonCh23Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 23;
            getSetup();
        }

        private void buttonCh22Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 22;
            getSetup();
        }

        private void buttonCh21Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 21;
            getSetup();
        }

        private void buttonCh20Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 20;
            getSetup();
        }

        private void buttonCh19Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 19;
            getSetup();
        }

        private void buttonCh18Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 18;
            getSetup();
        }

        private void buttonCh17Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 17;
            getSetup();
        }

        /// <summary>
        /// Makes channel index 16 (CH17) the target; its formula box is TextBoxCh16.
        /// </summary>
        private void buttonCh16Equal_Click(object sender, RoutedEventArgs e)
        {
            channelSelection = 16;
            getSetup();
        }
    }
}
