/*
 * Binds the window's named XAML elements to typed fields and attaches their event handlers, once,
 * when WPF initializes the window. OnInitialized calls ConnectLayout, which walks the layout
 * section by section: title bar and memory bar, clock and channel columns, format and column
 * menus, plotter navigation, trigger buttons, analysis menu, and auto-save panel. Each element
 * comes from FindName through Find<T>, and most get their handlers right after lookup. Two menu
 * items per channel menu are hooked through HookMenuItemClick, which tolerates a missing name. The
 * handlers themselves live in other parts of this partial class.
 */
using System;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for LogicAnalyzer.xaml
    /// </summary>
    public partial class LogicAnalyzer : Window
    {
        /// <summary>
        /// Self-reference assigned in ConnectLayout. Every field in this block stays null until
        /// ConnectLayout runs, and each one is filled by a name lookup using the same string as the
        /// field name.
        /// </summary>
        internal LogicAnalyzer logic;
        internal Grid mainGrid;
        internal Border border2;
        internal Border border6;
        internal Border border3;
        /// <summary>
        /// Assigned by name like the other fields; ConnectLayout attaches no handlers to it.
        /// </summary>
        internal logicAnalyzerStateList lsl;
        internal Border miniBufferBorder;
        internal Label labelMemory;
        internal Label LabelMiniTrigger;
        internal Label LabelMiniRef;
        internal Label labelBufferPosition;
        internal Border borderMiniTrigger;
        internal Border borderMiniRef;
        internal StackPanel stackPanelListBoxLabels;
        internal Label labelClockChannelHeading;
        /// <summary>
        /// Column heading labels for the clock row. Each one gets a MouseRightButtonDown handler in
        /// ConnectLayout. The matching value labels further down get none, except labelClockSignal.
        /// </summary>
        internal Label labelClockSignalHeading;
        internal Label labelClockStatusHeading;
        internal Label labelClockTriggerPatternAHeading;
        internal Label labelClockTriggerPatternEdgeAHeading;
        internal Label labelClockValueAtRefHeading;
        internal Label labelClockValueAtTriggerHeading;
        internal Label labelClockValueAtT1Heading;
        internal Label labelClockValueAtT2Heading;
        internal ListBox listBoxAtTheRight;
        internal StackPanel stackPannelClockrate;
        internal StackPanel stackPannelClockRateTextBox;
        internal TextBox textBoxClockrate;
        internal StackPanel stackPannelExternalClockrate;
        internal StackPanel stackPannelExternalClockRateTextBox;
        internal TextBox textBoxExternalClockrate;
        internal Grid plotterGrid;
        /// <summary>
        /// Looked up by name in ConnectLayout with no handlers attached, so any events these
        /// controls raise are handled elsewhere.
        /// </summary>
        internal logicPlotter lp;
        internal logicAnalyzerMouse m;
        internal Label labelSpan;
        internal Button buttonSynchronized;
        internal Button buttonAsynchronized;
        internal Button buttonInvertClock;
        internal Label labelTrig;
        internal StackPanel stackPanelListBoxes;
        /// <summary>
        /// Parallel column list boxes: channel ID, name, status, trigger pattern, trigger edge, and
        /// the values at reference, trigger, T1 and T2. Each gets its own scroll-changed and
        /// selection-changed handler.
        /// </summary>
        internal ListBox listBoxChannels;
        internal ListBox listBoxChannelNames;
        internal ListBox listBoxChannelStatus;
        internal ListBox listBoxChannelTriggerPatternA;
        internal ListBox listBoxChannelTriggerPatternEdgeA;
        internal ListBox listBoxValueAtRef;
        internal ListBox listBoxValueAtTrigger;
        internal ListBox listBoxValueAtT1;
        internal ListBox listBoxValueAtT2;
        internal StackPanel stackPanelCk;
        /// <summary>
        /// Clock-row value labels, one per column and in the same order as the heading labels
        /// above.
        /// </summary>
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
        internal Button resetBotton;
        internal Button buttonStateWaveform;
        internal ComboBox comboBoxLogic;
        internal Button buttonSavePlot;
        internal Button buttonRecallPlot;
        internal Button saveSettings;
        internal Button buttonRecallSettings;
        internal Button buttonPrint;
        internal Button buttonHelp;
        internal Border borderLabel;
        internal Border borderScreen;
        internal Border borderListBoxes;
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
        internal Menu columnMenu;
        /// <summary>
        /// Items of columnMenu, one per optional column; each has its own Click handler.
        /// </summary>
        internal MenuItem menuChID;
        internal MenuItem menuMarker1;
        internal MenuItem menuMarker2;
        internal MenuItem MenuMarkerA;
        internal MenuItem menuPatternA;
        internal MenuItem menuTriggerEdgeA;
        internal StackPanel stackPanelTimelabels;
        /// <summary>
        /// Time-axis labels: one offset label plus nine numbered ones. They are only looked up,
        /// never hooked.
        /// </summary>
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
        internal Menu chOptionMenu;
        /// <summary>
        /// Items of chOptionMenu. Two more items of that menu, chOptionMenuItem1 and
        /// chOptionMenuItem3, have no field and are reached only through HookMenuItemClick.
        /// </summary>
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
        internal Menu removeAndAddColumnsMenu;
        internal MenuItem removeTheColumn;
        internal MenuItem addExtraColumns;
        internal Menu plotterMenu;
        internal MenuItem menuTrigMarker;
        internal MenuItem menuMarkers1and2;
        internal MenuItem MenuMarkerRef;
        internal MenuItem menuShowTime;
        internal MenuItem menuShowsamples;
        internal MenuItem goTTrigger;
        internal MenuItem goToReference;
        internal Border border1;
        internal Label labelSampleRate;
        internal Button buttonGoToThebeginningOfTheMemory;
        internal Button buttonGoToTheEndOfTheMemory;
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
        internal StackPanel stackPanelTrigger;
        internal Button buttonExternalTrigger;
        internal Button buttonAuto;
        internal Button buttonNormal;
        internal Button buttonSingle;
        internal Label labelIsTriggered;
        internal StackPanel stackPanelSignalAnalysis;
        internal Menu menuSignalAnalysis;
        internal MenuItem menuSpectrumAnalyzer;
        internal MenuItem menuHistogram;
        internal Border borderTitleBar;
        internal StackPanel stackPanelresizingTheWindow;
        internal Image imageIcon;
        internal Label labelModelNumber;
        internal Label labelTime;
        internal Button buttonMinimize;
        internal Button buttonXout;
        internal Button buttomSignalEditor;
        internal Menu EditorchOptionMenu;
        internal MenuItem EditormenuAddInterpreter;
        internal StackPanel stackPanelDataSave;
        internal Button buttonAutoSave;
        internal Button buttonAutoSaveCancel;
        internal Label labeDataLengethAutoSave;
        internal TextBox textBoxDataLengthAutoSave;

        /// <summary>
        /// Runs once per window, after the XAML content has been applied. At that point the named
        /// elements are registered, so FindName can resolve them.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Called after base.OnInitialized, which raises the Initialized event. Any Initialized
            // subscriber therefore still sees every layout field as null. Loaded fires later, so
            // logic_Loaded can rely on all fields assigned here.
            ConnectLayout();
        }

        /// <summary>
        /// Typed wrapper over FindName. It returns null both when no element has that name and when
        /// the element exists but is not a T. For example, Find&lt;Label&gt;("labelMemory") yields
        /// null if labelMemory is declared as a TextBlock.
        /// </summary>
        private T Find<T>(string name) where T : class
        {
            return FindName(name) as T;
        }

        /// <summary>
        /// Attaches a Click handler to a menu item that has no field of its own. Unlike the
        /// Find-then-hook pattern in ConnectLayout, a missing name or a non-MenuItem element is
        /// skipped without an exception.
        /// </summary>
        private void HookMenuItemClick(string name, RoutedEventHandler handler)
        {
            MenuItem item = FindName(name) as MenuItem;
            // Skips both a missing name and an element of another type, since `as` turns either
            // case into null.
            if (item != null)
            {
                item.Click += handler;
            }
        }

        /// <summary>
        /// Precondition: every name passed to Find here must exist in the XAML with the requested
        /// type. Most lookups are followed straight away by `+=` on the result, so a null throws
        /// NullReferenceException at that line. Every field and handler after it then stays
        /// unassigned. Only the four HookMenuItemClick calls tolerate a missing element.
        /// </summary>
        private void ConnectLayout()
        {
            // Gives the window a reference to itself, then hooks its own Closed and Loaded events
            // through it.
            logic = this;
            // Closed fires after the window has closed; Loaded fires when it is first laid out and
            // rendered. Both come after this method, so the handlers can use every field assigned
            // below.
            logic.Closed += LogicAnalyzer_Closed;
            logic.Loaded += logic_Loaded;

            // The root grid's left-button handler is attached here. Clicks on child elements that
            // leave the event unhandled bubble up to it as well.
            mainGrid = Find<Grid>("mainGrid");
            mainGrid.MouseLeftButtonDown += mainGrid_MouseLeftButtonDown;
            border2 = Find<Border>("border2");
            border6 = Find<Border>("border6");
            border3 = Find<Border>("border3");
            lsl = Find<logicAnalyzerStateList>("lsl");
            miniBufferBorder = Find<Border>("miniBufferBorder");

            // All five mouse events of the memory label are wired, so the handlers can follow a
            // full enter, press, move, release and leave sequence over it.
            labelMemory = Find<Label>("labelMemory");
            labelMemory.MouseMove += labelMemory_MouseMove;
            labelMemory.MouseEnter += labelMemory_MouseEnter;
            labelMemory.MouseLeave += labelMemory_MouseLeave;
            labelMemory.MouseLeftButtonDown += labelMemory_MouseLeftButtonDown;
            labelMemory.MouseLeftButtonUp += labelMemory_MouseLeftButtonUp;
            LabelMiniTrigger = Find<Label>("LabelMiniTrigger");
            LabelMiniRef = Find<Label>("LabelMiniRef");
            labelBufferPosition = Find<Label>("labelBufferPosition");
            borderMiniTrigger = Find<Border>("borderMiniTrigger");
            borderMiniRef = Find<Border>("borderMiniRef");
            stackPanelListBoxLabels = Find<StackPanel>("stackPanelListBoxLabels");

            // Each heading takes its own right-button handler, so each handler can tell which
            // column was clicked without inspecting the sender.
            labelClockChannelHeading = Find<Label>("labelClockChannelHeading");
            labelClockChannelHeading.MouseRightButtonDown += labelClockChannelHeading_MouseRightButtonDown;
            labelClockSignalHeading = Find<Label>("labelClockSignalHeading");
            labelClockSignalHeading.MouseRightButtonDown += labelClockSignalHeading_MouseRightButtonDown;
            labelClockStatusHeading = Find<Label>("labelClockStatusHeading");
            labelClockStatusHeading.MouseRightButtonDown += labelClockStatusHeading_MouseRightButtonDown;
            labelClockTriggerPatternAHeading = Find<Label>("labelClockTriggerPatternAHeading");
            labelClockTriggerPatternAHeading.MouseRightButtonDown += labelClockTriggerPatternAHeading_MouseRightButtonDown;
            labelClockTriggerPatternEdgeAHeading = Find<Label>("labelClockTriggerPatternEdgeAHeading");
            labelClockTriggerPatternEdgeAHeading.MouseRightButtonDown += labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown;
            labelClockValueAtRefHeading = Find<Label>("labelClockValueAtRefHeading");
            labelClockValueAtRefHeading.MouseRightButtonDown += labelClockValueAtRefHeading_MouseRightButtonDown;
            labelClockValueAtTriggerHeading = Find<Label>("labelClockValueAtTriggerHeading");
            labelClockValueAtTriggerHeading.MouseRightButtonDown += labelClockValueAtTriggerHeading_MouseRightButtonDown;
            labelClockValueAtT1Heading = Find<Label>("labelClockValueAtT1Heading");
            labelClockValueAtT1Heading.MouseRightButtonDown += labelClockValueAtT1Heading_MouseRightButtonDown;
            labelClockValueAtT2Heading = Find<Label>("labelClockValueAtT2Heading");
            labelClockValueAtT2Heading.MouseRightButtonDown += labelClockValueAtT2Heading_MouseRightButtonDown;

            // The right-hand list box gets selection-changed and scroll-changed handlers, the same
            // pair that every column list box receives below.
            listBoxAtTheRight = Find<ListBox>("listBoxAtTheRight");
            listBoxAtTheRight.SelectionChanged += listBoxAtTheRight_SelectionChanged;
            // ListBox has no CLR ScrollChanged event. The handler is added for the routed
            // ScrollViewer.ScrollChangedEvent, which bubbles up from the ScrollViewer inside the
            // ListBox template.
            listBoxAtTheRight.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxAtTheRight_ScrollChanged));

            stackPannelClockrate = Find<StackPanel>("stackPannelClockrate");
            stackPannelClockRateTextBox = Find<StackPanel>("stackPannelClockRateTextBox");
            textBoxClockrate = Find<TextBox>("textBoxClockrate");
            // Both TextChanged and KeyDown are hooked, so the handlers see programmatic and typed
            // edits through TextChanged and individual key presses through KeyDown.
            textBoxClockrate.TextChanged += textBoxClockrate_TextChanged;
            textBoxClockrate.KeyDown += textBoxClockrate_KeyDown;
            stackPannelExternalClockrate = Find<StackPanel>("stackPannelExternalClockrate");
            stackPannelExternalClockRateTextBox = Find<StackPanel>("stackPannelExternalClockRateTextBox");
            textBoxExternalClockrate = Find<TextBox>("textBoxExternalClockrate");
            // The external clock-rate box is wired the same way as the internal one, with its own
            // pair of handlers.
            textBoxExternalClockrate.TextChanged += textBoxExternalClockrate_TextChanged;
            textBoxExternalClockrate.KeyDown += textBoxExternalClockrate_KeyDown;

            // The plotter grid takes both left and right button-down events. Its plotter child and
            // the lp and m fields get no handlers here.
            plotterGrid = Find<Grid>("plotterGrid");
            plotterGrid.MouseLeftButtonDown += plotterGrid_MouseLeftButtonDown;
            plotterGrid.MouseRightButtonDown += plotterGrid_MouseRightButtonDown;
            // Looked up with the custom control type, so the element named in XAML must be of that
            // type or the field ends up null.
            lp = Find<logicPlotter>("lp");
            m = Find<logicAnalyzerMouse>("m");
            labelSpan = Find<Label>("labelSpan");

            // Button group with one Click handler per button. The same lookup-then-hook pattern
            // repeats in every button group below.
            buttonSynchronized = Find<Button>("buttonSynchronized");
            buttonSynchronized.Click += buttonSynchronized_Click;
            buttonAsynchronized = Find<Button>("buttonAsynchronized");
            buttonAsynchronized.Click += buttonAsynchronized_Click;
            buttonInvertClock = Find<Button>("buttonInvertClock");
            buttonInvertClock.Click += buttonInvertClock_Click;
            labelTrig = Find<Label>("labelTrig");
            stackPanelListBoxes = Find<StackPanel>("stackPanelListBoxes");

            // Scroll-changed is attached through AddHandler for the same reason as
            // listBoxAtTheRight. Only listBoxChannels and listBoxChannelNames also get a
            // MouseLeave handler.
            listBoxChannels = Find<ListBox>("listBoxChannels");
            listBoxChannels.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannels_ScrollChanged));
            listBoxChannels.SelectionChanged += listBoxChannels_SelectionChanged;
            listBoxChannels.MouseLeave += listBoxChannels_MouseLeave;
            listBoxChannelNames = Find<ListBox>("listBoxChannelNames");
            listBoxChannelNames.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelNames_ScrollChanged));
            listBoxChannelNames.SelectionChanged += listBoxChannelNames_SelectionChanged;
            listBoxChannelNames.MouseLeave += listBoxChannelNames_MouseLeave;
            // From here to listBoxValueAtT2, each column list box gets exactly two handlers: the
            // routed scroll-changed one and SelectionChanged.
            listBoxChannelStatus = Find<ListBox>("listBoxChannelStatus");
            listBoxChannelStatus.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelStatus_ScrollChanged));
            listBoxChannelStatus.SelectionChanged += listBoxChannelStatus_SelectionChanged;
            listBoxChannelTriggerPatternA = Find<ListBox>("listBoxChannelTriggerPatternA");
            listBoxChannelTriggerPatternA.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelTriggerPatternA_ScrollChanged));
            listBoxChannelTriggerPatternA.SelectionChanged += listBoxChannelTriggerPatternA_SelectionChanged;
            listBoxChannelTriggerPatternEdgeA = Find<ListBox>("listBoxChannelTriggerPatternEdgeA");
            listBoxChannelTriggerPatternEdgeA.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelTriggerPatternEdgeA_ScrollChanged));
            listBoxChannelTriggerPatternEdgeA.SelectionChanged += listBoxChannelTriggerPatternEdgeA_SelectionChanged;
            listBoxValueAtRef = Find<ListBox>("listBoxValueAtRef");
            listBoxValueAtRef.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtRef_ScrollChanged));
            listBoxValueAtRef.SelectionChanged += listBoxValueAtRef_SelectionChanged;
            listBoxValueAtTrigger = Find<ListBox>("listBoxValueAtTrigger");
            listBoxValueAtTrigger.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtTrigger_ScrollChanged));
            listBoxValueAtTrigger.SelectionChanged += listBoxValueAtTrigger_SelectionChanged;
            listBoxValueAtT1 = Find<ListBox>("listBoxValueAtT1");
            listBoxValueAtT1.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtT1_ScrollChanged));
            listBoxValueAtT1.SelectionChanged += listBoxValueAtT1_SelectionChanged;
            listBoxValueAtT2 = Find<ListBox>("listBoxValueAtT2");
            listBoxValueAtT2.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtT2_ScrollChanged));
            listBoxValueAtT2.SelectionChanged += listBoxValueAtT2_SelectionChanged;

            // Among the clock-row value labels, only labelClockSignal gets a handler. The rest are
            // only looked up.
            stackPanelCk = Find<StackPanel>("stackPanelCk");
            labelClockChannel = Find<Label>("labelClockChannel");
            labelClockSignal = Find<Label>("labelClockSignal");
            // Right-click on the clock signal value label has its own handler, separate from
            // labelClockSignalHeading's.
            labelClockSignal.MouseRightButtonDown += labelClockSignal_MouseRightButtonDown;
            labelClockStatus = Find<Label>("labelClockStatus");
            labelClockTriggerPatternA = Find<Label>("labelClockTriggerPatternA");
            labelClockTriggerPatternEdgeA = Find<Label>("labelClockTriggerPatternEdgeA");
            labelClockValueAtRef = Find<Label>("labelClockValueAtRef");
            labelClockValueAtTrigger = Find<Label>("labelClockValueAtTrigger");
            labelClockValueAtT1 = Find<Label>("labelClockValueAtT1");
            labelClockValueAtT2 = Find<Label>("labelClockValueAtT2");

            stackPanelUtilityButtons = Find<StackPanel>("stackPanelUtilityButtons");
            resetBotton = Find<Button>("resetBotton");
            resetBotton.Click += resetBotton_Click;
            buttonStateWaveform = Find<Button>("buttonStateWaveform");
            buttonStateWaveform.Click += buttonStateWaveform_Click;
            // The combo box is looked up but gets no SelectionChanged handler here, so changes to
            // it are not observed through this wiring.
            comboBoxLogic = Find<ComboBox>("comboBoxLogic");
            buttonSavePlot = Find<Button>("buttonSavePlot");
            buttonSavePlot.Click += buttonSavePlot_Click;
            buttonRecallPlot = Find<Button>("buttonRecallPlot");
            buttonRecallPlot.Click += buttonRecallPlot_Click;
            saveSettings = Find<Button>("saveSettings");
            saveSettings.Click += saveSettings_Click;
            buttonRecallSettings = Find<Button>("buttonRecallSettings");
            buttonRecallSettings.Click += buttonRecallSettings_Click;
            buttonPrint = Find<Button>("buttonPrint");
            buttonPrint.Click += buttonPrint_Click;
            buttonHelp = Find<Button>("buttonHelp");
            buttonHelp.Click += buttonHelp_Click;
            borderLabel = Find<Border>("borderLabel");
            borderScreen = Find<Border>("borderScreen");
            borderListBoxes = Find<Border>("borderListBoxes");

            // This menu and columnMenu, chOptionMenu and EditorchOptionMenu get both MouseEnter
            // and MouseLeave. removeAndAddColumnsMenu, plotterMenu and menuSignalAnalysis get
            // MouseLeave only.
            dataFormatMenu = Find<Menu>("dataFormatMenu");
            dataFormatMenu.MouseLeave += dataFormatMenu_MouseLeave;
            dataFormatMenu.MouseEnter += dataFormatMenu_MouseEnter;
            // Every data-format option has its own Click handler; none of them share a handler.
            analogOption = Find<MenuItem>("analogOption");
            analogOption.Click += analogOption_Click;
            binaryOption = Find<MenuItem>("binaryOption");
            binaryOption.Click += binaryOption_Click;
            HexlOption = Find<MenuItem>("HexlOption");
            HexlOption.Click += HexlOption_Click;
            DecimalOption = Find<MenuItem>("DecimalOption");
            DecimalOption.Click += DecimalOption_Click;
            ASCOption = Find<MenuItem>("ASCOption");
            ASCOption.Click += ASCOption_Click;
            octalOption = Find<MenuItem>("octalOption");
            octalOption.Click += octalOption_Click;
            HTMLOption = Find<MenuItem>("HTMLOption");
            HTMLOption.Click += HTMLOption_Click;
            twosComplimentOption = Find<MenuItem>("twosComplimentOption");
            twosComplimentOption.Click += twosComplimentOption_Click;
            MSBMSBption = Find<MenuItem>("MSBMSBption");
            MSBMSBption.Click += MSBMSBption_Click;
            MSBLSBOption = Find<MenuItem>("MSBLSBOption");
            MSBLSBOption.Click += MSBLSBOption_Click;

            // Column menu: hover handlers on the menu itself and one Click handler per column
            // item.
            columnMenu = Find<Menu>("columnMenu");
            columnMenu.MouseEnter += columnMenu_MouseEnter;
            columnMenu.MouseLeave += columnMenu_MouseLeave;
            menuChID = Find<MenuItem>("menuChID");
            menuChID.Click += menuChID_Click;
            menuMarker1 = Find<MenuItem>("menuMarker1");
            menuMarker1.Click += menuMarker1_Click;
            menuMarker2 = Find<MenuItem>("menuMarker2");
            menuMarker2.Click += menuMarker2_Click;
            MenuMarkerA = Find<MenuItem>("MenuMarkerA");
            MenuMarkerA.Click += MenuMarkerA_Click;
            menuPatternA = Find<MenuItem>("menuPatternA");
            menuPatternA.Click += menuPatternA_Click;
            menuTriggerEdgeA = Find<MenuItem>("menuTriggerEdgeA");
            menuTriggerEdgeA.Click += menuTriggerEdgeA_Click;

            // The time-axis labels receive no handlers; only their references are stored.
            stackPanelTimelabels = Find<StackPanel>("stackPanelTimelabels");
            labelOffsetTime = Find<Label>("labelOffsetTime");
            labelTime1 = Find<Label>("labelTime1");
            labelTime2 = Find<Label>("labelTime2");
            labelTime3 = Find<Label>("labelTime3");
            labelTime4 = Find<Label>("labelTime4");
            labelTime5 = Find<Label>("labelTime5");
            labelTime6 = Find<Label>("labelTime6");
            labelTime7 = Find<Label>("labelTime7");
            labelTime8 = Find<Label>("labelTime8");
            labelTime9 = Find<Label>("labelTime9");

            // The channel option menu gets hover handlers, then two items hooked by name without
            // fields, then the items that do have fields.
            chOptionMenu = Find<Menu>("chOptionMenu");
            chOptionMenu.MouseLeave += chOptionMenu_MouseLeave;
            chOptionMenu.MouseEnter += chOptionMenu_MouseEnter;
            // MenuItem_Click_3 and MenuItem_Click_1 are also attached to EditorchOptionMenuItem3
            // and EditorchOptionMenuItem1 further down. Each handler therefore runs for an item in
            // either menu and has to work whichever item raised it.
            HookMenuItemClick("chOptionMenuItem3", MenuItem_Click_3);
            HookMenuItemClick("chOptionMenuItem1", MenuItem_Click_1);
            // menuAddInterpreter_Click is shared with EditormenuAddInterpreter further down.
            menuAddInterpreter = Find<MenuItem>("menuAddInterpreter");
            menuAddInterpreter.Click += menuAddInterpreter_Click;
            menuRename = Find<MenuItem>("menuRename");
            menuRename.Click += menuRename_Click;
            RemoveCh = Find<MenuItem>("RemoveCh");
            RemoveCh.Click += RemoveCh_Click;
            menuColor = Find<MenuItem>("menuColor");
            menuColor.Click += menuColor_Click;
            dataFormat = Find<MenuItem>("dataFormat");
            dataFormat.Click += dataFormat_Click;
            MSBOnTopption = Find<MenuItem>("MSBOnTopption");
            MSBOnTopption.Click += MSBOnTopption_Click;
            LSBOnTopOption = Find<MenuItem>("LSBOnTopOption");
            LSBOnTopOption.Click += LSBOnTopOption_Click;
            menuAddColumn = Find<MenuItem>("menuAddColumn");
            menuAddColumn.Click += menuAddColumn_Click;
            menuSignalColumnOnly = Find<MenuItem>("menuSignalColumnOnly");
            menuSignalColumnOnly.Click += menuSignalColumnOnly_Click;
            menuRemoveAll = Find<MenuItem>("menuRemoveAll");
            menuRemoveAll.Click += menuRemoveAll_Click;
            menuExpandAll = Find<MenuItem>("menuExpandAll");
            menuExpandAll.Click += menuExpandAll_Click;
            menuCollapseAll = Find<MenuItem>("menuCollapseAll");
            menuCollapseAll.Click += menuCollapseAll_Click;

            // This menu gets only MouseLeave, plus one Click handler for each of its two items.
            removeAndAddColumnsMenu = Find<Menu>("removeAndAddColumnsMenu");
            removeAndAddColumnsMenu.MouseLeave += removeAndAddColumnsMenu_MouseLeave;
            removeTheColumn = Find<MenuItem>("removeTheColumn");
            removeTheColumn.Click += removeTheColumn_Click;
            addExtraColumns = Find<MenuItem>("addExtraColumns");
            addExtraColumns.Click += addExtraColumns_Click;

            // Plotter context menu: MouseLeave on the menu and a Click handler on each of its
            // seven items.
            plotterMenu = Find<Menu>("plotterMenu");
            plotterMenu.MouseLeave += plotterMenu_MouseLeave;
            menuTrigMarker = Find<MenuItem>("menuTrigMarker");
            menuTrigMarker.Click += menuTrigMarker_Click;
            menuMarkers1and2 = Find<MenuItem>("menuMarkers1and2");
            menuMarkers1and2.Click += menuMarkers1and2_Click;
            MenuMarkerRef = Find<MenuItem>("MenuMarkerRef");
            MenuMarkerRef.Click += MenuMarkerRef_Click;
            menuShowTime = Find<MenuItem>("menuShowTime");
            menuShowTime.Click += menuShowTime_Click;
            menuShowsamples = Find<MenuItem>("menuShowsamples");
            menuShowsamples.Click += menuShowsamples_Click;
            goTTrigger = Find<MenuItem>("goTTrigger");
            goTTrigger.Click += goTTrigger_Click;
            goToReference = Find<MenuItem>("goToReference");
            goToReference.Click += goToReference_Click;

            // Navigation row: a sample-rate label, buttons for the start and end of memory, then
            // the zoom, edge-search and samples-or-time buttons, each with its own Click handler.
            border1 = Find<Border>("border1");
            labelSampleRate = Find<Label>("labelSampleRate");
            buttonGoToThebeginningOfTheMemory = Find<Button>("buttonGoToThebeginningOfTheMemory");
            buttonGoToThebeginningOfTheMemory.Click += buttonGoToThebeginningOfTheMemory_Click;
            buttonGoToTheEndOfTheMemory = Find<Button>("buttonGoToTheEndOfTheMemory");
            buttonGoToTheEndOfTheMemory.Click += buttonGoToTheEndOfTheMemory_Click;
            stackPanel1 = Find<StackPanel>("stackPanel1");
            buttonHome = Find<Button>("buttonHome");
            buttonHome.Click += buttonHome_Click;
            buttonPersist = Find<Button>("buttonPersist");
            buttonPersist.Click += buttonPersist_Click;
            // The field for this button is named stop with no prefix, but it is looked up and
            // hooked like the others.
            stop = Find<Button>("stop");
            stop.Click += stop_Click;
            zoomPlus = Find<Button>("zoomPlus");
            zoomPlus.Click += zoomPlus_Click;
            zoomMinus = Find<Button>("zoomMinus");
            zoomMinus.Click += zoomMinus_Click;
            nextRisingEdge = Find<Button>("nextRisingEdge");
            nextRisingEdge.Click += nextRisingEdge_Click;
            nextFallingEdge = Find<Button>("nextFallingEdge");
            nextFallingEdge.Click += nextFallingEdge_Click;
            goToTrigger = Find<Button>("goToTrigger");
            goToTrigger.Click += goToTrigger_Click;
            lastRisingEdge = Find<Button>("lastRisingEdge");
            lastRisingEdge.Click += lastRisingEdge_Click;
            lastFallingEdge = Find<Button>("lastFallingEdge");
            lastFallingEdge.Click += lastFallingEdge_Click;
            buttonSamplesOrTime = Find<Button>("buttonSamplesOrTime");
            buttonSamplesOrTime.Click += buttonSamplesOrTime_Click;

            border4 = Find<Border>("border4");
            border5 = Find<Border>("border5");
            // Trigger-mode buttons for external, auto, normal and single, each with a separate
            // handler. labelIsTriggered is only looked up.
            stackPanelTrigger = Find<StackPanel>("stackPanelTrigger");
            buttonExternalTrigger = Find<Button>("buttonExternalTrigger");
            buttonExternalTrigger.Click += buttonExternalTrigger_Click;
            buttonAuto = Find<Button>("buttonAuto");
            buttonAuto.Click += buttonAuto_Click;
            buttonNormal = Find<Button>("buttonNormal");
            buttonNormal.Click += buttonNormal_Click;
            buttonSingle = Find<Button>("buttonSingle");
            buttonSingle.Click += buttonSingle_Click;
            labelIsTriggered = Find<Label>("labelIsTriggered");

            // Signal-analysis menu: MouseLeave on the menu and Click on its spectrum and histogram
            // items.
            stackPanelSignalAnalysis = Find<StackPanel>("stackPanelSignalAnalysis");
            menuSignalAnalysis = Find<Menu>("menuSignalAnalysis");
            menuSignalAnalysis.MouseLeave += menuSignalAnalysis_MouseLeave;
            menuSpectrumAnalyzer = Find<MenuItem>("menuSpectrumAnalyzer");
            menuSpectrumAnalyzer.Click += menuSpectrumAnalyzer_Click;
            menuHistogram = Find<MenuItem>("menuHistogram");
            menuHistogram.Click += menuHistogram_Click;

            // The custom title bar gets only MouseMove. The icon, model-number and time labels in
            // it are looked up without handlers.
            borderTitleBar = Find<Border>("borderTitleBar");
            borderTitleBar.MouseMove += borderTitleBar_MouseMove;
            stackPanelresizingTheWindow = Find<StackPanel>("stackPanelresizingTheWindow");
            imageIcon = Find<Image>("imageIcon");
            labelModelNumber = Find<Label>("labelModelNumber");
            labelTime = Find<Label>("labelTime");
            // The title bar's minimize and close buttons are ordinary buttons whose behaviour
            // comes entirely from their Click handlers.
            buttonMinimize = Find<Button>("buttonMinimize");
            buttonMinimize.Click += buttonMinimize_Click;
            buttonXout = Find<Button>("buttonXout");
            buttonXout.Click += buttonXout_Click;
            // The field and element name keep the "buttom" spelling; the XAML must use that exact
            // name for the lookup to succeed.
            buttomSignalEditor = Find<Button>("buttomSignalEditor");
            buttomSignalEditor.Click += buttomSignalEditor_Click;

            // Editor channel option menu. It mirrors chOptionMenu by reusing the same item
            // handlers rather than having its own.
            EditorchOptionMenu = Find<Menu>("EditorchOptionMenu");
            EditorchOptionMenu.MouseLeave += EditorchOptionMenu_MouseLeave;
            EditorchOptionMenu.MouseEnter += EditorchOptionMenu_MouseEnter;
            // Hooked by name without a field, like chOptionMenuItem3 and chOptionMenuItem1; a
            // missing item is skipped without an exception.
            HookMenuItemClick("EditorchOptionMenuItem3", MenuItem_Click_3);
            HookMenuItemClick("EditorchOptionMenuItem1", MenuItem_Click_1);
            EditormenuAddInterpreter = Find<MenuItem>("EditormenuAddInterpreter");
            // Reuses menuAddInterpreter_Click, so that handler runs for clicks from both the
            // channel menu and the editor menu.
            EditormenuAddInterpreter.Click += menuAddInterpreter_Click;

            // Auto-save panel: the start and cancel buttons get Click handlers. The data-length
            // label and text box are looked up last and get no handlers, so their values can only
            // be read by other code.
            stackPanelDataSave = Find<StackPanel>("stackPanelDataSave");
            buttonAutoSave = Find<Button>("buttonAutoSave");
            buttonAutoSave.Click += buttonAutoSave_Click;
            buttonAutoSaveCancel = Find<Button>("buttonAutoSaveCancel");
            buttonAutoSaveCancel.Click += buttonAutoSaveCancel_Click;
            labeDataLengethAutoSave = Find<Label>("labeDataLengethAutoSave");
            textBoxDataLengthAutoSave = Find<TextBox>("textBoxDataLengthAutoSave");
        }
    }
}
