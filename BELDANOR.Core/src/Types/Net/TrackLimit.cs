/*
 * Reports a count and a time-gained text as one message. It encodes them as a big-endian four-byte
 * count followed by the string through the shared string helper, and reads them back in that
 * order.
 */
using System.Text;

using System.IO;

#nullable enable

using System;
using System.Collections.Generic;
using System.Net;

using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net
{
    public readonly struct TrackLimit : IMessage, IEquatable<TrackLimit>
    {
        private readonly int count;
        private readonly string timeGained;

        /// <summary>
        /// Type is implemented explicitly, so it is reachable only through an IMessage reference,
        /// and PrintMembers does not print it.
        /// </summary>
        MessageType IMessage.Type => MessageType.TrackLimit;


        public int Count { get => count; init => count = value; }
        public string TimeGained { get => timeGained; init => timeGained = value; }

        public static TrackLimit FromNetBytes(BinaryReader br)
        {
            return new TrackLimit
            {
                Count = IPAddress.NetworkToHostOrder(br.ReadInt32()),
                TimeGained = NetHelpers.ReadString(br)
            };
        }

        public void ToNetBytes(BinaryWriter bw)
        {
            bw.Write(IPAddress.HostToNetworkOrder(Count));
            NetHelpers.WriteString(bw, TimeGained);
        }

        public override string ToString()
        {
            StringBuilder sb = new();

            sb.Append($"{nameof(TrackLimit)} {{ ");
            if (PrintMembers(sb))
            {
                sb.Append(' ');
            }

            sb.Append('}');
            return sb.ToString();
        }

        private bool PrintMembers(StringBuilder sb)
        {
            sb.Append($"{nameof(Count)} = ");
            sb.Append(Count.ToString());
            sb.Append($", {nameof(TimeGained)} = ");
            // Interpolating a null TimeGained, as in default(TrackLimit), yields an empty string
            // rather than throwing.
            sb.Append($"{TimeGained}");
            return true;
        }

        public static bool operator !=(TrackLimit left, TrackLimit right)
        {
            return !(left == right);
        }

        public static bool operator ==(TrackLimit left, TrackLimit right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<int>.Default.GetHashCode(count) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(timeGained);
        }

        public override bool Equals(object? obj)
        {
            return obj is TrackLimit limit && Equals(limit);
        }

        /// <summary>
        /// Strings compare ordinally and case-sensitively, so "+0.5" and "+0.50" differ.
        /// </summary>
        public bool Equals(TrackLimit other)
        {
            return EqualityComparer<int>.Default.Equals(count, other.count) &&
                   EqualityComparer<string>.Default.Equals(timeGained, other.timeGained);
        }
    }
}
