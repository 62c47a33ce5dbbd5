// Stand-in for the FMOD Ex event system's .NET wrapper (Fmod.net), written for this project from the
// game's calls; it is not the real library. Result codes, flags and the low-level System object.
// No sound is made.

namespace Fmod.net
{
    public enum RESULT
    {
        OK,
        ERR_FILE_NOTFOUND,
        ERR_EVENT_NOTFOUND
    }

    public enum INITFLAGS
    {
        NORMAL
    }

    public enum EVENT_INITFLAGS
    {
        NORMAL
    }

    public enum EVENT_MODE
    {
        DEFAULT
    }

    public enum SOUND_FORMAT
    {
        PCM16
    }

    public enum DSP_RESAMPLER
    {
        CUBIC
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public static class Event_Factory
    {
        public static RESULT EventSystem_Create(ref EventSystem eventsystem)
        {
            eventsystem = new EventSystem();
            return RESULT.OK;
        }
    }

    /// <summary>
    /// The low-level system behind an event system: it reports one (silent) output driver.
    /// </summary>
    public class System
    {
        public RESULT getNumDrivers(ref int numdrivers)
        {
            numdrivers = 1;
            return RESULT.OK;
        }

        public RESULT setSoftwareFormat(int samplerate, SOUND_FORMAT format, int numoutputchannels, int maxinputchannels, DSP_RESAMPLER resamplemethod) { return RESULT.OK; }

        public RESULT release() { return RESULT.OK; }
    }
}
