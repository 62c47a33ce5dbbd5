// Stand-in for the native Flash UI renderer's movie runtime and memory, as the ScaleformNet wrapper calls
// it; written for this project, not the real library. A movie is read from its .swf file: frame count,
// frame rate and size come from the header, and the stop() actions of its frames are noted. Frames
// advance with time, looping unless a stop() is reached; labels are unknown, so going to one restarts
// at frame 0. Variables set are kept. Scripts are not run, apart from the player's own fscommand and
// flash.external.ExternalInterface.call, which reach the handlers installed on the loader. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using Scaleform.GFx;

internal unsafe partial class Module1
{
    private class MovieDefData
    {
        public int FrameCount;
        public float FrameRate, Width, Height;
        public HashSet<int> StopFrames = new HashSet<int>();
        public int RefCount = 1;
    }

    private class MovieData
    {
        public MovieDefData Def;
        public IntPtr DefHandle;
        public int Frame;
        public double Time;
        public bool Playing;
        public Value ExternalInterfaceRetVal;
        public Dictionary<string, IntPtr> Variables = new Dictionary<string, IntPtr>();
    }

    private static FSCommandHandler* s_fsCommandHandler;
    private static ExternalInterface* s_externalInterface;
    internal static Translator* s_translator;

    internal static void* @new(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)size);
    }

    internal static void delete(void* ptr)
    {
        if (ptr != null)
            Marshal.FreeHGlobal((IntPtr)ptr);
    }

    internal static void DeleteValue(Value* value, int flags)
    {
        if ((flags & 1) != 0)
            delete(value);
    }

    private static T Get<T>(void* handle) where T : class
    {
        return handle != null ? (T)GCHandle.FromIntPtr((IntPtr)handle).Target : null;
    }

    private static void* NewHandle(object target)
    {
        return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(target));
    }

    internal static void SetLoaderHandlers(FSCommandHandler* fsCommandHandler, ExternalInterface* externalInterface, Translator* translator)
    {
        s_fsCommandHandler = fsCommandHandler;
        s_externalInterface = externalInterface;
        s_translator = translator;
    }

    internal static void SetTranslateResult(Translator.TranslateInfo* info, char* text)
    {
        info->pResult = (char*)Marshal.StringToHGlobalUni(new string(text));
    }

    /// <summary>
    /// Reads an uncompressed (FWS) or zlib-compressed (CWS) movie; null for a missing or other file.
    /// </summary>
    internal static MovieDef* CreateMovieDef(sbyte* fileName)
    {
        string path = new string(fileName);
        if (!File.Exists(path))
            return null;
        byte[] data = File.ReadAllBytes(path);
        if (data.Length < 9 || data[1] != 'W' || data[2] != 'S' || (data[0] != 'F' && data[0] != 'C'))
            return null;
        if (data[0] == 'C')
        {
            MemoryStream body = new MemoryStream();
            body.Write(data, 0, 8);
            using (DeflateStream inflater = new DeflateStream(new MemoryStream(data, 10, data.Length - 10), CompressionMode.Decompress))
                inflater.CopyTo(body);
            data = body.ToArray();
        }
        // The frame size is a RECT of four signed fields, each nbits wide, in twips.
        int nbits = data[8] >> 3;
        int[] rect = new int[4];
        for (int field = 0; field < 4; field++)
        {
            for (int bit = 0; bit < nbits; bit++)
            {
                int at = 5 + field * nbits + bit;
                rect[field] = (rect[field] << 1) | ((data[8 + at / 8] >> (7 - at % 8)) & 1);
            }
            if (nbits > 0 && (rect[field] >> (nbits - 1)) != 0)
                rect[field] -= 1 << nbits;
        }
        int p = 8 + (5 + 4 * nbits + 7) / 8;
        MovieDefData def = new MovieDefData();
        def.Width = (rect[1] - rect[0]) / 20f;
        def.Height = (rect[3] - rect[2]) / 20f;
        def.FrameRate = data[p + 1] + data[p] / 256f;
        def.FrameCount = Math.Max(1, data[p + 2] | (data[p + 3] << 8));
        // Tags: ShowFrame (1) ends a frame; a DoAction (12) holding ActionStop (7) stops there.
        int frame = 0;
        for (p += 4; p + 2 <= data.Length; )
        {
            int code = (data[p] | (data[p + 1] << 8)) >> 6, length = data[p] & 63;
            p += 2;
            if (length == 63)
            {
                length = BitConverter.ToInt32(data, p);
                p += 4;
            }
            if (code == 0)
                break;
            if (code == 1)
                frame++;
            for (int a = p; code == 12 && a < p + length && data[a] != 0; a += data[a] < 128 ? 1 : 3 + (data[a + 1] | (data[a + 2] << 8)))
            {
                if (data[a] == 7)
                    def.StopFrames.Add(frame);
            }
            p += length;
        }
        return (MovieDef*)NewHandle(def);
    }

    internal static void GetMovieDefSize(MovieDef* movieDef, float* width, float* height)
    {
        MovieDefData def = Get<MovieDefData>(movieDef);
        *width = def.Width;
        *height = def.Height;
    }

    internal static void ReleaseResource(Scaleform.GFx.Resource* resource)
    {
        MovieDefData def = Get<MovieDefData>(resource);
        if (def != null && --def.RefCount == 0)
            GCHandle.FromIntPtr((IntPtr)resource).Free();
    }

    internal static Movie* CreateMovie(MovieDef* movieDef)
    {
        MovieData movie = new MovieData();
        movie.Def = Get<MovieDefData>(movieDef);
        movie.DefHandle = (IntPtr)movieDef;
        movie.Def.RefCount++;
        GoToFirstFrame(movie);
        return (Movie*)NewHandle(movie);
    }

    internal static void ReleaseMovie(Movie* pmovie)
    {
        MovieData movie = Get<MovieData>(pmovie);
        RestartMovie(pmovie);
        ReleaseResource((Scaleform.GFx.Resource*)movie.DefHandle);
        GCHandle.FromIntPtr((IntPtr)pmovie).Free();
    }

    private static void GoToFirstFrame(MovieData movie)
    {
        movie.Frame = 0;
        movie.Time = 0;
        movie.Playing = !movie.Def.StopFrames.Contains(0);
    }

    internal static void RestartMovie(Movie* pmovie)
    {
        MovieData movie = Get<MovieData>(pmovie);
        foreach (IntPtr variable in movie.Variables.Values)
            FreeVariable((Value*)variable);
        movie.Variables.Clear();
        GoToFirstFrame(movie);
    }

    internal static bool GotoMovieLabel(Movie* pmovie, sbyte* label)
    {
        MovieData movie = Get<MovieData>(pmovie);
        if (movie == null)
            return false;
        // The answer is true for any label, even one the movie does not have, whereas Scaleform's
        // GotoLabeledFrame answers false when the label is not found. Variables set before the
        // call are kept.
        GoToFirstFrame(movie);
        return true;
    }

    internal static bool AdvanceMovie(Movie* pmovie, float seconds)
    {
        MovieData movie = Get<MovieData>(pmovie);
        if (movie == null)
            return false;
        double step = 1.0 / movie.Def.FrameRate;
        for (movie.Time += seconds; movie.Playing && movie.Time >= step; movie.Time -= step)
        {
            movie.Frame = (movie.Frame + 1) % movie.Def.FrameCount;
            movie.Playing = !movie.Def.StopFrames.Contains(movie.Frame);
        }
        return true;
    }

    internal static int GetMovieCurrentFrame(Movie* pmovie)
    {
        return Get<MovieData>(pmovie).Frame;
    }

    internal static int GetMovieFrameCount(Movie* pmovie)
    {
        return Get<MovieData>(pmovie).Def.FrameCount;
    }

    internal static void DisplayMovie(Movie* pmovie)
    {
    }

    // No path of the movie's content is known, so any path counts as present.
    internal static bool IsMovieVariableAvailable(Movie* pmovie, sbyte* path)
    {
        return pmovie != null && path != null && *path != 0;
    }

    internal static bool GetMovieVariable(Movie* pmovie, Value* ret, sbyte* path)
    {
        IntPtr variable;
        // Only values set through SetMovieVariable or by a mouse event are found here. Any other
        // path answers false, while the real movie also reads the variables that its own scripts
        // create.
        if (!Get<MovieData>(pmovie).Variables.TryGetValue(new string(path), out variable))
            return false;
        *ret = *(Value*)variable;
        return true;
    }

    /// <summary>
    /// The movie keeps its own copy of the value, strings included.
    /// </summary>
    internal static bool SetMovieVariable(Movie* pmovie, sbyte* path, Value* value, Movie.SetVarType setType)
    {
        // The setType argument is ignored, so SV_Sticky has no effect here. In Scaleform, a sticky
        // variable is kept and applied again once its path exists in the movie.
        SetVariable(Get<MovieData>(pmovie), new string(path), value);
        return true;
    }

    private static void SetVariable(MovieData movie, string name, Value* value)
    {
        IntPtr old;
        if (movie.Variables.TryGetValue(name, out old))
            FreeVariable((Value*)old);
        Value* copy = (Value*)@new(24);
        *copy = *value;
        if (IsString(copy))
        {
            int length = 0;
            while (copy->valueString[length] != 0)
                length++;
            sbyte* text = (sbyte*)@new((uint)length + 1);
            Buffer.MemoryCopy(value->valueString, text, length + 1, length + 1);
            copy->valueString = text;
        }
        movie.Variables[name] = (IntPtr)copy;
    }

    private static sbyte* StringArg(Value* args, uint count, uint index)
    {
        return index < count && IsString(args + index) ? args[index].valueString : null;
    }

    private static bool IsString(Value* value)
    {
        int type = value->valueBits & 143;
        return type == 6 || type == 7;
    }

    private static void FreeVariable(Value* value)
    {
        if (IsString(value))
            delete(value->valueString);
        delete(value);
    }

    internal static void SetMovieExternalInterfaceRetVal(Movie* pmovie, Value* value)
    {
        Get<MovieData>(pmovie).ExternalInterfaceRetVal = *value;
    }

    /// <summary>
    /// Runs a method of the movie. Only the player's own functions are known: fscommand(command, arg) and
    /// flash.external.ExternalInterface.call(name, args...) answering what the handler set. Other methods
    /// answer undefined.
    /// </summary>
    internal static bool InvokeMovie(Movie* pmovie, sbyte* path, Value* args, uint count, Value* ret)
    {
        MovieData movie = Get<MovieData>(pmovie);
        string method = new string(path);
        Value answer = new Value();
        if (method == "fscommand" && s_fsCommandHandler != null)
        {
            ScaleformNet.CustomFSCommandHandler.Callback((ScaleformNet.CustomFSCommandHandler*)s_fsCommandHandler, pmovie, StringArg(args, count, 0), StringArg(args, count, 1));
        }
        else if (method == "flash.external.ExternalInterface.call" && s_externalInterface != null && count > 0)
        {
            movie.ExternalInterfaceRetVal = new Value();
            ScaleformNet.CustomExternalInterface.Callback((ScaleformNet.CustomExternalInterface*)s_externalInterface, pmovie, StringArg(args, count, 0), args + 1, count - 1);
            answer = movie.ExternalInterfaceRetVal;
        }
        if (ret != null)
            *ret = answer;
        // True is returned for every method name, even one the movie does not define, whereas
        // Scaleform's Invoke answers false when the method cannot be found.
        return true;
    }

    /// <summary>
    /// Mouse events move the pointer (the movie's _root._xmouse and _root._ymouse).
    /// </summary>
    internal static void HandleMovieEvent(Movie* pmovie, Scaleform.Event* ev)
    {
        MovieData movie = Get<MovieData>(pmovie);
        Scaleform.Event.EventType type = *(Scaleform.Event.EventType*)ev;
        // Only the three mouse types are read here; a KeyDown event changes nothing, while
        // Scaleform's HandleEvent passes key events on to the movie's key handling.
        if (type >= Scaleform.Event.EventType.MouseMove && type <= Scaleform.Event.EventType.MouseUp)
        {
            Value x = new Value((double)*(float*)((byte*)ev + 8)), y = new Value((double)*(float*)((byte*)ev + 12));
            SetVariable(movie, "_root._xmouse", &x);
            SetVariable(movie, "_root._ymouse", &y);
        }
    }
}
