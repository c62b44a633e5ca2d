/*
 * Smooths the car's G-sensor readings and publishes them as AccelerometerUpdate events. The
 * AccData60Hz handler only stores the latest snapshot, and the periodic Update reads that
 * snapshot. Update pushes one lateral and one longitudinal sample into 10-entry rolling windows
 * and reports their averages, the combined magnitude, and the same values divided by 2.5. Turning
 * the service off empties both windows, so each run starts its averages from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;

using Serilog;

namespace BELDANOR.Core.Services.Hud
{
    public sealed class AccelerometerService : UpdateService
    {

        public event Action<AccelerometerUpdate> OnForceUpdate;
        
        /// <summary>
        /// Rolling windows of at most 10 samples each; Update adds one entry and trims the oldest,
        /// so each average covers the last 10 updates.
        /// </summary>
        private readonly List<Single> longitudinalForceHistory;
        private readonly List<Single> lateralForceHistory;
        private AccData accData;
        private readonly AccService accService;
        /// <summary>
        /// The base receives 1000 divided by the rate, so the default 20 passes 50.
        /// </summary>
        public AccelerometerService(AccService accService, Single updateRate = 20.0f) : base((1000 / updateRate), accService)
        {
            this.accService = accService;
            accService.AccData60Hz += OnAccData;
            longitudinalForceHistory = new List<float>();
            lateralForceHistory = new List<float>();
        }

        ~AccelerometerService()
        {
            Dispose(false);
        }

        private void OnAccData(AccData accData)
        {
            this.accData = accData;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                accService.AccData60Hz -= OnAccData;
            }
            base.Dispose(isDisposing);
        }
        
        protected override void Update(ulong updateId)
        {
            // Skipping until real data arrives keeps empty snapshots out of the windows and out of
            // the averages.
            if (this.accData == null || this.accData.IsDefault)
            {
                return;
            }
            float[] accG = this.accData.Physics.AccG; //G Sensors
            
            // Index 2 of AccG feeds the longitudinal window and index 0 the lateral one.
            this.longitudinalForceHistory.Add(accG[2]);
            if (this.longitudinalForceHistory.Count > 10)
            {
                this.longitudinalForceHistory.RemoveAt(0);
            }
            float lon = this.longitudinalForceHistory.Average();
            float lonOverall = lon / 2.5f;
            
            this.lateralForceHistory.Add(accG[0]);
            if (this.lateralForceHistory.Count > 10)
            {
                this.lateralForceHistory.RemoveAt(0);
            }
            float lat = this.lateralForceHistory.Average();
            float latOverall = lat / 2.5f;

            // Example: averages lat 1.0 and lon 0.5 give TotalG sqrt(1.25) ≈ 1.118, normalized lat
            // 0.4 and lon 0.2, and TotalGNormalized sqrt(0.2) ≈ 0.447.
            this.OnForceUpdate?.Invoke(new AccelerometerUpdate()
            {
                LateralG = lat,
                LongitudinalG = lon,
                TotalG = MathF.Sqrt(lon * lon + lat * lat),
                
                LateralGNormalized = lat / 2.5f,
                LongitudinalGNormalized = lon / 2.5f,
                TotalGNormalized = MathF.Sqrt(

                    lonOverall * lonOverall + latOverall * latOverall
               )
            });
        }

        protected override void OnTurnOn()
        {
            Log.Information("Accelerometer update Service turned On.");
        }
        protected override void OnTurnOff() 
        {
            // Clearing here means that after turning on again, the first averages are built only
            // from new samples.
            this.lateralForceHistory.Clear();
            this.longitudinalForceHistory.Clear();
            Log.Information("Accelerometer update Service turned Off.");
        }
    }
}
