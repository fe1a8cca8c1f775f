using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace DorroVex
{
    public partial class PatternGenerator : Window, IComponentConnector, IStyleConnector
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            int num = connectionId;
            switch (num)
            {
                case 1:
                {
                    pattern = (PatternGenerator)target;
                    pattern.SizeChanged += pattern_SizeChanged;
                    pattern.Closed += pattern_Closed;
                    pattern.Loaded += pattern_Loaded;
                    return;
                }
                case 2:
                {
                    mainGrid = (Grid)target;
                    mainGrid.MouseLeftButtonDown += mainGrid_MouseLeftButtonDown;
                    return;
                }
                case 3:
                {
                    borderTitleBar = (Border)target;
                    borderTitleBar.MouseMove += borderTitleBar_MouseMove;
                    return;
                }
                case 4:
                {
                    stackPanelresizingTheWindow = (StackPanel)target;
                    return;
                }
                case 5:
                {
                    imageIcon = (Image)target;
                    return;
                }
                case 6:
                {
                    labelModelNumber = (Label)target;
                    return;
                }
                case 7:
                {
                    labelTime = (Label)target;
                    return;
                }
                case 8:
                {
                    buttonMinimize = (Button)target;
                    buttonMinimize.Click += buttonMinimize_Click;
                    return;
                }
                case 9:
                {
                    buttonMaximize = (Button)target;
                    buttonMaximize.Click += buttonMaximize_Click;
                    return;
                }
                case 10:
                {
                    buttonXout = (Button)target;
                    buttonXout.Click += buttonXout_Click;
                    return;
                }
                case 11:
                {
                    borderLabel = (Border)target;
                    return;
                }
                case 12:
                {
                    borderScreen = (Border)target;
                    return;
                }
                case 13:
                {
                    plotterGrid = (Grid)target;
                    plotterGrid.MouseLeftButtonDown += plotterGrid_MouseLeftButtonDown;
                    plotterGrid.MouseLeftButtonUp += plotterGrid_MouseLeftButtonUp;
                    plotterGrid.MouseRightButtonDown += plotterGrid_MouseRightButtonDown;
                    plotterGrid.MouseLeave += plotterGrid_MouseLeave;
                    plotterGrid.MouseRightButtonUp += plotterGrid_MouseRightButtonUp;
                    plotterGrid.MouseMove += plotterGrid_MouseMove;
                    return;
                }
                case 14:
                {
                    pp = (patternPlotter)target;
                    return;
                }
                case 15:
                {
                    m = (patternGeneratorrMouse)target;
                    return;
                }
                case 16:
                {
                    plsl = (PatterngeneratorStateList)target;
                    return;
                }
                case 17:
                {
                    border5 = (Border)target;
                    return;
                }
                case 18:
                {
                    border2 = (Border)target;
                    return;
                }
                case 19:
                {
                    border3 = (Border)target;
                    return;
                }
                case 20:
                {
                    miniBufferBorder = (Border)target;
                    return;
                }
                case 21:
                {
                    labelMemory = (Label)target;
                    labelMemory.MouseMove += labelMemory_MouseMove;
                    labelMemory.MouseEnter += labelMemory_MouseEnter;
                    labelMemory.MouseLeave += labelMemory_MouseLeave;
                    labelMemory.MouseLeftButtonDown += labelMemory_MouseLeftButtonDown;
                    labelMemory.MouseLeftButtonUp += labelMemory_MouseLeftButtonUp;
                    return;
                }
                case 22:
                {
                    LabelMiniRef = (Label)target;
                    return;
                }
                case 23:
                {
                    labelBufferPosition = (Label)target;
                    return;
                }
                case 24:
                {
                    borderMiniRef = (Border)target;
                    return;
                }
                case 25:
                {
                    stackPanelListBoxLabels = (StackPanel)target;
                    return;
                }
                case 26:
                {
                    labelClockChannelHeading = (Label)target;
                    labelClockChannelHeading.MouseRightButtonDown += labelClockChannelHeading_MouseRightButtonDown;
                    return;
                }
                case 27:
                {
                    labelClockSignalHeading = (Label)target;
                    labelClockSignalHeading.MouseRightButtonDown += labelClockSignalHeading_MouseRightButtonDown;
                    return;
                }
                case 28:
                {
                    labelClockStatusHeading = (Label)target;
                    labelClockStatusHeading.MouseRightButtonDown += labelClockStatusHeading_MouseRightButtonDown;
                    return;
                }
                case 29:
                {
                    labelClockTriggerPatternAHeading = (Label)target;
                    labelClockTriggerPatternAHeading.MouseRightButtonDown += labelClockTriggerPatternAHeading_MouseRightButtonDown;
                    return;
                }
                case 30:
                {
                    labelClockTriggerPatternEdgeAHeading = (Label)target;
                    labelClockTriggerPatternEdgeAHeading.MouseRightButtonDown += labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown;
                    return;
                }
                case 31:
                {
                    labelClockValueAtRefHeading = (Label)target;
                    labelClockValueAtRefHeading.MouseRightButtonDown += labelClockValueAtRefHeading_MouseRightButtonDown;
                    return;
                }
                case 32:
                {
                    labelClockValueAtTriggerHeading = (Label)target;
                    labelClockValueAtTriggerHeading.MouseRightButtonDown += labelClockValueAtTriggerHeading_MouseRightButtonDown;
                    return;
                }
                case 33:
                {
                    labelClockValueAtT1Heading = (Label)target;
                    labelClockValueAtT1Heading.MouseRightButtonDown += labelClockValueAtT1Heading_MouseRightButtonDown;
                    return;
                }
                case 34:
                {
                    labelClockValueAtT2Heading = (Label)target;
                    labelClockValueAtT2Heading.MouseRightButtonDown += labelClockValueAtT2Heading_MouseRightButtonDown;
                    return;
                }
                case 35:
                {
                    listBoxAtTheRight = (ListBox)target;
                    listBoxAtTheRight.SelectionChanged += listBoxAtTheRight_SelectionChanged;
                    listBoxAtTheRight.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxAtTheRight_ScrollChanged));
                    return;
                }
                case 37:
                {
                    stackPannelClockrate = (StackPanel)target;
                    return;
                }
                case 38:
                {
                    stackPannelClockRateTextBox = (StackPanel)target;
                    return;
                }
                case 39:
                {
                    textBoxClockrate = (TextBox)target;
                    textBoxClockrate.TextChanged += textBoxClockrate_TextChanged;
                    textBoxClockrate.KeyDown += textBoxClockrate_KeyDown;
                    return;
                }
                case 40:
                {
                    stackPannelExternalClockrate = (StackPanel)target;
                    return;
                }
                case 41:
                {
                    stackPannelExternalClockRateTextBox = (StackPanel)target;
                    return;
                }
                case 42:
                {
                    textBoxExternalClockrate = (TextBox)target;
                    textBoxExternalClockrate.TextChanged += textBoxExternalClockrate_TextChanged;
                    textBoxExternalClockrate.KeyDown += textBoxExternalClockrate_KeyDown;
                    return;
                }
                case 43:
                {
                    buttonSynchronized = (Button)target;
                    buttonSynchronized.Click += buttonSynchronized_Click;
                    return;
                }
                case 44:
                {
                    buttonAsynchronized = (Button)target;
                    buttonAsynchronized.Click += buttonAsynchronized_Click;
                    return;
                }
                case 45:
                {
                    buttonInvertClock = (Button)target;
                    buttonInvertClock.Click += buttonInvertClock_Click;
                    return;
                }
                case 46:
                {
                    stackPanelListBoxes = (StackPanel)target;
                    return;
                }
                case 47:
                {
                    listBoxChannels = (ListBox)target;
                    listBoxChannels.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannels_ScrollChanged));
                    listBoxChannels.SelectionChanged += listBoxChannels_SelectionChanged;
                    listBoxChannels.MouseLeave += listBoxChannels_MouseLeave;
                    return;
                }
                case 49:
                {
                    listBoxChannelNames = (ListBox)target;
                    listBoxChannelNames.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelNames_ScrollChanged));
                    listBoxChannelNames.SelectionChanged += listBoxChannelNames_SelectionChanged;
                    listBoxChannelNames.MouseLeave += listBoxChannelNames_MouseLeave;
                    return;
                }
                case 51:
                {
                    listBoxChannelStatus = (ListBox)target;
                    listBoxChannelStatus.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelStatus_ScrollChanged));
                    listBoxChannelStatus.SelectionChanged += listBoxChannelStatus_SelectionChanged;
                    return;
                }
                case 53:
                {
                    listBoxChannelTriggerPatternA = (ListBox)target;
                    listBoxChannelTriggerPatternA.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelTriggerPatternA_ScrollChanged));
                    listBoxChannelTriggerPatternA.SelectionChanged += listBoxChannelTriggerPatternA_SelectionChanged;
                    return;
                }
                case 55:
                {
                    listBoxChannelTriggerPatternEdgeA = (ListBox)target;
                    listBoxChannelTriggerPatternEdgeA.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxChannelTriggerPatternEdgeA_ScrollChanged));
                    listBoxChannelTriggerPatternEdgeA.SelectionChanged += listBoxChannelTriggerPatternEdgeA_SelectionChanged;
                    return;
                }
                case 57:
                {
                    listBoxValueAtRef = (ListBox)target;
                    listBoxValueAtRef.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtRef_ScrollChanged));
                    listBoxValueAtRef.SelectionChanged += listBoxValueAtRef_SelectionChanged;
                    return;
                }
                case 59:
                {
                    listBoxValueAtTrigger = (ListBox)target;
                    listBoxValueAtTrigger.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtTrigger_ScrollChanged));
                    listBoxValueAtTrigger.SelectionChanged += listBoxValueAtTrigger_SelectionChanged;
                    return;
                }
                case 61:
                {
                    listBoxValueAtT1 = (ListBox)target;
                    listBoxValueAtT1.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtT1_ScrollChanged));
                    listBoxValueAtT1.SelectionChanged += listBoxValueAtT1_SelectionChanged;
                    return;
                }
                case 63:
                {
                    listBoxValueAtT2 = (ListBox)target;
                    listBoxValueAtT2.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBoxValueAtT2_ScrollChanged));
                    listBoxValueAtT2.SelectionChanged += listBoxValueAtT2_SelectionChanged;
                    return;
                }
                case 65:
                {
                    stackPanelCk = (StackPanel)target;
                    return;
                }
                case 66:
                {
                    labelClockChannel = (Label)target;
                    return;
                }
                case 67:
                {
                    labelClockSignal = (Label)target;
                    labelClockSignal.MouseRightButtonDown += labelClockSignal_MouseRightButtonDown;
                    return;
                }
                case 68:
                {
                    labelClockStatus = (Label)target;
                    return;
                }
                case 69:
                {
                    labelClockTriggerPatternA = (Label)target;
                    return;
                }
                case 70:
                {
                    labelClockTriggerPatternEdgeA = (Label)target;
                    return;
                }
                case 71:
                {
                    labelClockValueAtRef = (Label)target;
                    return;
                }
                case 72:
                {
                    labelClockValueAtTrigger = (Label)target;
                    return;
                }
                case 73:
                {
                    labelClockValueAtT1 = (Label)target;
                    return;
                }
                case 74:
                {
                    labelClockValueAtT2 = (Label)target;
                    return;
                }
                case 75:
                {
                    stackPanelUtilityButtons = (StackPanel)target;
                    return;
                }
                case 76:
                {
                    resetBotton = (Button)target;
                    resetBotton.Click += resetBotton_Click;
                    return;
                }
                case 77:
                {
                    buttonStateWaveform = (Button)target;
                    buttonStateWaveform.Click += buttonStateWaveform_Click;
                    return;
                }
                case 78:
                {
                    buttonSavePlot = (Button)target;
                    buttonSavePlot.Click += buttonSavePlot_Click;
                    return;
                }
                case 79:
                {
                    buttonRecallPlot = (Button)target;
                    buttonRecallPlot.Click += buttonRecallPlot_Click;
                    return;
                }
                case 80:
                {
                    saveSettings = (Button)target;
                    saveSettings.Click += saveSettings_Click;
                    return;
                }
                case 81:
                {
                    buttonRecallSettings = (Button)target;
                    buttonRecallSettings.Click += buttonRecallSettings_Click;
                    return;
                }
                case 82:
                {
                    buttonPrint = (Button)target;
                    buttonPrint.Click += buttonPrint_Click;
                    return;
                }
                case 83:
                {
                    buttonHelp = (Button)target;
                    buttonHelp.Click += buttonHelp_Click;
                    return;
                }
                case 84:
                {
                    borderListBoxes = (Border)target;
                    return;
                }
                case 85:
                {
                    dataFormatMenu = (Menu)target;
                    dataFormatMenu.MouseLeave += dataFormatMenu_MouseLeave;
                    dataFormatMenu.MouseEnter += dataFormatMenu_MouseEnter;
                    return;
                }
                case 86:
                {
                    analogOption = (MenuItem)target;
                    analogOption.Click += analogOption_Click;
                    return;
                }
                case 87:
                {
                    binaryOption = (MenuItem)target;
                    binaryOption.Click += binaryOption_Click;
                    return;
                }
                case 88:
                {
                    HexlOption = (MenuItem)target;
                    HexlOption.Click += HexlOption_Click;
                    return;
                }
                case 89:
                {
                    DecimalOption = (MenuItem)target;
                    DecimalOption.Click += DecimalOption_Click;
                    return;
                }
                case 90:
                {
                    ASCOption = (MenuItem)target;
                    ASCOption.Click += ASCOption_Click;
                    return;
                }
                case 91:
                {
                    octalOption = (MenuItem)target;
                    octalOption.Click += octalOption_Click;
                    return;
                }
                case 92:
                {
                    HTMLOption = (MenuItem)target;
                    HTMLOption.Click += HTMLOption_Click;
                    return;
                }
                case 93:
                {
                    twosComplimentOption = (MenuItem)target;
                    twosComplimentOption.Click += twosComplimentOption_Click;
                    return;
                }
                case 94:
                {
                    MSBMSBption = (MenuItem)target;
                    MSBMSBption.Click += MSBMSBption_Click;
                    return;
                }
                case 95:
                {
                    MSBLSBOption = (MenuItem)target;
                    MSBLSBOption.Click += MSBLSBOption_Click;
                    return;
                }
                case 96:
                {
                    columnMenu = (Menu)target;
                    columnMenu.MouseEnter += columnMenu_MouseEnter;
                    columnMenu.MouseLeave += columnMenu_MouseLeave;
                    return;
                }
                case 97:
                {
                    menuChID = (MenuItem)target;
                    menuChID.Click += menuChID_Click;
                    return;
                }
                case 98:
                {
                    menuMarker1 = (MenuItem)target;
                    menuMarker1.Click += menuMarker1_Click;
                    return;
                }
                case 99:
                {
                    menuMarker2 = (MenuItem)target;
                    menuMarker2.Click += menuMarker2_Click;
                    return;
                }
                case 100:
                {
                    MenuMarkerA = (MenuItem)target;
                    MenuMarkerA.Click += MenuMarkerA_Click;
                    return;
                }
                case 101:
                {
                    stackPanelTimelabels = (StackPanel)target;
                    return;
                }
                case 102:
                {
                    labelOffsetTime = (Label)target;
                    return;
                }
                case 103:
                {
                    labelTime1 = (Label)target;
                    return;
                }
                case 104:
                {
                    labelTime2 = (Label)target;
                    return;
                }
                case 105:
                {
                    labelTime3 = (Label)target;
                    return;
                }
                case 106:
                {
                    labelTime4 = (Label)target;
                    return;
                }
                case 107:
                {
                    labelTime5 = (Label)target;
                    return;
                }
                case 108:
                {
                    labelTime6 = (Label)target;
                    return;
                }
                case 109:
                {
                    labelTime7 = (Label)target;
                    return;
                }
                case 110:
                {
                    labelTime8 = (Label)target;
                    return;
                }
                case 111:
                {
                    labelTime9 = (Label)target;
                    return;
                }
                case 112:
                {
                    chOptionMenu = (Menu)target;
                    chOptionMenu.MouseLeave += chOptionMenu_MouseLeave;
                    chOptionMenu.MouseEnter += chOptionMenu_MouseEnter;
                    return;
                }
                case 113:
                {
                    ((MenuItem)target).Click += MenuItem_Click_3;
                    return;
                }
                case 114:
                {
                    ((MenuItem)target).Click += MenuItem_Click_1;
                    return;
                }
                case 115:
                {
                    menuAddInterpreter = (MenuItem)target;
                    menuAddInterpreter.Click += menuAddInterpreter_Click;
                    return;
                }
                case 116:
                {
                    menuRename = (MenuItem)target;
                    menuRename.Click += menuRename_Click;
                    return;
                }
                case 117:
                {
                    RemoveCh = (MenuItem)target;
                    RemoveCh.Click += RemoveCh_Click;
                    return;
                }
                case 118:
                {
                    menuColor = (MenuItem)target;
                    menuColor.Click += menuColor_Click;
                    return;
                }
                case 119:
                {
                    dataFormat = (MenuItem)target;
                    dataFormat.Click += dataFormat_Click;
                    return;
                }
                case 120:
                {
                    MSBOnTopption = (MenuItem)target;
                    MSBOnTopption.Click += MSBOnTopption_Click;
                    return;
                }
                case 121:
                {
                    LSBOnTopOption = (MenuItem)target;
                    LSBOnTopOption.Click += LSBOnTopOption_Click;
                    return;
                }
                case 122:
                {
                    menuAddColumn = (MenuItem)target;
                    menuAddColumn.Click += menuAddColumn_Click;
                    return;
                }
                case 123:
                {
                    menuSignalColumnOnly = (MenuItem)target;
                    menuSignalColumnOnly.Click += menuSignalColumnOnly_Click;
                    return;
                }
                case 124:
                {
                    menuRemoveAll = (MenuItem)target;
                    menuRemoveAll.Click += menuRemoveAll_Click;
                    return;
                }
                case 125:
                {
                    menuExpandAll = (MenuItem)target;
                    menuExpandAll.Click += menuExpandAll_Click;
                    return;
                }
                case 126:
                {
                    menuCollapseAll = (MenuItem)target;
                    menuCollapseAll.Click += menuCollapseAll_Click;
                    return;
                }
                case 127:
                {
                    removeAndAddColumnsMenu = (Menu)target;
                    removeAndAddColumnsMenu.MouseLeave += removeAndAddColumnsMenu_MouseLeave;
                    return;
                }
                case 128:
                {
                    removeTheColumn = (MenuItem)target;
                    removeTheColumn.Click += removeTheColumn_Click;
                    return;
                }
                case 129:
                {
                    addExtraColumns = (MenuItem)target;
                    addExtraColumns.Click += addExtraColumns_Click;
                    return;
                }
                case 130:
                {
                    plotterMenu = (Menu)target;
                    plotterMenu.MouseLeave += plotterMenu_MouseLeave;
                    return;
                }
                case 131:
                {
                    menuMarkers1and2 = (MenuItem)target;
                    menuMarkers1and2.Click += menuMarkers1and2_Click;
                    return;
                }
                case 132:
                {
                    MenuMarkerRef = (MenuItem)target;
                    MenuMarkerRef.Click += MenuMarkerRef_Click;
                    return;
                }
                case 133:
                {
                    menuShowTime = (MenuItem)target;
                    menuShowTime.Click += menuShowTime_Click;
                    return;
                }
                case 134:
                {
                    menuShowsamples = (MenuItem)target;
                    menuShowsamples.Click += menuShowsamples_Click;
                    return;
                }
                case 135:
                {
                    goToReference = (MenuItem)target;
                    goToReference.Click += goToReference_Click;
                    return;
                }
                case 136:
                {
                    editrMenu = (Menu)target;
                    editrMenu.MouseLeave += editrMenu_MouseLeave;
                    return;
                }
                case 137:
                {
                    menuResetToLow = (MenuItem)target;
                    menuResetToLow.Click += menuResetToLow_Click;
                    return;
                }
                case 138:
                {
                    menuResetToHigh = (MenuItem)target;
                    menuResetToHigh.Click += menuResetToHigh_Click;
                    return;
                }
                case 139:
                {
                    menuCopy = (MenuItem)target;
                    menuCopy.Click += menuCopy_Click;
                    return;
                }
                case 140:
                {
                    menuPaste = (MenuItem)target;
                    menuPaste.Click += menuPaste_Click;
                    return;
                }
                case 141:
                {
                    menuMath = (MenuItem)target;
                    menuMath.Click += menuMath_Click;
                    return;
                }
                case 142:
                {
                    stackPanelMemory = (StackPanel)target;
                    return;
                }
                case 143:
                {
                    labelFrom = (Label)target;
                    return;
                }
                case 144:
                {
                    textBoxInitialMemory = (TextBox)target;
                    textBoxInitialMemory.TextChanged += textBoxInitialMemory_TextChanged;
                    return;
                }
                case 145:
                {
                    labelTo = (Label)target;
                    return;
                }
                case 146:
                {
                    textBoxEndingMemory = (TextBox)target;
                    textBoxEndingMemory.TextChanged += textBoxEndingMemory_TextChanged;
                    return;
                }
                case 147:
                {
                    border1 = (Border)target;
                    return;
                }
                case 148:
                {
                    buttonGoToThebeginningOfTheMemory = (Button)target;
                    buttonGoToThebeginningOfTheMemory.Click += buttonGoToThebeginningOfTheMemory_Click;
                    return;
                }
                case 149:
                {
                    buttonGoToTheEndOfTheMemory = (Button)target;
                    buttonGoToTheEndOfTheMemory.Click += buttonGoToTheEndOfTheMemory_Click;
                    return;
                }
                case 150:
                {
                    stackPanel1 = (StackPanel)target;
                    return;
                }
                case 151:
                {
                    buttonHome = (Button)target;
                    buttonHome.Click += buttonHome_Click;
                    return;
                }
                case 152:
                {
                    zoomPlus = (Button)target;
                    zoomPlus.Click += zoomPlus_Click;
                    return;
                }
                case 153:
                {
                    zoomMinus = (Button)target;
                    zoomMinus.Click += zoomMinus_Click;
                    return;
                }
                case 154:
                {
                    nextRisingEdge = (Button)target;
                    nextRisingEdge.Click += nextRisingEdge_Click;
                    return;
                }
                case 155:
                {
                    nextFallingEdge = (Button)target;
                    nextFallingEdge.Click += nextFallingEdge_Click;
                    return;
                }
                case 156:
                {
                    lastRisingEdge = (Button)target;
                    lastRisingEdge.Click += lastRisingEdge_Click;
                    return;
                }
                case 157:
                {
                    lastFallingEdge = (Button)target;
                    lastFallingEdge.Click += lastFallingEdge_Click;
                    return;
                }
                case 158:
                {
                    buttonSamplesOrTime = (Button)target;
                    buttonSamplesOrTime.Click += buttonSamplesOrTime_Click;
                    return;
                }
                case 159:
                {
                    border4 = (Border)target;
                    return;
                }
                case 160:
                {
                    border6 = (Border)target;
                    return;
                }
                case 161:
                {
                    stackPanelEdit = (StackPanel)target;
                    return;
                }
                case 162:
                {
                    labelEditor = (Label)target;
                    return;
                }
                case 163:
                {
                    buttonEditGroup = (Button)target;
                    buttonEditGroup.Click += buttonEditGroup_Click;
                    return;
                }
                case 164:
                {
                    buttonEdit = (Button)target;
                    buttonEdit.Click += buttonEdit_Click;
                    return;
                }
                case 165:
                {
                    buttonMath = (Button)target;
                    buttonMath.Click += buttonMath_Click;
                    return;
                }
                case 166:
                {
                    buttonLoadDataCapturedByLogicAnalyzer = (Button)target;
                    buttonLoadDataCapturedByLogicAnalyzer.Click += buttonLoadDataCapturedByLogicAnalyzer_Click;
                    return;
                }
                case 167:
                {
                    EditorchOptionMenu = (Menu)target;
                    EditorchOptionMenu.MouseLeave += EditorchOptionMenu_MouseLeave;
                    EditorchOptionMenu.MouseEnter += EditorchOptionMenu_MouseEnter;
                    return;
                }
                case 168:
                {
                    ((MenuItem)target).Click += MenuItem_Click_3;
                    return;
                }
                case 169:
                {
                    ((MenuItem)target).Click += MenuItem_Click_1;
                    return;
                }
                case 170:
                {
                    EditormenuAddInterpreter = (MenuItem)target;
                    EditormenuAddInterpreter.Click += menuAddInterpreter_Click;
                    return;
                }
                case 171:
                {
                    stackPanelUpdateData = (StackPanel)target;
                    return;
                }
                case 172:
                {
                    buttonRunPattern = (Button)target;
                    buttonRunPattern.Click += buttonRunPattern_Click;
                    return;
                }
                case 173:
                {
                    buttonStopPattern = (Button)target;
                    buttonStopPattern.Click += buttonStopPattern_Click;
                    return;
                }
                case 174:
                {
                    buttonUpdateHardware = (Button)target;
                    buttonUpdateHardware.Click += buttonUpdateHardware_Click;
                    return;
                }
                case 175:
                {
                    stackPanelBottomLabels = (StackPanel)target;
                    return;
                }
                case 176:
                {
                    labelSampleRate = (Label)target;
                    return;
                }
                case 177:
                {
                    labelSpan = (Label)target;
                    return;
                }
                case 178:
                {
                    stackPanelCompanyLogo = (StackPanel)target;
                    return;
                }
                case 179:
                {
                    logo = (Image)target;
                    return;
                }
                case 180:
                {
                    stackPanelCompanyName = (StackPanel)target;
                    return;
                }
                case 181:
                {
                    labelCompanyName = (Label)target;
                    return;
                }
                case 182:
                {
                    labelBlackboard = (Label)target;
                    return;
                }
                default:
                {
                    _contentLoaded = true;
                    return;
                }
            }
        }
    }
}
