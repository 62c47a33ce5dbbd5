/*
 * Gives the interop layer small helpers that read and write native engine structures through raw
 * pointers at fixed byte offsets. Each helper takes the target structure as self and usually
 * returns it, so calls can be chained. Copy helpers move plain fields word by word. Helpers that
 * hold references adjust a count on the pointed-to object, or pass the pointer to a routine such
 * as dom, don, dop or dpa, before storing it. Where a helper both counts and releases, the
 * incoming object is counted first. The AS2 function-reference helpers share one layout: the
 * function pointer at offset 0, the frame at 4, and a flag byte at 8 whose bits decide what is
 * counted, while the AS3 value helpers read a kind from the low five bits of the first word and a
 * selector from bit 9.
 */
using Scaleform;
using Scaleform.GFx;
using Scaleform.Render;
using Scaleform.Render.Text;
using ScaleformNet;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using std;
using AS2 = Scaleform.GFx.AS2;
using AS3 = Scaleform.GFx.AS3;

internal partial class Module1
{
    /// <summary>
    /// The first word of the state pointer goes to don only when it is non-zero, so an empty
    /// pointer releases nothing.
    /// </summary>
    internal unsafe static void ReleaseStatePtr(StateBagImpl.StatePtr* self)
    {
        uint state;
        if ((state = (uint)(*(int*)self)) != 0U)
        {
            don(state);
        }
    }

    /// <summary>
    /// Views the object as its RefCountNTSImplCore base and passes it to dpa; ReleaseNtsHandle
    /// below does the same for a different wrapper type.
    /// </summary>
    internal unsafe static void ReleaseNtsObject(RefCountNtsObject* self)
    {
        dpa((RefCountNTSImplCore*)self);
    }

    internal unsafe static void ReleaseNtsHandle(RefCountNtsHandle* self)
    {
        dpa((RefCountNTSImplCore*)self);
    }

    /// <summary>
    /// dop receives the object through its RefCountImplCore view; ReleaseHzObject, ReleaseIaObject
    /// and ReleaseShapeData follow the same pattern.
    /// </summary>
    internal unsafe static void ReleaseRefCountedObject(RefCountedObject* self)
    {
        dop((RefCountImplCore*)self);
    }

    /// <summary>
    /// Copies the two 32-bit words at offsets 0 and 4 from src into self and returns self;
    /// CopyDepthResId below has the same layout.
    /// </summary>
    [SpecialName]
    internal unsafe static ImageWriteArgs* CopyImageWriteArgs2(ImageWriteArgs* self, ImageWriteArgs* src)
    {
        *(int*)self = *(int*)src;
        *(int*)((long)self + 4L) = *(int*)((long)src + 4L);
        return self;
    }

    [SpecialName]
    internal unsafe static ExecuteTag.DepthResId* CopyDepthResId(ExecuteTag.DepthResId* self, ExecuteTag.DepthResId* src)
    {
        *(int*)self = *(int*)src;
        *(int*)((long)self + 4L) = *(int*)((long)src + 4L);
        return self;
    }

    /// <summary>
    /// Zeroes the words at offsets 0, 4 and 8 and the bytes at 12, 16, 18 and 19, then sets the
    /// byte at 17 to 255, leaving bytes 13 to 15 as they were. InitAvmSwfEvent writes the same
    /// values into self and also clears the word at offset 20.
    /// </summary>
    internal unsafe static EventId* InitEventId(EventId* self)
    {
        *(int*)self = 0;
        *(int*)((long)self + 4L) = 0;
        *(int*)((long)self + 8L) = 0;
        *(byte*)((long)self + 12L) = 0;
        *(byte*)((long)self + 16L) = 0;
        *(byte*)((long)self + 18L) = 0;
        *(byte*)((long)self + 19L) = 0;
        *(byte*)((long)self + 17L) = byte.MaxValue;
        return self;
    }

    internal unsafe static void ReleaseHzObject(HzObject* self)
    {
        dop((RefCountImplCore*)self);
    }

    internal unsafe static void ReleaseIaObject(IaObject* self)
    {
        dop((RefCountImplCore*)self);
    }

    /// <summary>
    /// Reads the 32-bit word at offset 8 and returns it as the heap pointer; nothing is checked, so
    /// self must point to a valid TextFormat.
    /// </summary>
    internal unsafe static MemoryHeap* GetTextFormatHeap(TextFormat* self)
    {
        return (MemoryHeap*)*(int*)((long)self + 8L);
    }

    /// <summary>
    /// The first two words are not taken from src: offset 0 is set to 1 and offset 4 to 0, while
    /// the six 16-bit fields at offsets 8 through 18 are copied. The word src holds at offset 4 is
    /// then passed to dor with self, so that call sees the header already written.
    /// </summary>
    [SpecialName]
    internal unsafe static ParagraphFormat* CopyParagraphFormat(ParagraphFormat* self, ParagraphFormat* src)
    {
        *(int*)self = 1;
        *(int*)((long)self + 4L) = 0;
        *(short*)((long)self + 8L) = *(short*)((long)src + 8L);
        *(short*)((long)self + 10L) = *(short*)((long)src + 10L);
        *(short*)((long)self + 12L) = *(short*)((long)src + 12L);
        *(short*)((long)self + 14L) = *(short*)((long)src + 14L);
        *(short*)((long)self + 16L) = *(short*)((long)src + 16L);
        *(short*)((long)self + 18L) = *(short*)((long)src + 18L);
        dor(self, *(int*)((long)src + 4L));
        return self;
    }

    [SpecialName]
    internal unsafe static Paragraph.TextBuffer* AssignTextBuffer(Paragraph.TextBuffer* self, Paragraph.TextBuffer* other)
    {
        return self;
    }

    /// <summary>
    /// Moves the pointer word from ptr to self and zeroes ptr, so only self holds it afterwards.
    /// self and ptr must differ, because otherwise the second store clears the value just copied.
    /// </summary>
    [SpecialName]
    internal unsafe static StyledText.ParagraphPtrWrapper* MoveParagraphPtr(StyledText.ParagraphPtrWrapper* self, StyledText.ParagraphPtrWrapper* ptr)
    {
        *(int*)self = *(int*)ptr;
        *(int*)ptr = 0;
        return self;
    }

    /// <summary>
    /// Copies five 32-bit words at offsets 0 through 16; InitGlyphInserter below performs the
    /// identical copy.
    /// </summary>
    [SpecialName]
    internal unsafe static LineBuffer.GlyphInserter* CopyGlyphInserter(LineBuffer.GlyphInserter* self, LineBuffer.GlyphInserter* gi)
    {
        *(int*)self = *(int*)gi;
        *(int*)((long)self + 4L) = *(int*)((long)gi + 4L);
        *(int*)((long)self + 8L) = *(int*)((long)gi + 8L);
        *(int*)((long)self + 12L) = *(int*)((long)gi + 12L);
        *(int*)((long)self + 16L) = *(int*)((long)gi + 16L);
        return self;
    }

    internal unsafe static LineBuffer.GlyphInserter* InitGlyphInserter(LineBuffer.GlyphInserter* self, LineBuffer.GlyphInserter* gi)
    {
        *(int*)self = *(int*)gi;
        *(int*)((long)self + 4L) = *(int*)((long)gi + 4L);
        *(int*)((long)self + 8L) = *(int*)((long)gi + 8L);
        *(int*)((long)self + 12L) = *(int*)((long)gi + 12L);
        *(int*)((long)self + 16L) = *(int*)((long)gi + 16L);
        return self;
    }

    /// <summary>
    /// Copies the word at 0, the word at 8, the float at 12 and the byte at 16. Unlike
    /// CopyLineIterator, it does not write offset 4, so self keeps whatever it held there.
    /// </summary>
    [SpecialName]
    internal unsafe static LineBuffer.ConstIterator* CopyConstIterator(LineBuffer.ConstIterator* self, LineBuffer.ConstIterator* it)
    {
        *(int*)self = *(int*)it;
        *(int*)((long)self + 8L) = *(int*)((long)it + 8L);
        *(float*)((long)self + 12L) = *(float*)((long)it + 12L);
        *(byte*)((long)self + 16L) = *(byte*)((long)it + 16L);
        return self;
    }

    /// <summary>
    /// Copies the same fields as CopyConstIterator plus the word at offset 4, 17 bytes in total.
    /// </summary>
    [SpecialName]
    internal unsafe static LineBuffer.Iterator* CopyLineIterator(LineBuffer.Iterator* self, LineBuffer.Iterator* it)
    {
        *(int*)self = *(int*)it;
        *(int*)((long)self + 4L) = *(int*)((long)it + 4L);
        *(int*)((long)self + 8L) = *(int*)((long)it + 8L);
        *(float*)((long)self + 12L) = *(float*)((long)it + 12L);
        *(byte*)((long)self + 16L) = *(byte*)((long)it + 16L);
        return self;
    }

    /// <summary>
    /// Copy-constructs an entry that shares the object pointer. A non-null object has the count at
    /// its offset 4 raised by one, and the words at 4 and 8 are copied. Nothing is released,
    /// because self is treated as not yet holding an object.
    /// </summary>
    [SpecialName]
    internal unsafe static DisplayList.DisplayEntry* CopyDisplayEntry(DisplayList.DisplayEntry* self, DisplayList.DisplayEntry* di)
    {
        DisplayObjectBase* pch;
        if ((pch = (DisplayObjectBase*)*(int*)di) != null)
        {
            *(int*)((long)pch + 4L) = *(int*)((long)pch + 4L) + 1;
        }
        *(int*)self = (int)pch;
        *(int*)((long)self + 4L) = *(int*)((long)di + 4L);
        *(int*)((long)self + 8L) = *(int*)((long)di + 8L);
        return self;
    }

    /// <summary>
    /// Assigns over an entry that may already hold an object. The incoming object's count at offset
    /// 4 is raised directly, the outgoing object goes to dqd, and the words at 4 and 8 are copied
    /// last.
    /// </summary>
    internal unsafe static void AssignDisplayEntry(DisplayList.DisplayEntry* self, DisplayList.DisplayEntry* di)
    {
        DisplayObjectBase* pch = (DisplayObjectBase*)*(int*)di;
        DisplayObjectBase* previous;
        if (pch != null)
        {
            *(int*)((long)pch + 4L) = *(int*)((long)pch + 4L) + 1;
        }
        if ((previous = (DisplayObjectBase*)*(int*)self) != null)
        {
            // The new object is counted before the old one is released through dqd, so an entry
            // given the object it already holds keeps it alive.
            dqd((RefCountNTSImpl*)previous);
        }
        *(int*)self = (int)pch;
        *(int*)((long)self + 4L) = *(int*)((long)di + 4L);
        *(int*)((long)self + 8L) = *(int*)((long)di + 8L);
    }

    /// <summary>
    /// Replaces only the object pointer; the words at offsets 4 and 8 stay as they were.
    /// </summary>
    internal unsafe static void SetDisplayEntryObject(DisplayList.DisplayEntry* self, DisplayObjectBase* pch)
    {
        DisplayObjectBase* previous;
        // This counts the new object before releasing the previous one, following the same order
        // as AssignDisplayEntry.
        if (pch != null)
        {
            *(int*)((long)pch + 4L) = *(int*)((long)pch + 4L) + 1;
        }
        if ((previous = (DisplayObjectBase*)*(int*)self) != null)
        {
            dqd((RefCountNTSImpl*)previous);
        }
        *(int*)self = (int)pch;
    }

    /// <summary>
    /// Returns the stored object pointer without changing its count.
    /// </summary>
    internal unsafe static DisplayObjectBase* GetDisplayEntryObject(DisplayList.DisplayEntry* self)
    {
        return (DisplayObjectBase*)*(int*)self;
    }

    internal unsafe static void SetShapeBounds(ShapeDataBase* self, RectF* rect)
    {
    }

    internal unsafe static void SetShapeExtent(ShapeDataBase* self, RectF* rect)
    {
    }

    internal unsafe static uint GetShapeCount(ShapeDataBase* self)
    {
        return 0U;
    }

    internal unsafe static void AddShapeResourceBinding(ShapeDataBase* self, ResourceBinding* binding)
    {
    }

    internal unsafe static void ReleaseShapeData(ShapeDataBase* self)
    {
        dop((RefCountImplCore*)self);
    }

    /// <summary>
    /// Copies the pointer word and the signed byte at offset 4 without touching any count on the
    /// node.
    /// </summary>
    [SpecialName]
    internal unsafe static FontManager.NodePtr* CopyFontNodePtr(FontManager.NodePtr* self, FontManager.NodePtr* other)
    {
        *(int*)self = *(int*)other;
        *(sbyte*)((long)self + 4L) = *(sbyte*)((long)other + 4L);
        return self;
    }

    /// <summary>
    /// Both nodes must hold a name, because neither name pointer is checked before its count at
    /// offset 12 is changed. The new name is counted first, then the old count is lowered, and when
    /// it was 1 before the decrement the old name goes to dpy. For example, an old count of 1
    /// becomes 0 and triggers dpy, while a count of 3 becomes 2 and does not. The name pointer and
    /// the byte at offset 12 are then taken from node.
    /// </summary>
    internal unsafe static void SetMovieStickyVar(MovieImpl.StickyVarNode* self, MovieImpl.StickyVarNode* node)
    {
        ASStringNode* oldName;
        ASStringNode* newName = (ASStringNode*)*(int*)((long)node + 4L);
        *(int*)((long)newName + 12L) = *(int*)((long)newName + 12L) + 1;
        oldName = (ASStringNode*)*(int*)((long)self + 4L);
        int oldCount = *(int*)((long)oldName + 12L);
        *(int*)((long)oldName + 12L) = oldCount - 1;
        if (oldCount == 1)
        {
            dpy(oldName);
        }
        *(int*)((long)self + 4L) = (int)newName;
        *(sbyte*)((long)self + 12L) = *(sbyte*)((long)node + 12L);
    }

    [SpecialName]
    internal unsafe static AS2.AvmSwfEvent* InitAvmSwfEvent(AS2.AvmSwfEvent* self, AS2.AvmSwfEvent* other)
    {
        *(int*)self = 0;
        *(int*)((long)self + 4L) = 0;
        *(int*)((long)self + 8L) = 0;
        *(byte*)((long)self + 12L) = 0;
        *(byte*)((long)self + 16L) = 0;
        *(byte*)((long)self + 18L) = 0;
        *(byte*)((long)self + 19L) = 0;
        *(byte*)((long)self + 17L) = byte.MaxValue;
        *(int*)((long)self + 20L) = 0;
        return self;
    }

    /// <summary>
    /// Stores funcObj at offset 0 with a zero flag byte, so a non-null function is always counted
    /// here. The increment of the word at funcObj offset 12 is ANDed with 0x8FFFFFFF, which clears
    /// bits 28 to 30. The frame word at offset 4 starts at zero.
    /// </summary>
    internal unsafe static AS2.FunctionRef* InitFunctionRefFromObject(AS2.FunctionRef* self, AS2.FunctionObject* funcObj)
    {
        *(byte*)((long)self + 8L) = 0;
        *(int*)self = (int)funcObj;
        // A null funcObj is stored as is and nothing is counted. As a worked case for the mask, a
        // word of 0x70000005 becomes 0x70000006 and then 0x00000006 after the AND.
        if (funcObj != null)
        {
            *(int*)((long)funcObj + 12L) = (*(int*)((long)funcObj + 12L) + 1) & -1879048193;
        }
        *(int*)((long)self + 4L) = 0;
        return self;
    }

    /// <summary>
    /// Copy-constructs from orig with a flag byte of 0, so the function gets the same masked
    /// increment as in InitFunctionRefFromObject. The frame is not copied directly: a non-zero
    /// frame is passed to dpp together with whether bit 1 is set in orig's flag byte.
    /// </summary>
    [SpecialName]
    internal unsafe static AS2.FunctionRef* CopyFunctionRef(AS2.FunctionRef* self, AS2.FunctionRef* orig)
    {
        *(byte*)((long)self + 8L) = 0;
        int function = *(int*)orig;
        *(int*)self = function;
        if (function != 0)
        {
            AS2.ActionObjectBase* target = (AS2.ActionObjectBase*)function;
            *(int*)((long)target + 12L) = (*(int*)((long)target + 12L) + 1) & -1879048193;
        }
        *(int*)((long)self + 4L) = 0;
        uint localFrame;
        if ((localFrame = (uint)(*(int*)((long)orig + 4L))) != 0U)
        {
            dpp((AS2.FunctionRefBase*)self, localFrame, (*(byte*)((long)orig + 8L) & 1) != 0);
        }
        return self;
    }

    /// <summary>
    /// Releases both slots according to the flag byte: with bit 2 set the function is left alone,
    /// and with bit 1 set the frame is. A count is lowered only when its low 26 bits (mask
    /// 0x3FFFFFF) are non-zero, and deo is then called on that object. For example, a word of
    /// 0x00000004 becomes 3 before deo runs, while 0x04000000 has zero low bits and is left as is.
    /// Both slots are zeroed whatever the flags say.
    /// </summary>
    internal unsafe static void ReleaseFunctionRef(AS2.FunctionRef* self)
    {
        if ((*(byte*)((long)self + 8L) & 2) == 0)
        {
            uint function = (uint)(*(int*)self);
            if (function != 0U)
            {
                AS2.ActionObjectBase* target = (AS2.ActionObjectBase*)function;
                uint refCount = (uint)(*(int*)((long)target + 12L));
                if ((refCount & 67108863U) != 0U)
                {
                    *(int*)((long)target + 12L) = (int)refCount - 1;
                    deo(target);
                }
            }
        }
        *(int*)self = 0;
        if ((*(byte*)((long)self + 8L) & 1) == 0)
        {
            uint localFrame = (uint)(*(int*)((long)self + 4L));
            if (localFrame != 0U)
            {
                AS2.ActionObjectBase* frame = (AS2.ActionObjectBase*)localFrame;
                uint refCount = (uint)(*(int*)((long)frame + 12L));
                if ((refCount & 67108863U) != 0U)
                {
                    *(int*)((long)frame + 12L) = (int)refCount - 1;
                    deo(frame);
                }
            }
        }
        *(int*)((long)self + 4L) = 0;
    }

    /// <summary>
    /// Hands the whole copy to dpq, viewing both refs as FunctionRefBase.
    /// </summary>
    internal unsafe static AS2.FunctionRef* CloneFunctionRef(AS2.FunctionRef* self, AS2.FunctionRef* orig)
    {
        dpq((AS2.FunctionRefBase*)self, (AS2.FunctionRefBase*)orig);
        return self;
    }

    /// <summary>
    /// Only the first byte is zeroed; the rest of the value, including the flags byte at offset 1
    /// used by GetValueFlags and SetValueFlags, stays in place.
    /// </summary>
    internal unsafe static AS2.Value* ClearValue(AS2.Value* self)
    {
        *(byte*)self = 0;
        return self;
    }

    internal unsafe static byte GetValueFlags(AS2.Value* self)
    {
        return *(byte*)((long)self + 1L);
    }

    internal unsafe static void SetValueFlags(AS2.Value* self, byte f)
    {
        *(byte*)((long)self + 1L) = f;
    }

    /// <summary>
    /// Passes the member to dpm as an AS2 value, so the member's value must sit at offset 0.
    /// </summary>
    internal unsafe static void ReleaseMember(AS2.Member* self)
    {
        dpm((AS2.Value*)self);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsObjectSealed(AS2.ObjectInterface* self)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsObjectExtensible(AS2.ObjectInterface* self)
    {
        return false;
    }

    internal unsafe static void InitObjectInterface(AS2.ObjectInterface* self, AS2.ASStringContext* psc, int index, AS2.FunctionObject* ctor)
    {
    }

    internal unsafe static sbyte* GetObjectClassName(AS2.Object* self, AS2.Environment* penv)
    {
        return null;
    }

    internal unsafe static AS2.ObjectInterface.ObjectType GetObjectType(AS2.Object* self)
    {
        return (AS2.ObjectInterface.ObjectType)6;
    }

    /// <summary>
    /// Only identity counts: the result is true just when self and prototype are the same pointer,
    /// and env is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsPrototypeOf(AS2.Object* self, AS2.Environment* env, AS2.Object* prototype)
    {
        return (sbyte)((self == prototype ? 1 : 0)) != 0;
    }

    internal unsafe static InteractiveObject* GetInteractiveObject(AS2.Object* self)
    {
        return null;
    }

    internal unsafe static InteractiveObject* GetInteractiveTarget(AS2.Object* self)
    {
        return null;
    }

    internal unsafe static void SetObjectFunction(AS2.Object* self, AS2.FunctionObject* function)
    {
    }

    /// <summary>
    /// Zeroes the single handle word; ReleaseMovieListHandle below passes the handle to dce as a
    /// MovieRefBase.
    /// </summary>
    internal unsafe static MovieListHandle* InitMovieListHandle(MovieListHandle* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal unsafe static void ReleaseMovieListHandle(MovieListHandle* self)
    {
        dce((MovieRefBase*)self);
    }

    /// <summary>
    /// Unlike InitFunctionRefFromObject, stores the caller's flags, and bit 2 of them skips the
    /// masked increment at the function's offset 12, matching the check in ReleaseFunctionRefBase.
    /// </summary>
    internal unsafe static void InitFunctionRefBase(AS2.FunctionRefBase* self, AS2.FunctionObject* funcObj, byte flags)
    {
        *(byte*)((long)self + 8L) = flags;
        *(int*)self = (int)funcObj;
        if ((flags & 2) == 0 && funcObj != null)
        {
            *(int*)((long)funcObj + 12L) = (*(int*)((long)funcObj + 12L) + 1) & -1879048193;
        }
        *(int*)((long)self + 4L) = 0;
    }

    /// <summary>
    /// Copies using flags supplied by the caller: bit 2 of flags skips counting the function. A
    /// non-zero frame in orig goes to dpp with bit 1 of orig's own flag byte, not of flags.
    /// </summary>
    internal unsafe static void CopyFunctionRefBase(AS2.FunctionRefBase* self, AS2.FunctionRefBase* orig, byte flags)
    {
        *(byte*)((long)self + 8L) = flags;
        int function = *(int*)orig;
        *(int*)self = function;
        if ((flags & 2) == 0 && function != 0)
        {
            AS2.ActionObjectBase* target = (AS2.ActionObjectBase*)function;
            *(int*)((long)target + 12L) = (*(int*)((long)target + 12L) + 1) & -1879048193;
        }
        *(int*)((long)self + 4L) = 0;
        uint localFrame;
        if ((localFrame = (uint)(*(int*)((long)orig + 4L))) != 0U)
        {
            dpp(self, localFrame, (*(byte*)((long)orig + 8L) & 1) != 0);
        }
    }

    /// <summary>
    /// Uses the same order as ReleaseFunctionRef: the function slot is checked against bit 2 and
    /// then the frame slot against bit 1. Each decrement is guarded by the low 26 bits, and both
    /// words end as zero.
    /// </summary>
    internal unsafe static void ReleaseFunctionRefBase(AS2.FunctionRefBase* self)
    {
        if ((*(byte*)((long)self + 8L) & 2) == 0)
        {
            uint function = (uint)(*(int*)self);
            if (function != 0U)
            {
                AS2.ActionObjectBase* target = (AS2.ActionObjectBase*)function;
                uint refCount = (uint)(*(int*)((long)target + 12L));
                if ((refCount & 67108863U) != 0U)
                {
                    *(int*)((long)target + 12L) = (int)refCount - 1;
                    deo(target);
                }
            }
        }
        *(int*)self = 0;
        if ((*(byte*)((long)self + 8L) & 1) == 0)
        {
            uint localFrame = (uint)(*(int*)((long)self + 4L));
            if (localFrame != 0U)
            {
                AS2.ActionObjectBase* frame = (AS2.ActionObjectBase*)localFrame;
                uint refCount = (uint)(*(int*)((long)frame + 12L));
                if ((refCount & 67108863U) != 0U)
                {
                    *(int*)((long)frame + 12L) = (int)refCount - 1;
                    deo(frame);
                }
            }
        }
        *(int*)((long)self + 4L) = 0;
    }

    /// <summary>
    /// Handles the name and the byte at offset 12 exactly as SetMovieStickyVar does, then passes
    /// the values at offset 16 of self and node to dpn as the last step.
    /// </summary>
    internal unsafe static void SetMovieRootStickyVar(AS2.MovieRoot.StickyVarNode* self, MovieImpl.StickyVarNode* node)
    {
        ASStringNode* oldName;
        ASStringNode* newName = (ASStringNode*)*(int*)((long)node + 4L);
        *(int*)((long)newName + 12L) = *(int*)((long)newName + 12L) + 1;
        oldName = (ASStringNode*)*(int*)((long)self + 4L);
        int oldCount = *(int*)((long)oldName + 12L);
        *(int*)((long)oldName + 12L) = oldCount - 1;
        if (oldCount == 1)
        {
            dpy(oldName);
        }
        *(int*)((long)self + 4L) = (int)newName;
        *(sbyte*)((long)self + 12L) = *(sbyte*)((long)node + 12L);
        dpn((AS2.Value*)((long)self + 16L), (AS2.Value*)((long)node + 16L));
    }

    /// <summary>
    /// Each of the three handle types below is viewed as NativeBase and passed to cxz.
    /// </summary>
    internal unsafe static void ReleaseNlHandle(NlHandle* self)
    {
        cxz((NativeBase*)self);
    }

    internal unsafe static void ReleaseNmHandle(NmHandle* self)
    {
        cxz((NativeBase*)self);
    }

    internal unsafe static void ReleaseNnHandle(NnHandle* self)
    {
        cxz((NativeBase*)self);
    }

    /// <summary>
    /// Copies only the first byte of the result.
    /// </summary>
    [SpecialName]
    internal unsafe static AS3.CheckResult* CopyCheckResult(AS3.CheckResult* self, AS3.CheckResult* other)
    {
        *(byte*)self = *(byte*)other;
        return self;
    }

    /// <summary>
    /// The low five bits of the first word give the kind, and only kinds above 9 release anything;
    /// bit 9 then picks the routine. For example, a word of 0x20C has kind 12 and bit 9 set, so dpv
    /// runs; 0x00C has kind 12 without bit 9, so dpt runs; a value of kind 5 does nothing.
    /// </summary>
    internal unsafe static void ReleaseAs3Value(AS3.Value* self)
    {
        int flags;
        if ((((flags = *(int*)self) & 31) > 9 ? 1 : 0) != 0)
        {
            if (((uint)flags >> 9 & 1U) != 0)
            {
                dpv(self);
                return;
            }
            dpt(self);
        }
    }

    /// <summary>
    /// Tests bit 9 alone without checking the kind, so it can be true for a value that
    /// ReleaseAs3Value would skip.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsAs3ValueRefCounted(AS3.Value* self)
    {
        return ((*(int*)self >> 9) & 1U) != 0;
    }

    /// <summary>
    /// Masks the first word to its low five bits, which gives a kind from 0 to 31.
    /// </summary>
    internal unsafe static AS3.Value.KindType GetAs3ValueKind(AS3.Value* self)
    {
        return (AS3.Value.KindType)((long)((ulong)((*(int*)self) & 31u)));
    }

    /// <summary>
    /// Kinds 10 through 31 count as object kinds; IsAs3ObjectValue applies the same test to the
    /// kind stored in a value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsAs3ObjectKind(AS3.Value.KindType k)
    {
        return (sbyte)(((int)k > 9) ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAs3ObjectValue(AS3.Value* self)
    {
        return (sbyte)((((*(int*)self) & 31) > 9) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Applies the same kind and bit-9 test as ReleaseAs3Value, but the two branches go to dpu and
    /// dps.
    /// </summary>
    internal unsafe static void ReleaseAs3ValueDeep(AS3.Value* self)
    {
        int flags;
        if ((((flags = *(int*)self) & 31) > 9 ? 1 : 0) != 0)
        {
            if (((uint)flags >> 9 & 1U) != 0)
            {
                dpu(self);
                return;
            }
            dps(self);
        }
    }

    /// <summary>
    /// Dispatches exactly as ReleaseAs3Value does: for kinds above 9, dpv when bit 9 is set and dpt
    /// otherwise.
    /// </summary>
    internal unsafe static void ReleaseAs3ValueSlot(AS3.Value* self)
    {
        int flags;
        if ((((flags = *(int*)self) & 31) > 9 ? 1 : 0) != 0)
        {
            if (((uint)flags >> 9 & 1U) != 0)
            {
                dpv(self);
                return;
            }
            dpt(self);
        }
    }

    /// <summary>
    /// The pointer word is copied first and dpr is then called on self, so dpr sees the new target.
    /// </summary>
    [SpecialName]
    internal unsafe static AS3.STPtr* CopyAs3StPtr(AS3.STPtr* self, AS3.STPtr* other)
    {
        *(int*)self = *(int*)other;
        dpr(self);
        return self;
    }

    /// <summary>
    /// Hands both exception pointers to __ExceptionPtrCopy and returns self.
    /// </summary>
    [SpecialName]
    internal unsafe static std._Exception_ptr* CopyExceptionPtr(std._Exception_ptr* self, std._Exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy((void*)self, (void*)_Rhs);
        return self;
    }

    internal unsafe static void InitIteratorBase(std._Iterator_base0* self, void* container)
    {
    }

    /// <summary>
    /// Clears both words of self before ctq runs, so ctq starts from zeroed words rather than
    /// leftover contents.
    /// </summary>
    [SpecialName]
    internal unsafe static std._Iterator_base12* CopyIteratorBase12(std._Iterator_base12* self, std._Iterator_base12* _Right)
    {
        *(int*)self = 0;
        *(int*)((long)self + 4L) = 0;
        ctq(self, _Right);
        return self;
    }

    internal unsafe static void ResetIteratorBase(std._Iterator_base12* self)
    {
    }

    [SpecialName]
    internal unsafe static std.IteratorRef* AssignIteratorRef(std.IteratorRef* self, std.IteratorRef* other)
    {
        return self;
    }

    internal unsafe static void VisitArrayElement(CustomArrayVisitor* self, uint idx, Value* val)
    {
    }

    internal unsafe static void VisitObjectProperty(CustomObjectVisitor* self, sbyte* name, Value* val)
    {
    }

    /// <summary>
    /// InterlockedExchangeAdd performs the addition atomically and returns the value held before
    /// it: with *p at 5 and val 2 the result is 5 and *p becomes 7. InterlockedAddCounter below
    /// does the same.
    /// </summary>
    internal unsafe static int InterlockedAddInt(int* p, int val)
    {
        return InterlockedExchangeAdd(p, val);
    }

    internal unsafe static FileHandle* InitFileHandle(FileHandle* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// A non-null file is passed to dom before being stored into self.
    /// </summary>
    internal unsafe static FileHandle* AssignFileHandle(FileHandle* self, File* pobj)
    {
        if (pobj != null)
        {
            dom((RefCountImpl*)pobj);
        }
        *(int*)self = (int)pobj;
        return self;
    }

    /// <summary>
    /// A zero word means no file and is skipped; any other word goes to don.
    /// </summary>
    internal unsafe static void ReleaseFileHandle(FileHandle* self)
    {
        uint file;
        if ((file = (uint)(*(int*)self)) != 0U)
        {
            don(file);
        }
    }

    /// <summary>
    /// Returns the pointer it is given; PassThroughOw below does the same for its type.
    /// </summary>
    internal unsafe static OsHandle* PassThroughOs(OsHandle* self)
    {
        return self;
    }

    internal unsafe static OwHandle* PassThroughOw(OwHandle* self)
    {
        return self;
    }

    /// <summary>
    /// Both coordinates are read into locals before any store, so self and pt may be the same
    /// point.
    /// </summary>
    [SpecialName]
    internal unsafe static PointF* CopyPoint(PointF* self, PointF* pt)
    {
        float x = *(float*)pt;
        float y = *(float*)((long)pt + 4L);
        *(float*)self = x;
        *(float*)((long)self + 4L) = y;
        return self;
    }

    /// <summary>
    /// Reads all four floats from rc into locals before writing them to offsets 0, 4, 8 and 12 as
    /// left, top, right and bottom, so self and rc may overlap. CloneRect does the same.
    /// </summary>
    [SpecialName]
    internal unsafe static RectF* CopyRect(RectF* self, RectF* rc)
    {
        float left = *(float*)rc;
        float top = *(float*)((long)rc + 4L);
        float right = *(float*)((long)rc + 8L);
        float bottom = *(float*)((long)rc + 12L);
        *(float*)self = left;
        *(float*)((long)self + 4L) = top;
        *(float*)((long)self + 8L) = right;
        *(float*)((long)self + 12L) = bottom;
        return self;
    }

    /// <summary>
    /// Stores the four edges as given, with no check that left is at most right or top at most
    /// bottom; SetRect writes them the same way but returns nothing.
    /// </summary>
    internal unsafe static RectF* InitRect(RectF* self, float left, float top, float right, float bottom)
    {
        *(float*)self = left;
        *(float*)((long)self + 4L) = top;
        *(float*)((long)self + 8L) = right;
        *(float*)((long)self + 12L) = bottom;
        return self;
    }

    internal unsafe static void SetRect(RectF* self, float l, float t, float r, float b)
    {
        *(float*)self = l;
        *(float*)((long)self + 4L) = t;
        *(float*)((long)self + 8L) = r;
        *(float*)((long)self + 12L) = b;
    }

    internal unsafe static RectF* CloneRect(RectF* self, RectF* r)
    {
        float left = *(float*)r;
        float top = *(float*)((long)r + 4L);
        float right = *(float*)((long)r + 8L);
        float bottom = *(float*)((long)r + 12L);
        *(float*)self = left;
        *(float*)((long)self + 4L) = top;
        *(float*)((long)self + 8L) = right;
        *(float*)((long)self + 12L) = bottom;
        return self;
    }

    /// <summary>
    /// Width at offset 0 and height at offset 4 are read before either is written.
    /// </summary>
    [SpecialName]
    internal unsafe static SizeF* CopySize(SizeF* self, SizeF* sz)
    {
        float width = *(float*)sz;
        float height = *(float*)((long)sz + 4L);
        *(float*)self = width;
        *(float*)((long)self + 4L) = height;
        return self;
    }

    /// <summary>
    /// Copies the two integer words at offsets 0 and 4.
    /// </summary>
    [SpecialName]
    internal unsafe static IntPoint* CopyIntPoint(IntPoint* self, IntPoint* sz)
    {
        *(int*)self = *(int*)sz;
        *(int*)((long)self + 4L) = *(int*)((long)sz + 4L);
        return self;
    }

    internal unsafe static int InterlockedAddCounter(int* p, int val)
    {
        return InterlockedExchangeAdd(p, val);
    }

    /// <summary>
    /// Copies the four integer words at offsets 0 through 12 in order.
    /// </summary>
    [SpecialName]
    internal unsafe static IntRect* CopyIntRect(IntRect* self, IntRect* rc)
    {
        *(int*)self = *(int*)rc;
        *(int*)((long)self + 4L) = *(int*)((long)rc + 4L);
        *(int*)((long)self + 8L) = *(int*)((long)rc + 8L);
        *(int*)((long)self + 12L) = *(int*)((long)rc + 12L);
        return self;
    }

    /// <summary>
    /// When the source word is non-zero it is passed to dom, and the word is then stored into self.
    /// The assign helpers for QcHandle, QmHandle and RsHandle below have the same shape, and each
    /// is paired with a release that passes a non-zero word to don.
    /// </summary>
    [SpecialName]
    internal unsafe static RefHandle* AssignRefHandle(RefHandle* self, RefHandle* src)
    {
        uint target;
        if ((target = (uint)(*(int*)src)) != 0U)
        {
            dom(target);
        }
        *(int*)self = *(int*)src;
        return self;
    }

    internal unsafe static void ReleaseRefHandle(RefHandle* self)
    {
        uint target;
        if ((target = (uint)(*(int*)self)) != 0U)
        {
            don(target);
        }
    }

    [SpecialName]
    internal unsafe static QcHandle* AssignQcHandle(QcHandle* self, QcHandle* src)
    {
        uint target;
        if ((target = (uint)(*(int*)src)) != 0U)
        {
            dom(target);
        }
        *(int*)self = *(int*)src;
        return self;
    }

    internal unsafe static void ReleaseQcHandle(QcHandle* self)
    {
        uint target;
        if ((target = (uint)(*(int*)self)) != 0U)
        {
            don(target);
        }
    }

    [SpecialName]
    internal unsafe static QmHandle* AssignQmHandle(QmHandle* self, QmHandle* src)
    {
        uint target;
        if ((target = (uint)(*(int*)src)) != 0U)
        {
            dom(target);
        }
        *(int*)self = *(int*)src;
        return self;
    }

    internal unsafe static void ReleaseQmHandle(QmHandle* self)
    {
        uint target;
        if ((target = (uint)(*(int*)self)) != 0U)
        {
            don(target);
        }
    }

    /// <summary>
    /// Copies the two integer words at offsets 0 and 4.
    /// </summary>
    [SpecialName]
    internal unsafe static IntPair2* CopyIntPair(IntPair2* self, IntPair2* pt)
    {
        *(int*)self = *(int*)pt;
        *(int*)((long)self + 4L) = *(int*)((long)pt + 4L);
        return self;
    }

    /// <summary>
    /// A zero word marks an empty texture reference, which ReleaseTextureRef skips.
    /// </summary>
    internal unsafe static TextureRef* InitTextureRef(TextureRef* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal unsafe static void ReleaseTextureRef(TextureRef* self)
    {
        uint texture;
        if ((texture = (uint)(*(int*)self)) != 0U)
        {
            don(texture);
        }
    }

    /// <summary>
    /// The source texture goes to dom before the old one goes to don, so assigning a reference to
    /// itself keeps the texture alive.
    /// </summary>
    internal unsafe static TextureRef* AssignTextureRef(TextureRef* self, TextureRef* src)
    {
        int newTexture;
        if ((newTexture = *(int*)src) != 0)
        {
            dom(newTexture);
        }
        uint oldTexture;
        if ((oldTexture = (uint)(*(int*)self)) != 0U)
        {
            don(oldTexture);
        }
        *(int*)self = *(int*)src;
        return self;
    }

    /// <summary>
    /// GetTexture and GetTextureHandle both return the stored word unchanged, without counting.
    /// </summary>
    internal unsafe static Texture* GetTexture(TextureRef* self)
    {
        return (Texture*)*(int*)self;
    }

    internal unsafe static Texture* GetTextureHandle(TextureRef* self)
    {
        return (Texture*)*(int*)self;
    }

    /// <summary>
    /// Copies the three 32-bit words at offsets 0, 4 and 8 as integers.
    /// </summary>
    [SpecialName]
    internal unsafe static FloatTriple* CopyEnValue(FloatTriple* self, FloatTriple* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((long)self + 4L) = *(int*)((long)other + 4L);
        *(int*)((long)self + 8L) = *(int*)((long)other + 8L);
        return self;
    }

    [SpecialName]
    internal unsafe static RsHandle* AssignRsHandle(RsHandle* self, RsHandle* src)
    {
        uint target;
        if ((target = (uint)(*(int*)src)) != 0U)
        {
            dom(target);
        }
        *(int*)self = *(int*)src;
        return self;
    }

    internal unsafe static void ReleaseRsHandle(RsHandle* self)
    {
        uint target;
        if ((target = (uint)(*(int*)self)) != 0U)
        {
            don(target);
        }
    }

    /// <summary>
    /// Copies only the single handle word, with no counting.
    /// </summary>
    [SpecialName]
    internal unsafe static ContextImpl.ContextHandle* CopyFcHandle(ContextImpl.ContextHandle* self, ContextImpl.ContextHandle* s)
    {
        *(int*)self = *(int*)s;
        return self;
    }
}
