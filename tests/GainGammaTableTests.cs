/*
 * Checks GainGammaTable from outside: how IntArrayToString lays out numbers, and that
 * GetGammaTable returns true with the library's table or false with a null table. PanelConfig
 * builds the shared input, which LogTests reuses too.
 */
using Xunit;

namespace Gamma.Tests
{
    public class GainGammaTableTests
    {
        /// <summary>
        /// RunTest's panel settings.
        /// </summary>
        internal static DataConfig PanelConfig()
        {
            DataConfig config = new DataConfig();
            config.gamma = 2.8;
            config.input_source_bit = 8;
            config.data_path_bit_depth = 24;
            config.panel_bit_depth = 18;
            config.lumratio = 1.0;
            config.lowgray_set = 0.0625;
            config.gamma_max = 16383;
            config.precision_gray = 1;
            config.low_effect = 0;
            config.new_data_path_process = 1;
            return config;
        }

        [Fact]
        public void IntArrayToStringBreaksTheLineAfterEveryLengthValues()
        {
            // With length 2, five values give two full lines plus a leftover; four values show
            // that no newline follows the last full line.
            Assert.Equal("1 2\n3 4\n5", GainGammaTable.IntArrayToString(new[] { 1, 2, 3, 4, 5 }, 2));
            Assert.Equal("1 2\n3 4", GainGammaTable.IntArrayToString(new[] { 1, 2, 3, 4 }, 2));
        }

        [Fact]
        public void GetGammaTableReturnsTheTableTheLibraryFilled()
        {
            int[] table;
            Assert.True(new GainGammaTable().GetGammaTable(out table, PanelConfig()));
            // An 8-bit input source gives 2^8 = 256 entries; the ends are pinned to 0 and
            // gamma_max, and the middle only has to lie strictly between them.
            Assert.Equal(256, table.Length);
            Assert.Equal(0, table[0]);
            Assert.Equal(16383, table[255]);
            Assert.InRange(table[128], 1, 16382);
        }

        [Fact]
        public void GetGammaTableReportsTheLibrarysFailureWithoutATable()
        {
            DataConfig config = PanelConfig();
            // A gamma of 0 makes the library fail, and the out parameter comes back null rather
            // than as a partial table.
            config.gamma = 0;
            int[] table;
            Assert.False(new GainGammaTable().GetGammaTable(out table, config));
            Assert.Null(table);
        }
    }
}
