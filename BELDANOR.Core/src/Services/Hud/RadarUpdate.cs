/*
 * Radar cars for one frame, and whether the radar should show.
 */
using System.Collections.Generic;
using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Services.Hud;

public record RadarUpdate(List<RadarCar> RadarCars, bool IsVisible);
