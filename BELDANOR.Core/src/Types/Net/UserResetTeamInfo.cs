/*
 * Signals a team-info reset with no payload. ToNetBytes writes nothing and FromNetBytes reads
 * nothing, so the message adds no bytes of its own and leaves the stream position unchanged.
 */
using System;
using System.IO;
using System.Text;

namespace BELDANOR.Core.Types.Net
{
    public readonly struct UserResetTeamInfo : IMessage, IEquatable<UserResetTeamInfo>
    {
        public MessageType Type => MessageType.ResetTeamInfo;

        public void ToNetBytes(BinaryWriter bw)
        {
        }

        /// <summary>
        /// Returns the default instance without touching the reader.
        /// </summary>
        public static UserResetTeamInfo FromNetBytes(BinaryReader br)
        {
            return new UserResetTeamInfo();
        }

        public override string ToString()
        {
            StringBuilder sb = new();

            sb.Append($"{nameof(UserResetTeamInfo)} {{ ");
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
            return true;
        }

        public static bool operator !=(UserResetTeamInfo left, UserResetTeamInfo right)
        {
            return !(left == right);
        }

        public static bool operator ==(UserResetTeamInfo left, UserResetTeamInfo right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Every instance equals every other, so a constant hash keeps GetHashCode consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object? obj)
        {
            return obj is UserResetTeamInfo info && Equals(info);
        }

        public bool Equals(UserResetTeamInfo other)
        {
            return true;
        }
    }
}
