/*
 * Holds one key press, the key and the modifier keys held with it, set only by the constructor.
 */
namespace Common.KeyboardManagement
{
    using global::System.Windows.Input;

    public class KeyboardEvent
    {
        public KeyboardEvent(Key key, ModifierKeys modifierKeys)
        {
            this.Key = key;
            this.ModifierKeys = modifierKeys;
        }

        public Key Key { get; private set; }

        public ModifierKeys ModifierKeys { get; private set; }
    }
}
