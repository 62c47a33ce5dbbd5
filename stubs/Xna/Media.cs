// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Media), written for this project: the player plays nothing and reports its state.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    public sealed class Video
    {
        private Video()
        {
        }
    }

    public sealed class VideoPlayer : IDisposable
    {
        private MediaState m_state = MediaState.Stopped;
        private Texture2D m_texture = new Texture2D(null, 1, 1);

        public bool IsLooped { get; set; }
        public float Volume { get; set; }
        public MediaState State { get { return m_state; } }

        /// <summary>
        /// Nothing is decoded: without a video there is nothing to play, so the player is at its end
        /// (Stopped) at once.
        /// </summary>
        public void Play(Video video)
        {
            m_state = video == null ? MediaState.Stopped : MediaState.Playing;
        }

        public void Pause()
        {
            if (m_state == MediaState.Playing)
            {
                m_state = MediaState.Paused;
            }
        }

        public void Resume()
        {
            if (m_state == MediaState.Paused)
            {
                m_state = MediaState.Playing;
            }
        }

        public void Stop()
        {
            m_state = MediaState.Stopped;
        }

        public Texture2D GetTexture()
        {
            return m_texture;
        }

        public void Dispose()
        {
            m_state = MediaState.Stopped;
        }
    }
}
