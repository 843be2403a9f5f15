/*
 * Carries which kind of text input event occurred and the TextInput that raised it, both set once
 * by the constructor.
 */
using System;
using Holoville.GameLib.GUISystems.Components;

namespace Holoville.GameLib.Enums
{
    // Event thrown from TextInput
    public class TextInputEventArgs : EventArgs
    {
        public enum EType { Focus, Unfocus, Changed, Enter }

        public EType type { get; private set; }
        public TextInput target { get; private set; }

        public TextInputEventArgs(EType type, TextInput target)
        {
            this.type = type;
            this.target = target;
        }
    }
}
