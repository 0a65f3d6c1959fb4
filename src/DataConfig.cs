/*
 * Settings passed by reference to the native GammaTable call in GainGammaTable.
 */
namespace Gamma
{
    //配置GAIN处理时所需的各参数结构
    public struct DataConfig
    {
        /// <summary>
        /// Marshalled in declaration order, so reordering these fields changes what the native side
        /// reads.
        /// </summary>
        public double gamma;
        public int input_source_bit;
        public int data_path_bit_depth;
        public int panel_bit_depth;
        public double lumratio;
        public double lowgray_set;
        public int gamma_max;
        public int low_effect;
        public int precision_gray;
        public int new_data_path_process;
    }
}
