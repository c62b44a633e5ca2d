/*
 * Pairs an on/off flag with the driver it concerns. It encodes them as one flag byte followed by
 * the Driver block, and FromNetBytes reads them in that order. Equality and hashing cover both
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#nullable enable

namespace BELDANOR.Core.Types.Net
{
    public readonly struct TelemetryStatus : IMessage, IEquatable<TelemetryStatus>
    {
        private readonly bool status;
        private readonly Driver driver;

        public MessageType Type => MessageType.TelemetryStatus;

        public bool Status { get => status; init => status = value; }

        public Driver DriverInfo { get => driver; init => driver = value; }

        /// <summary>
        /// Assigns through the init-only properties, which a constructor is allowed to do. The
        /// parameterless default leaves the flag false and the driver's names null.
        /// </summary>
        public TelemetryStatus(bool status, Driver driver)
        {
            Status = status;
            DriverInfo = driver;
        }

        public void ToNetBytes(BinaryWriter bw)
        {
            bw.Write(Status);
            DriverInfo.ToNetBytes(bw);
        }

        public static TelemetryStatus FromNetBytes(BinaryReader br)
        {
            // Arguments are evaluated left to right, so the flag byte is read before the driver
            // block, matching ToNetBytes.
            return new TelemetryStatus(br.ReadBoolean(), Driver.FromNetBytes(br));
        }

        public override string ToString()
        {
            StringBuilder sb = new();

            sb.Append($"{nameof(TelemetryStatus)} {{ ");
            if (PrintMembers(sb))
            {
                sb.Append(' ');
            }

            sb.Append('}');
            return sb.ToString();
        }

        private bool PrintMembers(StringBuilder sb)
        {
            sb.Append($"{nameof(Type)} = ");
            sb.Append(Type.ToString());
            sb.Append($", {nameof(Status)} = ");
            sb.Append(Status.ToString());
            sb.Append($", {nameof(DriverInfo)} = ");
            // Driver.ToString shows only the full name, so the driver's ID and state do not appear
            // in this text.
            sb.Append(DriverInfo.ToString());
            return true;
        }

        public static bool operator !=(TelemetryStatus left, TelemetryStatus right)
        {
            return !(left == right);
        }

        public static bool operator ==(TelemetryStatus left, TelemetryStatus right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<bool>.Default.GetHashCode(status) * -1521134295 + EqualityComparer<Driver>.Default.GetHashCode(driver);
        }

        public override bool Equals(object? obj)
        {
            return obj is TelemetryStatus status && Equals(status);
        }

        /// <summary>
        /// Compares the Driver through its IEquatable Equals, so the names, ID and state must all
        /// match.
        /// </summary>
        public bool Equals(TelemetryStatus other)
        {
            return EqualityComparer<bool>.Default.Equals(status, other.status) &&
                   EqualityComparer<Driver>.Default.Equals(driver, other.driver);
        }
    }
}
