/*
 * Low-level helpers that read and write native Scaleform structures by fixed byte offsets,
 * treating every pointer and handle as one 32-bit word. Most helpers either build a struct in
 * caller-owned memory and return the same pointer, or copy a handle field, first passing a nonzero
 * handle to dom or bumping the node's count word. Objects typed as ActionObjectBase share one
 * packed word at offset 12: a count in bits 0–25, single flags at bits 26, 27 and 31, and a state
 * in bits 28–30. The count, flag and state helpers below all read or rewrite that word, so they
 * must agree on this layout. The remaining members are fixed-answer stubs and pass-through
 * functions.
 */
using System;
using System.Runtime.InteropServices;
using std;
using Scaleform;
using Scaleform.GFx;
using Scaleform.Render;
using Scaleform.GFx.AS2;

internal partial class Module1 {
    /// <summary>
    /// Event type code written by InitCharEvent, which takes no type argument of its own.
    /// </summary>
    private const int CharEventType = 26;

    /// <summary>
    /// Clears only the first 4-byte word of the handle and returns the same pointer so calls can be
    /// chained.
    /// </summary>
    internal static unsafe MovieRefBase* ZeroHandle(MovieRefBase* handle) {
        *(int*)handle = 0;
        return handle;
    }

    /// <summary>
    /// Reads the signed int at offset 8 and reinterprets it as unsigned, so a stored -1 comes back
    /// as 4294967295.
    /// </summary>
    internal static unsafe uint ReadStoredCount(NativeBase* source) {
        return (uint)*(int*)((byte*)source + 8);
    }

    /// <summary>
    /// A null destination is ignored. Otherwise crw copy-builds a Value at p from source.
    /// </summary>
    internal static unsafe void CopyValueInto(void* p, Scaleform.GFx.AS2.Value* source) {
        if (p == null) {
            return;
        }
        // The flag is set only after crw returns, so the finally block can tell whether
        // construction completed.
        bool constructed = false;
        try {
            crw((Scaleform.GFx.AS2.Value*)p, source);
            constructed = true;
        } finally {
            // If crw threw before finishing, p is handed to delete and the exception keeps
            // propagating.
            if (!constructed) {
                delete(p, p);
            }
        }
    }

    internal static unsafe void DestroyValue(Scaleform.GFx.AS2.Value* p) {
        dpl(p);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysTrue() {
        return true;
    }

    /// <summary>
    /// Does nothing, so the target iterator is left exactly as it was.
    /// </summary>
    internal static unsafe void NoOpCopy(VectorIteratorBf* target, VectorIteratorBf* source) {
    }

    /// <summary>
    /// Copies the rectangle as four 32-bit ints at offsets 0, 4, 8 and 12.
    /// </summary>
    internal static unsafe RectInt* AssignRect(RectInt* target, RectInt* rc) {
        *(int*)target = *(int*)rc;
        *(int*)((byte*)target + 4) = *(int*)((byte*)rc + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)rc + 8);
        *(int*)((byte*)target + 12) = *(int*)((byte*)rc + 12);
        return target;
    }

    /// <summary>
    /// Passes a nonzero source handle to dom, then copies the word into target. The previous target
    /// value is not inspected.
    /// </summary>
    internal static unsafe RefCountedPtrAek* AssignRefHandle(RefCountedPtrAek* target, RefCountedPtrAek* src) {
        uint handle = *(uint*)src;
        if (handle != 0u) {
            dom(handle);
        }
        *(int*)target = *(int*)src;
        return target;
    }

    /// <summary>
    /// The entry keeps a string node pointer at offset 4 and a Value at offset 8. The node's int at
    /// offset 12 is decremented, and the node goes to dpy when that int reaches 0.
    /// </summary>
    internal static unsafe void ReleaseStringNode(AdjEntry* entry) {
        ASStringNode* node = (ASStringNode*)*(int*)((byte*)entry + 4);
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) - 1;
        if (*(int*)((byte*)node + 12) == 0) {
            dpy(node);
        }
        // Once the node and the Value have been handled, the entry's first word is set to -2.
        dpm((Scaleform.GFx.AS2.Value*)((byte*)entry + 8));
        *(int*)entry = -2;
    }

    /// <summary>
    /// A nonzero source node has its word at offset 12 incremented and then masked with 0x8FFFFFFF.
    /// This clears state bits 28–30; for example, 0x20000003 becomes 0x00000004.
    /// </summary>
    internal static unsafe ActionRefYc* AssignNodeRef(ActionRefYc* target, ActionRefYc* src) {
        uint address = *(uint*)src;
        if (address != 0u) {
            ActionObjectBase* node = (ActionObjectBase*)address;
            *(int*)((byte*)node + 12) = (*(int*)((byte*)node + 12) + 1) & -1879048193;
        }
        *(int*)target = *(int*)src;
        return target;
    }

    /// <summary>
    /// Returns the smaller value, and second when the two are equal. For example, (3, 5) gives 3
    /// and (7, 7) gives the second 7.
    /// </summary>
    internal static uint MinUInt(uint first, uint second) {
        uint result;
        if (first < second) {
            result = first;
        } else {
            result = second;
        }
        return result;
    }

    /// <summary>
    /// Copies eight floats, which the identity setters treat as two rows of four.
    /// </summary>
    internal static unsafe cp* CopyMatrix(cp* target, cp* m) {
        *(float*)target = *(float*)m;
        *(float*)((byte*)target + 4) = *(float*)((byte*)m + 4);
        *(float*)((byte*)target + 8) = *(float*)((byte*)m + 8);
        *(float*)((byte*)target + 12) = *(float*)((byte*)m + 12);
        *(float*)((byte*)target + 16) = *(float*)((byte*)m + 16);
        *(float*)((byte*)target + 20) = *(float*)((byte*)m + 20);
        *(float*)((byte*)target + 24) = *(float*)((byte*)m + 24);
        *(float*)((byte*)target + 28) = *(float*)((byte*)m + 28);
        return target;
    }

    /// <summary>
    /// Writes 1 at float indices 0 and 5, the diagonal of the first two rows, and 0 everywhere
    /// else. Returns target.
    /// </summary>
    internal static unsafe cp* SetIdentityMatrix(cp* target) {
        *(float*)target = 1f;
        *(float*)((byte*)target + 4) = 0f;
        *(float*)((byte*)target + 8) = 0f;
        *(float*)((byte*)target + 12) = 0f;
        *(float*)((byte*)target + 16) = 0f;
        *(float*)((byte*)target + 20) = 1f;
        *(float*)((byte*)target + 24) = 0f;
        *(float*)((byte*)target + 28) = 0f;
        return target;
    }

    internal static unsafe void CopyMatrixValues(cp* target, cp* m) {
        *(float*)target = *(float*)m;
        *(float*)((byte*)target + 4) = *(float*)((byte*)m + 4);
        *(float*)((byte*)target + 8) = *(float*)((byte*)m + 8);
        *(float*)((byte*)target + 12) = *(float*)((byte*)m + 12);
        *(float*)((byte*)target + 16) = *(float*)((byte*)m + 16);
        *(float*)((byte*)target + 20) = *(float*)((byte*)m + 20);
        *(float*)((byte*)target + 24) = *(float*)((byte*)m + 24);
        *(float*)((byte*)target + 28) = *(float*)((byte*)m + 28);
    }

    /// <summary>
    /// Same identity layout as SetIdentityMatrix, but returns nothing.
    /// </summary>
    internal static unsafe void LoadIdentityMatrix(cp* target) {
        *(float*)target = 1f;
        *(float*)((byte*)target + 4) = 0f;
        *(float*)((byte*)target + 8) = 0f;
        *(float*)((byte*)target + 12) = 0f;
        *(float*)((byte*)target + 16) = 0f;
        *(float*)((byte*)target + 20) = 1f;
        *(float*)((byte*)target + 24) = 0f;
        *(float*)((byte*)target + 28) = 0f;
    }

    /// <summary>
    /// Takes the length of the column made of float 0 and float 4 (offset 16). For example, values
    /// 3 and 4 give sqrt(9 + 16) = 5.
    /// </summary>
    internal static unsafe float GetXAxisLength(cp* matrix) {
        double y = *(float*)((byte*)matrix + 16);
        double x = *(float*)matrix;
        // The sum is computed in double, narrowed to float before Math.Sqrt, and narrowed again on
        // return.
        return (float)Math.Sqrt((float)(x * x + y * y));
    }

    /// <summary>
    /// Same calculation for the second column, float 1 (offset 4) and float 5 (offset 20).
    /// </summary>
    internal static unsafe float GetYAxisLength(cp* matrix) {
        double y = *(float*)((byte*)matrix + 20);
        double x = *(float*)((byte*)matrix + 4);
        return (float)Math.Sqrt((float)(x * x + y * y));
    }

    /// <summary>
    /// Reads the packed word at offset 12. Only when the count in bits 0–25 is nonzero does it
    /// decrement the word and call deo on the node.
    /// </summary>
    internal static unsafe void ReleaseNodeRef(ActionObjectBase* node) {
        uint state = *(uint*)((byte*)node + 12);
        // A zero count leaves the word untouched and skips deo, so the count cannot go below zero
        // here.
        if ((state & 67108863u) != 0u) {
            *(int*)((byte*)node + 12) = (int)state - 1;
            deo(node);
        }
    }

    internal static unsafe sbyte** PassThroughPointer(sbyte** _Val) {
        return _Val;
    }

    /// <summary>
    /// Copies one 32-bit word from _Src to _Pdest. A null destination is ignored, and if the copy
    /// throws, the destination goes to delete, as in CopyValueInto.
    /// </summary>
    internal static unsafe void ConstructPointerCopy(TriviallyCopyable* _Alval, sbyte** _Pdest, sbyte** _Src) {
        if (_Pdest == null) {
            return;
        }
        bool constructed = false;
        try {
            *(int*)_Pdest = *(int*)_Src;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Pdest, (void*)_Pdest);
            }
        }
    }

    internal static unsafe void ConstructPointerCopyAlt(TriviallyCopyable* _Alval, sbyte** _Pdest, sbyte** _Src) {
        if (_Pdest == null) {
            return;
        }
        bool constructed = false;
        try {
            *(int*)_Pdest = *(int*)_Src;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Pdest, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Rounds the byte distance down to whole 4-byte pointers. For example, a gap of 14 bytes
    /// copies 12, which is 3 pointers.
    /// </summary>
    internal static unsafe sbyte** CopyRangeToPointer(sbyte** _First, sbyte** _Last, sbyte** _Dest) {
        uint byteCount = (uint)((((byte*)_Last - (byte*)_First) >> 2) * 4);
        // memmove is used, so overlapping source and destination ranges are copied correctly.
        memmove((void*)_Dest, (void*)_First, byteCount);
        // Returns the address just past the last pointer written, ready for the next append.
        return (sbyte**)((byte*)_Dest + byteCount);
    }

    /// <summary>
    /// Same copy as CopyRangeToPointer. The vector argument is not read, and the end address is
    /// derived from memmove's return value.
    /// </summary>
    internal static unsafe sbyte** CopyRangeAdvance(StdVectorPointer* vector, sbyte** _First, sbyte** _Last, sbyte** _Ptr) {
        uint byteCount = (uint)((((byte*)_Last - (byte*)_First) >> 2) * 4);
        return (sbyte**)((byte*)memmove((void*)_Ptr, (void*)_First, byteCount) + byteCount);
    }

    /// <summary>
    /// Pointer elements need no destruction, so the range is left as it is.
    /// </summary>
    internal static unsafe void DestroyRange(sbyte** _First, sbyte** _Last, TriviallyCopyable* _Al) {
    }

    internal static float SquareRoot(float arg) {
        return (float)Math.Sqrt(arg);
    }

    /// <summary>
    /// Passes a nonzero source handle to dom, then stores the word. A null handle is copied as
    /// zero.
    /// </summary>
    internal static unsafe RefCountedPtrVr* AssignCountedHandle(RefCountedPtrVr* target, RefCountedPtrVr* src) {
        uint handle = *(uint*)src;
        if (handle != 0u) {
            dom(handle);
        }
        *(int*)target = *(int*)src;
        return target;
    }

    /// <summary>
    /// Passes a nonzero handle to don; a zero handle is skipped. The target's word itself is not
    /// changed.
    /// </summary>
    internal static unsafe void ReleaseCountedHandle(RefCountedPtrVr* target) {
        uint handle = *(uint*)target;
        if (handle != 0u) {
            don(handle);
        }
    }

    /// <summary>
    /// Same handle copy pattern as AssignCountedHandle, for this handle type.
    /// </summary>
    internal static unsafe RefCountedPtrXk* AssignSharedHandle(RefCountedPtrXk* target, RefCountedPtrXk* src) {
        uint handle = *(uint*)src;
        if (handle != 0u) {
            dom(handle);
        }
        *(int*)target = *(int*)src;
        return target;
    }

    /// <summary>
    /// Same release pattern as ReleaseCountedHandle: only a nonzero handle reaches don.
    /// </summary>
    internal static unsafe void ReleaseSharedHandle(RefCountedPtrXk* target) {
        uint handle = *(uint*)target;
        if (handle != 0u) {
            don(handle);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AlwaysFalse(ActionContextRef* context) {
        return false;
    }

    /// <summary>
    /// Tests only bit 0 of the byte at offset 52 of the context.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasFlag52(ActionContextRef* context) {
        return (*((byte*)context + 52) & 1) != 0;
    }

    /// <summary>
    /// Returns the int at offset 4, reinterpreted as unsigned.
    /// </summary>
    internal static unsafe uint GetSecondWord(aaw* source) {
        return (uint)*(int*)((byte*)source + 4);
    }

    /// <summary>
    /// Decrements the whole packed word at offset 12, then returns only the 26-bit count. For
    /// example, 0x30000005 becomes 0x30000004 and the method returns 4.
    /// </summary>
    internal static unsafe uint DecrementAndGetCount(ActionObjectBase* node) {
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) - 1;
        return (uint)(*(int*)((byte*)node + 12) & 67108863);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCountZero(ActionObjectBase* node) {
        return (*(int*)((byte*)node + 12) & 67108863) == 0;
    }

    /// <summary>
    /// Clears bit 31, the bit MarkAsRoot sets. Unless bit 27 is set, it also resets the int at
    /// offset 8 to -1.
    /// </summary>
    internal static unsafe void ClearHighBit(ActionObjectBase* node) {
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) & int.MaxValue;
        if (((*(int*)((byte*)node + 12) >> 27) & 1) == 0) {
            *(int*)((byte*)node + 8) = -1;
        }
    }

    internal static unsafe void SetFlag27(ActionObjectBase* node) {
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) | 134217728;
    }

    /// <summary>
    /// Stores the context pointer at offset 4 and masks the packed word with 0x77FFFFFF, clearing
    /// bits 27 and 31.
    /// </summary>
    internal static unsafe void SetOwnerNode(ActionObjectBase* node, ActionContextRef* prcc) {
        *(int*)((byte*)node + 4) = (int)prcc;
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) & 2013265919;
        // Bit 27 was just cleared, so this branch is always taken and offset 8 always becomes -1.
        if (((*(int*)((byte*)node + 12) >> 27) & 1) == 0) {
            *(int*)((byte*)node + 8) = -1;
        }
    }

    /// <summary>
    /// Clears bit 26 only; the count, state and other flags are left as they are.
    /// </summary>
    internal static unsafe void ClearFlag26(ActionObjectBase* node) {
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) & -67108865;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFlag26Set(ActionObjectBase* node) {
        return ((*(int*)((byte*)node + 12) >> 26) & 1) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasState(ActionObjectBase* node, ActionObjectBase.States c) {
        // The state occupies bits 28–30, so only values 0–7 can match. For example, word
        // 0x30000001 yields state 3.
        return ((*(int*)((byte*)node + 12) >> 28) & 7) == (int)c;
    }

    /// <summary>
    /// Same guarded single-word copy as ConstructPointerCopy.
    /// </summary>
    internal static unsafe void ConstructPointerValue(TriviallyCopyable* allocator, sbyte** _Ptr, sbyte** _Val) {
        if (_Ptr == null) {
            return;
        }
        bool constructed = false;
        try {
            *(int*)_Ptr = *(int*)_Val;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Does nothing; neither the slots nor the four counts are touched.
    /// </summary>
    internal static unsafe void ReserveNodeSlots(ActionObjectBase*** slots, uint first, uint second, uint third, uint fourth) {
    }

    /// <summary>
    /// Also does nothing with its arguments.
    /// </summary>
    internal static unsafe void GrowNodeSlots(ActionObjectBase*** slots, uint first, uint second, uint third, uint fourth) {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFlag27Set(ActionObjectBase* node) {
        return ((*(int*)((byte*)node + 12) >> 27) & 1) != 0;
    }

    internal static unsafe ActionObjectBase.States GetNodeState(ActionObjectBase* node) {
        // Extracts bits 28–30 of the packed word as a States value, without range checking against
        // the enum.
        return (ActionObjectBase.States)((*(int*)((byte*)node + 12) >> 28) & 7);
    }

    internal static unsafe sbyte** ForwardPointer(sbyte** _Arg) {
        return _Arg;
    }

    internal static unsafe void ConstructPointerFromValue(TriviallyCopyable* allocator, sbyte** _Ptr, sbyte** _Val) {
        if (_Ptr == null) {
            return;
        }
        bool constructed = false;
        try {
            *(int*)_Ptr = *(int*)_Val;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    internal static unsafe sbyte** ForwardPointerArg(sbyte** _Arg) {
        return _Arg;
    }

    internal static unsafe _Scalar_ptr_iterator_tag GetScalarIteratorTag(sbyte** first, sbyte** second) {
        // Returns a default tag value. Neither pointer argument is read.
        return default(_Scalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Same rounding and memmove as CopyRangeToPointer; the tag is ignored.
    /// </summary>
    internal static unsafe sbyte** CopyRangeWithTag(sbyte** _First, sbyte** _Last, sbyte** _Dest, _Scalar_ptr_iterator_tag tag) {
        uint byteCount = (uint)((((byte*)_Last - (byte*)_First) >> 2) * 4);
        memmove((void*)_Dest, (void*)_First, byteCount);
        return (sbyte**)((byte*)_Dest + byteCount);
    }

    /// <summary>
    /// Same copy again; the allocator is ignored.
    /// </summary>
    internal static unsafe sbyte** CopyRangeWithAllocator(sbyte** _First, sbyte** _Last, sbyte** _Dest, TriviallyCopyable* _Al) {
        uint byteCount = (uint)((((byte*)_Last - (byte*)_First) >> 2) * 4);
        return (sbyte**)((byte*)memmove((void*)_Dest, (void*)_First, byteCount) + byteCount);
    }

    internal static unsafe void DestroyRangeWithTag(sbyte** _First, sbyte** _Last, TriviallyCopyable* _Al, _Scalar_ptr_iterator_tag tag) {
    }

    /// <summary>
    /// Same guarded single-word copy, without the allocator parameter.
    /// </summary>
    internal static unsafe void ConstructPointerWithValue(sbyte** _Ptr, sbyte** _Val) {
        if (_Ptr == null) {
            return;
        }
        bool constructed = false;
        try {
            *(int*)_Ptr = *(int*)_Val;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Sets bit 31 and stores rootIndex at offset 8. ClearHighBit reverses this and can reset
    /// offset 8 to -1.
    /// </summary>
    internal static unsafe void MarkAsRoot(ActionObjectBase* node, uint rootIndex) {
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) | int.MinValue;
        *(int*)((byte*)node + 8) = (int)rootIndex;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRoot(ActionObjectBase* node) {
        // The unsigned shift isolates bit 31, the bit MarkAsRoot sets.
        return ((uint)*(int*)((byte*)node + 12) >> 31) != 0;
    }

    /// <summary>
    /// Sets bit 26, the bit read by IsFlag26Set and cleared by ClearFlag26.
    /// </summary>
    internal static unsafe void SetFlag26(ActionObjectBase* node) {
        *(int*)((byte*)node + 12) = *(int*)((byte*)node + 12) | 67108864;
    }

    /// <summary>
    /// Same node copy as AssignNodeRef: a nonzero node is incremented and has bits 28–30 cleared
    /// before the pointer is stored.
    /// </summary>
    internal static unsafe yl* AssignTrackedNode(yl* target, yl* src) {
        uint address = *(uint*)src;
        if (address != 0u) {
            ActionObjectBase* node = (ActionObjectBase*)address;
            *(int*)((byte*)node + 12) = (*(int*)((byte*)node + 12) + 1) & -1879048193;
        }
        *(int*)target = *(int*)src;
        return target;
    }

    /// <summary>
    /// Copies the first two words directly. The handle at offset 8 is passed to dom if nonzero
    /// before it is stored.
    /// </summary>
    internal static unsafe adf* AssignStateBag(adf* target, adf* e) {
        *(int*)target = *(int*)e;
        *(int*)((byte*)target + 4) = *(int*)((byte*)e + 4);
        StateBagImpl.StatePtr* state = (StateBagImpl.StatePtr*)((byte*)target + 8);
        uint handle = *(uint*)((byte*)e + 8);
        if (handle != 0u) {
            dom(handle);
        }
        *(int*)state = *(int*)((byte*)e + 8);
        return target;
    }

    /// <summary>
    /// Copies a single 32-bit word; no count or flag is changed.
    /// </summary>
    internal static unsafe void StoreNodePointer(void* p, ActionObjectBase** source) {
        *(int*)p = *(int*)source;
    }

    /// <summary>
    /// Ignores its argument and always returns null.
    /// </summary>
    internal static unsafe sbyte** GetNullPointer(sbyte** pointer) {
        return null;
    }

    /// <summary>
    /// Same rounded memmove copy. The allocator, hint and tag are ignored.
    /// </summary>
    internal static unsafe sbyte** CopyRangeWithIterator(sbyte** _First, sbyte** _Last, sbyte** _Dest, TriviallyCopyable* allocator, sbyte** hint, _Scalar_ptr_iterator_tag tag) {
        uint byteCount = (uint)((((byte*)_Last - (byte*)_First) >> 2) * 4);
        return (sbyte**)((byte*)memmove((void*)_Dest, (void*)_First, byteCount) + byteCount);
    }

    /// <summary>
    /// Copies three words. The node pointer at offset 8 has its count bumped and state bits
    /// cleared, exactly like AssignNodeRef.
    /// </summary>
    internal static unsafe afe* AssignPairHandle(afe* target, afe* e) {
        *(int*)target = *(int*)e;
        ada* field = (ada*)((byte*)target + 4);
        *(int*)field = *(int*)((byte*)e + 4);
        byte* nodeSlot = (byte*)field + 4;
        uint address = *(uint*)((byte*)e + 8);
        if (address != 0u) {
            ActionObjectBase* node = (ActionObjectBase*)address;
            *(int*)((byte*)node + 12) = (*(int*)((byte*)node + 12) + 1) & -1879048193;
        }
        *(int*)nodeSlot = *(int*)((byte*)e + 8);
        return target;
    }

    /// <summary>
    /// The node pointer sits at offset 4 of the field. A null pointer is skipped.
    /// </summary>
    internal static unsafe void ReleaseNodeField(ada* field) {
        uint address = *(uint*)((byte*)field + 4);
        if (address != 0u) {
            ActionObjectBase* node = (ActionObjectBase*)address;
            uint state = *(uint*)((byte*)node + 12);
            // As in ReleaseNodeRef, a zero count skips both the decrement and deo.
            if ((state & 67108863u) != 0u) {
                *(int*)((byte*)node + 12) = (int)state - 1;
                deo(node);
            }
        }
    }

    /// <summary>
    /// Copies the leading word, then copies the node pointer at offset 4 with the same count bump
    /// and state clear as AssignNodeRef.
    /// </summary>
    internal static unsafe ada* AssignNodeField(ada* target, ada* src) {
        *(int*)target = *(int*)src;
        byte* nodeSlot = (byte*)target + 4;
        uint address = *(uint*)((byte*)src + 4);
        if (address != 0u) {
            ActionObjectBase* node = (ActionObjectBase*)address;
            *(int*)((byte*)node + 12) = (*(int*)((byte*)node + 12) + 1) & -1879048193;
        }
        *(int*)nodeSlot = *(int*)((byte*)src + 4);
        return target;
    }

    /// <summary>
    /// Zeroes the byte at offset 4, then stores the type in the first word; the event initialisers
    /// below share this header.
    /// </summary>
    internal static unsafe Event* InitEvent(Event* target, Event.EventType eventType) {
        *((sbyte*)target + 4) = 0;
        *(int*)target = (int)eventType;
        return target;
    }

    /// <summary>
    /// Header as in InitEvent. The x, y and scroll floats go at offsets 8–16, the button at 20 and
    /// the mouse index at 24.
    /// </summary>
    internal static unsafe MouseEvent* InitMouseEvent(MouseEvent* target, Event.EventType eventType, uint button, float xpos, float ypos, float scrollVal, uint mouseIdx) {
        *((sbyte*)target + 4) = 0;
        *(int*)target = (int)eventType;
        *(int*)((byte*)target + 20) = (int)button;
        *(float*)((byte*)target + 8) = xpos;
        *(float*)((byte*)target + 12) = ypos;
        *(float*)((byte*)target + 16) = scrollVal;
        *(int*)((byte*)target + 24) = (int)mouseIdx;
        return target;
    }

    /// <summary>
    /// Header as in InitEvent. The key code goes at 8, the ASCII byte at 12, the wide char at 16
    /// and the keyboard index byte at 20.
    /// </summary>
    internal static unsafe KeyEvent* InitKeyEvent(KeyEvent* target, Event.EventType eventType, Scaleform.Key.Code code, byte asciiCode, uint wcharCode, byte keyboardIndex) {
        *((sbyte*)target + 4) = 0;
        *(int*)target = (int)eventType;
        *(int*)((byte*)target + 8) = (int)code;
        *((byte*)target + 12) = asciiCode;
        *(int*)((byte*)target + 16) = (int)wcharCode;
        *((byte*)target + 20) = keyboardIndex;
        return target;
    }

    /// <summary>
    /// Uses CharEventType for the header, the wide char at offset 8 and the keyboard index at 12.
    /// </summary>
    internal static unsafe CharEvent* InitCharEvent(CharEvent* target, uint wcharCode, byte keyboardIndex) {
        *((sbyte*)target + 4) = 0;
        *(int*)target = CharEventType;
        *(int*)((byte*)target + 8) = (int)wcharCode;
        *((byte*)target + 12) = keyboardIndex;
        return target;
    }

    /// <summary>
    /// Bytes are stored blue, green, red, alpha at offsets 0–3. For example, red 0x11, green 0x22,
    /// blue 0x33, alpha 0xFF gives the little-endian word 0xFF112233.
    /// </summary>
    internal static unsafe Scaleform.Render.Color* ColorFromBytes(Scaleform.Render.Color* color, byte red, byte green, byte blue, byte a8) {
        *((byte*)color + 2) = red;
        *((byte*)color + 1) = green;
        *(byte*)color = blue;
        *((byte*)color + 3) = a8;
        return color;
    }

    internal static unsafe void SetColorBytes(Scaleform.Render.Color* c, byte r, byte g, byte b, byte a) {
        *((byte*)c + 2) = r;
        *((byte*)c + 1) = g;
        *(byte*)c = b;
        *((byte*)c + 3) = a;
    }

    /// <summary>
    /// The single-channel setters use the same byte order and change only their own byte.
    /// </summary>
    internal static unsafe void SetColorAlpha(Scaleform.Render.Color* color, byte a) {
        *((byte*)color + 3) = a;
    }

    internal static unsafe void SetColorRed(Scaleform.Render.Color* color, byte r) {
        *((byte*)color + 2) = r;
    }

    internal static unsafe void SetColorGreen(Scaleform.Render.Color* color, byte g) {
        *((byte*)color + 1) = g;
    }

    internal static unsafe void SetColorBlue(Scaleform.Render.Color* color, byte b) {
        *(byte*)color = b;
    }

    /// <summary>
    /// Alpha at offset 3 is left unchanged.
    /// </summary>
    internal static unsafe void SetColorRgb(Scaleform.Render.Color* color, byte r, byte g, byte b) {
        *((byte*)color + 2) = r;
        *((byte*)color + 1) = g;
        *(byte*)color = b;
    }

    internal static unsafe void SetColorRgba(Scaleform.Render.Color* c, byte r, byte g, byte b, byte a) {
        *((byte*)c + 2) = r;
        *((byte*)c + 1) = g;
        *(byte*)c = b;
        *((byte*)c + 3) = a;
    }

    /// <summary>
    /// Passes the object, viewed as its ref-count core, to dop.
    /// </summary>
    internal static unsafe void DisposeRefCounted(dq* target) {
        dop((RefCountImplCore*)target);
    }

    /// <summary>
    /// Always returns 0, whatever the translator.
    /// </summary>
    internal static unsafe uint GetTranslatorDefault(Translator* translator) {
        return 0u;
    }

    /// <summary>
    /// The text pointer is the first word of the info struct; GetTranslatedKey reads another
    /// pointer at offset 8.
    /// </summary>
    internal static unsafe char* GetTranslatedText(Translator.TranslateInfo* info) {
        return (char*)*(int*)info;
    }

    internal static unsafe sbyte* GetTranslatedKey(Translator.TranslateInfo* info) {
        return (sbyte*)*(int*)((byte*)info + 8);
    }

    /// <summary>
    /// Leaves the translate info untouched, so no text is replaced.
    /// </summary>
    internal static unsafe void TranslateNoOp(Translator* translator, Translator.TranslateInfo* ptranslateInfo) {
    }

    /// <summary>
    /// Stores the six sizes and the flags, and zeroes the four ints at offsets 24–36.
    /// </summary>
    internal static unsafe Scaleform.Render.Viewport* InitRenderViewport(Scaleform.Render.Viewport* viewport, int bw, int bh, int left, int top, int w, int h, uint flags) {
        *(int*)viewport = bw;
        *(int*)((byte*)viewport + 4) = bh;
        *(int*)((byte*)viewport + 8) = left;
        *(int*)((byte*)viewport + 12) = top;
        *(int*)((byte*)viewport + 16) = w;
        *(int*)((byte*)viewport + 20) = h;
        *(int*)((byte*)viewport + 40) = (int)flags;
        *(int*)((byte*)viewport + 36) = 0;
        *(int*)((byte*)viewport + 32) = 0;
        *(int*)((byte*)viewport + 28) = 0;
        *(int*)((byte*)viewport + 24) = 0;
        return viewport;
    }

    /// <summary>
    /// Converts the handle to a tree root with dqq, the same conversion GetRenderTreeRoot uses, and
    /// passes it to dgn for the renderer.
    /// </summary>
    internal static unsafe void SetRenderRoot(Renderer2D* renderer, ContextImpl.bb* hroot) {
        dgn(renderer, (TreeRoot*)dqq((ContextImpl.RTHandle*)hroot));
    }

    /// <summary>
    /// Same layout as InitRenderViewport, plus two floats at offsets 44 and 48, both set to 1.
    /// </summary>
    internal static unsafe Scaleform.GFx.Viewport* InitGfxViewport(Scaleform.GFx.Viewport* viewport, int bw, int bh, int left, int top, int w, int h, uint flags) {
        *(int*)viewport = bw;
        *(int*)((byte*)viewport + 4) = bh;
        *(int*)((byte*)viewport + 8) = left;
        *(int*)((byte*)viewport + 12) = top;
        *(int*)((byte*)viewport + 16) = w;
        *(int*)((byte*)viewport + 20) = h;
        *(int*)((byte*)viewport + 40) = (int)flags;
        *(int*)((byte*)viewport + 36) = 0;
        *(int*)((byte*)viewport + 32) = 0;
        *(int*)((byte*)viewport + 28) = 0;
        *(int*)((byte*)viewport + 24) = 0;
        *(float*)((byte*)viewport + 48) = 1f;
        *(float*)((byte*)viewport + 44) = 1f;
        return viewport;
    }

    /// <summary>
    /// Fills in fixed defaults; only memoryArena (offset 28) comes from the caller. Offset 32 gets
    /// 0.25, and the six ints from 36 to 56 get -1.
    /// </summary>
    internal static unsafe MemoryParams* InitMemoryParams(MemoryParams* parameters, uint memoryArena) {
        *(int*)parameters = 0;
        *(int*)((byte*)parameters + 4) = 16;
        *(int*)((byte*)parameters + 8) = 8192;
        *(int*)((byte*)parameters + 12) = 8192;
        *(int*)((byte*)parameters + 16) = -1;
        *(int*)((byte*)parameters + 20) = 0;
        *(int*)((byte*)parameters + 24) = 0;
        *(int*)((byte*)parameters + 28) = (int)memoryArena;
        *(float*)((byte*)parameters + 32) = 0.25f;
        *(int*)((byte*)parameters + 36) = -1;
        *(int*)((byte*)parameters + 40) = -1;
        *(int*)((byte*)parameters + 44) = -1;
        *(int*)((byte*)parameters + 48) = -1;
        *(int*)((byte*)parameters + 52) = -1;
        *(int*)((byte*)parameters + 56) = -1;
        return parameters;
    }

    /// <summary>
    /// Each setter ORs its own bit into the 16-bit change mask at offset 212 before storing the
    /// value. Bits are only ever added here, never cleared.
    /// </summary>
    internal static unsafe void SetRotation(Scaleform.GFx.Value.DisplayInfo* info, double degrees) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 4);
        *(double*)((byte*)info + 16) = degrees;
    }

    internal static unsafe void SetXScale(Scaleform.GFx.Value.DisplayInfo* info, double xscale) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 8);
        *(double*)((byte*)info + 24) = xscale;
    }

    internal static unsafe void SetYScale(Scaleform.GFx.Value.DisplayInfo* info, double yscale) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 16);
        *(double*)((byte*)info + 32) = yscale;
    }

    internal static unsafe void SetZOffset(Scaleform.GFx.Value.DisplayInfo* info, double z) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 128);
        *(double*)((byte*)info + 48) = z;
    }

    internal static unsafe void SetRotationX(Scaleform.GFx.Value.DisplayInfo* info, double degrees) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 256);
        *(double*)((byte*)info + 56) = degrees;
    }

    internal static unsafe void SetRotationY(Scaleform.GFx.Value.DisplayInfo* info, double degrees) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 512);
        *(double*)((byte*)info + 64) = degrees;
    }

    internal static unsafe void SetZScale(Scaleform.GFx.Value.DisplayInfo* info, double zscale) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 1024);
        *(double*)((byte*)info + 72) = zscale;
    }

    /// <summary>
    /// Mask 3 marks both x (bit 0) and y (bit 1) as changed at once.
    /// </summary>
    internal static unsafe void SetPosition(Scaleform.GFx.Value.DisplayInfo* info, double x, double y) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | 3);
        *(double*)info = x;
        *(double*)((byte*)info + 8) = y;
    }

    /// <summary>
    /// Only the low 16 bits of flags can take effect, because the mask is 16 bits wide.
    /// </summary>
    internal static unsafe void SetChangeFlags(Scaleform.GFx.Value.DisplayInfo* info, uint flags) {
        *(short*)((byte*)info + 212) = (short)(*(ushort*)((byte*)info + 212) | (ushort)flags);
    }

    /// <summary>
    /// Reads the double at offset 8 without checking what type the value holds.
    /// </summary>
    internal static unsafe double GetNumberValue(Scaleform.GFx.Value* value) {
        return *(double*)((byte*)value + 8);
    }

    /// <summary>
    /// Returns 2, where GetTranslatorDefault returns 0.
    /// </summary>
    internal static unsafe uint GetTranslatorVersion(ScaleformNet.CustomTranslator* translator) {
        return 2u;
    }

    internal static unsafe TreeRoot* GetRenderTreeRoot(ContextImpl.bb* handle) {
        return (TreeRoot*)dqq((ContextImpl.RTHandle*)handle);
    }

    /// <summary>
    /// Copies the two ints of the size; SetSize writes them from separate arguments.
    /// </summary>
    internal static unsafe IntPair* AssignSize(IntPair* target, IntPair* sz) {
        *(int*)target = *(int*)sz;
        *(int*)((byte*)target + 4) = *(int*)((byte*)sz + 4);
        return target;
    }

    internal static unsafe void SetSize(IntPair* target, int w, int h) {
        *(int*)target = w;
        *(int*)((byte*)target + 4) = h;
    }

    /// <summary>
    /// Same dop call as DisposeRefCounted, for this type.
    /// </summary>
    internal static unsafe void DisposeBaseRef(bq* target) {
        dop((RefCountImplCore*)target);
    }

    /// <summary>
    /// Every format and usage is reported as supported.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SupportsImageFormat(TextureManager* manager, Scaleform.Render.ImageFormat format, ushort usage) {
        return true;
    }

    /// <summary>
    /// Always returns null, so callers receive no depth-stencil buffer.
    /// </summary>
    internal static unsafe DepthStencilBuffer* CreateDepthStencil(TextureManager* manager, IntPoint* size, MemoryManager* memoryManager) {
        return null;
    }

    internal static unsafe void ResetTextureManager(TextureManager* manager) {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SupportsTextureFormat(TextureManager* manager, TextureFormat* format) {
        return true;
    }

    /// <summary>
    /// Tests bit 4 of the int at offset 4; IsMovieFlag0Set tests bit 0 of the same int.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsMovieFlag4Set(MovieInfo* info) {
        return ((*(int*)((byte*)info + 4) >> 4) & 1) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsMovieFlag0Set(MovieInfo* info) {
        return (*(int*)((byte*)info + 4) & 1) != 0;
    }

    /// <summary>
    /// Returns 1 for any support object.
    /// </summary>
    internal static unsafe byte GetAS2SupportLevel(AS2Support* support) {
        return 1;
    }

    /// <summary>
    /// Reads the queue pointer stored as a 32-bit word at offset 232 of the HAL.
    /// </summary>
    internal static unsafe ThreadCommandQueue* GetThreadCommandQueue(HAL* hal) {
        return (ThreadCommandQueue*)*(int*)((byte*)hal + 232);
    }
}
