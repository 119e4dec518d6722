using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Adds commands to the window menu of a form. The form passes its window messages to
    /// <see cref="HandleMessage"/>, which runs the command that the user chose.
    /// </summary>
    /// <remarks>
    /// The menu is reached through user32. Where user32 can't be reached (under Mono on Linux),
    /// no entry is added to the menu.
    /// </remarks>
    public class SystemMenu
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int MF_STRING = 0x0000;
        private const int MF_SEPARATOR = 0x0800;
        private const int FirstCommandId = 0x1000;

        [NotNull] private readonly Form _form;
        [NotNull] private readonly List<Action> _handlers = new List<Action>();

        /// <summary>
        /// The form's handle is not created here; the commands are added to the menu once it is.
        /// </summary>
        public SystemMenu([NotNull] Form form)
        {
            _form = form;
        }

        /// <summary>
        /// Adds a command at the end of the window menu.
        /// </summary>
        /// <param name="text">Text of the menu entry.</param>
        /// <param name="handler">Runs when the user chooses the entry.</param>
        /// <param name="separatorBefore">Whether a separator goes before the entry.</param>
        public void AddCommand([NotNull] string text, [NotNull] Action handler, bool separatorBefore)
        {
            int id = FirstCommandId + (_handlers.Count << 4);
            _handlers.Add(handler);
            if (_form.IsHandleCreated)
                Append(text, id, separatorBefore);
            else
                _form.HandleCreated += (sender, e) => Append(text, id, separatorBefore);
        }

        /// <summary>
        /// Runs the command that a WM_SYSCOMMAND message chose, if it is one of ours.
        /// </summary>
        public void HandleMessage(ref Message msg)
        {
            if (msg.Msg != WM_SYSCOMMAND)
                return;
            // The four low-order bits of the command are used by the system.
            int index = (((int)msg.WParam & 0xFFF0) - FirstCommandId) >> 4;
            if (index >= 0 && index < _handlers.Count)
                _handlers[index]();
        }

        private void Append([NotNull] string text, int id, bool separatorBefore)
        {
            try
            {
                IntPtr menu = GetSystemMenu(_form.Handle, false);
                if (menu == IntPtr.Zero)
                    return;
                if (separatorBefore)
                    AppendMenu(menu, MF_SEPARATOR, IntPtr.Zero, null);
                AppendMenu(menu, MF_STRING, (IntPtr)id, text);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, IntPtr uIDNewItem, string lpNewItem);
    }
}
