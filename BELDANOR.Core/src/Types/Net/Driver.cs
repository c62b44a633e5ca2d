/*
 * Holds one participant's first name, surname, one-byte ID and state, and converts them to and
 * from bytes for the network messages. ToNetBytes writes both names with the shared string helper,
 * then the ID and the state as single bytes. FromNetBytes reads them back in that same order.
 * Equality and hashing compare all four fields, and Sort turns the state into a rank.
 */
using System;
using System.Collections.Generic;
using System.IO;

#nullable enable

using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net
{
    /// <summary>
    /// The primary-constructor parameters only seed the private fields below. default(Driver) skips
    /// them, which leaves both names null, the ID 0 and the state at the enum's zero value.
    /// </summary>
    public struct Driver(string FirstName = "Firstname", string Surname = "Lastname", byte DriverID = default, DriverState State = DriverState.Spectator) : IEquatable<Driver>
    {
        private string firstName = FirstName;
        private string surname = Surname;
        private byte driverID = DriverID;
        private DriverState state = State;

        /// <summary>
        /// The getters are readonly, so calling them on a readonly copy, such as the Driver field
        /// of a readonly message struct, needs no defensive copy.
        /// </summary>
        public string FirstName
        {
            readonly get => firstName;
            set => firstName = value;
        }

        public string Surname
        {
            readonly get => surname;
            set => surname = value;
        }

        public byte DriverID
        {
            readonly get => driverID;
            set => driverID = value;
        }

        public DriverState State
        {
            readonly get => state;
            set => state = value;
        }

        public string FullName => FirstName + " " + Surname;

        public int Sort => GetSort(State);

        private int GetSort(DriverState ds)
        {
            // Driving maps to 0, Selected to 1 and Driver to 6, while Spectator and any unlisted
            // or out-of-range value fall to 7. An ascending sort therefore puts Driving and
            // Selected entries first.
            return ds switch
            {
                DriverState.Spectator => 7,
                DriverState.Driver => 6,
                DriverState.Driving => 0,
                DriverState.Selected => 1,
                _ => 7
            };
        }

        /// <summary>
        /// The field order here is the wire format and must match FromNetBytes. The state is cast
        /// down to a single byte.
        /// </summary>
        public void ToNetBytes(BinaryWriter bw)
        {
            NetHelpers.WriteString(bw, FirstName);
            NetHelpers.WriteString(bw, Surname);
            bw.Write(DriverID);
            bw.Write((byte)State);
        }

        public static Driver FromNetBytes(BinaryReader br)
        {
            // C# evaluates arguments left to right, so the names, the ID and the state are read in
            // the order ToNetBytes wrote them.
            return new Driver(NetHelpers.ReadString(br), NetHelpers.ReadString(br), br.ReadByte(), (DriverState)br.ReadByte());
        }

        public override string ToString()
        {
            return FirstName + " " + Surname;
        }

        public static bool operator !=(Driver left, Driver right)
        {
            return !(left == right);
        }

        public static bool operator ==(Driver left, Driver right)
        {
            return left.Equals(right);
        }

        public readonly override int GetHashCode()
        {
            int hashCode = EqualityComparer<string>.Default.GetHashCode(firstName);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(surname);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(driverID);
            hashCode = hashCode * -1521134295 + EqualityComparer<DriverState>.Default.GetHashCode(state);
            return hashCode;
        }

        public readonly override bool Equals(object? obj)
        {
            return obj is Driver driver && Equals(driver);
        }

        public readonly bool Equals(Driver other)
        {
            return EqualityComparer<string>.Default.Equals(firstName, other.firstName) &&
                   EqualityComparer<string>.Default.Equals(surname, other.surname) &&
                   EqualityComparer<byte>.Default.Equals(driverID, other.driverID) &&
                   EqualityComparer<DriverState>.Default.Equals(state, other.state);
        }

        public readonly void Deconstruct(out string FirstName, out string Surname, out byte DriverID, out DriverState State)
        {
            FirstName = this.FirstName;
            Surname = this.Surname;
            DriverID = this.DriverID;
            State = this.State;
        }
    }
}
