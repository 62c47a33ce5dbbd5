/*
 * Wraps an FMOD event system. Initialize loads the event project, finds the music and FX groups
 * and three categories, and sets m_initialized; most methods check that flag first, so a failed or
 * driverless setup makes them do nothing. Play methods look up an event by subgroup and name under
 * the music or FX group and start it. They keep it in a field (music, pause-menu music, ambiance)
 * or in one of the two lists, so that stop, volume and parameter calls can reach it later. Update
 * takes the frame's GameTime, fades the categories between game and menu, moves the listener
 * point, pushes changed game parameters, repositions tracked 3D effects and then updates the event
 * system.
 */
using System;
using System.Collections.Generic;
using Fmod.net;
using System.Diagnostics;
using ToMapEditor.Tools;
using System.Windows;
using DrateLin.Actor;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Sound
{
    public class AudioEngine
    {
        GameContext m_gameContext;

        public          Event m_eventMusic               ;
        public          Event m_PauseMenuMusic           ;
        EventSystem     m_eventSystem   = null          ;
        EventGroup      m_musicGroup    = null          ;
        EventGroup      m_fxGroup       = null          ;
        Event           m_AmbianceFx                    ;
        EventParameter  m_evtParam                      ;
        Fmod.net.System m_system        = null          ;
        EventCategory   m_musicCategory                 ;
        EventCategory   m_fxCategory                    ;
        EventCategory   m_MenuCategory                  ;
        public float    localVolumeRatio = 1f           ;
        public float    m_volume                        ;
        public float    m_param_min                     ;
        public float    m_param_max                     ;
        public float    m_param_value                   ;
        /// <summary>
        /// Events started by PlayFx with addToList, keyed by event name, so StopFx(name) and
        /// stopAllFX can stop them.
        /// </summary>
        Dictionary<string, Event> m_EventList = new Dictionary<string, Event>();
        /// <summary>
        /// 3D effects that update3DFXList repositions against the listener on every Update; an
        /// entry is dropped once repositioning fails.
        /// </summary>
        List<FX3D> m_Event3dFx = new List<FX3D>();
        /// <summary>
        /// Reference point that modify3DFX subtracts from each 3D effect position;
        /// updateEmeteurListener refreshes it.
        /// </summary>
        public VECTOR m_EmeteurListener;
        
        /// <summary>
        /// A started 3D event with the absolute position it was created at and a caller-given name.
        /// </summary>
        public class FX3D
        {
            public Event evt;
            public VECTOR position;
            public string name;
        }

        bool m_initialized= false;

        public AudioEngine(GameContext context)
        {
            m_gameContext = context;
            m_volume = 1.0f;
        }

        public void Initialize()
        {
            string fullpath = PathManager.GetAppPath("Content\\Sounds\\Flyn.fev");
            int numdrivers = 0;
            try
            {
                CheckError(Event_Factory.EventSystem_Create(ref m_eventSystem));
                CheckError(m_eventSystem.getSystemObject(ref m_system));

                RESULT res = m_system.getNumDrivers(ref numdrivers);
                // With no output driver the method returns before raising the flag, so every
                // guarded method stays a no-op.
                if (numdrivers == 0)
                {
                    return;
                }
                // CheckError only throws while the flag is true, so it is raised for the setup
                // calls below and cleared again in the catch if any of them fails.
                m_initialized = true;
                CheckError(m_system.setSoftwareFormat(48000, SOUND_FORMAT.PCM16, 0, 8, DSP_RESAMPLER.CUBIC));

                CheckError(m_eventSystem.init(1024, INITFLAGS.NORMAL, IntPtr.Zero, EVENT_INITFLAGS.NORMAL));
                CheckError(m_eventSystem.load(fullpath));

                CheckError(m_eventSystem.getGroup("Flyn/Music", true, ref m_musicGroup));
                CheckError(m_eventSystem.getGroup("Flyn/FX", true, ref m_fxGroup));

                CheckError(m_eventSystem.getCategory("music", ref m_musicCategory));
                CheckError(m_eventSystem.getCategory("FX", ref m_fxCategory));
                CheckError(m_eventSystem.getCategory("Menus", ref m_MenuCategory));

                // Reached only when every step above succeeded; a failed step clears the flag in
                // the catch, so the engine stays disabled.
                m_initialized = true;
            }
            catch (Exception e)
            {
                m_initialized = false;
                Trace.WriteLine(e.Message);
            }
        }

        public void ChangeMusicFile(string filename)
        {
        }

        /// <summary>
        /// Only entries flagged dirty are sent, and this method does not clear the flag.
        /// </summary>
        void UpdateParameter(GameTime dt)
        {
            if (!m_initialized)
                return;

            //intensité musique
            foreach (MusicParameterInfo info in m_gameContext.m_musicParameterList)
            {
                if (info.dirty)
                {
                    applyParameter(info.name, info.value);
                }
            }
        }

        /// <summary>
        /// A positive sign caps value to the range 0 to expectedValue, a negative sign sets only a
        /// floor of expectedValue, and zero passes it through: with sign 1, value 12 and expected
        /// 10 the result is 10; with sign -1 and value 3 it is 10.
        /// </summary>
        private float ValueParameterClamp(int sign, float value, float expectedValue)
        {
            if (!m_initialized)
                return 0;

            if (sign > 0)
            {
                return MathHelper.Clamp(value, 0, expectedValue);
            }
            else if (sign < 0)
            {
                return MathHelper.Clamp(value, expectedValue, 2147483647f);
            }
            return value;
        }

        public void Update(GameTime dt)
        {
            if (!m_initialized)
                return;

            if (m_gameContext.Pause)
            {
                // The ratio moves one unit per second of elapsed time, so a 16 ms frame shifts it
                // by 0.016 and a full fade between game and menu takes about a second.
                localVolumeRatio -= dt.ElapsedGameTime.Milliseconds / 1000.0f;
            }
            else
            {
                localVolumeRatio += dt.ElapsedGameTime.Milliseconds / 1000.0f;
            }
            localVolumeRatio = MathHelper.Clamp(localVolumeRatio, 0, 1);
            if (m_fxCategory != null)
                m_fxCategory.setVolume(m_volume * localVolumeRatio);
            if (m_musicCategory != null)
                m_musicCategory.setVolume(m_volume * localVolumeRatio);
            if (m_MenuCategory != null)
                m_MenuCategory.setVolume(m_volume * (1.0f - localVolumeRatio));

            // The listener moves before update3DFXList, so effects are repositioned against this
            // frame's point.
            updateEmeteurListener();
            UpdateParameter(dt);
            update3DFXList();
            try
            {
                CheckError(m_eventSystem.update());
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        void update3DFXList()
        {
            if (!m_initialized)
                return;

            // Loops over a copy because removing from m_Event3dFx while enumerating it would
            // throw.
            List<FX3D> copy = new List<FX3D>();
            copy.AddRange(m_Event3dFx);

            foreach (FX3D evt in copy)
            {
                if (!modify3DFX(evt, evt.position))
                    m_Event3dFx.Remove(evt);
            }
        }

        public void updateEmeteurListener()
        {
            if (!m_initialized)
                return;

            if (m_gameContext.CinematiqueBlockingMode)
            {
                m_EmeteurListener.x = m_gameContext.cameraPosition.X;
                // In cinematic mode the camera's Y is negated, while the player's Y is used as it
                // is.
                m_EmeteurListener.y = -m_gameContext.cameraPosition.Y;
            }
            else
            {
                m_EmeteurListener.x = m_gameContext.playerposition.X;
                m_EmeteurListener.y = m_gameContext.playerposition.Y;
            }
        }

        public Event PlayFx(string group, string eventName, bool addToList = false)
        {
            if (!m_initialized)
                return null;

            if (string.IsNullOrEmpty(eventName))
                return null;
            Event evt = null;
            EventGroup evtGrp = null;
            try
            {
                RESULT result = m_fxGroup.getGroup(group, false, ref evtGrp);
                // A missing subgroup leaves evtGrp null, and the exception lands in the catch,
                // which returns null like a not-found event.
                result = evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref evt);
                if (result == RESULT.ERR_EVENT_NOTFOUND)
                    return null;
                evt.setVolume(m_volume);
                // Every current game parameter is copied onto the event before it starts, so it
                // begins in the game's present state.
                foreach (MusicParameterInfo info in m_gameContext.m_musicParameterList)
                {
                    SetValueToParameter(info.name, info.value, evt);
                }
                CheckError(evt.start());
                if (addToList)
                {
                    // Dictionary.Add throws on a name already listed, so the catch returns null
                    // even though the event has started; a name stays listed until StopFx(name) or
                    // stopAllFX removes it.
                    m_EventList.Add(eventName, evt);
                }
                return evt;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public void PlayAmbianceFx(string group, string eventName)
        {
            if (!m_initialized)
                return;

            // The previous ambiance event is dropped without being stopped.
            m_AmbianceFx = null;
            EventGroup evtGrp = null;
            try
            {
                RESULT result = m_fxGroup.getGroup(group, false, ref evtGrp);
                result = evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref m_AmbianceFx);
                if (result != RESULT.ERR_EVENT_NOTFOUND)
                {
                    CheckError(m_AmbianceFx.start());
                    m_AmbianceFx.setVolume(1.0f);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        public FX3D Play3DFx(string group, string eventName, VECTOR pos, string name, bool addToList = false)
        {
            FX3D sound = new FX3D();

            // When the engine is off, the result is an FX3D with a null event, not null; a
            // not-found event or any exception returns null.
            if (!m_initialized)
                return sound;

            Event evt = null;
            EventGroup evtGrp = null;
            sound.evt = null;
            try
            {
                RESULT result = m_fxGroup.getGroup(group, false, ref evtGrp);
                result = evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref sound.evt);
                if (result != RESULT.ERR_EVENT_NOTFOUND)
                {
                    // The stored position is absolute and the first set3DAttributes uses it as it
                    // is; later calls through modify3DFX pass positions relative to the listener.
                    sound.position = pos;
                    VECTOR vel = new VECTOR();
                    vel.x = 0;
                    vel.y = 0;
                    vel.z = 0;

                    CheckError(result = sound.evt.set3DAttributes(ref pos, ref vel));
                    CheckError(sound.evt.start());
                    sound.evt.setVolume(1.0f);
                    sound.name = name;
                    if (addToList)
                    {
                        // Only listed effects follow the listener; the others keep their starting
                        // attributes.
                        m_Event3dFx.Add(sound);
                    }
                    return sound;
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public bool modify3DFX(FX3D fx, VECTOR pos)
        {
            if (!m_initialized)
                return false;

            try
            {
                RESULT result;

                VECTOR vel = new VECTOR();
                vel.x = 0;
                vel.y = 0;
                vel.z = 0;

                VECTOR pos2 = new VECTOR();
                pos2.x = pos.x - m_EmeteurListener.x; //temporaire pour annuler tout de suite les bruits trop loins
                pos2.y = pos.y - m_EmeteurListener.y; //temporaire pour annuler tout de suite les bruits trop loins
                // Horizontal offsets under 300 units are flattened to 0, so the sound plays
                // centred: an effect at x 1250 with the listener at 1000 gives 250, which becomes
                // 0, while 1400 keeps 400. The vertical offset is never flattened.
                if (Math.Abs(pos2.x) < 300.0f)
                {
                    pos2.x = 0;
                }
                result = fx.evt.set3DAttributes(ref pos2, ref vel);
                if (result != RESULT.OK)
                    return false;

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public void stop3dFX(FX3D fx)
        {
            if (!m_initialized)
                return;

            try
            {
                // Passing false asks for a non-immediate stop, which is also what StopAll and
                // StopFx(Event) use.
                fx.evt.stop(false);
            }
            catch (Exception e)
            {

            }
        }

        public void StopMusic()
        {
            if (!m_initialized)
                return;
            // Stops both the main music and the ambiance event but keeps their references.
            StopMusic(false);
        }

        public void StopMusic(bool imediat)
        {
            if (!m_initialized)
                return;

            if (m_eventMusic != null)
            {
                m_eventMusic.stop(imediat);
            }
            if (m_AmbianceFx != null)
            {
                m_AmbianceFx.stop(imediat);
            }
        }

        public void StopMusic(string group, string eventName)
        {
            if (!m_initialized)
                return;

            EventGroup evtGrp = null;
            Event evt = null;

            try
            {
                // The lookup goes under the music group, not the FX group that StopFx uses.
                RESULT result = m_musicGroup.getGroup(group, false, ref evtGrp);
                CheckError(evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref evt));
                CheckError(evt.stop());
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        public void StopFx(string group, string eventName)
        {
            if (!m_initialized)
                return;

            if (string.IsNullOrEmpty(eventName))
                return;

            EventGroup evtGrp = null;
            Event evt = null;
            try
            {
                RESULT result = m_fxGroup.getGroup(group, false, ref evtGrp);
                CheckError(evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref evt));
                CheckError(evt.stop());
            }
            catch (Exception e)
            {

            }
        }

        public void StopFx(Event fx)
        {
            if (!m_initialized)
                return;

            try
            {
                if (fx != null)
                    CheckError(fx.stop(false));
            }
            catch (Exception e)
            {

            }
        }

        public void StopFx(string name)
        {
            if (!m_initialized)
                return;

            Event e;
            // The name is removed even when it was not listed; Remove on a missing key simply does
            // nothing.
            if(m_EventList.TryGetValue(name, out e))
            {
                StopFx(e);
            }
            m_EventList.Remove(name);

        }

        public void StopAmbianceFx(string group, string eventName)
        {
            if (!m_initialized)
                return;

            EventGroup evtGrp = null;
            try
            {
                RESULT result = m_fxGroup.getGroup(group, false, ref evtGrp);
                // The lookup overwrites m_AmbianceFx, so later code sees the event found here.
                CheckError(evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref m_AmbianceFx));
                CheckError(m_AmbianceFx.stop(false));
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        public void PlayMusic(string group, string eventName)
        {
            if (!m_initialized)
                return;

            EventGroup evtGrp = null;
            try
            {
                CheckError(m_musicGroup.getGroup(group, false, ref evtGrp));

                // The event goes straight into m_eventMusic, replacing the earlier reference
                // without stopping it; applyParameter, SetMusicVolume and StopMusic then act on
                // this one.
                RESULT result = evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref m_eventMusic);
                if (result != RESULT.ERR_EVENT_NOTFOUND)
                {
                    CheckError(m_eventMusic.start());
                }
                m_eventMusic.setVolume(1.0f);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        public void PlayPauseMusic(string group, string eventName)
        {
            if (!m_initialized)
                return;

            EventGroup evtGrp = null;
            try
            {
                CheckError(m_musicGroup.getGroup(group, false, ref evtGrp));

                RESULT result = evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref m_PauseMenuMusic);
                if (result != RESULT.ERR_EVENT_NOTFOUND)
                {
                    CheckError(m_PauseMenuMusic.start());
                }
                m_PauseMenuMusic.setVolume(1.0f);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The event is started at m_volume and kept nowhere, so StopMusic, SetMusicVolume and
        /// applyParameter never reach it.
        /// </summary>
        public void PlayLocalMusic(string group, string eventName)
        {
            if (!m_initialized)
                return;

            EventGroup evtGrp = null;
            Event evt = null;
            try
            {
                CheckError(m_musicGroup.getGroup(group, false, ref evtGrp));

                RESULT result = evtGrp.getEvent(eventName, EVENT_MODE.DEFAULT, ref evt);
                if (result != RESULT.ERR_EVENT_NOTFOUND)
                {
                    evt.setVolume(m_volume);
                    CheckError(evt.start());
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        public void SetMusicVolume(float volume)
        {
            if (!m_initialized)
                return;

            if (m_eventMusic != null)
            {
                // Sets the event's own volume, which multiplies with the music category volume
                // that Update sets each frame.
                m_eventMusic.setVolume(volume);
            }
        }

        public void applyParameter(string param, float value)
        {
            if (!m_initialized)
                return;

            // The value goes to each held event that has the parameter, and only when it lies
            // inside that parameter's range; out-of-range values are ignored. Only the ambiance
            // branch catches failures, so errors from the music or pause-menu branches reach the
            // caller.
            if (m_AmbianceFx != null)
            {
                if (m_AmbianceFx.getParameter(param, ref m_evtParam) == RESULT.OK)
                {
                    try
                    {
                        CheckError(m_evtParam.getRange(ref m_param_min, ref m_param_max));
                        if (value >= m_param_min && value <= m_param_max)
                        {
                            CheckError(m_evtParam.setValue(value));
                            m_param_value = value;
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            if (m_eventMusic != null)
            {
                if (m_eventMusic.getParameter(param, ref m_evtParam) == RESULT.OK)
                {
                    CheckError(m_evtParam.getRange(ref m_param_min, ref m_param_max));
                    if (value >= m_param_min && value <= m_param_max)
                    {
                        CheckError(m_evtParam.setValue(value));
                        m_param_value = value;
                    }
                }
            }
            if (m_PauseMenuMusic != null)
            {
                if (m_PauseMenuMusic.getParameter(param, ref m_evtParam) == RESULT.OK)
                {
                    CheckError(m_evtParam.getRange(ref m_param_min, ref m_param_max));
                    if (value >= m_param_min && value <= m_param_max)
                    {
                        CheckError(m_evtParam.setValue(value));
                        m_param_value = value;
                    }
                }
            }
        }

        void SetValueToParameter(string param, float value, Event soundEvent)
        {
            if (!m_initialized)
                return;

            EventParameter localEvt = new EventParameter();
            try
            {
                if (soundEvent.getParameter(param, ref localEvt) == RESULT.OK)
                {
                    CheckError(localEvt.getRange(ref m_param_min, ref m_param_max));
                    // The parameter is first reset to its minimum, so an out-of-range value leaves
                    // it there: with range 0 to 10, a value of 12 sets 0.
                    CheckError(localEvt.setValue(m_param_min));
                    //peux toujours dépasser mais c'est bien comme ça ;)
                    if (value >= m_param_min && value <= m_param_max)
                    {
                        CheckError(localEvt.setValue(value));
                    }
               }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        public void SetVolume(float volume)
        {
            if (!m_initialized)
                return;

            if (m_eventMusic != null)
            {
                // Event volumes go back to 1 and the level is kept in m_volume, which Update
                // applies to the categories on the next call.
                m_eventMusic.setVolume(1.0f);
            }
            if (m_AmbianceFx != null)
            {
                m_AmbianceFx.setVolume(1.0f);
            }
            m_volume = volume;
        }

        public void onPause(bool paused)
        {
            if (!m_initialized)
                return;

            // Only the FX category is paused, and a failure throws to the caller because there is
            // no try here.
            CheckError(m_fxCategory.setPaused(paused));
        }

        public void ReleaseAudioEngine()
        {
            if (!m_initialized)
                return;

            try
            {
                // Event data is freed before the event system is released, and the low-level
                // system is released last.
                CheckError(m_musicGroup.freeEventData());
                CheckError(m_fxGroup.freeEventData());
                CheckError(m_eventSystem.release());
                CheckError(m_system.release());
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        void CheckError(RESULT result)
        {
            if (!m_initialized)
                return;

            if (result != RESULT.OK)
                throw new ApplicationException("");
        }

        void CheckError(RESULT result, string name)
        {
            if (!m_initialized)
                return;

            if (result != RESULT.OK)
                throw new ApplicationException(result.ToString());
        }

        public void StopAll()
        {
            if (!m_initialized)
                return;

            // Stops every event in the music and FX categories plus the held music and ambiance
            // events; the menu category is left playing.
            if (m_musicCategory != null)
            {
                m_musicCategory.stopAllEvents();
                if (m_eventMusic != null)
                { m_eventMusic.stop(false); }
            }

            if (m_fxCategory != null)
                m_fxCategory.stopAllEvents();

            if (m_AmbianceFx != null)
            { m_AmbianceFx.stop(false); }
        }

        public void reset()
        {
            if (!m_initialized)
                return;

            // Stops the music, then clears the three held references so later calls do nothing
            // until new music is started, stops every listed effect, and fetches the Menus
            // category again.
            StopMusic();
            m_eventMusic = null;
            m_AmbianceFx = null;
            m_PauseMenuMusic = null;
            stopAllFX();
            CheckError(m_eventSystem.getCategory("Menus", ref m_MenuCategory));
        }

        /// <summary>
        /// Has no m_initialized check of its own; stop3dFX and StopFx(Event) do the checking and
        /// the lists are cleared either way.
        /// </summary>
        public void stopAllFX()
        {
            foreach (FX3D fx in m_Event3dFx)
            {
                stop3dFX(fx);
            }
            m_Event3dFx.Clear();
            foreach (Event fx in m_EventList.Values)
            {
                StopFx(fx);
            }
            m_EventList.Clear();
        }
    }
}
