/*
 * Pattern-generator window logic that resets display and hardware state, lays out the columns
 * beside the waveform plotter, stages clock and register settings for the USB device, and handles
 * zooming over the captured memory. reset sets defaults for many shared fields and then calls
 * getSetUp, which applies the clock mode, marker menus, time labels and column widths in that
 * order. The zoom buttons change memoryOffset and memorySpan (the visible window into
 * SignalGenerator.memorySize samples), and getLabels then rebuilds the axis text and the
 * buffer-position indicator from them. Most methods read and write the same window fields rather
 * than passing values, so call order matters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Media;
using System.Runtime;
using System.IO.Ports;
namespace DorviVan
{
	/// <summary>
	/// Interaction logic for PatternGenerator.xaml
	/// </summary>
	//an active pattern window
	public partial class PatternGenerator : Window
	{
		#region initReset
		//an init function (selfexplanatory)
		private void reset()
		{
			resetdataBits();//dataBits.cs
			editrMenu.Visibility = Visibility.Hidden;
			// Each element is removed before it is added because WPF throws when an element that
			// already has a parent is added again; re-adding pp and m also puts them last in the
			// grid's children.
			mainGrid.Children.Remove(stackPanelMemory);
			plotterGrid.Children.Remove(pp);
			plotterGrid.Children.Remove(m);
			plotterGrid.Children.Add(pp);
			plotterGrid.Children.Add(m);
			mainGrid.Children.Remove(plsl);
			clockRate = maxClockRate;
			maxNumberOfPixelsCharactersInThedataFormat = 21;
			longestNameInPixels = 60;
			startingTriggerPositionNormalized = 0.25;
			triggerPositionInTheMemoryNormalized = 0.25;
			refPositionInTheMemoryNormalized = 0.5;
			startingRefPositionNormalized = 0.5;
			// previousClockrate and previousSynchronizedSampling (set below) differ from the fresh
			// values, so the change test in getClockSetup passes and the clock mode is applied
			// again after a reset.
			previousClockrate = 1.0;
			textBoxClockrate.Text = Convert.ToString(clockRate);
			initialZoomfactor = 1;
			logicZoomFactor = initialZoomfactor;
			zoomOrigion = 0;
			// zoomEnd at the full plotter width and zoomOrigion at 0 make the first zoom selection
			// cover the whole plot.
			zoomEnd = patternPlotter.plotterWidth;
			memoryOffset = 0;
			// Offset 0 with a span of the whole memory shows every sample, which matches the zoom
			// factor of 1 set above.
			memorySpan = SignalGenerator.memorySize;
			timeOrigin = 0;
			// This uses whatever clockPeriod already holds; getLabels later recomputes timeEnd
			// from memoryOffset and memorySpan.
			timeEnd = clockPeriod*SignalGenerator.memorySize;
			samplingClockActive = false;
			isRenameDone = true;
			memoryShiftToFindTheRequiredEdge = 0;
			numberOfBuiltGroups = 0;

			vmarkerAWidth = 0;
			v1Width = 0;
			v2Width = 0;
			chStatusWidth = 0;
			triggerPatternAWidth = 0;
			triggerPatternEdgeAWidth = 0;
			listBoxChannelsWidth = 0;
			invertClock = false;
			previousInverClock = false;
			editorIsActive = false;
			newPlotterWidth = 1115;
			showStateList = false;
			resetAndCloseGroupWindow = true;
			resetAndCloseSignalWindow = true;
			resetAndCloseProtocolWindow = true;
			groupWindowIsAdded = false;
			signalWindowIsAdded = false;
			protocolWindowIsAdded = false;
			showTime = true;
			externalCk = false;
			groupsAreMade = false;
			colorIsDone = true;
			isColorHighLightDone = true;
			clockColorChange = false;
			// The close request is raised only when a math window has been added.
			if (mathWindowIsAdded)
			{
				closeMathWindow = true;
			}
			addMarkers = false;
			addRefMarker = false;
			updatemarkersInfo = false;
			// doNotChangeTheSynchStatus lets a caller keep the current sampling mode across a
			// reset.
			if (!doNotChangeTheSynchStatus)
			{
				synchronizedSampling = false;
			}
			previousSynchronizedSampling = true;
			
			EditorchOptionMenu.Visibility = Visibility.Hidden;
			chOptionMenu.Visibility = Visibility.Hidden;
			dataFormatMenu.Visibility = Visibility.Hidden;
			columnMenu.Visibility = Visibility.Hidden;
			removeAndAddColumnsMenu.Visibility = Visibility.Hidden;

			signalColumnOnly = false;
			chIdColumnAdded = true;
			chStatusColumnAdded = false;
			triggerPatternAColumnAdded = false;
			triggerPatternEdgeAColumnAdded = false;
			v1ColumnIsAdded = false;
			v2ColumnIsAdded = false;
			markerRefColumnIsAdded = false;
			runPattern = true;
			mainGrid.Children.Remove(c);
			resetSignalsAndgroupsNames();
			resetColors();
			// getSetUp must come after the field defaults above, because it reads runPattern,
			// showStateList, editorIsActive, the column flags and the marker flags to build the
			// layout.
			getSetUp();
			getMiniRefLine();
			logicReset = true;
			forSomeReason();
			updatehardware();
		}
		#endregion

		#region ListBoxMice
		//a listbox  (selfexplanatory)
		private void createListBoxesMice()
		{
			// Passing true registers the handlers for events already marked handled, so they still
			// run when the ListBox itself handles the mouse press for selection.
			listBoxChannels.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonDown), true);
			listBoxChannels.AddHandler(ListBox.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonUp), true);
			listBoxChannels.AddHandler(ListBox.MouseMoveEvent, new MouseEventHandler(listBoxChannels_MouseMove), true);

			listBoxChannelNames.AddHandler(ListBox.MouseRightButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseRightButtonDown), true);
			listBoxChannelNames.AddHandler(ListBox.MouseMoveEvent, new MouseEventHandler(listBoxChannelNames_MouseMove), true);
			listBoxChannelNames.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonDown), true);
			listBoxChannelNames.AddHandler(ListBox.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonUp), true);

			listBoxChannelTriggerPatternA.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternA_MouseLeftButtonDown), true);
			listBoxChannelTriggerPatternEdgeA.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown), true);
		}
		private void arrangeCpldAndUSBSetup()
		{
			if (!editorIsActive)
			{
				Mouse.OverrideCursor = Cursors.Arrow;
			}
			else
			{
				// A cross cursor shows while the editor is active, and the normal arrow shows
				// otherwise.
				Mouse.OverrideCursor = Cursors.Cross;
			}
			dataRecorder.timerIsReady = false;
			dataRecorder.microTimerIsEnabled = false;
			USBDevice.onePacketTransfer = false;
			SpectrumAnalyzer.highRes = false;
			// Each get...Word... call receives a small index and a bool. setScope is called after
			// this group and again after the second group, and setDCGains after the DC gain
			// register calls.
			USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
			USBDevice.getThirdWordByteLSB(0, invertClock);
			USBDevice.getThirdWordByteLSB(5, externalCk);
			USBDevice.onePacketTransfer = false;
			USBDevice.getThirdWordByteLSB(4, samplingClockActive);
			USBDevice.getFirstWordByteLSB(7, false);
			USBDevice.getSecondWordByteMSB(7, false);
			USBDevice.getSecondWordByteMSB(6, false);
			USBDevice.getSecondWordByteMSB(5, false);
			USBDevice.getSecondWordByteMSB(4, false);
			USBDevice.getFirstWordByteLSB(3, false);
			USBDevice.getFirstWordByteLSB(4, true);
			USBDevice.getThirdWordByteLSB(3, true);
			USBDevice.getThirdWordByteLSB(2, true);

			USBDevice.getThirdWordByteMSB(7, false);
			USBDevice.getThirdWordByteMSB(6, false);
			USBDevice.getThirdWordByteMSB(5, false);
			USBDevice.getThirdWordByteMSB(4, true);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.getThirdWordByteMSB(2, false);
			USBDevice.getThirdWordByteMSB(1, false);
			USBDevice.getThirdWordByteMSB(0, false);
			USBDevice.getThirdWordByteLSB(7, true);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
			USBDevice.getDCGainregister(3, true);
			USBDevice.getDCGainregister(6, false);
			USBDevice.getDCGainregister(1, true);
			USBDevice.getDCGainregister(2, true);

			USBDevice.getDCGainregister(8, true);
			USBDevice.getDCGainregister(7, true);
			USBDevice.setDCGains();
			//wait a little for the CPLD DCgain clock(~2khz) to settle
			int timeDelay = 40*1024;
			USBDevice.dataOut[1] = (byte)(4);
			// The delay goes out as two bytes: 40*1024 = 40960 gives a high byte of 40960/256 =
			// 160 in dataOut[0] and a low byte of 40960%256 = 0 in dataOut[3].
			USBDevice.dataOut[0] = (byte)(timeDelay/256); //register address to set
			USBDevice.dataOut[3] = (byte)(timeDelay%256); //data to be written
			USBDevice.send();
			//toggle DCgain
			USBDevice.dataOut[1] = (byte)(1);
			USBDevice.dataOut[0] = (byte)(2); //register address to set
			USBDevice.dataOut[3] = 0b_0000_0100; //data to be written
			USBDevice.send();

			USBDevice.dataOut[1] = (byte)(1);
			USBDevice.dataOut[0] = (byte)(0); //register address to set
			USBDevice.dataOut[3] = 0b_0000_0000; //data to be written
			USBDevice.send();

			USBDevice.dataOut[1] = (byte)(1);
			USBDevice.dataOut[0] = (byte)(2); //register address to set
			USBDevice.dataOut[3] = 0b_000_0000; //data to be written
			USBDevice.send();

			//adc reset
			USBDevice.dataOut[1] = (byte)(3);
			USBDevice.dataOut[0] = (byte)(0); //register address to set
			USBDevice.dataOut[3] = 0b_0000_000; //data to be written
			USBDevice.dataOut[2] = 0b_0000_000; //data to be written
			USBDevice.dataOut[4] = 0b_0000_000; //data to be written
			USBDevice.dataOut[5] = 0b_0000_000; //data to be written
			USBDevice.send();

			USBDevice.dataOut[1] = (byte)(3);
			USBDevice.dataOut[0] = (byte)(1); //register address to set
			USBDevice.dataOut[3] = 0b_0001_1000;

			USBDevice.dataOut[2] = 0b_0000_0000; //data to be written

			USBDevice.dataOut[5] = 0b_1010_0100; //data to be written

			USBDevice.send();

			// The same register 2 bit-2 pulse is repeated after the ADC writes.
			USBDevice.dataOut[1] = (byte)(1);
			USBDevice.dataOut[0] = (byte)(2); //register address to set
			USBDevice.dataOut[3] = 0b_0000_0100; //data to be written
			USBDevice.send();

			USBDevice.dataOut[1] = (byte)(1);
			USBDevice.dataOut[0] = (byte)(0); //register address to set
			USBDevice.dataOut[3] = 0b_0000_0000; //data to be written
			USBDevice.send();

			USBDevice.dataOut[1] = (byte)(1);
			USBDevice.dataOut[0] = (byte)(2); //register address to set
			USBDevice.dataOut[3] = 0b_000_0000; //data to be written
			USBDevice.send();
			// Both oscilloscope channels are switched off before the final hardware update.
			Oscilloscope.ch1On = false;
			Oscilloscope.ch2On = false;
			updatehardware();
		}
		private void getSetUp()
		{
			// All three views are detached first, and the branch below re-adds only the one for
			// the current mode, so each is present at most once.
			plotterGrid.Children.Remove(pp);
			plotterGrid.Children.Remove(m);
			mainGrid.Children.Remove(plsl);
			if (runPattern)
			{
				buttonRunPattern.Content = "Running";
				buttonStopPattern.Content = "Stop";
				buttonRunPattern.Background = paint.getOnBrush();
				buttonStopPattern.Background = paint.getBrush();
			}
			else
			{
				buttonRunPattern.Content = "Run";
				buttonStopPattern.Content = "Stopped";
				buttonRunPattern.Background = paint.getBrush();
				buttonStopPattern.Background = paint.getOnBrush();
			}
			if(!showStateList)
			{
				
				plotterGrid.Children.Add(pp);
				plotterGrid.Children.Add(m);
				getPlotterResizingSetUp();
				
				buttonStateWaveform.Content = "State List";
			}
			else
			{
				// In state-list mode the visible span equals the list's visible row count, so the
				// buffer indicator shows that many samples.
				memorySpan = PatterngeneratorStateList.numberOfVisibleRows;
				PatterngeneratorStateList.windowIsJustLoaded = true;
				adjustBufferPosition();
				mainGrid.Children.Add(plsl);
				buttonStateWaveform.Content = "Waveform";
			}
			if (mathWindowIsAdded)
			{
				buttonMath.Background = paint.getOnBrush();
			}
			else
			{
				buttonMath.Background = paint.getOffBrush();
			}
			
			if (editorIsActive)
			{
				// The editor forces sample display and disables the time/samples toggle, so the
				// axis shows sample counts while editing.
				showTime = false;
			
			
					buttonSamplesOrTime.IsEnabled = false;
				
		
				
				buttonEdit.Background = paint.getOnBrush();
			}
			else
			{
				buttonEdit.Background = paint.getOffBrush();
				buttonSamplesOrTime.IsEnabled = true;
			}
			
			// getMenuHeaders indexes inThisPositionIs with the selection, so it runs only when a
			// row is selected (index is -1 when none is).
			if (listBoxSelectionIndex > -1)
			{
				getMenuHeaders();
			}
			// getClockSetup must run before getLabels, because it updates clockPeriod, which the
			// time labels use.
			getClockSetup();
			if(showTime)
			{
				buttonSamplesOrTime.Content = " Show Samples";
				menuShowTime.Header = "√ Show Time";
				menuShowsamples.Header = "  Show Samples";
			}
			else
			{
				buttonSamplesOrTime.Content = " Show Time";
				menuShowsamples.Header = "√ Show Samples";
				menuShowTime.Header = "  Show Time";
			}
			if(invertClock)
			{
				buttonInvertClock.Content = "↓";
			}
			else
			{
				buttonInvertClock.Content = "↑";
			}
			
			getmarkersSetUp();
			
			getLabels();
			
			
			// A second layout pass changes nothing unless the computed plotter width differs from
			// the last one applied.
			getPlotterResizingSetUp();
		}
		private void getMenuHeaders()
		{
			// Integer division maps a stored position value to a group number: with
			// maxNumberOfChannels at 16, a value of 40 gives 40/17 = 2.
			int index = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
			// Every header is first reset to its unchecked text, so only the selected group's
			// formats get a check. Each format is tested on its own, so several can be checked at
			// once.
			analogOption.Header = "   Analog";
			binaryOption.Header = "    Binary";
			HexlOption.Header = "    Hex";
			DecimalOption.Header = "    Decimal";
			ASCOption.Header = "    ASCII";
			octalOption.Header = "   Octal";
			HTMLOption.Header = "   HTML";
			twosComplimentOption.Header = "  Signed (2s Compliment)";

			analogOption.IsEnabled = true;
			if (isTheGroupAProtocol[index])
			{
				// Protocol groups cannot be shown as analog.
				analogOption.IsEnabled = false;
			}
			if (isGroupDisplayedInAnalogFormat[index])
			{
				analogOption.Header = "√  Analog";
			}
			if (isGroupDisplayedInBinaryFormat[index])
			{
				binaryOption.Header = "√  Binary";
			}
			if (isGroupDisplayedInHexFormat[index])
			{
				HexlOption.Header = "√  Hex";
			}
			if (isGroupDisplayedInDecimalFormat[index])
			{
				DecimalOption.Header = "√  Decimal";
			}
			if (isGroupDisplayedInASCIIFormat[index])
			{
				ASCOption.Header = "√  ASCII";
			}
			if (isGroupDisplayedInOctalFormat[index])
			{
				octalOption.Header = "√  Octal";
			}
			if (isGroupDisplayedInHTMLFormat[index])
			{
				HTMLOption.Header = "√  HTML";
			}
			if (isGroupDisplayedIn2sComplementFormat[index])
			{
				twosComplimentOption.Header = "√ Signed(2s Compliment)";
			}
			// Exactly one of the two bit-order entries is checked.
			if (isMsbMsb[index])
			{
				MSBMSBption.Header = "√ ID MSB--> Data MSB";
				MSBLSBOption.Header = "   ID LSB--> Data MSB";
			}
			else
			{
				MSBMSBption.Header = "  ID MSB--> Data MSB";
				MSBLSBOption.Header = "√ ID LSB--> Data MSB";
			}
		}

		private void getClockSetup()
		{
			string temp = "";
			// Work is done only when the mode, rate or inversion differs from the last applied
			// values, which are stored at the end of the block.
			if (synchronizedSampling != previousSynchronizedSampling ||clockRate != previousClockrate || invertClock!=previousInverClock)
			{
					if (synchronizedSampling)
					{
						temp = "State Mode,  ";
					
							// Remove, add, then remove leaves the external-clock panel present
							// exactly once and the internal clock-rate panel absent. The timing
							// branch does the reverse.
							mainGrid.Children.Remove(stackPannelExternalClockrate);
							mainGrid.Children.Add(stackPannelExternalClockrate);
							mainGrid.Children.Remove(stackPannelClockrate);
						
						
						buttonSynchronized.Background = paint.getOnBrush();
						if (clockRateIsNotKnown || !showTime)
						{
							// An unknown rate, or sample display, falls back to 1000, which makes
							// clockPeriod 1e9/1000 = 1e6.
							clockRate = 1000;
						}
						memoryOffset = 0;
						timeEnd = SignalGenerator.memorySize;
						buttonAsynchronized.Background = paint.getOffBrush();
						externalCk = synchronizedSampling;
						USBDevice.getThirdWordByteLSB(5, externalCk);
						// State mode sends 0 rather than a rate.
						send(0);
					}
					else
					{
						temp = "Timing Mode,  ";
					
							mainGrid.Children.Remove(stackPannelClockrate);
							mainGrid.Children.Add(stackPannelClockrate);
							mainGrid.Children.Remove(stackPannelExternalClockrate);
					
						buttonSynchronized.Background = paint.getOffBrush();
						buttonAsynchronized.Background = paint.getOnBrush();
						externalCk = synchronizedSampling;
						USBDevice.getThirdWordByteLSB(5, externalCk);
						USBDevice.getThirdWordByteLSB(4, true);
						// Timing mode sends the rate only when it or the mode changed. A change
						// in invert alone only restages the word bits.
						if (clockRate != previousClockrate || synchronizedSampling != previousSynchronizedSampling)
						{
							send(clockRate);
						}
					}
					previousClockrate = clockRate;
					previousSynchronizedSampling = synchronizedSampling;
					previousInverClock = invertClock;
					USBDevice.getThirdWordByteLSB(0, invertClock);
					USBDevice.setScope();
					updatehardware();
					// The period is in nanoseconds, matching the nS unit in getLabels: 1,000,000
					// Hz gives 1e9/1e6 = 1000 ns. As double division, a rate of 0 gives an
					// infinite period.
					clockPeriod = 1e9 / clockRate;
					if (clockRateIsNotKnown)
					{
						// With no known rate, only the mode text is shown.
						labelSampleRate.Content = temp;
					}
					else
					{
						labelSampleRate.Content = temp+" Clock Rate = " + Convert.ToString(clockRate) + " Hz";
					}
			}
		}
		private void getPlotterResizingSetUp()
		{
			if (addMarkers)
			{
				if (v1ColumnIsAdded)
				{
					v1Width = maxNumberOfPixelsCharactersInThedataFormat;
				}
				else
				{
					v1Width = 0;
				}
				if (v2ColumnIsAdded)
				{
					v2Width = maxNumberOfPixelsCharactersInThedataFormat;
				}
				else
				{
					v2Width = 0;
				}
			}
			else
			{
				v1Width = 0;
				v2Width = 0;
			}
			if (addRefMarker)
			{
				if (markerRefColumnIsAdded)
				{
					if (refLineIsOffScreen)
					{
						vmarkerAWidth = minLabelWidth;
					}
					else
					{
						vmarkerAWidth = maxNumberOfPixelsCharactersInThedataFormat;
					}
				}
				else
				{
					vmarkerAWidth = 0;
				}
			}
			else
			{
				vmarkerAWidth = 0;
			}
			// The column flags below set their own widths afterwards, so this block's lasting
			// effect is on the v1, v2 and reference widths.
			if (signalColumnOnly)
			{
				v1Width = 0;
				v2Width = 0;
				chStatusWidth = 0;
				vmarkerAWidth = 0;
				triggerPatternAWidth = 0;
				triggerPatternEdgeAWidth = 0;
				listBoxChannelsWidth = 0;
			}
			if (chIdColumnAdded)
			{
				listBoxChannelsWidth = 40;
			}
			else
			{
				listBoxChannelsWidth = 0;
			}
			if (chStatusColumnAdded)
			{
				chStatusWidth = minLabelWidth;
			}
			else
			{
				chStatusWidth = 0;

			}
			if (triggerPatternAColumnAdded)
			{
				triggerPatternAWidth = minLabelWidth;
			}
			else 
			{ 
				triggerPatternAWidth = 0;
			}
			if (triggerPatternEdgeAColumnAdded)
			{
				triggerPatternEdgeAWidth = minLabelWidth;
			}
			else
			{ 
				triggerPatternEdgeAWidth = 0;
			}

			// The plotter gets what is left after every side column. After a reset (markers off,
			// ID column 40, name 60, other columns 0), this is plotterFullWidth - vTWidth - 100.
			int width = plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth;
			// The layout is cached: widths and margins are reapplied only when the total plotter
			// width changes.
			if (previousPlotterWidth != width)
			{
				newPlotterWidth = width;
				plotterGrid.Width = width;
				borderScreen.Width = width;
				borderLabel.Width = width;
				stackPanelTimelabels.Width = width;
				previousPlotterWidth = width;
				previousMaxNumberOfPixelsCharactersInThedataFormat = maxNumberOfPixelsCharactersInThedataFormat;
				listBoxChannelNames.Width = longestNameInPixels;
				labelClockSignalHeading.Width = longestNameInPixels;
				labelClockSignal.Width = longestNameInPixels;
				textBoxRename.Width = longestNameInPixels-6;
				listBoxChannels.Width = listBoxChannelsWidth;
				labelClockChannel.Width = listBoxChannelsWidth;
				labelClockChannelHeading.Width = listBoxChannelsWidth;
				listBoxValueAtRef.Width = vmarkerAWidth;
				labelClockValueAtRef.Width = vmarkerAWidth;
				labelClockValueAtRefHeading.Width = vmarkerAWidth;
				listBoxValueAtT1.Width = v1Width;
				labelClockValueAtT1.Width = v1Width;
				labelClockValueAtT1Heading.Width = v1Width;
				listBoxValueAtT2.Width = v2Width;
				labelClockValueAtT2.Width = v2Width;
				labelClockValueAtT2Heading.Width = v2Width;
				listBoxValueAtTrigger.Width = vTWidth;
				labelClockValueAtTrigger.Width = vTWidth;
				labelClockValueAtTriggerHeading.Width = vTWidth;
				listBoxChannelStatus.Width = chStatusWidth;
				labelClockStatus.Width = chStatusWidth;
				labelClockStatusHeading.Width = chStatusWidth;
				listBoxChannelTriggerPatternA.Width = triggerPatternAWidth;
				labelClockTriggerPatternA.Width = triggerPatternAWidth;
				labelClockTriggerPatternAHeading.Width = triggerPatternAWidth;
				listBoxChannelTriggerPatternEdgeA.Width = triggerPatternEdgeAWidth;
				labelClockTriggerPatternEdgeA.Width = triggerPatternEdgeAWidth;
				labelClockTriggerPatternEdgeAHeading.Width = triggerPatternEdgeAWidth;
				// The plotter's right edge is held at x = 1120. For example, a width of 1000 gives
				// a left margin of 120, and the list-box border is 5 pixels narrower at 115.
				plotterGridLeftHorizontalAlignmentMargin = 1120 - width;
				borderListBoxes.Width = plotterGridLeftHorizontalAlignmentMargin - 5;

				plotterGrid.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 75, 0, 26);
				borderScreen.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 79, 0, 30);
				borderLabel.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 120, 0, 0);
				// The span label sits near the middle of the plotter: with width 1000, it starts
				// at margin + 500 - 50.
				labelSpan.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin+newPlotterWidth / 2 - newPlotterWidth / 20, 640, 0, 0);
				stackPanelTimelabels.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 143, 0, 0);
				// Ten time labels each take a tenth of the plotter width, matching the ten tick
				// values built in getLabels.
				double tm = 1.0*newPlotterWidth / 10.0;
				labelOffsetTime.Width = tm;
				labelTime1.Width = tm;
				labelTime2.Width = tm;
				labelTime3.Width = tm;
				labelTime4.Width = tm;
				labelTime5.Width = tm;
				labelTime6.Width = tm;
				labelTime7.Width = tm;
				labelTime8.Width = tm;
				labelTime9.Width = tm;
			}
		}
		private void getmarkersSetUp()
		{
			if (addMarkers)
			{
				menuMarkers1and2.Header = "Remove Markers 1 and 2";
			}
			else
			{
				// Removing a marker sets fillListBoxes so the value columns are rebuilt; removing
				// the reference marker also flags its line position for recomputation.
				fillListBoxes = true;
				menuMarkers1and2.Header = "Add Markers 1 and 2";
			}
			if (addRefMarker)
			{
				MenuMarkerRef.Header = "Remove Ref. Marker";
			}
			else
			{
				refLinePositionMustChangeBeauseOfMini = true;
				fillListBoxes = true;
				MenuMarkerRef.Header = "Add Ref. Marker";
			}
		}
		private void resetForThechangeInTheNumberOfChannels()
		{
			updategroupAndSignalWindowsForAChange = true;
			int numberOfColorReset;
			numberOfColorReset = 0;
			for (int channelId = 0; channelId < maxNumberOfChannels; channelId++)
			{
				int addr;
				// Positions are filled in reverse, so with 8 channels position 0 shows channel 7
				// and position 7 shows channel 0. Every channel is marked displayed.
				addr = maxNumberOfChannels - (channelId) - 1;
				inThisPositionIs[channelId] = addr;
				isTheChannelDisplayed[addr] = true;
			}
			// numberOfColorReset stays 0 here, so the list holds all maxNumberOfChannels items.
			numberOfItemsInTheListBox = maxNumberOfChannels - numberOfColorReset;
			fillListBoxes = true;
		}
		#endregion


		#region Memory
		private void zoomPlus_Click(object sender, RoutedEventArgs e)
		{
			// Zooming in needs the vertical lines that define the selection and more than one
			// sample in view. Otherwise the press only turns markers on and rebuilds the layout.
			if (initialVerticalLinesAdded && memorySpan > 1)
			{
				expand();
			}
			else
			{

				addMarkers = true;
				getSetUp();
			}
		}
		private void expand()
		{
			double temp;
			temp = zoomEnd;

			// The two zoom positions are swapped if needed so zoomOrigion is never to the right of
			// zoomEnd.
			if (zoomEnd < zoomOrigion)
			{
				zoomEnd = zoomOrigion;
				zoomOrigion = temp;
			}
			// Positions within 3 pixels of either edge snap to that edge, so an almost-full
			// selection keeps the memory ends.
			if (zoomOrigion < 3)
			{
				zoomOrigion = 0;
			}
			if (zoomEnd > patternPlotter.plotterWidth - 3)
			{
				zoomEnd = patternPlotter.plotterWidth;
			}
			
			// The pixel selection maps onto memory in proportion. With a width of 1000, a span of
			// 4096 at offset 0 and positions 250 and 750, the offset becomes 1024 and the span
			// 2048.
			memoryOffset +=memorySpan * zoomOrigion / patternPlotter.plotterWidth;
			memorySpan = memorySpan * (zoomEnd - zoomOrigion) / patternPlotter.plotterWidth;
			logicZoomFactor = (1.0*memorySpan) / SignalGenerator.memorySize;
			getLabels();
		}
		private void getLabels()
		{
			// Labels are relative to memoryPreTriggerFill, so the sample at that index reads 0.
			int offsetInt = (int)memoryOffset - memoryPreTriggerFill;
			timeOrigin = (int)(memoryOffset);
			timeEnd = (int)(memoryOffset + memorySpan);
			
				// In sample mode the ten ticks are span/10 apart. The format puts a + sign on
				// values of zero or more: an offset of -100 with a span of 1000 gives -100, +0,
				// +100 and so on.
				if (clockRateIsNotKnown || !showTime)
				{
				labelClockValueAtT1Heading.Content = "Value\n"+ "At M1";
				labelClockValueAtT2Heading.Content = "Value\n"+"At M2";
				spanTime = memorySpan;
					double temp = spanTime/10.0 ;
					labelSpan.Content = "Span=" + string.Format("{0:0}", spanTime);
					labelOffsetTime.Content = string.Format("{0:+0#;-0#}", offsetInt);
					labelTime1.Content = string.Format("{0:+0#;-0#}", offsetInt + temp);
					labelTime2.Content = string.Format("{0:+0#;-0#}", offsetInt + 2 * temp);
					labelTime3.Content = string.Format("{0:+0#;-0#}", offsetInt + 3 * temp);
					labelTime4.Content = string.Format("{0:+0#;-0#}", offsetInt + 4 * temp);
					labelTime5.Content = string.Format("{0:+0#;-0#}", offsetInt + 5 * temp);
					labelTime6.Content = string.Format("{0:+0#;-0#}", offsetInt + 6 * temp);
					labelTime7.Content = string.Format("{0:+0#;-0#}", offsetInt + 7 * temp);
					labelTime8.Content = string.Format("{0:+0#;-0#}", offsetInt + 8 * temp);
					labelTime9.Content = string.Format("{0:+0#;-0#}", offsetInt + 9 * temp);
				}
				else
				{
				labelClockValueAtT1Heading.Content = "Value\n" + "At T1";
				labelClockValueAtT2Heading.Content = "Value\n" + "At T2";
				spanTime = clockPeriod * memorySpan;
				// In time mode timeOrigin and timeEnd are converted from samples to nanoseconds.
				timeOrigin =(int)( clockPeriod * timeOrigin);
				timeEnd = (int)(clockPeriod * timeEnd);
					double temp = spanTime/10.0;
					double offsetTime = clockPeriod * offsetInt;
					unitFactor = 1;
					unit = "nS";
					// Spans over 1000 ns are shown in microseconds. For example, a period of 10 ns
					// over 4096 samples is 40960 ns, which shows as Span=40.96uS with every tick
					// divided by 1000.
					if (spanTime >1000)
					{
						unit = "uS";
						unitFactor = 1000;
					}
					if (unitFactor == 1)
					{
						offsetTime = offsetTime / unitFactor;
						labelSpan.Content = "Span=" + string.Format("{0:0.}", spanTime) + unit;
						labelOffsetTime.Content = string.Format("{0:+0.#;-0.#}", offsetTime) + unit;
						labelTime1.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + temp)) + unit;
						labelTime2.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 2 * temp)) + unit;
						labelTime3.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 3 * temp)) + unit;
						labelTime4.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 4 * temp)) + unit;
						labelTime5.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 5 * temp)) + unit;
						labelTime6.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 6 * temp)) + unit;
						labelTime7.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 7 * temp)) + unit;
						labelTime8.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 8 * temp)) + unit;
						labelTime9.Content = string.Format("{0:+0.#;-0.#}", (offsetTime + 9 * temp)) + unit;
					}
					else
					{
						spanTime = spanTime / unitFactor;
						temp = temp / unitFactor;
						offsetTime = offsetTime / unitFactor;
						labelSpan.Content = "Span=" + string.Format("{0:0.00}", spanTime) + unit;
						labelOffsetTime.Content = string.Format("{0:+0.00#;-0.00#}", offsetTime) + unit;
						labelTime1.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + temp)) + unit;
						labelTime2.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 2 * temp)) + unit;
						labelTime3.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 3 * temp)) + unit;
						labelTime4.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 4 * temp)) + unit;
						labelTime5.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 5 * temp)) + unit;
						labelTime6.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 6 * temp)) + unit;
						labelTime7.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 7 * temp)) + unit;
						labelTime8.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 8 * temp)) + unit;
						labelTime9.Content = string.Format("{0:+0.00#;-0.00#}", (offsetTime + 9 * temp)) + unit;
					}
				}
			// After the labels change, the reference line and marker values are flagged for update
			// and the buffer indicator is moved.
			refLineUpdateIsRequired = true;
			updatemarkersInfo = true;
			adjustBufferPosition();

		}
		private void adjustBufferPosition()
		{
			// The indicator shows the visible window on a 588-pixel track starting at x = 391. For
			// example, half the memory at a quarter offset gives a width of 294 at x = 538.
			double bufferWidth = 588;
			double bufferwtdth = (1.0 * memorySpan) / SignalGenerator.memorySize * bufferWidth;
			double bufferPositionStart = 391;
			double bufferPositionNormalized = (1.0 * memoryOffset) / SignalGenerator.memorySize;
			double bufferPosition = bufferPositionStart + bufferPositionNormalized * bufferWidth ;
			// The width never drops below 10 pixels, so very deep zooms stay visible, and the left
			// edge is capped at x = 970.
			if (bufferwtdth < 10)
			{
				bufferwtdth = 10;
			}
			if (bufferPosition > 970)
			{
				bufferPosition = 970;
			}
			labelBufferPosition.Width = bufferwtdth;
			labelBufferPosition.Margin = new Thickness(bufferPosition, 54, 0, 0);
		}
		private void zoomMinus_Click(object sender, RoutedEventArgs e)
		{
			contract();
		}
		private void contract()
		{
			// The old window stays centred as the span doubles: [o, o+s] becomes [o-s/2, o+3s/2].
			memoryOffset = memoryOffset - memorySpan / 2;
			if (memoryOffset <0)
			{
				memoryOffset = 0;
			}
			memorySpan = memorySpan * 2;
			// If the doubled window runs past the end of memory, the whole memory is shown
			// instead. With a memorySize of 4096, offset 3000 and span 1000 become 2500 and 2000,
			// and since 4500 > 4096 this falls back to 0 and 4096.
			if (memorySpan + memoryOffset > SignalGenerator.memorySize)
			{
				memorySpan = SignalGenerator.memorySize;
				memoryOffset = 0;
			}
			logicZoomFactor = (1.0 * memorySpan) / SignalGenerator.memorySize;
			getLabels();
		}
		private void resetBotton_Click(object sender, RoutedEventArgs e)
		{
			reset();
			// reset already calls getSetUp once, but this second call runs after reset's later
			// steps, including its hardware update.
			getSetUp();
		}
		#endregion
	}
}
