/*
 * Carries a snapshot of the session and the current stint as one immutable message, and converts
 * it to and from bytes. ToNetBytes writes every field in declaration order: four-byte integers in
 * big-endian order, the current driver through Driver's own encoder, and the pit position through
 * NetVec3's. FromNetBytes reads them back in the same order with its object initializer. The
 * message type is not written, so a reader must already know that a SessionUpdate follows.
 * Equality and hashing cover all sixteen fields, and ToString prints them in a record-like layout.
 */
using BELDANOR.Core.Helpers;
using ACCTV.Network;

using AssettoCorsaSharedMemory;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

#nullable enable

namespace BELDANOR.Core.Types.Net
{
    /// <summary>
    /// The struct is readonly with init-only properties, so every field is fixed once the object
    /// initializer finishes. default(SessionUpdate) carries a default Driver whose names are null.
    /// </summary>
    public readonly struct SessionUpdate : IMessage, IEquatable<SessionUpdate>
    {
        private readonly bool isInMultiplayer;
        private readonly AC_SESSION_TYPE sessionType;
        private readonly SessionPhase sessionPhase;
        private readonly int sessionTimeLength;
        private readonly int sessionTimeLeft;
        private readonly byte timeMultiplier;
        private readonly byte mandatoryPitStop;
        private readonly byte mandatoryPitStopLeft;
        private readonly Driver currentDriver;
        private readonly int stintTimeLength;
        private readonly int drivingTimeLength;
        private readonly int stintTimeLeft;
        private readonly int drivingTimeLeft;
        private readonly byte raceType;
        private readonly NetVec3 pitPosition;
        private readonly float pitOrientation;


        public MessageType Type => MessageType.SessionUpdate;

        public bool IsInMultiplayer { get => isInMultiplayer; init => isInMultiplayer = value; }

        public AC_SESSION_TYPE SessionType { get => sessionType; init => sessionType = value; }
        public SessionPhase SessionPhase { get => sessionPhase; init => sessionPhase = value; }
        public int SessionTimeLength { get => sessionTimeLength; init => sessionTimeLength = value; }
        public int SessionTimeLeft { get => sessionTimeLeft; init => sessionTimeLeft = value; }
        public byte TimeMultiplier { get => timeMultiplier; init => timeMultiplier = value; }
        public byte MandatoryPitStop { get => mandatoryPitStop; init => mandatoryPitStop = value; }
        public byte MandatoryPitStopLeft { get => mandatoryPitStopLeft; init => mandatoryPitStopLeft = value; }
        public Driver CurrentDriver { get => currentDriver; init => currentDriver = value; }
        public int StintTimeLength { get => stintTimeLength; init => stintTimeLength = value; }
        public int DrivingTimeLength { get => drivingTimeLength; init => drivingTimeLength = value; }
        public int StintTimeLeft { get => stintTimeLeft; init => stintTimeLeft = value; }
        public int DrivingTimeLeft { get => drivingTimeLeft; init => drivingTimeLeft = value; }
        public byte RaceType { get => raceType; init => raceType = value; }
        public NetVec3 PitPosition { get => pitPosition; init => pitPosition = value; }
        public float PitOrientation { get => pitOrientation; init => pitOrientation = value; }

        public void ToNetBytes(BinaryWriter bw)
        {
            // BinaryWriter writes a bool as one byte, 1 for true and 0 for false. Each enum below
            // is cast to a byte, so only values 0 to 255 survive.
            bw.Write(IsInMultiplayer);
            bw.Write((byte)SessionType);
            bw.Write((byte)SessionPhase);

            // On a little-endian host, HostToNetworkOrder swaps the bytes before BinaryWriter
            // writes them little-endian, so the wire carries big-endian order. For example, 3600
            // (0x00000E10) goes out as 00 00 0E 10.
            bw.Write(IPAddress.HostToNetworkOrder(SessionTimeLength));
            bw.Write(IPAddress.HostToNetworkOrder(SessionTimeLeft));
            bw.Write(TimeMultiplier);
            bw.Write(MandatoryPitStop);
            bw.Write(MandatoryPitStopLeft);

            // The driver block has a variable length because both names are strings, so every
            // field after it sits at a variable offset. A reader must parse the block fully rather
            // than skip a fixed size.
            CurrentDriver.ToNetBytes(bw);
            bw.Write(IPAddress.HostToNetworkOrder(StintTimeLength));
            bw.Write(IPAddress.HostToNetworkOrder(DrivingTimeLength));
            bw.Write(IPAddress.HostToNetworkOrder(StintTimeLeft));
            bw.Write(IPAddress.HostToNetworkOrder(DrivingTimeLeft));
            bw.Write(RaceType);

            // Position and orientation are encoded by NetVec3 and NetHelpers, which define their
            // byte layout. FromNetBytes must use their matching readers.
            PitPosition.ToNetBytes(bw);
            NetHelpers.WriteFloat(bw, PitOrientation);
        }

        /// <summary>
        /// Object-initializer assignments run in textual order, so each read happens in wire order.
        /// Reordering these lines would misalign every later field. A stream that ends early makes
        /// the BinaryReader calls throw EndOfStreamException part way through.
        /// </summary>
        public static SessionUpdate FromNetBytes(BinaryReader br)
        {
            return new SessionUpdate
            {
                IsInMultiplayer = br.ReadBoolean(),
                SessionType = (AC_SESSION_TYPE)br.ReadByte(),
                SessionPhase = (SessionPhase)br.ReadByte(),
                SessionTimeLength = IPAddress.NetworkToHostOrder(br.ReadInt32()),
                SessionTimeLeft = IPAddress.NetworkToHostOrder(br.ReadInt32()),
                TimeMultiplier = br.ReadByte(),
                MandatoryPitStop = br.ReadByte(),
                MandatoryPitStopLeft = br.ReadByte(),
                CurrentDriver = Driver.FromNetBytes(br),
                StintTimeLength = IPAddress.NetworkToHostOrder(br.ReadInt32()),
                DrivingTimeLength = IPAddress.NetworkToHostOrder(br.ReadInt32()),
                StintTimeLeft = IPAddress.NetworkToHostOrder(br.ReadInt32()),
                DrivingTimeLeft = IPAddress.NetworkToHostOrder(br.ReadInt32()),
                RaceType = br.ReadByte(),
                PitPosition = NetVec3.FromNetBytes(br),
                PitOrientation = NetHelpers.ReadFloat(br)
            };
        }

        /// <summary>
        /// Mimics compiler-generated record output, for example "SessionUpdate { Type = ...,
        /// IsInMultiplayer = True, ... }". PrintMembers always returns true, so a space always
        /// comes before the closing brace.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new();

            sb.Append($"{nameof(SessionUpdate)} {{ ");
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
            sb.Append($", {nameof(IsInMultiplayer)} = ");
            sb.Append(IsInMultiplayer.ToString());
            sb.Append($", {nameof(SessionType)} = ");
            sb.Append(SessionType.ToString());
            sb.Append($", {nameof(SessionPhase)} = ");
            sb.Append(SessionPhase.ToString());
            sb.Append($", {nameof(SessionTimeLength)} = ");
            sb.Append(SessionTimeLength.ToString());
            sb.Append($", {nameof(SessionTimeLeft)} = ");
            sb.Append(SessionTimeLeft.ToString());
            sb.Append($", {nameof(TimeMultiplier)} = ");
            sb.Append(TimeMultiplier.ToString());
            sb.Append($", {nameof(MandatoryPitStop)} = ");
            sb.Append(MandatoryPitStop.ToString());
            sb.Append($", {nameof(MandatoryPitStopLeft)} = ");
            sb.Append(MandatoryPitStopLeft.ToString());
            sb.Append($", {nameof(CurrentDriver)} = ");
            // Driver.ToString prints only the first name and surname, so the driver's ID and state
            // do not appear in this text.
            sb.Append(CurrentDriver.ToString());
            sb.Append($", {nameof(StintTimeLength)} = ");
            sb.Append(StintTimeLength.ToString());
            sb.Append($", {nameof(DrivingTimeLength)} = ");
            sb.Append(DrivingTimeLength.ToString());
            sb.Append($", {nameof(StintTimeLeft)} = ");
            sb.Append(StintTimeLeft.ToString());
            sb.Append($", {nameof(DrivingTimeLeft)} = ");
            sb.Append(DrivingTimeLeft.ToString());
            sb.Append($", {nameof(RaceType)} = ");
            sb.Append(RaceType.ToString());
            sb.Append($", {nameof(PitPosition)} = ");
            sb.Append(PitPosition.ToString());
            sb.Append($", {nameof(PitOrientation)} = ");
            // float.ToString uses the current culture, so the decimal separator can be a comma on
            // some systems.
            sb.Append(PitOrientation.ToString());
            return true;
        }

        public static bool operator !=(SessionUpdate left, SessionUpdate right)
        {
            return !(left == right);
        }

        public static bool operator ==(SessionUpdate left, SessionUpdate right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Folds each field's hash in declaration order by multiply-and-add. It covers the same
        /// sixteen fields as Equals, so equal messages always hash alike; keep both lists in step
        /// when adding a field.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = EqualityComparer<bool>.Default.GetHashCode(isInMultiplayer);
            hashCode = hashCode * -1521134295 + EqualityComparer<AC_SESSION_TYPE>.Default.GetHashCode(sessionType);
            hashCode = hashCode * -1521134295 + EqualityComparer<SessionPhase>.Default.GetHashCode(sessionPhase);
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(sessionTimeLength);
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(sessionTimeLeft);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(timeMultiplier);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(mandatoryPitStop);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(mandatoryPitStopLeft);
            // Delegates to Driver's own hash, which mixes its names, ID and state.
            hashCode = hashCode * -1521134295 + EqualityComparer<Driver>.Default.GetHashCode(currentDriver);
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(stintTimeLength);
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(drivingTimeLength);
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(stintTimeLeft);
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(drivingTimeLeft);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(raceType);
            hashCode = hashCode * -1521134295 + EqualityComparer<NetVec3>.Default.GetHashCode(pitPosition);
            hashCode = hashCode * -1521134295 + EqualityComparer<float>.Default.GetHashCode(pitOrientation);
            return hashCode;
        }

        public override bool Equals(object? obj)
        {
            return obj is SessionUpdate update && Equals(update);
        }

        /// <summary>
        /// Stops at the first differing field. The float comparer uses float.Equals, which treats
        /// NaN as equal to NaN, unlike ==. The Driver comparer uses Driver's IEquatable Equals.
        /// </summary>
        public bool Equals(SessionUpdate other)
        {
            return EqualityComparer<bool>.Default.Equals(isInMultiplayer, other.isInMultiplayer) &&
                   EqualityComparer<AC_SESSION_TYPE>.Default.Equals(sessionType, other.sessionType) &&
                   EqualityComparer<SessionPhase>.Default.Equals(sessionPhase, other.sessionPhase) &&
                   EqualityComparer<int>.Default.Equals(sessionTimeLength, other.sessionTimeLength) &&
                   EqualityComparer<int>.Default.Equals(sessionTimeLeft, other.sessionTimeLeft) &&
                   EqualityComparer<byte>.Default.Equals(timeMultiplier, other.timeMultiplier) &&
                   EqualityComparer<byte>.Default.Equals(mandatoryPitStop, other.mandatoryPitStop) &&
                   EqualityComparer<byte>.Default.Equals(mandatoryPitStopLeft, other.mandatoryPitStopLeft) &&
                   EqualityComparer<Driver>.Default.Equals(currentDriver, other.currentDriver) &&
                   EqualityComparer<int>.Default.Equals(stintTimeLength, other.stintTimeLength) &&
                   EqualityComparer<int>.Default.Equals(drivingTimeLength, other.drivingTimeLength) &&
                   EqualityComparer<int>.Default.Equals(stintTimeLeft, other.stintTimeLeft) &&
                   EqualityComparer<int>.Default.Equals(drivingTimeLeft, other.drivingTimeLeft) &&
                   EqualityComparer<byte>.Default.Equals(raceType, other.raceType) &&
                   EqualityComparer<NetVec3>.Default.Equals(pitPosition, other.pitPosition) &&
                   EqualityComparer<float>.Default.Equals(pitOrientation, other.pitOrientation);
        }
    }
}
