/*
 * Wraps a pointer to a native Value that is either owned or runtime managed. An owned value is
 * allocated here via Module1.@new and freed with Module1.DeleteValue; a runtime-managed value is
 * borrowed and never freed here. The typed constructors allocate storage and initialize it with
 * the matching Value constructor. The string constructor allocates a default value and then calls
 * SetString. Type queries mask valueBits with 143 and compare the result against type codes. The
 * getters read union fields directly without checking the type and return zero or false when the
 * pointer is null. Cleanup frees owned storage and the temporary string whenever Tools.CanDispose
 * permits.
 */
using Scaleform.GFx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ScaleformNet
{
    public partial class GFXValue : IDisposable
    {
        private unsafe Scaleform.GFx.Value* m_value;
        /// <summary>
        /// Disposed and cleared in Cleanup together with the native value.
        /// </summary>
        private StringUTF8 tmpString;
        /// <summary>
        /// Shared values built once in the static constructor. They own their native storage, and
        /// the static references keep them alive.
        /// </summary>
        public static GFXValue ValueNull;
        public static GFXValue ValueUndefined;
        public static GFXValue ValueZero;

        //indicates whether the value was runtime managed, in which case it isn't local to this
        //C# implementation and therefore should not be destroyed from this module
        public bool m_runtimeManaged;

        private List<GFXValue> m_elements;

        private List<GFXValue> m_members;

        /// <summary>
        /// noDelete becomes m_runtimeManaged. True borrows the pointer; false takes ownership so
        /// that Cleanup deletes it, which GetVariable relies on.
        /// </summary>
        public unsafe GFXValue(Scaleform.GFx.Value* val, [MarshalAs(UnmanagedType.U1)] bool noDelete)
        {
            m_value = val;
            tmpString = null;
            m_runtimeManaged = noDelete;
        }

        /// <summary>
        /// With only a pointer, the value is treated as runtime managed and is never deleted by
        /// this wrapper.
        /// </summary>
        public unsafe GFXValue(Scaleform.GFx.Value* val)
        {
            m_value = val;
            tmpString = null;
            m_runtimeManaged = true;
        }

        public unsafe GFXValue(string val)
        {
            tmpString = null;
            m_runtimeManaged = false;

            // If the allocation returns null, the placement is skipped and m_value stays null.
            // Every accessor then falls back to its default result.
            Scaleform.GFx.Value* tmp = (Scaleform.GFx.Value*)Module1.@new(24);
            if (tmp != null)
                *tmp = new Scaleform.GFx.Value();
            m_value = tmp;
            // The value starts default-initialized, and SetString then stores the text.
            SetString(val);
        }

        public unsafe GFXValue(int val)
        {
            tmpString = null;
            m_runtimeManaged = false;

            Scaleform.GFx.Value* tmp = (Scaleform.GFx.Value*)Module1.@new(24);
            if (tmp != null)
                *tmp = new Scaleform.GFx.Value(val);
            m_value = tmp;
        }

        public unsafe GFXValue(uint val)
        {
            tmpString = null;
            m_runtimeManaged = false;

            Scaleform.GFx.Value* tmp = (Scaleform.GFx.Value*)Module1.@new(24);
            if (tmp != null)
                *tmp = new Scaleform.GFx.Value(val);
            m_value = tmp;
        }

        public unsafe GFXValue(double val)
        {
            tmpString = null;
            m_runtimeManaged = false;

            Scaleform.GFx.Value* tmp = (Scaleform.GFx.Value*)Module1.@new(24);
            if (tmp != null)
                *tmp = new Scaleform.GFx.Value(val);
            m_value = tmp;
        }

        public unsafe GFXValue([MarshalAs(UnmanagedType.U1)] bool val)
        {
            tmpString = null;
            m_runtimeManaged = false;

            Scaleform.GFx.Value* tmp = (Scaleform.GFx.Value*)Module1.@new(24);
            if (tmp != null)
                *tmp = new Scaleform.GFx.Value(val);
            m_value = tmp;
        }

        public unsafe GFXValue()
        {
            tmpString = null;
            m_runtimeManaged = false;

            Scaleform.GFx.Value* tmp = (Scaleform.GFx.Value*)Module1.@new(24);
            if (tmp != null)
                *tmp = new Scaleform.GFx.Value();
            m_value = tmp;
        }

        static GFXValue()
        {
            // Runs once, before the type is first used. ValueNull and ValueUndefined start as
            // default values and are then switched. ValueZero uses the int constructor, so IsInt
            // reports true for it.
            ValueNull = new GFXValue();
            ValueNull.SetNull();

            ValueUndefined = new GFXValue();
            ValueUndefined.SetUndefined();

            ValueZero = new GFXValue(0);
        }

        ~GFXValue()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns the raw pointer, which is null after Cleanup. For an owned value this wrapper's
        /// Cleanup frees it, so callers must not keep it past Dispose.
        /// </summary>
        public unsafe Scaleform.GFx.Value* GetNativeValue()
        {
            return m_value;
        }

        //destruction code which can be run from either Dispose or Finalizer
        private void Destructor()
        {
            Cleanup();
            System.GC.SuppressFinalize(this);
        }

        private unsafe void Cleanup()
        {
            // If Tools.CanDispose returns false, nothing is freed and both the pointer and the
            // string are kept.
            if (Tools.CanDispose())
            {
                Scaleform.GFx.Value* ptr;
                // A runtime-managed pointer is only forgotten here, never deleted.
                if (!m_runtimeManaged)
                {
                    ptr = m_value;
                    if (ptr != null)
                        Module1.DeleteValue(ptr, 1);
                }
                // Nulling in both cases turns a later Cleanup into a no-op for the native value
                // and makes the accessors return defaults.
                m_value = (Scaleform.GFx.Value*)null;
                var tmpStr = tmpString;
                if (tmpStr != null)
                {
                    ((IDisposable)tmpStr).Dispose();
                    tmpString = null;
                }
            }
        }

        public unsafe ValueType GetType()
        {
            // A missing native value reports VT_Null, the same as a native null, yet IsNull
            // returns false for a missing value. Compare GetNativeValue with null to tell the two
            // apart.
            if (m_value != null)
                return (ValueType)(m_value->valueBits & 143);
            return ValueType.VT_Null;
        }

        public unsafe string GetTypeString()
        {
            if (m_value != null)
            {
                ValueType val = (ValueType)(m_value->valueBits & 143);
                // Enum.GetName returns null for a code that has no named ValueType member.
                return Enum.GetName(typeof(ValueType), val);
            }
            return "Value is NULL";
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetBool()
        {
            if (m_value != null)
                return m_value->valueBool != 0;
            return false;
        }

        public unsafe int GetInt()
        {
            // Reads the integer field whatever the stored type is. Call IsInt or IsNumeric first
            // when the type matters.
            if (m_value != null)
                return m_value->valueInt;
            return 0;
        }

        public unsafe uint GetUInt()
        {
            // Reinterprets the same integer field, so a stored int of -1 comes back as 4294967295.
            if (m_value != null)
                return (uint)m_value->valueInt;
            return 0;
        }

        public unsafe double GetNumber()
        {
            // Like the other getters, this reads the field without checking the type.
            if (m_value != null)
                return m_value->valueNumber;
            return 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsArray()
        {
            // Only code 9 counts as an array.
            if (m_value != null)
                return (byte)((m_value->valueBits & 143) == 9 ? 1 : 0) != 0;
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsObject()
        {
            if (m_value != null)
            {
                System.Int32 typeval = m_value->valueBits & 143;
                // Codes 8, 9 and 10 all count as objects, so an array (code 9) is also an object.
                return (typeval == 8 || typeval == 9 || typeval == 10);
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsBool()
        {
            if (m_value != null)
                return (byte)((m_value->valueBits & 143) == 2 ? 1 : 0) != 0;
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsInt()
        {
            if (m_value != null)
                return (byte)((m_value->valueBits & 143) == 3 ? 1 : 0) != 0;
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsUInt()
        {
            if (m_value != null)
                return (byte)((m_value->valueBits & 143) == 4 ? 1 : 0) != 0;
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsNumber()
        {
            if (m_value != null)
                return (byte)((m_value->valueBits & 143) == 5 ? 1 : 0) != 0;
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsString()
        {
            if (m_value != null)
            {
                int valueBits = m_value->valueBits & 143;
                // Either code 6 or code 7 counts as a string.
                if ((byte)(valueBits == 6 ? 1 : 0) == 0 && (byte)(valueBits == 7 ? 1 : 0) == 0)
                    return false;
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsNumeric()
        {
            if (m_value != null)
            {
                int valBits = m_value->valueBits & 143;
                // True for codes 3, 4 and 5, the same codes that IsInt, IsUInt and IsNumber test
                // one at a time.
                if ((byte)(valBits == 3 ? 1 : 0) == 0 && (byte)(valBits == 4 ? 1 : 0) == 0 && (byte)(valBits == 5 ? 1 : 0) == 0)
                    return false;
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsUndefined()
        {
            // As with every Is check here, a missing native value gives false rather than
            // throwing.
            if (m_value != null)
                return (byte)((m_value->valueBits & 143) == 0 ? 1 : 0) != 0;
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsNull()
        {
            if (m_value != null)
                return (byte)((m_value->valueBits & 143) == 1 ? 1 : 0) != 0;
            return false;
        }

        public GFXValue GetElement(uint index)
        {
            return null;
        }

        //returns false if this value is not an array
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetElement(uint index, GFXValue val)
        {
            return false;
        }

        public GFXValue PopBack()
        {
            return null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool PushBack(GFXValue val)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasMember(string name)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetMember(string name, GFXValue val)
        {
            return false;
        }

        public GFXValue GetMember(string name)
        {
            return null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool DeleteMember(string name)
        {
            return false;
        }

        public void Invoke(string pathToMethod, List<GFXValue> vals)
        {
        }

        public GFXValue Invoke(string pathToMethod, List<GFXValue> vals, [MarshalAs(UnmanagedType.U1)] bool wantReturn)
        {
            return null;
        }

        public string GetText()
        {
            return string.Empty;
        }

        public string GetTextHTML()
        {
            return string.Empty;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetText(string text)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetTextHTML(string text)
        {
            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches run Cleanup. The finalizer reaches the false branch, so an owned value
            // that was never disposed is still deleted when collected, subject to
            // Tools.CanDispose.
            if (disposing)
            {
                Cleanup();
                System.GC.SuppressFinalize(this);
            }
            else
            {
                Cleanup();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
