/*
 * Builds one DataConfig by hand and passes it to GainGammaTable.GetGammaTable. It prints the
 * filled table, or exits with code 1 when the call returns false.
 */
using System;
using Gamma;

namespace Example
{
    /// <summary>
    /// Asks the gamma library for a table with RunTest's panel settings and prints it.
    /// </summary>
    public class Program
    {
        public static int Main()
        {
            // These values match the tests' PanelConfig, for which the tests expect 256 entries
            // running from 0 up to gamma_max.
            DataConfig gammaConfig = new DataConfig();
            gammaConfig.gamma = 2.8;
            gammaConfig.input_source_bit = 8;
            gammaConfig.data_path_bit_depth = 24;
            gammaConfig.panel_bit_depth = 18;
            gammaConfig.lumratio = 1.0;
            gammaConfig.lowgray_set = 0.0625;
            gammaConfig.gamma_max = 16383;

            gammaConfig.precision_gray = 1;
            gammaConfig.low_effect = 0;
            gammaConfig.new_data_path_process = 1;

            int[] gammaTable;
            if (!new GainGammaTable().GetGammaTable(out gammaTable, gammaConfig))
            {
                Console.WriteLine("No gamma table: see the Log folder beside Example.exe for why.");
                return 1;
            }
            // Prints 16 space-separated values per line, so a 256-entry table comes out as 16
            // lines.
            Console.WriteLine(GainGammaTable.IntArrayToString(gammaTable, 16));
            return 0;
        }
    }
}
