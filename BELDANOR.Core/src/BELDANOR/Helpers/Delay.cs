namespace BELDANOR.Helpers
{
    public sealed class Delay
    {
        private int ticks;
        private readonly int target;

        public Delay(int target)
        {
            this.target = target;
        }

        public void Reset(int value = 0)
        {
            this.ticks = value;
        }
        // method returns true as long as counter is less than target.
        public bool Wait()
        {
            // Example: with target 3, calls return true, true, false, then repeat. A target of 1
            // or less always returns false.
            if (ticks >= target)
            {
                Reset();
            }
            ticks++;
            return ticks < target;
        }
    }
}
