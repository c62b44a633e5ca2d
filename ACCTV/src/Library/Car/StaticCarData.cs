/*
 * A fixed lookup table of per-car values keyed by a lowercase car identifier string, each value a
 * CarData built with an object initializer. Every entry sets BrakeBias, MaxRpm and MaxSteerAngle,
 * and every BrakeBias is negative; only some entries set MaxEngineMap, and only bmw_m4_gt3 also
 * sets MaxTC1 and MaxABS, so any field an entry leaves out keeps whatever default CarData
 * declares. The table is filled once during static initialization, and nothing in this class adds,
 * removes or changes entries afterwards.
 */
using System.Collections.Generic;

namespace ACCTV.Library.Car
{
    /// <summary>
    /// Cars is static readonly, which fixes only the reference; the Dictionary itself stays
    /// mutable, so any code holding it can add or overwrite entries, and the change is seen by
    /// every reader in the process. The collection initializer calls Add for each pair, so a
    /// repeated key would throw ArgumentException during type initialization and surface as
    /// TypeInitializationException on first use. Keys use the default ordinal, case-sensitive
    /// comparer, so "Audi_r8_lms" would not match; the indexer throws KeyNotFoundException for a
    /// missing key, while TryGetValue returns false.
    /// </summary>
    public static class StaticCarData
    {
        /// <summary>
        /// Updated 28.06.23 for 1.13 cars.
        /// </summary>
         public static readonly Dictionary<string, CarData> Cars = new()
        {
            { "amr_v12_vantage_gt3", new CarData { BrakeBias = -0.07f, MaxRpm = 7750, MaxSteerAngle = 320 } },
            { "audi_r8_lms", new CarData { BrakeBias = -0.14f, MaxRpm = 8650, MaxSteerAngle = 360 } },
            { "bentley_continental_gt3_2016", new CarData { BrakeBias = -0.07f, MaxRpm = 7500, MaxSteerAngle = 320 } },
            { "bentley_continental_gt3_2018", new CarData { BrakeBias = -0.07f, MaxEngineMap = 8, MaxRpm = 7400, MaxSteerAngle = 320 } },
            { "bmw_m6_gt3", new CarData { BrakeBias = -0.15f, MaxEngineMap = 9, MaxRpm = 7100, MaxSteerAngle = 283 } },
            { "jaguar_g3", new CarData { BrakeBias = -0.07f, MaxRpm = 8750, MaxSteerAngle = 360 } },
            { "ferrari_488_gt3", new CarData { BrakeBias = -0.17f, MaxRpm = 7300, MaxSteerAngle = 240 } },
            { "honda_nsx_gt3", new CarData { BrakeBias = -0.14f, MaxRpm = 7500, MaxSteerAngle = 310 } },
            { "lamborghini_gallardo_rex", new CarData { BrakeBias = -0.14f, MaxRpm = 8650, MaxSteerAngle = 360 } },
            { "lamborghini_huracan_gt3", new CarData { BrakeBias = -0.14f, MaxRpm = 8650, MaxSteerAngle = 310 } },
            { "lamborghini_huracan_st", new CarData { BrakeBias = -0.14f, MaxRpm = 8650, MaxSteerAngle = 310 } },
            { "lexus_rc_f_gt3", new CarData { BrakeBias = -0.14f, MaxEngineMap = 8, MaxRpm = 7750, MaxSteerAngle = 320 } },
            { "mclaren_650s_gt3", new CarData { BrakeBias = -0.17f, MaxRpm = 7500, MaxSteerAngle = 240 } },
            { "mercedes_amg_gt3", new CarData { BrakeBias = -0.14f, MaxRpm = 7900, MaxSteerAngle = 320 } },
            { "nissan_gt_r_gt3_2017", new CarData { BrakeBias = -0.15f, MaxRpm = 7500, MaxSteerAngle = 320 } },
            { "nissan_gt_r_gt3_2018", new CarData { BrakeBias = -0.15f, MaxEngineMap = 4, MaxRpm = 7500, MaxSteerAngle = 320 } },
            { "porsche_991_gt3_r", new CarData { BrakeBias = -0.21f, MaxRpm = 9250, MaxSteerAngle = 400 } },
            { "porsche_991ii_gt3_cup", new CarData { BrakeBias = -0.15f, MaxRpm = 8500, MaxSteerAngle = 400 } },

            { "amr_v8_vantage_gt3", new CarData { BrakeBias = -0.07f, MaxEngineMap = 8, MaxRpm = 7250, MaxSteerAngle = 320 } },
            { "audi_r8_lms_evo", new CarData { BrakeBias = -0.14f, MaxEngineMap = 8, MaxRpm = 8650, MaxSteerAngle = 360 } },
            { "honda_nsx_gt3_evo", new CarData { BrakeBias = -0.14f, MaxEngineMap = 8, MaxRpm = 7650, MaxSteerAngle = 310 } },
            { "lamborghini_huracan_gt3_evo", new CarData { BrakeBias = -0.14f, MaxEngineMap = 8, MaxRpm = 8650, MaxSteerAngle = 310 } },
            { "mclaren_720s_gt3", new CarData { BrakeBias = -0.17f, MaxEngineMap = 13, MaxRpm = 7700, MaxSteerAngle = 240 } },
            { "porsche_991ii_gt3_r", new CarData { BrakeBias = -0.21f, MaxEngineMap = 8, MaxRpm = 9250, MaxSteerAngle = 400 } },

            { "alpine_a110_gt4", new CarData { BrakeBias = -0.15f, MaxRpm = 6450, MaxSteerAngle = 360 } },
            { "amr_v8_vantage_gt4", new CarData { BrakeBias = -0.20f, MaxRpm = 7000, MaxSteerAngle = 320 } },
            { "audi_r8_gt4", new CarData { BrakeBias = -0.15f, MaxRpm = 8650, MaxSteerAngle = 360 } },
            { "bmw_m4_gt4", new CarData { BrakeBias = -0.22f, MaxRpm = 7600, MaxSteerAngle = 246 } },
            { "chevrolet_camaro_gt4r", new CarData { BrakeBias = -0.18f, MaxRpm = 7500, MaxSteerAngle = 360 } },
            { "ginetta_g55_gt4", new CarData { BrakeBias = -0.18f, MaxRpm = 7200, MaxSteerAngle = 360 } },
            { "ktm_xbow_gt4", new CarData { BrakeBias = -0.20f, MaxRpm = 6500, MaxSteerAngle = 290 } },
            { "maserati_mc_gt4", new CarData { BrakeBias = -0.15f, MaxRpm = 7000, MaxSteerAngle = 450 } },
            { "mclaren_570s_gt4", new CarData { BrakeBias = -0.09f, MaxRpm = 7600, MaxSteerAngle = 240 } },
            { "mercedes_amg_gt4", new CarData { BrakeBias = -0.20f, MaxRpm = 7000, MaxSteerAngle = 246 } },
            { "porsche_718_cayman_gt4_mr", new CarData { BrakeBias = -0.20f, MaxRpm = 7800, MaxSteerAngle = 400 } },

            { "ferrari_488_gt3_evo", new CarData { BrakeBias = -0.17f, MaxEngineMap = 12, MaxRpm = 7600, MaxSteerAngle = 240 }},
            { "mercedes_amg_gt3_evo", new CarData { BrakeBias = -0.14f, MaxEngineMap = 3, MaxRpm = 7600, MaxSteerAngle = 320 } },

            { "bmw_m4_gt3", new CarData { BrakeBias = -0.14f, MaxEngineMap = 8, MaxTC1 = 10, MaxABS = 10, MaxRpm = 7000, MaxSteerAngle = 270 } },
            { "audi_r8_lms_evo_ii", new CarData { BrakeBias = -0.20f, MaxRpm = 8650, MaxSteerAngle = 360 } },
            { "bmw_m2_cs_racing", new CarData { BrakeBias = -0.20f, MaxRpm = 7520, MaxSteerAngle = 180 } },
            { "ferrari_488_challenge_evo", new CarData { BrakeBias = -0.20f, MaxRpm = 8000, MaxSteerAngle = 240 } },
            { "lamborghini_huracan_st_evo2", new CarData { BrakeBias = -0.20f, MaxRpm = 8650, MaxSteerAngle = 310 } },
            { "porsche_992_gt3_cup", new CarData { BrakeBias = -0.20f, MaxRpm = 8750, MaxSteerAngle = 270 } },
            { "ferrari_296_gt3", new CarData { BrakeBias = -0.20f, MaxRpm = 8120, MaxSteerAngle = 400 } },
            { "porsche_992_gt3_r", new CarData { BrakeBias = -0.21f, MaxRpm = 9373, MaxSteerAngle = 400 } },
            { "lamborghini_huracan_gt3_evo2", new CarData { BrakeBias = -0.20f, MaxRpm = 8650, MaxSteerAngle = 310 } },
            { "mclaren_720s_gt3_evo", new CarData { BrakeBias = -0.20f, MaxRpm = 7700, MaxSteerAngle = 240 } }
        };
    }
}
