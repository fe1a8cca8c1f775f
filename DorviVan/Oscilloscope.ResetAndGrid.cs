/*
 * Restores the oscilloscope window to its default settings and rebuilds the bitmap drawn behind
 * the trace. reset() hides the menus, optionally sends the bias byte to the device, and assigns
 * defaults to many shared fields: channel state, volts and time per division, triggering, display
 * modes and the "previous" values. It also pushes the sampling flags into USBDevice, then calls
 * getSetUp and refreshes the labels. getGridLines reads windowIsNormalized, fineGridIsOn, GColor
 * and the scope screen size, and paints major divisions plus optional fine ticks into a Bgra32
 * WriteableBitmap that becomes gridImage's source.
 */
namespace DorviVan{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Interop;
  using System.Windows.Media.Imaging;
  using System.Windows.Threading;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media.Media3D;
  using System.Net.Sockets;
  using System.Security.Cryptography;
  using System.IO.Ports;
     
  using System.Printing;

  using DorviVan;
 


	/// Interaction logic for Oscilloscope.xaml
  public partial class Oscilloscope:Window{


 /// <summary>
 /// Sets every default in one pass; getSetUp near the end runs only after all the fields below have
 /// been assigned.
 /// </summary>
 public void reset () {

           hideMenus();
                   // ------------ reset for bias voltage-------------------//
               if (Menu.Atmel ) {
                  // Only on Atmel hardware is the signal generator's bias cast to a byte, stored
                  // as the second word's high byte and sent with setScope before any other reset
                  // step.
                  USBDevice.secondWordByteMSB=(byte) SignalGenerator.bias;
                 USBDevice.setScope();
                }

          
                resetColors();  

                // fineGridIsOn must be true before getGridLines runs, so that a normalized window
                // is redrawn with the fine ticks.
                fineGridIsOn=true;
                fineGrid.Header="Remove Fine Grid";
                chOnTop.Header="CH1 On Front";
                chOnTopResizedWindow.Header="CH1 On Front";
                buttonRefSignal.Content="Recall Ref";
                getGridLines();

               if(windowIsNormalized)
               {
                  // The resized-window stack panels are removed only when the window is
                  // normalized; the calibration text block and c are then taken off mainGrid in
                  // both cases.
                  removeResizedWindowStackPanels();
               }

              mainGrid.Children.Remove(textBlockCal);
              mainGrid.Children.Remove(c);
                 resetRefSignal();

                 // The averages text boxes show 10, while numberOfAverages is set separately below
                 // (1 in normal mode, 10 in the 50 Ω mode).
                 textBoxNumberOfAverages.Text="10";
                 textBoxNumberOfAveragesResizedWindow.Text="10";

                 numberOfSamples=10;

                   externalClock=false;
                
                 
                // --------------- start with normal sampling mode--------------//
             comboBoxResizedWindowTriggering.SelectedIndex=0;
             // Both flags are cleared before the calls below, which read them and write them into
             // bit positions of the device command words (bit 5 of the first word, bits 4 and 5 of
             // the third).
             LogicAnalyzer.samplingClockActive=false;
             USBDevice.onePacketTransfer=false;

             USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
             USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
             USBDevice.getThirdWordByteLSB(5, externalClock);

              // --------------- start with normal sampling mode-------------0//
               numberOfAverages=1;
               numberOfSignalsInPeakDetectMode=1;
               
               average = false;
               sampling = true;

               // In the AC-coupled 50 Ω front-end mode the probes are fixed at 1X with 50 Ω
               // labels, the probe buttons are disabled, and averaging with 10 averages replaces
               // plain sampling.
               if(Menu.ACcoupled500PS50Ohms)
            {
               buttonCh1AProbe.Content="1X"; 
               buttonCh2AProbe.Content="1X";

               buttonCh1AProbe.IsEnabled=false;
               buttonCh1VProbe.IsEnabled=false;
               buttonCh2AProbe.IsEnabled=false;
               buttonCh2VProbe.IsEnabled=false;
               labelCh1ProbeSetting.Content="50 Ω"; 
               labelCh2ProbeSetting.Content="50 Ω"; 

                average = true;
                sampling=false;
                numberOfAverages=10;
            }

                     // Because refChannelIsCHangedFromSpectrum is cleared here, the check below is
                     // true on every reset, so the reference frequency channels are always cleared
                     // to 0.
                     SpectrumAnalyzer.refChannelIsCHangedFromSpectrum=false;
                     SpectrumAnalyzer.SARangeHasBeenChanged=false;
                     SpectrumAnalyzer.changeSamplingrate=false;


              if(SpectrumAnalyzer.refChannelIsCHangedFromSpectrum==false)
                {
                    ch1IsUsedAsTheRefFreq=false;
                    ch2IsUsedAsTheRefFreq=false;
                    refFrequency=0;
                }

                // Trigger index 1 is the default, and the demo setup overrides it with 0.
                trigIndex=1;

                if(calibrationWindow.setUpIsForDemo)
                {
                        trigIndex=0;
                }
                
                acDcIndexCh1=0;
                acDcIndexCh2=0;
                



                ch1On=true;
                ch2On=false;

               // Default index 7 for volts per division on both channels and 15 for time per
               // division; these are list indices, not volt or second values.
               ch1VDivIndex=7;
               ch2VDivIndex=7;

              timeDivIndex=15;

              // Probe setting 10 is paired with voltage-probe mode on both channels; only the 50 Ω
              // branch above changes the button text, to 1X.
              ch1ProbeSetting=10;
              ch2ProbeSetting=10;

            ch1VoltageProbe=true;
           ch2VoltageProbe=true;
              
                 showRefSignal=false;
              
          // ----------------- reset measurements---------------//    
          
               meausreVoltCh1=false;
               meausreVoltCh2=false;
               measureTime=false;
              
            //---------default is rising trigger--------//
            risingTrig=true;
                
                 singleTrigger=false;
            
                 autoTrigger=true;
            // ------------ for external trigger single trigger

             holdDataForTheExternalSingleTrigger=false;
             normalTriggerCommandIsSent=false;
             normalTrigger=false;

           //----------- no any modes chosen----------//
             stop=false;
             history=false;

            invCh1=false;
            invCh2=false;
               
                ch1PlusCh2=false;
                ch1MinusCh2=false;

                xy=false;
                yt=true;

                ch1Order=true;

                // ----------------start normal triggering------------//   
                 singleTrigger=false;

                    // These flags mark the trigger and channel mouse positions for resetting.
                    triggerMousePositionReset=true;
                    ch1MousePositionReset=true;
                    ch2MousePositionReset=true;

                    zoomIn=false;
                    zoomOut=false;

                    pk_detect=false;
                    envelope=false;
                    bandwidthLimit=false;

              // ------------ reset new colors for 4 features-----------//
              screenColorIsDone=true;
              // The four "IsDone" flags for screen, grid and channel colors are set to true
              // together after resetColors has run.
              gridColorIsDone=true;
              ch1ColorIsDone=true;
              ch2ColorIsDone=true;
             
              //--------adjust for position-------
               ch1PositionAdustValue=0;
               ch2PositionAdustValue=0;


              //-----value for TriggerPointShift----
                triggerPointShift=0;

              // These "previous" values are what the time-base logic compares against, so each
              // reset starts them from known values.
              previousDivideBYanother2=false;

              //-----ResetValuesWhenChangingTimeBase----
               previousDivideByEight=false;
                previousDivideByFour=0;
                previousRisingTrig=false;

              previousForNormalTrigger=true;
              previousEnableLOwFrequencyCondition=false;
              previousDontUseExternalTrigger=false;

             //-----used for change setup back to previous--
              previousch1VDivIndex=1000;
              // 1000 and 100 differ from the defaults assigned above (7, 0 and 1), so a stored
              // previous index never matches the current one right after a reset.
              previousch2VDivIndex=1000;
 


              previousAcDcIndexCh1=1000;
              previousAcDcIndexCh2=1000;
              previousTrigIndex=100;
              previousClockFromDDSForSampleRate=0;
              previousScopeBandwidth=50;

               // Every utility button gets the same brush from paint.getUtilityBrush.
               buttonAutoSet.Background=paint.getUtilityBrush ();
        
              buttonRefSignal.Background=paint.getUtilityBrush ();
              buttonSaveRefSignal.Background=paint.getUtilityBrush ();
              buttonOptions.Background=paint.getUtilityBrush ();
              print.Background=paint.getUtilityBrush ();
              Help.Background=paint.getUtilityBrush();
           
              save.Background=paint.getUtilityBrush ();
              Open.Background=paint.getUtilityBrush ();
              print.Background=paint.getUtilityBrush ();
          
              SaveSetting.Background=paint.getUtilityBrush ();
              RecallSetting.Background=paint.getUtilityBrush ();
            
              buttonCalibrate.Background=paint.getUtilityBrush ();
              buttonReset.Background=paint.getUtilityBrush ();

              //       ////  -------data recorder--------------//
                   dataRecorder.timingIsChanged=true;

              // getSetUp runs after all the assignments above, so any of these fields it reads
              // already hold their reset values; resetIsDone is set only after it returns.
              getSetUp();

              resetIsDone=true;

              // The volt and time labels are refilled only when the window is not normalized.
              if(!windowIsNormalized)
              {
                fillCh1VoltLabels ();
                fillTheTimeLabels ();
              }
         }


     /// <summary>
     /// Redraws the background grid at the current scope screen size; the border is transparent
     /// when the window is normalized and white otherwise.
     /// </summary>
     void getGridLines () {
              
             if(windowIsNormalized)
             {

              borderScreen.BorderBrush = Brushes.Transparent;

             }
             else
              {
                 borderScreen.BorderBrush = Brushes.White;
              }

             // The image and its border are sized to scopeScreenWidth by scopeScreenHeight, and
             // the bitmap below takes its size from the image.
             gridImage.Height = scopeScreenHeight;
             gridImage.Width =  scopeScreenWidth;

             borderScreen.Height = scopeScreenHeight;
             borderScreen.Width =  scopeScreenWidth;



              //------------set up pixel bitmap for img1 ---- used as background
                WriteableBitmap bmp2 = new WriteableBitmap((int)gridImage.Width,
                                                     (int)gridImage.Height,
            
                                                     96, // DpiX
                                                     96, // DpiY
                                            PixelFormats.Bgra32,
                                            null);
                // The rectangle covers the whole bitmap, so the single WritePixels call at the end
                // replaces every pixel.
                Int32Rect rect = new Int32Rect(0, 0,
                                 (int)gridImage.Width, (int)gridImage.Height);

                // --------so easy to locate point of pixel and write on it----//
               RenderOptions.SetBitmapScalingMode(gridImage,BitmapScalingMode.NearestNeighbor);  

      

     // Pixels that no loop writes keep alpha 0, so only the grid lines show over the background.
     byte[] pixelBuffer = new byte[(int)(gridImage.Width * gridImage.Height *
                            bmp2.Format.BitsPerPixel / 4)];


               // --------modify color--24 bit for human eyes--------
                 int R1 = this.GColor.R;
                 // Every grid pixel uses the same GColor RGB; only the alpha byte differs between
                 // faint, solid and hidden lines.
                 int G1 = this.GColor.G;
                 int B1 = this.GColor.B;
                
                // Byte offset of a pixel: 4 bytes per pixel, so column x and row y map to x*4 +
                // y*4*scopeScreenWidth.
                int pixelindex; //locate no. points in the whole scope screen
              
                // Horizontal lines
               for (int i = 0; i < scopeScreenWidth; i++) {
                            // Eight horizontal lines at rows j*(scopeScreenHeight/8), drawn for
                            // every column; for a height of 400 these are rows 0, 50, …, 350, with
                            // row 400 outside the bitmap.
                            for (int j = 0; j < 8; j++) {
                                int Alpha = 100; // faint
                                // j == 4 is the middle row (200 of 400), drawn solid as the
                                // horizontal center axis, while j == 0 is the top row, written
                                // fully transparent.
                                if (j == 4 ) {
                                   Alpha = 200; // solid
                                } 
                                
                                if (j == 0 ) {

                                     Alpha = 0;
                                }

                                 // Example for a 500×400 screen: column 10 on line j=4 gives 10*4
                                 // + 200*4*500 = 400040.
                                 pixelindex =  (i << 2) + (j * (scopeScreenHeight / 8)) * 4 * scopeScreenWidth; // from left  up corner
                                
                                // write RGB value to the scope screen background

                                pixelBuffer [pixelindex + 0] = (byte) B1; // B  --fill blue in every four byte
                                pixelBuffer [pixelindex + 1] = (byte) G1; // G
                                pixelBuffer [pixelindex + 2] = (byte) R1; // R
                                pixelBuffer [pixelindex + 3] =  (byte) Alpha ;  // A
                             }
                        }

                // Vertical lines
                for (int i = 0; i < scopeScreenHeight; i++) {
                   // Ten vertical lines, drawn for every row; they are written after the
                   // horizontal ones, so where lines cross, the vertical line's alpha wins (column
                   // 0 is transparent even on horizontal lines).
                   for (int j = 0; j < 10; j++) {
                                
                                int Alpha = 100; // faint
                                if (j == 5) { 
                                      
                                       Alpha = 200; // solid 
                                } 
                                
                                if (j == 0) {

                                  Alpha = 0;
                                 }

                                // << binds more loosely than * and /, so this is
                                // (j*scopeScreenWidth/10)*4; for width 500, j=5 is column 250,
                                // byte 1000 of the row.
                                pixelindex = (j * scopeScreenWidth / 10 << 2) + i * 4 * scopeScreenWidth;

                               pixelBuffer [  pixelindex + 0] = (byte) B1;
                                pixelBuffer  [ pixelindex + 1] = (byte) G1;
                                pixelBuffer  [ pixelindex + 2] = (byte) R1;
                                pixelBuffer  [ pixelindex + 3] =  (byte) Alpha ;
                            }
                        }

               

                        // Fine ticks are drawn only in the normalized window with the fine grid
                        // on, as 7-pixel-wide dashes centered on each center axis.
                        if (fineGridIsOn && windowIsNormalized) {

                          //---32 ticks on the vertical center axis
                            for (int i =   scopeScreenWidth / 2 - 3; i < scopeScreenWidth / 2 + 4; i++) {
                              // 32 short horizontal dashes across the vertical center axis,
                              // spanning columns width/2-3 to width/2+3; height 400 gives a step
                              // of 400/32 = 12, so rows 0, 12, …, 372.
                              for (int j = 0; j < 32; j++) {
                                
                                 int Alpha = 200;
                                    if (j == 0) { 
                                   
                                    Alpha = 0;
                                    }
                               
                                    // Height is divided before multiplying, so the step is
                                    // truncated once and repeated; the 40-tick loop below
                                    // multiplies first, so its steps vary by one pixel.
                                    pixelindex = ( i << 2) + j * (scopeScreenHeight / 32) * 4 * scopeScreenWidth;

                                    pixelBuffer [ pixelindex + 0] = (byte) B1;
                                    pixelBuffer  [pixelindex + 1] = (byte) G1;
                                    pixelBuffer  [ pixelindex + 2] = (byte) R1;
                                    pixelBuffer  [ pixelindex + 3] =  (byte) Alpha ;
                                }
                            }

              
              //----40 ticks on the horizontal center axis
               for (int i = scopeScreenHeight / 2 - 3; i < scopeScreenHeight / 2 + 4; i++) {
                             // 40 short vertical dashes across the horizontal center axis,
                             // spanning rows height/2-3 to height/2+3; j=0 at the left edge is
                             // transparent.
                             for (int j = 0; j < 40; j++) {
                                
                                int Alpha = 200;
                                if (j == 0) {     
                                 Alpha = 0;
                                    }
                              
                                // For width 500: j=1 gives 500/40 = 12 and j=2 gives 1000/40 = 25,
                                // so columns vary between 12 and 13 pixels apart.
                                pixelindex = (j * scopeScreenWidth / 40 << 2) + i * 4 * scopeScreenWidth;

                                pixelBuffer [pixelindex + 0] = (byte) B1;
                                pixelBuffer  [pixelindex + 1] = (byte) G1;
                                pixelBuffer  [pixelindex + 2] = (byte) R1;
                                pixelBuffer  [pixelindex + 3] =  (byte) Alpha ;
                            }
                        }
                 }



           // Row stride is 4*scopeScreenWidth bytes, matching the offsets used in the loops; the
           // buffer is copied into the bitmap starting at offset 0.
           bmp2.WritePixels(rect, pixelBuffer, 4 * scopeScreenWidth, 0);  // stride: 4 bytes per pixel, Bgra32 format
                
                // Assigning the new bitmap replaces the previous grid image; nearest-neighbor
                // scaling set above keeps the one-pixel lines from being blurred.
                gridImage.Source=bmp2;
                
            } // -------- end filling grids

}
}
