/*
 * Builds the window's controls in code instead of markup, creating each one, storing it in a field
 * and subscribing its events to handler methods declared elsewhere in the partial class.
 * Everything happens in InitializeComponent, which runs its body once per window because of the
 * _contentLoaded guard. In this method, mainGrid becomes the window's Content and two unnamed
 * items are added to each channel-option menu; no other control is given a parent or content here.
 * The handlers are the only link between these controls and the rest of the class's logic.
 */
using CyUSB;
using System.Printing;
using System.Printing.Interop;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Xps;
using System.Windows.Threading;
using System.IO.Ports;
using System.Diagnostics.Contracts;

namespace DorroVex
{
    public partial class mixedSignal : Window
    {
        /// <summary>
        /// Set to this window itself at the start of InitializeComponent, so the Closed and Loaded
        /// subscriptions made through it attach to this window's own events.
        /// </summary>
        internal mixedSignal logic;
        internal Grid mainGrid;
        internal StackPanel stackPanelCh1;
        internal StackPanel stackPanelTimeDiv;
        internal Button buttonVoltageLess;
        internal Label ch2_volt_div;
        internal Button buttonVoltageMore;
        internal StackPanel stackPanelTimeMeasure;
        internal Button buttonAC;
        internal Button buttonDC;
        internal Button buttonCh11XProbe;
        internal Button buttonCh110XProbe;
        internal Label labelCh1Probe;
        internal Border border2;
        internal Border border6;
        internal Border border3;
        /// <summary>
        /// Created once in InitializeComponent along with mp and mm, and kept for the window's
        /// lifetime; nothing here subscribes to their events.
        /// </summary>
        internal mixedSignalStateList lsl;
        internal Border miniBufferBorder;
        internal Label labelMemory;
        internal Label LabelMiniTrigger;
        internal Label LabelMiniRef;
        internal Label labelBufferPosition;
        internal Border borderMiniTrigger;
        internal Border borderMiniRef;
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
        /// Its scroll handler is attached with AddHandler on the routed
        /// ScrollViewer.ScrollChangedEvent, because ListBox has no ScrollChanged CLR event. The
        /// event bubbles up from the list box's inner ScrollViewer, so
        /// listBoxAtTheRight_ScrollChanged receives it.
        /// </summary>
        internal ListBox listBoxAtTheRight;
        internal StackPanel stackPannelClockrate;
        internal StackPanel stackPannelClockRateTextBox;
        internal TextBox textBoxClockrate;
        internal StackPanel stackPannelExternalClockrate;
        internal StackPanel stackPannelExternalClockRateTextBox;
        internal TextBox textBoxExternalClockrate;
        internal Grid plotterGrid;
        internal mixedSignalPlotter mp;
        internal mixedSignalMouse mm;
        internal Label labelSpan;
        internal Button buttonSynchronized;
        internal Button buttonAsynchronized;
        internal Label labelTrig;
        internal StackPanel stackPanelListBoxes;
        /// <summary>
        /// Each of the nine list boxes from here down to listBoxValueAtT2 gets its own routed
        /// ScrollChanged handler and SelectionChanged handler. Only listBoxChannels and
        /// listBoxChannelNames also handle MouseLeave.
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
        internal Label labelClockChannel;
        internal Label labelClockSignal;
        internal Label labelClockStatus;
        internal Label labelClockTriggerPatternA;
        internal Label labelClockTriggerPatternEdgeA;
        internal Label labelClockValueAtRef;
        internal Label labelClockValueAtTrigger;
        internal Label labelClockValueAtT1;
        internal Label labelClockValueAtT2;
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
        internal MenuItem menuChID;
        internal MenuItem menuMarker1;
        internal MenuItem menuMarker2;
        internal MenuItem MenuMarkerA;
        internal MenuItem menuPatternA;
        internal MenuItem menuTriggerEdgeA;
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
        /// Its first two items are created inline and never stored in fields. They are added in
        /// order, with MenuItem_Click_3 first and MenuItem_Click_1 second, and the editor menu
        /// repeats this same order.
        /// </summary>
        internal Menu chOptionMenu;
        /// <summary>
        /// Shares menuAddInterpreter_Click with EditormenuAddInterpreter, so a change to that
        /// handler affects both menus.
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
        internal Label labelTimeDiv;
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
        internal StackPanel stackPanelUtilityButtons;
        internal Button resetBotton;
        internal Button buttonStateWaveform;
        /// <summary>
        /// The only interactive control created here that gets no event subscription.
        /// </summary>
        internal ComboBox comboBoxLogic;
        internal Button buttonSavePlot;
        internal Button buttonRecallPlot;
        internal Button saveSettings;
        internal Button buttonRecallSettings;
        internal Button buttonPrint;
        internal Button buttonHelp;
        internal StackPanel stackPanelTrigger;
        internal Button buttonAuto;
        internal Button buttonNormal;
        internal Button buttonSingle;
        internal Label labelIsTriggered;
        internal Border borderTitleBar;
        internal StackPanel stackPanelresizingTheWindow;
        internal System.Windows.Controls.Image imageIcon;
        internal Label labelModelNumber;
        internal Label labelTime;
        internal Button buttonMinimize;
        internal Button buttonXout;
        internal Button buttomSignalEditor;
        /// <summary>
        /// Mirrors chOptionMenu with the same MenuItem_Click_3 and MenuItem_Click_1 handlers in the
        /// same order, so both menus run the same code.
        /// </summary>
        internal Menu EditorchOptionMenu;
        internal MenuItem EditormenuAddInterpreter;

        /// <summary>
        /// Set to true before any control is built. A repeated InitializeComponent call then
        /// returns at once instead of replacing every control and subscribing each handler a second
        /// time, which would make every handler run twice per event.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Order matters only for mainGrid, which must exist before it is assigned to Content.
        /// Every other control is independent here: each one is created and then its events are
        /// wired straight away, so a handler is subscribed only to the instance stored in its
        /// field.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            logic = this;
            logic.Closed += mixedSignal_Closed;
            logic.Loaded += mixedSignal_Loaded;

            mainGrid = new Grid();
            mainGrid.MouseLeftButtonDown += mainGrid_MouseLeftButtonDown;
            Content = mainGrid;

            stackPanelCh1 = new StackPanel();
            stackPanelTimeDiv = new StackPanel();

            buttonVoltageLess = new Button();
            buttonVoltageLess.Click += buttonVoltageLess_Click;
            ch2_volt_div = new Label();
            buttonVoltageMore = new Button();
            buttonVoltageMore.Click += buttonVoltageMore_Click;

            stackPanelTimeMeasure = new StackPanel();
            buttonAC = new Button();
            buttonAC.Click += buttonAC_Click;
            buttonDC = new Button();
            buttonDC.Click += buttonDC_Click;
            buttonCh11XProbe = new Button();
            buttonCh11XProbe.Click += buttonCh11XProbe_Click;
            buttonCh110XProbe = new Button();
            buttonCh110XProbe.Click += buttonCh110XProbe_Click;
            labelCh1Probe = new Label();

            border2 = new Border();
            border6 = new Border();
            border3 = new Border();
            lsl = new mixedSignalStateList();
            miniBufferBorder = new Border();

            labelMemory = new Label();
            labelMemory.MouseMove += labelMemory_MouseMove;
            labelMemory.MouseEnter += labelMemory_MouseEnter;
            labelMemory.MouseLeave += labelMemory_MouseLeave;
            labelMemory.MouseLeftButtonDown += labelMemory_MouseLeftButtonDown;
            labelMemory.MouseLeftButtonUp += labelMemory_MouseLeftButtonUp;

            LabelMiniTrigger = new Label();
            LabelMiniRef = new Label();
            labelBufferPosition = new Label();
            borderMiniTrigger = new Border();
            borderMiniRef = new Border();
            stackPanelListBoxLabels = new StackPanel();

            labelClockChannelHeading = new Label();
            labelClockChannelHeading.MouseRightButtonDown += labelClockChannelHeading_MouseRightButtonDown;
            labelClockSignalHeading = new Label();
            labelClockSignalHeading.MouseRightButtonDown += labelClockSignalHeading_MouseRightButtonDown;
            labelClockStatusHeading = new Label();
            labelClockStatusHeading.MouseRightButtonDown += labelClockStatusHeading_MouseRightButtonDown;
            labelClockTriggerPatternAHeading = new Label();
            labelClockTriggerPatternAHeading.MouseRightButtonDown += labelClockTriggerPatternAHeading_MouseRightButtonDown;
            labelClockTriggerPatternEdgeAHeading = new Label();
            labelClockTriggerPatternEdgeAHeading.MouseRightButtonDown += labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown;
            labelClockValueAtRefHeading = new Label();
            labelClockValueAtRefHeading.MouseRightButtonDown += labelClockValueAtRefHeading_MouseRightButtonDown;
            labelClockValueAtTriggerHeading = new Label();
            labelClockValueAtTriggerHeading.MouseRightButtonDown += labelClockValueAtTriggerHeading_MouseRightButtonDown;
            labelClockValueAtT1Heading = new Label();
            labelClockValueAtT1Heading.MouseRightButtonDown += labelClockValueAtT1Heading_MouseRightButtonDown;
            labelClockValueAtT2Heading = new Label();
            labelClockValueAtT2Heading.MouseRightButtonDown += labelClockValueAtT2Heading_MouseRightButtonDown;

            listBoxAtTheRight = new ListBox();
            listBoxAtTheRight.SelectionChanged += listBoxAtTheRight_SelectionChanged;
            listBoxAtTheRight.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxAtTheRight_ScrollChanged));

            stackPannelClockrate = new StackPanel();
            stackPannelClockRateTextBox = new StackPanel();
            textBoxClockrate = new TextBox();
            textBoxClockrate.TextChanged += textBoxClockrate_TextChanged;
            textBoxClockrate.KeyDown += textBoxClockrate_KeyDown;

            stackPannelExternalClockrate = new StackPanel();
            stackPannelExternalClockRateTextBox = new StackPanel();
            textBoxExternalClockrate = new TextBox();
            textBoxExternalClockrate.TextChanged += textBoxExternalClockrate_TextChanged;
            textBoxExternalClockrate.KeyDown += textBoxExternalClockrate_KeyDown;

            plotterGrid = new Grid();
            plotterGrid.MouseLeftButtonDown += plotterGrid_MouseLeftButtonDown;
            plotterGrid.MouseRightButtonDown += plotterGrid_MouseRightButtonDown;
            mp = new mixedSignalPlotter();
            mm = new mixedSignalMouse();
            labelSpan = new Label();

            buttonSynchronized = new Button();
            buttonSynchronized.Click += buttonSynchronized_Click;
            buttonAsynchronized = new Button();
            buttonAsynchronized.Click += buttonAsynchronized_Click;
            labelTrig = new Label();
            stackPanelListBoxes = new StackPanel();

            listBoxChannels = new ListBox();
            listBoxChannels.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannels_ScrollChanged));
            listBoxChannels.SelectionChanged += listBoxChannels_SelectionChanged;
            listBoxChannels.MouseLeave += listBoxChannels_MouseLeave;

            listBoxChannelNames = new ListBox();
            listBoxChannelNames.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelNames_ScrollChanged));
            listBoxChannelNames.SelectionChanged += listBoxChannelNames_SelectionChanged;
            listBoxChannelNames.MouseLeave += listBoxChannelNames_MouseLeave;

            listBoxChannelStatus = new ListBox();
            listBoxChannelStatus.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelStatus_ScrollChanged));
            listBoxChannelStatus.SelectionChanged += listBoxChannelStatus_SelectionChanged;

            listBoxChannelTriggerPatternA = new ListBox();
            listBoxChannelTriggerPatternA.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelTriggerPatternA_ScrollChanged));
            listBoxChannelTriggerPatternA.SelectionChanged += listBoxChannelTriggerPatternA_SelectionChanged;

            listBoxChannelTriggerPatternEdgeA = new ListBox();
            listBoxChannelTriggerPatternEdgeA.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelTriggerPatternEdgeA_ScrollChanged));
            listBoxChannelTriggerPatternEdgeA.SelectionChanged += listBoxChannelTriggerPatternEdgeA_SelectionChanged;

            listBoxValueAtRef = new ListBox();
            listBoxValueAtRef.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtRef_ScrollChanged));
            listBoxValueAtRef.SelectionChanged += listBoxValueAtRef_SelectionChanged;

            listBoxValueAtTrigger = new ListBox();
            listBoxValueAtTrigger.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtTrigger_ScrollChanged));
            listBoxValueAtTrigger.SelectionChanged += listBoxValueAtTrigger_SelectionChanged;

            listBoxValueAtT1 = new ListBox();
            listBoxValueAtT1.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtT1_ScrollChanged));
            listBoxValueAtT1.SelectionChanged += listBoxValueAtT1_SelectionChanged;

            listBoxValueAtT2 = new ListBox();
            listBoxValueAtT2.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtT2_ScrollChanged));
            listBoxValueAtT2.SelectionChanged += listBoxValueAtT2_SelectionChanged;

            stackPanelCk = new StackPanel();
            labelClockChannel = new Label();
            labelClockSignal = new Label();
            labelClockSignal.MouseRightButtonDown += labelClockSignal_MouseRightButtonDown;
            labelClockStatus = new Label();
            labelClockTriggerPatternA = new Label();
            labelClockTriggerPatternEdgeA = new Label();
            labelClockValueAtRef = new Label();
            labelClockValueAtTrigger = new Label();
            labelClockValueAtT1 = new Label();
            labelClockValueAtT2 = new Label();

            borderLabel = new Border();
            borderScreen = new Border();
            borderListBoxes = new Border();

            dataFormatMenu = new Menu();
            dataFormatMenu.MouseLeave += dataFormatMenu_MouseLeave;
            dataFormatMenu.MouseEnter += dataFormatMenu_MouseEnter;
            analogOption = new MenuItem();
            analogOption.Click += analogOption_Click;
            binaryOption = new MenuItem();
            binaryOption.Click += binaryOption_Click;
            HexlOption = new MenuItem();
            HexlOption.Click += HexlOption_Click;
            DecimalOption = new MenuItem();
            DecimalOption.Click += DecimalOption_Click;
            ASCOption = new MenuItem();
            ASCOption.Click += ASCOption_Click;
            octalOption = new MenuItem();
            octalOption.Click += octalOption_Click;
            HTMLOption = new MenuItem();
            HTMLOption.Click += HTMLOption_Click;
            twosComplimentOption = new MenuItem();
            twosComplimentOption.Click += twosComplimentOption_Click;
            MSBMSBption = new MenuItem();
            MSBMSBption.Click += MSBMSBption_Click;
            MSBLSBOption = new MenuItem();
            MSBLSBOption.Click += MSBLSBOption_Click;

            columnMenu = new Menu();
            columnMenu.MouseEnter += columnMenu_MouseEnter;
            columnMenu.MouseLeave += columnMenu_MouseLeave;
            menuChID = new MenuItem();
            menuChID.Click += menuChID_Click;
            menuMarker1 = new MenuItem();
            menuMarker1.Click += menuMarker1_Click;
            menuMarker2 = new MenuItem();
            menuMarker2.Click += menuMarker2_Click;
            MenuMarkerA = new MenuItem();
            MenuMarkerA.Click += MenuMarkerA_Click;
            menuPatternA = new MenuItem();
            menuPatternA.Click += menuPatternA_Click;
            menuTriggerEdgeA = new MenuItem();
            menuTriggerEdgeA.Click += menuTriggerEdgeA_Click;

            stackPanelTimelabels = new StackPanel();
            labelOffsetTime = new Label();
            labelTime1 = new Label();
            labelTime2 = new Label();
            labelTime3 = new Label();
            labelTime4 = new Label();
            labelTime5 = new Label();
            labelTime6 = new Label();
            labelTime7 = new Label();
            labelTime8 = new Label();
            labelTime9 = new Label();

            chOptionMenu = new Menu();
            chOptionMenu.MouseLeave += chOptionMenu_MouseLeave;
            chOptionMenu.MouseEnter += chOptionMenu_MouseEnter;
            MenuItem chOptionItem3 = new MenuItem();
            chOptionItem3.Click += MenuItem_Click_3;
            chOptionMenu.Items.Add(chOptionItem3);
            MenuItem chOptionItem1 = new MenuItem();
            chOptionItem1.Click += MenuItem_Click_1;
            chOptionMenu.Items.Add(chOptionItem1);
            menuAddInterpreter = new MenuItem();
            menuAddInterpreter.Click += menuAddInterpreter_Click;
            menuRename = new MenuItem();
            menuRename.Click += menuRename_Click;
            RemoveCh = new MenuItem();
            RemoveCh.Click += RemoveCh_Click;
            menuColor = new MenuItem();
            menuColor.Click += menuColor_Click;
            dataFormat = new MenuItem();
            dataFormat.Click += dataFormat_Click;
            MSBOnTopption = new MenuItem();
            MSBOnTopption.Click += MSBOnTopption_Click;
            LSBOnTopOption = new MenuItem();
            LSBOnTopOption.Click += LSBOnTopOption_Click;
            menuAddColumn = new MenuItem();
            menuAddColumn.Click += menuAddColumn_Click;
            menuSignalColumnOnly = new MenuItem();
            menuSignalColumnOnly.Click += menuSignalColumnOnly_Click;
            menuRemoveAll = new MenuItem();
            menuRemoveAll.Click += menuRemoveAll_Click;
            menuExpandAll = new MenuItem();
            menuExpandAll.Click += menuExpandAll_Click;
            menuCollapseAll = new MenuItem();
            menuCollapseAll.Click += menuCollapseAll_Click;

            removeAndAddColumnsMenu = new Menu();
            removeAndAddColumnsMenu.MouseLeave += removeAndAddColumnsMenu_MouseLeave;
            removeTheColumn = new MenuItem();
            removeTheColumn.Click += removeTheColumn_Click;
            addExtraColumns = new MenuItem();
            addExtraColumns.Click += addExtraColumns_Click;

            plotterMenu = new Menu();
            plotterMenu.MouseLeave += plotterMenu_MouseLeave;
            menuTrigMarker = new MenuItem();
            menuTrigMarker.Click += menuTrigMarker_Click;
            menuMarkers1and2 = new MenuItem();
            menuMarkers1and2.Click += menuMarkers1and2_Click;
            MenuMarkerRef = new MenuItem();
            MenuMarkerRef.Click += MenuMarkerRef_Click;
            menuShowTime = new MenuItem();
            menuShowTime.Click += menuShowTime_Click;
            menuShowsamples = new MenuItem();
            menuShowsamples.Click += menuShowsamples_Click;
            goTTrigger = new MenuItem();
            goTTrigger.Click += goTTrigger_Click;
            goToReference = new MenuItem();
            goToReference.Click += goToReference_Click;

            border1 = new Border();
            labelTimeDiv = new Label();
            labelSampleRate = new Label();
            buttonGoToThebeginningOfTheMemory = new Button();
            buttonGoToThebeginningOfTheMemory.Click += buttonGoToThebeginningOfTheMemory_Click;
            buttonGoToTheEndOfTheMemory = new Button();
            buttonGoToTheEndOfTheMemory.Click += buttonGoToTheEndOfTheMemory_Click;

            stackPanel1 = new StackPanel();
            buttonHome = new Button();
            buttonHome.Click += buttonHome_Click;
            buttonPersist = new Button();
            buttonPersist.Click += buttonPersist_Click;
            stop = new Button();
            stop.Click += stop_Click;
            zoomPlus = new Button();
            zoomPlus.Click += zoomPlus_Click;
            zoomMinus = new Button();
            zoomMinus.Click += zoomMinus_Click;
            nextRisingEdge = new Button();
            nextRisingEdge.Click += nextRisingEdge_Click;
            nextFallingEdge = new Button();
            nextFallingEdge.Click += nextFallingEdge_Click;
            goToTrigger = new Button();
            goToTrigger.Click += goToTrigger_Click;
            lastRisingEdge = new Button();
            lastRisingEdge.Click += lastRisingEdge_Click;
            lastFallingEdge = new Button();
            lastFallingEdge.Click += lastFallingEdge_Click;
            buttonSamplesOrTime = new Button();
            buttonSamplesOrTime.Click += buttonSamplesOrTime_Click;

            border4 = new Border();
            border5 = new Border();
            stackPanelUtilityButtons = new StackPanel();
            resetBotton = new Button();
            resetBotton.Click += resetBotton_Click;
            buttonStateWaveform = new Button();
            buttonStateWaveform.Click += buttonStateWaveform_Click;
            comboBoxLogic = new ComboBox();
            buttonSavePlot = new Button();
            buttonSavePlot.Click += buttonSavePlot_Click;
            buttonRecallPlot = new Button();
            buttonRecallPlot.Click += buttonRecallPlot_Click;
            saveSettings = new Button();
            saveSettings.Click += saveSettings_Click;
            buttonRecallSettings = new Button();
            buttonRecallSettings.Click += buttonRecallSettings_Click;
            buttonPrint = new Button();
            buttonPrint.Click += buttonPrint_Click;
            buttonHelp = new Button();
            buttonHelp.Click += buttonHelp_Click;

            stackPanelTrigger = new StackPanel();
            buttonAuto = new Button();
            buttonAuto.Click += buttonAuto_Click;
            buttonNormal = new Button();
            buttonNormal.Click += buttonNormal_Click;
            buttonSingle = new Button();
            buttonSingle.Click += buttonSingle_Click;
            labelIsTriggered = new Label();

            borderTitleBar = new Border();
            borderTitleBar.MouseMove += borderTitleBar_MouseMove;
            stackPanelresizingTheWindow = new StackPanel();
            imageIcon = new System.Windows.Controls.Image();
            labelModelNumber = new Label();
            labelTime = new Label();
            buttonMinimize = new Button();
            buttonMinimize.Click += buttonMinimize_Click;
            buttonXout = new Button();
            buttonXout.Click += buttonXout_Click;
            buttomSignalEditor = new Button();
            buttomSignalEditor.Click += buttomSignalEditor_Click;

            EditorchOptionMenu = new Menu();
            EditorchOptionMenu.MouseLeave += EditorchOptionMenu_MouseLeave;
            EditorchOptionMenu.MouseEnter += EditorchOptionMenu_MouseEnter;
            MenuItem editorChOptionItem3 = new MenuItem();
            editorChOptionItem3.Click += MenuItem_Click_3;
            EditorchOptionMenu.Items.Add(editorChOptionItem3);
            MenuItem editorChOptionItem1 = new MenuItem();
            editorChOptionItem1.Click += MenuItem_Click_1;
            EditorchOptionMenu.Items.Add(editorChOptionItem1);
            EditormenuAddInterpreter = new MenuItem();
            EditormenuAddInterpreter.Click += menuAddInterpreter_Click;
        }
    }
}
