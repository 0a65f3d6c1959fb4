/*
 * Gets a gamma lookup table from a native library. GetGammaTable sizes an int array from the input
 * bit depth, passes it with a DataConfig to the native GammaTable export, and treats a zero return
 * as success. RunTest shows one filled-in configuration, and IntArrayToString formats a table as
 * text with a fixed number of values per line. Exceptions from the native call go to
 * Log.LogException and become a false return instead of being thrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Gamma
{
    public class GainGammaTable
    {
        #region DLL Import

        /// <summary>
        /// 得到Gamma表
        /// data_output 输出GAMMA表
        /// config_seted    DataConfig数据结构的对象，含gamma值及Gamma表等参数
        /// </summary>
        [DllImport("GammaOpt0201.dll", EntryPoint = "GammaTable", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GammaTable(int[] data_output, ref DataConfig config_seted);

        /// <summary>
        /// 得到DLL版本号，用于和主程序核对
        /// </summary>
        [DllImport("GammaOpt0201.dll", EntryPoint = "GetModelDLLVersion", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetModelDLLVersion();

        #endregion

        /// <summary>
        /// Sample run with fixed panel settings. The resulting table and return value are not used.
        /// </summary>
        public void RunTest()
        {
            int[] gammaTable;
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
            GetGammaTable(out gammaTable, gammaConfig);
        }

        /// <summary>
        /// 从DLL得到GammaTable
        /// </summary>
        public bool GetGammaTable(out int[] gammaTable, DataConfig dataConfig)
        {
            bool flag = true;
            gammaTable = null;          
            try
            {
                // One entry per input level: input_source_bit 8 gives 1 << 8 = 256 ints, and the
                // native call writes straight into this buffer.
                gammaTable = new int[1 << dataConfig.input_source_bit];
                // dataConfig is the caller's struct copied by value, so anything the native code
                // writes back through ref stays in this method.
                int ret = GammaTable(gammaTable, ref dataConfig);
                if (ret == 0)
                {
                    flag = true;
                }
                else
                {
                    // On a nonzero return the caller gets null together with false, not a partly
                    // filled table.
                    gammaTable = null;
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                // If the exception comes from the native call, the allocated array is still in
                // gammaTable when false is returned.
                Log.Log.LogException(ex);
                return false;
            }
            return flag;
        }

        /// <summary>
        /// Every value except the last is followed by a newline after each length-th value and by a
        /// space otherwise. The last value is appended with no separator. For example, {1,2,3,4,5}
        /// with length 2 gives "1 2\n3 4\n5".
        /// </summary>
        public static string IntArrayToString(int[] data, int length)
        {
            int index = 0;
            StringBuilder sb = new StringBuilder();
            while (index < data.Length - 1)
            {
                sb.Append(Convert.ToString(data[index++]));
                if (index % length == 0)
                {
                    sb.Append('\n');
                }
                else
                {
                    sb.Append(' ');
                }
            }
            // An empty array skips the loop and fails here at index -1. A length of zero fails on
            // the modulo once the array has two or more values.
            sb.Append(Convert.ToString(data[data.Length - 1]));
            return sb.ToString();
        }
    }
}
