// Stand-in for the outside library KCLibs.components.Hotkey, which no package registry serves: a
// system-wide hotkey registered with Windows (user32 RegisterHotKey) that raises HotKeyPressed on the
// thread that started it. Only the members that the project calls are here; it works on Windows only.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace KCLibs.components.Hotkey
{
    /// <summary>
    /// The extra keys of a hotkey, with the values that RegisterHotKey takes.
    /// </summary>
    [Flags]
    public enum HotkeyModifierFlags
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Windows = 8
    }

    public class HotkeyModifier
    {
        public HotkeyModifierFlags ModifierFlags { get; set; }
    }

    /// <summary>
    /// One global hotkey: HotKey with the Modifier's extra keys.
    /// </summary>
    public class GlobalHotkeyComponent : Component
    {
        private const int WM_HOTKEY = 0x0312;
        private static int lastId;
        private readonly int id = Interlocked.Increment(ref lastId);
        private Listener listener;

        public GlobalHotkeyComponent()
        {
            this.Modifier = new HotkeyModifier();
        }

        public event EventHandler HotKeyPressed;

        public Keys HotKey { get; set; }

        public HotkeyModifier Modifier { get; private set; }

        /// <summary>
        /// Registers the hotkey; throws when Windows refuses it, as when another hotkey holds the
        /// same combination.
        /// </summary>
        public void StartHotKeyListener()
        {
            Listener started = new Listener(this);
            if (!RegisterHotKey(started.Handle, this.id, (uint)this.Modifier.ModifierFlags, (uint)(this.HotKey & Keys.KeyCode)))
            {
                int error = Marshal.GetLastWin32Error();
                started.DestroyHandle();
                throw new Win32Exception(error);
            }

            this.listener = started;
        }

        public void StopHotKeyListener()
        {
            if (this.listener == null)
            {
                return;
            }

            UnregisterHotKey(this.listener.Handle, this.id);
            this.listener.DestroyHandle();
            this.listener = null;
        }

        protected override void Dispose(bool disposing)
        {
            this.StopHotKeyListener();
            base.Dispose(disposing);
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// A message-only window that receives WM_HOTKEY.
        /// </summary>
        private class Listener : NativeWindow
        {
            private readonly GlobalHotkeyComponent owner;

            public Listener(GlobalHotkeyComponent owner)
            {
                this.owner = owner;
                this.CreateHandle(new CreateParams { Parent = new IntPtr(-3) });
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_HOTKEY)
                {
                    this.owner.HotKeyPressed?.Invoke(this.owner, EventArgs.Empty);
                }

                base.WndProc(ref m);
            }
        }
    }
}
