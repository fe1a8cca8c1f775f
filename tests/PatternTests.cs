/*
 * Tests the boolean formula evaluator and the CSV writer and reader. A local copy of the math
 * window's flow slices each channel row of a bit matrix, binds it as CHn, evaluates the formula
 * and writes the result over the same range. Other tests bind short bit strings directly and check
 * operator precedence, the rejection of bad formulas and where eval's result starts. The CSV tests
 * check that a row written under a given culture reads back unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace DorroVex.Tests
{
    // Pattern Generator: the math window writes a channel from a boolean formula through
    // BoolSignalExp (patternGeneratorMathWindow.applyLogic). The windows themselves need WPF.
    public class PatternTests
    {
        // As applyLogic does it: every channel goes in as CH1..CHn, sliced to fromMemory..toMemory,
        // and the result is written back into the selected channel over the same range.
        static void applyFormula(bool[,] dataBits, int channelSelection, string formula, int fromMemory, int toMemory)
        {
            BoolSignalExp graph = new BoolSignalExp(formula);
            // Both ends are inclusive: fromMemory 3 and toMemory 7 give 5 samples.
            int length = toMemory - fromMemory + 1;
            for (int i = 0; i < dataBits.GetLength(0); i++)
            {
                bool[] lData = new bool[length];
                for (int j = 0; j < length; j++)
                {
                    lData[j] = dataBits[i, fromMemory + j];
                }
                // Channel names are 1-based, so row 0 is bound as CH1. Every row is bound,
                // including the one being overwritten, so a formula may read the selected
                // channel's old bits.
                graph.setValue(string.Format("CH{0}", (i + 1)), lData);
            }
            // eval takes a start and an exclusive end, as ResultStartsAtTheFirstSampleOfTheRange
            // shows. So 0..length covers the whole slice, and result index k − fromMemory lines up
            // with memory sample k.
            bool[] bExp = graph.eval(0, length);
            for (int k = fromMemory; k <= toMemory; k++)
            {
                dataBits[channelSelection, k] = bExp[k - fromMemory];
            }
        }

        /// <summary>
        /// One bit per character: '1' gives true, and any other character gives false.
        /// </summary>
        static bool[] bits(string s)
        {
            bool[] b = new bool[s.Length];
            for (int i = 0; i < s.Length; i++) b[i] = s[i] == '1';
            return b;
        }

        /// <summary>
        /// The inverse of bits, so that results can be compared as strings.
        /// </summary>
        static string text(bool[] b)
        {
            char[] c = new char[b.Length];
            for (int i = 0; i < b.Length; i++) c[i] = b[i] ? '1' : '0';
            return new string(c);
        }

        [Fact]
        public void MathWindowFormulaWritesTheExpectedBitsIntoTheSelectedRange()
        {
            string[] rows = { "1101101011", "0110100110", "0000010100", "0000000000" };
            bool[,] dataBits = new bool[4, 10];
            for (int ch = 0; ch < 4; ch++)
                for (int s = 0; s < 10; s++)
                    dataBits[ch, s] = rows[ch][s] == '1';

            // Over samples 3..7, CH1 = 11010, CH2 = 01001 and CH3 = 00101. CH1 && !CH2 gives
            // 10010, and || CH3 gives 10111, which lands in CH4 at samples 3..7; samples outside
            // the range keep their zeros.
            applyFormula(dataBits, 3, "CH1 && !CH2 || CH3", 3, 7);

            bool[] ch4 = new bool[10];
            for (int s = 0; s < 10; s++) ch4[s] = dataBits[3, s];
            Assert.Equal("0001011100", text(ch4));
            Assert.True(dataBits[0, 0] && !dataBits[1, 0]); // the operand channels are left as they were
        }

        // Samples 0..7 hold every combination: CH1 is bit 0 of the sample index, CH2 bit 1, CH3 bit 2.
        [Theory]
        [InlineData("CH1 || CH2 && CH3", "01010111")]   // && before ||
        [InlineData("CH1 && CH2 ^ CH3", "00010100")]    // ^ before &&
        [InlineData("CH1 && CH2 == CH3", "01000001")]   // == before &&
        [InlineData("(CH1 || CH2) && CH3", "00000111")] // parentheses first
        [InlineData("!CH1 && CH2", "00100010")]         // ! takes only the next operand
        [InlineData("!(CH1 && CH2)", "11101110")]
        public void OperatorsFollowTheirPrecedence(string formula, string expected)
        {
            // Sample 6 (CH1 0, CH2 1, CH3 1) separates the first two cases: with && binding first,
            // CH1 || CH2 && CH3 gives 1, while with ^ binding first, CH1 && CH2 ^ CH3 gives 0 &&
            // (1 ^ 1) = 0.
            BoolSignalExp exp = new BoolSignalExp(formula);
            exp.setValue("CH1", bits("01010101"));
            exp.setValue("CH2", bits("00110011"));
            exp.setValue("CH3", bits("00001111"));
            Assert.Equal(expected, text(exp.eval(0, 8)));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("   ")]
        [InlineData("(CH1 && CH2")]
        [InlineData("CH1 &&")]
        [InlineData("CH1 || CH9")]
        [InlineData("CH1 | CH2")]
        public void InvalidFormulaIsRejected(string formula)
        {
            // Construction, binding and evaluation all run inside the lambda, so a formula may be
            // rejected at any of these steps. ThrowsAny also accepts exceptions derived from
            // ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() =>
            {
                BoolSignalExp exp = new BoolSignalExp(formula);
                exp.setValue("CH1", bits("0101"));
                exp.setValue("CH2", bits("0011"));
                exp.eval(0, 4);
            });
        }

        [Fact]
        public void ResultStartsAtTheFirstSampleOfTheRange()
        {
            BoolSignalExp exp = new BoolSignalExp("CH1 || CH2");
            exp.setValue("CH1", bits("100100"));
            exp.setValue("CH2", bits("000010"));
            // At indices 2, 3 and 4, CH1 || CH2 is 0|0, 1|0 and 0|1. So eval(2, 5) returns three
            // values starting with sample 2, and sample 5 is not included.
            Assert.Equal("011", text(exp.eval(2, 5)));
        }

        [Theory]
        [InlineData("CH1", "101")]
        [InlineData("!CH1 || CH2", "011")]
        [InlineData("CH1 && CH2 || CH3", "011")]
        [InlineData("(CH1 || CH3) && !CH2", "110")]
        public void AnyFormulaStartsAtTheFirstSampleOfTheRange(string formula, string expected)
        {
            // At samples 2..4, CH1 = 101, CH2 = 001 and CH3 = 010. For example, (CH1 || CH3) is
            // 111 and !CH2 is 110, which gives 110.
            BoolSignalExp exp = new BoolSignalExp(formula);
            exp.setValue("CH1", bits("001010"));
            exp.setValue("CH2", bits("000011"));
            exp.setValue("CH3", bits("000100"));
            Assert.Equal(expected, text(exp.eval(2, 5)));
        }

        // The wizard's .csv export and import go through CsvFileWriter and CsvFileReader; the
        // separator follows the current culture.
        static CsvRow writeAndReadBack(string culture, params string[] values)
        {
            // CurrentCulture is replaced only around the write and read and is restored in
            // finally, so a failed assertion does not leave later tests on the same thread under
            // the test culture.
            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                MemoryStream file = new MemoryStream();
                // The using block closes the writer before file.ToArray() copies its bytes for the
                // reader.
                using (CsvFileWriter writer = new CsvFileWriter(file))
                {
                    CsvRow row = new CsvRow();
                    row.AddRange(values);
                    writer.WriteRow(row);
                }
                CsvRow read = new CsvRow();
                using (CsvFileReader reader = new CsvFileReader(new MemoryStream(file.ToArray())))
                {
                    // Only the first row is read back, and the assertion requires that there is
                    // one.
                    Assert.True(reader.ReadRow(read));
                }
                return read;
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void CsvRowIsWrittenUnderTheInvariantCulture()
        {
            // An empty culture name gives the invariant culture.
            Assert.Equal(new[] { "Addr", "0x1f" }, writeAndReadBack("", "Addr", "0x1f"));
        }

        [Theory]
        [InlineData("de-DE", "0x1,0x2")]            // a comma in a ';' file's only value
        [InlineData("en-US", "I2C;write", "0x1f")]  // a semicolon in a ',' file's value
        public void CsvValueWithTheOtherSeparatorReadsBack(string culture, params string[] values)
        {
            // de-DE separates with ';' and en-US with ','. Each value holds the other culture's
            // separator and must come back as one field.
            Assert.Equal(values, writeAndReadBack(culture, values));
        }

        [Fact]
        public void CsvRowsAfterABlankLineAreRead()
        {
            CsvRow row = new CsvRow();
            int rows = 0;
            byte[] file = System.Text.Encoding.ASCII.GetBytes("Addr,Data\n\n0x1,0x2\n");
            using (CsvFileReader reader = new CsvFileReader(new MemoryStream(file)))
            {
                while (reader.ReadRow(row)) rows++;
            }
            // The blank line counts as a row of its own, so three reads succeed. The reused row
            // ends up holding only the last line's values, not those of earlier lines.
            Assert.Equal(3, rows);
            Assert.Equal(new[] { "0x1", "0x2" }, row);
        }
    }
}
