// Stand-in for the native Flash UI renderer's types (Scaleform.*) that Module1 points at,
// written for this project from those uses; opaque shells, not the real library.

namespace Scaleform
{
    /// <summary>
    /// Each type in this file is an empty struct, so sizeof gives 1 for each and a pointer to one
    /// reaches no fields. The library's classes of these names, such as String, MemoryHeap and
    /// Render.Color, hold data and members, so any size or offset taken through these shells
    /// differs from the native one.
    /// </summary>
    public struct AcquireInterface { }
    public struct ActionRefYc { }
    public struct AllocInfo { }
    public struct ArrayDefaultPolicy { }
    public struct CharEvent { }
    public struct DelegatedFile { }
    public struct File { }
    public struct FileHandle { }
    public struct HzObject { }
    public struct IaObject { }
    public struct KeyEvent { }
    public struct KeyModifiers { }
    public struct LogMessageId { }
    public struct MemoryHeap
    {
        public struct HeapDesc { }
        public struct RootHeapDesc { }
    }
    public struct MemoryParams { }
    public struct MouseEvent { }
    public struct MovieRefBase { }
    public struct Mutex { }
    public struct NativeBase { }
    public struct NlHandle { }
    public struct NmHandle { }
    public struct NnHandle { }
    public struct OsHandle { }
    public struct OwHandle { }
    public struct QcHandle { }
    public struct QmHandle { }
    public struct Range { }
    public struct RefCountImpl { }
    public struct RefCountImplCore { }
    public struct RefCountNTSImpl { }
    public struct RefCountNTSImplCore { }
    public struct RefCountNtsHandle { }
    public struct RefCountNtsObject { }
    public struct RefCountedBase { }
    public struct RefCountedHandle { }
    public struct RefCountedItem { }
    public struct RefCountedNode { }
    public struct RefCountedObject { }
    public struct RefCountedPtrAek { }
    public struct RefCountedPtrVr { }
    public struct RefCountedPtrXk { }
    public struct RefCountedResource { }
    public struct RefCountedSource { }
    public struct RefHandle { }
    public struct RsHandle { }
    public struct Semaphore { }
    public struct Stat
    {
        public struct StatValue { }
    }
    public struct StatBag
    {
        public struct Iterator { }
    }
    public struct StatDesc
    {
        public struct Iterator { }
    }
    public struct StatInfo { }
    /// <summary>
    /// Empty here, whereas the library's String keeps a pointer to a DataDesc that holds its text,
    /// so no text can be read through this shell.
    /// </summary>
    public struct String
    {
        public struct DataDesc { }
        public struct NoConstructor { }
    }
    public struct StringDH { }
    public struct StringDataPtr { }
    public struct SysAllocBase { }
    public struct SysAllocMalloc { }
    public struct SysAllocPagedMalloc { }
    public struct SysAllocStatic { }
    public struct SysAllocWinAPI { }
    public struct SysFile { }
    public struct System { }
    public struct Thread { }
    public struct WStringBuffer
    {
        public struct ReserveHeader { }
    }
    public struct Waitable
    {
        public struct HandlerStruct { }
    }
    public struct WeakPtrProxy { }
    public struct aaw { }
    public struct ada { }
    public struct adf { }
    public struct afe { }
    public struct bq { }
    public struct cp { }
    public struct dq { }
    public struct yl { }
}

namespace Scaleform.GFx
{
    public struct ASConstString { }
    public struct ASString { }
    public struct ASStringKey { }
    public struct ASStringNode { }
    public struct ASStringNodeHolder { }
    public struct AdjEntry { }
    public struct Bool3W { }
    public struct DisplayList
    {
        public struct DisplayEntry { }
    }
    public struct DisplayObjectBase { }
    public struct EventId { }
    public struct ExecuteTag
    {
        public struct DepthResId { }
    }
    public struct ExternalInterface { }
    public struct FSCommandHandler { }
    public struct FontManager
    {
        public struct NodePtr { }
    }
    public struct InteractiveObject { }
    public struct MovieDef { }
    public struct MovieImpl
    {
        public struct StickyVarNode { }
    }
    public struct MovieInfo { }
    public struct MovieListHandle { }
    public struct Resource { }
    public struct ResourceBinding { }
    public struct ResourceHandle { }
    public struct ResourceId { }
    public struct StateBagImpl
    {
        public struct StatePtr { }
    }
    public struct TimelineDef
    {
        public struct Frame { }
    }
    public struct Viewport { }
}

namespace Scaleform.GFx.AS2
{
    public struct AS2Support { }
    public struct ASStringContext { }
    public struct ActionContextRef { }
    public struct ActionObjectBase
    {
        public enum States { }
    }
    public struct AvmSwfEvent { }
    public struct Environment { }
    public struct FunctionObject { }
    public struct FunctionRef { }
    public struct FunctionRefBase { }
    public struct Member { }
    public struct MovieRoot
    {
        public struct StickyVarNode { }
    }
    public struct Object { }
    public struct ObjectInterface
    {
        public enum ObjectType { }
    }
    public struct Value { }
}

namespace Scaleform.GFx.AS3
{
    public struct CheckResult { }
    public struct STPtr { }
    public struct Value
    {
        public enum KindType { }
    }
}

namespace Scaleform.Render
{
    public struct BlurFilterParams { }
    public struct BundleIterator { }
    /// <summary>
    /// Empty here, whereas the library's Render Color packs red, green, blue and alpha into 32
    /// bits.
    /// </summary>
    public struct Color { }
    public struct ContextImpl
    {
        public struct ContextHandle { }
        public struct ContextNodeHandle { }
        public struct Entry { }
        public struct EntryData { }
        public struct MovieDisplayDup { }
        public struct RTHandle { }
        public struct bb { }
    }
    public struct DepthStencilBuffer { }
    public struct FloatTriple { }
    public struct Font { }
    public struct FontCacheHandleRef { }
    public struct GlyphRaster { }
    public struct GlyphShape { }
    public struct HAL { }
    public struct ImageFillMode { }
    public struct ImageFormat { }
    public struct ImagePlane { }
    public struct ImageWriteArgs { }
    public struct IntPair { }
    public struct IntPair2 { }
    public struct IntPoint { }
    public struct IntRect { }
    public struct Interfaces { }
    public struct MatrixPoolImpl
    {
        public struct DataHeader { }
        public struct EntryHandle { }
    }
    public struct MemoryManager { }
    public struct MeshCache
    {
        public struct MeshResult { }
        public struct StagingBufferPrep { }
    }
    public struct MeshCacheParams { }
    public struct PointF { }
    public struct RectF { }
    public struct RectInt { }
    public struct RenderQueue
    {
        public struct Iterator { }
    }
    public struct RenderQueueItem { }
    public struct Renderer2D { }
    public struct ShapeDataBase { }
    public struct ShapeDataInterface { }
    public struct SizeF { }
    public struct StateBag { }
    public struct StateData
    {
        public struct Interface { }
    }
    public struct Texture { }
    public struct TextureFormat { }
    public struct TextureGlyph { }
    public struct TextureManager { }
    public struct TextureRef { }
    public struct ThreadCommandQueue { }
    public struct TreeContainer
    {
        public struct NodeData { }
    }
    public struct TreeNodeArray
    {
        public struct ArrayData { }
    }
    public struct TreeRoot
    {
        public struct NodeData { }
    }
    public struct Viewport { }
}

namespace Scaleform.Render.Text
{
    public struct LineBuffer
    {
        public struct ConstIterator { }
        public struct GlyphInserter { }
        public struct Iterator { }
    }
    public struct Paragraph
    {
        public struct TextBuffer { }
    }
    public struct ParagraphFormat { }
    public struct StyledText
    {
        public struct ParagraphPtrWrapper { }
    }
    public struct TextFormat { }
}
