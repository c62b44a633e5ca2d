/*
 * Carries the current drivers and the spectator names as two lists. It encodes a one-byte driver
 * count followed by that many Driver blocks, then a one-byte spectator count followed by that many
 * strings, and FromNetBytes mirrors this order. The struct is readonly, but the lists it holds
 * stay mutable, and equality compares them by reference.
 */
using System.IO;

#nullable enable

using BELDANOR.Core.Helpers;

using System;
using System.Collections.Generic;
using System.Text;

namespace BELDANOR.Core.Types.Net
{
    public readonly struct UsersUpdate(List<Driver> Drivers, List<string> Spectators) : IMessage, IEquatable<UsersUpdate>
    {
        private readonly List<Driver> drivers = Drivers;
        private readonly List<string> spectators = Spectators;

        public List<Driver> Drivers { get => drivers; init => drivers = value; }

        public List<string> Spectators { get => spectators; init => spectators = value; }
        public MessageType Type => MessageType.UserUpdate;

        public void ToNetBytes(BinaryWriter bw)
        {
            // Each count is cast to a byte, so the reader expects at most 255 entries per list.
            bw.Write((byte)Drivers.Count);
            foreach (Driver user in Drivers)
            {
                user.ToNetBytes(bw);
            }

            bw.Write((byte)Spectators.Count);
            foreach (string spectator in Spectators)
            {
                NetHelpers.WriteString(bw, spectator);
            }
        }

        public static UsersUpdate FromNetBytes(BinaryReader br)
        {
            // The drivers must be read completely before the spectator count, because the driver
            // blocks have no fixed length.
            byte dc = br.ReadByte();
            List<Driver> drivers = new(dc);
            for (int i = 0; i < dc; i++)
            {
                drivers.Add(Driver.FromNetBytes(br));
            }

            byte sc = br.ReadByte();
            List<string> spectators = new(sc);
            for (int i = 0; i < sc; i++)
            {
                spectators.Add(NetHelpers.ReadString(br));
            }

            return new UsersUpdate(drivers, spectators);
        }

        public override string ToString()
        {
            StringBuilder sb = new();

            sb.Append($"{nameof(UsersUpdate)} {{ ");
            if (PrintMembers(sb))
            {
                sb.Append(' ');
            }

            sb.Append('}');
            return sb.ToString();
        }

        private bool PrintMembers(StringBuilder sb)
        {
            sb.Append($"{nameof(Drivers)} = ");
            // List<T> has no ToString override, so these calls print type names, not entries.
            sb.Append(Drivers);
            sb.Append($", {nameof(Spectators)} = ");
            sb.Append(Spectators);
            sb.Append($", {nameof(Type)} = ");
            sb.Append(Type.ToString());
            return true;
        }

        public static bool operator !=(UsersUpdate left, UsersUpdate right)
        {
            return !(left == right);
        }

        public static bool operator ==(UsersUpdate left, UsersUpdate right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<List<Driver>>.Default.GetHashCode(drivers) * -1521134295 + EqualityComparer<List<string>>.Default.GetHashCode(spectators);
        }

        public override bool Equals(object? obj)
        {
            return obj is UsersUpdate update && Equals(update);
        }

        /// <summary>
        /// Two updates are equal only when they share the same two List instances; lists with equal
        /// contents still compare unequal.
        /// </summary>
        public bool Equals(UsersUpdate other)
        {
            return EqualityComparer<List<Driver>>.Default.Equals(drivers, other.drivers) &&
                   EqualityComparer<List<string>>.Default.Equals(spectators, other.spectators);
        }

        /// <summary>
        /// Enables var (drivers, spectators) = update; it hands out the same list references, not
        /// copies.
        /// </summary>
        public void Deconstruct(out List<Driver> Drivers, out List<string> Spectators)
        {
            Drivers = this.Drivers;
            Spectators = this.Spectators;
        }
    }
}
