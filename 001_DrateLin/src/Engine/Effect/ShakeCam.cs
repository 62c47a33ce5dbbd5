/*
 * Drives a timed camera shake. setParams (or the public fields) supplies amplitude, frequency and
 * duration before initialise copies them to the effect manager's camera, starts shaking and plays
 * a sound chosen by duration. update ends the effect by duration, and reset turns shaking off and
 * stops the long sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Fmod.net;

namespace DrateLin.Engine.Effect
{
    class ShakeCam: ToMapEffect
    {
        public float m_amplitude;
        public float m_fresency;
        private Event earthquakeSound;

        public ShakeCam()
        {

        }

        public override void initialise(EffectManager e)
        {
            base.initialise(e);
            effectManager.Camera.m_amplitude = m_amplitude;
            effectManager.Camera.m_frequency = m_fresency;
            effectManager.Camera.m_shaking = true;
            // m_duration is in milliseconds here, so 1500 plays the short sound and 2000 or more
            // plays the looping-free earthquake sound.
            if (m_duration < 2000) // for short shake screen
            {
                e.m_audioEngine.PlayFx("Environnement", "Short_shakescreen", false);
            }
            else
            {
                // Only this sound's handle is kept, because reset needs it to stop the long sound
                // early.
                earthquakeSound = e.m_audioEngine.PlayFx("Environnement", "Earthquake", false);
            }
        }

        public void setParams(float amplitude, float frequency, float duration)
        {
            m_amplitude = amplitude;
            m_fresency = frequency;
            m_duration = duration;
        }

        public override void update(GameTime dt)
        {
            // Dividing by 1000 compares the millisecond duration against the camera's shake time,
            // e.g. 3000 removes the effect once m_shakeTime exceeds 3.
            if(effectManager.Camera.m_shakeTime > m_duration/1000)
            {
                effectManager.removeEffect(this);
            }
        }

        public override void reset()
        {
            base.reset();
            effectManager.m_audioEngine.StopFx(earthquakeSound);
            effectManager.Camera.m_shaking = false;
        }
    }
}
