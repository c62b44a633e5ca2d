/*
 * Mutable per-sample record of driver inputs, car dynamics, assist settings and per-wheel
 * readings. It is filled either with zeros or from one AccData frame plus values the caller
 * supplies: sector, gear, corner speed and world coordinates.
 */
using ACC_DRIVE.Interfaces;
using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Types;

public struct TelemetryPoint
	: ITelemetryPointV2
{
	/// <summary>
	/// new TelemetryPoint() sets every member to zero or default(Wheels), the same values
	/// default(TelemetryPoint) holds without running this constructor.
	/// </summary>
	public TelemetryPoint()
	{
		Sector = 0;
		Spline = 0f;
		Speed = 0f;
		Laptime = 0;
		Throttle = 0f;
		Brake = 0f;
		Rpm = 0;
		CornerSpeed = 0;
		TC = 0;
		TC2 = 0;
		ABS = 0;
		BB = 0f;
		TCActiv = 0f;
		ABSActiv = 0f;
		SteerAngle = 0f;
		PositionX = 0f;
		PositionZ = 0f;
		FinalFF = 0f;
		GFLong = 0f;
		GFLat = 0f;
		TyreTemp = default(Wheels);
		TyrePressure = default(Wheels);
		BrakeTemp = default(Wheels);
		SuspensionTravel = default(Wheels);
		WheelSlipFL = 0f;
		WheelSlipFR = 0f;
		WheelSlipRL = 0f;
		WheelSlipRR = 0f;
		Gear = 0;
	}

	public TelemetryPoint(AccData e, int sector, int gear, int cornerSpeed, NetVec3 coordinates)
	{
		// Gear starts at 0 so it has a value when the branch below is skipped. A gear argument of
		// 1 is therefore stored as 0, while every other value, including 0 and negatives, is
		// copied as is.
		Gear = 0;
		Sector = sector;
		Spline = e.Graphics.normalizedCarPosition;
		Laptime = e.Graphics.iCurrentTime;
		Speed = e.Physics.SpeedKmh;
		Throttle = e.Physics.Gas;
		Brake = e.Physics.Brake;
		SteerAngle = e.Physics.SteerAngle;
		if (gear != 1)
		{
			Gear = gear;
		}
		Rpm = e.Physics.Rpms;
		CornerSpeed = cornerSpeed;
		TC = e.Graphics.TC;
		TC2 = e.Graphics.TCCUT;
		ABS = e.Graphics.ABS;
		BB = e.Physics.BrakeBias;
		TCActiv = e.Physics.TcInAction;
		ABSActiv = e.Physics.AbsInAction;
		// Only the X and Z coordinates are kept; Y is dropped.
		PositionX = coordinates.X;
		PositionZ = coordinates.Z;
		TyreTemp = new Wheels(e.Physics.tyreTemp);
		TyrePressure = new Wheels(e.Physics.WheelsPressure);
		BrakeTemp = new Wheels(e.Physics.BrakeTemp);
		SuspensionTravel = new Wheels(e.Physics.SuspensionTravel);
		FinalFF = e.Physics.FinalFF;
		// AccG index 2 supplies the longitudinal value and index 0 the lateral one; index 1 is not
		// read.
		GFLong = e.Physics.AccG[2];
		GFLat = e.Physics.AccG[0];
		// WheelSlip needs at least four entries, read in the order FL, FR, RL, RR; a shorter array
		// makes the indexing throw.
		var wheelSlip = e.Physics.WheelSlip;
		WheelSlipFL = wheelSlip[0];
		WheelSlipFR = wheelSlip[1];
		WheelSlipRL = wheelSlip[2];
		WheelSlipRR = wheelSlip[3];
	}

	public int Sector { readonly get; set; }
	public float Spline { readonly get; set; }
	public float Speed { readonly get; set; }
	public int Laptime { readonly get; set; }
	public float Throttle { readonly get; set; }
	public float Brake { readonly get; set; }
	public int Gear { readonly get; set; }
	public int Rpm { readonly get; set; }
	public int CornerSpeed { readonly get; set; }
	public int TC { readonly get; set; }
	public int TC2 { readonly get; set; }
	public int ABS { readonly get; set; }
	public float BB { readonly get; set; }
	public float TCActiv { readonly get; set; }
	public float ABSActiv { readonly get; set; }
	public float SteerAngle { readonly get; set; }
	public float PositionX { readonly get; set; }
	public float PositionZ { readonly get; set; }
	public float FinalFF { readonly get; set; }
	public float GFLong { readonly get; set; }
	public float GFLat { readonly get; set; }
	public Wheels TyreTemp { readonly get; set; }
	public Wheels TyrePressure { readonly get; set; }
	public Wheels BrakeTemp { readonly get; set; }
	public Wheels SuspensionTravel { readonly get; set; }
	public float WheelSlipFL { readonly get; set; }
	public float WheelSlipFR { readonly get; set; }
	public float WheelSlipRL { readonly get; set; }
	public float WheelSlipRR { readonly get; set; }
}
