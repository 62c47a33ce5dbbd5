/*
 * Wraps an XNA VideoPlayer for videos that interrupt play. playVideo switches GameContext to
 * VIDEO, records the level to go to next, and starts playback. updateVideo, polled while in VIDEO,
 * returns true once the video ends or is skipped, and sets the state back to GAME. Skipping takes
 * pause, or jump when jumpValid was given.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Controller;


namespace DrateLin.Engine
{
    public class VideoManager : IDisposable
    {

        VideoPlayer videoPlayer;
        public Boolean m_JumpValid;
        public int m_nextLevelId { get; set; }
        ControlerManager m_controlerManager;
        GameContext m_gameContext;

        public VideoManager(ControlerManager controlerManager, GameContext gameContext)
        {
            m_controlerManager = controlerManager;
            m_gameContext = gameContext;

        }

        /// <summary>
        /// Creates a new VideoPlayer on each call.
        /// </summary>
        public void playVideo(Video v, int nextLevelId, Boolean loop, int volume, Boolean jumpValid=false)
        {
            m_JumpValid = jumpValid;
            m_gameContext.GameState = GameState.VIDEO;
            videoPlayer = new VideoPlayer();
            videoPlayer.IsLooped = loop;
            // Maps a volume of 0 to 10 onto 0 to 0.5. A volume of 6 gives 0.3.
            videoPlayer.Volume = volume / 10.0f * 0.5f;
            videoPlayer.Play(v);
            m_gameContext.GameState = GameState.VIDEO;
            m_nextLevelId = nextLevelId;
        }
        public void setVolume(int volume)
        {
            if (videoPlayer != null)
            {
                videoPlayer.Volume = volume / 10.0f * 0.5f;
            }
        }

        /// <summary>
        /// Returns false whenever the state is not VIDEO, so calling it outside a video has no
        /// effect.
        /// </summary>
        public Boolean updateVideo(GameTime dt)
        {
            if (m_gameContext.GameState != GameState.VIDEO)
            {
                return false;
            }

            // A skip stops the player but keeps it. Only the natural end of a non-looping video
            // disposes it, so a looping video ends only through a skip.
            if (checkValidation() == true)
            {
                videoPlayer.Stop();
                m_gameContext.GameState = GameState.GAME;
                return true;
            }

            if (videoPlayer.State == MediaState.Stopped &&
                videoPlayer.IsLooped == false)
            {
                m_gameContext.GameState = GameState.GAME;
                Dispose();
                return true;
            }
            return false;

        }

        Boolean checkValidation()
        {
            return m_controlerManager.PausePressed ||
                (m_controlerManager.JumpPressed && m_JumpValid);
        }

        /// <summary>
        /// Returns the current frame while playback runs. If the video is stopped or GetTexture
        /// throws, it stops the player and returns null. videoPlayer must be non-null, so this must
        /// not be called after Dispose.
        /// </summary>
        public Texture2D getVideoTexture()
        {
            if (videoPlayer.State != MediaState.Stopped)
            {
                try
                {
                    Texture2D t = videoPlayer.GetTexture();
                    return t;
                }
                catch (Exception )
                {
                }
            }
            videoPlayer.Stop();
            return null;
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (videoPlayer != null)
                {
                    videoPlayer.Dispose();
                    videoPlayer = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            if (videoPlayer != null) videoPlayer.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Update Audio
        /// <summary>
        /// Does nothing when there is no player or playback has stopped.
        /// </summary>
        public void PauseVideo(Boolean pause)
        {
            if (videoPlayer != null)
            {
                if (videoPlayer.State != MediaState.Stopped)
                {
                    if (pause)
                        videoPlayer.Pause();
                    else
                        videoPlayer.Resume();
                }

            }

        }

        #endregion
    }
}
