/*
 * Stand-in for the vendor's native GammaOpt0201.dll, which can't be had here. It exports only
 * GammaTable, the one function the library calls, and computes a plain power-law gamma table.
 * Built as libGammaOpt0201.so beside Gamma.dll by GammaOpt0201.targets; Mono loads it for
 * "GammaOpt0201.dll".
 */
#include <math.h>

/* Laid out field for field like src/DataConfig.cs. */
typedef struct
{
    double gamma;
    int input_source_bit;
    int data_path_bit_depth;
    int panel_bit_depth;
    double lumratio;
    double lowgray_set;
    int gamma_max;
    int low_effect;
    int precision_gray;
    int new_data_path_process;
} DataConfig;

/* Fills 2^input_source_bit entries and returns 0; returns nonzero, writing nothing, when the
 * settings can't give a table. */
int GammaTable(int *data_output, DataConfig *config_seted)
{
    int i;
    int n;
    if (config_seted->gamma <= 0 || config_seted->input_source_bit < 1 || config_seted->input_source_bit > 16)
    {
        return 1;
    }
    n = 1 << config_seted->input_source_bit;
    for (i = 0; i < n; i++)
    {
        data_output[i] = (int)lround(config_seted->gamma_max * config_seted->lumratio * pow(i / (n - 1.0), config_seted->gamma));
    }
    return 0;
}
