internal unsafe partial class Module1
{
  // Allocates a NodeData on the linear heap and initializes it from the given entry
  internal unsafe static Telrilia.Render.ContextImpl.EntryData* AllocateContainerEntry(Telrilia.Render.ContextImpl.ContainerEntryRef* self, Telrilia.Render.LinearHeap* heap)
  {
    // Bumps the static counter byc on every call, including calls where the allocation then fails.
    // AllocateRootEntry, AllocateShapeEntry and AllocateTextEntry bump the same field in the same
    // way.
    byc = byc + 1u;
    // Asks cmo for a 160-byte block from the given linear heap. The shape and text variants also
    // ask for 160 bytes, while the root variant asks for 208.
    void* memory = cmo(heap, 160u);
    Telrilia.Render.TreeContainer.NodeData* result;
    Telrilia.Render.TreeContainer.NodeData* node = (Telrilia.Render.TreeContainer.NodeData*)memory;
    bool constructed = false;
    // The flag becomes true only after the initializer returns. If dod throws, the finally block
    // passes the raw block to delete before the exception leaves, and on a normal return nothing
    // is freed.
    try
    {
      // A null block from cmo skips initialization entirely, so the caller receives null and must
      // check for it.
      if (memory != null)
        result = dod((Telrilia.Render.TreeContainer.NodeData*)memory, (Telrilia.Render.TreeContainer.NodeData*)self);
      else
        result = null;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*)node, memory);
    }
    // The NodeData pointer is reinterpreted as an EntryData pointer with no offset added, so the
    // caller sees the node's leading bytes as the EntryData fields.
    return (Telrilia.Render.ContextImpl.EntryData*)result;
  }

  // Assignment operator.
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.Render.ContextImpl.ContextKey* CopyFgValue(Telrilia.Render.ContextImpl.ContextKey* self, Telrilia.Render.ContextImpl.ContextKey* source)
  {
    *(int*)self = *(int*)source;
    // Only the first 4-byte word is copied. Returning self lets assignments be chained.
    return self;
  }

  // Allocates a NodeData on the linear heap and initializes it from the given entry
  internal unsafe static Telrilia.Render.ContextImpl.EntryData* AllocateRootEntry(Telrilia.Render.ContextImpl.ContextNodeHandle* self, Telrilia.Render.LinearHeap* heap)
  {
    byc = byc + 1u;
    // Same pattern as AllocateContainerEntry, but the block is 208 bytes and doe initializes it
    // from self.
    void* memory = cmo(heap, 208u);
    Telrilia.Render.TreeRoot.NodeData* result;
    Telrilia.Render.TreeRoot.NodeData* node = (Telrilia.Render.TreeRoot.NodeData*)memory;
    bool constructed = false;
    try
    {
      if (memory != null)
        result = doe((Telrilia.Render.TreeRoot.NodeData*)memory, (Telrilia.Render.TreeRoot.NodeData*)self);
      else
        result = null;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*)node, memory);
    }
    return (Telrilia.Render.ContextImpl.EntryData*)result;
  }

  // constructor
  internal unsafe static Telrilia.HandleRef* ResetHandle(Telrilia.HandleRef* self)
  {
    *(int*)self = 0;
    return self;
  }

  internal unsafe static void ReleaseHandle(Telrilia.HandleRef* self)
  {
    // The stored 32-bit word is treated as an address. Zero means the handle is empty and nothing
    // is called; any other value is passed to dqa, and the slot is left holding it.
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      dqa(current);
  }

  // assignment operator
  internal unsafe static Telrilia.HandleRef* AssignHandle(Telrilia.HandleRef* self, Telrilia.HandleRef* src)
  {
    uint current;
    // The incoming value goes to dpz before the current value goes to dqa. When self and src are
    // the same handle holding address A, A is first passed to dpz, then to dqa, and the slot still
    // holds A afterwards.
    int source = *(int*)src;
    if (source != 0)
      dpz(source);
    current = (uint)(*(int*)self);
    if (current != 0u)
      dqa(current);
    *(int*)self = *(int*)src;
    return self;
  }

  /// <summary>
  /// Returns the stored word reinterpreted as a Resource pointer, without calling dpz or dqa. The
  /// caller gets a borrowed pointer, or null when the handle is empty.
  /// </summary>
  internal unsafe static Telrilia.GFx.Resource* GetHandleResource(Telrilia.HandleRef* self)
  {
    return (Telrilia.GFx.Resource*)(*(int*)self);
  }

  /// <summary>
  /// Zeroes three consecutive 32-bit words, 12 bytes in all, at offsets 0, 4 and 8.
  /// </summary>
  internal unsafe static Telrilia.TripleWords* InitTriple(Telrilia.TripleWords* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtrTo* AssignRefTo(Telrilia.RefCountedPtrTo* self, Telrilia.RefCountedPtrTo* src)
  {
    // A nonzero source is passed to dom before its word is copied into self. A zero source is
    // copied as zero with no call.
    uint source = (uint)(*(int*)src);
    if (source != 0u)
      dom(source);
    *(int*)self = *(int*)src;
    return self;
  }

  // destructor
  internal unsafe static void ReleaseRefTo(Telrilia.RefCountedPtrTo* self)
  {
    // Zero is treated as empty and skipped. Otherwise the stored address goes to don, the same
    // routine used by the other dom-based release methods in this class.
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      don(current);
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtrTx* AssignRefTx(Telrilia.RefCountedPtrTx* self, Telrilia.RefCountedPtrTx* src)
  {
    uint source = (uint)(*(int*)src);
    if (source != 0u)
      dom(source);
    *(int*)self = *(int*)src;
    return self;
  }

  // destructor
  internal unsafe static void ReleaseRefTx(Telrilia.RefCountedPtrTx* self)
  {
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      don(current);
  }

  /// <summary>
  /// The new font is passed to dom first, then the old pointer goes to don, then the new one is
  /// stored. If psrc equals the stored pointer P, P sees dom followed by don, and the slot still
  /// holds P.
  /// </summary>
  internal unsafe static Telrilia.RefCountedPtrTx* SetFontRef(Telrilia.RefCountedPtrTx* self, Telrilia.Render.Font* psrc)
  {
    if (psrc != null)
      dom((Telrilia.RefCountImpl*)psrc);
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      don(current);
    *(int*)self = (int)psrc;
    return self;
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtrUm* AssignUm(Telrilia.RefCountedPtrUm* self, Telrilia.RefCountedPtrUm* src)
  {
    // Copies the source word after passing a nonzero source to dpz, which is the same routine
    // AssignHandle uses for its incoming value.
    uint source = (uint)(*(int*)src);
    if (source != 0u)
      dpz(source);
    *(int*)self = *(int*)src;
    return self;
  }

  /// <summary>
  /// Passes a nonzero stored value to dqa, mirroring ReleaseHandle.
  /// </summary>
  internal unsafe static void ReleaseUm(Telrilia.RefCountedPtrUm* self)
  {
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      dqa(current);
  }

  // constructor
  internal unsafe static Telrilia.InteractiveRef* ResetUw(Telrilia.InteractiveRef* self)
  {
    *(int*)self = 0;
    return self;
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.InteractiveRef* AssignUwAddRef(Telrilia.InteractiveRef* self, Telrilia.InteractiveRef* src)
  {
    // Instead of calling a routine, this increments the 32-bit word at offset 4 of the pointed-to
    // object in place, as a plain non-atomic add.
    Telrilia.RefCountNTSImpl* counted;
    uint source = (uint)(*(int*)src);
    if (source != 0u)
    {
      counted = (Telrilia.RefCountNTSImpl*)source;
      *(int*)((nint)counted + 4) = *(int*)((nint)counted + 4) + 1;
    }
    *(int*)self = *(int*)src;
    return self;
  }

  /// <summary>
  /// A nonzero stored pointer is passed to dqd, which is the release call used throughout this
  /// class for pointers whose word at offset 4 is incremented inline.
  /// </summary>
  internal unsafe static void ReleaseUw(Telrilia.InteractiveRef* self)
  {
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      dqd(current);
  }

  // assignment operator
  internal unsafe static Telrilia.InteractiveRef* AssignInteractiveObjectRef(Telrilia.InteractiveRef* self, Telrilia.InteractiveRef* src)
  {
    uint current;
    Telrilia.GFx.InteractiveObject* counted;
    // The count at offset 4 of the new object is raised before the old pointer is passed to dqd.
    // With self equal to src, the object is therefore incremented before dqd sees it.
    int source = *(int*)src;
    if (source != 0)
    {
      counted = (Telrilia.GFx.InteractiveObject*)source;
      *(int*)((nint)counted + 4) = *(int*)((nint)counted + 4) + 1;
    }
    current = (uint)(*(int*)self);
    if (current != 0u)
      dqd(current);
    *(int*)self = *(int*)src;
    return self;
  }

  /// <summary>
  /// Returns the raw stored pointer without touching the count at offset 4. PeekInteractiveObject
  /// below has an identical body.
  /// </summary>
  internal unsafe static Telrilia.GFx.InteractiveObject* GetInteractiveObject(Telrilia.InteractiveRef* self)
  {
    return (Telrilia.GFx.InteractiveObject*)(*(int*)self);
  }

  /// <summary>
  /// Same result as GetInteractiveObject: the stored word reinterpreted as an InteractiveObject
  /// pointer.
  /// </summary>
  internal unsafe static Telrilia.GFx.InteractiveObject* PeekInteractiveObject(Telrilia.InteractiveRef* self)
  {
    return (Telrilia.GFx.InteractiveObject*)(*(int*)self);
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtrUz* AssignUzAddRef(Telrilia.RefCountedPtrUz* self, Telrilia.RefCountedPtrUz* src)
  {
    // Same inline increment of the word at offset 4 as AssignUwAddRef, followed by a copy of the
    // source word.
    Telrilia.RefCountNTSImpl* counted;
    uint source = (uint)(*(int*)src);
    if (source != 0u)
    {
      counted = (Telrilia.RefCountNTSImpl*)source;
      *(int*)((nint)counted + 4) = *(int*)((nint)counted + 4) + 1;
    }
    *(int*)self = *(int*)src;
    return self;
  }

  /// <summary>
  /// Passes a nonzero stored pointer to dqd.
  /// </summary>
  internal unsafe static void ReleaseUz(Telrilia.RefCountedPtrUz* self)
  {
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      dqd(current);
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtrVa* AssignVa(Telrilia.RefCountedPtrVa* self, Telrilia.RefCountedPtrVa* src)
  {
    // A nonzero source is passed to dom and its word is copied into self.
    uint source = (uint)(*(int*)src);
    if (source != 0u)
      dom(source);
    *(int*)self = *(int*)src;
    return self;
  }

  // destructor
  internal unsafe static void ReleaseVa(Telrilia.RefCountedPtrVa* self)
  {
    // Passes a nonzero stored pointer to don.
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      don(current);
  }

  // Allocates a NodeData on the linear heap and initializes it from the given entry
  internal unsafe static Telrilia.Render.ContextImpl.EntryData* AllocateShapeEntry(Telrilia.Render.ContextImpl.ShapeEntryRef* self, Telrilia.Render.LinearHeap* heap)
  {
    byc = byc + 1u;
    // Same pattern as AllocateContainerEntry: a 160-byte block, initialized by dof from self.
    void* memory = cmo(heap, 160u);
    Telrilia.Render.TreeShape.NodeData* result;
    Telrilia.Render.TreeShape.NodeData* node = (Telrilia.Render.TreeShape.NodeData*)memory;
    bool constructed = false;
    try
    {
      if (memory != null)
        result = dof((Telrilia.Render.TreeShape.NodeData*)memory, (Telrilia.Render.TreeShape.NodeData*)self);
      else
        result = null;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*)node, memory);
    }
    return (Telrilia.Render.ContextImpl.EntryData*)result;
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.Render.ContextImpl.ContextSlot* CopyKdValue(Telrilia.Render.ContextImpl.ContextSlot* self, Telrilia.Render.ContextImpl.ContextSlot* source)
  {
    *(int*)self = *(int*)source;
    // Copies the single 32-bit word and returns self.
    return self;
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtr* AssignKtAddRef(Telrilia.RefCountedPtr* self, Telrilia.RefCountedPtr* src)
  {
    // Increments the word at offset 4 of a nonzero source in place, then copies the pointer.
    Telrilia.RefCountNTSImpl* counted;
    uint source = (uint)(*(int*)src);
    if (source != 0u)
    {
      counted = (Telrilia.RefCountNTSImpl*)source;
      *(int*)((nint)counted + 4) = *(int*)((nint)counted + 4) + 1;
    }
    *(int*)self = *(int*)src;
    return self;
  }

  /// <summary>
  /// Passes a nonzero stored pointer to dqd.
  /// </summary>
  internal unsafe static void ReleaseKt(Telrilia.RefCountedPtr* self)
  {
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      dqd(current);
  }

  // Allocates a NodeData on the linear heap and initializes it from the given entry
  internal unsafe static Telrilia.Render.ContextImpl.EntryData* AllocateTextEntry(Telrilia.Render.ContextImpl.TextEntryRef* self, Telrilia.Render.LinearHeap* heap)
  {
    byc = byc + 1u;
    // Same pattern as AllocateContainerEntry: a 160-byte block, initialized by dog from self.
    void* memory = cmo(heap, 160u);
    Telrilia.Render.TreeText.NodeData* result;
    Telrilia.Render.TreeText.NodeData* node = (Telrilia.Render.TreeText.NodeData*)memory;
    bool constructed = false;
    try
    {
      if (memory != null)
        result = dog((Telrilia.Render.TreeText.NodeData*)memory, (Telrilia.Render.TreeText.NodeData*)self);
      else
        result = null;
      constructed = true;
    }
    finally
    {
      if (!constructed)
        delete((void*)node, memory);
    }
    return (Telrilia.Render.ContextImpl.EntryData*)result;
  }

  /// <summary>
  /// The body is empty, so every OperationGC value is accepted and ignored.
  /// </summary>
  internal unsafe static void HandleGcOperation(Telrilia.GFx.AS2.ActionObjectBase* self, Telrilia.GFx.AS2.ActionContextRef* context, Telrilia.GFx.AS2.ActionObjectBase.OperationGC operation)
  {
  }

  /// <summary>
  /// Adds 1 to the word at offset 12, then ANDs the result with -1879048193 (0x8FFFFFFF), which
  /// clears bits 28 to 30. For example, 0x70000005 becomes 0x70000006 and then 0x00000006.
  /// SetNdStates writes those same three bits.
  /// </summary>
  internal unsafe static void IncrementRefCountMasked(Telrilia.GFx.AS2.ActionObjectBase* self)
  {
    *(int*)((nint)self + 12) = (*(int*)((nint)self + 12) + 1) & -1879048193;
  }

  // constructor
  internal unsafe static Telrilia.ActionRefXz* ResetXz(Telrilia.ActionRefXz* self)
  {
    *(int*)self = 0;
    return self;
  }

  /// <summary>
  /// Passes a nonzero stored pointer to don.
  /// </summary>
  internal unsafe static void ReleaseXz(Telrilia.ActionRefXz* self)
  {
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      don(current);
  }

  /// <summary>
  /// The word at offset 12 keeps a count in its low 26 bits, the bits checked with the mask
  /// 67108863 (0x03FFFFFF).
  /// </summary>
  internal unsafe static void ReleaseActionRef(Telrilia.ActionRefYc* self)
  {
    Telrilia.GFx.AS2.ActionObjectBase* target;
    uint refCount;
    uint current = (uint)(*(int*)self);
    if (current != 0u)
    {
      target = (Telrilia.GFx.AS2.ActionObjectBase*)current;
      refCount = (uint)(*(int*)((nint)target + 12));
      // Only a nonzero count is decremented, and the subtraction is applied to the whole word,
      // which leaves the upper bits intact when the count is nonzero. For example, 0x10000003
      // becomes 0x10000002 and then deo is called. When the count bits are zero, nothing happens.
      if ((refCount & 67108863u) != 0u)
      {
        *(int*)((nint)target + 12) = (int)refCount - 1;
        deo(target);
      }
    }
  }

  // constructor
  internal unsafe static Telrilia.GFx.ResourceRefYd* ResetYd(Telrilia.GFx.ResourceRefYd* self)
  {
    *(int*)self = 0;
    return self;
  }

  /// <summary>
  /// Reinterprets the holder as a MovieRefBase and passes it to dce. DisposeAax, DisposeYe and
  /// DisposeAed do the same.
  /// </summary>
  internal unsafe static void DisposeYd(Telrilia.GFx.ResourceRefYd* self)
  {
    dce((Telrilia.MovieRefBase*)self);
  }

  // constructor
  internal unsafe static Telrilia.ActionBufferRef* ResetZe(Telrilia.ActionBufferRef* self)
  {
    *(int*)self = 0;
    return self;
  }

  /// <summary>
  /// Passes a nonzero stored pointer to dqd.
  /// </summary>
  internal unsafe static void ReleaseZe(Telrilia.ActionBufferRef* self)
  {
    uint current = (uint)(*(int*)self);
    if (current != 0u)
      dqd(current);
  }

  // assignment operator
  internal unsafe static Telrilia.ActionBufferRef* AssignZeAddRef(Telrilia.ActionBufferRef* self, Telrilia.ActionBufferRef* src)
  {
    uint current;
    Telrilia.GFx.AS2.ActionBuffer* counted;
    // Increments the word at offset 4 of the new ActionBuffer before the old one goes to dqd, so
    // self-assignment passes through the increment first.
    int source = *(int*)src;
    if (source != 0)
    {
      counted = (Telrilia.GFx.AS2.ActionBuffer*)source;
      *(int*)((nint)counted + 4) = *(int*)((nint)counted + 4) + 1;
    }
    current = (uint)(*(int*)self);
    if (current != 0u)
      dqd(current);
    *(int*)self = *(int*)src;
    return self;
  }

  // constructor
  internal unsafe static Telrilia.NlHandle* InitVectorNl(Telrilia.NlHandle* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  /// <summary>
  /// Treats both handles as having the NmHandle layout and copies the elements through
  /// CopyNmValues.
  /// </summary>
  internal unsafe static Telrilia.NlHandle* AssignVectorNl(Telrilia.NlHandle* target, Telrilia.NlHandle* source)
  {
    CopyNmValues((Telrilia.NmHandle*)target, (Telrilia.NmHandle*)source);
    return target;
  }

  /// <summary>
  /// Forwards to ResizeNn, reinterpreting the handle as an NnHandle with the same three-word
  /// layout.
  /// </summary>
  internal unsafe static void ResizeNmStorage(Telrilia.NmHandle* self, uint newSize)
  {
    ResizeNn((Telrilia.NnHandle*)self, newSize);
  }

  // constructor
  internal unsafe static std.StdVectorPointer* InitStdVector(std.StdVectorPointer* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  /// <summary>
  /// Only a nonzero begin pointer is passed to doc and then freed with delete. All three words are
  /// zeroed afterwards, so a second call finds begin equal to zero and only zeroes them again.
  /// </summary>
  internal unsafe static void ClearStdVector(std.StdVectorPointer* self)
  {
    if (*(int*)self != 0)
    {
      doc((std._Container_base0*)self);
      delete(*(int*)self);
    }
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
  }

  /// <summary>
  /// The elements are 4-byte pointers, so the byte distance from begin (offset 0) to end (offset 4)
  /// is shifted right by 2. For example, begin 0x1000 and end 0x100C give 3.
  /// </summary>
  internal unsafe static uint GetVectorSize(std.StdVectorPointer* self)
  {
    return (uint)((*(int*)((nint)self + 4) - *(int*)self) >> 2);
  }

  /// <summary>
  /// The address is computed as begin plus _Pos times 4 with no range check, so _Pos must be below
  /// GetVectorSize.
  /// </summary>
  internal unsafe static sbyte** GetVectorElementAt(std.StdVectorPointer* self, uint _Pos)
  {
    return (sbyte**)((int)(_Pos * 4u) + *(int*)self);
  }

  /// <summary>
  /// _Val may point into this vector's own buffer, which dab can replace when it grows the storage.
  /// The two branches handle that case differently.
  /// </summary>
  internal unsafe static void PushBackVectorPointer(std.StdVectorPointer* self, sbyte** _Val)
  {
    uint last = (uint)(*(int*)((nint)self + 4));
    // The test is true when begin is at or below _Val and _Val is below end. The end address
    // itself counts as outside.
    bool inside = !((nuint)(nint)_Val >= last) && !((uint)(*(int*)self) > (nuint)(nint)_Val);
    if (inside)
    {
      // The element's index is saved before any growth. For example, begin 0x2000 and _Val 0x2008
      // give index 2, and after dab moves begin to 0x3000 the value is read from 0x3008.
      nint index = ((nint)_Val - *(int*)self) >> 2;
      // The buffer is full when end equals the capacity end at offset 8. In that case dab is asked
      // to make room for one more element.
      if ((int)last == *(int*)((nint)self + 8))
        dab(self, 1u);
      // The element address is recomputed from the index and the current begin, because the old
      // _Val may no longer lie inside the buffer after dab.
      sbyte** element = (sbyte**)(index * 4 + *(int*)self);
      sbyte** slot = (sbyte**)(*(int*)((nint)self + 4));
      bool stored = false;
      try
      {
        if (slot != null)
          *(int*)slot = *(int*)element;
        stored = true;
      }
      finally
      {
        if (!stored)
          delete((void*)slot, (void*)slot);
      }
      *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 4;
    }
    else
    {
      // _Val lies outside the buffer, so reading it directly after dab is unaffected by any
      // growth.
      if ((int)last == *(int*)((nint)self + 8))
        dab(self, 1u);
      void* slot = (void*)(*(int*)((nint)self + 4));
      sbyte** typedSlot = (sbyte**)slot;
      bool stored = false;
      try
      {
        // The value is written into the slot at the current end. End is then advanced by one
        // 4-byte element.
        if (slot != null)
          *(int*)slot = *(int*)_Val;
        stored = true;
      }
      finally
      {
        if (!stored)
          delete((void*)typedSlot, slot);
      }
      *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 4;
    }
  }

  // constructor
  internal unsafe static Telrilia.Render.ContextImpl.EntryData* CopyEntryFlags(Telrilia.Render.ContextImpl.EntryData* self, Telrilia.Render.ContextImpl.EntryData* other)
  {
    *(ushort*)((nint)self + 4) = *(ushort*)((nint)other + 4);
    *(ushort*)((nint)self + 6) = *(ushort*)((nint)other + 6);
    return self;
  }

  internal unsafe static Telrilia.ot* IdentityOt(Telrilia.ot* self)
  {
    return self;
  }

  internal unsafe static Telrilia.ox* IdentityOx(Telrilia.ox* self)
  {
    return self;
  }

  /// <summary>
  /// Stores x at offset 0 and y at offset 4.
  /// </summary>
  internal unsafe static void SetPointF(Telrilia.Render.PointF* self, float x2, float y2)
  {
    *(float*)self = x2;
    *(float*)((nint)self + 4) = y2;
  }

  // assignment operator
  internal unsafe static void CopyPointF(Telrilia.Render.PointF* self, Telrilia.Render.PointF* pt)
  {
    // Both source floats are read before either is written, so overlapping or identical self and
    // pt still copy correctly.
    float y;
    float x;
    x = *(float*)pt;
    y = *(float*)((nint)pt + 4);
    *(float*)self = x;
    *(float*)((nint)self + 4) = y;
  }

  // assignment operator
  internal unsafe static void CopyRectF(Telrilia.Render.RectF* self, Telrilia.Render.RectF* rc)
  {
    // All four source fields are read before anything is written, which keeps the copy correct
    // when self and rc are the same rectangle.
    float left, top, right, bottom;
    left = *(float*)rc;
    top = *(float*)((nint)rc + 4);
    right = *(float*)((nint)rc + 8);
    bottom = *(float*)((nint)rc + 12);
    *(float*)self = left;
    *(float*)((nint)self + 4) = top;
    *(float*)((nint)self + 8) = right;
    *(float*)((nint)self + 12) = bottom;
  }

  /// <summary>
  /// Stores the width at offset 0 and the height at offset 4.
  /// </summary>
  internal unsafe static void SetSizeF(Telrilia.Render.SizeF* self, float w, float h)
  {
    *(float*)self = w;
    *(float*)((nint)self + 4) = h;
  }

  /// <summary>
  /// The unsigned values are stored by bit pattern, so a value above int.MaxValue keeps the same 32
  /// bits.
  /// </summary>
  internal unsafe static void SetSizeU(Telrilia.Render.IntPoint* self, uint w, uint h)
  {
    *(int*)self = (int)w;
    *(int*)((nint)self + 4) = (int)h;
  }

  // assignment operator
  internal unsafe static void CopyRectU(Telrilia.Render.IntRect* self, Telrilia.Render.IntRect* rc)
  {
    // Fields at offsets 4, 8 and 12 are read first. Field 0 is then copied straight from rc,
    // followed by the saved three.
    uint top, right, bottom;
    bottom = (uint)(*(int*)((nint)rc + 12));
    right = (uint)(*(int*)((nint)rc + 8));
    top = (uint)(*(int*)((nint)rc + 4));
    *(int*)self = *(int*)rc;
    *(int*)((nint)self + 4) = (int)top;
    *(int*)((nint)self + 8) = (int)right;
    *(int*)((nint)self + 12) = (int)bottom;
  }

  internal unsafe static Telrilia.IdentityAad* IdentityAad(Telrilia.IdentityAad* self)
  {
    return self;
  }

  /// <summary>
  /// Stores left, top, right and bottom at offsets 0, 4, 8 and 12.
  /// </summary>
  internal unsafe static void SetRectInt(Telrilia.Render.RectInt* self, int l, int t, int r, int b)
  {
    *(int*)self = l;
    *(int*)((nint)self + 4) = t;
    *(int*)((nint)self + 8) = r;
    *(int*)((nint)self + 12) = b;
  }

  // assignment operator
  internal unsafe static void CopyRectInt(Telrilia.Render.RectInt* self, Telrilia.Render.RectInt* rc)
  {
    // Same read-first copy as CopyRectU, using signed fields.
    int top, right, bottom;

    bottom = *(int*)((nint)rc + 12);
    right = *(int*)((nint)rc + 8);
    top = *(int*)((nint)rc + 4);
    *(int*)self = *(int*)rc;
    *(int*)((nint)self + 4) = top;
    *(int*)((nint)self + 8) = right;
    *(int*)((nint)self + 12) = bottom;
  }

  /// <summary>
  /// Stores x at offset 0 and y at offset 4.
  /// </summary>
  internal unsafe static void SetPointInt(Telrilia.Render.IntPair2* self, int x2, int y2)
  {
    *(int*)self = x2;
    *(int*)((nint)self + 4) = y2;
  }

  internal unsafe static void CopyPointInt(Telrilia.Render.IntPair2* self, Telrilia.Render.IntPair2* pt)
  {
    // y is saved before x is written, then both are stored.
    int y = *(int*)((nint)pt + 4);
    *(int*)self = *(int*)pt;
    *(int*)((nint)self + 4) = y;
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.Render.ContextImpl.ContextToken* CopyFdValue(Telrilia.Render.ContextImpl.ContextToken* self, Telrilia.Render.ContextImpl.ContextToken* source)
  {
    *(int*)self = *(int*)source;
    return self;
  }

  /// <summary>
  /// Identical to GetHandleResource: a borrowed pointer, with no dpz or dqa call.
  /// </summary>
  internal unsafe static Telrilia.GFx.Resource* GetHandleResourceAlt(Telrilia.HandleRef* self)
  {
    return (Telrilia.GFx.Resource*)(*(int*)self);
  }

  /// <summary>
  /// Zeroes the three words at offsets 0, 4 and 8.
  /// </summary>
  internal unsafe static Telrilia.GoRef* InitGo(Telrilia.GoRef* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  // Assignment operator
  internal unsafe static Telrilia.RefCountedPtrVr* AssignVr(Telrilia.RefCountedPtrVr* self, Telrilia.RefCountedPtrVr* src)
  {
    uint current;
    // A nonzero new value is passed to dom before the old one goes to don, the same order
    // SetFontRef uses.
    int source = *(int*)src;
    if (source != 0)
      dom(source);
    current = (uint)(*(int*)self);
    if (current != 0u)
      don(current);
    *(int*)self = *(int*)src;
    return self;
  }

  // assignment operator
  internal unsafe static Telrilia.RefCountedPtrXk* AssignXk(Telrilia.RefCountedPtrXk* self, Telrilia.RefCountedPtrXk* src)
  {
    uint current;
    // Same dom-then-don order as AssignVr.
    int source = *(int*)src;
    if (source != 0)
      dom(source);
    current = (uint)(*(int*)self);
    if (current != 0u)
      don(current);
    *(int*)self = *(int*)src;
    return self;
  }

  /// <summary>
  /// Adds 1 to the whole word at offset 12. Unlike IncrementRefCountMasked, bits 28 to 30 are left
  /// unchanged.
  /// </summary>
  internal unsafe static void IncrementNdRefCount(Telrilia.GFx.AS2.ActionObjectBase* self)
  {
    *(int*)((nint)self + 12) = *(int*)((nint)self + 12) + 1;
  }

  /// <summary>
  /// Replaces bits 28 to 30 with the low three bits of c and keeps every other bit. For example,
  /// word 0x10000004 with c = 5: 0x50000000 XOR word gives 0x40000004, the mask 0x70000000 leaves
  /// 0x40000000, and the XOR back gives 0x50000004.
  /// </summary>
  internal unsafe static void SetNdStates(Telrilia.GFx.AS2.ActionObjectBase* self, Telrilia.GFx.AS2.ActionObjectBase.States c)
  {
    *(int*)((nint)self + 12) = *(int*)((nint)self + 12) ^ ((((int)c << 28) ^ *(int*)((nint)self + 12)) & 1879048192);
  }

  // constructor
  internal unsafe static Telrilia.GFx.ResourceRefAax* ResetAax(Telrilia.GFx.ResourceRefAax* self)
  {
    *(int*)self = 0;
    return self;
  }

  /// <summary>
  /// Reinterprets the holder as a MovieRefBase and passes it to dce.
  /// </summary>
  internal unsafe static void DisposeAax(Telrilia.GFx.ResourceRefAax* self)
  {
    dce((Telrilia.MovieRefBase*)self);
  }

  /// <summary>
  /// Returns the raw stored pointer. GetActionBufferAlt below is identical.
  /// </summary>
  internal unsafe static Telrilia.GFx.AS2.ActionBuffer* GetActionBuffer(Telrilia.ActionBufferRef* self)
  {
    return (Telrilia.GFx.AS2.ActionBuffer*)(*(int*)self);
  }

  /// <summary>
  /// Same result as GetActionBuffer.
  /// </summary>
  internal unsafe static Telrilia.GFx.AS2.ActionBuffer* GetActionBufferAlt(Telrilia.ActionBufferRef* self)
  {
    return (Telrilia.GFx.AS2.ActionBuffer*)(*(int*)self);
  }

  // constructor
  internal unsafe static Telrilia.NmHandle* InitNm(Telrilia.NmHandle* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  /// <summary>
  /// The target is first resized to the source's element count at offset 4. Then dpn is called once
  /// per 16-byte element, with the target address first and the source address second. An empty
  /// source resizes the target to zero and skips the loop.
  /// </summary>
  internal unsafe static Telrilia.NmHandle* CopyNmValues(Telrilia.NmHandle* target, Telrilia.NmHandle* source)
  {
    ResizeNn((Telrilia.NnHandle*)target, (uint)(*(int*)((nint)source + 4)));
    int offset;
    uint index = 0u;
    if (0u < (uint)(*(int*)((nint)target + 4)))
    {
      offset = 0;
      do
      {
        dpn(offset + *(int*)target, *(int*)source + offset);
        index = index + 1u;
        offset = offset + 16;
      }
      while (index < (uint)(*(int*)((nint)target + 4)));
    }
    return target;
  }

  /// <summary>
  /// ReallocZf sets the new size and may move the data pointer through dbu. Only when the array
  /// grew are the added 16-byte slots passed through DestroyValue, which zeroes each slot's first
  /// byte.
  /// </summary>
  internal unsafe static void ResizeNn(Telrilia.NnHandle* self, uint newSize)
  {
    uint remaining;
    byte* slot;
    uint oldSize = (uint)(*(int*)((nint)self + 4));
    ReallocZf((Telrilia.NativeBase*)self, (void*)self, newSize);
    if (newSize > oldSize)
    {
      // The start address is taken after ReallocZf because the data pointer may have changed. For
      // example, growing from 2 to 5 touches data+32, data+48 and data+64.
      slot = (byte*)((int)(oldSize * 16u) + *(int*)self);
      uint added = newSize - oldSize;
      if (0u < added)
      {
        remaining = added;
        do
        {
          DestroyValue((void*)slot);
          slot = (byte*)((nint)slot + 16);
          remaining = remaining - 1u;
        }
        while (remaining > 0u);
      }
    }
  }

  /// <summary>
  /// The iterator holds only the begin address, taken from offset 0.
  /// </summary>
  internal unsafe static std.VectorIteratorAbf* GetVectorBegin(std.StdVectorPointer* self, std.VectorIteratorAbf* iterator)
  {
    *(int*)iterator = *(int*)self;
    return iterator;
  }

  /// <summary>
  /// The iterator holds the end address from offset 4, which is one past the last element.
  /// </summary>
  internal unsafe static std.VectorIteratorAbf* GetVectorEnd(std.StdVectorPointer* self, std.VectorIteratorAbf* iterator)
  {
    *(int*)iterator = *(int*)((nint)self + 4);
    return iterator;
  }

  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal unsafe static bool IsValidVectorPointer(std.StdVectorPointer* self, sbyte** _Ptr)
  {
    int inside;
    // Returns true only when begin is at or below _Ptr and _Ptr is below end. The end address and
    // every address in an empty vector give false.
    if (!((nuint)(nint)_Ptr >= (uint)(*(int*)((nint)self + 4))) && !((uint)(*(int*)self) > (nuint)(nint)_Ptr))
    {
      inside = 1;
    }
    else
    {
      inside = 0;
    }
    return (byte)inside != 0;
  }

  /// <summary>
  /// Same body as ClearStdVector: doc and delete on a nonzero buffer, then all three words are
  /// zeroed.
  /// </summary>
  internal unsafe static void DestroyStdVector(std.StdVectorPointer* self)
  {
    if (*(int*)self != 0)
    {
      doc((std._Container_base0*)self);
      delete(*(int*)self);
    }
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
  }

  internal unsafe static void NoOpEraseRange(std.StdVectorPointer* self, sbyte** first, sbyte** last)
  {
  }

  /// <summary>
  /// Zeroes the three words at offsets 0, 4 and 8. _Al is not read.
  /// </summary>
  internal unsafe static std.AllocatorHolderAbg* InitAllocRef(std.AllocatorHolderAbg* self, std.TriviallyCopyable* _Al)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  internal unsafe static void DestroyAllocRef(std.AllocatorHolderAbg* self)
  {
  }

  internal unsafe static std.TriviallyCopyable* GetAllocator(std.TriviallyCopyable* self)
  {
    return self;
  }

  // Allocator assignment.
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static std.TriviallyCopyable* AssignAllocator(std.TriviallyCopyable* self, std.TriviallyCopyable* other)
  {
    return self;
  }

  /// <summary>
  /// Writes zero to the single byte at offset 8 and leaves the rest of the object unchanged.
  /// </summary>
  internal unsafe static Telrilia.bo.SysAllocContainer* ClearSysAllocFlag(Telrilia.bo.SysAllocContainer* self)
  {
    *(sbyte*)((nint)self + 8) = 0;
    return self;
  }

  internal unsafe static void NoOpUintRange(uint* p, uint count)
  {
  }

  /// <summary>
  /// The walk starts at the last element, p plus (count − 1) × 16, and moves backward. For example,
  /// count 3 visits p+32, p+16 and then p. With count 0 the start address is computed but never
  /// dereferenced.
  /// </summary>
  internal unsafe static void DestroyValues(Telrilia.GFx.AS2.Value* p, uint count)
  {
    p = (Telrilia.GFx.AS2.Value*)((int)(count * 16u) + (nint)p - 16);
    if (0u < count)
    {
      uint remaining = count;
      do
      {
        dpl(p);
        p = (Telrilia.GFx.AS2.Value*)((nint)p - 16);
        remaining = remaining - 1u;
      }
      while (remaining > 0u);
    }
  }

  /// <summary>
  /// The count at offset 12 of the string node is decremented, and dpy is called when it reaches
  /// zero. Bit 0 of flags also passes self to delete. The same address is returned whether or not
  /// it was freed.
  /// </summary>
  internal unsafe static void* ReleaseAsString(Telrilia.GFx.ASString* self, uint flags)
  {
    Telrilia.GFx.ASStringNode* node = (Telrilia.GFx.ASStringNode*)(*(int*)self);
    *(int*)((nint)node + 12) = *(int*)((nint)node + 12) + -1;
    if (*(int*)((nint)node + 12) == 0)
    {
      dpy(node);
    }
    if ((flags & 1u) != 0u)
    {
      delete((void*)self);
    }
    return (void*)self;
  }

  // Assignment operator.
  internal unsafe static void SetRectU(Telrilia.Render.IntRect* self, uint l, uint t, uint r, uint b)
  {
    *(int*)self = (int)l;
    *(int*)((nint)self + 4) = (int)t;
    *(int*)((nint)self + 8) = (int)r;
    *(int*)((nint)self + 12) = (int)b;
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtrQs* AssignQs(Telrilia.RefCountedPtrQs* self, Telrilia.RefCountedPtrQs* src)
  {
    // A nonzero source is passed to dom and its word is copied into self.
    uint source = (uint)(*(int*)src);
    if (source != 0u)
      dom(source);
    *(int*)self = *(int*)src;
    return self;
  }

  // constructor
  internal unsafe static Telrilia.ListRefGp* InitGp(Telrilia.ListRefGp* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  internal unsafe static Telrilia.RefHolderYe* ResetYe(Telrilia.RefHolderYe* self)
  {
    *(int*)self = 0;
    return self;
  }

  /// <summary>
  /// Reinterprets the holder as a MovieRefBase and passes it to dce.
  /// </summary>
  internal unsafe static void DisposeYe(Telrilia.RefHolderYe* self)
  {
    dce((Telrilia.MovieRefBase*)self);
  }

  /// <summary>
  /// The records are 24 bytes apart, and the AdjEntry sits 8 bytes into each record. For example,
  /// index 2 gives base + 56.
  /// </summary>
  internal unsafe static Telrilia.GFx.AdjEntry* GetAdjAt(Telrilia.MovieRefBase* self, uint index)
  {
    return (Telrilia.GFx.AdjEntry*)(*(int*)self + (int)(index * 24u) + 8);
  }

  internal unsafe static uint GetNmSize(Telrilia.NmHandle* self)
  {
    // The element count is stored at offset 4, next to the data pointer at offset 0.
    return (uint)(*(int*)((nint)self + 4));
  }

  internal unsafe static Telrilia.GFx.AS2.Value* GetNmValueAt(Telrilia.NmHandle* self, uint index)
  {
    // The elements are 16 bytes, so the address is data + index × 16, with no range check.
    return (Telrilia.GFx.AS2.Value*)((int)(index * 16u) + *(int*)self);
  }

  // constructor
  internal unsafe static Telrilia.NnHandle* InitNn(Telrilia.NnHandle* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  /// <summary>
  /// Offset 4 holds the size and offset 8 the capacity. The size field is written last, after any
  /// element teardown and any call to dbu.
  /// </summary>
  internal unsafe static void ReallocZf(Telrilia.NativeBase* self, void* pheapAddr, uint newSize)
  {
    uint remaining;
    Telrilia.GFx.AS2.Value* value;
    uint excess;
    uint oldSize = (uint)(*(int*)((nint)self + 4));
    if (newSize < oldSize)
    {
      excess = oldSize - newSize;
      // excess + newSize equals oldSize, so the walk starts at the last live element and moves
      // backward through dpl. For example, shrinking from 10 to 3 tears down indexes 9 through 3.
      value = (Telrilia.GFx.AS2.Value*)(*(int*)self + (int)((excess + newSize) * 16u) - 16);
      if (0u < excess)
      {
        remaining = excess;
        do
        {
          dpl(value);
          value = (Telrilia.GFx.AS2.Value*)((nint)value - 16);
          remaining = remaining - 1u;
        }
        while (remaining > 0u);
      }
      // Storage is handed to dbu only when the new size falls below half the capacity. Shrinking
      // from 10 to 3 with capacity 16 calls dbu with 3, because 3 < 8.
      if (newSize < ((uint)(*(int*)((nint)self + 8)) >> 1))
      {
        dbu(self, pheapAddr, newSize);
      }
    }
    else if (newSize >= (uint)(*(int*)((nint)self + 8)))
    {
      // Growing to a size at or above the capacity reserves newSize plus a quarter of it. For
      // example, capacity 8 and newSize 9 requests 9 + 2 = 11, and a newSize from 0 to 3 adds
      // nothing extra.
      dbu(self, pheapAddr, (newSize >> 2) + newSize);
    }
    *(int*)((nint)self + 4) = (int)newSize;
  }

  // size_t capacity() const
  internal unsafe static uint GetVectorCapacity(std.StdVectorPointer* self)
  {
    // Capacity is the byte distance from begin to the capacity end at offset 8, divided by the
    // 4-byte element size.
    return (uint)((*(int*)((nint)self + 8) - *(int*)self) >> 2);
  }

  // size_t max_size() const
  internal unsafe static uint MaxVectorSize(std.StdVectorPointer* self)
  {
    // The limit is 0x3FFFFFFF elements, whose byte size at 4 bytes each (4294967292) still fits in
    // 32 bits.
    return 1073741823u;
  }

  internal unsafe static void NoOpVectorRange(std.StdVectorPointer* self, sbyte** _First, sbyte** _Last)
  {
  }

  // size_t _Grow(size_t _Count) const
  internal unsafe static uint CalculateGrowth(std.StdVectorPointer* self, uint _Count)
  {
    // The proposal is the capacity plus half of it, which is 1.5 times the capacity. For example,
    // capacity 10 proposes 15, and a request for 20 returns 20.
    uint grown;
    uint capacity = (uint)((*(int*)((nint)self + 8) - *(int*)self) >> 2);
    uint half = capacity >> 1;
    // If adding half would pass the maximum element count, the proposal becomes 0 and the
    // requested _Count is returned instead. Capacity 0 also leads to returning _Count.
    if (1073741823u - half < capacity)
    {
      grown = 0u;
    }
    else
    {
      grown = half + capacity;
    }
    uint result = grown;
    if (grown < _Count)
    {
      result = _Count;
    }
    return result;
  }

  /// <summary>
  /// The count is ignored, and the block is released with a single delete.
  /// </summary>
  internal unsafe static void DeallocateBlock(std.TriviallyCopyable* self, sbyte** _Ptr, uint count)
  {
    delete((void*)_Ptr);
  }

  /// <summary>
  /// A forward walk that passes each 16-byte slot to DestroyValue. A count of 0 touches nothing.
  /// </summary>
  internal unsafe static void DestroyValueRange(void* p, uint count)
  {
    uint remaining;
    byte* slot = (byte*)p;
    if (0u < count)
    {
      remaining = count;
      do
      {
        DestroyValue((void*)slot);
        slot = (byte*)((nint)slot + 16);
        remaining = remaining - 1u;
      }
      while (remaining > 0u);
    }
  }

  /// <summary>
  /// Only the element address is stored. _Pvector is not kept.
  /// </summary>
  internal unsafe static std.VectorIteratorAbf* InitIteratorFromPtr(std.VectorIteratorAbf* self, sbyte** _Parg, std._Container_base0* _Pvector)
  {
    *(int*)self = (int)_Parg;
    return self;
  }

  // operator !=
  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal unsafe static bool IteratorNotEquals(std.VectorIteratorBf* self, std.VectorIteratorBf* _Right)
  {
    // Compares the two stored addresses and returns true when they differ.
    return (byte)((byte)(*(int*)self == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
  }

  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal unsafe static bool IsSentinelAdj(Telrilia.GFx.AdjEntry* self)
  {
    // An entry is a sentinel when its first word equals −2.
    return (byte)(*(int*)self == -2 ? 1 : 0) != 0;
  }

  // constructor
  internal unsafe static Telrilia.TreeRefTl* InitTl(Telrilia.TreeRefTl* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  internal unsafe static Telrilia.RefHolderAed* ResetAed(Telrilia.RefHolderAed* self)
  {
    *(int*)self = 0;
    return self;
  }

  /// <summary>
  /// Reinterprets the holder as a MovieRefBase and passes it to dce.
  /// </summary>
  internal unsafe static void DisposeAed(Telrilia.RefHolderAed* self)
  {
    dce((Telrilia.MovieRefBase*)self);
  }

  // assignment operator
  [System.Runtime.CompilerServices.SpecialName]
  internal unsafe static Telrilia.RefCountedPtrYg* AssignYg(Telrilia.RefCountedPtrYg* self, Telrilia.RefCountedPtrYg* src)
  {
    // A nonzero source gets the same masked increment as IncrementRefCountMasked: add 1, then
    // clear bits 28 to 30. Its word is then copied into self.
    Telrilia.GFx.AS2.ActionObjectBase* target;
    uint source = (uint)(*(int*)src);
    if (source != 0u)
    {
      target = (Telrilia.GFx.AS2.ActionObjectBase*)source;
      *(int*)((nint)target + 12) = (*(int*)((nint)target + 12) + 1) & -1879048193;
    }
    *(int*)self = *(int*)src;
    return self;
  }

  // constructor
  internal unsafe static Telrilia.NativeBase* InitZf(Telrilia.NativeBase* self)
  {
    *(int*)self = 0;
    *(int*)((nint)self + 4) = 0;
    *(int*)((nint)self + 8) = 0;
    return self;
  }

  internal unsafe static sbyte** AllocateBlock(std.TriviallyCopyable* self, uint _Count)
  {
    // _Count and 0 are passed to ddh unchanged, and its result is returned.
    return ddh(_Count, 0);
  }

  internal unsafe static uint MaxAllocSize(std.TriviallyCopyable* self)
  {
    // The same 0x3FFFFFFF limit as MaxVectorSize.
    return 1073741823u;
  }

  /// <summary>
  /// Only the first byte of the 16-byte slot is written, set to zero, and a null pointer is
  /// skipped. ResizeNn and DestroyValueRange call this for each slot.
  /// </summary>
  internal unsafe static void DestroyValue(void* p)
  {
    Telrilia.GFx.AS2.Value* value = (Telrilia.GFx.AS2.Value*)p;
    bool done = false;
    try
    {
      if (p != null)
        *(sbyte*)p = 0;
      done = true;
    }
    finally
    {
      if (!done)
        delete((void*)value, p);
    }
  }

  internal unsafe static std.VectorIteratorBf* InitIterator(std.VectorIteratorBf* self, sbyte** _Parg, std._Container_base0* _Pvector)
  {
    *(int*)self = (int)_Parg;
    return self;
  }

  // operator ==
  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal unsafe static bool IteratorEquals(std.VectorIteratorBf* self, std.VectorIteratorBf* _Right)
  {
    // Iterators are equal when their stored addresses are equal.
    return (byte)(*(int*)self == *(int*)_Right ? 1 : 0) != 0;
  }

  internal unsafe static void ReleaseAek(Telrilia.RefCountedPtrAek* self)
  {
    // Passes a nonzero stored pointer to don.
    uint current = (uint)(*(int*)self);
    if (current != 0u)
    {
      don(current);
    }
  }
}
