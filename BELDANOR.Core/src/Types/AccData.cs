/*
 * A snapshot that bundles the shared memory graphics, static info and physics pages with a custom
 * block, the game status and two flags. The constructor and the init accessors fill private
 * readonly fields, and Deconstruct hands them back in constructor order. Derived properties check
 * whether each page still holds default content.
 */
using AssettoCorsaSharedMemory;

namespace BELDANOR.Core.Types
{
    public record AccData
    {
        private readonly Graphics _Graphics;
        private readonly StaticInfo _StaticInfo;
        private readonly Physics _Physics;
        private readonly Custom _Custom;
        private readonly AC_STATUS _GameStatus;
        private readonly bool _IsRemote;

        private readonly bool _DataSwitched;
        /// <summary>
        /// Unlike DataSwitched, this flag has a public setter; the constructor copies DataSwitched
        /// into it, but later assignments change only this flag, and Deconstruct still returns
        /// DataSwitched.
        /// </summary>
        public bool IsDataSwitched { get; set; } = false;
        public Graphics Graphics { get { return _Graphics; } init { _Graphics = value; } }
        public StaticInfo StaticInfo { get { return _StaticInfo; } init { _StaticInfo = value; } }
        public Physics Physics { get { return _Physics; } init { _Physics = value; } }
        public Custom Custom { get { return _Custom; } init { _Custom = value; } }
        public AC_STATUS GameStatus { get { return _GameStatus; } init { _GameStatus = value; } }
        public bool IsRemote { get { return _IsRemote; } init { _IsRemote = value; } }
        public bool DataSwitched
        { get { return _DataSwitched; } init { _DataSwitched = value; } }
        public bool IsGraphicsDefault { get { return Graphics.carCoordinates == null; } }
        public bool IsStaticInfoDefault { get { return StaticInfo.MaxFuel == 0F; } }
        /// <summary>
        /// Physics counts as default when the pressure array is missing or its third entry is below
        /// 1, so a pressure of 0.5 there counts as default; the array needs at least three entries.
        /// </summary>
        public bool IsPhysicsDefault { get { return Physics.WheelsPressure == null || Physics.WheelsPressure[2] < 1F; } }
        public bool IsDefault { get { return (IsGraphicsDefault || IsPhysicsDefault || IsStaticInfoDefault); } }
        /// <summary>
        /// This is an exact, case-sensitive comparison against the track string.
        /// </summary>
        public bool IsNordschleife { get { return ((StaticInfo.Track == "nurburgring")); } }

        public AccData(Graphics Graphics, StaticInfo StaticInfo, Physics Physics, Custom Custom, AC_STATUS GameStatus, bool IsRemote = false, bool DataSwitched = false)
        {
            this._Graphics = Graphics;
            this._StaticInfo = StaticInfo;
            this._Physics = Physics;
            this._Custom = Custom;
            this._GameStatus = GameStatus;
            this._IsRemote = IsRemote;
            this._DataSwitched = DataSwitched;
            this.IsDataSwitched = DataSwitched;
        }

        public void Deconstruct(out Graphics Graphics, out StaticInfo StaticInfo, out Physics Physics, out Custom Custom, out AC_STATUS GameStatus, out bool IsRemote, out bool DataSwitched)
        {
            Graphics = this.Graphics;
            StaticInfo = this.StaticInfo;
            Physics = this.Physics;
            Custom = this.Custom;
            GameStatus = this.GameStatus;
            IsRemote = this.IsRemote;
            DataSwitched = this.DataSwitched;
        }
    }
}
