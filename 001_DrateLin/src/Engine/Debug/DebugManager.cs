/*
 * Turns text commands from a debug console into changes on the running game. The constructor
 * registers handlers with an IDebugCommandHost. When a command runs, its handler gets the host,
 * the command name and the typed arguments. It then finds the Game through GetGame and toggles a
 * flag, changes a value, or calls into a subsystem. The manager keeps no state of its own, so
 * every effect lands on objects owned by the Game. Numeric arguments go through TryParse, so text
 * that does not parse does nothing and prints no message.
 */
using System;
using System.Collections.Generic;
using DrateLin.Engine;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Actor.Gameobject;

namespace DrateLin.Engine.Debug
{
/// <summary>
/// Debug Object.
/// </summary>
    public class DebugManager
    {
        /// <summary>
        /// Registration needs no order and the handlers do not depend on each other. Each call
        /// passes a command name, a help description and a DebugCommandExecute delegate bound to
        /// one of the private handlers below.
        /// </summary>
        public DebugManager(IDebugCommandHost debugCommandHost)
        {
            debugCommandHost.RegisterCommand("cmd", "show all cmd", new DebugCommandExecute(showCmd));
            debugCommandHost.RegisterCommand("level", "change level", new DebugCommandExecute(CommandExecute));
            debugCommandHost.RegisterCommand("slot", "changeParam", new DebugCommandExecute(slot));
            debugCommandHost.RegisterCommand("info", "Show info", new DebugCommandExecute(info));
            debugCommandHost.RegisterCommand("trace", "trace", new DebugCommandExecute(tracing));
            debugCommandHost.RegisterCommand("pnj", "savePnj", new DebugCommandExecute(pnj));
            debugCommandHost.RegisterCommand("pnjitem", "unlockAll", new DebugCommandExecute(pnjitem));
            debugCommandHost.RegisterCommand("helys", "helys", new DebugCommandExecute(helys));
            debugCommandHost.RegisterCommand("player", "player", new DebugCommandExecute(player));
            debugCommandHost.RegisterCommand("checkpoint", "checkpoint", new DebugCommandExecute(checkpoint));
            // Two names are registered to noob. Running jesuisunnoob and then testeur flips the
            // flag twice and returns every player to its starting mode.
            debugCommandHost.RegisterCommand("jesuisunnoob", "noob", new DebugCommandExecute(noob));
            debugCommandHost.RegisterCommand("testeur", "noob", new DebugCommandExecute(noob));
            debugCommandHost.RegisterCommand("debug", "debug", new DebugCommandExecute(debug));
            debugCommandHost.RegisterCommand("wireframe", "wireframe", new DebugCommandExecute(wireframe));
            debugCommandHost.RegisterCommand("exit", "exit", new DebugCommandExecute(exit));

        }

        /// <summary>
        /// Get the Game running.
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        private Game GetGame(IDebugCommandHost host)
        {
            // The Game is reached only through a DebugCommandUI host. Any other IDebugCommandHost
            // gives null, and the handlers below dereference that result with no check.
            DebugCommandUI ui = host as DebugCommandUI;
            if (ui != null)
                return ui.Game;
            else
                return null;
        }

        /// <summary>
        /// Display cmd.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void showCmd(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Prints fixed help text, one Echo per line. It covers only some of the names
            // registered in the constructor.
            host.Echo("level    [int]               go to level\n");
            host.Echo("slot     [string] [float]    set the stength to the slot         \n");
            host.Echo("info                         switch info draw\n");
            host.Echo("Player   [int]               switch player 1-> flyn,etc..\n");
            host.Echo("jesuisunnoob                 passe en invulnerable, mais c est mal\n");
            host.Echo("helys                        donne 100 helys\n");

        }

        /// <summary>
        /// Give 100 wings for each use of this command.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void helys(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Adds 100 to the wing counter of the current level context each time it runs. Three
            // runs from 0 leave 300.
            GetGame(host).LevelContainer.GameContext.CurrentLevelContext.m_currentLevelWings += 100;

        }

        /// <summary>
        /// Save all PNJs.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void pnj(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Calls savePNJ once for each hard-coded name, in this order. GetGame is called again
            // for every line, so each call goes through the host cast again.
            GetGame(host).GameSaveData.savePNJ("graby");
            GetGame(host).GameSaveData.savePNJ("astep");
            GetGame(host).GameSaveData.savePNJ("salvay");
            GetGame(host).GameSaveData.savePNJ("astralZ");
            GetGame(host).GameSaveData.savePNJ("Medy");
            GetGame(host).GameSaveData.savePNJ("ylona");
            GetGame(host).GameSaveData.savePNJ("popaf");
            GetGame(host).GameSaveData.savePNJ("safaway");
            GetGame(host).GameSaveData.savePNJ("ollon");
            GetGame(host).GameSaveData.savePNJ("Germion");
            GetGame(host).GameSaveData.savePNJ("plincty");
            GetGame(host).GameSaveData.savePNJ("korly");
            GetGame(host).GameSaveData.savePNJ("Bouc");
            
        }

        /// <summary>
        /// Save the data of the pnj levels to unlock them.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void pnjitem(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // The current level time is set to 50 before the saves, so every SaveLevelData call
            // below runs while that time is in the context.
            GetGame(host).GameContext.CurrentLevelContext.m_currentLevelTime = 50;
            // i runs from 0 to 12, so thirteen saves cover level ids 50 through 62. Each save
            // passes 1 as its second argument and the current LevelContainer as its third.
            for(int i = 0; i < 13;i++)
            {
                GetGame(host).GameSaveData.SaveLevelData(50 + i, 1, GetGame(host).LevelContainer);
            }
        }

        /// <summary>
        /// Change the noob mode.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void noob(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Flips m_NoobMode separately for every player in m_players, so players that started
            // in different modes stay different after the toggle.
            foreach (Player p in GetGame(host).LevelContainer.m_players.Values)
            {
                p.m_NoobMode = !p.m_NoobMode;
            }
        }
        
        /// <summary>
        /// Permute to the collision shapes.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void debug(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Flips the RenderManager BoiteDeCol flag. SwitchRender further down flips the same
            // flag.
            GetGame(host).RenderManager.BoiteDeCol = !GetGame(host).RenderManager.BoiteDeCol;
        }

        /// <summary>
        /// Synchronisation toggle.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void synchro(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Hands the screen synchronisation switch to the Game and adds no logic of its own.
            GetGame(host).SwitchScreenSynchro();
        }
    
        /// <summary>
        /// Toggle jump for glide.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void plane(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Reads the current m_JumpForGlide value and passes its negation to setJumpForGlide,
            // so the setter decides how the change is applied.
            GetGame(host).ControlerManager.setJumpForGlide(!GetGame(host).ControlerManager.m_JumpForGlide);
        }
    
        /// <summary>
        /// Enable or disable tracing.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void tracing(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // The old value is read into bk first and its negation is written back. The result is
            // a plain toggle of GameContext.tracing.
            bool bk = GetGame(host).GameContext.tracing;
            GetGame(host).GameContext.tracing = !bk;
        }
        
        /// <summary>
        /// Command to go another level
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void CommandExecute(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // With no arguments the command only reports the current m_levelId. With one argument
            // it jumps to that level.
            if (arguments.Count == 0)
            {
                host.Echo("current Level= " + GetGame(host).LevelContainer.m_levelId);
            }
            else
            {
                int level;
                // Only the first argument is read. A non-integer such as "abc" does nothing. An
                // integer such as 3 calls NextLevel(3, false).
                if (int.TryParse(arguments[0], out level))
                {
                    GetGame(host).NextLevel(level, false);
                }
            }
        }

        /// <summary>
        /// Choose the character you want.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void player(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // With no arguments it prints usage. Otherwise the first argument, if it parses as an
            // integer, is passed to switchCaretaker as the player id.
            if (arguments.Count == 0)
            {
                host.Echo("player [playerId]");
            }
            else
            {
                int playerId;
                if (int.TryParse(arguments[0], out playerId))
                {
                    GetGame(host).LevelContainer.switchCaretaker(playerId);
                }
            }
        }
    
        /// <summary>
        /// Reads a volume as an integer percentage and does not clamp it. The value is divided by
        /// 100.0f, so 50 sets 0.5f and 150 sets 1.5f.
        /// </summary>
        private void sound(IDebugCommandHost host, string command, IList<string> arguments)
        {
            if (arguments.Count == 0)
            {
                host.Echo("select volume 0 -> 100");
            }
            else
            {
                int level;
                if (int.TryParse(arguments[0], out level))
                {
                    GetGame(host).AudioEngine.SetVolume(level / 100.0f);
                }
            }
        }

        /// <summary>
        /// Change the slot name's strengh.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void slot(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Needs a slot name and a strength. With fewer than two arguments it prints usage, and
            // any arguments after the second are ignored.
            if (arguments.Count < 2)
            {
                host.Echo("name Value");
            }
            else
            {
                float value;
                // The strength is parsed before the lookup, so a value that does not parse ends
                // the command with no message, even when the name is valid.
                if (float.TryParse(arguments[1], out value))
                {
                    string name = arguments[0];
                    // The result is cast straight to B2Slot. Only a null lookup result reaches the
                    // "Slot Not Found" branch, and an object of another type makes the cast throw.
                    B2Slot s = (B2Slot)GetGame(host).LevelContainer.getObjectByName(name);
                    if (s != null)
                    {
                        s.Strength = value;
                        host.Echo("Value Changed... it's cool isn't it?");
                    }
                    else
                    {
                        host.Echo("Slot Not Found");
                    }
                }
            }
        }

        /// <summary>
        /// Choose if you want to see the info or not.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void info(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Negates RenderManager.infoEnable. Each run switches the info drawing on or off.
            bool b = !GetGame(host).RenderManager.infoEnable;
            GetGame(host).RenderManager.infoEnable = b;
       }

        private void SwitchRender(IDebugCommandHost host, string command, IList<string> arguments)
        {
           // Flips the same BoiteDeCol flag as the debug command.
           bool b= !GetGame(host).RenderManager.BoiteDeCol;
           GetGame(host).RenderManager.BoiteDeCol = b;
       }

        /// <summary>
        /// Move the player to the given checkpoint.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void checkpoint(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // The argument picks the count-th CheckPoint in m_oObjRenderListFrontPlayer, counting
            // from 1 in list order.
            if (arguments.Count == 0)
            {
                host.Echo("checkpoint [count]");
            }
            else
            {
                int count;
                if (int.TryParse(arguments[0], out count))
                {
                    foreach (GameObject item in GetGame(host).LevelContainer.m_oObjRenderListFrontPlayer)
                    {
                        if (item is CheckPoint)
                        {
                            // count goes down once for each CheckPoint found and the match fires
                            // when it drops below 1. With count 3 the third checkpoint is chosen.
                            // A count of 0 or less picks the first one. A count larger than the
                            // number of checkpoints moves nothing.
                            if (--count < 1)
                            {
                                CheckPoint cp = item as CheckPoint;
                                // The player is moved to the checkpoint's centre first. The old
                                // checkpoint is then cleared, with m_onCollid set to false and
                                // freezeTime set to 200, before the reference is replaced. After
                                // the replacement, the old object can no longer be reached through
                                // m_currentCheckpoint.
                                GetGame(host).LevelContainer.getPlayer().setCenterPosition(item.GetCenterPosition());
                                GetGame(host).LevelContainer.getPlayer().m_currentCheckpoint.m_onCollid = false;
                                GetGame(host).LevelContainer.getPlayer().m_currentCheckpoint.freezeTime = 200;
                                GetGame(host).LevelContainer.getPlayer().m_currentCheckpoint = cp;
                                cp.m_onCollid = true;
                                // The loop stops at the first match, so only one checkpoint is
                                // marked m_onCollid.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enable the debug to swith wireframe rendering.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        public void wireframe(IDebugCommandHost host, string command, IList<string> arguments)
        {
             Microsoft.Xna.Framework.Graphics.GraphicsDevice d = GetGame(host).RenderManager.Device; 
            // FillMode moves only between WireFrame and Solid. Any other current mode, such as
            // Point, becomes WireFrame.
            if(d.RenderState.FillMode == Microsoft.Xna.Framework.Graphics.FillMode.WireFrame)
                d.RenderState.FillMode = Microsoft.Xna.Framework.Graphics.FillMode.Solid; 
            else
                 d.RenderState.FillMode = Microsoft.Xna.Framework.Graphics.FillMode.WireFrame; 
             }
/// <summary>
/// Exit the application.
/// </summary>
/// <param name="host"></param>
/// <param name="command"></param>
/// <param name="arguments"></param>
        public void exit(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Ends the whole process at once with exit code 0, without returning to the game loop.
            System.Environment.Exit(0);
       }
    }
}
