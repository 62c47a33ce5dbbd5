/*
 * Key edges are found against the keyboard state saved at the end of the previous Update, reading
 * Keyboard directly. The command table, listener list and executioner stack are the state the host
 * methods share: the register, unregister, push and pop calls edit them, while ExecuteCommand and
 * Echo read them. An executioner pushed by a command therefore captures every later line until it
 * is popped.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace DrateLin.Engine.Debug
{
    /// <summary>
    /// The debug console of the running game. The ~ key (OemTilde) opens and closes it; while open
    /// the game is held (GameContext.debugPause), typed keys build a command line and Enter runs it
    /// through the registered commands (DebugManager's). Echoes go to the console output and to the
    /// echo listeners.
    /// </summary>
    public class DebugCommandUI : IDebugCommandHost
    {
        /// <summary>
        /// This key only toggles the console and is never typed into the line.
        /// </summary>
        private const Keys OpenKey = Keys.OemTilde;

        private class CommandInfo
        {
            public string description;
            public DebugCommandExecute callback;
        }

        /// <summary>
        /// Keys are stored lowercased, so lookup ignores case and registering the same name again
        /// in any case replaces the earlier entry.
        /// </summary>
        private Dictionary<string, CommandInfo> m_commands = new Dictionary<string, CommandInfo>();
        private List<IDebugEchoListner> m_listeners = new List<IDebugEchoListner>();
        /// <summary>
        /// While not empty, the top executioner receives every entered line instead of the command
        /// table.
        /// </summary>
        private Stack<IDebugCommandExecutioner> m_executioners = new Stack<IDebugCommandExecutioner>();
        private DebugManager m_debugManager;

        /// <summary>
        /// Starts with no keys held, so keys already down at the first Update count as new presses.
        /// </summary>
        private KeyboardState m_lastKeyboard;
        private string m_line = string.Empty;
        private bool m_isOpen;

        public Game Game { get; private set; }

        public DebugCommandUI(Game game)
        {
            Game = game;
            m_debugManager = new DebugManager(this);
        }

        /// <summary>
        /// Reads the keys that went down since the last call.
        /// </summary>
        public void Update()
        {
            KeyboardState state = Keyboard.GetState();
            foreach (Keys key in state.GetPressedKeys())
            {
                // Only keys that were up on the previous call act, so holding a key types it once.
                if (m_lastKeyboard.IsKeyDown(key))
                {
                    continue;
                }
                if (key == OpenKey)
                {
                    m_isOpen = !m_isOpen;
                    // Opening or closing discards any half-typed line.
                    m_line = string.Empty;
                    Game.GameContext.debugPause = m_isOpen;
                }
                else if (m_isOpen)
                {
                    OnKey(key, state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift));
                }
            }
            // Saved after the loop so every key of this call is compared with the same previous
            // state.
            m_lastKeyboard = state;
        }

        private void OnKey(Keys key, bool shift)
        {
            if (key == Keys.Enter)
            {
                // The line is cleared before running, so it is empty even if an executioner
                // throws, since that path has no try/catch.
                string line = m_line;
                m_line = string.Empty;
                ExecuteCommand(line);
            }
            else if (key == Keys.Back)
            {
                if (m_line.Length > 0)
                {
                    m_line = m_line.Substring(0, m_line.Length - 1);
                }
            }
            else if (key >= Keys.A && key <= Keys.Z)
            {
                // Keys.A to Keys.Z are consecutive, so the offset gives the letter: Keys.C is 2
                // past A, giving 'c', or 'C' with Shift.
                char c = (char)('a' + (key - Keys.A));
                m_line += shift ? char.ToUpperInvariant(c) : c;
            }
            else if (key >= Keys.D0 && key <= Keys.D9)
            {
                // Shift is ignored here, so Shift+1 still types '1'.
                m_line += (char)('0' + (key - Keys.D0));
            }
            else if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            {
                m_line += (char)('0' + (key - Keys.NumPad0));
            }
            else if (key == Keys.Space)
            {
                m_line += ' ';
            }
            else if (key == Keys.OemPeriod || key == Keys.Decimal)
            {
                m_line += '.';
            }
            else if (key == Keys.OemMinus || key == Keys.Subtract)
            {
                m_line += '-';
            }
        }

        #region IDebugCommandHost
        public void RegisterCommand(string command, string description, DebugCommandExecute callback)
        {
            CommandInfo info = new CommandInfo();
            info.description = description;
            info.callback = callback;
            m_commands[command.ToLowerInvariant()] = info;
        }

        public void UnregisterCommand(string command)
        {
            m_commands.Remove(command.ToLowerInvariant());
        }

        /// <summary>
        /// A pushed executioner takes the line; otherwise its first word names the command and the
        /// others are its arguments. A failing command is reported, not thrown.
        /// </summary>
        public void ExecuteCommand(string command)
        {
            // An executioner gets the raw line with no echo, no splitting and no exception guard.
            if (m_executioners.Count != 0)
            {
                m_executioners.Peek().ExecuteCommand(command);
                return;
            }
            Echo("> " + command);
            // Example: "  Speed  2 " splits to ["Speed", "2"]; a blank line is echoed as "> " and
            // then ignored.
            string[] words = command.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            CommandInfo info;
            if (!m_commands.TryGetValue(words[0].ToLowerInvariant(), out info))
            {
                EchoError("Unknown command: " + words[0]);
                return;
            }
            // The callback gets the first word in its typed case and the arguments without it:
            // "Speed 2" passes "Speed" and ["2"].
            List<string> arguments = new List<string>(words);
            arguments.RemoveAt(0);
            try
            {
                info.callback(this, words[0], arguments);
            }
            catch (Exception e)
            {
                EchoError(words[0] + ": " + e.Message);
            }
        }

        public void Echo(string text)
        {
            Echo(DebugCommandMessage.Standard, text);
        }

        public void EchoWarning(string text)
        {
            Echo(DebugCommandMessage.Warning, text);
        }

        public void EchoError(string text)
        {
            Echo(DebugCommandMessage.Error, text);
        }

        public void Echo(DebugCommandMessage messageType, string text)
        {
            // Each message goes to the console first, then to listeners in registration order; a
            // listener registered twice receives it twice.
            Console.WriteLine(text);
            foreach (IDebugEchoListner listner in m_listeners)
            {
                listner.Echo(messageType, text);
            }
        }

        public void RegisterEchoListner(IDebugEchoListner listner)
        {
            m_listeners.Add(listner);
        }

        public void UnregisterEchoListner(IDebugEchoListner listner)
        {
            m_listeners.Remove(listner);
        }

        public void PushExecutioner(IDebugCommandExecutioner executioner)
        {
            m_executioners.Push(executioner);
        }

        public void PopExecutioner()
        {
            // Stack.Pop throws InvalidOperationException when nothing was pushed, so each pop must
            // follow a push.
            m_executioners.Pop();
        }
        #endregion
    }
}
