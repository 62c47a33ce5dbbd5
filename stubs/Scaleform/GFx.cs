// Stand-in for the native Flash UI renderer's value, movie, translator and input-event types that the
// ScaleformNet wrapper reads and builds, written for this project from those uses; not the real library.
// Value keeps the wrapper's layout (type word at 4, data at 8, at most 24 bytes); the others are shells.
using System;
using System.Runtime.InteropServices;

namespace Scaleform
{
    public struct Event
    {
        public enum EventType { MouseMove = 1, MouseDown, MouseUp, KeyDown }
    }

    public struct Key
    {
        public enum Code { }
    }
}

namespace Scaleform.GFx
{
    public struct Movie
    {
        public enum SetVarType { SV_Sticky }
    }

    [StructLayout(LayoutKind.Explicit, Size = 24)]
    public unsafe struct Value
    {
        public enum ValueType { }

        public struct DisplayInfo { }

        public struct ObjectInterface
        {
            public struct ObjVisitor { }
        }

        [FieldOffset(4)] public int valueBits;
        [FieldOffset(8)] public byte valueBool;
        [FieldOffset(8)] public int valueInt;
        [FieldOffset(8)] public double valueNumber;
        [FieldOffset(8)] public sbyte* valueString;

        public Value(int val) : this()
        {
            valueBits = 3;
            valueInt = val;
        }

        public Value(uint val) : this()
        {
            valueBits = 4;
            valueInt = (int)val;
        }

        public Value(double val) : this()
        {
            valueBits = 5;
            valueNumber = val;
        }

        public Value(bool val) : this()
        {
            valueBits = 2;
            valueBool = (byte)(val ? 1 : 0);
        }
    }

    public unsafe struct Translator
    {
        public struct TranslateInfo
        {
            public char* pKey;
            public char* pInstanceName;
            public char* pResult;
        }

        /// <summary>
        /// The lookup a movie's text field makes: the key goes to the translator installed on the
        /// loader, and the text it answers is what the field shows (the key itself when it answers
        /// nothing).
        /// </summary>
        public static string Translate(string instanceName, string key)
        {
            TranslateInfo info = new TranslateInfo();
            fixed (char* pKey = key, pName = instanceName)
            {
                info.pKey = pKey;
                info.pInstanceName = pName;
                if (Module1.s_translator != null)
                    ScaleformNet.CustomTranslator.Translate((ScaleformNet.CustomTranslator*)Module1.s_translator, &info);
            }
            if (info.pResult == null)
                return key;
            string result = new string(info.pResult);
            Marshal.FreeHGlobal((IntPtr)info.pResult);
            return result;
        }
    }
}
