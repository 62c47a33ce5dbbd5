/*
 * Helpers that read and write native-layout structures through raw pointers at fixed byte offsets:
 * field-by-field copies, initializers that fill slots with given or fixed values, reference-count
 * increments and decrements on counters at fixed offsets, and decoding of pointers whose low bits
 * carry tags. Pointer-valued fields are held in 4-byte int slots and cast back to pointers, so
 * every offset assumes that layout. Copy helpers return self so calls can be chained. Many other
 * members return a fixed value or do nothing. Release helpers cast their argument to a core type
 * and hand it to one shared routine, so they depend on that core sitting at offset 0.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// The size n is ignored and ptr comes back unchanged, so the object is built in storage the
    /// caller already owns; nothing is allocated here.
    /// </summary>
    internal static unsafe void* PlacementNew(uint n, void* ptr)
    {
        return ptr;
    }
    /// <summary>
    /// Both pointers are ignored and nothing is freed; storage handed to PlacementNew stays the
    /// caller's to release.
    /// </summary>
    internal static unsafe void delete(void* ptr, void* ptr2)
    {
        return;
    }
    /// <summary>
    /// Forwards p and val unchanged to InterlockedExchangeAdd and returns its result without
    /// further arithmetic, so the value means exactly what that call reports.
    /// </summary>
    internal static unsafe int InterlockedAdd(int* p, int val)
    {
        return InterlockedExchangeAdd(p, val);
    }
    /// <summary>
    /// Copies 16 bytes as two ints at offsets 0 and 4 and one long at offset 8, so the long field
    /// must stay 8-byte sized at offset 8.
    /// </summary>
    internal static unsafe Scaleform.Stat.StatValue* CopyStatValue(Scaleform.Stat.StatValue* self, Scaleform.Stat.StatValue* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(long*)((nint)self + 8) = (long)(*(long*)((nint)src + 8));
        return self;
    }
    /// <summary>
    /// The iterator is a single 4-byte value, so copying it is one int store.
    /// </summary>
    internal static unsafe Scaleform.StatDesc.Iterator* CopyStatDescIterator(Scaleform.StatDesc.Iterator* self, Scaleform.StatDesc.Iterator* s)
    {
        *(int*)self = (int)(*(int*)s);
        return self;
    }
    /// <summary>
    /// Copies three consecutive ints, 12 bytes in total.
    /// </summary>
    internal static unsafe Scaleform.StatInfo* CopyStatInfo(Scaleform.StatInfo* self, Scaleform.StatInfo* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(int*)((nint)self + 8) = (int)(*(int*)((nint)src + 8));
        return self;
    }
    /// <summary>
    /// Copies the ints at offsets 0, 4, 12, 16 and 20; bytes 8 to 11 are not written, so self keeps
    /// whatever it already held there.
    /// </summary>
    internal static unsafe Scaleform.StatBag.Iterator* CopyStatBagIterator(Scaleform.StatBag.Iterator* self, Scaleform.StatBag.Iterator* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(int*)((nint)self + 12) = (int)(*(int*)((nint)src + 12));
        *(int*)((nint)self + 12 + 4) = (int)(*(int*)((nint)src + 12 + 4));
        *(int*)((nint)self + 12 + 8) = (int)(*(int*)((nint)src + 12 + 8));
        return self;
    }
    /// <summary>
    /// Returns false for every heapDesc, including null.
    /// </summary>
    internal static unsafe bool OwnsHeap(Scaleform.SysAllocBase* self, void* heapDesc)
    {
        return false;
    }
    /// <summary>
    /// Returns true for every allocator; self is not read.
    /// </summary>
    internal static unsafe bool IsAllocatorValid(Scaleform.SysAllocBase* self)
    {
        return true;
    }
    internal static unsafe void InitStaticAllocator(Scaleform.SysAllocStatic* self)
    {
        // Hands self to dok with eight zero arguments.
        dok(self, 0, 0u, 0, 0u, 0, 0u, 0, 0u);
    }
    /// <summary>
    /// Only statId is stored, at offset 0; file and line are accepted but not kept, so
    /// CopyAllocInfo copies only that one int.
    /// </summary>
    internal static unsafe Scaleform.AllocInfo* InitAllocInfo(Scaleform.AllocInfo* self, uint statId, sbyte* file, uint line)
    {
        *(int*)self = (int)statId;
        return self;
    }
    internal static unsafe Scaleform.AllocInfo* CopyAllocInfo(Scaleform.AllocInfo* self, Scaleform.AllocInfo* src)
    {
        *(int*)self = (int)(*(int*)src);
        return self;
    }
    /// <summary>
    /// Stores the eight parameters, in parameter order, into consecutive 4-byte slots at offsets 0
    /// to 28; InitRootHeapDesc fills the same eight slots with fixed values.
    /// </summary>
    internal static unsafe Scaleform.MemoryHeap.HeapDesc* InitHeapDesc(Scaleform.MemoryHeap.HeapDesc* self, uint flags, uint minAlign, uint granularity, uint reserve, uint threshold, uint limit, uint heapId, uint arena)
    {
        *(int*)self = (int)flags;
        *(int*)((nint)self + 4) = (int)minAlign;
        *(int*)((nint)self + 8) = (int)granularity;
        *(int*)((nint)self + 12) = (int)reserve;
        *(int*)((nint)self + 16) = (int)threshold;
        *(int*)((nint)self + 20) = (int)limit;
        *(int*)((nint)self + 24) = (int)heapId;
        *(int*)((nint)self + 28) = (int)arena;
        return self;
    }
    /// <summary>
    /// Matching offsets against InitHeapDesc gives flags 0, minAlign 16, granularity 16384, reserve
    /// 16384, threshold 262144, limit 0, heapId 1 and arena 0.
    /// </summary>
    internal static unsafe Scaleform.MemoryHeap.RootHeapDesc* InitRootHeapDesc(Scaleform.MemoryHeap.RootHeapDesc* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 16;
        *(int*)((nint)self + 8) = 16384;
        *(int*)((nint)self + 12) = 16384;
        *(int*)((nint)self + 16) = 262144;
        *(int*)((nint)self + 20) = 0;
        *(int*)((nint)self + 24) = 1;
        *(int*)((nint)self + 28) = 0;
        return self;
    }
    /// <summary>
    /// self is unused; size and align go straight to the CRT _aligned_malloc, which requires align
    /// to be a power of two.
    /// </summary>
    internal static unsafe void* AlignedMalloc(Scaleform.SysAllocMalloc* self, uint size, uint align)
    {
        return _aligned_malloc(size, align);
    }
    /// <summary>
    /// size and align are not used; ptr must have come from _aligned_malloc, as AlignedMalloc
    /// provides, because only _aligned_free is called.
    /// </summary>
    internal static unsafe void AlignedFree(Scaleform.SysAllocMalloc* self, void* ptr, uint size, uint align)
    {
        _aligned_free(ptr);
        return;
    }
    /// <summary>
    /// The counter at offset 4 is bumped with a plain increment, not an interlocked one, so each
    /// object must be touched by only one thread at a time.
    /// </summary>
    internal static unsafe void AddRefNts(Scaleform.RefCountNTSImpl* self)
    {
        *(int*)((nint)self + 4) += 1;
        return;
    }
    internal static unsafe void ReleaseNts(Scaleform.RefCountNTSImpl* self)
    {
        // Release is delegated to dpa after viewing self as its core type.
        dpa((Scaleform.RefCountNTSImplCore*)self);
    }
    /// <summary>
    /// Nothing is copied; w is ignored and self is returned as it was.
    /// </summary>
    internal static unsafe Scaleform.WeakPtrProxy* CopyWeakPtrProxy(Scaleform.WeakPtrProxy* self, Scaleform.WeakPtrProxy* w)
    {
        return self;
    }
    /// <summary>
    /// Zeroes the capacity slot at offset 0, the same int that GetArrayPolicyCapacity reads and
    /// SetArrayPolicyCapacity writes.
    /// </summary>
    internal static unsafe Scaleform.ArrayDefaultPolicy* ResetArrayPolicy(Scaleform.ArrayDefaultPolicy* self)
    {
        *(int*)self = 0;
        return self;
    }
    /// <summary>
    /// other is ignored: the copy always starts with capacity 0 instead of taking the source's
    /// capacity.
    /// </summary>
    internal static unsafe Scaleform.ArrayDefaultPolicy* CopyArrayPolicy(Scaleform.ArrayDefaultPolicy* self, Scaleform.ArrayDefaultPolicy* other)
    {
        *(int*)self = 0;
        return self;
    }
    /// <summary>
    /// Fixed result; self is not read.
    /// </summary>
    internal static unsafe uint GetArrayPolicyOffset(Scaleform.ArrayDefaultPolicy* self)
    {
        return 0;
    }
    /// <summary>
    /// Fixed element size of 4 for every policy.
    /// </summary>
    internal static unsafe uint GetArrayPolicyElementSize(Scaleform.ArrayDefaultPolicy* self)
    {
        return 4;
    }
    /// <summary>
    /// Returns false for every policy.
    /// </summary>
    internal static unsafe bool IsArrayPolicyHeap(Scaleform.ArrayDefaultPolicy* self)
    {
        return false;
    }
    internal static unsafe uint GetArrayPolicyCapacity(Scaleform.ArrayDefaultPolicy* self)
    {
        // Reads back the int at offset 0 as unsigned, so a value stored with
        // SetArrayPolicyCapacity round-trips bit for bit.
        return (uint)(*(int*)self);
    }
    internal static unsafe void SetArrayPolicyCapacity(Scaleform.ArrayDefaultPolicy* self, uint capacity)
    {
        *(int*)self = (int)capacity;
        return;
    }
    internal static unsafe Scaleform.String.DataDesc* GetStringDataDesc(Scaleform.String* self)
    {
        // The mask -4 clears the two low bits of the first word before it is used as a pointer, so
        // those bits can carry tags and the DataDesc must be 4-byte aligned. For example, 0x1003
        // becomes 0x1000.
        return (Scaleform.String.DataDesc*)(*(int*)self & -4);
    }
    /// <summary>
    /// No field is written; self comes back as it was.
    /// </summary>
    internal static unsafe Scaleform.String* InitStringNoCtor(Scaleform.String* self, Scaleform.String.NoConstructor* noCtor)
    {
        return self;
    }
    internal static unsafe Scaleform.MemoryHeap* GetStringDHHeap(Scaleform.StringDH* self)
    {
        // The heap pointer lives in the second 4-byte slot, at offset 4.
        return (Scaleform.MemoryHeap*)(*(int*)((nint)self + 4));
    }
    /// <summary>
    /// Copies the two ints at offsets 0 and 4.
    /// </summary>
    internal static unsafe Scaleform.StringDataPtr* CopyStringDataPtr(Scaleform.StringDataPtr* self, Scaleform.StringDataPtr* p)
    {
        *(int*)self = (int)(*(int*)p);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)p + 4));
        return self;
    }
    /// <summary>
    /// The id is one int, copied as is.
    /// </summary>
    internal static unsafe Scaleform.LogMessageId* CopyLogMessageId(Scaleform.LogMessageId* self, Scaleform.LogMessageId* other)
    {
        *(int*)self = (int)(*(int*)other);
        return self;
    }
    /// <summary>
    /// This helper and the Release helpers below it each cast self to RefCountImplCore and call
    /// dop, which is valid only while that core sits at offset 0 of each type.
    /// </summary>
    internal static unsafe void ReleaseRefCountedBase(Scaleform.RefCountedBase* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe void ReleaseRefCountImpl(Scaleform.RefCountImpl* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe void ReleaseRefCountedResource(Scaleform.RefCountedResource* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe void ReleaseFile(Scaleform.File* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe Scaleform.KeyModifiers* ResetKeyModifiers(Scaleform.KeyModifiers* self)
    {
        *(sbyte*)self = 0;
        return self;
    }
    internal static float SquareRootFloat(float _X)
    {
        // Computed in double and narrowed to float; through Math.Sqrt, a negative input gives NaN.
        return (float)Math.Sqrt(_X);
    }
    /// <summary>
    /// Copies the index at offset 0 and the length at offset 4.
    /// </summary>
    internal static unsafe Scaleform.Range* CopyRange(Scaleform.Range* self, Scaleform.Range* r)
    {
        *(int*)self = (int)(*(int*)r);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)r + 4));
        return self;
    }
    /// <summary>
    /// length is stored into an int slot bit for bit, so values above int.MaxValue survive and read
    /// back intact as uint, as CopyRangeFields does.
    /// </summary>
    internal static unsafe void SetRange(Scaleform.Range* self, int index, uint length)
    {
        *(int*)self = index;
        *(int*)((nint)self + 4) = (int)length;
        return;
    }
    internal static unsafe void CopyRangeFields(Scaleform.Range* self, Scaleform.Range* r)
    {
        // Does the same two-field copy as CopyRange but returns nothing, reading length through a
        // uint local.
        uint length = (uint)(*(int*)((nint)r + 4));
        *(int*)self = (int)(*(int*)r);
        *(int*)((nint)self + 4) = (int)length;
        return;
    }
    internal static unsafe void ReleaseSysFile(Scaleform.SysFile* self)
    {
        // Release is delegated to cjk with self viewed as DelegatedFile.
        cjk((Scaleform.DelegatedFile*)self);
    }
    internal static unsafe Scaleform.System* InitSystem(Scaleform.System* self, Scaleform.MemoryHeap.HeapDesc* rootHeapDesc, Scaleform.SysAllocBase* psysAlloc)
    {
        // Passes the root heap descriptor and allocator to cjv; self is not written and is only
        // returned.
        cjv(rootHeapDesc, psysAlloc);
        return self;
    }
    internal static unsafe void ShutdownSystem(Scaleform.System* self)
    {
        // self is not used; shutdown is a single call to dpf.
        dpf();
        return;
    }
    internal static unsafe void InitPagedMalloc(Scaleform.SysAllocPagedMalloc* self)
    {
        // Hands self to dox with the fixed argument 65536.
        dox(self, 65536);
    }
    /// <summary>
    /// Copies the two ints at offsets 0 and 4.
    /// </summary>
    internal static unsafe Scaleform.Waitable.HandlerStruct* CopyHandlerStruct(Scaleform.Waitable.HandlerStruct* self, Scaleform.Waitable.HandlerStruct* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        return self;
    }
    internal static unsafe void InitMutex(Scaleform.Mutex* self)
    {
        // Hands self to doy with the fixed arguments true and false.
        doy(self, true, false);
        return;
    }
    internal static unsafe void InitEvent(Scaleform.Event* self)
    {
        // Hands self to dqe with both flags false.
        dqe(self, false, false);
        return;
    }
    internal static unsafe void InitSemaphore(Scaleform.Semaphore* self)
    {
        // Hands self to doq with the fixed count 1 and false.
        doq(self, 1, false);
        return;
    }
    internal static unsafe Scaleform.AcquireInterface* GetThreadAcquireInterface(Scaleform.Thread* self)
    {
        // Returns the address 12 bytes into the thread, but maps a null thread to null instead of
        // to address 12.
        return (Scaleform.AcquireInterface*)(self != null ? (nint)self + 12 : 0);
    }
    internal static unsafe void StartThread(Scaleform.Thread* self)
    {
        // Hands self to ckk with the fixed values 131072 and -1.
        ckk(self, 131072, -1);
        return;
    }
    internal static unsafe void InitWinApiAllocator(Scaleform.SysAllocWinAPI* self)
    {
        // Hands self to dol with the fixed values 65536 and 134217728.
        dol(self, 65536, 134217728);
        return;
    }
    internal static unsafe void AddRefAsStringNode(Scaleform.GFx.ASStringNode* self)
    {
        *(int*)((nint)self + 12) += 1;
        return;
    }
    internal static unsafe void ReleaseAsStringNode(Scaleform.GFx.ASStringNode* self)
    {
        *(int*)((nint)self + 12) += -1;
        if (*(int*)((nint)self + 12) == 0)
        {
            dpy(self);
        }
        return;
    }
    internal static unsafe Scaleform.GFx.ASStringNodeHolder* SetAsStringNodeHolder(Scaleform.GFx.ASStringNodeHolder* self, Scaleform.GFx.ASStringNode* pnode)
    {
        *(int*)self = (int)pnode;
        return self;
    }
    internal static unsafe Scaleform.GFx.ASStringNodeHolder* CopyAsStringNodeHolder(Scaleform.GFx.ASStringNodeHolder* self, Scaleform.GFx.ASStringNodeHolder* other)
    {
        *(int*)self = (int)(*(int*)other);
        return self;
    }
    internal static unsafe Scaleform.GFx.ASConstString* CopyAsConstString(Scaleform.GFx.ASConstString* self, Scaleform.GFx.ASConstString* other)
    {
        *(int*)self = (int)(*(int*)other);
        return self;
    }
    internal static unsafe Scaleform.GFx.ASStringNode* GetAsConstStringNode(Scaleform.GFx.ASConstString* self)
    {
        // The node pointer is the first 4-byte word of the string.
        return (Scaleform.GFx.ASStringNode*)(*(int*)self);
    }
    internal static unsafe Scaleform.GFx.ASString* CopyAsString(Scaleform.GFx.ASString* self, Scaleform.GFx.ASString* src)
    {
        Scaleform.GFx.ASStringNode* node;
        // Copies the node pointer and increments that node's count at offset 12, so each copy must
        // later be paired with ReleaseAsString. src must hold a non-null node, because the node is
        // dereferenced.
        int nodeValue = (int)(*(int*)src);
        *(int*)self = nodeValue;
        node = (Scaleform.GFx.ASStringNode*)nodeValue;
        *(int*)((nint)node + 12) += 1;
        return self;
    }
    internal static unsafe void ReleaseAsString(Scaleform.GFx.ASString* self)
    {
        // Mirrors ReleaseAsStringNode on the node that self points to: decrement at offset 12,
        // then dpy once the count reaches zero.
        Scaleform.GFx.ASStringNode* node = (Scaleform.GFx.ASStringNode*)(*(int*)self);
        *(int*)((nint)node + 12) += -1;
        if (*(int*)((nint)node + 12) == 0)
        {
            dpy(node);
        }
        return;
    }
    internal static unsafe Scaleform.GFx.ASConstString* CopyAsConstStringFromString(Scaleform.GFx.ASConstString* self, Scaleform.GFx.ASString* other)
    {
        *(int*)self = (int)(*(int*)other);
        return self;
    }
    internal static unsafe Scaleform.GFx.ASStringKey* CopyAsStringKey(Scaleform.GFx.ASStringKey* self, Scaleform.GFx.ASStringKey* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(int*)((nint)self + 8) = (int)(*(int*)((nint)src + 8));
        return self;
    }
    internal static unsafe Scaleform.Render.Color* CopyColor(Scaleform.Render.Color* self, Scaleform.Render.Color* c)
    {
        *(int*)self = (int)(*(int*)c);
        return self;
    }
    internal static unsafe void AssignColor(Scaleform.Render.Color* self, Scaleform.Render.Color* c)
    {
        *(int*)self = (int)(*(int*)c);
        return;
    }
    internal static unsafe Scaleform.Render.Color* CloneColor(Scaleform.Render.Color* self, Scaleform.Render.Color* c)
    {
        *(int*)self = (int)(*(int*)c);
        return self;
    }
    internal static unsafe Scaleform.GFx.Bool3W* CopyBool3W(Scaleform.GFx.Bool3W* self, Scaleform.GFx.Bool3W* v)
    {
        *(sbyte*)self = (sbyte)(*(sbyte*)v);
        return self;
    }
    internal static unsafe Scaleform.GFx.ResourceId* CopyResourceId(Scaleform.GFx.ResourceId* self, Scaleform.GFx.ResourceId* src)
    {
        *(int*)self = (int)(*(int*)src);
        return self;
    }
    internal static unsafe Scaleform.WStringBuffer.ReserveHeader* CopyReserveHeader(Scaleform.WStringBuffer.ReserveHeader* self, Scaleform.WStringBuffer.ReserveHeader* other)
    {
        *(int*)self = (int)(*(int*)other);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)other + 4));
        return self;
    }
    internal static unsafe Scaleform.GFx.TimelineDef.Frame* CopyTimelineFrame(Scaleform.GFx.TimelineDef.Frame* self, Scaleform.GFx.TimelineDef.Frame* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        return self;
    }
    internal static unsafe Scaleform.Render.Interfaces* CopyRenderInterfaces(Scaleform.Render.Interfaces* self, Scaleform.Render.Interfaces* other)
    {
        *(int*)self = (int)(*(int*)other);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)other + 4));
        *(int*)((nint)self + 8) = (int)(*(int*)((nint)other + 8));
        *(int*)((nint)self + 12) = (int)(*(int*)((nint)other + 12));
        return self;
    }
    internal static unsafe Scaleform.Render.ImagePlane* CopyImagePlane(Scaleform.Render.ImagePlane* self, Scaleform.Render.ImagePlane* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(int*)((nint)self + 8) = (int)(*(int*)((nint)src + 8));
        *(int*)((nint)self + 12) = (int)(*(int*)((nint)src + 12));
        *(int*)((nint)self + 16) = (int)(*(int*)((nint)src + 16));
        return self;
    }
    internal static unsafe Scaleform.Render.ImageFillMode* ResetImageFillMode(Scaleform.Render.ImageFillMode* self)
    {
        *(sbyte*)self = 0;
        return self;
    }
    internal static unsafe Scaleform.Render.ImageFillMode* CopyImageFillMode(Scaleform.Render.ImageFillMode* self, Scaleform.Render.ImageFillMode* s)
    {
        *(sbyte*)self = (sbyte)(*(sbyte*)s);
        return self;
    }
    internal static unsafe void AssignImageFillMode(Scaleform.Render.ImageFillMode* self, Scaleform.Render.ImageFillMode* s)
    {
        *(sbyte*)self = (sbyte)(*(sbyte*)s);
        return;
    }
    internal static unsafe void ReleaseRefCountedSource(Scaleform.RefCountedSource* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe bool IsShapeDataEmpty(Scaleform.Render.ShapeDataInterface* self)
    {
        // Reports non-empty for every shape.
        return false;
    }
    internal static unsafe void ResetShapeData(Scaleform.Render.ShapeDataInterface* self)
    {
        // Nothing is reset.
        return;
    }
    internal static unsafe void ReleaseShapeData(Scaleform.Render.ShapeDataInterface* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe void ReleaseRefCountedHandle(Scaleform.RefCountedHandle* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe void ReleaseFontCacheHandle(Scaleform.Render.FontCacheHandleRef* self)
    {
        // Release of the handle is delegated to dos.
        dos(self);
        return;
    }
    internal static unsafe bool HasHintedGlyph(Scaleform.Render.Font* self, uint glyphIndex, uint hintedSize)
    {
        // This and the Font members after it return fixed results and ignore their arguments:
        // false, null or zero, -1 from FindGlyphSlot, true from IsFontValid, and the unit values
        // 512 and 1024.
        return false;
    }
    internal static unsafe bool HasGlyphRaster(Scaleform.Render.Font* self, uint glyphIndex, uint hintedSize)
    {
        return false;
    }
    internal static unsafe Scaleform.Render.TextureGlyph* GetTextureGlyph(Scaleform.Render.Font* self, uint glyphIndex)
    {
        return default;
    }
    internal static unsafe void* GetFontHandle(Scaleform.Render.Font* self)
    {
        return default;
    }
    internal static unsafe void SetFontHandle(Scaleform.Render.Font* self, void* handle)
    {
    }
    internal static unsafe float GetFontScale(Scaleform.Render.Font* self)
    {
        return default;
    }
    internal static unsafe bool GetGlyphShape(Scaleform.Render.Font* self, uint glyphIndex, uint hintedSize, Scaleform.Render.GlyphShape* shape)
    {
        return false;
    }
    internal static unsafe bool GetGlyphRaster(Scaleform.Render.Font* self, uint glyphIndex, uint hintedSize, Scaleform.Render.GlyphRaster* raster)
    {
        // Always false, and raster is not written.
        return false;
    }
    internal static unsafe int FindGlyphSlot(Scaleform.Render.Font* self, uint glyphIndex)
    {
        // Always -1 for every glyph index.
        return -1;
    }
    internal static unsafe uint GetFontFlags(Scaleform.Render.Font* self)
    {
        return 0;
    }
    internal static unsafe bool IsFontValid(Scaleform.Render.Font* self)
    {
        return true;
    }
    internal static unsafe float GetFontBaseUnits(Scaleform.Render.Font* self)
    {
        return 512;
    }
    internal static unsafe float GetFontMaxUnits(Scaleform.Render.Font* self)
    {
        return 1024;
    }
    internal static unsafe void ReleaseRefCountedNode(Scaleform.RefCountedNode* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe void ReleaseRefCountedItem(Scaleform.RefCountedItem* self)
    {
        dop((Scaleform.RefCountImplCore*)self);
    }
    internal static unsafe void AddRefMatrixData(Scaleform.Render.MatrixPoolImpl.DataHeader* self)
    {
        *(int*)((nint)self + 4) += 1;
        return;
    }
    internal static unsafe void AddRefMatrixEntry(Scaleform.Render.MatrixPoolImpl.EntryHandle* self)
    {
        // The handle's first word is the header pointer, and its count at offset 4 is bumped
        // exactly as AddRefMatrixData does.
        Scaleform.Render.MatrixPoolImpl.DataHeader* header = (Scaleform.Render.MatrixPoolImpl.DataHeader*)(*(int*)self);
        *(int*)((nint)header + 4) += 1;
        return;
    }
    internal static unsafe Scaleform.Render.BlurFilterParams* CopyBlurFilterParams(Scaleform.Render.BlurFilterParams* self, Scaleform.Render.BlurFilterParams* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(float*)((nint)self + 8) = (float)(*(float*)((nint)src + 8));
        *(float*)((nint)self + 12) = (float)(*(float*)((nint)src + 12));
        float second;
        float first = (float)(*(float*)((nint)src + 16));
        second = (float)(*(float*)((nint)src + 16 + 4));
        *(float*)((nint)self + 16) = (float)first;
        *(float*)((nint)self + 16 + 4) = (float)second;
        *(float*)((nint)self + 24) = (float)(*(float*)((nint)src + 24));
        *(int*)((nint)self + 28) = (int)(*(int*)((nint)src + 28));
        *(int*)((nint)self + 28 + 4) = (int)(*(int*)((nint)src + 28 + 4));
        return self;
    }
    internal static unsafe void ClearStateData(Scaleform.Render.StateData* self)
    {
    }
    internal static unsafe Scaleform.Render.StateData* CopyStateData(Scaleform.Render.StateData* self, Scaleform.Render.StateData* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        return self;
    }
    internal static unsafe Scaleform.Render.StateData.Interface* GetStateInterface(Scaleform.Render.StateData* self)
    {
        // The interface pointer is the first word.
        return (Scaleform.Render.StateData.Interface*)(*(int*)self);
    }
    internal static unsafe bool IsStateDataEmpty(Scaleform.Render.StateData* self)
    {
        // Empty means the interface word at offset 0 is zero.
        return *(int*)self == 0;
    }
    internal static unsafe void ReleaseStateBag(Scaleform.Render.StateBag* self)
    {
        // dov is skipped when the first word is zero, so an empty bag is never passed to it.
        if (*(int*)self != 0)
        {
            dov((Scaleform.Render.StateData*)self);
        }
        return;
    }
    internal static unsafe void CopyStateBag(Scaleform.Render.StateBag* self, Scaleform.Render.StateBag* src)
    {
        // The OR is non-zero unless both first words are zero, so dow runs whenever either side
        // holds state. For example, self 0 and src 0x40 calls it; self 0 and src 0 skips it.
        if ((*(int*)src | *(int*)self) != 0)
        {
            dow((Scaleform.Render.StateData*)self, (Scaleform.Render.StateData*)src);
        }
        return;
    }
    internal static unsafe Scaleform.Render.RenderQueueItem* CopyRenderQueueItem(Scaleform.Render.RenderQueueItem* self, Scaleform.Render.RenderQueueItem* other)
    {
        *(int*)self = (int)(*(int*)other);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)other + 4));
        return self;
    }
    internal static unsafe Scaleform.Render.Viewport* CopyViewport(Scaleform.Render.Viewport* self, Scaleform.Render.Viewport* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(int*)((nint)self + 8) = (int)(*(int*)((nint)src + 8));
        *(int*)((nint)self + 12) = (int)(*(int*)((nint)src + 12));
        *(int*)((nint)self + 16) = (int)(*(int*)((nint)src + 16));
        *(int*)((nint)self + 20) = (int)(*(int*)((nint)src + 20));
        *(int*)((nint)self + 40) = (int)(*(int*)((nint)src + 40));
        *(int*)((nint)self + 24) = (int)(*(int*)((nint)src + 24));
        *(int*)((nint)self + 28) = (int)(*(int*)((nint)src + 28));
        *(int*)((nint)self + 32) = (int)(*(int*)((nint)src + 32));
        *(int*)((nint)self + 36) = (int)(*(int*)((nint)src + 36));
        return self;
    }
    internal static unsafe Scaleform.Render.ContextImpl.RTHandle* CopyRTHandle(Scaleform.Render.ContextImpl.RTHandle* self, Scaleform.Render.ContextImpl.RTHandle* other)
    {
        // A non-zero handle from other is passed to dom before the copy; a zero handle skips that
        // call.
        uint handle = (uint)(*(int*)other);
        if (handle != 0)
        {
            dom(handle);
        }
        *(int*)self = (int)(*(int*)other);
        return self;
    }
    internal static unsafe void ClearContextEntry(Scaleform.Render.ContextImpl.EntryData* self)
    {
        // Does nothing.
        return;
    }
    internal static unsafe bool IsContextEntryMatch(Scaleform.Render.ContextImpl.EntryData* self, Scaleform.Render.ContextImpl.Entry* entry)
    {
        // Never reports a match.
        return false;
    }
    internal static bool HasLowBitSet(uint data)
    {
        // Tests bit 0: 0x1001 gives true and 0x1000 gives false.
        return (data & 1) != 0;
    }
    internal static unsafe Scaleform.Render.TreeNodeArray.ArrayData* StripTagBit(uint data)
    {
        // Clears only bit 0 before the cast, so 0x1001 becomes the pointer 0x1000.
        return (Scaleform.Render.TreeNodeArray.ArrayData*)(data & ~1u);
    }
    internal static unsafe bool HasTagBit(Scaleform.Render.TreeNodeArray* self)
    {
        // Same bit-0 test as HasLowBitSet, applied to the array's first word.
        return (*(int*)self & 1) != 0;
    }
    internal static unsafe Scaleform.Render.TreeNodeArray.ArrayData* GetTreeNodeArrayData(Scaleform.Render.TreeNodeArray* self)
    {
        // The mask -2 clears only bit 0, unlike the -4 mask in GetStringDataDesc.
        return (Scaleform.Render.TreeNodeArray.ArrayData*)(*(int*)self & -2);
    }
    internal static unsafe void ReleaseContextNodeHandle(Scaleform.Render.ContextImpl.ContextNodeHandle* self)
    {
        // Release is delegated to cnv with the handle viewed as a container node.
        cnv((Scaleform.Render.TreeContainer.NodeData*)self);
    }
    internal static unsafe void ReleaseTreeRootNode(Scaleform.Render.TreeRoot.NodeData* self)
    {
        cnv((Scaleform.Render.TreeContainer.NodeData*)self);
    }
    internal static unsafe Scaleform.Render.BundleIterator* CopyBundleIterator(Scaleform.Render.BundleIterator* self, Scaleform.Render.BundleIterator* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        return self;
    }
    internal static unsafe Scaleform.Render.MeshCacheParams* CopyMeshCacheParams(Scaleform.Render.MeshCacheParams* self, Scaleform.Render.MeshCacheParams* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        *(int*)((nint)self + 8) = (int)(*(int*)((nint)src + 8));
        *(int*)((nint)self + 12) = (int)(*(int*)((nint)src + 12));
        *(int*)((nint)self + 16) = (int)(*(int*)((nint)src + 16));
        *(int*)((nint)self + 20) = (int)(*(int*)((nint)src + 20));
        *(int*)((nint)self + 24) = (int)(*(int*)((nint)src + 24));
        *(int*)((nint)self + 28) = (int)(*(int*)((nint)src + 28));
        *(int*)((nint)self + 32) = (int)(*(int*)((nint)src + 32));
        *(int*)((nint)self + 36) = (int)(*(int*)((nint)src + 36));
        *(int*)((nint)self + 40) = (int)(*(int*)((nint)src + 40));
        return self;
    }
    internal static unsafe Scaleform.Render.MeshCache.StagingBufferPrep* CopyStagingBufferPrep(Scaleform.Render.MeshCache.StagingBufferPrep* self, Scaleform.Render.MeshCache.StagingBufferPrep* s)
    {
        *(int*)self = (int)(*(int*)s);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)s + 4));
        return self;
    }
    internal static unsafe Scaleform.Render.MeshCache.MeshResult* CopyMeshResult(Scaleform.Render.MeshCache.MeshResult* self, Scaleform.Render.MeshCache.MeshResult* arg)
    {
        *(int*)self = (int)(*(int*)arg);
        return self;
    }
    internal static unsafe Scaleform.Render.RenderQueue.Iterator* CopyRenderQueueIterator(Scaleform.Render.RenderQueue.Iterator* self, Scaleform.Render.RenderQueue.Iterator* src)
    {
        *(int*)self = (int)(*(int*)src);
        *(int*)((nint)self + 4) = (int)(*(int*)((nint)src + 4));
        return self;
    }
    internal static unsafe Scaleform.GFx.Viewport* CopyGfxViewport(Scaleform.GFx.Viewport* self, Scaleform.GFx.Viewport* src)
    {
        // Reuses CopyViewport for the first 44 bytes, so GFx.Viewport must begin with the
        // Render.Viewport layout; the two floats at 44 and 48 follow it.
        CopyViewport((Scaleform.Render.Viewport*)self, (Scaleform.Render.Viewport*)src);
        *(float*)((nint)self + 44) = (float)(*(float*)((nint)src + 44));
        *(float*)((nint)self + 48) = (float)(*(float*)((nint)src + 48));
        return self;
    }
    internal static unsafe bool IsObjVisitorDone(Scaleform.GFx.Value.ObjectInterface.ObjVisitor* self)
    {
        // Never reports done.
        return false;
    }
    internal static unsafe Scaleform.GFx.Value* ResetGfxValue(Scaleform.GFx.Value* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe Scaleform.GFx.Value.ValueType GetGfxValueType(Scaleform.GFx.Value* self)
    {
        // The mask 143 (0x8F) keeps bits 0 to 3 and bit 7 and drops bit 6, which
        // IsGfxValueWeakFlagSet tests. For example, 0x43 masks to 3, the value IsGfxValueObject
        // checks for.
        return (Scaleform.GFx.Value.ValueType)(*(int*)((nint)self + 4) & 143);
    }
    internal static unsafe bool IsGfxValueObject(Scaleform.GFx.Value* self)
    {
        // Applies the same mask before comparing, so the bit-6 flag does not change the result.
        return (*(int*)((nint)self + 4) & 143) == 3;
    }
    internal static unsafe bool IsGfxValueArrayKind(Scaleform.GFx.Value* self)
    {
        return (*(int*)((nint)self + 4) & 143) == 10;
    }
    internal static unsafe int GetGfxValueRawData(Scaleform.GFx.Value* self)
    {
        // Returns the word at offset 8 uncast.
        return (int)(*(int*)((nint)self + 8));
    }
    internal static unsafe bool IsGfxValueWeakFlagSet(Scaleform.GFx.Value* self)
    {
        // Tests bit 6 of the type word: 0x43 gives true and 0x03 gives false.
        return ((*(int*)((nint)self + 4) >> 6) & 1) != 0;
    }
    internal static unsafe Scaleform.GFx.ResourceHandle* CopyResourceHandle(Scaleform.GFx.ResourceHandle* self, Scaleform.GFx.ResourceHandle* src)
    {
        int second;
        // Copies both words, then calls dpz with the second word only when the first is zero and
        // the second is not.
        int first = (int)(*(int*)src);
        *(int*)self = first;
        second = (int)(*(int*)((nint)src + 4));
        *(int*)((nint)self + 4) = second;
        if (first == 0 && second != 0)
        {
            dpz(second);
        }
        return self;
    }
    internal static unsafe Scaleform.Render.ImageWriteArgs* CopyImageWriteArgs(Scaleform.Render.ImageWriteArgs* self, Scaleform.Render.ImageWriteArgs* src)
    {
        *(int*)self = (int)(*(int*)src);
        return self;
    }
    internal static unsafe Scaleform.GFx.StateBagImpl.StatePtr* CopyStatePtr(Scaleform.GFx.StateBagImpl.StatePtr* self, Scaleform.GFx.StateBagImpl.StatePtr* other)
    {
        // Same pattern as CopyRTHandle: a non-zero source value is passed to dom before being
        // copied, and zero skips the call.
        uint state = (uint)(*(int*)other);
        if (state != 0)
        {
            dom(state);
        }
        *(int*)self = (int)(*(int*)other);
        return self;
    }
}
