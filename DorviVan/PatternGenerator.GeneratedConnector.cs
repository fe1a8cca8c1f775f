#pragma warning disable 1591

namespace DorviVan {
    
    
    /// <summary>
    /// PatternGenerator
    /// </summary>
    public partial class PatternGenerator : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFieldsFxCop")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.pattern = ((DorviVan.PatternGenerator)(target));
            this.pattern.Closed += new System.EventHandler(this.pattern_Closed);
            this.pattern.Loaded += new System.Windows.RoutedEventHandler(this.pattern_Loaded);
            return;
            case 2:
            this.mainGrid = ((System.Windows.Controls.Grid)(target));
            this.mainGrid.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.mainGrid_MouseLeftButtonDown);
            return;
            case 3:
            this.border5 = ((System.Windows.Controls.Border)(target));
            return;
            case 4:
            this.border2 = ((System.Windows.Controls.Border)(target));
            return;
            case 5:
            this.border3 = ((System.Windows.Controls.Border)(target));
            return;
            case 6:
            this.plsl = ((DorviVan.PatterngeneratorStateList)(target));
            return;
            case 7:
            this.miniBufferBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 8:
            this.labelMemory = ((System.Windows.Controls.Label)(target));
            
            #line 285 "..\..\PatternGenerator.xaml"
            this.labelMemory.MouseMove += new System.Windows.Input.MouseEventHandler(this.labelMemory_MouseMove);
            
            #line default
            #line hidden
            
            #line 286 "..\..\PatternGenerator.xaml"
            this.labelMemory.MouseEnter += new System.Windows.Input.MouseEventHandler(this.labelMemory_MouseEnter);
            
            #line default
            #line hidden
            
            #line 287 "..\..\PatternGenerator.xaml"
            this.labelMemory.MouseLeave += new System.Windows.Input.MouseEventHandler(this.labelMemory_MouseLeave);
            
            #line default
            #line hidden
            
            #line 288 "..\..\PatternGenerator.xaml"
            this.labelMemory.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelMemory_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 289 "..\..\PatternGenerator.xaml"
            this.labelMemory.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.labelMemory_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 9:
            this.LabelMiniRef = ((System.Windows.Controls.Label)(target));
            return;
            case 10:
            this.labelBufferPosition = ((System.Windows.Controls.Label)(target));
            return;
            case 11:
            this.borderMiniRef = ((System.Windows.Controls.Border)(target));
            return;
            case 12:
            this.stackPanelListBoxLabels = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 13:
            this.labelClockChannelHeading = ((System.Windows.Controls.Label)(target));
            
            #line 312 "..\..\PatternGenerator.xaml"
            this.labelClockChannelHeading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockChannelHeading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 14:
            this.labelClockSignalHeading = ((System.Windows.Controls.Label)(target));
            
            #line 315 "..\..\PatternGenerator.xaml"
            this.labelClockSignalHeading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockSignalHeading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 15:
            this.labelClockStatusHeading = ((System.Windows.Controls.Label)(target));
            
            #line 318 "..\..\PatternGenerator.xaml"
            this.labelClockStatusHeading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockStatusHeading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 16:
            this.labelClockTriggerPatternAHeading = ((System.Windows.Controls.Label)(target));
            
            #line 321 "..\..\PatternGenerator.xaml"
            this.labelClockTriggerPatternAHeading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockTriggerPatternAHeading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 17:
            this.labelClockTriggerPatternEdgeAHeading = ((System.Windows.Controls.Label)(target));
            
            #line 325 "..\..\PatternGenerator.xaml"
            this.labelClockTriggerPatternEdgeAHeading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 18:
            this.labelClockValueAtRefHeading = ((System.Windows.Controls.Label)(target));
            
            #line 327 "..\..\PatternGenerator.xaml"
            this.labelClockValueAtRefHeading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockValueAtRefHeading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 19:
            this.labelClockValueAtTriggerHeading = ((System.Windows.Controls.Label)(target));
            
            #line 330 "..\..\PatternGenerator.xaml"
            this.labelClockValueAtTriggerHeading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockValueAtTriggerHeading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 20:
            this.labelClockValueAtT1Heading = ((System.Windows.Controls.Label)(target));
            
            #line 333 "..\..\PatternGenerator.xaml"
            this.labelClockValueAtT1Heading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockValueAtT1Heading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 21:
            this.labelClockValueAtT2Heading = ((System.Windows.Controls.Label)(target));
            
            #line 336 "..\..\PatternGenerator.xaml"
            this.labelClockValueAtT2Heading.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockValueAtT2Heading_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 22:
            this.listBoxAtTheRight = ((System.Windows.Controls.ListBox)(target));
            
            #line 340 "..\..\PatternGenerator.xaml"
            this.listBoxAtTheRight.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxAtTheRight_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 342 "..\..\PatternGenerator.xaml"
            this.listBoxAtTheRight.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxAtTheRight_ScrollChanged));
            
            #line default
            #line hidden
            return;
            case 24:
            this.stackPannelClockrate = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 25:
            this.stackPannelClockRateTextBox = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 26:
            this.textBoxClockrate = ((System.Windows.Controls.TextBox)(target));
            
            #line 352 "..\..\PatternGenerator.xaml"
            this.textBoxClockrate.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.textBoxClockrate_TextChanged);
            
            #line default
            #line hidden
            
            #line 353 "..\..\PatternGenerator.xaml"
            this.textBoxClockrate.KeyDown += new System.Windows.Input.KeyEventHandler(this.textBoxClockrate_KeyDown);
            
            #line default
            #line hidden
            return;
            case 27:
            this.stackPannelExternalClockrate = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 28:
            this.stackPannelExternalClockRateTextBox = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 29:
            this.textBoxExternalClockrate = ((System.Windows.Controls.TextBox)(target));
            
            #line 358 "..\..\PatternGenerator.xaml"
            this.textBoxExternalClockrate.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.textBoxExternalClockrate_TextChanged);
            
            #line default
            #line hidden
            
            #line 359 "..\..\PatternGenerator.xaml"
            this.textBoxExternalClockrate.KeyDown += new System.Windows.Input.KeyEventHandler(this.textBoxExternalClockrate_KeyDown);
            
            #line default
            #line hidden
            return;
            case 30:
            this.plotterGrid = ((System.Windows.Controls.Grid)(target));
            
            #line 365 "..\..\PatternGenerator.xaml"
            this.plotterGrid.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.plotterGrid_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 366 "..\..\PatternGenerator.xaml"
            this.plotterGrid.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.plotterGrid_MouseLeftButtonUp);
            
            #line default
            #line hidden
            
            #line 367 "..\..\PatternGenerator.xaml"
            this.plotterGrid.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.plotterGrid_MouseRightButtonDown);
            
            #line default
            #line hidden
            
            #line 368 "..\..\PatternGenerator.xaml"
            this.plotterGrid.MouseLeave += new System.Windows.Input.MouseEventHandler(this.plotterGrid_MouseLeave);
            
            #line default
            #line hidden
            
            #line 369 "..\..\PatternGenerator.xaml"
            this.plotterGrid.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.plotterGrid_MouseRightButtonUp);
            
            #line default
            #line hidden
            
            #line 370 "..\..\PatternGenerator.xaml"
            this.plotterGrid.MouseMove += new System.Windows.Input.MouseEventHandler(this.plotterGrid_MouseMove);
            
            #line default
            #line hidden
            return;
            case 31:
            this.pp = ((DorviVan.patternPlotter)(target));
            return;
            case 32:
            this.m = ((DorviVan.patternGeneratorrMouse)(target));
            return;
            case 33:
            this.labelSpan = ((System.Windows.Controls.Label)(target));
            return;
            case 34:
            this.buttonSynchronized = ((System.Windows.Controls.Button)(target));
            
            #line 378 "..\..\PatternGenerator.xaml"
            this.buttonSynchronized.Click += new System.Windows.RoutedEventHandler(this.buttonSynchronized_Click);
            
            #line default
            #line hidden
            return;
            case 35:
            this.buttonAsynchronized = ((System.Windows.Controls.Button)(target));
            
            #line 379 "..\..\PatternGenerator.xaml"
            this.buttonAsynchronized.Click += new System.Windows.RoutedEventHandler(this.buttonAsynchronized_Click);
            
            #line default
            #line hidden
            return;
            case 36:
            this.buttonInvertClock = ((System.Windows.Controls.Button)(target));
            
            #line 380 "..\..\PatternGenerator.xaml"
            this.buttonInvertClock.Click += new System.Windows.RoutedEventHandler(this.buttonInvertClock_Click);
            
            #line default
            #line hidden
            return;
            case 37:
            this.stackPanelListBoxes = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 38:
            this.listBoxChannels = ((System.Windows.Controls.ListBox)(target));
            
            #line 385 "..\..\PatternGenerator.xaml"
            this.listBoxChannels.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxChannels_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 386 "..\..\PatternGenerator.xaml"
            this.listBoxChannels.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxChannels_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 387 "..\..\PatternGenerator.xaml"
            this.listBoxChannels.MouseLeave += new System.Windows.Input.MouseEventHandler(this.listBoxChannels_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 40:
            this.listBoxChannelNames = ((System.Windows.Controls.ListBox)(target));
            
            #line 392 "..\..\PatternGenerator.xaml"
            this.listBoxChannelNames.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxChannelNames_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 393 "..\..\PatternGenerator.xaml"
            this.listBoxChannelNames.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxChannelNames_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 394 "..\..\PatternGenerator.xaml"
            this.listBoxChannelNames.MouseLeave += new System.Windows.Input.MouseEventHandler(this.listBoxChannelNames_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 42:
            this.listBoxChannelStatus = ((System.Windows.Controls.ListBox)(target));
            
            #line 399 "..\..\PatternGenerator.xaml"
            this.listBoxChannelStatus.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxChannelStatus_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 400 "..\..\PatternGenerator.xaml"
            this.listBoxChannelStatus.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxChannelStatus_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 44:
            this.listBoxChannelTriggerPatternA = ((System.Windows.Controls.ListBox)(target));
            
            #line 405 "..\..\PatternGenerator.xaml"
            this.listBoxChannelTriggerPatternA.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxChannelTriggerPatternA_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 406 "..\..\PatternGenerator.xaml"
            this.listBoxChannelTriggerPatternA.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxChannelTriggerPatternA_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 46:
            this.listBoxChannelTriggerPatternEdgeA = ((System.Windows.Controls.ListBox)(target));
            
            #line 411 "..\..\PatternGenerator.xaml"
            this.listBoxChannelTriggerPatternEdgeA.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxChannelTriggerPatternEdgeA_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 412 "..\..\PatternGenerator.xaml"
            this.listBoxChannelTriggerPatternEdgeA.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxChannelTriggerPatternEdgeA_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 48:
            this.listBoxValueAtRef = ((System.Windows.Controls.ListBox)(target));
            
            #line 416 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtRef.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxValueAtRef_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 417 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtRef.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxValueAtRef_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 50:
            this.listBoxValueAtTrigger = ((System.Windows.Controls.ListBox)(target));
            
            #line 425 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtTrigger.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxValueAtTrigger_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 426 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtTrigger.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxValueAtTrigger_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 52:
            this.listBoxValueAtT1 = ((System.Windows.Controls.ListBox)(target));
            
            #line 433 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtT1.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxValueAtT1_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 434 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtT1.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxValueAtT1_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 54:
            this.listBoxValueAtT2 = ((System.Windows.Controls.ListBox)(target));
            
            #line 444 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtT2.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new System.Windows.Controls.ScrollChangedEventHandler(this.listBoxValueAtT2_ScrollChanged));
            
            #line default
            #line hidden
            
            #line 445 "..\..\PatternGenerator.xaml"
            this.listBoxValueAtT2.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxValueAtT2_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 56:
            this.stackPanelCk = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 57:
            this.labelClockChannel = ((System.Windows.Controls.Label)(target));
            return;
            case 58:
            this.labelClockSignal = ((System.Windows.Controls.Label)(target));
            
            #line 458 "..\..\PatternGenerator.xaml"
            this.labelClockSignal.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.labelClockSignal_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 59:
            this.labelClockStatus = ((System.Windows.Controls.Label)(target));
            return;
            case 60:
            this.labelClockTriggerPatternA = ((System.Windows.Controls.Label)(target));
            return;
            case 61:
            this.labelClockTriggerPatternEdgeA = ((System.Windows.Controls.Label)(target));
            return;
            case 62:
            this.labelClockValueAtRef = ((System.Windows.Controls.Label)(target));
            return;
            case 63:
            this.labelClockValueAtTrigger = ((System.Windows.Controls.Label)(target));
            return;
            case 64:
            this.labelClockValueAtT1 = ((System.Windows.Controls.Label)(target));
            return;
            case 65:
            this.labelClockValueAtT2 = ((System.Windows.Controls.Label)(target));
            return;
            case 66:
            this.stackPanelUtilityButtons = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 67:
            this.resetBotton = ((System.Windows.Controls.Button)(target));
            
            #line 491 "..\..\PatternGenerator.xaml"
            this.resetBotton.Click += new System.Windows.RoutedEventHandler(this.resetBotton_Click);
            
            #line default
            #line hidden
            return;
            case 68:
            this.buttonStateWaveform = ((System.Windows.Controls.Button)(target));
            
            #line 493 "..\..\PatternGenerator.xaml"
            this.buttonStateWaveform.Click += new System.Windows.RoutedEventHandler(this.buttonStateWaveform_Click);
            
            #line default
            #line hidden
            return;
            case 69:
            this.buttonSavePlot = ((System.Windows.Controls.Button)(target));
            
            #line 495 "..\..\PatternGenerator.xaml"
            this.buttonSavePlot.Click += new System.Windows.RoutedEventHandler(this.buttonSavePlot_Click);
            
            #line default
            #line hidden
            return;
            case 70:
            this.buttonRecallPlot = ((System.Windows.Controls.Button)(target));
            
            #line 497 "..\..\PatternGenerator.xaml"
            this.buttonRecallPlot.Click += new System.Windows.RoutedEventHandler(this.buttonRecallPlot_Click);
            
            #line default
            #line hidden
            return;
            case 71:
            this.saveSettings = ((System.Windows.Controls.Button)(target));
            
            #line 499 "..\..\PatternGenerator.xaml"
            this.saveSettings.Click += new System.Windows.RoutedEventHandler(this.saveSettings_Click);
            
            #line default
            #line hidden
            return;
            case 72:
            this.buttonRecallSettings = ((System.Windows.Controls.Button)(target));
            
            #line 501 "..\..\PatternGenerator.xaml"
            this.buttonRecallSettings.Click += new System.Windows.RoutedEventHandler(this.buttonRecallSettings_Click);
            
            #line default
            #line hidden
            return;
            case 73:
            this.buttonPrint = ((System.Windows.Controls.Button)(target));
            
            #line 503 "..\..\PatternGenerator.xaml"
            this.buttonPrint.Click += new System.Windows.RoutedEventHandler(this.buttonPrint_Click);
            
            #line default
            #line hidden
            return;
            case 74:
            this.buttonHelp = ((System.Windows.Controls.Button)(target));
            
            #line 505 "..\..\PatternGenerator.xaml"
            this.buttonHelp.Click += new System.Windows.RoutedEventHandler(this.buttonHelp_Click);
            
            #line default
            #line hidden
            return;
            case 75:
            this.borderLabel = ((System.Windows.Controls.Border)(target));
            return;
            case 76:
            this.borderScreen = ((System.Windows.Controls.Border)(target));
            return;
            case 77:
            this.borderListBoxes = ((System.Windows.Controls.Border)(target));
            return;
            case 78:
            this.dataFormatMenu = ((System.Windows.Controls.Menu)(target));
            
            #line 539 "..\..\PatternGenerator.xaml"
            this.dataFormatMenu.MouseLeave += new System.Windows.Input.MouseEventHandler(this.dataFormatMenu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 540 "..\..\PatternGenerator.xaml"
            this.dataFormatMenu.MouseEnter += new System.Windows.Input.MouseEventHandler(this.dataFormatMenu_MouseEnter);
            
            #line default
            #line hidden
            return;
            case 79:
            this.analogOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 544 "..\..\PatternGenerator.xaml"
            this.analogOption.Click += new System.Windows.RoutedEventHandler(this.analogOption_Click);
            
            #line default
            #line hidden
            return;
            case 80:
            this.binaryOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 546 "..\..\PatternGenerator.xaml"
            this.binaryOption.Click += new System.Windows.RoutedEventHandler(this.binaryOption_Click);
            
            #line default
            #line hidden
            return;
            case 81:
            this.HexlOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 548 "..\..\PatternGenerator.xaml"
            this.HexlOption.Click += new System.Windows.RoutedEventHandler(this.HexlOption_Click);
            
            #line default
            #line hidden
            return;
            case 82:
            this.DecimalOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 550 "..\..\PatternGenerator.xaml"
            this.DecimalOption.Click += new System.Windows.RoutedEventHandler(this.DecimalOption_Click);
            
            #line default
            #line hidden
            return;
            case 83:
            this.ASCOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 552 "..\..\PatternGenerator.xaml"
            this.ASCOption.Click += new System.Windows.RoutedEventHandler(this.ASCOption_Click);
            
            #line default
            #line hidden
            return;
            case 84:
            this.octalOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 554 "..\..\PatternGenerator.xaml"
            this.octalOption.Click += new System.Windows.RoutedEventHandler(this.octalOption_Click);
            
            #line default
            #line hidden
            return;
            case 85:
            this.HTMLOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 556 "..\..\PatternGenerator.xaml"
            this.HTMLOption.Click += new System.Windows.RoutedEventHandler(this.HTMLOption_Click);
            
            #line default
            #line hidden
            return;
            case 86:
            this.twosComplimentOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 559 "..\..\PatternGenerator.xaml"
            this.twosComplimentOption.Click += new System.Windows.RoutedEventHandler(this.twosComplimentOption_Click);
            
            #line default
            #line hidden
            return;
            case 87:
            this.MSBMSBption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 563 "..\..\PatternGenerator.xaml"
            this.MSBMSBption.Click += new System.Windows.RoutedEventHandler(this.MSBMSBption_Click);
            
            #line default
            #line hidden
            return;
            case 88:
            this.MSBLSBOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 565 "..\..\PatternGenerator.xaml"
            this.MSBLSBOption.Click += new System.Windows.RoutedEventHandler(this.MSBLSBOption_Click);
            
            #line default
            #line hidden
            return;
            case 89:
            this.columnMenu = ((System.Windows.Controls.Menu)(target));
            
            #line 572 "..\..\PatternGenerator.xaml"
            this.columnMenu.MouseEnter += new System.Windows.Input.MouseEventHandler(this.columnMenu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 573 "..\..\PatternGenerator.xaml"
            this.columnMenu.MouseLeave += new System.Windows.Input.MouseEventHandler(this.columnMenu_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 90:
            this.menuChID = ((System.Windows.Controls.MenuItem)(target));
            
            #line 577 "..\..\PatternGenerator.xaml"
            this.menuChID.Click += new System.Windows.RoutedEventHandler(this.menuChID_Click);
            
            #line default
            #line hidden
            return;
            case 91:
            this.menuMarker1 = ((System.Windows.Controls.MenuItem)(target));
            
            #line 580 "..\..\PatternGenerator.xaml"
            this.menuMarker1.Click += new System.Windows.RoutedEventHandler(this.menuMarker1_Click);
            
            #line default
            #line hidden
            return;
            case 92:
            this.menuMarker2 = ((System.Windows.Controls.MenuItem)(target));
            
            #line 582 "..\..\PatternGenerator.xaml"
            this.menuMarker2.Click += new System.Windows.RoutedEventHandler(this.menuMarker2_Click);
            
            #line default
            #line hidden
            return;
            case 93:
            this.MenuMarkerA = ((System.Windows.Controls.MenuItem)(target));
            
            #line 584 "..\..\PatternGenerator.xaml"
            this.MenuMarkerA.Click += new System.Windows.RoutedEventHandler(this.MenuMarkerA_Click);
            
            #line default
            #line hidden
            return;
            case 94:
            this.stackPanelTimelabels = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 95:
            this.labelOffsetTime = ((System.Windows.Controls.Label)(target));
            return;
            case 96:
            this.labelTime1 = ((System.Windows.Controls.Label)(target));
            return;
            case 97:
            this.labelTime2 = ((System.Windows.Controls.Label)(target));
            return;
            case 98:
            this.labelTime3 = ((System.Windows.Controls.Label)(target));
            return;
            case 99:
            this.labelTime4 = ((System.Windows.Controls.Label)(target));
            return;
            case 100:
            this.labelTime5 = ((System.Windows.Controls.Label)(target));
            return;
            case 101:
            this.labelTime6 = ((System.Windows.Controls.Label)(target));
            return;
            case 102:
            this.labelTime7 = ((System.Windows.Controls.Label)(target));
            return;
            case 103:
            this.labelTime8 = ((System.Windows.Controls.Label)(target));
            return;
            case 104:
            this.labelTime9 = ((System.Windows.Controls.Label)(target));
            return;
            case 105:
            this.chOptionMenu = ((System.Windows.Controls.Menu)(target));
            
            #line 622 "..\..\PatternGenerator.xaml"
            this.chOptionMenu.MouseLeave += new System.Windows.Input.MouseEventHandler(this.chOptionMenu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 623 "..\..\PatternGenerator.xaml"
            this.chOptionMenu.MouseEnter += new System.Windows.Input.MouseEventHandler(this.chOptionMenu_MouseEnter);
            
            #line default
            #line hidden
            return;
            case 106:
            
            #line 625 "..\..\PatternGenerator.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItem_Click_3);
            
            #line default
            #line hidden
            return;
            case 107:
            
            #line 627 "..\..\PatternGenerator.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItem_Click_1);
            
            #line default
            #line hidden
            return;
            case 108:
            this.menuAddInterpreter = ((System.Windows.Controls.MenuItem)(target));
            
            #line 631 "..\..\PatternGenerator.xaml"
            this.menuAddInterpreter.Click += new System.Windows.RoutedEventHandler(this.menuAddInterpreter_Click);
            
            #line default
            #line hidden
            return;
            case 109:
            this.menuRename = ((System.Windows.Controls.MenuItem)(target));
            
            #line 633 "..\..\PatternGenerator.xaml"
            this.menuRename.Click += new System.Windows.RoutedEventHandler(this.menuRename_Click);
            
            #line default
            #line hidden
            return;
            case 110:
            this.RemoveCh = ((System.Windows.Controls.MenuItem)(target));
            
            #line 635 "..\..\PatternGenerator.xaml"
            this.RemoveCh.Click += new System.Windows.RoutedEventHandler(this.RemoveCh_Click);
            
            #line default
            #line hidden
            return;
            case 111:
            this.menuColor = ((System.Windows.Controls.MenuItem)(target));
            
            #line 638 "..\..\PatternGenerator.xaml"
            this.menuColor.Click += new System.Windows.RoutedEventHandler(this.menuColor_Click);
            
            #line default
            #line hidden
            return;
            case 112:
            this.dataFormat = ((System.Windows.Controls.MenuItem)(target));
            
            #line 641 "..\..\PatternGenerator.xaml"
            this.dataFormat.Click += new System.Windows.RoutedEventHandler(this.dataFormat_Click);
            
            #line default
            #line hidden
            return;
            case 113:
            this.MSBOnTopption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 643 "..\..\PatternGenerator.xaml"
            this.MSBOnTopption.Click += new System.Windows.RoutedEventHandler(this.MSBOnTopption_Click);
            
            #line default
            #line hidden
            return;
            case 114:
            this.LSBOnTopOption = ((System.Windows.Controls.MenuItem)(target));
            
            #line 645 "..\..\PatternGenerator.xaml"
            this.LSBOnTopOption.Click += new System.Windows.RoutedEventHandler(this.LSBOnTopOption_Click);
            
            #line default
            #line hidden
            return;
            case 115:
            this.menuAddColumn = ((System.Windows.Controls.MenuItem)(target));
            
            #line 648 "..\..\PatternGenerator.xaml"
            this.menuAddColumn.Click += new System.Windows.RoutedEventHandler(this.menuAddColumn_Click);
            
            #line default
            #line hidden
            return;
            case 116:
            this.menuSignalColumnOnly = ((System.Windows.Controls.MenuItem)(target));
            
            #line 651 "..\..\PatternGenerator.xaml"
            this.menuSignalColumnOnly.Click += new System.Windows.RoutedEventHandler(this.menuSignalColumnOnly_Click);
            
            #line default
            #line hidden
            return;
            case 117:
            this.menuRemoveAll = ((System.Windows.Controls.MenuItem)(target));
            
            #line 653 "..\..\PatternGenerator.xaml"
            this.menuRemoveAll.Click += new System.Windows.RoutedEventHandler(this.menuRemoveAll_Click);
            
            #line default
            #line hidden
            return;
            case 118:
            this.menuExpandAll = ((System.Windows.Controls.MenuItem)(target));
            
            #line 655 "..\..\PatternGenerator.xaml"
            this.menuExpandAll.Click += new System.Windows.RoutedEventHandler(this.menuExpandAll_Click);
            
            #line default
            #line hidden
            return;
            case 119:
            this.menuCollapseAll = ((System.Windows.Controls.MenuItem)(target));
            
            #line 657 "..\..\PatternGenerator.xaml"
            this.menuCollapseAll.Click += new System.Windows.RoutedEventHandler(this.menuCollapseAll_Click);
            
            #line default
            #line hidden
            return;
            case 120:
            this.removeAndAddColumnsMenu = ((System.Windows.Controls.Menu)(target));
            
            #line 662 "..\..\PatternGenerator.xaml"
            this.removeAndAddColumnsMenu.MouseLeave += new System.Windows.Input.MouseEventHandler(this.removeAndAddColumnsMenu_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 121:
            this.removeTheColumn = ((System.Windows.Controls.MenuItem)(target));
            
            #line 667 "..\..\PatternGenerator.xaml"
            this.removeTheColumn.Click += new System.Windows.RoutedEventHandler(this.removeTheColumn_Click);
            
            #line default
            #line hidden
            return;
            case 122:
            this.addExtraColumns = ((System.Windows.Controls.MenuItem)(target));
            
            #line 671 "..\..\PatternGenerator.xaml"
            this.addExtraColumns.Click += new System.Windows.RoutedEventHandler(this.addExtraColumns_Click);
            
            #line default
            #line hidden
            return;
            case 123:
            this.plotterMenu = ((System.Windows.Controls.Menu)(target));
            
            #line 676 "..\..\PatternGenerator.xaml"
            this.plotterMenu.MouseLeave += new System.Windows.Input.MouseEventHandler(this.plotterMenu_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 124:
            this.menuMarkers1and2 = ((System.Windows.Controls.MenuItem)(target));
            
            #line 679 "..\..\PatternGenerator.xaml"
            this.menuMarkers1and2.Click += new System.Windows.RoutedEventHandler(this.menuMarkers1and2_Click);
            
            #line default
            #line hidden
            return;
            case 125:
            this.MenuMarkerRef = ((System.Windows.Controls.MenuItem)(target));
            
            #line 681 "..\..\PatternGenerator.xaml"
            this.MenuMarkerRef.Click += new System.Windows.RoutedEventHandler(this.MenuMarkerRef_Click);
            
            #line default
            #line hidden
            return;
            case 126:
            this.menuShowTime = ((System.Windows.Controls.MenuItem)(target));
            
            #line 683 "..\..\PatternGenerator.xaml"
            this.menuShowTime.Click += new System.Windows.RoutedEventHandler(this.menuShowTime_Click);
            
            #line default
            #line hidden
            return;
            case 127:
            this.menuShowsamples = ((System.Windows.Controls.MenuItem)(target));
            
            #line 685 "..\..\PatternGenerator.xaml"
            this.menuShowsamples.Click += new System.Windows.RoutedEventHandler(this.menuShowsamples_Click);
            
            #line default
            #line hidden
            return;
            case 128:
            this.goToReference = ((System.Windows.Controls.MenuItem)(target));
            
            #line 689 "..\..\PatternGenerator.xaml"
            this.goToReference.Click += new System.Windows.RoutedEventHandler(this.goToReference_Click);
            
            #line default
            #line hidden
            return;
            case 129:
            this.editrMenu = ((System.Windows.Controls.Menu)(target));
            
            #line 695 "..\..\PatternGenerator.xaml"
            this.editrMenu.MouseLeave += new System.Windows.Input.MouseEventHandler(this.editrMenu_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 130:
            this.menuResetToLow = ((System.Windows.Controls.MenuItem)(target));
            
            #line 698 "..\..\PatternGenerator.xaml"
            this.menuResetToLow.Click += new System.Windows.RoutedEventHandler(this.menuResetToLow_Click);
            
            #line default
            #line hidden
            return;
            case 131:
            this.menuResetToHigh = ((System.Windows.Controls.MenuItem)(target));
            
            #line 700 "..\..\PatternGenerator.xaml"
            this.menuResetToHigh.Click += new System.Windows.RoutedEventHandler(this.menuResetToHigh_Click);
            
            #line default
            #line hidden
            return;
            case 132:
            this.menuCopy = ((System.Windows.Controls.MenuItem)(target));
            
            #line 702 "..\..\PatternGenerator.xaml"
            this.menuCopy.Click += new System.Windows.RoutedEventHandler(this.menuCopy_Click);
            
            #line default
            #line hidden
            return;
            case 133:
            this.menuPaste = ((System.Windows.Controls.MenuItem)(target));
            
            #line 704 "..\..\PatternGenerator.xaml"
            this.menuPaste.Click += new System.Windows.RoutedEventHandler(this.menuPaste_Click);
            
            #line default
            #line hidden
            return;
            case 134:
            this.menuMath = ((System.Windows.Controls.MenuItem)(target));
            
            #line 706 "..\..\PatternGenerator.xaml"
            this.menuMath.Click += new System.Windows.RoutedEventHandler(this.menuMath_Click);
            
            #line default
            #line hidden
            return;
            case 135:
            this.stackPanelMemory = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 136:
            this.labelFrom = ((System.Windows.Controls.Label)(target));
            return;
            case 137:
            this.textBoxInitialMemory = ((System.Windows.Controls.TextBox)(target));
            
            #line 740 "..\..\PatternGenerator.xaml"
            this.textBoxInitialMemory.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.textBoxInitialMemory_TextChanged);
            
            #line default
            #line hidden
            return;
            case 138:
            this.labelTo = ((System.Windows.Controls.Label)(target));
            return;
            case 139:
            this.textBoxEndingMemory = ((System.Windows.Controls.TextBox)(target));
            
            #line 743 "..\..\PatternGenerator.xaml"
            this.textBoxEndingMemory.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.textBoxEndingMemory_TextChanged);
            
            #line default
            #line hidden
            return;
            case 140:
            this.border1 = ((System.Windows.Controls.Border)(target));
            return;
            case 141:
            this.labelSampleRate = ((System.Windows.Controls.Label)(target));
            return;
            case 142:
            this.buttonGoToThebeginningOfTheMemory = ((System.Windows.Controls.Button)(target));
            
            #line 757 "..\..\PatternGenerator.xaml"
            this.buttonGoToThebeginningOfTheMemory.Click += new System.Windows.RoutedEventHandler(this.buttonGoToThebeginningOfTheMemory_Click);
            
            #line default
            #line hidden
            return;
            case 143:
            this.buttonGoToTheEndOfTheMemory = ((System.Windows.Controls.Button)(target));
            
            #line 760 "..\..\PatternGenerator.xaml"
            this.buttonGoToTheEndOfTheMemory.Click += new System.Windows.RoutedEventHandler(this.buttonGoToTheEndOfTheMemory_Click);
            
            #line default
            #line hidden
            return;
            case 144:
            this.stackPanel1 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 145:
            this.buttonHome = ((System.Windows.Controls.Button)(target));
            
            #line 767 "..\..\PatternGenerator.xaml"
            this.buttonHome.Click += new System.Windows.RoutedEventHandler(this.buttonHome_Click);
            
            #line default
            #line hidden
            return;
            case 146:
            this.zoomPlus = ((System.Windows.Controls.Button)(target));
            
            #line 769 "..\..\PatternGenerator.xaml"
            this.zoomPlus.Click += new System.Windows.RoutedEventHandler(this.zoomPlus_Click);
            
            #line default
            #line hidden
            return;
            case 147:
            this.zoomMinus = ((System.Windows.Controls.Button)(target));
            
            #line 770 "..\..\PatternGenerator.xaml"
            this.zoomMinus.Click += new System.Windows.RoutedEventHandler(this.zoomMinus_Click);
            
            #line default
            #line hidden
            return;
            case 148:
            this.nextRisingEdge = ((System.Windows.Controls.Button)(target));
            
            #line 771 "..\..\PatternGenerator.xaml"
            this.nextRisingEdge.Click += new System.Windows.RoutedEventHandler(this.nextRisingEdge_Click);
            
            #line default
            #line hidden
            return;
            case 149:
            this.nextFallingEdge = ((System.Windows.Controls.Button)(target));
            
            #line 772 "..\..\PatternGenerator.xaml"
            this.nextFallingEdge.Click += new System.Windows.RoutedEventHandler(this.nextFallingEdge_Click);
            
            #line default
            #line hidden
            return;
            case 150:
            this.lastRisingEdge = ((System.Windows.Controls.Button)(target));
            
            #line 774 "..\..\PatternGenerator.xaml"
            this.lastRisingEdge.Click += new System.Windows.RoutedEventHandler(this.lastRisingEdge_Click);
            
            #line default
            #line hidden
            return;
            case 151:
            this.lastFallingEdge = ((System.Windows.Controls.Button)(target));
            
            #line 775 "..\..\PatternGenerator.xaml"
            this.lastFallingEdge.Click += new System.Windows.RoutedEventHandler(this.lastFallingEdge_Click);
            
            #line default
            #line hidden
            return;
            case 152:
            this.buttonSamplesOrTime = ((System.Windows.Controls.Button)(target));
            
            #line 777 "..\..\PatternGenerator.xaml"
            this.buttonSamplesOrTime.Click += new System.Windows.RoutedEventHandler(this.buttonSamplesOrTime_Click);
            
            #line default
            #line hidden
            return;
            case 153:
            this.border4 = ((System.Windows.Controls.Border)(target));
            return;
            case 154:
            this.border6 = ((System.Windows.Controls.Border)(target));
            return;
            case 155:
            this.stackPanelEdit = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 156:
            this.labelEditor = ((System.Windows.Controls.Label)(target));
            return;
            case 157:
            this.buttonEditGroup = ((System.Windows.Controls.Button)(target));
            
            #line 789 "..\..\PatternGenerator.xaml"
            this.buttonEditGroup.Click += new System.Windows.RoutedEventHandler(this.buttonEditGroup_Click);
            
            #line default
            #line hidden
            return;
            case 158:
            this.buttonEdit = ((System.Windows.Controls.Button)(target));
            
            #line 791 "..\..\PatternGenerator.xaml"
            this.buttonEdit.Click += new System.Windows.RoutedEventHandler(this.buttonEdit_Click);
            
            #line default
            #line hidden
            return;
            case 159:
            this.buttonMath = ((System.Windows.Controls.Button)(target));
            
            #line 793 "..\..\PatternGenerator.xaml"
            this.buttonMath.Click += new System.Windows.RoutedEventHandler(this.buttonMath_Click);
            
            #line default
            #line hidden
            return;
            case 160:
            this.buttonLoadDataCapturedByLogicAnalyzer = ((System.Windows.Controls.Button)(target));
            
            #line 796 "..\..\PatternGenerator.xaml"
            this.buttonLoadDataCapturedByLogicAnalyzer.Click += new System.Windows.RoutedEventHandler(this.buttonLoadDataCapturedByLogicAnalyzer_Click);
            
            #line default
            #line hidden
            return;
            case 161:
            this.borderTitleBar = ((System.Windows.Controls.Border)(target));
            
            #line 803 "..\..\PatternGenerator.xaml"
            this.borderTitleBar.MouseMove += new System.Windows.Input.MouseEventHandler(this.borderTitleBar_MouseMove);
            
            #line default
            #line hidden
            return;
            case 162:
            this.stackPanelresizingTheWindow = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 163:
            this.imageIcon = ((System.Windows.Controls.Image)(target));
            return;
            case 164:
            this.labelModelNumber = ((System.Windows.Controls.Label)(target));
            return;
            case 165:
            this.labelTime = ((System.Windows.Controls.Label)(target));
            return;
            case 166:
            this.buttonMinimize = ((System.Windows.Controls.Button)(target));
            
            #line 814 "..\..\PatternGenerator.xaml"
            this.buttonMinimize.Click += new System.Windows.RoutedEventHandler(this.buttonMinimize_Click);
            
            #line default
            #line hidden
            return;
            case 167:
            this.buttonXout = ((System.Windows.Controls.Button)(target));
            
            #line 816 "..\..\PatternGenerator.xaml"
            this.buttonXout.Click += new System.Windows.RoutedEventHandler(this.buttonXout_Click);
            
            #line default
            #line hidden
            return;
            case 168:
            this.EditorchOptionMenu = ((System.Windows.Controls.Menu)(target));
            
            #line 821 "..\..\PatternGenerator.xaml"
            this.EditorchOptionMenu.MouseLeave += new System.Windows.Input.MouseEventHandler(this.EditorchOptionMenu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 822 "..\..\PatternGenerator.xaml"
            this.EditorchOptionMenu.MouseEnter += new System.Windows.Input.MouseEventHandler(this.EditorchOptionMenu_MouseEnter);
            
            #line default
            #line hidden
            return;
            case 169:
            
            #line 824 "..\..\PatternGenerator.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItem_Click_3);
            
            #line default
            #line hidden
            return;
            case 170:
            
            #line 826 "..\..\PatternGenerator.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItem_Click_1);
            
            #line default
            #line hidden
            return;
            case 171:
            this.EditormenuAddInterpreter = ((System.Windows.Controls.MenuItem)(target));
            
            #line 829 "..\..\PatternGenerator.xaml"
            this.EditormenuAddInterpreter.Click += new System.Windows.RoutedEventHandler(this.menuAddInterpreter_Click);
            
            #line default
            #line hidden
            return;
            case 172:
            this.buttonRunPattern = ((System.Windows.Controls.Button)(target));
            
            #line 831 "..\..\PatternGenerator.xaml"
            this.buttonRunPattern.Click += new System.Windows.RoutedEventHandler(this.buttonRunPattern_Click);
            
            #line default
            #line hidden
            return;
            case 173:
            this.buttonStopPattern = ((System.Windows.Controls.Button)(target));
            
            #line 832 "..\..\PatternGenerator.xaml"
            this.buttonStopPattern.Click += new System.Windows.RoutedEventHandler(this.buttonStopPattern_Click);
            
            #line default
            #line hidden
            return;
            case 174:
            this.buttonUpdateHardware = ((System.Windows.Controls.Button)(target));
            
            #line 833 "..\..\PatternGenerator.xaml"
            this.buttonUpdateHardware.Click += new System.Windows.RoutedEventHandler(this.buttonUpdateHardware_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
