/*
 * Helper routines that work on raw memory blocks at fixed byte offsets. They allocate arrays of
 * 4-, 36-, 48-, 56- and 64-byte elements with overflow checks, build and splice circular doubly
 * linked lists, keep bucket bookkeeping for a hashed table, and zero or copy small headers. The
 * XML routines keep an XmlReader and an XmlSchemaValidator reachable through GCHandle values
 * stored as 32-bit ints inside an XmlReaderProxyImpl block: grg or grd allocate a handle, grc
 * replaces its target, and grb or grf read it back. gqq needs the reader handle at offset 4 and
 * the validator handle at offset 96 to exist already, because it takes the reader's NameTable and
 * writes the new validator through the existing handle. gqi then moves the reader one node per
 * call and passes element, end-element and text nodes to their handlers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;
using System.Xml.Schema;
using av = global::alib.runtime;
using g = global::System.Collections;
using gy = global::System.Xml;

internal partial class Module1
{
    /// <summary>
    /// Identity accessor: returns the pointer it is given, unchanged.
    /// </summary>
    internal static unsafe std.akd* gph(std.akd* _Ptr)
    {
      return _Ptr;
    }

    internal static unsafe void gpi(std.akc* __unnamed000, std.akd* _Ptr)
    {
        // The word at offset 4 is handed to gpy only when it is nonzero, so a block whose word is
        // still 0 passes through without a gpy call.
        uint num = (uint) *(int*) ((IntPtr) _Ptr + 4);
        if (num != 0U)
        {
            gpy(num);
        }
    }

    internal static unsafe void *gpk(std.akd* a, uint A_0)
    {
        uint num = (uint) *(int*) ((IntPtr) a + 4);
        if (num != 0U)
        {
            gpy(num);
        }
        // Bit 0 of A_0 decides whether the 8-byte block itself is released after gpy; with A_0 = 0
        // only the word at offset 4 is handled and the memory stays allocated.
        if ((A_0 & 1) != 0)
        {
            delete((void *)a, 8);
        }
        return (void *)a;
    }

    internal static unsafe void gpm(std.akd* a)
    {
        // Same nonzero test on the word at offset 4 as gpi, without the unused first parameter.
        uint num = (uint) *(int*) ((IntPtr) a + 4);
        if (num != 0U)
        {
            gpy(num);
        }
    }

    internal static unsafe void gpn(std.akj* a)
    {
        // Same release pattern as gpm, applied to a std.akj block.
        uint num = (uint) *(int*) ((IntPtr) a + 4);
        if (num != 0U)
        {
            gpy(num);
        }
    }

    internal static uint gpq()
    {
      // Returns a value with all 32 bits set.
      return 4294967295U;
    }

    [return: MarshalAs(UnmanagedType.U2)]
    internal static unsafe char gpr(ushort* _Meta)
    {
      return (char) *(ushort *) _Meta;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool gps(ushort* _Left, ushort* _Right)
    {
      // Compares the two 16-bit values; true only when they are bit-for-bit equal.
      return (uint)(byte) (*(ushort *) _Left == *(ushort *) _Right ? 1 : 0) != 0U;
    }

    internal static unsafe ushort gpt(char* _Ch)
    {
      return (ushort) *(char *) _Ch;
    }

    internal static ushort gpu()
    {
      // Returns 0xFFFF, the 16-bit counterpart of gpq's all-bits value.
      return ushort.MaxValue;
    }

    internal static unsafe void* gpw(std.locale* a, uint A_0)
    {
        // gaf runs first, and only then is the 8-byte block freed when bit 0 of A_0 is set, so gaf
        // never sees freed memory.
        gaf(a);
        if ((A_0 & 1) != 0)
        {
            delete((void *)a, 8);
        }
        return (void *)a;
    }

    /// <summary>
    /// Placement form: no memory is allocated, and the caller's address comes back unchanged.
    /// </summary>
    internal static unsafe void* @new(uint __unnamed000, void* _Where, av.__clr_placement_new_t __unnamed002)
    {
      return _Where;
    }

    internal static unsafe std.agj* gpz(FormatCheck.Schema.SaxErrMsgGenerator* a)
    {
      // Returns an interior pointer 8 bytes into the SaxErrMsgGenerator block; nothing is copied.
      return (std.agj*) ((IntPtr) a + 8);
    }

    internal static unsafe std.ht* gqd(FormatCheck.Schema.LocalizationProvider* a)
    {
      // Interior pointer 16 bytes into the LocalizationProvider block.
      return (std.ht*) ((IntPtr) a + 16);
    }

    internal static unsafe std.agj* gqe(FormatCheck.Managed.XmlReaderProxyImpl* a)
    {
      // Interior pointer 20 bytes into the XmlReaderProxyImpl block.
      return (std.agj*) ((IntPtr) a + 20);
    }

    internal static unsafe NodeCountGuard* gqg(NodeCountGuard* a)
    {
      // Calls grh on the guard and then returns the same pointer so the call can be chained.
      grh((std.agn*) a);
      return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool gqi(FormatCheck.Managed.XmlReaderProxyImpl* a)
    {
        // The int at offset 104 acts as a cutoff: once it reaches 101 or more, no further node is
        // read and false is returned. While it is 100 or less, reading continues.
        if ((uint) *(int*) ((IntPtr) a + 104) >= 101U)
            return false;
        FormatCheck.Managed.XmlReaderProxyImpl* managedXmlReader = (FormatCheck.Managed.XmlReaderProxyImpl*) ((IntPtr) a + 4);
        // The reader is reached through the GCHandle stored at offset 4; false is returned when
        // the reader has no further node.
        if (!grf((agv*) managedXmlReader).Read())
            return false;
        // Only Element, EndElement and Text nodes are dispatched. Every other node type, such as
        // whitespace or comments, is read and skipped, and true is still returned.
        switch (grf((agv*) managedXmlReader).NodeType)
        {
          case System.Xml.XmlNodeType.Element:
            gql(a);
            break;
          case System.Xml.XmlNodeType.EndElement:
            gqm(a);
            break;
          case System.Xml.XmlNodeType.Text:
            gqn(a);
            break;
        }
        return true;
    }

    internal static unsafe void gql(FormatCheck.Managed.XmlReaderProxyImpl* a)
    {
      // IsEmptyElement is read before gqj and gqk run, so the value belongs to the element that
      // was just read.
      int num = grf((agv*) ((IntPtr) a + 4)).IsEmptyElement ? 1 : 0;
      gqj(a);
      gqk(a);
      // An empty element such as <a/> produces no separate EndElement node from XmlReader, so for
      // that case the end-element handler gqm is called here directly.
      if (num == 0)
        return;
      gqm(a);
    }

    /// <summary>
    /// Passed to XmlSchema.Read as its validation callback. Because a handler is supplied, problems
    /// met while the schema is read are delivered here rather than thrown, and this body does
    /// nothing with them.
    /// </summary>
    internal static void gqo(object sender, ValidationEventArgs e)
    {
    }

    internal static unsafe gy::XmlReader gqp(std.ih* stlStream)
    {
      // Default settings are used, so the reader does no schema validation of its own; gqq sets up
      // validation separately.
      XmlReaderSettings settings = new XmlReaderSettings();
      // The stream object wraps stlStream, so XmlReader pulls its bytes through
      // FormatCheck.ManagedStream.
      return XmlReader.Create((Stream) new FormatCheck.ManagedStream(stlStream), settings);
    }

    internal static unsafe gy::XmlReader gqp(std.fq* pathToFile)
    {
      // The reader is created from whatever llx returns for the given path.
      return XmlReader.Create(llx(pathToFile));
    }

    internal static unsafe void gqq(FormatCheck.Managed.XmlReaderProxyImpl* a, std.fq* schemaPath)
    {
      XmlSchemaSet schema = new XmlSchemaSet();
      // The schema is read with its own reader, separate from the document reader at offset 4.
      XmlSchema schema1 = XmlSchema.Read(XmlReader.Create(llx(schemaPath)), new ValidationEventHandler(Module1.gqo));
      schema.Add(schema1);
      FormatCheck.Managed.XmlReaderProxyImpl* managedXmlReader = (FormatCheck.Managed.XmlReaderProxyImpl*) ((IntPtr) a + 4);
      // The namespace manager and the validator share the document reader's NameTable, so the
      // names they compare are atomized in the same table.
      XmlNamespaceManager nsManager = new XmlNamespaceManager(grf((agv*) managedXmlReader).NameTable);
      FormatCheck.Managed.XmlReaderProxyImpl* validatorHandle = (FormatCheck.Managed.XmlReaderProxyImpl*) ((IntPtr) a + 96);
      // grc stores the validator in the handle at offset 96. That handle must already have been
      // allocated, for example by grd, because grc only replaces its target.
      grc((agt*) validatorHandle, new XmlSchemaValidator(grf((agv*) managedXmlReader).NameTable, schema, (IXmlNamespaceResolver) nsManager, XmlSchemaValidationFlags.None));
      XmlSchemaValidator schemaValidator = grb((agt*) validatorHandle);
      ValidationEventHandler eventHandler = new ValidationEventHandler(new FormatCheck.Managed.ManagedErrorHandlerContainer(a).SchemaValidationEventHandler);
      // The error handler comes from a ManagedErrorHandlerContainer bound to this proxy block and
      // is attached before Initialize, so events raised from then on reach it.
      schemaValidator.ValidationEventHandler += eventHandler;
      // XmlSchemaValidator has to be initialized before any validate call, which makes this the
      // last setup step.
      grb((agt*) validatorHandle).Initialize();
    }

    internal static unsafe std.aiq* gqr(std.ags* a, std.alm* b)
    {
      // The first word of a is handed to gtg together with b, and the result is moved 8 bytes
      // forward, past its first two words.
      int num = *(int*) a;
      return (std.aiq*) ((IntPtr) gtg(a, num, b) + 8);
    }

    internal static unsafe void gqu(std.ala* a)
    {
      // The same address is passed under two pointer types.
      gti((std.ame*) a, (std.amf*) a);
    }

    internal static unsafe void gqx(std.alz* a)
    {
      grt(a);
    }

    internal static unsafe void gqy(std.iq* a)
    {
      gru(a);
    }

    internal static unsafe uint gqz(std.ags* a)
    {
      // Returns the second word, the one that gra sets to 0.
      return (uint) *(int*) ((IntPtr) a + 4);
    }

    internal static unsafe std.ags* gra(std.ags* a)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      grw(a);
      return a;
    }

    [SecuritySafeCritical]
    internal static unsafe XmlSchemaValidator grb(agt* a)
    {
      // The first word holds a GCHandle stored as a 32-bit int; the target is cast back to
      // XmlSchemaValidator.
      IntPtr pointer = new IntPtr(*(int*) a);
      GCHandle gchandle = (GCHandle) pointer;
      return (XmlSchemaValidator) gchandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe agt* grc(agt* a, XmlSchemaValidator t)
    {
      // Only the target of an existing handle is replaced, so a zero word in a would not resolve
      // to a valid GCHandle.
      IntPtr pointer = new IntPtr(*(int*) a);
      GCHandle gchandle = (GCHandle) pointer;
      gchandle.Target = (object) t;
      return a;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe agt* grd(agt* a)
    {
      // The handle is allocated with a null target, so that grc can fill it in later. The handle
      // value is stored truncated to 32 bits in the first word.
      IntPtr pointer = (IntPtr) GCHandle.Alloc((object) null);
      *(int*) a = (int) pointer.ToPointer();
      return a;
    }

    internal static unsafe FormatCheck.Schema.LocalizationProvider* gre(std.agu* a)
    {
      // Reads the first word as a LocalizationProvider address.
      return (FormatCheck.Schema.LocalizationProvider*) *(int*) a;
    }

    [SecuritySafeCritical]
    internal static unsafe gy::XmlReader grf(agv* a)
    {
      // Resolves the XmlReader stored by grg; every reader access in gqi, gql and gqq goes through
      // this.
      IntPtr pointer = new IntPtr(*(int*) a);
      GCHandle gchandle = (GCHandle) pointer;
      return (gy::XmlReader) gchandle.Target;
    }

    internal static unsafe agv* grg(agv* a, gy::XmlReader t)
    {
      // A new handle is allocated for the reader and kept in the first word. Each call allocates a
      // new handle, and no call here frees one.
      IntPtr pointer = (IntPtr) GCHandle.Alloc((object) t);
      *(int*) a = (int) pointer.ToPointer();
      return a;
    }

    internal static unsafe std.ama* grk(std.ama* a)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      return a;
    }

    internal static unsafe void grl(std.amb* a)
    {
      // grq is called only when the first word is nonzero.
      uint num = (uint) *(int*) a;
      if (num != 0U)
      {
        grq(num);
      }
    }

    /// <summary>
    /// The helpers from here through grp only reinterpret the pointer; the address is returned
    /// unchanged.
    /// </summary>
    internal static unsafe std.ame* grm(std.ala* a)
    {
      return (std.ame*) a;
    }

    internal static unsafe std.amf* grn(std.ala* a)
    {
      return (std.amf*) a;
    }

    internal static unsafe std.amf* luf(std.ala* a)
    {
      return (std.amf*) a;
    }

    internal static unsafe std.amf* gro(std.amf* a, std.amf* _Al)
    {
      return a;
    }

    internal static unsafe std.amh* grp(std.alv* a)
    {
      return (std.amh*) a;
    }

    internal static unsafe std.amh* lug(std.alv* a)
    {
      return (std.amh*) a;
    }

    internal static unsafe void grr(std.alv* a, uint _Newcapacity)
    {
      // Room for _Newcapacity elements of 48 bytes each is obtained from gse.
      FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* abortNodePtr = gse((std.amh*) a, _Newcapacity);
      *(int*) a = (int) abortNodePtr;
      *(int*) ((IntPtr) a + 4) = (int) abortNodePtr;
      *(int*) ((IntPtr) a + 8) = (int) _Newcapacity * 48 + (int) abortNodePtr;
    }

    internal static unsafe std.amh* grs(std.amh* a, std.amh* _Al)
    {
      return a;
    }

    internal static unsafe std.amm* grv(std.amm* a, std.amm* _Al)
    {
      return a;
    }

    internal static unsafe void grw(std.ags* a)
    {
      // One 64-byte block is allocated, and its first two words point back at itself, forming a
      // ring with no other members. Its address becomes the first word of a.
      std.aig* nodePtr = gsk((std.ahn*) a, 1U);
      *(int*) nodePtr = (int) nodePtr;
      *(int*) ((IntPtr) nodePtr + 4) = (int) nodePtr;
      *(int*) a = (int) nodePtr;
    }

    internal static unsafe std.amo* gry(std.amo* a)
    {
      *(float*) a = 0.0f;
      return a;
    }

    internal static unsafe std.amp* grz(std.amp* a)
    {
      return a;
    }

    internal static unsafe void gsa(std.ht* a, std.ht* _Right, std.dn __unnamed001)
    {
      // The character count is taken from offset 16 and the capacity from offset 20. With a
      // capacity of 8 or more the characters are reached through the pointer in the first word;
      // below 8 they sit inline at the start of the block. For example, a capacity of 7 reads
      // inline and a capacity of 15 reads through the pointer.
      uint num = (uint) *(int*) ((IntPtr) _Right + 16);
      char* psrc = (char*) _Right;
      if (8U <= (uint) *(int*) ((IntPtr) _Right + 20))
      {
        psrc = (char*) *(int*) _Right;
      }
      // hhr receives the resolved character address and the count from _Right; the std.dn argument
      // is not used.
      hhr(a, psrc, num);
    }

    internal static unsafe std.amf* gsb(std.amw* a)
    {
      return (std.amf*) a;
    }

    internal static unsafe std.amf* luh(std.amw* a)
    {
      return (std.amf*) a;
    }

    internal static unsafe std.amh* gsc(std.amz* a)
    {
      return (std.amh*) a;
    }

    internal static unsafe std.amh* lui(std.amz* a)
    {
      return (std.amh*) a;
    }

    internal static unsafe void gsd(std.alv* a, FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _First, FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _Last)
    {
      FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _First1 = _First;
      // An empty range returns at once without calling hak.
      if (_First == _Last)
        return;
      do
      {
        // hak runs on each 48-byte element in turn. _Last must be reachable from _First in 48-byte
        // steps, or the loop will not stop at it.
        hak(_First1, 0U);
        _First1 = (FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode*) ((IntPtr) _First1 + 48);
      }
      while (_First1 != _Last);
    }

    internal static unsafe FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* gse(std.amh* a, uint _Count)
    {
      // 89478485 is the largest count whose size in bytes, count * 48, still fits in 32 bits. For
      // example, 89478486 * 48 = 4294967328 would wrap around, so larger counts go to fpv before
      // the multiply.
      if (_Count > 89478485U)
      {
        fpv();
      }
      uint _Bytes = _Count * 48U;
      void* voidPointer;
      // Requests of 4096 bytes or more go through fpw; smaller ones use @new, and a zero-byte
      // request returns null without allocating. The allocators below follow the same split.
      if (_Bytes >= 4096U)
      {
        voidPointer = fpw(_Bytes);
      }
      else
      {
        voidPointer = _Bytes != 0U ? @new(_Bytes) : null;
      }
      return (FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode*) voidPointer;
    }

    internal static unsafe std.anc* gsg(std.anb* a)
    {
      return (std.anc*) a;
    }

    internal static unsafe uint gsh(std.alz* a)
    {
      // The distance in bytes between the second and first words, divided by 4, gives a count of
      // 4-byte slots: 0x1000 and 0x1010 give 4.
      return (uint) (*(int*) ((IntPtr) a + 4) - *(int*) a >> 2);
    }

    internal static unsafe std.amm* gsj(std.iq* a)
    {
      return (std.amm*) a;
    }

    internal static unsafe std.aig* gsk(std.ahn* a, uint _Count)
    {
      // 67108863 is the largest count for which count * 64 fits in 32 bits; gvf and gwc return the
      // same cap.
      if (_Count > 67108863U)
      {
        fpv();
      }
      uint _Bytes = _Count * 64U;
      void* voidPointer;
      if (_Bytes >= 4096U)
      {
        voidPointer = fpw(_Bytes);
      }
      else
      {
        voidPointer = _Bytes != 0U ? @new(_Bytes) : null;
      }
      return (std.aig*) voidPointer;
    }

    internal static unsafe float* gsm(std.agq* a)
    {
      return (float*) a;
    }

    internal static unsafe std.ahq* gsn(std.agx* a, std.ahq* b)
    {
      *(int*) b = *(int*) a;
      return b;
    }

    internal static unsafe std.agx* gso(std.agx* a, std.amp* _Al)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      gsu(a);
      return a;
    }

    internal static unsafe std.ahq* gsq(std.ahq* a, std.aih* A_0, std.aku* A_1)
    {
      *(int*) a = (int) A_0;
      return a;
    }

    internal static unsafe std.anf* gsr(std.anf* a, std.aih* _Pnode, std.aku* _Plist)
    {
      *(int*) a = (int) _Pnode;
      return a;
    }

    internal static unsafe std.amm* gss(std.ani* a)
    {
      return (std.amm*) a;
    }

    internal static unsafe std.ahq* gst(std.ahp* a, uint _Count)
    {
      // 1073741823 is the largest count for which count * 4 fits in 32 bits.
      if (_Count > 1073741823U)
      {
        fpv();
      }
      uint _Bytes = _Count * 4U;
      void* voidPointer;
      if (_Bytes >= 4096U)
      {
        voidPointer = fpw(_Bytes);
      }
      else
      {
        voidPointer = _Bytes != 0U ? @new(_Bytes) : null;
      }
      return (std.ahq*) voidPointer;
    }

    internal static unsafe void gsu(std.agx* a)
    {
      // A single 36-byte block from gsw is linked to itself and stored in a, in the same way grw
      // does with 64-byte blocks.
      std.aih* _Pnode = gsw((std.ahr*) a, 1U);
      *(int*) _Pnode = (int) _Pnode;
      *(int*) ((IntPtr) _Pnode + 4) = (int) _Pnode;
      *(int*) a = (int) _Pnode;
    }

    internal static unsafe float* gsv(std.amo* a)
    {
      return (float*) a;
    }

    internal static unsafe std.aih* gsw(std.ahr* a, uint _Count)
    {
      // 119304647 is the largest count for which count * 36 fits in 32 bits; gwi and gxf return
      // the same cap.
      if (_Count > 119304647U)
      {
        fpv();
      }
      uint _Bytes = _Count * 36U;
      void* voidPointer;
      if (_Bytes >= 4096U)
      {
        voidPointer = fpw(_Bytes);
      }
      else
      {
        voidPointer = _Bytes != 0U ? @new(_Bytes) : null;
      }
      return (std.aih*) voidPointer;
    }

    internal static unsafe FormatCheck.Schema.SaxErrInfo* gsz(
      FormatCheck.Schema.SaxErrInfo* _Arg)
    {
      return _Arg;
    }

    internal static unsafe FormatCheck.Schema.SaxErrInfo* gtb(
      FormatCheck.Schema.SaxErrInfo* a,
      FormatCheck.Schema.SaxErrInfo* A_0)
    {
      *(sbyte*) a = *(sbyte*) A_0;
      FormatCheck.Schema.SaxErrInfo* paramsPtr = (FormatCheck.Schema.SaxErrInfo*) ((IntPtr) a + 4);
      gwh((std.aja*) paramsPtr, (std.aja*) ((IntPtr) A_0 + 4));
      return a;
    }

    internal static unsafe std.alm* gtf(std.alm* _Arg)
    {
      return _Arg;
    }

    internal static unsafe FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* gtj(
      FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _Ptr)
    {
      return _Ptr;
    }

    internal static unsafe std.amz* gtk(std.amz* a, std._One_then_variadic_args_t __unnamed000, std.amh* _Val1)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      *(int*) ((IntPtr) a + 8) = 0;
      return a;
    }

    internal static unsafe FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* gtl(
      std.alv* a,
      FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _First,
      FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _Last,
      FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _Dest)
    {
      // Forwards to gyo, with a passed as the std.amh context.
      return gyo(_First, _Last, _Dest, (std.amh*) a);
    }

    internal static unsafe std.aib* gto(std.aib* a, std._Zero_then_variadic_args_t __unnamed000)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      return a;
    }

    internal static unsafe FormatCheck.Schema.SaxErrParamsKeys* gtq(FormatCheck.Schema.SaxErrParamsKeys* _Arg)
    {
      return _Arg;
    }

    internal static unsafe std.ht* gts(std.ht* _Val)
    {
      return _Val;
    }

    internal static unsafe std.ame* gtt(std.ame* _Val)
    {
      return _Val;
    }

    /// <summary>
    /// The bodies here, in gua and in gum do nothing.
    /// </summary>
    internal static unsafe void gtu(std.alb* _First, std.alb* _Last)
    {
    }

    internal static unsafe void gtw(std.amm* _Al, std.it* _Ptr)
    {
      // 56 bytes matches the element size that gwt allocates.
      delete((void*) _Ptr, 56U);
    }

    internal static unsafe void gtx(std.aig** _Obj, std.aig** __unnamed001)
    {
      *(int*) _Obj = *(int*) __unnamed001;
    }

    internal static unsafe std.agw* gty(std.agw* a, std.amp* _Al)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      *(int*) ((IntPtr) a + 8) = 0;
      return a;
    }

    internal static unsafe std.ant* gtz(std.ant* a, std._Zero_then_variadic_args_t __unnamed000, std._Zero_then_variadic_args_t* __unnamed001, float* _Frac)
    {
      *(float*) a = *(float*) _Frac;
      return a;
    }

    internal static unsafe void gua(std.qn* _Left, std.qn* _Right)
    {
    }

    internal static unsafe void gub(FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _First, FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode* _Last, std.amh* _Al)
    {
      if (_First == _Last)
        return;
      do
      {
        // Same 48-byte stepping as gsd, without the container argument.
        hak(_First, 0U);
        _First = (FormatCheck.FormatCheckParams.SAXParserSettings.AbortNode*) ((IntPtr) _First + 48);
      }
      while (_First != _Last);
    }

    /// <summary>
    /// The byte count for 48-byte elements is computed with the same overflow cap as gse but
    /// nothing is allocated; gud and guj do the same for 64- and 36-byte elements.
    /// </summary>
    internal static uint guc(uint _Count)
    {
      if (_Count > 89478485U)
      {
        fpv();
      }
      return _Count * 48U;
    }

    internal static uint gud(uint _Count)
    {
      if (_Count > 67108863U)
      {
        fpv();
      }
      return _Count * 64U;
    }

    internal static unsafe std.ahq* guf(std.ahq** _It)
    {
      return (std.ahq*) *(int*) _It;
    }

    internal static unsafe std.aic* guh(std.aic* a, std._One_then_variadic_args_t __unnamed000, std.amp* _Val1)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      return a;
    }

    internal static unsafe void gui(std.aih** _Obj, std.aih** __unnamed001)
    {
      *(int*) _Obj = *(int*) __unnamed001;
    }

    internal static uint guj(uint _Count)
    {
      if (_Count > 119304647U)
      {
        fpv();
      }
      return _Count * 36U;
    }

    internal static unsafe std.ahq* gul(std.anz* a)
    {
      // The second word is copied into the first word, and that value is returned.
      int num = *(int*) ((IntPtr) a + 4);
      *(int*) a = num;
      return (std.ahq*) num;
    }

    internal static unsafe void gum(std.anz* a)
    {
    }

    internal static unsafe std.anz* gun(std.anz* a, std.ahq* _Dest)
    {
      *(int*) a = (int) _Dest;
      *(int*) ((IntPtr) a + 4) = (int) _Dest;
      return a;
    }

    internal static unsafe void guo(std.aob* a)
    {
      // gti is called only when the second word is nonzero, and it receives that word together
      // with the first.
      uint num = (uint) *(int*) ((IntPtr) a + 4);
      if (num != 0U)
      {
        gti(num, *(int*) a);
      }
    }

    internal static unsafe void gup(std.aob* a)
    {
      *(int*) ((IntPtr) a + 4) = 0;
    }

    internal static unsafe std.ajz* guu(std.aoh* a)
    {
      // The pointer at offset 4 is returned and its slot is cleared. After this, gvv on the same
      // block finds 0 there and frees nothing.
      int num = *(int*) ((IntPtr) a + 4);
      *(int*) ((IntPtr) a + 4) = 0;
      return (std.ajz*) num;
    }

    internal static unsafe FormatCheck.Schema.SaxErrParamsKeys* guv(FormatCheck.Schema.SaxErrParamsKeys* _Val, g.dw* __unnamed001)
    {
      return _Val;
    }

    internal static unsafe std.aou* gux(std.ala* a, std.aou* b)
    {
      return b;
    }

    internal static unsafe std.aov* guy(std.aov* a)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      *(int*) ((IntPtr) a + 8) = 0;
      return a;
    }

    internal static unsafe std.alb* gvb(std.iq* a, std.alb* b)
    {
      *(int*) b = *(int*) a;
      return b;
    }

    internal static unsafe std.iq* gvc(std.iq* a, std.aow* _Al)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      gwb(a);
      return a;
    }

    internal static unsafe std.akv* gve(std.akv* a)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      return a;
    }

    internal static unsafe uint gvf(std.ags* a)
    {
      return 67108863U;
    }

    internal static unsafe std.ahn* gvg(std.ahn* a)
    {
      return a;
    }

    internal static unsafe std.aku* gvh(std.aku* a)
    {
      *(int*) a = 0;
      *(int*) ((IntPtr) a + 4) = 0;
      return a;
    }

    internal static unsafe std.aix* gvj(std.aix* a, std.aix* __unnamed001)
    {
      gwh((std.aja*) a, (std.aja*) __unnamed001);
      return a;
    }

    internal static unsafe void gvk(std.aja* a)
    {
      // The target passed to gwe is one more than the count held at offset 8.
      uint _Desired_buckets = (uint) (*(int*) ((IntPtr) a + 8) + 1);
      gwd(a, gwe(a, _Desired_buckets));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool gvl(std.aja* a)
    {
      float num1 = *(float*) a;
      // The count at offset 8 plus one is divided by the bucket count at offset 28 and compared
      // with the float at offset 0. For example, a limit of 1.0 with 8 entries and 8 buckets gives
      // 9 / 8 = 1.125, so the result is true. gvk uses the same "count + 1".
      double num2 = (double) (float) (uint) (*(int*) ((IntPtr) a + 8) + 1) / (double) (float) (uint) *(int*) ((IntPtr) a + 28);
      return (byte) ((double) num1 < num2 ? 1 : 0) != (byte) 0;
    }

    internal static unsafe std.ajz* gvn(
      std.aja* a,
      uint _Hashval,
      std.ajz* _Insert_before,
      std.ajz* _Newnode)
    {
      // Nodes keep their next pointer in word 0 and their previous pointer in word 1. _Newnode is
      // linked between _Insert_before's old predecessor and _Insert_before, and the count at
      // offset 8 goes up by one.
      std.ajz* nodePtr = (std.ajz*) *(int*) ((IntPtr) _Insert_before + 4);
      *(int*) ((IntPtr) a + 8) = *(int*) ((IntPtr) a + 8) + 1;
      *(int*) _Newnode = (int) _Insert_before;
      *(int*) ((IntPtr) _Newnode + 4) = (int) nodePtr;
      *(int*) nodePtr = (int) _Newnode;
      *(int*) ((IntPtr) _Insert_before + 4) = (int) _Newnode;
      std.ajr* buckets = (std.ajr*) *(int*) ((IntPtr) a + 12);
      // The bucket index is the hash masked by the word at offset 24, and each bucket takes 8
      // bytes, a first and a last pointer. For example, mask 7 and hash 0x2D give index 5, which
      // is byte offset 40.
      std.ajr* bucket = (std.ajr*) ((IntPtr) buckets + (*(int*) ((IntPtr) a + 24) & (int) _Hashval) * 8);
      uint first = (uint) *(int*) bucket;
      // When a bucket's first pointer equals the list head stored at offset 4, the bucket is
      // empty, and the new node becomes both its first and its last entry.
      if ((int) first == *(int*) ((IntPtr) a + 4))
      {
        *(int*) bucket = (int) _Newnode;
        *(int*) ((IntPtr) bucket + 4) = (int) _Newnode;
      }
      else if (first == (uint) _Insert_before)
      {
        *(int*) bucket = (int) _Newnode;
      }
      else if ((uint) *(int*) ((IntPtr) bucket + 4) == (uint) nodePtr)
      {
        *(int*) ((IntPtr) bucket + 4) = (int) _Newnode;
      }
      return _Newnode;
    }

    internal static unsafe std.aox* gvo(std.ajj* a, std.aox* _Result, std.ajz* _Where)
    {
      *(int*) _Result = (int) _Where;
      return _Result;
    }

    internal static unsafe std.ajd* gvp(std.ajd* a)
    {
      *(sbyte*) ((IntPtr) a + 16) = (sbyte) 0;
      return a;
    }

    internal static unsafe std.aje* gvq(std.aje* a)
    {
      *(sbyte*) ((IntPtr) a + 16) = (sbyte) 0;
      return a;
    }

    internal static unsafe std.alb* gvr(std.alb* a, std.it* A_0, std.iu* A_1)
    {
      *(int*) a = (int) A_0;
      return a;
    }

    internal static unsafe std.aox* gvs(std.aox* a, std.ajz* A_0, std.ako* A_1)
    {
      *(int*) a = (int) A_0;
      return a;
    }

    internal static unsafe std.apa* gvt(std.apa* a, std.ajz* A_0, std.ako* A_1)
    {
      *(int*) a = (int) A_0;
      return a;
    }

    internal static unsafe void gvu(std.apb* a)
    {
      // The 64-byte block at offset 4 is freed when present, which matches gsk's element size.
      uint num = (uint) *(int*) ((IntPtr) a + 4);
      if (num != 0U)
      {
        delete((void*) num, 64U);
      }
    }

    internal static unsafe void gvv(std.aoh* a)
    {
      // The 36-byte block at offset 4 is freed when present, which matches gsw. guu clears this
      // slot to keep the block from being freed.
      uint num = (uint) *(int*) ((IntPtr) a + 4);
      if (num != 0U)
      {
        delete((void*) num, 36U);
      }
    }

    internal static unsafe std.iv* gvw(std.iv* a, std.it* _Pnode, std.iu* _Plist)
    {
      *(int*) a = (int) _Pnode;
      return a;
    }

    internal static unsafe std.ajg* gvx(std.ajg* a)
    {
      *(sbyte*) ((IntPtr) a + 16) = (sbyte) 0;
      return a;
    }

    internal static unsafe std.apc* gvy(
      std.apc* a,
      std.ajz* _Pnode,
      std.ako* _Plist)
    {
      *(int*) a = (int) _Pnode;
      return a;
    }

    internal static unsafe std.aou* gvz(std.ala* a)
    {
      return (std.aou*) a;
    }

    internal static unsafe std.alb* gwa(std.anc* a, uint _Count)
    {
      if (_Count > 1073741823U)
      {
        fpv();
      }
      uint _Bytes = _Count * 4U;
      void* voidPointer;
      if (_Bytes >= 4096U)
      {
        voidPointer = fpw(_Bytes);
      }
      else
      {
        voidPointer = _Bytes != 0U ? @new(_Bytes) : null;
      }
      return (std.alb*) voidPointer;
    }

    internal static unsafe void gwb(std.iq* a)
    {
      // The same ring setup as gsu, using a 56-byte block from gwt.
      std.it* _Pnode = gwt((std.amm*) a, 1U);
      *(int*) _Pnode = (int) _Pnode;
      *(int*) ((IntPtr) _Pnode + 4) = (int) _Pnode;
      *(int*) a = (int) _Pnode;
    }

    internal static unsafe std.ahn* ltz(std.ags* a)
    {
      return (std.ahn*) a;
    }

    internal static unsafe uint gwc(std.ahn* __unnamed000)
    {
      return 67108863U;
    }

    internal static unsafe float gwf(std.aja* a)
    {
      return *(float*) a;
    }

    internal static unsafe uint gwg(std.aja* a)
    {
      return (uint) *(int*) ((IntPtr) a + 28);
    }

    internal static unsafe uint gwi(std.ajj* __unnamed000)
    {
      return 119304647U;
    }

    internal static unsafe void gwj(std.aja._Clear_guard* a)
    {
      // gxj is called on the stored target unless the first word is 0. gwk sets that word.
      uint num = (uint) *(int*) a;
      if (num != 0U)
      {
        gxj(num);
      }
    }

    internal static unsafe std.aja._Clear_guard* gwk(
      std.aja._Clear_guard* a,
      std.aja* _Target_)
    {
      *(int*) a = (int) _Target_;
      return a;
    }

    internal static unsafe std.akh* gwm(std.ajr* a)
    {
      // Skips the two link words at the start of the node and returns the address of the data that
      // follows; gwr does the same.
      return (std.akh*) (*(int*) a + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool gwn(std.apc* a, std.apc* _Right)
    {
      // True when the two stored node pointers differ; gwo returns the opposite.
      return (byte) ((byte) (*(int*) a == *(int*) _Right ? 1 : 0) == (byte) 0 ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool gwo(std.apc* a, std.apc* _Right)
    {
      return (byte) (*(int*) a == *(int*) _Right ? 1 : 0) != 0;
    }

    internal static unsafe std.akh* gwr(std.apc* a)
    {
      return (std.akh*) (*(int*) a + 8);
    }

    internal static unsafe std.aou* gws(std.apf* a)
    {
      return (std.aou*) a;
    }

    internal static unsafe std.it* gwt(std.amm* a, uint _Count)
    {
      // 76695844 is the largest count for which count * 56 fits in 32 bits.
      if (_Count > 76695844U)
      {
        fpv();
      }
      uint _Bytes = _Count * 56U;
      void* voidPointer;
      if (_Bytes >= 4096U)
      {
        voidPointer = fpw(_Bytes);
      }
      else
      {
        voidPointer = _Bytes != 0U ? @new(_Bytes) : null;
      }
      return (std.it*) voidPointer;
    }

    internal static unsafe std.ahn* lua(std.aib* a)
    {
      return (std.ahn*) a;
    }

    internal static unsafe void gwv(std.apg* a, std.apg* _Right)
    {
      // Swaps all three words between the two blocks, one pair at a time.
      int first = *(int*) a;
      *(int*) a = *(int*) _Right;
      *(int*) _Right = first;
      int num = *(int*) ((IntPtr) a + 4);
      *(int*) ((IntPtr) a + 4) = *(int*) ((IntPtr) _Right + 4);
      *(int*) ((IntPtr) _Right + 4) = num;
      int last = *(int*) ((IntPtr) a + 8);
      *(int*) ((IntPtr) a + 8) = *(int*) ((IntPtr) _Right + 8);
      *(int*) ((IntPtr) _Right + 8) = last;
    }

    internal static unsafe uint gwx(std.aji* __unnamed000)
    {
      return 1073741823U;
    }

    internal static unsafe float* gwy(std.aja* a)
    {
      return (float*) a;
    }

    internal static unsafe uint gwz(std.aja* a, uint _For_size)
    {
      float _Pars = *(float*) a;
      // Divides the requested size by the float at offset 0 and rounds up: size 10 with 0.75 gives
      // 13.33, which becomes 14.
      return (uint) (float) Math.Ceiling((double) (float) ((double) (float) (double) _For_size / (double) _Pars));
    }

    internal static unsafe uint gxa(std.aja* a, FormatCheck.Schema.SaxErrParamsKeys* _Keyval)
    {
      uint num = hdq(_Keyval);
      // The hash from hdq is masked with the word at offset 24, the same mask that gvn uses to
      // pick a bucket.
      return (uint) *(int*) ((IntPtr) a + 24) & num;
    }

    internal static unsafe std.ajr* gxb(std.aja* a, std.ajr* b)
    {
      *(int*) b = *(int*) ((IntPtr) a + 4);
      return b;
    }

    internal static unsafe std.ajz* gxd(
      std.ajz* _Before,
      std.ajz* _First,
      std.ajz* _Last)
    {
      // Moves the nodes from _First up to, but not including, _Last so that they sit before
      // _Before. The three predecessors are saved first, because each next pointer is rewritten
      // before the previous pointers are rotated. _Last is returned.
      std.ajz* nodePtr1 = (std.ajz*) *(int*) ((IntPtr) _First + 4);
      *(int*) nodePtr1 = (int) _Last;
      std.ajz* nodePtr2 = (std.ajz*) *(int*) ((IntPtr) _Last + 4);
      *(int*) nodePtr2 = (int) _Before;
      std.ajz* nodePtr3 = (std.ajz*) *(int*) ((IntPtr) _Before + 4);
      *(int*) nodePtr3 = (int) _First;
      *(int*) ((IntPtr) _Before + 4) = (int) nodePtr2;
      *(int*) ((IntPtr) _Last + 4) = (int) nodePtr1;
      *(int*) ((IntPtr) _First + 4) = (int) nodePtr3;
      return _Last;
    }

    internal static unsafe std.ajs* luc(std.ajj* a)
    {
      return (std.ajs*) a;
    }

    internal static unsafe void gxe(std.ajj* a, std.ajj* _Right)
    {
      // Swaps the two words between a and _Right.
      int nodePtr = *(int*) a;
      *(int*) a = *(int*) _Right;
      *(int*) _Right = nodePtr;
      uint num = (uint) *(int*) ((IntPtr) a + 4);
      *(int*) ((IntPtr) a + 4) = *(int*) ((IntPtr) _Right + 4);
      *(int*) ((IntPtr) _Right + 4) = (int) num;
    }

    internal static unsafe uint gxf(std.ajs* __unnamed000)
    {
      return 119304647U;
    }

    internal static unsafe std.ajq* lub(std.ajp* a)
    {
      return (std.ajq*) a;
    }

    internal static unsafe uint gxh(std.ajq* __unnamed000)
    {
      return 1073741823U;
    }

    internal static unsafe std.ajr* gxi(std.ajq* a, uint _Count)
    {
      // The same 4-byte element allocator as gst and gwa.
      if (_Count > 1073741823U)
      {
        fpv();
      }
      uint _Bytes = _Count * 4U;
      void* voidPointer;
      if (_Bytes >= 4096U)
      {
        voidPointer = fpw(_Bytes);
      }
      else
      {
        voidPointer = _Bytes != 0U ? @new(_Bytes) : null;
      }
      return (std.ajr*) voidPointer;
    }

    internal static unsafe std.ajs* lud(std.ajv* a)
    {
      return (std.ajs*) a;
    }

    internal static unsafe std.ajr* gxk(std.ajj* a, std.ajr* b)
    {
      *(int*) b = *(int*) a;
      return b;
    }

    internal static unsafe float* gxm(std.apj* a)
    {
      return (float*) a;
    }

    internal static unsafe std.ajr* gxn(std.ajr* a, std.ajz* A_0, std.ako* A_1)
    {
      *(int*) a = (int) A_0;
      return a;
    }
}
