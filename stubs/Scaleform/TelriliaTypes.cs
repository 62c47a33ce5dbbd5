// Stand-in for the native renderer's second type tree (Telrilia.*) that Module1 points at,
// written for this project from those uses; opaque shells, not the real library.

namespace Telrilia
{
    public struct ActionBufferRef { }
    public struct ActionRefXz { }
    public struct ActionRefYc { }
    public struct GoRef { }
    public struct HandleRef { }
    public struct IdentityAad { }
    public struct InteractiveRef { }
    public struct ListRefGp { }
    public struct MovieRefBase { }
    public struct NativeBase { }
    public struct NlHandle { }
    public struct NmHandle { }
    public struct NnHandle { }
    public struct RefCountImpl { }
    public struct RefCountNTSImpl { }
    public struct RefCountedPtr { }
    public struct RefCountedPtrAek { }
    public struct RefCountedPtrQs { }
    public struct RefCountedPtrTo { }
    public struct RefCountedPtrTx { }
    public struct RefCountedPtrUm { }
    public struct RefCountedPtrUz { }
    public struct RefCountedPtrVa { }
    public struct RefCountedPtrVr { }
    public struct RefCountedPtrXk { }
    public struct RefCountedPtrYg { }
    public struct RefHolderAed { }
    public struct RefHolderYe { }
    public struct TreeRefTl { }
    public struct TripleWords { }
    public struct bo
    {
        public struct SysAllocContainer { }
    }
    public struct ot { }
    public struct ox { }
}

namespace Telrilia.GFx
{
    public struct ASString { }
    public struct ASStringNode { }
    public struct AdjEntry { }
    public struct InteractiveObject { }
    public struct Resource { }
    public struct ResourceRefAax { }
    public struct ResourceRefYd { }
}

namespace Telrilia.GFx.AS2
{
    public struct ActionBuffer { }
    public struct ActionContextRef { }
    public struct ActionObjectBase
    {
        public struct OperationGC { }
        public enum States { }
    }
    public struct Value { }
}

namespace Telrilia.Render
{
    public struct ContextImpl
    {
        public struct ContainerEntryRef { }
        public struct ContextKey { }
        public struct ContextNodeHandle { }
        public struct ContextSlot { }
        public struct ContextToken { }
        public struct EntryData { }
        public struct ShapeEntryRef { }
        public struct TextEntryRef { }
    }
    public struct Font { }
    public struct IntPair2 { }
    public struct IntPoint { }
    public struct IntRect { }
    public struct LinearHeap { }
    public struct PointF { }
    public struct RectF { }
    public struct RectInt { }
    public struct SizeF { }
    public struct TreeContainer
    {
        public struct NodeData { }
    }
    public struct TreeRoot
    {
        public struct NodeData { }
    }
    public struct TreeShape
    {
        public struct NodeData { }
    }
    public struct TreeText
    {
        public struct NodeData { }
    }
}
