/*
 * Writes the 16-channel capture in SignalGenerator.data1 and data2 to a timestamped file in a
 * subfolder of the user's Personal folder, as plain text, raw binary or a MATLAB-style script.
 * Each of the three format methods sets exactly one of the saveText, saveBinary and saveMatlab
 * flags and then calls saveData, which checks the flags in turn, so the flags must be set before
 * saveData runs. Every sample is stored as data1[j] << 8 plus data2[j].
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace DorviVan
{
    class logicAnalyzerDLL
    {
        /// <summary>
        /// Suffix appended to the timestamp to form each file name; no extension is added.
        /// </summary>
        public static string fileName = "PriveLiaLogicAnalyzerData";
        public static int numberOfDataCyclesToBeSAved = 1;
        bool saveBinary;
        bool saveText;
        bool saveMatlab;

        //==============================
        //==============================
        private void saveDataInTextFormat()
        {
            saveText = true;
            saveBinary = false;
            saveMatlab = false;
            saveData();
        }

        private void saveDataInBinaryFormat()
        {
            saveText = false;
            saveBinary = true;
            saveMatlab = false;
            saveData();
        }

        private void saveDataInMatlabFormat()
        {
            saveText = false;
            saveBinary = false;
            saveMatlab = true;
            saveData();
        }


        //==============================
        // Save Data
        //===============================
        private void saveData()
        {
            try
            {
                //=================
                // Getting File name
                //=================
                string Now = DateTime.Now.ToString("yyyy") + "_" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + "_" + DateTime.Now.ToString("hh")
                + DateTime.Now.ToString("mm") +
                DateTime.Now.ToString("ss") + "_" + DateTime.Now.ToString("fff");

                // The name built above has the form yyyy_MMdd_hhmmss_fff, where hh is the hour on
                // the 12-hour clock. The target folder is created if it does not exist yet.
                string docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string toDocPath = docPath + "\\PriveLia\\";
                if (!Directory.Exists(toDocPath))
                {
                    Directory.CreateDirectory(toDocPath);
                }

                // The local fileName shadows the static field, which is read here through the
                // class name.
                string fileName = Now + logicAnalyzerDLL.fileName;

                //======================
                // The following segment writes a text file
                //=========================
                int length = SignalGenerator.memorySize;

                if (saveText)
                {
                    string fileNameText = toDocPath + fileName;
                    // Four header lines precede the samples, so the array holds length + 4 lines.
                    int datalength = length + 4;
                    string[] textArray = new string[datalength];

                    // Header lines start with %, which MATLAB treats as a comment.
                    textArray[0] = "%Filename:" + fileName;
                    textArray[1] = "%Sampling Rate = " + Convert.ToString(LogicAnalyzer.clockRate) + " Hz";
                    textArray[2] = "%Number of Samples = " + Convert.ToString(length);
                    textArray[3] = "%///// 16 channel data  /////";

                    for (int i = 4; i < (length + 4); i++)
                    {
                        int j = i - 4;
                        // data1 supplies the high byte and data2 the low byte: data1 = 0x12 and
                        // data2 = 0x34 give 0x1234, written as 4660.
                        textArray[i] = Convert.ToString(((SignalGenerator.data1[j] << 8) + SignalGenerator.data2[j]));
                    }
                    File.WriteAllLines(fileNameText, textArray);
                }
                //======================
                // The following segment saves a binary file
                //======================
                if (saveBinary)
                {
                    string fileNameBinary = toDocPath + fileName;
                    // CreateNew throws if a file of that name already exists, and the catch below
                    // reports it.
                    FileStream file = new FileStream(fileNameBinary, FileMode.CreateNew);
                    BinaryWriter binaryFile = new BinaryWriter(file);


                    for (int i = 0; i < length; i++)
                    {
                        // Each combined value is written in BinaryWriter's little-endian form,
                        // with no header.
                        binaryFile.Write((SignalGenerator.data1[i] << 8) + SignalGenerator.data2[i]);
                    }

                    binaryFile.Close();
                    file.Close();
                }
                //======================
                // The following segment writes a Matlab file
                //======================
                if (saveMatlab)
                {
                    // The D prefix makes the name start with a letter instead of the year's first
                    // digit.
                    fileName = "D" + fileName;

                    string fileNameMatlab = toDocPath + fileName;
                    // Six extra lines: four headers, the opening Ch1=[ and the closing ];.
                    int datalength2 = length + 6;


                    string[] matlabArray = new string[datalength2];
                    matlabArray[0] = "%Filename:" + fileName;
                    matlabArray[1] = "%Sampling Rate = " + Convert.ToString(LogicAnalyzer.clockRate) + " Hz";
                    matlabArray[2] = "%Number of Samples = " + Convert.ToString(length);
                    matlabArray[3] = "%/////16 channel  Data /////";
                    matlabArray[4] = "Ch1=[";

                    for (int i = 5; i < (length + 5); i++)
                    {
                        int j = i - 5;
                        matlabArray[i] = Convert.ToString((SignalGenerator.data1[j] << 8) + SignalGenerator.data2[j]);
                    }

                    matlabArray[length + 5] = "];";

                    File.WriteAllLines(fileNameMatlab, matlabArray);
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from the folder, the file or the data arrays, shows its
                // message instead of propagating.
                MessageBox.Show("Saving data failed: " + ex.Message);
            }
        }

    }
}
