/*
 * Holds one telemetry snapshot of a car and its driver as an immutable value and turns it into a
 * binary message and back. ToNetBytes writes the fields to a BinaryWriter in a fixed order.
 * FromNetBytes rebuilds a value by reading the same fields from a BinaryReader in that same order.
 * No field names or tags go on the wire, so these two methods alone define the layout. Integers
 * are sent big-endian through IPAddress byte-order swaps, enums as single bytes and booleans as
 * one byte each. Floats, strings, Wheels, NetVec3 and BodyWorkDamage use their own helpers.
 */
using System;
using System.Net;
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

/// <summary>
/// As a readonly record struct, two snapshots compare equal only when every property matches. The
/// init-only properties can be set only in an object initializer, which is how FromNetBytes builds
/// each value.
/// </summary>
public readonly record struct Telemetry : IMessage
{
    /// <summary>
    /// A constant that does not depend on any field, so every instance reports the same message
    /// kind.
    /// </summary>
    public MessageType Type => MessageType.Telemetry;

    /// <summary>
    /// The first four bytes of every encoded snapshot.
    /// </summary>
    public int Id { get; init; }
    public string DriverName { get; init; } // Пилот
    public int Lap { get; init; } // Текущий круг
    public float Fuel { get; init; } // Топливо
    public float FuelPerLap { get; init; } // Топливо/круг
    public float FuelEstimatedLaps { get; init; } // Топливо на кругов
    public Wheels PadWear { get; init; } // Колодки %
    public Wheels DiscWear { get; init; } // Диски %
    public int FrontPad { get; init; } // Передние колодки
    public int RearPad { get; init; } // Задние колодки
    public bool IsLapValid { get; init; } // Круг действителен
    public int LapTime { get; init; } // Время круга
    public int BestTime { get; init; } // Лучшее время
    public int PreviousTime { get; init; } // Предыдущее время
    public int CurrentSectorIndex { get; init; } // Текущий сектор
    public int Sector1Time { get; init; } // Время 1-го сектора
    public int Sector2Time { get; init; } // Время 2-го сектора
    public int Sector3Time { get; init; } // Время 3-го сектора
    public bool InPit { get; init; } // В пит
    public bool InPitLane { get; init; } // В пит линия
    /// <summary>
    /// Sent as a single byte, like every enum in this struct. Only the low byte of the enum value
    /// survives, so enum values must fit in 0–255 to round-trip.
    /// </summary>
    public AssettoCorsaSharedMemory.AC_SESSION_TYPE Session { get; init; } // Текущая сессия
    public AssettoCorsaSharedMemory.ACC_TRACK_GRIP_STATUS Grip { get; init; } // Сцепление трассы
    public AssettoCorsaSharedMemory.ACC_RAIN_INTENSITY Condition { get; init; } // Состояние сессии
    public float SessionLeft { get; init; } // Сессия, осталось
    public int DriverStintTimeLeft { get; init; } // Стинт, сек
    public int DriverStintTotalTimeLeft { get; init; } // Стинт, всего, сек
    public Wheels TyrePressure { get; init; } // Давление в шинах
    public Wheels TyreTemp { get; init; } // Температура шин
    public Wheels BrakeTemp { get; init; } // Температура тормозов
    public bool HasWetTyre { get; init; } // Есть ли дождевые шины
    /// <summary>
    /// Encoded differently from the Wheels fields; see the matching step in ToNetBytes.
    /// </summary>
    public BodyWorkDamage BodyworkDamage { get; init; } // Human-readable ACC car damage
    public Wheels SuspensionDamage { get; init; } // Стороны подвески
    public float AirTemp { get; init; } // Темп. воздуха
    public float RoadTemp { get; init; } // Темп. дорожнего покрытия
    public float Wind { get; init; } // Ветер
    public float MaxFuel { get; init; } // Бак
    public int CurrentTyreSet { get; init; } // Выбранный комплект шин
    /// <summary>
    /// On the wire this comes after Orientation, so declaration order is not the encoding order.
    /// </summary>
    public NetVec3 CarPosition { get; init; } // Точное X,Y,Z траектории
    public float MfdFuelToAdd { get; init; } // MFD заправка, л
    public int MfdTyreSet { get; init; } // MFD шины
    public Wheels MfdTyrePressures { get; init; } // MFD давление в шинах
    public NetVec3 Orientation { get; init; } // Ориентация
    public Wheels StartingPressure { get; init; } // Стартовое давление
    public Wheels PressureLoss { get; init; } // Потеря давления относительно стартового
    public string Track { get; init; } // Название трассы
    public AssettoCorsaSharedMemory.ACC_RAIN_INTENSITY Condition10Min { get; init; } // Состояние через 10 минут
    public AssettoCorsaSharedMemory.ACC_RAIN_INTENSITY Condition30Min { get; init; } // Состояние через 30 минут
    public float Speed { get; init; } // Скорость
    public int Gear { get; init; } // Передача
    public bool IsEngineRunning { get; init; } // Стартован ли двигатель
    public float UsedFuel { get; init; } // Израсходованный бензин
    public int DeltaTime { get; init; } // Отставание/опережение (мс)
    public AssettoCorsaSharedMemory.AC_STATUS GameStatus { get; init; } // Статус игры
    /// <summary>
    /// Sent as its 64-bit Ticks count in 100-nanosecond units. For example, 14:30 is 52,200
    /// seconds, or 522,000,000,000 ticks.
    /// </summary>
    public TimeSpan TimeOfDay { get; init; } // Внутриигровое время дня
    public string CarModel { get; init; } // Модель машины
    /// <summary>
    /// Already a byte, so it is written as one byte without any byte-order swap.
    /// </summary>
    public byte TrackLimitWarnings { get; init; } // Предупреждения о треке
    public string TimeGained { get; init; } // Выигранное время за нарушения
    public AssettoCorsaSharedMemory.AC_PENALTY_TYPE Penalty { get; init; } // Активный штраф
    public Wheels WheelSlip { get; init; } // Скольжение колёс
    public int Position { get; init; } // Позиция!

    public float Throttle { get; init; } // Открытость дросселя в %
    public float Brake { get; init; } // Открытость тормоза в %
    public float SteerAngle { get; init; } // Отклонение руля итоговое
    public float FinalFF { get; init; } // Итоговая сила обратной связи

    public int Rpm { get; init; }
    public int MaxRpm { get; init; }
    public int Tc { get; init; } // Контроль тяги
    public int Tc2 { get; init; } // Контроль тяги 2
    public int Abs { get; init; }
    public float BrakeBias { get; init; }
    public int EngineMap { get; init; }
    public int Ignition { get; init; }
    public int PitLimiterOn { get; init; }
    public float TcInAction { get; init; }
    public float AbsInAction { get; init; }
    public int CornerSpeed { get; init; }
    public int Incidents { get; init; }
    public int TrackCuts { get; init; }
    public float Spline { get; init; }
    public int Optimal { get; init; }
    public float DistanceTraveled { get; init; }
    public int DirectionLightsLeft { get; init; }
    public int DirectionLightsRight { get; init; }
    public int LightsStage { get; init; }
    public int RainLights { get; init; }

    /// <summary>
    /// Appends the whole snapshot to bw with no overall length prefix and no separators. Any field
    /// added, removed or moved here must be changed at the same position in FromNetBytes, or every
    /// later field will be read from the wrong bytes.
    /// </summary>
    public void ToNetBytes(System.IO.BinaryWriter bw)
    {
        // HostToNetworkOrder reverses the bytes on a little-endian host, and BinaryWriter writes
        // little-endian, so the int goes out big-endian. For example, Id 1 becomes 0x01000000 in
        // memory and is written as 00 00 00 01.
        bw.Write(IPAddress.HostToNetworkOrder(this.Id));
        // How a string is framed and how its length is marked is decided by
        // NetHelpers.WriteString. ReadString must be its exact inverse for the fields after
        // DriverName to line up.
        NetHelpers.WriteString(bw, this.DriverName);
        bw.Write(IPAddress.HostToNetworkOrder(this.Lap));
        NetHelpers.WriteFloat(bw, this.Fuel);
        NetHelpers.WriteFloat(bw, this.FuelPerLap);
        NetHelpers.WriteFloat(bw, this.FuelEstimatedLaps);
        // Each Wheels value writes itself to the same writer, so its byte count is set by
        // Wheels.ToNetBytes.
        this.PadWear.ToNetBytes(bw);
        this.DiscWear.ToNetBytes(bw);
        bw.Write(IPAddress.HostToNetworkOrder(this.FrontPad));
        bw.Write(IPAddress.HostToNetworkOrder(this.RearPad));
        // BinaryWriter writes a bool as one byte, and ReadBoolean on the other side treats any
        // nonzero byte as true.
        bw.Write(this.IsLapValid);
        bw.Write(IPAddress.HostToNetworkOrder(this.LapTime));
        bw.Write(IPAddress.HostToNetworkOrder(this.BestTime));
        bw.Write(IPAddress.HostToNetworkOrder(this.PreviousTime));
        bw.Write(IPAddress.HostToNetworkOrder(this.CurrentSectorIndex));
        bw.Write(IPAddress.HostToNetworkOrder(this.Sector1Time));
        bw.Write(IPAddress.HostToNetworkOrder(this.Sector2Time));
        bw.Write(IPAddress.HostToNetworkOrder(this.Sector3Time));
        bw.Write(this.InPit);
        bw.Write(this.InPitLane);
        // The casts drop everything above the low byte of the enum value. FromNetBytes casts the
        // byte straight back, with no check that it names a defined member.
        bw.Write((byte)this.Session);
        bw.Write((byte)this.Grip);
        bw.Write((byte)this.Condition);
        NetHelpers.WriteFloat(bw, this.SessionLeft);
        bw.Write(IPAddress.HostToNetworkOrder(this.DriverStintTimeLeft));
        bw.Write(IPAddress.HostToNetworkOrder(this.DriverStintTotalTimeLeft));
        this.TyrePressure.ToNetBytes(bw);
        this.TyreTemp.ToNetBytes(bw);
        this.BrakeTemp.ToNetBytes(bw);
        bw.Write(this.HasWetTyre);
        // Unlike the Wheels fields, the damage encoding comes back from ToNetBytes as a value and
        // is then handed to bw.Write. BodyWorkDamage.FromNetBytes reads it straight from the
        // reader, so the two must agree on its byte count.
        bw.Write(this.BodyworkDamage.ToNetBytes());
        this.SuspensionDamage.ToNetBytes(bw);
        NetHelpers.WriteFloat(bw, this.AirTemp);
        NetHelpers.WriteFloat(bw, this.RoadTemp);
        NetHelpers.WriteFloat(bw, this.Wind);
        NetHelpers.WriteFloat(bw, this.MaxFuel);
        bw.Write(IPAddress.HostToNetworkOrder(this.CurrentTyreSet));
        NetHelpers.WriteFloat(bw, this.MfdFuelToAdd);
        bw.Write(IPAddress.HostToNetworkOrder(this.MfdTyreSet));
        this.MfdTyrePressures.ToNetBytes(bw);
        // Orientation is written before CarPosition, which is the reverse of their declaration
        // order. FromNetBytes reads them in this written order.
        this.Orientation.ToNetBytes(bw);
        this.CarPosition.ToNetBytes(bw);
        this.StartingPressure.ToNetBytes(bw);
        this.PressureLoss.ToNetBytes(bw);
        NetHelpers.WriteString(bw, this.Track);
        bw.Write((byte)this.Condition10Min);
        bw.Write((byte)this.Condition30Min);
        NetHelpers.WriteFloat(bw, this.Speed);
        bw.Write(IPAddress.HostToNetworkOrder(this.Gear));
        bw.Write(this.IsEngineRunning);
        NetHelpers.WriteFloat(bw, this.UsedFuel);
        bw.Write(IPAddress.HostToNetworkOrder(this.DeltaTime));
        bw.Write((byte)this.GameStatus);
        // Uses the long overload, which swaps all eight bytes of the tick count.
        bw.Write(IPAddress.HostToNetworkOrder(this.TimeOfDay.Ticks));
        NetHelpers.WriteString(bw, this.CarModel);
        bw.Write(this.TrackLimitWarnings);
        // The third string in the message, also framed by NetHelpers. Strings sit between
        // fixed-size fields, so nothing after DriverName is at a fixed offset.
        NetHelpers.WriteString(bw, this.TimeGained);
        bw.Write((byte)this.Penalty);
        this.WheelSlip.ToNetBytes(bw);
        // Position marks the end of the race-state block. The fields after it are driver inputs
        // and car systems, written in the order they are declared.
        bw.Write(IPAddress.HostToNetworkOrder(this.Position));
        NetHelpers.WriteFloat(bw, this.Throttle);
        NetHelpers.WriteFloat(bw, this.Brake);
        NetHelpers.WriteFloat(bw, this.SteerAngle);
        NetHelpers.WriteFloat(bw, this.FinalFF);
        bw.Write(IPAddress.HostToNetworkOrder(this.Rpm));
        bw.Write(IPAddress.HostToNetworkOrder(this.MaxRpm));
        bw.Write(IPAddress.HostToNetworkOrder(this.Tc));
        bw.Write(IPAddress.HostToNetworkOrder(this.Tc2));
        bw.Write(IPAddress.HostToNetworkOrder(this.Abs));
        NetHelpers.WriteFloat(bw, this.BrakeBias);
        bw.Write(IPAddress.HostToNetworkOrder(this.EngineMap));
        bw.Write(IPAddress.HostToNetworkOrder(this.Ignition));
        bw.Write(IPAddress.HostToNetworkOrder(this.PitLimiterOn));
        NetHelpers.WriteFloat(bw, this.TcInAction);
        NetHelpers.WriteFloat(bw, this.AbsInAction);
        bw.Write(IPAddress.HostToNetworkOrder(this.CornerSpeed));
        bw.Write(IPAddress.HostToNetworkOrder(this.Incidents));
        bw.Write(IPAddress.HostToNetworkOrder(this.TrackCuts));
        NetHelpers.WriteFloat(bw, this.Spline);
        bw.Write(IPAddress.HostToNetworkOrder(this.Optimal));
        NetHelpers.WriteFloat(bw, this.DistanceTraveled);
        bw.Write(IPAddress.HostToNetworkOrder(this.DirectionLightsLeft));
        bw.Write(IPAddress.HostToNetworkOrder(this.DirectionLightsRight));
        bw.Write(IPAddress.HostToNetworkOrder(this.LightsStage));
        // The last field. Nothing marks the end of the message, so a reader knows where the
        // snapshot ends only by reading exactly these fields.
        bw.Write(IPAddress.HostToNetworkOrder(this.RainLights));
    }

    /// <summary>
    /// Reads one snapshot from br's current position and leaves br just past it. C# runs object
    /// initializer assignments in the order they appear, so this list sets the read order and must
    /// match ToNetBytes line for line. If the stream ends early, BinaryReader throws
    /// EndOfStreamException and no partial snapshot is returned.
    /// </summary>
    public static Telemetry FromNetBytes(System.IO.BinaryReader br)
    {
        // Each NetworkToHostOrder call undoes the big-endian swap that ToNetBytes applied to the
        // same field.
        return new Telemetry
        {
            Id = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            DriverName = NetHelpers.ReadString(br),
            Lap = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Fuel = NetHelpers.ReadFloat(br),
            FuelPerLap = NetHelpers.ReadFloat(br),
            FuelEstimatedLaps = NetHelpers.ReadFloat(br),
            PadWear = Wheels.FromNetBytes(br),
            DiscWear = Wheels.FromNetBytes(br),
            FrontPad = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            RearPad = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            IsLapValid = br.ReadBoolean(),
            LapTime = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            BestTime = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            PreviousTime = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            CurrentSectorIndex = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Sector1Time = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Sector2Time = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Sector3Time = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            InPit = br.ReadBoolean(),
            InPitLane = br.ReadBoolean(),
            Session = (AssettoCorsaSharedMemory.AC_SESSION_TYPE)br.ReadByte(),
            Grip = (AssettoCorsaSharedMemory.ACC_TRACK_GRIP_STATUS)br.ReadByte(),
            Condition = (AssettoCorsaSharedMemory.ACC_RAIN_INTENSITY)br.ReadByte(),
            SessionLeft = NetHelpers.ReadFloat(br),
            DriverStintTimeLeft = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            DriverStintTotalTimeLeft = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            TyrePressure = Wheels.FromNetBytes(br),
            TyreTemp = Wheels.FromNetBytes(br),
            BrakeTemp = Wheels.FromNetBytes(br),
            HasWetTyre = br.ReadBoolean(),
            BodyworkDamage = BodyWorkDamage.FromNetBytes(br),
            SuspensionDamage = Wheels.FromNetBytes(br),
            AirTemp = NetHelpers.ReadFloat(br),
            RoadTemp = NetHelpers.ReadFloat(br),
            Wind = NetHelpers.ReadFloat(br),
            MaxFuel = NetHelpers.ReadFloat(br),
            CurrentTyreSet = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            MfdFuelToAdd = NetHelpers.ReadFloat(br),
            MfdTyreSet = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            MfdTyrePressures = Wheels.FromNetBytes(br),
            Orientation = NetVec3.FromNetBytes(br),
            CarPosition = NetVec3.FromNetBytes(br),
            StartingPressure = Wheels.FromNetBytes(br),
            PressureLoss = Wheels.FromNetBytes(br),
            Track = NetHelpers.ReadString(br),
            Condition10Min = (AssettoCorsaSharedMemory.ACC_RAIN_INTENSITY)br.ReadByte(),
            Condition30Min = (AssettoCorsaSharedMemory.ACC_RAIN_INTENSITY)br.ReadByte(),
            Speed = NetHelpers.ReadFloat(br),
            Gear = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            IsEngineRunning = br.ReadBoolean(),
            UsedFuel = NetHelpers.ReadFloat(br),
            DeltaTime = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            GameStatus = (AssettoCorsaSharedMemory.AC_STATUS)br.ReadByte(),
            TimeOfDay = TimeSpan.FromTicks(IPAddress.HostToNetworkOrder(br.ReadInt64())),
            CarModel = NetHelpers.ReadString(br),
            TrackLimitWarnings = br.ReadByte(),
            TimeGained = NetHelpers.ReadString(br),
            Penalty = (AssettoCorsaSharedMemory.AC_PENALTY_TYPE)br.ReadByte(),
            WheelSlip = Wheels.FromNetBytes(br),
            Position = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Throttle = NetHelpers.ReadFloat(br),
            Brake = NetHelpers.ReadFloat(br),
            SteerAngle = NetHelpers.ReadFloat(br),
            FinalFF = NetHelpers.ReadFloat(br),
            Rpm = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            MaxRpm = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Tc = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Tc2 = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Abs = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            BrakeBias = NetHelpers.ReadFloat(br),
            EngineMap = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Ignition = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            PitLimiterOn = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            TcInAction = NetHelpers.ReadFloat(br),
            AbsInAction = NetHelpers.ReadFloat(br),
            CornerSpeed = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Incidents = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            TrackCuts = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Spline = NetHelpers.ReadFloat(br),
            Optimal = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            DistanceTraveled = NetHelpers.ReadFloat(br),
            DirectionLightsLeft = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            DirectionLightsRight = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            LightsStage = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            RainLights = IPAddress.NetworkToHostOrder(br.ReadInt32())
        };
    }
}
