// Stand-in for Unity's Input System package (UnityEngine.InputSystem): the keyboard and the
// mouse, whose state the host sets before each frame.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>Digit1 to Digit9 are consecutive, as the scripts add to Key.Digit1.</summary>
    public enum Key
    {
        None, Space, Enter, Tab, Escape, LeftShift, LeftArrow, RightArrow, UpArrow, DownArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        Numpad1, Numpad2, Numpad3, F1
    }

    public class ButtonControl
    {
        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        internal void Ayarla(bool basili) { wasPressedThisFrame = basili && !isPressed; isPressed = basili; }
    }
    public class KeyControl : ButtonControl { }

    public class Vector2Control
    {
        Vector2 deger;
        public Vector2 ReadValue() => deger;
        internal void Ayarla(Vector2 v) => deger = v;
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        readonly Dictionary<Key, KeyControl> tuslar = new Dictionary<Key, KeyControl>();
        Keyboard() { foreach (Key k in System.Enum.GetValues(typeof(Key))) tuslar[k] = new KeyControl(); }
        public KeyControl this[Key k] => tuslar[k];

        /// <summary>The keys held in the coming frame; a key counts as pressed on its first held frame.</summary>
        public void Durum(ICollection<Key> basili) { foreach (var t in tuslar) t.Value.Ayarla(basili.Contains(t.Key)); }

        public KeyControl wKey => this[Key.W];
        public KeyControl aKey => this[Key.A];
        public KeyControl sKey => this[Key.S];
        public KeyControl dKey => this[Key.D];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl digit1Key => this[Key.Digit1];
        public KeyControl digit2Key => this[Key.Digit2];
        public KeyControl digit3Key => this[Key.Digit3];
        public KeyControl numpad1Key => this[Key.Numpad1];
        public KeyControl numpad2Key => this[Key.Numpad2];
        public KeyControl numpad3Key => this[Key.Numpad3];
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
        public Vector2Control delta { get; } = new Vector2Control();
        public Vector2Control scroll { get; } = new Vector2Control();

        /// <summary>The buttons held, the movement and the scroll of the coming frame.</summary>
        public void Durum(bool sol, bool sag, Vector2 hareket, Vector2 tekerlek)
        {
            leftButton.Ayarla(sol); rightButton.Ayarla(sag);
            delta.Ayarla(hareket); scroll.Ayarla(tekerlek);
        }
    }
}
