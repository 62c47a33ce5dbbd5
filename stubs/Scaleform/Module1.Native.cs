// Stand-in for the native entry points that Module1 calls unqualified: the C runtime and Windows
// functions, and the native renderer library's own (three-letter) functions, written for this project
// from those calls; not the real library. Module1's helpers are never reached, so the renderer's
// functions do nothing and answer nothing.
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
    internal static uint byc;

    internal static int InterlockedExchangeAdd(int* addend, int value)
    {
        return Interlocked.Add(ref *addend, value) - value;
    }

    /// <summary>
    /// The alignment argument is ignored: the block comes from Marshal.AllocHGlobal, whereas the C
    /// runtime's _aligned_malloc returns a block aligned to the requested power of two, and a
    /// failed allocation throws OutOfMemoryException here instead of giving null.
    /// </summary>
    internal static void* _aligned_malloc(uint size, uint alignment)
    {
        return (void*)Marshal.AllocHGlobal((int)size);
    }

    internal static void _aligned_free(void* ptr)
    {
        Marshal.FreeHGlobal((IntPtr)ptr);
    }

    internal static void* memmove(void* dest, void* src, uint count)
    {
        Buffer.MemoryCopy(src, dest, count, count);
        return dest;
    }

    /// <summary>
    /// Empty body, so dest is left as it was, whereas the C runtime's version copies the exception
    /// pointer held in src into dest.
    /// </summary>
    internal static void __ExceptionPtrCopy(void* dest, void* src) { }

    /// <summary>
    /// Frees nothing, unlike C++ delete, which releases the object's memory.
    /// </summary>
    internal static void delete(int ptr) { }

    internal static void cjk(void* p) { }
    internal static void cjv(void* p, void* q) { }
    internal static void ckk(void* p, int a, int b) { }
    internal static void* cmo(void* heap, uint size) { return null; }
    internal static void cnv(void* p) { }
    internal static void crw(void* p, void* q) { }
    internal static void ctq(void* p, void* q) { }
    internal static void cxz(void* p) { }
    internal static void dab(void* p, uint a) { }
    internal static void dbu(void* p, void* q, uint a) { }
    internal static void dce(void* p) { }
    internal static sbyte** ddh(uint a, int b) { return null; }
    internal static void deo(void* p) { }
    internal static void dgn(void* p, void* q) { }
    internal static void doc(void* p) { }
    internal static Telrilia.Render.TreeContainer.NodeData* dod(Telrilia.Render.TreeContainer.NodeData* p, Telrilia.Render.TreeContainer.NodeData* q) { return p; }
    internal static Telrilia.Render.TreeRoot.NodeData* doe(Telrilia.Render.TreeRoot.NodeData* p, Telrilia.Render.TreeRoot.NodeData* q) { return p; }
    internal static Telrilia.Render.TreeShape.NodeData* dof(Telrilia.Render.TreeShape.NodeData* p, Telrilia.Render.TreeShape.NodeData* q) { return p; }
    internal static Telrilia.Render.TreeText.NodeData* dog(Telrilia.Render.TreeText.NodeData* p, Telrilia.Render.TreeText.NodeData* q) { return p; }
    internal static void dok(void* p, int a, uint b, int c, uint d, int e, uint f, int g, uint h) { }
    internal static void dol(void* p, int a, int b) { }
    internal static void dom(void* p) { }
    internal static void dom(long a) { }
    internal static void don(void* p) { }
    internal static void don(long a) { }
    internal static void dop(void* p) { }
    internal static void doq(void* p, int a, bool b) { }
    internal static void dor(void* p, int a) { }
    internal static void dos(void* p) { }
    internal static void dov(void* p) { }
    internal static void dow(void* p, void* q) { }
    internal static void dox(void* p, int a) { }
    internal static void doy(void* p, bool a, bool b) { }
    internal static void dpa(void* p) { }
    internal static void dpf() { }
    internal static void dpl(void* p) { }
    internal static void dpm(void* p) { }
    internal static void dpn(void* p, void* q) { }
    internal static void dpn(int a, int b) { }
    internal static void dpp(void* p, uint a, bool b) { }
    internal static void dpq(void* p, void* q) { }
    internal static void dpr(void* p) { }
    internal static void dps(void* p) { }
    internal static void dpt(void* p) { }
    internal static void dpu(void* p) { }
    internal static void dpv(void* p) { }
    internal static void dpy(void* p) { }
    internal static void dpz(long a) { }
    internal static void dqa(long a) { }
    internal static void dqd(void* p) { }
    internal static void dqd(long a) { }
    internal static void dqe(void* p, bool a, bool b) { }
    internal static void* dqq(void* p) { return null; }
}
