/*
 * Writes the captured 16-channel samples to a file in a folder under the user's Documents folder.
 * Each private wrapper sets exactly one format flag and then calls saveData, which writes text,
 * raw binary, or a MATLAB-style array. Every sample is data1·256 + data2 from SignalGenerator,
 * with SignalGenerator.memorySize samples per file. Any exception during the save is reported in a
 * message box.
 */
using System;
using System.IO;

namespace DorroVex
{
    class logicAnalyzerDLL
    {
        /// <summary>
        /// This is static and holds the base name; each save adds its prefixes to a local copy of
        /// it.
        /// </summary>
        public static string fileName = "PriveLiaLogicAnalyzerData";
        public static int numberOfDataCyclesToBeSAved = 1;

		/// <summary>
		/// Format selectors. Each wrapper sets all three so that only one format is written per
		/// call.
		/// </summary>
		bool saveBinary;
		bool saveText;
		bool saveMatlab;

		public logicAnalyzerDLL()
        {
        }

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

		private void saveData()
		{
			// Timestamp prefix in the pattern yyyy_MMdd_hhmmss_fff. "hh" is the 12-hour clock hour
			// and fff is milliseconds.
			string date = DateTime.Now.ToString("yyyy") + "_" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + "_" +
					DateTime.Now.ToString("hh") + DateTime.Now.ToString("mm") + DateTime.Now.ToString("ss") + "_" + DateTime.Now.ToString("fff");

            try
            {
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // File location will be : [User Directory]\Documents\PriveLia\
                // Typically, at C:\Users\[User name]\Documents\PriveLia\
                string path = dir + @"\PriveLia\";

                // Create the directory if it does not already exist
                System.IO.Directory.CreateDirectory(path);

                // Local name that shadows the static base name: timestamp followed by the base
                // name.
                string fileName = date + logicAnalyzerDLL.fileName;
                int len = SignalGenerator.memorySize;

                // Save in text format
                if (saveText)
                {
                    string saveFileName = path + fileName;
                    // Four header lines precede the samples; lines starting with % are comment
                    // lines for MATLAB.
                    int linesCount = len + 4;
                    string[] lines = new string[linesCount];
                    lines[0] = "%Filename:" + fileName;
                    lines[1] = "%Sampling Rate = " + Convert.ToString(LogicAnalyzer.clockRate) + " Hz";
                    lines[2] = "%Number of Samples = " + Convert.ToString(len);
                    lines[3] = "%///// 16 channel data  /////";

                    for (int i = 4; i < len + 4; i++)
                    {
                        int j = i - 4;
                        // data1 supplies the high byte. For example, data1 18 and data2 52 give
                        // 18·256 + 52 = 4660.
                        lines[i] = Convert.ToString((SignalGenerator.data1[j] * 256 + SignalGenerator.data2[j]));
                    }
                    System.IO.File.WriteAllLines(saveFileName, lines);
                }


                // Save in binary format
                if (saveBinary)
                {
                    string saveFileName = path + fileName; 
                    // CreateNew throws if the file already exists. The outer catch then reports
                    // the failed save.
                    FileStream f = new FileStream(saveFileName, FileMode.CreateNew);
                    BinaryWriter writer = new BinaryWriter(f);

                    // Writes the samples with no header, one value per sample in the writer's
                    // native encoding.
                    for (int i = 0; i < len; i++)
                    {
                        writer.Write((SignalGenerator.data1[i] * 256 + SignalGenerator.data2[i]));
                    }
                    writer.Close();
                    f.Close();
                }



                // Save in matlab format
                if (saveMatlab)
                {
                    // The MATLAB file gets a "D" prefix. Its samples sit between "Ch1=[" and "];",
                    // giving a file that assigns the whole capture to Ch1. Six extra lines
                    // surround the samples.
                    fileName = "D" + fileName;
                    string saveFileName = path + fileName;
                    int linesCount = len + 6;
                    string[] lines = new string[linesCount];
                    lines[0] = "%Filename:" + fileName;
                    lines[1] = "%Sampling Rate = " + Convert.ToString(LogicAnalyzer.clockRate) + " Hz";
                    lines[2] = "%Number of Samples = " + Convert.ToString(len);
                    lines[3] = "%/////16 channel  Data /////";
                    lines[4] = "Ch1=[";

                    for (int i = 5; i < len+5; i++)
                    {
                        int j = i - 5;
                        lines[i] = Convert.ToString(SignalGenerator.data1[j]*256 + SignalGenerator.data2[j]);
                    }

                    lines[len+5] = "];";

                    System.IO.File.WriteAllLines(saveFileName, lines);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Saving data failed: " + ex.Message);
            }
		}
	}
}
