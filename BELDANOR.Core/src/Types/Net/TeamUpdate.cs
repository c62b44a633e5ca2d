/*
 * Lists a team's drivers together with the ID of the driver currently driving. It encodes them as
 * a one-byte team size, a one-byte current-driver ID and then each Driver block, and FromNetBytes
 * reads them back in that order. Equality and hashing treat the driver list by reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BELDANOR.Core.Types.Net
{
    public struct TeamUpdate(byte CurrentDriverID, List<Driver> Drivers) : IMessage, IEquatable<TeamUpdate>
    {
        private byte currentDriverID = CurrentDriverID;
        private List<Driver> drivers = Drivers;

        public byte CurrentDriverID
        {
            readonly get => currentDriverID;
            set => currentDriverID = value;
        }

        public List<Driver> Drivers
        {
            readonly get => drivers;
            set => drivers = value;
        }

        public MessageType Type => MessageType.TeamUpdate;

        /// <summary>
        /// The cast to byte wraps: 300 drivers become 44, and the write loop then sends only the
        /// first 44, so the header and body stay in step.
        /// </summary>
        public byte TeamSize => (byte)Drivers.Count;

        /// <summary>
        /// Searches by the argument, not by the stored CurrentDriverID. It returns the first match,
        /// or default(Driver) with null names and ID 0 when nothing matches.
        /// </summary>
        public Driver GetCurrentDriver(byte currentDriverID)
        {
            return Drivers.Find(a => a.DriverID == currentDriverID);
        }

        public void ToNetBytes(BinaryWriter bw)
        {
            bw.Write(TeamSize);
            bw.Write(CurrentDriverID);

            for (int i = 0; i < TeamSize; i++)
            {
                Drivers[i].ToNetBytes(bw);
            }
        }

        public static TeamUpdate FromNetBytes(BinaryReader br)
        {
            byte ts = br.ReadByte();
            byte cdi = br.ReadByte();
            // The capacity is presized from the header byte, so it is at most 255.
            List<Driver> drivers = new(ts);
            for (int i = 0; i < ts; i++)
            {
                drivers.Add(Types.Net.Driver.FromNetBytes(br));
            }

            return new TeamUpdate(cdi, drivers);
        }

        public override string ToString()
        {
            StringBuilder sb = new();

            sb.Append($"{nameof(TeamUpdate)} {{ ");
            if (PrintMembers(sb))
            {
                sb.Append(' ');
            }

            sb.Append('}');
            return sb.ToString();
        }

        private bool PrintMembers(StringBuilder sb)
        {
            sb.Append($"{nameof(CurrentDriverID)} = ");
            sb.Append(CurrentDriverID.ToString());
            sb.Append($", {nameof(Drivers)} = ");
            // List<Driver> has no ToString override, so this prints the list's type name, not its
            // drivers.
            sb.Append(Drivers);
            sb.Append($", {nameof(Type)} = ");
            sb.Append(Type.ToString());
            sb.Append($", {nameof(TeamSize)} = ");
            sb.Append(TeamSize.ToString());
            return true;
        }

        public static bool operator !=(TeamUpdate left, TeamUpdate right)
        {
            return !(left == right);
        }

        public static bool operator ==(TeamUpdate left, TeamUpdate right)
        {
            return left.Equals(right);
        }

        public readonly override int GetHashCode()
        {
            return EqualityComparer<byte>.Default.GetHashCode(currentDriverID) * -1521134295 + EqualityComparer<List<Driver>>.Default.GetHashCode(drivers);
        }

        public readonly override bool Equals(object? obj)
        {
            return obj is TeamUpdate update && Equals(update);
        }

        /// <summary>
        /// List&lt;T&gt; does not override Equals, so two updates are equal only when they share
        /// one List instance. A decoded update therefore never equals the one it was encoded from.
        /// </summary>
        public readonly bool Equals(TeamUpdate other)
        {
            return EqualityComparer<byte>.Default.Equals(currentDriverID, other.currentDriverID) &&
                EqualityComparer<List<Driver>>.Default.Equals(drivers, other.drivers);
        }

        public readonly void Deconstruct(out byte CurrentDriverID, out List<Driver> Drivers)
        {
            CurrentDriverID = this.CurrentDriverID;
            Drivers = this.Drivers;
        }
    }
}
