/*************************************
 Support for waveform creation
 *************************************/

using System;
using Microsoft.Win32;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorroVex
{
    /// <summary>
    /// Support for waveform creation. Interaction logic for MessageSignal.xaml 
    /// </summary>

    public partial class arbMessageSignal : Window
    {
        /// <summary>
        /// Set once update has taken the "Edited Waveforms" entry, item 11, out of the combo box
        /// for high-frequency AM, so the entry is removed once and re-added once per change of that
        /// mode.
        /// </summary>
        bool editedOptionIsOutFromTheCombobox = false;
        /// <summary>
        /// Gate tested by every parse method except getBurstCount. While it is false, TextChanged
        /// events raised by InitializeComponent and by the constructor filling the boxes are
        /// ignored, so nothing is stored or redrawn.
        /// </summary>
        bool resetIsDone = false;
        /// <summary>
        /// Tracks which title and row layout update last applied, "Burst Signal" when true, so the
        /// row rebuild runs only when messageSignalTitleNeedstoBeChanged changes.
        /// </summary>
        bool tilteIsBurst = false;
        /// <summary>
        /// The seven ...IsPressed flags are true only inside a Return-key handler. They decide
        /// whether an invalid entry raises a message box and is replaced by the last good value;
        /// plain typing only turns the text red.
        /// </summary>
        bool frequencyIsPressed = false;
        bool dutyCycleIsPressed = false;
        bool dampingFactorIsPressed = false;
        bool zeroCrossingIsPressed = false;
        bool modulationIndexIsPressed = false;
        bool phaseIsPressed = false;
        bool burstCountIsPressed = false;
        /// <summary>
        /// True while the carrier and hop buttons are on the grid and the shift-keying layout is in
        /// place. update uses it to build that layout once and undo it once.
        /// </summary>
        bool hopAndCarrierButtonAreAdded = false;
        /// <summary>
        /// Set when shift keying has removed the "Edited Waveforms" entry, so update adds it back
        /// only once when shift keying ends.
        /// </summary>
        bool editedSignalIsTakenOutOfTheMenuForDigitalModulation = false;
        /// <summary>
        /// Keeps case 11 of getSetup from opening the file dialog again on every redraw once a file
        /// has been read or values recalled. Every other waveform case clears it, so going back to
        /// case 11 later asks for a file again.
        /// </summary>
        bool theEditedSignalHasBeenGotten = false;

        /// <summary>
        /// Cleared by reset and set at the end of every getSetup and by
        /// buttonChangeEditedSignal_Click, so it is true whenever a new symbol has been drawn into
        /// arbMessageInsert.newMessgae.
        /// </summary>
        public static bool newMessageSignalIsCreated = false;

        /// <summary>
        /// Rewritten by getFrequency for each waveform and by high-frequency AM. The plus button
        /// and the FSK frequency offset in update use whatever value is current at that moment.
        /// </summary>
        int frequencyUpperLimit = 20000000;
        /// <summary>
        /// Raised to 2000 Hz while shift keying is on and set back to 1000 Hz otherwise by update.
        /// getFrequency replaces it with the AM limit when highFrequencyAM is set.
        /// </summary>
        int frequencyLowerlimit = 1000;
        /// <summary>
        /// Recomputed from arbDataSize, the signal frequency and the sampling frequency before each
        /// burst-count check and whenever the sampling frequency changes.
        /// </summary>
        int burstCountMaxLimit = 50000;

        /// <summary>
        /// Both plot values are half of arbMessageInsert.pheight and are set in reset. With pheight
        /// 100 each is 50, so most symbols swing between 0 and 100 around 50.
        /// </summary>
        int plotOffset;
        int plotAmplitude;

        /// <summary>
        /// Phase as typed or stepped, from -360 to 360. Negative values are stored in
        /// messageSignalPhase as 360 plus the value, so -90 becomes 270, while the box keeps
        /// showing -90.
        /// </summary>
        double rawPhase;
        double modulationIndexLowerLimit = 0;
        double modulationIndexUpperLimit = 100;
        double peak;

        /// <summary>
        /// Static, so the choice persists across instances of this window. It selects whether the
        /// boxes show and edit the carrier or the hop parameters while shift keying is on, and
        /// which side update adjusts for PSK, FSK and ASK.
        /// </summary>
        public static bool digitalModulationCarrierIsActive = true;

        public arbMessageSignal()
        {
            InitializeComponent();

            // The boxes are filled from the shared ArbitraryGenerator values while resetIsDone is
            // still false, so their TextChanged handlers do not parse, store or redraw yet. The
            // burst count box is the exception, because its parser has no such gate.
            textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.signalFrequency);
            textBoxModulationIndex.Text = Convert.ToString(ArbitraryGenerator.modulationIndex);
            textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.dampingFactor);
            textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
            textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.dutyCycle);
            textBoxPhase.Text = Convert.ToString(ArbitraryGenerator.messageSignalPhase);
            textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);

            // The burst count row starts out of the panels. update puts it back when the window
            // switches to the burst signal view.
            stackPanelLabels.Children.Remove(LabelBurstCount);
            stackPanelTextBoxes.Children.Remove(textBoxBurstCount);
            stackPanelButtons.Children.Remove(buttonBurstCountMinus);
            stackPanelButtons.Children.Remove(buttonBurstCountPlus);

            // The height used while the panels hold five rows. update uses the same height for
            // both the burst view and the modulating view, and shrinks the panels to 140 for shift
            // keying, which drops two rows.
            stackPanelLabels.Height = 168;
            stackPanelTextBoxes.Height = 168;
            stackPanelButtons.Height = 168;

            // update runs on each timer.refresh event and polls the shared ArbitraryGenerator
            // flags. This is how changes elsewhere reach this window.
            timer.refresh += update;

            // The handler is detached when the window closes, so the timer stops calling update on
            // a closed window and no longer keeps a reference to it.
            Loaded += (sender, e) =>
            {
                Window w = Window.GetWindow(this);
                if (w != null)
                {
                    w.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update;
                    };
                }
            };
            // reset applies default or recalled values and ends with getSetup, which draws the
            // first symbol.
            reset();
        }

        /// <summary>
        /// Brings the controls to their starting state, chooses between recalled, stored and
        /// default parameter values, then turns on parsing and draws the symbol through getSetup.
        /// </summary>
        void reset()
        {
            InitializeComponent();

            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // Selecting the stored waveform here may raise SelectionChanged, and so getSetup,
            // before the values below are settled. The getSetup call at the end of reset redraws
            // with the final values.
            comboBoxWaveform.SelectedIndex = ArbitraryGenerator.messageSignalIndex;
            // The carrier and hop buttons stay off the grid until update sees shift keying.
            mainGrid.Children.Remove(buttonCarrier);
            mainGrid.Children.Remove(buttonHop);

            buttonChangeEditedSignal.Background = paint.getBrush();

            // Cleared here and set again by the getSetup call at the end of reset.
            newMessageSignalIsCreated = false;
            hopAndCarrierButtonAreAdded = false;

            buttonFrequencyMinus.Background = paint.getBrush();
            buttonFrequencyPlus.Background = paint.getBrush();
            buttonReset.Background = paint.getUtilityBrush();
            buttonExit.Background = paint.getOnBrush();
            buttonApply.Background = paint.getUtilityBrush();
            buttonModulationIndexMinus.Background = paint.getBrush();
            buttonModulationIndexPlus.Background = paint.getBrush();
            buttonPhaseMinus.Background = paint.getBrush();
            buttonPhasePlus.Background = paint.getBrush();
            buttonBurstCountMinus.Background = paint.getBrush();
            buttonBurstCountPlus.Background = paint.getBrush();

            // plotOffset and plotAmplitude must be set before any symbol method runs, because
            // every symbol method draws around these two values.
            peak = arbSignalPlot.voltageRange / 2;
            plotOffset = arbMessageInsert.pheight / 2;
            plotAmplitude = arbMessageInsert.pheight / 2;

            // A recall copies the stored values into the boxes and marks the edited signal as
            // present. Otherwise case 11 of getSetup asks for a file.
            if (ArbitraryGenerator.recallIsCalled)
            {
                getRecalledValues();
            }
            else
            {
                theEditedSignalHasBeenGotten = false;
            }

            // arbgMessageSignalResetIsDone is shared, so the defaults are written only the first
            // time or after the Reset button clears it. Later windows reopen with the last stored
            // values.
            if (!ArbitraryGenerator.arbgMessageSignalResetIsDone)
            {
                comboBoxWaveform.SelectedIndex = 0; // the default is sine symbol
                ArbitraryGenerator.messageSignalIndex = 0;
                ArbitraryGenerator.dutyCycle = ArbitraryGenerator.defaultDutyCycle;
                ArbitraryGenerator.signalFrequency = ArbitraryGenerator.defaultSignalFrequency;
                // With high-frequency AM the default frequency is replaced by 1000 Hz before it is
                // written to the box.
                if (ArbitraryGenerator.highFrequencyAM) ArbitraryGenerator.signalFrequency = 1000;
                ArbitraryGenerator.dampingFactor = ArbitraryGenerator.defaultDampingFactor;
                ArbitraryGenerator.zeroCrossings = ArbitraryGenerator.defaultZeroCrossings;
                ArbitraryGenerator.modulationIndex = ArbitraryGenerator.defaultModulationIndex;
                ArbitraryGenerator.messageSignalPhase = ArbitraryGenerator.defaultMessageSignalPhase;
                ArbitraryGenerator.burstCount = ArbitraryGenerator.defaultBurstCount;

                textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.signalFrequency);
                textBoxModulationIndex.Text = Convert.ToString(ArbitraryGenerator.modulationIndex);
                textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.dampingFactor);
                textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
                textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.dutyCycle);
                textBoxPhase.Text = Convert.ToString(ArbitraryGenerator.messageSignalPhase);
                textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);

                ArbitraryGenerator.arbgMessageSignalResetIsDone = true;
            }

            // The phase steps start from the stored phase.
            rawPhase = ArbitraryGenerator.messageSignalPhase;
            // Setting this before getSetup means the text that getSetup writes into the damping,
            // duty cycle, phase and burst boxes is parsed again by their TextChanged handlers,
            // which store the values and call getSetup once more.
            resetIsDone = true;
            getSetup();
        }

        /// <summary>
        /// Central redraw. It re-enables every box, then for the selected index draws the symbol
        /// into arbMessageInsert.newMessgae, stores the index, and disables and hides the boxes
        /// that waveform ignores. It then copies each box's enabled state onto its plus and minus
        /// buttons. Every valid parse, every button and every combo box change ends here.
        /// </summary>
        void getSetup()
        {
            // The edited-signal button is removed on every pass and added back only in case 11.
            mainGrid.Children.Remove(buttonChangeEditedSignal);
            textBoxFrequency.IsEnabled = true;
            textBoxDampingFactor.IsEnabled = true;
            textBoxZeroCrossings.IsEnabled = true;
            textBoxDutyCycle.IsEnabled = true;
            textBoxPhase.IsEnabled = true;
            textBoxBurstCount.IsEnabled = true;

            // A transparent foreground is how an unused box is hidden: its text stays but cannot
            // be seen. The DarkGreen set here makes it visible again when another waveform needs
            // it.
            textBoxFrequency.Foreground = Brushes.DarkGreen;
            textBoxDutyCycle.Foreground = Brushes.DarkGreen;
            textBoxZeroCrossings.Foreground = Brushes.DarkGreen;
            textBoxDampingFactor.Foreground = Brushes.DarkGreen;
            textBoxModulationIndex.Foreground = Brushes.DarkGreen;
            textBoxPhase.Foreground = Brushes.DarkGreen;
            textBoxBurstCount.Foreground = Brushes.DarkGreen;

            // Index order: 0 sine, 1 square, 2 pulse, 3 triangle, 4 rising ramp, 5 falling ramp, 6
            // sinc, 7 cardiac, 8 rising exponent, 9 falling exponent, 10 noise, 11 edited waveform
            // from a file. The same number is written to messageSignalIndex.
            switch (comboBoxWaveform.SelectedIndex)
            {
                case 0:
                    getSineSymbol();
                    ArbitraryGenerator.messageSignalIndex = 0;

                    // Sine uses frequency, phase, modulation index and burst count, so the three
                    // shape parameters are turned off and hidden.
                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;

                    break;
                // Square and pulse use the duty cycle, so only damping and zero crossings are
                // turned off.
                case 1:
                    getSquareSymbol();
                    ArbitraryGenerator.messageSignalIndex = 1;

                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;


                    break;
                case 2:
                    getPulseSymbol();
                    ArbitraryGenerator.messageSignalIndex = 2;

                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;

                    break;
                // Triangle keeps the duty cycle box, which sets where the falling and rising parts
                // meet.
                case 3:
                    getTriangleSymbol();
                    ArbitraryGenerator.messageSignalIndex = 3;


                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;

                    break;
                case 4:
                    // The ramps and the cardiac symbol have a fixed shape, so duty cycle, damping
                    // and zero crossings are all turned off.
                    getRampRisingSymbol();
                    ArbitraryGenerator.messageSignalIndex = 4;


                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;

                    break;
                case 5:
                    getRampFallingSymbol();
                    ArbitraryGenerator.messageSignalIndex = 5;

                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;

                    break;
                // Sinc uses the zero-crossings box to set how many zeros lie on each side of the
                // centre.
                case 6:
                    getSincSymbol();
                    ArbitraryGenerator.messageSignalIndex = 6;

                    textBoxDampingFactor.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxDampingFactor.Foreground = Brushes.Transparent;
                    textBoxDutyCycle.Foreground = Brushes.Transparent;

                    break;
                case 7:
                    getCardiacSymbol();
                    ArbitraryGenerator.messageSignalIndex = 7;

                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;
                    break;
                // The exponent waveforms keep the damping box, which sets the decay rate.
                case 8:
                    getExpRisingSymbol();
                    ArbitraryGenerator.messageSignalIndex = 8;

                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;

                    break;
                case 9:
                    getExpFallingSymbol();
                    ArbitraryGenerator.messageSignalIndex = 9;

                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;

                    break;
                // Noise takes nothing from the boxes, so frequency, phase and burst count are
                // turned off as well.
                case 10:
                    getNoiseSymbol();
                    ArbitraryGenerator.messageSignalIndex = 10;

                    textBoxDampingFactor.IsEnabled = false;
                    textBoxFrequency.IsEnabled = false;
                    textBoxBurstCount.IsEnabled = false;
                    textBoxPhase.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;

                    theEditedSignalHasBeenGotten = false;

                    textBoxBurstCount.Foreground = Brushes.Transparent;
                    textBoxPhase.Foreground = Brushes.Transparent;
                    textBoxFrequency.Foreground = Brushes.Transparent;
                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;

                    break;
                // The edited waveform takes its shape from a file, so every parameter box is off
                // and only the change button is offered.
                case 11:
                    ArbitraryGenerator.messageSignalIndex = 11;

                    textBoxFrequency.IsEnabled = false;
                    textBoxDampingFactor.IsEnabled = false;
                    textBoxZeroCrossings.IsEnabled = false;
                    textBoxDutyCycle.IsEnabled = false;
                    textBoxBurstCount.IsEnabled = false;
                    textBoxPhase.IsEnabled = false;

                    textBoxBurstCount.Foreground = Brushes.Transparent;
                    textBoxPhase.Foreground = Brushes.Transparent;
                    textBoxFrequency.Foreground = Brushes.Transparent;
                    textBoxDutyCycle.Foreground = Brushes.Transparent;
                    textBoxZeroCrossings.Foreground = Brushes.Transparent;
                    textBoxDampingFactor.Foreground = Brushes.Transparent;

                     // Removing first keeps the Add from finding the button already a child of the
                     // grid.
                     mainGrid.Children.Remove(buttonChangeEditedSignal);
                    mainGrid.Children.Add(buttonChangeEditedSignal);


                    // A file is asked for only when nothing has been loaded or recalled. A recall
                    // draws from the samples already held in editedMessageSignal.
                    if (!ArbitraryGenerator.recallIsCalled && !theEditedSignalHasBeenGotten)
                    {
                        getEditedWaveforms();
                    }

                    if (ArbitraryGenerator.recallIsCalled)
                    {
                        getEditedWaveformsSymbol();
                    }

                    break;
            }

            newMessageSignalIsCreated = true;

            // In single-burst mode the modulating signal is not flagged for update here.
            if (!ArbitraryGenerator.singleBurst)
            {
                ArbitraryGenerator.updateModulatingSignal = true;
            }

            // Each box's IsEnabled, set above per waveform, decides whether its plus and minus
            // buttons work.
            if (textBoxFrequency.IsEnabled)
            {
                buttonFrequencyPlus.IsEnabled = true;
                buttonFrequencyMinus.IsEnabled = true;

                buttonFrequencyMinus.Background = paint.getBrush();
                buttonFrequencyPlus.Background = paint.getBrush();
            }
            else
            {
                buttonFrequencyPlus.IsEnabled = false;
                buttonFrequencyMinus.IsEnabled = false;
            }

            if (textBoxDampingFactor.IsEnabled)
            {
                // Writing the stored value back can re-enter getdampingfactor through TextChanged,
                // which stores the same value and calls getSetup again.
                textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.dampingFactor);

                buttonDampMinus.IsEnabled = true;
                buttonDampPlus.IsEnabled = true;

                buttonDampMinus.Background = paint.getBrush();
                buttonDampPlus.Background = paint.getBrush();
            }
            else
            {
                // Emptying the damping text raises TextChanged, and getdampingfactor skips empty
                // text.
                textBoxDampingFactor.Text = "";

                buttonDampMinus.IsEnabled = false;
                buttonDampPlus.IsEnabled = false;
            }

            if (textBoxZeroCrossings.IsEnabled)
            {
                buttonZeroPlus.IsEnabled = true;
                buttonZeroMinus.IsEnabled = true;

                buttonZeroPlus.Background = paint.getBrush();
                buttonZeroMinus.Background = paint.getBrush();

            }
            else
            {
                buttonZeroPlus.IsEnabled = false;
                buttonZeroMinus.IsEnabled = false;
            }

            if (textBoxDutyCycle.IsEnabled)
            {
                textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.dutyCycle);

                buttonDutyPlus.IsEnabled = true;
                buttonDutyMinus.IsEnabled = true;

                buttonDutyPlus.Background = paint.getBrush();
                buttonDutyMinus.Background = paint.getBrush();
            }
            else
            {
                buttonDutyPlus.IsEnabled = false;
                buttonDutyMinus.IsEnabled = false;
            }

            // Unlike the other rows, the phase buttons get no new background here; reset colours
            // them once.
            if (textBoxPhase.IsEnabled)
            {
                textBoxPhase.Text = Convert.ToString(ArbitraryGenerator.messageSignalPhase);


                buttonPhaseMinus.IsEnabled = true;
                buttonPhasePlus.IsEnabled = true;
            }
            else
            {
                buttonPhaseMinus.IsEnabled = false;
                buttonPhasePlus.IsEnabled = false;
            }

            if (textBoxBurstCount.IsEnabled)
            {
                textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);

                buttonBurstCountMinus.IsEnabled = true;
                buttonBurstCountPlus.IsEnabled = true;
            }
            else
            {
                buttonBurstCountMinus.IsEnabled = false;
                buttonBurstCountPlus.IsEnabled = false;
            }

            ArbitraryGenerator.previousMessageSignalIndex = comboBoxWaveform.SelectedIndex;
        }

        /// <summary>
        /// Clearing the shared flag makes reset write the default values instead of keeping the
        /// stored ones.
        /// </summary>
        void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.arbgMessageSignalResetIsDone = false;
            reset();
        }

        void buttonApply_Click(object sender, RoutedEventArgs e)
        {

        }

        void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
             Window webPage = new WebBrowser();
            webPage.Show();
            // This will let the code know that the web page is activated.
            Oscilloscope.webIsActive = true;
        }

        void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Steps 100 Hz and clamps at frequencyUpperLimit. For example, 19,999,950 + 100 becomes
        /// 20,000,000 with the default limit. Under high-frequency AM the box then shows 1000, and
        /// its TextChanged handler parses that value against the AM limits.
        /// </summary>
        void buttonFrequencyPlus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.signalFrequency = ArbitraryGenerator.signalFrequency + 100;

            // The step is written into the box, whose TextChanged stores it and resends the
            // signal.
            if (ArbitraryGenerator.signalFrequency > frequencyUpperLimit)
            {
                ArbitraryGenerator.signalFrequency = frequencyUpperLimit;
                textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.signalFrequency);
                if (ArbitraryGenerator.highFrequencyAM)
                {
                    textBoxFrequency.Text = Convert.ToString(1000);
                }
            }
            else textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.signalFrequency);
        }

        void buttonFrequencyMinus_Click(object sender, RoutedEventArgs e)
        {
            // For example, 1050 Hz minus 100 gives 950, which is raised to the lower limit: 1000
            // Hz, or 2000 Hz while shift keying.
            ArbitraryGenerator.signalFrequency = ArbitraryGenerator.signalFrequency - 100;

            if (ArbitraryGenerator.signalFrequency < frequencyLowerlimit)
            {
                ArbitraryGenerator.signalFrequency = frequencyLowerlimit;
            }

            textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.signalFrequency);
        }

        /// <summary>
        /// Duty cycle is a whole-number percentage, as the symbol methods divide it by 100. It
        /// steps by one within ArbitraryGenerator's limits, and the new text is parsed and drawn
        /// through getDutyCycle.
        /// </summary>
        void buttonDutyPlus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.dutyCycle++;

            if (ArbitraryGenerator.dutyCycle > ArbitraryGenerator.dutyCycleUpperLimit)
            {
                ArbitraryGenerator.dutyCycle = ArbitraryGenerator.dutyCycleUpperLimit;
            }

            textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.dutyCycle);
        }

        void buttonDutyMinus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.dutyCycle--;

            if (ArbitraryGenerator.dutyCycle < ArbitraryGenerator.dutyCycleLowerLimit)
            {
                ArbitraryGenerator.dutyCycle = ArbitraryGenerator.dutyCycleLowerLimit;
            }

            textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.dutyCycle);
        }

        /// <summary>
        /// Steps of 0.1 with no upper bound. getdampingfactor also checks only the lower bound, so
        /// the box accepts any larger value.
        /// </summary>
        void buttonDampPlus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.dampingFactor = ArbitraryGenerator.dampingFactor + 0.1;

            textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.dampingFactor);
        }

        /// <summary>
        /// Lowered by 0.1 and held at dampingFactorLowerLimit.
        /// </summary>
        void buttonDampMinus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.dampingFactor = ArbitraryGenerator.dampingFactor - 0.1;

            if (ArbitraryGenerator.dampingFactor < ArbitraryGenerator.dampingFactorLowerLimit)
            {
                ArbitraryGenerator.dampingFactor = ArbitraryGenerator.dampingFactorLowerLimit;
            }

            textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.dampingFactor);
        }

        /// <summary>
        /// Zero crossings move in steps of two, matching getZeroCrossings, which rounds a typed odd
        /// value down to even. Both ends are clamped to the shared limits.
        /// </summary>
        void buttonZeroPlus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.zeroCrossings = ArbitraryGenerator.zeroCrossings + 2;

            if (ArbitraryGenerator.zeroCrossings > ArbitraryGenerator.zeroCrossingsUpperLimit)
            {
                ArbitraryGenerator.zeroCrossings = ArbitraryGenerator.zeroCrossingsUpperLimit;
            }

            textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
        }

        void buttonZeroMinus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.zeroCrossings = ArbitraryGenerator.zeroCrossings - 2;

            if (ArbitraryGenerator.zeroCrossings < ArbitraryGenerator.zeroCrossingsLowerLimit)
            {
                ArbitraryGenerator.zeroCrossings = ArbitraryGenerator.zeroCrossingsLowerLimit;
            }

            textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
        }

        /// <summary>
        /// The index steps by 1 within this window's own limits of 0 and 100.
        /// </summary>
        void buttonModulationIndexPlus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.modulationIndex = ArbitraryGenerator.modulationIndex + 1;

            if (ArbitraryGenerator.modulationIndex > modulationIndexUpperLimit)
            {
                ArbitraryGenerator.modulationIndex = modulationIndexUpperLimit;
            }

            textBoxModulationIndex.Text = Convert.ToString(ArbitraryGenerator.modulationIndex);
        }

        void buttonModulationIndexMinus_Click(object sender, RoutedEventArgs e)
        {

            ArbitraryGenerator.modulationIndex = ArbitraryGenerator.modulationIndex - 1;

            if (ArbitraryGenerator.modulationIndex < modulationIndexLowerLimit)
            {
                ArbitraryGenerator.modulationIndex = modulationIndexLowerLimit;
            }

            textBoxModulationIndex.Text = Convert.ToString(ArbitraryGenerator.modulationIndex);
        }

        /// <summary>
        /// Timer-driven poll of the shared ArbitraryGenerator flags. In order, it adjusts the combo
        /// box entries, window stacking, shift-keying carrier and hop values, burst limits and row
        /// layout, then closes the window or reloads it when asked. Most one-shot flags are cleared
        /// right after they are acted on, so each request is handled once.
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            // Item 11 is the "Edited Waveforms" entry. High-frequency AM takes it out, and the end
            // of that mode adds it back at the end of the list.
            if (ArbitraryGenerator.highFrequencyAM && !editedOptionIsOutFromTheCombobox)
            {
                comboBoxWaveform.Items.RemoveAt(11);
                editedOptionIsOutFromTheCombobox = true;
            }

            if (!ArbitraryGenerator.highFrequencyAM && editedOptionIsOutFromTheCombobox)
            {
                comboBoxWaveform.Items.Add("Edited Waveforms");
                editedOptionIsOutFromTheCombobox = false;
            }

            // Topmost is raised for one tick per request: the flag is cleared at once, so the next
            // tick sets Topmost back to false.
            if (!ArbitraryGenerator.bringMessageindowToFront)
            {
                Topmost = false;
            }
            else
            {
                Topmost = true;
                ArbitraryGenerator.bringMessageindowToFront = false;
            }

            // Reloads the boxes and the combo box from the carrier or the hop, whichever is
            // active. These writes raise TextChanged and SelectionChanged, so the values are
            // parsed and the symbol is redrawn.
            if (ArbitraryGenerator.shiftKeyingInfoNeedsBereset)
            {
                if (digitalModulationCarrierIsActive) updateShiftKeyingCarrierInfo();
                if (!digitalModulationCarrierIsActive) updateShiftKeyingHopInfo();
                ArbitraryGenerator.shiftKeyingInfoNeedsBereset = false;
            }

            // PSK keeps carrier and hop at one frequency and 180 degrees apart. The side being
            // shown is changed to match the other. For example, with the carrier active and a hop
            // phase of 90, the carrier phase becomes 270.
            if (ArbitraryGenerator.addPhaseTheSignalIsPSK)
            {
                if (digitalModulationCarrierIsActive)
                {
                    if (Math.Abs(ArbitraryGenerator.digitalModulationCarrierPhase - ArbitraryGenerator.digitalModulationHopPhase) != 180)
                        ArbitraryGenerator.digitalModulationCarrierPhase = ArbitraryGenerator.digitalModulationHopPhase + 180;
                    if (ArbitraryGenerator.digitalModulationCarrierFrequency != ArbitraryGenerator.digitalModulationHopFrequency)
                        ArbitraryGenerator.digitalModulationCarrierFrequency = ArbitraryGenerator.digitalModulationHopFrequency;
                    updateShiftKeyingCarrierInfo();
                }
                if (!digitalModulationCarrierIsActive)
                {
                    if (Math.Abs(ArbitraryGenerator.digitalModulationCarrierPhase - ArbitraryGenerator.digitalModulationHopPhase) != 180)
                        ArbitraryGenerator.digitalModulationHopPhase = ArbitraryGenerator.digitalModulationCarrierPhase + 180;
                    if (ArbitraryGenerator.digitalModulationCarrierFrequency != ArbitraryGenerator.digitalModulationHopFrequency)
                        ArbitraryGenerator.digitalModulationHopFrequency = ArbitraryGenerator.digitalModulationCarrierFrequency;

                    updateShiftKeyingHopInfo();
                }
                ArbitraryGenerator.addPhaseTheSignalIsPSK = false;
            }

            // FSK needs two different frequencies at one phase. If they are equal, the active side
            // becomes frequencyLowerlimit plus twice the other, modulo frequencyUpperLimit. With
            // both at 5000 Hz and limits of 2000 and 20,000,000, the carrier becomes 2000 + 10,000
            // = 12,000 Hz.
            if (ArbitraryGenerator.changeCarrierFrequencyTheSignalIsFSK)
            {
                if (digitalModulationCarrierIsActive)
                {
                    if (ArbitraryGenerator.digitalModulationCarrierFrequency == ArbitraryGenerator.digitalModulationHopFrequency)
                        ArbitraryGenerator.digitalModulationCarrierFrequency = frequencyLowerlimit + ((ArbitraryGenerator.digitalModulationHopFrequency * 2) % frequencyUpperLimit);
                    if (ArbitraryGenerator.digitalModulationCarrierPhase != ArbitraryGenerator.digitalModulationHopPhase)
                        ArbitraryGenerator.digitalModulationCarrierPhase = ArbitraryGenerator.digitalModulationHopPhase;
                    updateShiftKeyingCarrierInfo();
                }
                if (!digitalModulationCarrierIsActive)
                {
                    if (ArbitraryGenerator.digitalModulationHopFrequency == ArbitraryGenerator.digitalModulationCarrierFrequency)
                        ArbitraryGenerator.digitalModulationHopFrequency = frequencyLowerlimit + ((ArbitraryGenerator.digitalModulationCarrierFrequency * 2) % frequencyUpperLimit);
                    if (ArbitraryGenerator.digitalModulationCarrierPhase != ArbitraryGenerator.digitalModulationHopPhase)
                        ArbitraryGenerator.digitalModulationHopPhase = ArbitraryGenerator.digitalModulationCarrierPhase;
                    updateShiftKeyingHopInfo();
                }
                ArbitraryGenerator.changeCarrierFrequencyTheSignalIsFSK = false;
            }

            // ASK uses one frequency and one phase for both, so the active side copies both from
            // the other.
            if (ArbitraryGenerator.changeCarrierFrequencyTheSignalIsASK)
            {
                if (digitalModulationCarrierIsActive)
                {
                    if (ArbitraryGenerator.digitalModulationCarrierFrequency != ArbitraryGenerator.digitalModulationHopFrequency)
                        ArbitraryGenerator.digitalModulationCarrierFrequency = ArbitraryGenerator.digitalModulationHopFrequency;
                    if (ArbitraryGenerator.digitalModulationCarrierPhase != ArbitraryGenerator.digitalModulationHopPhase)
                        ArbitraryGenerator.digitalModulationCarrierPhase = ArbitraryGenerator.digitalModulationHopPhase;
                    updateShiftKeyingCarrierInfo();
                }
                if (!digitalModulationCarrierIsActive)
                {
                    if (ArbitraryGenerator.digitalModulationCarrierFrequency != ArbitraryGenerator.digitalModulationHopFrequency)
                        ArbitraryGenerator.digitalModulationHopFrequency = ArbitraryGenerator.digitalModulationCarrierFrequency;
                    if (ArbitraryGenerator.digitalModulationCarrierPhase != ArbitraryGenerator.digitalModulationHopPhase)
                        ArbitraryGenerator.digitalModulationHopPhase = ArbitraryGenerator.digitalModulationCarrierPhase;
                    updateShiftKeyingHopInfo();
                }
                ArbitraryGenerator.changeCarrierFrequencyTheSignalIsASK = false;
            }

            // A burst count fault writes "1" into the box, and its TextChanged handler parses it.
            // This is skipped while a recall or a full reload is under way.
            if (ArbitraryGenerator.burstCountFault && !ArbitraryGenerator.recallIsCalled && !ArbitraryGenerator.messageSignalInfoResetIsRequired)
            {
                textBoxBurstCount.Text = "1";
                ArbitraryGenerator.burstCountFault = false;
            }


            // Shift keying needs at least 2000 Hz, so a lower frequency is raised and written into
            // the box.
            if (ArbitraryGenerator.shiftKeying)
            {
                frequencyLowerlimit = 2000;
                if (ArbitraryGenerator.signalFrequency < 2000)
                {
                    ArbitraryGenerator.signalFrequency = 2000;
                    textBoxFrequency.Text = "2000";
                }
                // The shift-keying layout is built once. The burst count and modulation index rows
                // are removed, the panels shrink to 140, and the carrier and hop buttons are added
                // with the carrier shown as active.
                if (!hopAndCarrierButtonAreAdded)
                {
                    labelModelNumber.Content = "Modulating Signal";
                    tilteIsBurst = false;

                    stackPanelLabels.Children.Remove(LabelBurstCount);
                    stackPanelTextBoxes.Children.Remove(textBoxBurstCount);
                    stackPanelButtons.Children.Remove(buttonBurstCountMinus);
                    stackPanelButtons.Children.Remove(buttonBurstCountPlus);

                    stackPanelLabels.Children.Remove(LabelModulationIndex);
                    stackPanelTextBoxes.Children.Remove(textBoxModulationIndex);
                    stackPanelButtons.Children.Remove(buttonModulationIndexMinus);
                    stackPanelButtons.Children.Remove(buttonModulationIndexPlus);

                    stackPanelLabels.Height = 140;
                    stackPanelTextBoxes.Height = 140;
                    stackPanelButtons.Height = 140;

                    digitalModulationCarrierIsActive = true;

                    mainGrid.Children.Remove(buttonCarrier);
                    mainGrid.Children.Remove(buttonHop);
                    mainGrid.Children.Add(buttonCarrier);
                    mainGrid.Children.Add(buttonHop);

                    buttonCarrier.Background = paint.getOnBrush();
                    buttonHop.Background = paint.getOffBrush();

                    hopAndCarrierButtonAreAdded = true;
                }
                // The "Edited Waveforms" entry is also removed while shift keying is on, once per
                // shift-keying period.
                if (!editedSignalIsTakenOutOfTheMenuForDigitalModulation)
                {
                    comboBoxWaveform.Items.RemoveAt(11);
                    editedSignalIsTakenOutOfTheMenuForDigitalModulation = true;
                }
            }
            else
            {
                // Leaving shift keying restores the 1000 Hz lower limit, removes the carrier and
                // hop buttons and puts the modulation index row back. The Remove calls before each
                // Add keep the Add from meeting a control already in the panel.
                frequencyLowerlimit = 1000;

                if (hopAndCarrierButtonAreAdded)
                {
                    mainGrid.Children.Remove(buttonCarrier);
                    mainGrid.Children.Remove(buttonHop);

                    stackPanelLabels.Children.Remove(LabelModulationIndex);
                    stackPanelTextBoxes.Children.Remove(textBoxModulationIndex);
                    stackPanelButtons.Children.Remove(buttonModulationIndexMinus);
                    stackPanelButtons.Children.Remove(buttonModulationIndexPlus);

                    stackPanelLabels.Children.Add(LabelModulationIndex);
                    stackPanelTextBoxes.Children.Add(textBoxModulationIndex);
                    stackPanelButtons.Children.Add(buttonModulationIndexPlus);
                    stackPanelButtons.Children.Add(buttonModulationIndexMinus);

                    hopAndCarrierButtonAreAdded = false;
                }
                if (editedSignalIsTakenOutOfTheMenuForDigitalModulation)
                {
                    comboBoxWaveform.Items.Add("Edited Waveforms");
                    editedSignalIsTakenOutOfTheMenuForDigitalModulation = false;
                }
            }

            // A new sampling frequency changes how many bursts fit. For example, arbDataSize
            // 10,000 at 5000 Hz and 1,000,000 Hz sampling gives 10,000 × 5000 / 1,000,000 = 50,
            // and a larger count is cut to 50.
            if (ArbitraryGenerator.arbSamplingFreq != ArbitraryGenerator.previousArbSamplingFreq)
            {
                burstCountMaxLimit = (int)((arbSignalPlot.arbDataSize) * 1.0 * ArbitraryGenerator.signalFrequency /
                                      ArbitraryGenerator.arbSamplingFreq);

                if (ArbitraryGenerator.burstCount > burstCountMaxLimit)
                {
                    ArbitraryGenerator.burstCount = burstCountMaxLimit;
                }

                textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);
                ArbitraryGenerator.previousArbSamplingFreq = ArbitraryGenerator.arbSamplingFreq;
            }

            // Gated bursts hide and lock the burst count. The next block unlocks it once gating
            // ends, except for noise (10) and edited (11), which never use it.
            if (ArbitraryGenerator.burstGated && textBoxBurstCount.IsEnabled)
            {
                textBoxBurstCount.Foreground = Brushes.Transparent;
                textBoxBurstCount.IsEnabled = false;
                buttonBurstCountMinus.IsEnabled = false;
                buttonBurstCountPlus.IsEnabled = false;
            }

            if ((ArbitraryGenerator.messageSignalIndex != 10)
                && (ArbitraryGenerator.messageSignalIndex != 11)
                && !ArbitraryGenerator.burstGated && !textBoxBurstCount.IsEnabled)
            {
                textBoxBurstCount.Foreground = Brushes.DarkGreen;
                textBoxBurstCount.IsEnabled = true;
                buttonBurstCountMinus.IsEnabled = true;
                buttonBurstCountPlus.IsEnabled = true;
            }

            // The window closes on request or while the scope or the generator is being
            // calibrated. The shared close request and the added-window flag are cleared first.
            if (ArbitraryGenerator.closeMessageWindow || Oscilloscope.scopeIsbeingcalibrated || ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ArbitraryGenerator.closeMessageWindow = false;
                ArbitraryGenerator.messageSignalWindowIsAdded = false;
                Close();
            }

            // The burst view swaps the modulation index row for the burst count row, and the else
            // branch swaps them back. All eight controls are removed first, so each Add starts
            // from panels without them whatever the earlier layout was.
            if (!tilteIsBurst && ArbitraryGenerator.messageSignalTitleNeedstoBeChanged)
            {
                labelModelNumber.Content = "Burst Signal";

                tilteIsBurst = true;
                stackPanelLabels.Height = 168;
                stackPanelTextBoxes.Height = 168;
                stackPanelButtons.Height = 168;
                stackPanelLabels.Children.Remove(LabelModulationIndex);
                stackPanelTextBoxes.Children.Remove(textBoxModulationIndex);
                stackPanelButtons.Children.Remove(buttonModulationIndexMinus);
                stackPanelButtons.Children.Remove(buttonModulationIndexPlus);
                stackPanelLabels.Children.Remove(LabelBurstCount);
                stackPanelTextBoxes.Children.Remove(textBoxBurstCount);
                stackPanelButtons.Children.Remove(buttonBurstCountMinus);
                stackPanelButtons.Children.Remove(buttonBurstCountPlus);

                stackPanelLabels.Children.Add(LabelBurstCount);
                stackPanelTextBoxes.Children.Add(textBoxBurstCount);
                textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);

                stackPanelButtons.Children.Add(buttonBurstCountPlus);
                stackPanelButtons.Children.Add(buttonBurstCountMinus);
            }
            else if (tilteIsBurst && !ArbitraryGenerator.messageSignalTitleNeedstoBeChanged)
            {
                labelModelNumber.Content = "Modulating Signal";
                tilteIsBurst = false;
                stackPanelLabels.Height = 168;
                stackPanelTextBoxes.Height = 168;
                stackPanelButtons.Height = 168;
                stackPanelLabels.Children.Remove(LabelModulationIndex);
                stackPanelTextBoxes.Children.Remove(textBoxModulationIndex);
                stackPanelButtons.Children.Remove(buttonModulationIndexMinus);
                stackPanelButtons.Children.Remove(buttonModulationIndexPlus);
                stackPanelLabels.Children.Remove(LabelBurstCount);
                stackPanelTextBoxes.Children.Remove(textBoxBurstCount);
                stackPanelButtons.Children.Remove(buttonBurstCountMinus);
                stackPanelButtons.Children.Remove(buttonBurstCountPlus);

                stackPanelLabels.Children.Add(LabelModulationIndex);
                stackPanelTextBoxes.Children.Add(textBoxModulationIndex);

                stackPanelButtons.Children.Add(buttonModulationIndexPlus);
                stackPanelButtons.Children.Add(buttonModulationIndexMinus);
            }

            // A full reload copies the stored values into the boxes, runs getSetup, draws from
            // editedMessageSignal, and then clears the request.
            if (ArbitraryGenerator.messageSignalInfoResetIsRequired)
            {
                getRecalledValues();
                getSetup();
                getEditedWaveformsSymbol();

                ArbitraryGenerator.messageSignalInfoResetIsRequired = false;
            }
        }

        void textBoxFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
            getFrequency();
        }

        /// <summary>
        /// Parses the frequency box against limits chosen per waveform, stores the value and
        /// redraws. It runs on every keystroke through TextChanged and again on Return; only the
        /// Return path shows the message box and puts back the last good value.
        /// </summary>
        void getFrequency()
        {
            string mess = "";
            // Sine, square and pulse take the window's own limit.
            frequencyUpperLimit = 20000000;
            // The waveforms from 3 to 9 take upper limits held by ArbitraryGenerator. Pulse, noise
            // and the edited waveform keep the 20,000,000 Hz set above.
            switch (comboBoxWaveform.SelectedIndex)
            {
                case 0:
                    mess = "sine waves, ";
                    break;
                case 1:
                    mess = "square waves, ";
                    break;
                case 3:
                    frequencyUpperLimit = ArbitraryGenerator.triangleFrequencyUpperLimit;
                    mess = "triangle waves, ";
                    break;
                case 4:
                    frequencyUpperLimit = ArbitraryGenerator.triangleFrequencyUpperLimit;
                    mess = "rising ramp waves, ";
                    break;
                case 5:
                    frequencyUpperLimit = ArbitraryGenerator.triangleFrequencyUpperLimit;
                    mess = "falling ramp waves, ";
                    break;
                case 6:
                    frequencyUpperLimit = ArbitraryGenerator.sincFrequencyUpperLimit;
                    mess = "sinc waves, ";
                    break;
                case 7:
                    frequencyUpperLimit = ArbitraryGenerator.cardiacFrequencyUpperLimit;
                    mess = "cardiac waves, ";
                    break;
                case 8:
                    frequencyUpperLimit = ArbitraryGenerator.expoFrequencyUpperLimit;
                    mess = "rising exponent waves, ";
                    break;
                case 9:
                    frequencyUpperLimit = ArbitraryGenerator.expoFrequencyUpperLimit;
                    mess = "falling exponent waves, ";
                    break;
                case 10:
                    break;
                case 11:
                    break;
                default:
                    break;
            }

            // High-frequency AM overrides both limits. Otherwise the lower limit keeps the value
            // update last set.
            if (ArbitraryGenerator.highFrequencyAM)
            {
                frequencyLowerlimit = ArbitraryGenerator.AA001ModulationSignalLowerFrequencyLimit;
                frequencyUpperLimit = ArbitraryGenerator.AA001ModulationSignalUpperFrequencyLimit;
            }

            // "" and "." are partial entries, for example while typing ".5", so they are skipped
            // rather than marked red.
            if (textBoxFrequency.Text != "" && textBoxFrequency.Text != "." && resetIsDone)
            {
                double num;
                String errorMessage = "For " + mess + "\"" + textBoxFrequency.Text + "\"Hz  is not a valid entry. Please enter a value between " + Convert.ToString(frequencyLowerlimit) + " Hz and " + Convert.ToString(frequencyUpperLimit) + " Hz.";
                try
                {
                    num = Convert.ToDouble(textBoxFrequency.Text);
                    // For example, "1500" with limits of 1000 and 20,000,000 is stored and drawn.
                    // "500" turns the text red and, on Return, raises the message.
                    if (num >= frequencyLowerlimit && num <= frequencyUpperLimit)
                    {
                        ArbitraryGenerator.signalFrequency = num;
                        getSetup();
                        textBoxFrequency.Foreground = Brushes.DarkGreen;
                    }
                    else
                    {
                        textBoxFrequency.Foreground = Brushes.Red;

                        if (frequencyIsPressed)
                        {
                            MessageBox.Show(errorMessage, Title);
                        }
                    }
                }
                catch
                {
                    textBoxFrequency.Foreground = Brushes.Red;
                    if (frequencyIsPressed)
                    {
                        MessageBox.Show(errorMessage, Title);
                        // This will set it back to the correct value if it happens to 
                        // go between the incorrect fault limits during resizing.
                        textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.signalFrequency);
                    }
                }
            }
        }

        /// <summary>
        /// Return marks the entry as confirmed, so getFrequency reports an invalid value. The flag
        /// is cleared right after, so typing stays silent.
        /// </summary>
        void textBoxFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                frequencyIsPressed = true;
                getFrequency();
                frequencyIsPressed = false;
            }
        }

        void textBoxDutyCycle_TextChanged(object sender, TextChangedEventArgs e)
        {
            getDutyCycle();
        }

        /// <summary>
        /// Same pattern as getFrequency, but with whole numbers and the shared duty cycle limits.
        /// "50" passes the parse, while "50.5" makes Convert.ToInt32 throw and goes to the catch.
        /// </summary>
        void getDutyCycle()
        {
            if (textBoxDutyCycle.Text != "" && resetIsDone)
            {
                int num;
                String errorMessage = "For the duty cycle, \"" + textBoxDutyCycle.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(ArbitraryGenerator.dutyCycleLowerLimit) + " and " + Convert.ToString(ArbitraryGenerator.dutyCycleUpperLimit) + ".";
                try
                {
                    num = Convert.ToInt32(textBoxDutyCycle.Text);
                    if (num >= ArbitraryGenerator.dutyCycleLowerLimit && num <= ArbitraryGenerator.dutyCycleUpperLimit)
                    {
                        ArbitraryGenerator.dutyCycle = num;
                        getSetup();
                        textBoxDutyCycle.Foreground = Brushes.DarkGreen;
                    }
                    else
                    {
                        textBoxDutyCycle.Foreground = Brushes.Red;
                        if (dutyCycleIsPressed)
                        {
                            MessageBox.Show(errorMessage, Title);
                        }
                    }
                }
                catch
                {
                    textBoxDutyCycle.Foreground = Brushes.Red;
                    if (dutyCycleIsPressed)
                    {
                        MessageBox.Show(errorMessage, Title);
                        // This will set it back to the correct value if it happens to 
                        // go between the incorrect fault limits during resizing.
                        textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.dutyCycle);
                    }
                }
            }

        }

        /// <summary>
        /// Same Return pattern as the frequency box: the flag is raised only around this one parse.
        /// </summary>
        void textBoxDutyCycle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dutyCycleIsPressed = true;
                getDutyCycle();
                dutyCycleIsPressed = false;
            }
        }

        void textBoxDampingFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            getdampingfactor();
        }
        /// <summary>
        /// Accepts any number at or above dampingFactorLowerLimit. "-", "." and "-." are skipped as
        /// partial entries, so a negative or fractional value can be typed one key at a time.
        /// </summary>
        void getdampingfactor()
        {
            if (textBoxDampingFactor.Text != "" && textBoxDampingFactor.Text != "-" && textBoxDampingFactor.Text != "." && textBoxDampingFactor.Text != "-." && resetIsDone)
            {
                double num;
                String errorMessage = "For the damping factor, \"" + textBoxDampingFactor.Text + "\"  is not a valid entry.";
                try
                {
                    num = Convert.ToDouble(textBoxDampingFactor.Text);
                    if (num >= ArbitraryGenerator.dampingFactorLowerLimit)
                    {
                        ArbitraryGenerator.dampingFactor = num;
                        getSetup();
                        textBoxDampingFactor.Foreground = Brushes.DarkGreen;
                    }
                    else
                    {
                        textBoxDampingFactor.Foreground = Brushes.Red;
                        if (dampingFactorIsPressed)
                        {
                            MessageBox.Show(errorMessage, Title);
                        }
                    }
                }
                catch
                {
                    textBoxDampingFactor.Foreground = Brushes.Red;
                    if (dampingFactorIsPressed)
                    {
                        MessageBox.Show(errorMessage, Title);
                        // This will set it back to the correct value if it happens to 
                        // go between the incorrect fault limits during resizing.
                        textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.dampingFactor);
                    }
                }
            }
        }

        void textBoxDampingFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dampingFactorIsPressed = true;
                getdampingfactor();
                dampingFactorIsPressed = false;
            }
        }

        void textBoxZeroCrossings_TextChanged(object sender, TextChangedEventArgs e)
        {
            getZeroCrossings();
        }

        /// <summary>
        /// Integer parse within the shared limits. An odd value is made even by subtracting num %
        /// 2, so 7 becomes 6; with C#'s signed remainder, -3 becomes -2. The even value written
        /// back can re-enter this method through TextChanged.
        /// </summary>
        void getZeroCrossings()
        {
            if (textBoxZeroCrossings.Text != "" && resetIsDone)
            {
                int num;
                String errorMessage = "For the zero crossings, " + textBoxZeroCrossings.Text + "  is not a valid entry. Please enter a value between " + Convert.ToString(ArbitraryGenerator.zeroCrossingsLowerLimit) + " and " + Convert.ToString(ArbitraryGenerator.zeroCrossingsUpperLimit) + ".";
                try
                {
                    num = Convert.ToInt32(textBoxZeroCrossings.Text);
                    if (num >= ArbitraryGenerator.zeroCrossingsLowerLimit && num <= ArbitraryGenerator.zeroCrossingsUpperLimit)
                    {
                        ArbitraryGenerator.zeroCrossings = num - num % 2;
                        textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
                        getSetup();
                        textBoxZeroCrossings.Foreground = Brushes.DarkGreen;
                    }
                    else
                    {
                        textBoxZeroCrossings.Foreground = Brushes.Red;
                        if (zeroCrossingIsPressed)
                        {
                            MessageBox.Show(errorMessage, Title);
                            // The box is emptied first, which the empty-text guard skips, and is
                            // then refilled with the stored value, which the next TextChanged
                            // parses as a valid entry.
                            textBoxZeroCrossings.Text = "";
                            textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
                        }
                    }
                }
                catch
                {
                    textBoxZeroCrossings.Foreground = Brushes.Red;
                    if (zeroCrossingIsPressed)
                    {
                        MessageBox.Show(errorMessage, Title);
                        textBoxZeroCrossings.Text = "";
                        // This will set it back to the correct value if it happens to 
                        // go between the incorrect fault limits during resizing.
                        textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
                    }
                }
            }
        }

        void textBoxZeroCrossings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                zeroCrossingIsPressed = true;
                getZeroCrossings();
                zeroCrossingIsPressed = false;
            }
        }

        void textBoxModulationIndex_TextChanged(object sender, TextChangedEventArgs e)
        {
            getModulationIndex();
        }

        /// <summary>
        /// Accepts decimals from 0 to 100, checked against this window's own limits rather than
        /// shared ones.
        /// </summary>
        void getModulationIndex()
        {
            if (textBoxModulationIndex.Text != "" && resetIsDone)
            {
                double num;
                String errorMessage = "For the modulation index, \"" + textBoxModulationIndex.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(modulationIndexLowerLimit) + " and " + Convert.ToString(modulationIndexUpperLimit) + ".";
                try
                {
                    num = Convert.ToDouble(textBoxModulationIndex.Text);
                    if (num >= modulationIndexLowerLimit && num <= modulationIndexUpperLimit)
                    {
                        ArbitraryGenerator.modulationIndex = num;
                        getSetup();
                        textBoxModulationIndex.Foreground = Brushes.DarkGreen;
                    }
                    else
                    {
                        textBoxModulationIndex.Foreground = Brushes.Red;
                        if (modulationIndexIsPressed)
                        {
                            MessageBox.Show(errorMessage, Title);
                        }
                    }
                }
                catch
                {
                    textBoxModulationIndex.Foreground = Brushes.Red;
                    if (modulationIndexIsPressed)
                    {
                        MessageBox.Show(errorMessage, Title);
                        // This will set it back to the correct value if it happens to 
                        // go between the incorrect fault limits during resizing.
                        textBoxModulationIndex.Text = Convert.ToString(ArbitraryGenerator.modulationIndex);
                    }
                }
            }
        }

        void textBoxModulationIndex_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                modulationIndexIsPressed = true;
                getModulationIndex();
                modulationIndexIsPressed = false;
            }
        }

        /// <summary>
        /// Every selection change, whether made by the user or written by code such as
        /// updateShiftKeyingCarrierInfo, redraws through getSetup.
        /// </summary>
        void comboBoxWaveform_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getSetup();
        }

        /// <summary>
        /// Draws one full sine period across pwidth samples, as freq is 2π/pwidth. With pwidth 200
        /// and pheight 100, sample 50 is 50 − 50·sin(π/2) = 0 and sample 150 is 100.
        /// </summary>
        void getSineSymbol()
        {
            double freq = (2.0 * Math.PI) / arbMessageInsert.pwidth;

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(plotOffset -
                                                       plotAmplitude * Math.Sin(freq * i));
            }

        }

        /// <summary>
        /// The first dutyCycle percent of the samples take the bottom value and the rest take the
        /// top. With dutyCycle 25 and pwidth 200, half is 50, so samples 0–49 are 0 and 50–199 are
        /// 100 when pheight is 100. Multiplying before dividing keeps small percentages from
        /// truncating to zero.
        /// </summary>
        void getSquareSymbol()
        {
            int half = (ArbitraryGenerator.dutyCycle * arbMessageInsert.pwidth) / 100;
            int bottom = plotOffset - plotAmplitude;
            int top = plotOffset + plotAmplitude;

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                if (i < half) arbMessageInsert.newMessgae[i] = bottom;
                else arbMessageInsert.newMessgae[i] = top;
            }
        }

        /// <summary>
        /// Like the square symbol, but the second part sits at plotOffset instead of the opposite
        /// level. With pheight 100 it moves between 0 and 50.
        /// </summary>
        void getPulseSymbol()
        {
            int half = (ArbitraryGenerator.dutyCycle * arbMessageInsert.pwidth) / 100;
            int top = plotOffset - plotAmplitude;

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                if (i < half) arbMessageInsert.newMessgae[i] = top;
                else arbMessageInsert.newMessgae[i] = plotOffset;// this better be zero
            }


        }

        /// <summary>
        /// Fills from the centre outward and mirrors each sample to the left. radConvert makes the
        /// argument reach zeroCrossings·π at the half width, so sin(x)/x passes through zero
        /// zeroCrossings times on each side. For example, 4 gives zeros at π, 2π, 3π and 4π.
        /// </summary>
        void getSincSymbol()
        {
            int half = arbMessageInsert.pwidth / 2;

            arbMessageInsert.newMessgae[half] = 0;

            double adjustedPlotOffset = 1.64 * plotOffset;
            double adjustedAmplitude = arbMessageInsert.pheight / 1.2;
            double radConvert = 2 * ArbitraryGenerator.zeroCrossings * Math.PI / arbMessageInsert.pwidth;
            for (int i = 0; i <= half - 1; i++)
            {
                double x = i * radConvert;
                // x is moved just off zero to avoid 0/0 at the centre, where sin(x)/x is then very
                // close to 1.
                if (x == 0) x = 0.000000001;
                arbMessageInsert.newMessgae[i + half] = (int)(adjustedPlotOffset - adjustedAmplitude * Math.Sin(Math.Abs(x)) / Math.Abs(x));
                arbMessageInsert.newMessgae[half - i + 1] = arbMessageInsert.newMessgae[i + half];
            }

            // The mirror writes indices from half + 1 down to 2, so the first two samples are
            // copied from sample 2.
            arbMessageInsert.newMessgae[0] = arbMessageInsert.newMessgae[2];
            arbMessageInsert.newMessgae[1] = arbMessageInsert.newMessgae[0];

        }

        /// <summary>
        /// Starts every sample at plotOffset and subtracts a shape over fixed fractions of the
        /// width: a sine-shaped bump from 7.5% to 17.5%, straight segments from 40% to 60%, and a
        /// second bump from 65% to 85%. Everywhere else stays at the baseline. The second loop then
        /// shifts every sample by 0.7·plotOffset.
        /// </summary>
        void getCardiacSymbol()
        {
            int half = arbMessageInsert.pwidth / 2;
            int step1Begins = (int)(0.15 * half);
            int step1ends = (int)(0.35 * half);
            int step2Begins = (int)(0.40 * arbMessageInsert.pwidth);
            int step2Ends = (int)(0.45 * arbMessageInsert.pwidth);
            int step3Begins = (int)(0.50 * arbMessageInsert.pwidth);
            int step3Ends = (int)(0.55 * arbMessageInsert.pwidth);
            int step4Begins = (int)(0.60 * arbMessageInsert.pwidth);
            int step4Ends = (int)(0.65 * arbMessageInsert.pwidth);
            int step5Begins = (int)(0.85 * arbMessageInsert.pwidth);
            const double step1Amplitude = 0.1;
            const double step2Amplitude = 0.07;
            const double step3Amplitude = 0.15;
            const double step4Amplitude = 0.2;
            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = plotOffset;

                if (i >= step1Begins && i < step1ends)
                {
                    // In each segment, x runs from 0 toward 1, and the +1 in the divisor keeps it
                    // below 1. In the two bumps, sin(π·(1 − x)^0.8) is 0 at x = 0, rises, and
                    // falls back toward 0 as x nears 1.
                    double x = (i - step1Begins) / (1.0 * (step1ends - step1Begins + 1));
                    arbMessageInsert.newMessgae[i] -= (int)(step1Amplitude * arbMessageInsert.pheight *
                                             Math.Sin(Math.PI * (Math.Pow(1 - x, 0.8))));
                }
                else if (i >= step2Begins && i < step2Ends)
                {
                    double x = (i - step2Begins) / (1.0 * (step2Ends - step2Begins + 1));
                    arbMessageInsert.newMessgae[i] -= (int)(-step2Amplitude * arbMessageInsert.pheight * x);
                }
                else if (i >= step2Ends && i < step3Begins)
                {
                    double x = (i - step2Ends) / (1.0 * (step3Begins - step2Ends + 1));
                    arbMessageInsert.newMessgae[i] -= (int)((1 + step2Amplitude) * arbMessageInsert.pheight * (x) - step2Amplitude * arbMessageInsert.pheight);
                }

                else if (i >= step3Begins && i < step3Ends)
                {
                    double x = (i - step3Begins) / (1.0 * (step3Ends - step3Begins + 1));
                    arbMessageInsert.newMessgae[i] -= (int)((1 + step3Amplitude) * arbMessageInsert.pheight * (1 - x) - step3Amplitude * arbMessageInsert.pheight);
                }
                else if (i >= step3Ends && i < step4Begins)
                {
                    double x = (i - step3Ends) / (1.0 * (step4Begins - step3Ends + 1));
                    arbMessageInsert.newMessgae[i] -= (int)(-step3Amplitude * arbMessageInsert.pheight * (1 - x));
                }
                else if (i >= step4Ends && i < step5Begins)
                {
                    double x = (i - step4Ends) / (1.0 * (step5Begins - step4Ends + 1));
                    arbMessageInsert.newMessgae[i] -= (int)(step4Amplitude * arbMessageInsert.pheight *
                                             Math.Sin(Math.PI * (Math.Pow(1 - x, 0.8))));
                }
            }

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(arbMessageInsert.newMessgae[i] + 0.7 * plotOffset);
            }
        }

        /// <summary>
        /// Falls linearly from pheight to 0 over the first dutyCycle percent and rises back over
        /// the rest; b makes the second line start at 0 when i equals half. With dutyCycle 50,
        /// pwidth 200 and pheight 100, both slopes are 1 and b is −100, so samples 0, 99, 100 and
        /// 199 are 100, 1, 0 and 99.
        /// </summary>
        void getTriangleSymbol()
        {
            int half = (ArbitraryGenerator.dutyCycle * arbMessageInsert.pwidth) / 100;
            int otherHalf = arbMessageInsert.pwidth - half;
            double firstHalfSlope = (arbMessageInsert.pheight * 1.0) / half;
            double otherHalfSlope = (arbMessageInsert.pheight * 1.0) / otherHalf;
            int b = (int)(-half * otherHalfSlope);

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                if (i < half)
                {
                    arbMessageInsert.newMessgae[i] = (int)(arbMessageInsert.pheight - i * firstHalfSlope);
                }
                else
                {
                    arbMessageInsert.newMessgae[i] = (int)(i * otherHalfSlope + b);
                }
            }
        }

        /// <summary>
        /// Each sample is pheight minus slope times its index, so the values fall from pheight as i
        /// grows.
        /// </summary>
        void getRampRisingSymbol()
        {
            double slope = arbMessageInsert.pheight / arbMessageInsert.pheight;//this is always positive

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(arbMessageInsert.pheight - slope * i);
            }
        }

        /// <summary>
        /// Mirror of the rising ramp: the values grow from 0 by slope per sample.
        /// </summary>
        void getRampFallingSymbol()
        {
            double slope = arbMessageInsert.pheight / arbMessageInsert.pheight;

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(slope * i);
            }
        }

        /// <summary>
        /// num spreads the damping factor over the width, so the exponent runs from 0 down to about
        /// −dampingFactor at the last sample. With pheight 100 and damping 2, the samples go from
        /// 100 down to about 13.5.
        /// </summary>
        void getExpRisingSymbol()
        {
            double num = ArbitraryGenerator.dampingFactor / arbMessageInsert.pwidth;

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(arbMessageInsert.pheight * Math.Pow(Math.E, -i * num));
            }
        }

        /// <summary>
        /// Complement of the rising form. With the same numbers, the samples go from 0 up to about
        /// 86.5.
        /// </summary>
        void getExpFallingSymbol()
        {
            double num = ArbitraryGenerator.dampingFactor / arbMessageInsert.pwidth;

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(arbMessageInsert.pheight - arbMessageInsert.pheight * Math.Pow(Math.E, -i * num));
            }
        }

        /// <summary>
        /// Each sample is plotOffset plus a uniform offset of up to ±(π/2)·noiseRange. With
        /// plotAmplitude 50, noiseRange is 25 and the spread is about ±39. A new Random is made on
        /// each call, so each redraw gives a fresh pattern.
        /// </summary>
        void getNoiseSymbol()
        {
            double noiseRange = plotAmplitude / 2;
            Random rand = new Random();
            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(plotOffset - Math.PI * (rand.NextDouble() - 0.5) * noiseRange);
            }
        }

        /// <summary>
        /// Always opens the file dialog, unlike case 11 of getSetup, then marks the new symbol.
        /// Single-burst mode again holds back the update request.
        /// </summary>
        void buttonChangeEditedSignal_Click(object sender, RoutedEventArgs e)
        {
            getEditedWaveforms();
            newMessageSignalIsCreated = true;
            if (!ArbitraryGenerator.singleBurst)
            {
                ArbitraryGenerator.updateModulatingSignal = true;
            }
        }

        /// <summary>
        /// Reads a text file with one 16-bit integer per line into editedMessageSignal, starting at
        /// index 0. A failed read or parse shows the exception message, and samples read before the
        /// failure stay in the array. The symbol is redrawn from the array whether a file was read,
        /// the dialog was cancelled or reading failed.
        /// </summary>
        void getEditedWaveforms()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\PriveLia\";
                openFileDialog.Filter = "(*.txt)|*.txt";
                openFileDialog.DefaultExt = ".txt";
                // ShowDialog returns a nullable bool, and only true means a file was chosen.
                Nullable<bool> result = openFileDialog.ShowDialog();
                string fileName;
                int k;

                if (result == true)
                {
                    fileName = openFileDialog.FileName;
                    k = 0;

                    foreach (string line in System.IO.File.ReadAllLines(fileName))
                    {
                        ArbitraryGenerator.editedMessageSignal[k] = Convert.ToInt16(line);
                        k++;
                    }
                    theEditedSignalHasBeenGotten = true;
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, "Please make sure the file name is correct.");  // Unable to open the file 
            }

            getEditedWaveformsSymbol();
        }

        /// <summary>
        /// Takes every stepSize-th stored sample so pwidth points cover the data, then scales by
        /// pheight/amplitudeResolution and flips, so 0 plots at pheight. For example, arbDataSize
        /// 8000 and pwidth 200 give stepSize 40; with pheight 100 and resolution 1000, a sample of
        /// 500 plots at 50.
        /// </summary>
        void getEditedWaveformsSymbol()
        {
            int stepSize = arbSignalPlot.arbDataSize / arbMessageInsert.pwidth;
            double modifier = arbMessageInsert.pheight * 1.0 / arbSignalPlot.amplitudeResolution;

            for (int i = 0; i < arbMessageInsert.pwidth; i++)
            {
                arbMessageInsert.newMessgae[i] = (int)(arbMessageInsert.pheight -
                               modifier * ArbitraryGenerator.editedMessageSignal[i * stepSize]);
            }
        }

        /// <summary>
        /// Steps rawPhase by one degree, and reaching 360 wraps it to 0, so 359 becomes 0. Writing
        /// the box raises TextChanged, so getPhase also stores the value and redraws.
        /// </summary>
        void buttonPhasePlus_Click(object sender, RoutedEventArgs e)
        {
            rawPhase = rawPhase + 1;
            if (rawPhase == 360) rawPhase = 0.0;
            textBoxPhase.Text = Convert.ToString(rawPhase);
            if (rawPhase < 0)
            {
                ArbitraryGenerator.messageSignalPhase = 360 + rawPhase;
            }
            else
            {
                ArbitraryGenerator.messageSignalPhase = rawPhase;
            }
        }

        /// <summary>
        /// From −359, one more step reaches −360 and wraps to 0. A negative value such as −1 is
        /// stored as 359.
        /// </summary>
        void buttonPhaseMinus_Click(object sender, RoutedEventArgs e)
        {
            rawPhase = rawPhase - 1;
            if (rawPhase == -360) rawPhase = 0.0;
            textBoxPhase.Text = Convert.ToString(rawPhase);
            if (rawPhase < 0)
            {
                ArbitraryGenerator.messageSignalPhase = 360 + rawPhase;
            }
            else
            {
                ArbitraryGenerator.messageSignalPhase = rawPhase;
            }
        }

        void textBoxPhase_TextChanged(object sender, TextChangedEventArgs e)
        {
            getPhase();
        }

        /// <summary>
        /// Accepts −360 to 360, decimals allowed. Negative values are stored as 360 plus the value,
        /// so −360 is stored as 0, while 360 is stored as 360.
        /// </summary>
        void getPhase()
        {
            if (textBoxPhase.Text != "" && resetIsDone)
            {
                try
                {
                    double newvalue = Convert.ToDouble(textBoxPhase.Text);
                    if (newvalue >= -360 && newvalue <= 360)
                    {
                        textBoxPhase.Foreground = Brushes.DarkGreen;
                        rawPhase = newvalue;
                        if (rawPhase < 0)
                        {
                            ArbitraryGenerator.messageSignalPhase = 360 + rawPhase;
                        }
                        else
                        {
                            ArbitraryGenerator.messageSignalPhase = rawPhase;
                        }
                        getSetup();
                    }
                    else
                    {
                        textBoxPhase.Foreground = Brushes.Red;
                        // On Return, the box is rewritten with the last good phase to two
                        // decimals, so 45 becomes "45.00", which parses again as valid.
                        if (phaseIsPressed)
                        {
                            MessageBox.Show("For the phase, " + "\"" + textBoxPhase.Text + "\"  is not a valid entry. Please enter a value between -360 and 360.");
                            // This will set it back to the correct value if it happens to 
                            // go between the incorrect fault limits during resizing.
                            textBoxPhase.Text = String.Format("{0:0.00}", rawPhase);
                        }
                    }
                }
                catch
                {
                    textBoxPhase.Foreground = Brushes.Red;
                    if (phaseIsPressed)
                    {
                        MessageBox.Show("For the phase, " + "\"" + textBoxPhase.Text + "\"  is not a valid entry. Please enter a value between 0 and 360.");
                        // This will set it back to the correct value if it happens to 
                        // go between the incorrect fault limits during resizing.
                        textBoxPhase.Text = String.Format("{0:0.00}", rawPhase);
                    }
                }
            }
        }

        void textBoxPhase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                phaseIsPressed = true;
                getPhase();
                phaseIsPressed = false;
            }
        }

        /// <summary>
        /// The limit is recomputed from the current frequency and sampling rate before the clamp,
        /// so a frequency change since the last step is taken into account.
        /// </summary>
        void buttonBurstCountPlus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.burstCount = ArbitraryGenerator.burstCount + 1;

            burstCountMaxLimit = (int)((arbSignalPlot.arbDataSize) * 1.0 * ArbitraryGenerator.signalFrequency /
                                      ArbitraryGenerator.arbSamplingFreq);

            if (ArbitraryGenerator.burstCount > burstCountMaxLimit)
                ArbitraryGenerator.burstCount = burstCountMaxLimit;

            textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);

        }

        /// <summary>
        /// The count does not go below 0.
        /// </summary>
        void buttonBurstCountMinus_Click(object sender, RoutedEventArgs e)
        {
            ArbitraryGenerator.burstCount = ArbitraryGenerator.burstCount - 1;

            if (ArbitraryGenerator.burstCount < 0)
                ArbitraryGenerator.burstCount = 0;

            textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);

        }

        void textBoxBurstCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            getBurstCount();
        }

        /// <summary>
        /// Accepts whole numbers from 0 to the recomputed limit. Unlike the other parsers it does
        /// not test resetIsDone, so it also runs for text written during construction. With a limit
        /// of 50, "60" turns red and, on Return, is reported and replaced by the stored count.
        /// </summary>
        void getBurstCount()
        {
            if (textBoxBurstCount.Text != "")
            {
                try
                {
                    burstCountMaxLimit = (int)((arbSignalPlot.arbDataSize) * 1.0 * ArbitraryGenerator.signalFrequency /
                                       ArbitraryGenerator.arbSamplingFreq);

                    int num = Convert.ToInt32(textBoxBurstCount.Text);
                    if (num >= 0 && num <= burstCountMaxLimit)
                    {
                        ArbitraryGenerator.burstCount = num;
                        getSetup();
                        textBoxBurstCount.Foreground = Brushes.DarkGreen;
                    }
                    else
                    {
                        textBoxBurstCount.Foreground = Brushes.Red;
                        if (burstCountIsPressed)
                        {
                            MessageBox.Show("For the  number of burst count, " + "\"" + textBoxBurstCount.Text + "\"  is not a valid entry. Please enter a value between 0 and " + Convert.ToString(burstCountMaxLimit) + ".");
                            // This will set it back to the correct value if it happens to 
                            // go between the incorrect fault limits during resizing.
                            textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);
                        }
                    }
                }
                catch
                {
                    textBoxBurstCount.Foreground = Brushes.Red;
                    if (burstCountIsPressed)
                    {
                        MessageBox.Show("For the  number of burst count, " + "\"" + textBoxBurstCount.Text + "\"  is not a valid entry. Please enter a value between 0 and " + Convert.ToString(burstCountMaxLimit) + ".");
                        // This will set it back to the correct value if it happens to 
                        // go between the incorrect fault limits during resizing.
                        textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);
                    }
                }
            }
        }

        void textBoxBurstCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                burstCountIsPressed = true;
                getBurstCount();
                burstCountIsPressed = false;
            }
        }

        /// <summary>
        /// Makes the carrier the side being edited, loads its values into the boxes, requests a
        /// signal update and redraws.
        /// </summary>
        void buttonCarrier_Click(object sender, RoutedEventArgs e)
        {
            digitalModulationCarrierIsActive = true;
            updateShiftKeyingCarrierInfo();
            ArbitraryGenerator.updateModulatingSignal = true;
            getSetup();
        }

        /// <summary>
        /// Hop counterpart of buttonCarrier_Click.
        /// </summary>
        void buttonHop_Click(object sender, RoutedEventArgs e)
        {
            digitalModulationCarrierIsActive = false;
            updateShiftKeyingHopInfo();
            ArbitraryGenerator.updateModulatingSignal = true;
            getSetup();
        }

        /// <summary>
        /// Selects the carrier waveform first, which redraws through SelectionChanged when the
        /// index changes, then fills the boxes. Each write is parsed by its TextChanged handler
        /// into the shared single-signal fields, such as signalFrequency, dutyCycle and
        /// messageSignalPhase.
        /// </summary>
        void updateShiftKeyingCarrierInfo()
        {
            comboBoxWaveform.SelectedIndex = ArbitraryGenerator.shiftKeyingCarrierSignalIndex;
            buttonCarrier.Background = paint.getOnBrush();
            buttonHop.Background = paint.getOffBrush();
            textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.digitalModulationCarrierFrequency);
            textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.digitalModulationCarrierDutyCycle);
            textBoxPhase.Text = Convert.ToString(ArbitraryGenerator.digitalModulationCarrierPhase);
            textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.digitalModulationCarrierZeroCrossings);
            textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.digitalModulationCarrierdampingFactor);
        }

        /// <summary>
        /// Hop counterpart of updateShiftKeyingCarrierInfo, with the same order of combo box first,
        /// boxes after.
        /// </summary>
        void updateShiftKeyingHopInfo()
        {
            comboBoxWaveform.SelectedIndex = ArbitraryGenerator.shiftKeyingHopSignalIndex;
            buttonHop.Background = paint.getOnBrush();
            buttonCarrier.Background = paint.getOffBrush();
            textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.digitalModulationHopFrequency);
            textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.digitalModulationHopDutyCycle);
            textBoxPhase.Text = Convert.ToString(ArbitraryGenerator.digitalModulationHopPhase);
            textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.digitalModulationHopZeroCrossings);
            textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.digitalModulationHopdampingFactor);
        }

        void messageSignal_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        /// <summary>
        /// Copies the stored values into the combo box and the boxes, which fire their change
        /// handlers. It sets theEditedSignalHasBeenGotten, so case 11 draws from stored samples
        /// instead of opening a file dialog. When switching into the burst view, rawPhase is taken
        /// from the stored phase and the current burst count becomes the default.
        /// </summary>
        void getRecalledValues()
        {
            if (!tilteIsBurst && ArbitraryGenerator.messageSignalTitleNeedstoBeChanged)
            {

                rawPhase = ArbitraryGenerator.messageSignalPhase;
                ArbitraryGenerator.defaultBurstCount = ArbitraryGenerator.burstCount;
            }
            comboBoxWaveform.SelectedIndex = ArbitraryGenerator.messageSignalIndex;
            ArbitraryGenerator.previousMessageSignalIndex = comboBoxWaveform.SelectedIndex;
            textBoxFrequency.Text = Convert.ToString(ArbitraryGenerator.signalFrequency);
            textBoxModulationIndex.Text = Convert.ToString(ArbitraryGenerator.modulationIndex);
            textBoxDampingFactor.Text = Convert.ToString(ArbitraryGenerator.dampingFactor);
            textBoxZeroCrossings.Text = Convert.ToString(ArbitraryGenerator.zeroCrossings);
            textBoxDutyCycle.Text = Convert.ToString(ArbitraryGenerator.dutyCycle);
            textBoxBurstCount.Text = Convert.ToString(ArbitraryGenerator.burstCount);
            textBoxPhase.Text = Convert.ToString(ArbitraryGenerator.messageSignalPhase);
            theEditedSignalHasBeenGotten = true;
        }

        ~arbMessageSignal()
        {
            GC.Collect();
        }

        /// <summary>
        /// Removes messageInsert from the grid and clears the shared flags that mark the window as
        /// added and as asked to close.
        /// </summary>
        void getClosingSetUP()
        {
            mainGrid.Children.Remove(messageInsert);
            ArbitraryGenerator.messageSignalWindowIsAdded = false;
            ArbitraryGenerator.closeMessageWindow = false;
            GC.Collect();
        }

        void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// DragMove is called only while the left button is down, because it needs a pressed left
        /// button.
        /// </summary>
        void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    } // class
} // namespace
