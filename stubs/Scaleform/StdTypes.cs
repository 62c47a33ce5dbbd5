// Stand-in for the C++ standard library types (std) that Module1 points at,
// written for this project from those uses; opaque shells, not the real library.

namespace std
{
    public struct AllocatorHolderAbg { }
    public struct IteratorRef { }
    public struct StdVectorPointer { }
    public struct TriviallyCopyable { }
    public struct VectorIteratorAbf { }
    public struct VectorIteratorBf { }
    public struct _Container_base0 { }
    public struct _Exception_ptr { }
    public struct _Iterator_base0 { }
    public struct _Iterator_base12 { }
    public struct _Scalar_ptr_iterator_tag { }
}
