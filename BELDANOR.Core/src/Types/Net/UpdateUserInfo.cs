/*
 * Wraps one Driver as a user-info message whose payload is only the Driver block.
 */
using System.IO;

namespace BELDANOR.Core.Types.Net
{
    public struct UpdateUserInfo : IMessage
    {
        private readonly Driver driver;
        private static readonly MessageType type = MessageType.UserInfoUpdate;

        public MessageType Type => type;
        public readonly Driver Driver => driver;

        public UpdateUserInfo(string firstname, string surname, byte driverID)
        {
            // The state is passed as DriverState's zero value, not the Driver constructor's own
            // default parameter.
            driver = new Driver(firstname, surname, driverID, default(DriverState));
        }

        public UpdateUserInfo(Driver driver)
        {
            this.driver = driver;
        }

        public void ToNetBytes(BinaryWriter bw)
        {
            Driver.ToNetBytes(bw);
        }

        public static UpdateUserInfo FromNetBytes(BinaryReader br)
        {
            return new UpdateUserInfo(Types.Net.Driver.FromNetBytes(br));
        }
    }
}
