/*
 * Holds a key binding as a modifier key plus a main key, both virtual key codes; positional
 * deconstruction yields them in Modifier, Key order.
 */
using WindowsInput;

namespace BELDANOR.Core.Types
{
    public record AccKeyBind
    {
        public VirtualKeyCode Modifier { get; init; }
        public VirtualKeyCode Key { get; init; }
        public AccKeyBind(VirtualKeyCode Modifier, VirtualKeyCode Key)
        {
            this.Modifier = Modifier;
            this.Key = Key;
        }

        public void Deconstruct(out VirtualKeyCode Modifier, out VirtualKeyCode Key)
        {
            Modifier = this.Modifier;
            Key = this.Key;
        }
    }
}
