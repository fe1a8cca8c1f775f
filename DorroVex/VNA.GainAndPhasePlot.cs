using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for VNA
    /// </summary>
    /// 
    public partial class VNA : Window
    {
        /// <summary>
        /// Create the gain and phase plots of S11, S12, S21, S22 or any combination of any one
        /// of these parameters
        /// </summary>
        private void refreshTheGainAndPhasePlot()
        {
            try
            {
                #region S11

                if (ES11)                                               // if S11 has been measured
                {

                    S11 = new double[savedGain.Length];
                    P11 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S11[i] = savedGain[i];                          //      then copy the gain  and phase of S11
                        P11[i] = savedPhase[i];                         //      into local S11 and P11 variables
                    }

                }       // end // if S11 has been measured


                removeS11GainLines();                                   // remove any Gain data from the screen  (this needs to be done - erase data from screen have measured S11)
                removeS11PhaseLines();                                  // remove any Phase data from the screen (this needs to be done - erase data from screen have measured S11)
                gainLineS11 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS11 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];

                keepTheGainAndPhasePlot(    // draw tthe plot of S11 - both gain and phase shown, but maybe elect not to show them depending on user requests
    S11, P11, s11Gain, s11Phase,                                       // draw the gains and phases for S11
    gainCS11, phaseCS11,                                        // colors of the plots for S11
    gainLineS11, phaseLineS11 );                                  // the lines plotted for S11


                #endregion S11

                #region S21 

                if (ES21)                                               // if S21 has been measured
                {

                    S21 = new double[savedGain.Length];
                    P21 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S21[i] = savedGain[i];                          //      then get rid of what may have been in the main S21 variables of gain and phase
                        P21[i] = savedPhase[i];                         //      and sunstitute them with the S21 measurement just made
                    }

                }   //  end if S21 has been measured

                removeS21GainLines();                                   // remove any Gain data from the screen                                                 
                removeS21PhaseLines();                                  // remove any Phase data from the screen

                gainLineS21 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS21 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];

                keepTheGainAndPhasePlot(// draw tthe plot of S21 - both gain and phase shown, but maybe elect not to show them depending on user requests
    S21, P21, s21Gain, s21Phase,                                        // draw the gains and phases for S21
    gainCS21, phaseCS21,                                        // colors of the plots for S21
    gainLineS21, phaseLineS21);                                   // the lines plotted for S21

                #endregion S21

                #region S22

                if (ES22)                                                       // if S22 has been measured
                {

                    S22 = new double[savedGain.Length];
                    P22 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S22[i] = savedGain[i];                                  //      then get rid of what may have been in the main S22 variables of gain and phase
                        P22[i] = savedPhase[i];                                 //      and sunstitute them with the measurement just made
                    }

                }   // end if S22 has been measured


                removeS22GainLines();                                           // remove any Gain data from the screen                                                                     
                removeS22PhaseLines();                                          // remove any Phase data from the screen

                gainLineS22 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS22 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];


                keepTheGainAndPhasePlot(// draw tthe plot of S22 - both gain and phase shown, but maybe elect not to show them depending on user requests
                    S22, P22, s22Gain, s22Phase,                                // draw the gains and phases for S22
                    gainCS22, phaseCS22,                                        // colors of the plots for S22
                    gainLineS22, phaseLineS22);                                 // the lines plotted for S22             


                #endregion S22

                #region S12 

                if (ES12)                                                       // if S12 has been measured
                {

                    S12 = new double[savedGain.Length];
                    P12 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {                                                           //      then get rid of what may have been in the main S12 variables of gain and phase
                        S12[i] = savedGain[i];
                        P12[i] = savedPhase[i];                                 //      and sunstitute them with the measurement just made
                    }

                }   // end if S12 has been measured


                removeS12GainLines();                                   // remove any Gain data from the screen                                                                     
                removeS12PhaseLines();                                  // remove any Phase data from the screen

                gainLineS12 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS12 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];

                keepTheGainAndPhasePlot(// draw tthe plot of S12 - both gain and phase shown, but maybe elect not to show them depending on user requests
                    S12, P12, s12Gain, s12Phase,                                // draw the gains and phases for S12
                    gainCS12, phaseCS12,                                        // colors of the plots for S12
                    gainLineS12, phaseLineS12);                                 // the lines plotted for S12                


                #endregion S12

                labelOverloadUnderloadGainOrImpedance.Content = "";             // remove any previously displayed OL/UL indicators as they may have been the result of screen updating during a refresh operation
                labelOverloadUnderloadPhase.Content = "";

                removeLines();                                                  //  remove all lines plotted on the main screen

                #region load reference if present                              // if a reference is present

                if (referenceIsLoaded)                                          // if something has been loaded into the reference buffer
                {
                    removeRef();                                                // remove it
                    loadRef();                                                  // load it again
                   
                }   // End if something has been loaded into the reference buffer

                #endregion load reference if present


            }   //  end try

            catch
            {

            }   // end catch


        }   // End of refreshTheGainAndPhasePlot
        
               
















































    }   // End of VNA class

}       // End of DorroVex namespace
