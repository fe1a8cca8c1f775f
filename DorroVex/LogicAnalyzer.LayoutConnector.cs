/*
 * Binds the window's layout elements to named fields and wires their event handlers, keyed by an
 * integer id. AttachLayoutElement receives an id and an object. It casts the object to the control
 * type that id expects, stores it in the matching internal field and subscribes the class's
 * handler methods to that element's events. HookScroll is the shared helper that hooks list boxes
 * to the routed ScrollChanged event. Every field declared here is null until its id has been
 * passed in, so any code that reads a field must run after that element has been attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace DorroVex
{
    public partial class LogicAnalyzer : Window
    {
        /// <summary>
        /// Set by id 1 from the object passed in, cast to LogicAnalyzer. The window-level
        /// SizeChanged, Closed and Loaded handlers are subscribed on this reference, so the
        /// instance passed with id 1 is the one whose events reach those handlers.
        /// </summary>
        internal LogicAnalyzer logic;
        /// <summary>
        /// Set by id 2. Only a left-button press is subscribed on this grid; other mouse events on
        /// it get no handler from this class.
        /// </summary>
        internal Grid mainGrid;
        /// <summary>
        /// Set by id 3. Only MouseMove is subscribed on the title bar, so any handling of a press
        /// or release over it happens in elements it contains or in handlers attached elsewhere.
        /// </summary>
        internal Border borderTitleBar;
        /// <summary>
        /// This panel, the icon and the two labels that follow are stored by ids 4 to 7 with no
        /// events attached. Code can read or update them through these fields.
        /// </summary>
        internal StackPanel stackPanelresizingTheWindow;
        internal Image imageIcon;
        internal Label labelModelNumber;
        internal Label labelTime;
        /// <summary>
        /// The three caption buttons are stored by ids 8, 9 and 10. Each gets a Click handler whose
        /// name starts with the field name.
        /// </summary>
        internal Button buttonMinimize;
        internal Button buttonMaximize;
        internal Button buttonXout;
        /// <summary>
        /// The border fields from here to miniBufferBorder are stored without handlers by ids 11,
        /// 12 and 17 to 20.
        /// </summary>
        internal Border borderLabel;
        internal Border borderScreen;
        /// <summary>
        /// Set by id 13. Left and right button presses on this grid are subscribed separately, each
        /// to its own handler.
        /// </summary>
        internal Grid plotterGrid;
        /// <summary>
        /// lp, m and lsl are filled by ids 14, 15 and 16 respectively, each cast to its own
        /// declared type. No events are attached to them here.
        /// </summary>
        internal logicPlotter lp;
        internal logicAnalyzerMouse m;
        internal logicAnalyzerStateList lsl;
        internal Border border2;
        internal Border border6;
        internal Border border3;
        internal Border miniBufferBorder;
        /// <summary>
        /// Set by id 21. This is the only element that receives MouseMove, MouseEnter, MouseLeave
        /// and both the left-button press and the left-button release, so a handler sees the whole
        /// press, move and release sequence over this label.
        /// </summary>
        internal Label labelMemory;
        /// <summary>
        /// The two mini labels, the buffer position label and the two mini borders are stored by
        /// ids 22 to 26 with no handlers.
        /// </summary>
        internal Label LabelMiniTrigger;
        internal Label LabelMiniRef;
        internal Label labelBufferPosition;
        internal Border borderMiniTrigger;
        internal Border borderMiniRef;
        /// <summary>
        /// Stored by id 27. The nine heading labels after it are stored by ids 28 to 36, and each
        /// one subscribes its own MouseRightButtonDown handler.
        /// </summary>
        internal StackPanel stackPanelListBoxLabels;
        internal Label labelClockChannelHeading;
        internal Label labelClockSignalHeading;
        internal Label labelClockStatusHeading;
        internal Label labelClockTriggerPatternAHeading;
        internal Label labelClockTriggerPatternEdgeAHeading;
        internal Label labelClockValueAtRefHeading;
        internal Label labelClockValueAtTriggerHeading;
        internal Label labelClockValueAtT1Heading;
        internal Label labelClockValueAtT2Heading;
        /// <summary>
        /// Set by id 37. It gets a SelectionChanged handler plus a scroll handler attached through
        /// HookScroll.
        /// </summary>
        internal ListBox listBoxAtTheRight;
        internal StackPanel stackPannelClockrate;
        internal StackPanel stackPannelClockRateTextBox;
        /// <summary>
        /// The two clock-rate text boxes, ids 41 and 44, each report TextChanged and KeyDown. A
        /// handler therefore sees every edit, including pasted text, as well as each key press
        /// while the box has focus.
        /// </summary>
        internal TextBox textBoxClockrate;
        internal StackPanel stackPannelExternalClockrate;
        internal StackPanel stackPannelExternalClockRateTextBox;
        internal TextBox textBoxExternalClockrate;
        /// <summary>
        /// The synchronized, asynchronized and invert-clock buttons are stored by ids 45 to 47,
        /// each with its own Click handler.
        /// </summary>
        internal Button buttonSynchronized;
        internal Button buttonAsynchronized;
        internal Button buttonInvertClock;
        internal Label labelTrig;
        /// <summary>
        /// Stored by id 49. The nine list boxes after it are set by the even ids 50 to 66. Each
        /// gets a scroll handler through HookScroll and a selection handler, and only the first two
        /// also get MouseLeave.
        /// </summary>
        internal StackPanel stackPanelListBoxes;
        internal ListBox listBoxChannels;
        internal ListBox listBoxChannelNames;
        internal ListBox listBoxChannelStatus;
        internal ListBox listBoxChannelTriggerPatternA;
        internal ListBox listBoxChannelTriggerPatternEdgeA;
        internal ListBox listBoxValueAtRef;
        internal ListBox listBoxValueAtTrigger;
        internal ListBox listBoxValueAtT1;
        internal ListBox listBoxValueAtT2;
        /// <summary>
        /// Stored by id 68. The clock-row labels after it are stored by ids 69 to 77, and only
        /// labelClockSignal gets a handler, for the right button.
        /// </summary>
        internal StackPanel stackPanelCk;
        internal Label labelClockChannel;
        internal Label labelClockSignal;
        internal Label labelClockStatus;
        internal Label labelClockTriggerPatternA;
        internal Label labelClockTriggerPatternEdgeA;
        internal Label labelClockValueAtRef;
        internal Label labelClockValueAtTrigger;
        internal Label labelClockValueAtT1;
        internal Label labelClockValueAtT2;
        internal StackPanel stackPanelUtilityButtons;
        /// <summary>
        /// The utility buttons are stored by ids 79 to 87, each with a Click handler.
        /// comboBoxLogic, at id 81, is stored with none.
        /// </summary>
        internal Button resetBotton;
        internal Button buttonStateWaveform;
        internal ComboBox comboBoxLogic;
        internal Button buttonSavePlot;
        internal Button buttonRecallPlot;
        internal Button saveSettings;
        internal Button buttonRecallSettings;
        internal Button buttonPrint;
        internal Button buttonHelp;
        internal Border borderListBoxes;
        /// <summary>
        /// The data format menu is stored by id 89 with MouseEnter and MouseLeave handlers. Its ten
        /// items, ids 90 to 99, each get their own Click handler.
        /// </summary>
        internal Menu dataFormatMenu;
        internal MenuItem analogOption;
        internal MenuItem binaryOption;
        internal MenuItem HexlOption;
        internal MenuItem DecimalOption;
        internal MenuItem ASCOption;
        internal MenuItem octalOption;
        internal MenuItem HTMLOption;
        internal MenuItem twosComplimentOption;
        internal MenuItem MSBMSBption;
        internal MenuItem MSBLSBOption;
        /// <summary>
        /// The column menu is stored by id 100 with enter and leave handlers. Its six items, ids
        /// 101 to 106, each get their own Click handler.
        /// </summary>
        internal Menu columnMenu;
        internal MenuItem menuChID;
        internal MenuItem menuMarker1;
        internal MenuItem menuMarker2;
        internal MenuItem MenuMarkerA;
        internal MenuItem menuPatternA;
        internal MenuItem menuTriggerEdgeA;
        /// <summary>
        /// The offset label and the nine time labels are stored by ids 107 to 117 with no events.
        /// Code that updates them does so through these fields.
        /// </summary>
        internal StackPanel stackPanelTimelabels;
        internal Label labelOffsetTime;
        internal Label labelTime1;
        internal Label labelTime2;
        internal Label labelTime3;
        internal Label labelTime4;
        internal Label labelTime5;
        internal Label labelTime6;
        internal Label labelTime7;
        internal Label labelTime8;
        internal Label labelTime9;
        /// <summary>
        /// The channel option menu is stored by id 118 with enter and leave handlers. Its named
        /// items, ids 121 to 132, each get a Click handler.
        /// </summary>
        internal Menu chOptionMenu;
        internal MenuItem menuAddInterpreter;
        internal MenuItem menuRename;
        internal MenuItem RemoveCh;
        internal MenuItem menuColor;
        internal MenuItem dataFormat;
        internal MenuItem MSBOnTopption;
        internal MenuItem LSBOnTopOption;
        internal MenuItem menuAddColumn;
        internal MenuItem menuSignalColumnOnly;
        internal MenuItem menuRemoveAll;
        internal MenuItem menuExpandAll;
        internal MenuItem menuCollapseAll;
        /// <summary>
        /// Stored by id 133 with only a MouseLeave handler. Its two items, ids 134 and 135, each
        /// get a Click handler.
        /// </summary>
        internal Menu removeAndAddColumnsMenu;
        internal MenuItem removeTheColumn;
        internal MenuItem addExtraColumns;
        /// <summary>
        /// Stored by id 136 with only MouseLeave. Its seven items, ids 137 to 143, each get a Click
        /// handler.
        /// </summary>
        internal Menu plotterMenu;
        internal MenuItem menuTrigMarker;
        internal MenuItem menuMarkers1and2;
        internal MenuItem MenuMarkerRef;
        internal MenuItem menuShowTime;
        internal MenuItem menuShowsamples;
        internal MenuItem goTTrigger;
        internal MenuItem goToReference;
        /// <summary>
        /// The border, the bottom panel and the two labels are stored by ids 144 to 147. The two
        /// memory-end buttons after them, ids 148 and 149, get Click handlers.
        /// </summary>
        internal Border border1;
        internal StackPanel stackPanelBottomLabels;
        internal Label labelSampleRate;
        internal Label labelSpan;
        internal Button buttonGoToThebeginningOfTheMemory;
        internal Button buttonGoToTheEndOfTheMemory;
        /// <summary>
        /// Stored by id 150. The navigation and zoom buttons after it, ids 151 to 161, each get
        /// their own Click handler.
        /// </summary>
        internal StackPanel stackPanel1;
        internal Button buttonHome;
        internal Button buttonPersist;
        internal Button stop;
        internal Button zoomPlus;
        internal Button zoomMinus;
        internal Button nextRisingEdge;
        internal Button nextFallingEdge;
        internal Button goToTrigger;
        internal Button lastRisingEdge;
        internal Button lastFallingEdge;
        internal Button buttonSamplesOrTime;
        internal Border border4;
        internal Border border5;
        /// <summary>
        /// The two borders and the trigger panel are stored by ids 162 to 164. The four
        /// trigger-mode buttons, ids 165 to 168, get Click handlers, and labelIsTriggered, id 169,
        /// gets none.
        /// </summary>
        internal StackPanel stackPanelTrigger;
        internal Button buttonExternalTrigger;
        internal Button buttonAuto;
        internal Button buttonNormal;
        internal Button buttonSingle;
        internal Label labelIsTriggered;
        /// <summary>
        /// The signal analysis panel, menu, menu items and signal editor button are stored by ids
        /// 170 to 174. The menu gets only MouseLeave.
        /// </summary>
        internal StackPanel stackPanelSignalAnalysis;
        internal Menu menuSignalAnalysis;
        internal MenuItem menuSpectrumAnalyzer;
        internal MenuItem menuHistogram;
        internal Button buttomSignalEditor;
        /// <summary>
        /// Stored by id 175 with enter and leave handlers. Its item at id 178 is kept in the field
        /// below, while the items at ids 176 and 177 are not kept in any field.
        /// </summary>
        internal Menu EditorchOptionMenu;
        internal MenuItem EditormenuAddInterpreter;
        /// <summary>
        /// The autosave panel, buttons, label and text box are stored by ids 179 to 183. Only the
        /// two buttons get handlers.
        /// </summary>
        internal StackPanel stackPanelDataSave;
        internal Button buttonAutoSave;
        internal Button buttonAutoSaveCancel;
        internal Label labeDataLengethAutoSave;
        internal TextBox textBoxDataLengthAutoSave;
        /// <summary>
        /// The logo panel, image, name panel and the two labels are stored by ids 184 to 188 with
        /// no events.
        /// </summary>
        internal StackPanel stackPanelCompanyLogo;
        internal Image logo;
        internal StackPanel stackPanelCompanyName;
        internal Label labelCompanyName;
        internal Label labelBlackboard;

        /// <summary>
        /// Hooks handler to the ScrollViewer.ScrollChangedEvent routed event on the list box
        /// itself. ListBox has no ScrollChanged CLR event, but the event raised by the ScrollViewer
        /// inside the list box's template reaches the list box, so registering there catches it.
        /// Each call adds another registration, so hooking the same list box twice makes the
        /// handler run twice per scroll.
        /// </summary>
        private static void HookScroll(ListBox listBox, ScrollChangedEventHandler handler)
        {
            // ScrollChangedEvent bubbles, so the list box, an ancestor of its ScrollViewer,
            // receives it. This AddHandler overload does not receive events already marked handled
            // by an element lower in the route.
            listBox.AddHandler(ScrollViewer.ScrollChangedEvent, handler);
        }

        /// <summary>
        /// Takes an id and the element for it, casts the element to the type that id expects,
        /// stores it and subscribes its handlers. The casts are direct, so an object of a different
        /// type throws InvalidCastException before anything is stored. A null target leaves a
        /// store-only field null but throws NullReferenceException at the first += for ids that
        /// subscribe events. Each call adds subscriptions, so repeating an id makes its handlers
        /// run once for every call.
        /// </summary>
        private void AttachLayoutElement(int connectionId, object target)
        {
            // Example: id 8 with a Button stores it in buttonMinimize and adds
            // buttonMinimize_Click to its Click event. Id 8 with a Label fails at the cast. Any id
            // with no case, such as 38, falls through the switch and changes nothing.
            switch (connectionId)
            {
                // This is the only case that casts its target to LogicAnalyzer. The three
                // window-level events are hooked on that reference rather than on this, so they
                // fire for whichever instance is passed with id 1.
                case 1:
                    logic = (LogicAnalyzer)target;
                    logic.SizeChanged += LogicAnalyzer_SizeChanged;
                    logic.Closed += LogicAnalyzer_Closed;
                    // A Loaded handler only runs if it is subscribed before the element finishes
                    // loading, because WPF does not replay a Loaded event that has already been
                    // raised.
                    logic.Loaded += logic_Loaded;
                    break;
                case 2:
                    mainGrid = (Grid)target;
                    mainGrid.MouseLeftButtonDown += mainGrid_MouseLeftButtonDown;
                    break;
                case 3:
                    borderTitleBar = (Border)target;
                    borderTitleBar.MouseMove += borderTitleBar_MouseMove;
                    break;
                // Ids that only store the element, like this one, attach no events, so the field
                // is this class's only link to that element.
                case 4: stackPanelresizingTheWindow = (StackPanel)target; break;
                case 5: imageIcon = (Image)target; break;
                case 6: labelModelNumber = (Label)target; break;
                case 7: labelTime = (Label)target; break;
                case 8:
                    buttonMinimize = (Button)target;
                    buttonMinimize.Click += buttonMinimize_Click;
                    break;
                case 9:
                    buttonMaximize = (Button)target;
                    buttonMaximize.Click += buttonMaximize_Click;
                    break;
                case 10:
                    buttonXout = (Button)target;
                    buttonXout.Click += buttonXout_Click;
                    break;
                case 11: borderLabel = (Border)target; break;
                case 12: borderScreen = (Border)target; break;
                case 13:
                    plotterGrid = (Grid)target;
                    plotterGrid.MouseLeftButtonDown += plotterGrid_MouseLeftButtonDown;
                    plotterGrid.MouseRightButtonDown += plotterGrid_MouseRightButtonDown;
                    break;
                // A wrong type passed for ids 14 to 16 fails at the cast, since each field has its
                // own distinct declared type.
                case 14: lp = (logicPlotter)target; break;
                case 15: m = (logicAnalyzerMouse)target; break;
                case 16: lsl = (logicAnalyzerStateList)target; break;
                case 17: border2 = (Border)target; break;
                case 18: border6 = (Border)target; break;
                case 19: border3 = (Border)target; break;
                case 20: miniBufferBorder = (Border)target; break;
                case 21:
                    labelMemory = (Label)target;
                    // The five subscriptions are all on the same label. If a handler captures the
                    // mouse during the press, MouseMove and the release keep arriving here even
                    // when the pointer leaves the label.
                    labelMemory.MouseMove += labelMemory_MouseMove;
                    labelMemory.MouseEnter += labelMemory_MouseEnter;
                    labelMemory.MouseLeave += labelMemory_MouseLeave;
                    labelMemory.MouseLeftButtonDown += labelMemory_MouseLeftButtonDown;
                    labelMemory.MouseLeftButtonUp += labelMemory_MouseLeftButtonUp;
                    break;
                case 22: LabelMiniTrigger = (Label)target; break;
                case 23: LabelMiniRef = (Label)target; break;
                case 24: labelBufferPosition = (Label)target; break;
                case 25: borderMiniTrigger = (Border)target; break;
                case 26: borderMiniRef = (Border)target; break;
                case 27: stackPanelListBoxLabels = (StackPanel)target; break;
                case 28:
                    labelClockChannelHeading = (Label)target;
                    // Each heading label subscribes only MouseRightButtonDown, so a left click on
                    // a heading gets no handler from this class.
                    labelClockChannelHeading.MouseRightButtonDown += labelClockChannelHeading_MouseRightButtonDown;
                    break;
                case 29:
                    labelClockSignalHeading = (Label)target;
                    labelClockSignalHeading.MouseRightButtonDown += labelClockSignalHeading_MouseRightButtonDown;
                    break;
                case 30:
                    labelClockStatusHeading = (Label)target;
                    labelClockStatusHeading.MouseRightButtonDown += labelClockStatusHeading_MouseRightButtonDown;
                    break;
                case 31:
                    labelClockTriggerPatternAHeading = (Label)target;
                    labelClockTriggerPatternAHeading.MouseRightButtonDown += labelClockTriggerPatternAHeading_MouseRightButtonDown;
                    break;
                case 32:
                    labelClockTriggerPatternEdgeAHeading = (Label)target;
                    labelClockTriggerPatternEdgeAHeading.MouseRightButtonDown += labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown;
                    break;
                case 33:
                    labelClockValueAtRefHeading = (Label)target;
                    labelClockValueAtRefHeading.MouseRightButtonDown += labelClockValueAtRefHeading_MouseRightButtonDown;
                    break;
                case 34:
                    labelClockValueAtTriggerHeading = (Label)target;
                    labelClockValueAtTriggerHeading.MouseRightButtonDown += labelClockValueAtTriggerHeading_MouseRightButtonDown;
                    break;
                case 35:
                    labelClockValueAtT1Heading = (Label)target;
                    labelClockValueAtT1Heading.MouseRightButtonDown += labelClockValueAtT1Heading_MouseRightButtonDown;
                    break;
                case 36:
                    labelClockValueAtT2Heading = (Label)target;
                    labelClockValueAtT2Heading.MouseRightButtonDown += labelClockValueAtT2Heading_MouseRightButtonDown;
                    break;
                case 37:
                    listBoxAtTheRight = (ListBox)target;
                    listBoxAtTheRight.SelectionChanged += listBoxAtTheRight_SelectionChanged;
                    // The scroll handler is attached through AddHandler rather than +=, because
                    // the scroll event comes from the ScrollViewer inside the list box.
                    HookScroll(listBoxAtTheRight, listBoxAtTheRight_ScrollChanged);
                    break;
                case 39: stackPannelClockrate = (StackPanel)target; break;
                case 40: stackPannelClockRateTextBox = (StackPanel)target; break;
                case 41:
                    textBoxClockrate = (TextBox)target;
                    textBoxClockrate.TextChanged += textBoxClockrate_TextChanged;
                    textBoxClockrate.KeyDown += textBoxClockrate_KeyDown;
                    break;
                case 42: stackPannelExternalClockrate = (StackPanel)target; break;
                case 43: stackPannelExternalClockRateTextBox = (StackPanel)target; break;
                case 44:
                    textBoxExternalClockrate = (TextBox)target;
                    textBoxExternalClockrate.TextChanged += textBoxExternalClockrate_TextChanged;
                    textBoxExternalClockrate.KeyDown += textBoxExternalClockrate_KeyDown;
                    break;
                case 45:
                    buttonSynchronized = (Button)target;
                    buttonSynchronized.Click += buttonSynchronized_Click;
                    break;
                case 46:
                    buttonAsynchronized = (Button)target;
                    buttonAsynchronized.Click += buttonAsynchronized_Click;
                    break;
                case 47:
                    buttonInvertClock = (Button)target;
                    buttonInvertClock.Click += buttonInvertClock_Click;
                    break;
                case 48: labelTrig = (Label)target; break;
                case 49: stackPanelListBoxes = (StackPanel)target; break;
                // From here to id 66 only even ids have list-box cases, and the odd ids between
                // them are not handled by this switch.
                case 50:
                    listBoxChannels = (ListBox)target;
                    // Here the scroll handler is hooked before SelectionChanged, and for id 37 it
                    // is hooked after. These are different events, so the order of subscription
                    // does not change which handler runs for either.
                    HookScroll(listBoxChannels, listBoxChannels_ScrollChanged);
                    listBoxChannels.SelectionChanged += listBoxChannels_SelectionChanged;
                    // MouseLeave is hooked only on this list box and on listBoxChannelNames. The
                    // other seven column list boxes get just scroll and selection handlers.
                    listBoxChannels.MouseLeave += listBoxChannels_MouseLeave;
                    break;
                case 52:
                    listBoxChannelNames = (ListBox)target;
                    HookScroll(listBoxChannelNames, listBoxChannelNames_ScrollChanged);
                    listBoxChannelNames.SelectionChanged += listBoxChannelNames_SelectionChanged;
                    listBoxChannelNames.MouseLeave += listBoxChannelNames_MouseLeave;
                    break;
                case 54:
                    listBoxChannelStatus = (ListBox)target;
                    HookScroll(listBoxChannelStatus, listBoxChannelStatus_ScrollChanged);
                    listBoxChannelStatus.SelectionChanged += listBoxChannelStatus_SelectionChanged;
                    break;
                case 56:
                    listBoxChannelTriggerPatternA = (ListBox)target;
                    HookScroll(listBoxChannelTriggerPatternA, listBoxChannelTriggerPatternA_ScrollChanged);
                    listBoxChannelTriggerPatternA.SelectionChanged += listBoxChannelTriggerPatternA_SelectionChanged;
                    break;
                case 58:
                    listBoxChannelTriggerPatternEdgeA = (ListBox)target;
                    HookScroll(listBoxChannelTriggerPatternEdgeA, listBoxChannelTriggerPatternEdgeA_ScrollChanged);
                    listBoxChannelTriggerPatternEdgeA.SelectionChanged += listBoxChannelTriggerPatternEdgeA_SelectionChanged;
                    break;
                case 60:
                    listBoxValueAtRef = (ListBox)target;
                    HookScroll(listBoxValueAtRef, listBoxValueAtRef_ScrollChanged);
                    listBoxValueAtRef.SelectionChanged += listBoxValueAtRef_SelectionChanged;
                    break;
                case 62:
                    listBoxValueAtTrigger = (ListBox)target;
                    HookScroll(listBoxValueAtTrigger, listBoxValueAtTrigger_ScrollChanged);
                    listBoxValueAtTrigger.SelectionChanged += listBoxValueAtTrigger_SelectionChanged;
                    break;
                case 64:
                    listBoxValueAtT1 = (ListBox)target;
                    HookScroll(listBoxValueAtT1, listBoxValueAtT1_ScrollChanged);
                    listBoxValueAtT1.SelectionChanged += listBoxValueAtT1_SelectionChanged;
                    break;
                case 66:
                    listBoxValueAtT2 = (ListBox)target;
                    HookScroll(listBoxValueAtT2, listBoxValueAtT2_ScrollChanged);
                    listBoxValueAtT2.SelectionChanged += listBoxValueAtT2_SelectionChanged;
                    break;
                case 68: stackPanelCk = (StackPanel)target; break;
                case 69: labelClockChannel = (Label)target; break;
                case 70:
                    labelClockSignal = (Label)target;
                    // labelClockSignal is the only clock-row value label with a handler. The
                    // others at ids 69 and 71 to 77 are stored only.
                    labelClockSignal.MouseRightButtonDown += labelClockSignal_MouseRightButtonDown;
                    break;
                case 71: labelClockStatus = (Label)target; break;
                case 72: labelClockTriggerPatternA = (Label)target; break;
                case 73: labelClockTriggerPatternEdgeA = (Label)target; break;
                case 74: labelClockValueAtRef = (Label)target; break;
                case 75: labelClockValueAtTrigger = (Label)target; break;
                case 76: labelClockValueAtT1 = (Label)target; break;
                case 77: labelClockValueAtT2 = (Label)target; break;
                case 78: stackPanelUtilityButtons = (StackPanel)target; break;
                case 79:
                    resetBotton = (Button)target;
                    resetBotton.Click += resetBotton_Click;
                    break;
                case 80:
                    buttonStateWaveform = (Button)target;
                    buttonStateWaveform.Click += buttonStateWaveform_Click;
                    break;
                // No SelectionChanged handler is attached to this combo box here, so code that
                // needs its choice reads its selection through this field.
                case 81: comboBoxLogic = (ComboBox)target; break;
                case 82:
                    buttonSavePlot = (Button)target;
                    buttonSavePlot.Click += buttonSavePlot_Click;
                    break;
                case 83:
                    buttonRecallPlot = (Button)target;
                    buttonRecallPlot.Click += buttonRecallPlot_Click;
                    break;
                case 84:
                    saveSettings = (Button)target;
                    saveSettings.Click += saveSettings_Click;
                    break;
                case 85:
                    buttonRecallSettings = (Button)target;
                    buttonRecallSettings.Click += buttonRecallSettings_Click;
                    break;
                case 86:
                    buttonPrint = (Button)target;
                    buttonPrint.Click += buttonPrint_Click;
                    break;
                case 87:
                    buttonHelp = (Button)target;
                    buttonHelp.Click += buttonHelp_Click;
                    break;
                case 88: borderListBoxes = (Border)target; break;
                case 89:
                    dataFormatMenu = (Menu)target;
                    // The data format menu tracks both entering and leaving, unlike the plotter,
                    // signal-analysis and remove-and-add menus, which subscribe only MouseLeave.
                    dataFormatMenu.MouseLeave += dataFormatMenu_MouseLeave;
                    dataFormatMenu.MouseEnter += dataFormatMenu_MouseEnter;
                    break;
                case 90:
                    analogOption = (MenuItem)target;
                    analogOption.Click += analogOption_Click;
                    break;
                case 91:
                    binaryOption = (MenuItem)target;
                    binaryOption.Click += binaryOption_Click;
                    break;
                case 92:
                    HexlOption = (MenuItem)target;
                    HexlOption.Click += HexlOption_Click;
                    break;
                case 93:
                    DecimalOption = (MenuItem)target;
                    DecimalOption.Click += DecimalOption_Click;
                    break;
                case 94:
                    ASCOption = (MenuItem)target;
                    ASCOption.Click += ASCOption_Click;
                    break;
                case 95:
                    octalOption = (MenuItem)target;
                    octalOption.Click += octalOption_Click;
                    break;
                case 96:
                    HTMLOption = (MenuItem)target;
                    HTMLOption.Click += HTMLOption_Click;
                    break;
                case 97:
                    twosComplimentOption = (MenuItem)target;
                    twosComplimentOption.Click += twosComplimentOption_Click;
                    break;
                case 98:
                    // The field and handler names are used as declared. Each of the ten format
                    // items has its own Click handler rather than one shared handler.
                    MSBMSBption = (MenuItem)target;
                    MSBMSBption.Click += MSBMSBption_Click;
                    break;
                case 99:
                    MSBLSBOption = (MenuItem)target;
                    MSBLSBOption.Click += MSBLSBOption_Click;
                    break;
                case 100:
                    columnMenu = (Menu)target;
                    // The column menu subscribes MouseEnter before MouseLeave, while the data
                    // format menu does the reverse. These are separate events, so the order has no
                    // effect.
                    columnMenu.MouseEnter += columnMenu_MouseEnter;
                    columnMenu.MouseLeave += columnMenu_MouseLeave;
                    break;
                case 101:
                    menuChID = (MenuItem)target;
                    menuChID.Click += menuChID_Click;
                    break;
                case 102:
                    menuMarker1 = (MenuItem)target;
                    menuMarker1.Click += menuMarker1_Click;
                    break;
                case 103:
                    menuMarker2 = (MenuItem)target;
                    menuMarker2.Click += menuMarker2_Click;
                    break;
                case 104:
                    MenuMarkerA = (MenuItem)target;
                    MenuMarkerA.Click += MenuMarkerA_Click;
                    break;
                case 105:
                    menuPatternA = (MenuItem)target;
                    menuPatternA.Click += menuPatternA_Click;
                    break;
                case 106:
                    menuTriggerEdgeA = (MenuItem)target;
                    menuTriggerEdgeA.Click += menuTriggerEdgeA_Click;
                    break;
                case 107: stackPanelTimelabels = (StackPanel)target; break;
                case 108: labelOffsetTime = (Label)target; break;
                case 109: labelTime1 = (Label)target; break;
                case 110: labelTime2 = (Label)target; break;
                case 111: labelTime3 = (Label)target; break;
                case 112: labelTime4 = (Label)target; break;
                case 113: labelTime5 = (Label)target; break;
                case 114: labelTime6 = (Label)target; break;
                case 115: labelTime7 = (Label)target; break;
                case 116: labelTime8 = (Label)target; break;
                case 117: labelTime9 = (Label)target; break;
                case 118:
                    chOptionMenu = (Menu)target;
                    chOptionMenu.MouseLeave += chOptionMenu_MouseLeave;
                    chOptionMenu.MouseEnter += chOptionMenu_MouseEnter;
                    break;
                // Ids 119 and 176 share one case. A MenuItem passed with either id gets
                // MenuItem_Click_3 and is not kept in any field, so afterwards it can only be
                // reached through the handler's sender argument or the element tree.
                case 119:
                case 176:
                    ((MenuItem)target).Click += MenuItem_Click_3;
                    break;
                // Ids 120 and 177 likewise share MenuItem_Click_1 without storing the item. The
                // same handler serves an item under chOptionMenu and one under EditorchOptionMenu.
                case 120:
                case 177:
                    ((MenuItem)target).Click += MenuItem_Click_1;
                    break;
                case 121:
                    // menuAddInterpreter_Click is also subscribed for id 178, so this handler runs
                    // for both interpreter items and can tell them apart only through its sender
                    // argument.
                    menuAddInterpreter = (MenuItem)target;
                    menuAddInterpreter.Click += menuAddInterpreter_Click;
                    break;
                case 122:
                    menuRename = (MenuItem)target;
                    menuRename.Click += menuRename_Click;
                    break;
                case 123:
                    RemoveCh = (MenuItem)target;
                    RemoveCh.Click += RemoveCh_Click;
                    break;
                case 124:
                    menuColor = (MenuItem)target;
                    menuColor.Click += menuColor_Click;
                    break;
                case 125:
                    dataFormat = (MenuItem)target;
                    dataFormat.Click += dataFormat_Click;
                    break;
                case 126:
                    MSBOnTopption = (MenuItem)target;
                    MSBOnTopption.Click += MSBOnTopption_Click;
                    break;
                case 127:
                    LSBOnTopOption = (MenuItem)target;
                    LSBOnTopOption.Click += LSBOnTopOption_Click;
                    break;
                case 128:
                    menuAddColumn = (MenuItem)target;
                    menuAddColumn.Click += menuAddColumn_Click;
                    break;
                case 129:
                    menuSignalColumnOnly = (MenuItem)target;
                    menuSignalColumnOnly.Click += menuSignalColumnOnly_Click;
                    break;
                case 130:
                    menuRemoveAll = (MenuItem)target;
                    menuRemoveAll.Click += menuRemoveAll_Click;
                    break;
                case 131:
                    menuExpandAll = (MenuItem)target;
                    menuExpandAll.Click += menuExpandAll_Click;
                    break;
                case 132:
                    menuCollapseAll = (MenuItem)target;
                    menuCollapseAll.Click += menuCollapseAll_Click;
                    break;
                case 133:
                    // Only MouseLeave is hooked on this menu. Any behaviour on entering it comes
                    // from elsewhere, not from a handler attached here.
                    removeAndAddColumnsMenu = (Menu)target;
                    removeAndAddColumnsMenu.MouseLeave += removeAndAddColumnsMenu_MouseLeave;
                    break;
                case 134:
                    removeTheColumn = (MenuItem)target;
                    removeTheColumn.Click += removeTheColumn_Click;
                    break;
                case 135:
                    addExtraColumns = (MenuItem)target;
                    addExtraColumns.Click += addExtraColumns_Click;
                    break;
                case 136:
                    // The plotter menu, like removeAndAddColumnsMenu, gets only a MouseLeave
                    // handler. Its items at ids 137 to 143 each have their own Click handler.
                    plotterMenu = (Menu)target;
                    plotterMenu.MouseLeave += plotterMenu_MouseLeave;
                    break;
                case 137:
                    menuTrigMarker = (MenuItem)target;
                    menuTrigMarker.Click += menuTrigMarker_Click;
                    break;
                case 138:
                    menuMarkers1and2 = (MenuItem)target;
                    menuMarkers1and2.Click += menuMarkers1and2_Click;
                    break;
                case 139:
                    MenuMarkerRef = (MenuItem)target;
                    MenuMarkerRef.Click += MenuMarkerRef_Click;
                    break;
                case 140:
                    menuShowTime = (MenuItem)target;
                    menuShowTime.Click += menuShowTime_Click;
                    break;
                case 141:
                    menuShowsamples = (MenuItem)target;
                    menuShowsamples.Click += menuShowsamples_Click;
                    break;
                case 142:
                    goTTrigger = (MenuItem)target;
                    goTTrigger.Click += goTTrigger_Click;
                    break;
                case 143:
                    goToReference = (MenuItem)target;
                    goToReference.Click += goToReference_Click;
                    break;
                case 144: border1 = (Border)target; break;
                case 145: stackPanelBottomLabels = (StackPanel)target; break;
                case 146: labelSampleRate = (Label)target; break;
                case 147: labelSpan = (Label)target; break;
                case 148:
                    // The two memory-end buttons each have a dedicated Click handler rather than
                    // sharing one that checks the sender.
                    buttonGoToThebeginningOfTheMemory = (Button)target;
                    buttonGoToThebeginningOfTheMemory.Click += buttonGoToThebeginningOfTheMemory_Click;
                    break;
                case 149:
                    buttonGoToTheEndOfTheMemory = (Button)target;
                    buttonGoToTheEndOfTheMemory.Click += buttonGoToTheEndOfTheMemory_Click;
                    break;
                case 150: stackPanel1 = (StackPanel)target; break;
                case 151:
                    buttonHome = (Button)target;
                    buttonHome.Click += buttonHome_Click;
                    break;
                case 152:
                    buttonPersist = (Button)target;
                    buttonPersist.Click += buttonPersist_Click;
                    break;
                case 153:
                    // The stop button, the persist button and the home button each have their own
                    // Click handler.
                    stop = (Button)target;
                    stop.Click += stop_Click;
                    break;
                case 154:
                    zoomPlus = (Button)target;
                    zoomPlus.Click += zoomPlus_Click;
                    break;
                case 155:
                    zoomMinus = (Button)target;
                    zoomMinus.Click += zoomMinus_Click;
                    break;
                case 156:
                    nextRisingEdge = (Button)target;
                    nextRisingEdge.Click += nextRisingEdge_Click;
                    break;
                case 157:
                    nextFallingEdge = (Button)target;
                    nextFallingEdge.Click += nextFallingEdge_Click;
                    break;
                case 158:
                    goToTrigger = (Button)target;
                    goToTrigger.Click += goToTrigger_Click;
                    break;
                case 159:
                    lastRisingEdge = (Button)target;
                    lastRisingEdge.Click += lastRisingEdge_Click;
                    break;
                case 160:
                    lastFallingEdge = (Button)target;
                    lastFallingEdge.Click += lastFallingEdge_Click;
                    break;
                case 161:
                    buttonSamplesOrTime = (Button)target;
                    buttonSamplesOrTime.Click += buttonSamplesOrTime_Click;
                    break;
                case 162: border4 = (Border)target; break;
                case 163: border5 = (Border)target; break;
                case 164: stackPanelTrigger = (StackPanel)target; break;
                case 165:
                    // The external, auto, normal and single trigger buttons each subscribe a
                    // separate Click handler. labelIsTriggered, at id 169, has none.
                    buttonExternalTrigger = (Button)target;
                    buttonExternalTrigger.Click += buttonExternalTrigger_Click;
                    break;
                case 166:
                    buttonAuto = (Button)target;
                    buttonAuto.Click += buttonAuto_Click;
                    break;
                case 167:
                    buttonNormal = (Button)target;
                    buttonNormal.Click += buttonNormal_Click;
                    break;
                case 168:
                    buttonSingle = (Button)target;
                    buttonSingle.Click += buttonSingle_Click;
                    break;
                case 169: labelIsTriggered = (Label)target; break;
                case 170: stackPanelSignalAnalysis = (StackPanel)target; break;
                case 171:
                    menuSignalAnalysis = (Menu)target;
                    // Only MouseLeave is hooked on the signal-analysis menu. Its two items at ids
                    // 172 and 173 get their own Click handlers.
                    menuSignalAnalysis.MouseLeave += menuSignalAnalysis_MouseLeave;
                    break;
                case 172:
                    menuSpectrumAnalyzer = (MenuItem)target;
                    menuSpectrumAnalyzer.Click += menuSpectrumAnalyzer_Click;
                    break;
                case 173:
                    menuHistogram = (MenuItem)target;
                    menuHistogram.Click += menuHistogram_Click;
                    break;
                case 174:
                    buttomSignalEditor = (Button)target;
                    buttomSignalEditor.Click += buttomSignalEditor_Click;
                    break;
                case 175:
                    // This menu's items at ids 176 and 177 are wired by the shared cases above,
                    // and the one at id 178 is wired below.
                    EditorchOptionMenu = (Menu)target;
                    EditorchOptionMenu.MouseLeave += EditorchOptionMenu_MouseLeave;
                    EditorchOptionMenu.MouseEnter += EditorchOptionMenu_MouseEnter;
                    break;
                case 178:
                    // Id 178 fills its own field but subscribes menuAddInterpreter_Click, the same
                    // method used for id 121.
                    EditormenuAddInterpreter = (MenuItem)target;
                    EditormenuAddInterpreter.Click += menuAddInterpreter_Click;
                    break;
                case 179: stackPanelDataSave = (StackPanel)target; break;
                case 180:
                    buttonAutoSave = (Button)target;
                    buttonAutoSave.Click += buttonAutoSave_Click;
                    break;
                case 181:
                    buttonAutoSaveCancel = (Button)target;
                    buttonAutoSaveCancel.Click += buttonAutoSaveCancel_Click;
                    break;
                case 182: labeDataLengethAutoSave = (Label)target; break;
                // Unlike the clock-rate boxes, this text box gets no TextChanged or KeyDown
                // handler. Its text is only available by reading it through this field.
                case 183: textBoxDataLengthAutoSave = (TextBox)target; break;
                case 184: stackPanelCompanyLogo = (StackPanel)target; break;
                case 185: logo = (Image)target; break;
                case 186: stackPanelCompanyName = (StackPanel)target; break;
                case 187: labelCompanyName = (Label)target; break;
                // Id 188 is the last case. Any larger id falls through the switch without effect.
                case 188: labelBlackboard = (Label)target; break;
            }
        }
    }
}
