/*
 * Shows the easy-mode offer as a Flash movie and turns its two button commands into a call that
 * ends the challenge pause. initialise must run before update, Draw or reset, because it
 * subscribes to the wrapper's shared FSCommand handler and loads the movie those methods use. Each
 * update passes menu input to the movie, scales it to the camera and advances it, and Draw then
 * renders it.
 */
using System;
using Microsoft.Xna.Framework;
using ScaleformNet;
using ToMapEditor.Tools;
using DrateLin.Controller;

namespace DrateLin.Engine.UI
{
    /// <summary>
    /// Shown while a challenge is held (GameContext.challengePause): a Flash movie offering the easy
    /// (noob) mode. NoobAccept and NoobRefuse end the challenge pause through
    /// UIManager.StopChallenge; their argument is the "don't ask again" choice ("true"/"false").
    /// </summary>
    public class NoobUI : IDisposable
    {
        private UIManager m_uiManager;
        private GFXInterface m_noobInterface;
        private ControlerManager m_controlerManager;

        public NoobUI(UIManager manager, ControlerManager ctrlManager)
        {
            this.m_uiManager = manager;
            this.m_controlerManager = ctrlManager;
        }

        public void initialise()
        {
            GFXFSCommandHandlerEx gfxFsCommandHandler = GFXManager.GetFSCommandHandler() as GFXFSCommandHandlerEx;

            // The handler is shared by every loaded movie, so g_OnCommand also hears other movies'
            // commands.
            if (gfxFsCommandHandler != null)
                gfxFsCommandHandler.OnCommand += new GFXFSCommandHandlerEx.FSCommandHandlerDelegateEx(this.g_OnCommand);

            this.m_noobInterface = GFXManager.LoadInterface(PathManager.GetContentPath("UI\\NoobUI.swf"));
        }

        /// <summary>
        /// Restarts the movie, so its texts are translated again.
        /// </summary>
        public void reset()
        {
            this.m_noobInterface.Restart();
        }

        /// <summary>
        /// Commands with any other name, including those from other movies, fall through the switch
        /// and are ignored.
        /// </summary>
        private void g_OnCommand(GFXInstance instance, string command, string arg)
        {
            switch (command)
            {
                case ("NoobAccept"):
                    // The boolean picks accept or refuse; arg is passed on unchanged as the
                    // don't-ask-again text.
                    m_uiManager.StopChallenge(true, arg);
                    break;
                case ("NoobRefuse"):
                    m_uiManager.StopChallenge(false, arg);
                    break;
            }
        }

        public void update(GameTime dt)
        {
            foreach (GFXEvent e in m_controlerManager.getMenuEvent())
            {
                KeyEvent keyPressed = e as KeyEvent;
                if (keyPressed != null)
                {
                    // Return plays a click and any other key plays a move; every event, key or
                    // not, still goes to the movie.
                    this.m_uiManager.PlaySound("interface", keyPressed.code == KeyCode.Return ? "Click" : "Move");
                }
                this.m_noobInterface.HandleEvent(e);
            }
            Vector2 scaleValue = Vector2.One * m_uiManager.m_game.RenderManager.Camera.m_resolutionRatioAndScale;
            this.m_noobInterface.SetRotation(0f);
            this.m_noobInterface.SetScale(scaleValue.X, scaleValue.Y);
            this.m_noobInterface.SetPosition(0f, 0f);
            // ElapsedGameTime.Milliseconds is the TimeSpan's milliseconds part, so a 16 ms frame
            // advances the movie by 0.016 s.
            m_noobInterface.Advance(dt.ElapsedGameTime.Milliseconds / 1000.0f);
        }

        public void Draw(RenderManager rm)
        {
            m_noobInterface.Render();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.m_noobInterface.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
