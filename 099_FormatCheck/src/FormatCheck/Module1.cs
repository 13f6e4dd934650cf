/*
 * Low-level helpers work on native-layout objects through raw pointers and 32-bit word offsets.
 * They cover placement-new overloads, byte-count checks, and an allocator split that sends
 * requests of 4096 bytes or more to the aligned path in ebw, smaller nonzero requests to the
 * one-argument @new, and zero to null. The string helpers all read one layout: word 4 holds the
 * length, word 5 the capacity, and word 0 holds a heap pointer only once the capacity reaches 8
 * wide chars or 16 bytes; below that the object's own bytes hold the characters. The array helpers
 * read three words per container (begin, next free slot, end of storage) over 24-byte elements.
 * Other methods test Win32 find-data records, wrap C stdio calls, and load an XML file.
 */
namespace FormatCheck
{
    partial class Module1
    {
        /// <summary>
        /// Placement form: returns _Where unchanged and ignores the size and the tag argument, so
        /// no memory is allocated here; the other tag overloads behave the same.
        /// </summary>
        internal static unsafe void* @new(uint __unnamed000, void* _Where, ac.__clr_placement_new_t __unnamed002)
        {
            return _Where;
        }

        internal static unsafe void* @new(uint _Size, void* _Where)
        {
            return _Where;
        }

        /// <summary>
        /// Forwards straight to __ExceptionPtrDestroy with no null check of its own.
        /// </summary>
        internal static unsafe void dwe(std.exception_ptr* a)
        {
            __ExceptionPtrDestroy(a);
        }

        /// <summary>
        /// Copies _Rhs into a through __ExceptionPtrCopy and returns a so the call can be used as
        /// an assignment expression.
        /// </summary>
        internal static unsafe std.exception_ptr* dwf(std.exception_ptr* a, std.exception_ptr* _Rhs)
        {
            __ExceptionPtrCopy(a, _Rhs);
            return a;
        }

        /// <summary>
        /// Fixed upper bound equal to int.MaxValue.
        /// </summary>
        internal static int dwh()
        {
            return 2147483647;
        }

        internal static unsafe void* dwi(uint _Bytes)
        {
            return @new(_Bytes);
        }

        internal static unsafe void dwk(std._Container_base0* a)
        {
        }

        internal static unsafe void dwl(std._Container_base0* a, std._Fake_allocator* A_0)
        {
        }

        /// <summary>
        /// Stores in the iterator's first word the first word of _Parent, or zero when there is no
        /// parent, so a null parent leaves a cleared link rather than a dereference.
        /// </summary>
        internal static unsafe void dwo(std._Iterator_base12* a, std._Container_base12* _Parent)
        {
            if (_Parent != null)
            {
                *((int*)a + 0) = *((int*)_Parent + 0);
            }
            else
            {
                *((int*)a + 0) = 0;
            }
        }

        /// <summary>
        /// Returns a untouched; both other arguments are unused.
        /// </summary>
        internal static unsafe std._Fake_proxy_ptr_impl* dwp(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1)
        {
            return a;
        }

        internal static unsafe void dwq(std._Fake_proxy_ptr_impl* a)
        {
        }

        internal static unsafe std.ei* dwr(std.ei* a, std.ei* A_0)
        {
            return a;
        }

        internal static unsafe boost.optional_ns.in_place_init_t* dxw(boost.optional_ns.in_place_init_t* a, boost.optional_ns.in_place_init_t.init_tag A_0)
        {
            return a;
        }

        internal static unsafe boost.optional_ns.in_place_init_if_t* dxx(boost.optional_ns.in_place_init_if_t* a, boost.optional_ns.in_place_init_if_t.init_tag A_0)
        {
            return a;
        }

        /// <summary>
        /// Copies the single 32-bit word from t_ into a.
        /// </summary>
        internal static unsafe boost.serialization.version_type* dxz(boost.serialization.version_type* a, boost.serialization.version_type* t_)
        {
            *((int*)a + 0) = *((int*)t_ + 0);
            return a;
        }

        /// <summary>
        /// Sets the guard's only byte to 1.
        /// </summary>
        internal static unsafe void dya(boost.multi_index.detail.scope_guard_impl_base* a)
        {
            *((sbyte*)a + 0) = 1;
        }

        /// <summary>
        /// Moves the byte state from other into a, then sets other's byte to 1; e.g. other=0
        /// becomes a=0, other=1, so only a keeps the earlier state.
        /// </summary>
        internal static unsafe boost.multi_index.detail.scope_guard_impl_base* dyb(boost.multi_index.detail.scope_guard_impl_base* a, boost.multi_index.detail.scope_guard_impl_base* other)
        {
            *((sbyte*)a + 0) = *((sbyte*)other + 0);
            *((sbyte*)other + 0) = 1;
            return a;
        }

        /// <summary>
        /// Same one-word copy as dxz, for a different record type.
        /// </summary>
        internal static unsafe boost.serialization.collection_size_type* dyc(boost.serialization.collection_size_type* a, boost.serialization.collection_size_type* t_)
        {
            *((int*)a + 0) = *((int*)t_ + 0);
            return a;
        }

        internal static unsafe boost.multi_index.detail.unbounded_helper* dyd(boost.multi_index.detail.unbounded_helper* a, boost.multi_index.detail.unbounded_helper* A_0)
        {
            return a;
        }

        /// <summary>
        /// Reinterprets the first word of a as a container pointer; zero gives null.
        /// </summary>
        internal static unsafe boost.exception_detail.error_info_container* dyf(boost.exception_detail.fp* a)
        {
            return (boost.exception_detail.error_info_container*)(*((int*)a + 0));
        }

        /// <summary>
        /// Reads x's stored word and lets dyt place it into a, so the copy goes through dyt rather
        /// than a plain word copy.
        /// </summary>
        internal static unsafe boost.exception_detail.fp* dyg(boost.exception_detail.fp* a, boost.exception_detail.fp* x)
        {
            int fp = *((int*)x + 0);
            dyt(a, fp);
            return a;
        }

        /// <summary>
        /// Clears the stored word to zero, the empty state that dyf turns into a null pointer.
        /// </summary>
        internal static unsafe boost.exception_detail.fp* dyi(boost.exception_detail.fp* a)
        {
            *((int*)a + 0) = 0;
            return a;
        }

        /// <summary>
        /// Clears one 64-bit field.
        /// </summary>
        internal static unsafe std.gt* dyn(std.gt* a)
        {
            *((long*)a + 0) = 0L;
            return a;
        }

        internal static unsafe void dyo(std.gw* a)
        {
        }

        internal static unsafe void dyp(std.gx* a)
        {
        }

        internal static unsafe void dyq(std.ha* a)
        {
        }

        internal static unsafe void dyr(std.hb* a)
        {
        }

        /// <summary>
        /// Pure pointer reinterpretation; no data is read.
        /// </summary>
        internal static unsafe std.hj* dyu(std.er* a)
        {
            return ((std.hj*)a);
        }

        /// <summary>
        /// Puts a wide string into its empty inline state: length 0, capacity 7 and a terminating
        /// zero char. With capacity 7, ecv's test 8 &lt;= capacity fails, so the object's own bytes
        /// serve as the buffer.
        /// </summary>
        internal static unsafe void dyw(std.er* a)
        {
            *((int*)a + 4) = 0;
            *((int*)a + 5) = 7;
            *((short*)a + 0) = 0;
        }

        internal static unsafe void dyy(std.ha._Bxty* a)
        {
        }

        /// <summary>
        /// Chooses the character buffer: capacity 8 or more means word 0 holds a heap pointer;
        /// otherwise the characters sit inside the object. E.g. capacity 7 returns a itself,
        /// capacity 20 returns the stored pointer.
        /// </summary>
        internal static unsafe char* dyz(std.ha* a)
        {
            int pchar = (int)a;
            if (8u <= *((int*)a + 5))
            {
                pchar = *((int*)a + 0);
            }
            return (char*)pchar;
        }

        internal static unsafe std.go* dza(std.ej* a)
        {
            return ((std.go*)a);
        }

        internal static unsafe std.go* irk(std.ej* a)
        {
            return ((std.go*)a);
        }

        /// <summary>
        /// Byte-string counterpart of dyw: length 0, inline capacity 15 and a zero first byte,
        /// which stays below the 16-byte threshold used by dzg and fci.
        /// </summary>
        internal static unsafe void dzc(std.ej* a)
        {
            *((int*)a + 4) = 0;
            *((int*)a + 5) = 15;
            *((sbyte*)a + 0) = 0;
        }

        internal static unsafe void dzf(std.hb._Bxty* a)
        {
        }

        /// <summary>
        /// Byte-string buffer choice: capacity 16 or more selects the heap pointer in word 0,
        /// otherwise the object's own address.
        /// </summary>
        internal static unsafe sbyte* dzg(std.hb* a)
        {
            int psbyte = (int)a;
            if (16u <= *((int*)a + 5))
            {
                psbyte = *((int*)a + 0);
            }
            return (sbyte*)psbyte;
        }

        internal static unsafe std.go* dzh(std.go* a, std.go* _Al)
        {
            return a;
        }

        /// <summary>
        /// Returns the pointer to the larger value; on a tie (3 vs 3) it returns _Left.
        /// </summary>
        internal static unsafe uint* dzl(uint* _Left, uint* _Right)
        {
            uint* _Right1;
            if (*_Left < *_Right)
            {
                _Right1 = _Right;
            }
            else
            {
                _Right1 = _Left;
            }
            return _Right1;
        }

        internal static unsafe std.hj* dzm(std.gw* a)
        {
            return ((std.hj*)a);
        }

        internal static unsafe std.hj* iri(std.er* a)
        {
            return ((std.hj*)a);
        }

        /// <summary>
        /// True when the capacity word is at least 8, i.e. when the wide string's characters live
        /// on the heap.
        /// </summary>
        internal static unsafe bool dzp(std.ha* a)
        {
            int u = (int)(8u > *((int*)a + 5) ? 0 : 1);
            return u != 0;
        }

        internal static unsafe std.hj* dzq(std.hj* a, std.hj* _Al)
        {
            return a;
        }

        internal static unsafe std.go* dzs(std.gx* a)
        {
            return ((std.go*)a);
        }

        internal static unsafe std.go* irn(std.gx* a)
        {
            return ((std.go*)a);
        }

        /// <summary>
        /// Fixed maximum size reported for this byte-string type.
        /// </summary>
        internal static unsafe uint dzt(std.ej* a)
        {
            return 2147483647u;
        }

        internal static unsafe bool dzv(std.hb* a)
        {
            int u = (int)(16u > *((int*)a + 5) ? 0 : 1);
            return u != 0;
        }

        internal static unsafe sbyte* dzw(std.go* a, uint _Count)
        {
            void* ptr;
            if (_Count >= 4096u)
            {
                ptr = ebw(_Count);
            }
            else if (_Count != 0)
            {
                ptr = @new(_Count);
            }
            else
            {
                ptr = null;
            }
            return (sbyte*)ptr;
        }

        /// <summary>
        /// Copies one byte from _Right to _Left.
        /// </summary>
        internal static unsafe void dzy(sbyte* _Left, sbyte* _Right)
        {
            *_Left = *_Right;
        }

        /// <summary>
        /// Copies one 2-byte char, read and written as a short.
        /// </summary>
        internal static unsafe void dzz(char* _Left, char* _Right)
        {
            *((short*)_Left + 0) = *((short*)_Right + 0);
        }

        internal static unsafe std.hj* irm(std.gw* a)
        {
            return ((std.hj*)a);
        }

        /// <summary>
        /// Fixed maximum length for this wide-string type, one less than the bound in ead.
        /// </summary>
        internal static unsafe uint eaa(std.er* a)
        {
            return 2147483646u;
        }

        /// <summary>
        /// Wide-char allocation: a count above 2147483647 is sent to dwg because doubling it would
        /// not fit in a uint; otherwise bytes = count * 2, e.g. 3000 chars become 6000 bytes and
        /// take the ebw path.
        /// </summary>
        internal static unsafe char* eab(std.hj* a, uint _Count)
        {
            void* ptr;
            if (_Count > 2147483647u)
            {
                dwg();
            }
            uint n = _Count * 2u;
            if (n >= 4096u)
            {
                ptr = ebw(n);
            }
            else if (n != 0)
            {
                ptr = @new(n);
            }
            else
            {
                ptr = null;
            }
            return (char*)ptr;
        }

        /// <summary>
        /// Reports the largest uint as the limit for this type.
        /// </summary>
        internal static unsafe uint eac(std.go* A_0)
        {
            return uint.MaxValue;
        }

        internal static unsafe uint ead(std.hj* A_0)
        {
            return 2147483647u;
        }

        /// <summary>
        /// Returns the pointer to the smaller value; on a tie it returns _Left, matching dzl's tie
        /// rule.
        /// </summary>
        internal static unsafe uint* eah(uint* _Left, uint* _Right)
        {
            uint* _Right1;
            if (*_Right < *_Left)
            {
                _Right1 = _Right;
            }
            else
            {
                _Right1 = _Left;
            }
            return _Right1;
        }

        internal static unsafe std.hj* eai(std.hj* _Arg)
        {
            return _Arg;
        }

        internal static unsafe std.hb* eak(std.hb* _Val)
        {
            return _Val;
        }

        internal static unsafe std.go* eal(std.go* _Arg)
        {
            return _Arg;
        }

        internal static unsafe void ean(char** _Obj)
        {
        }

        internal static unsafe char* eao(char* _Ptr)
        {
            return _Ptr;
        }

        internal static unsafe void eap(sbyte** _Obj)
        {
        }

        /// <summary>
        /// Copies the stored pointer word from a into _Obj.
        /// </summary>
        internal static unsafe void eaq(sbyte** _Obj, sbyte** a)
        {
            *((int*)_Obj + 0) = *((int*)a + 0);
        }

        internal static unsafe sbyte* ear(sbyte* _Ptr)
        {
            return _Ptr;
        }

        internal static unsafe std.ha* eat(std.ha* _Val)
        {
            return _Val;
        }

        /// <summary>
        /// Wide-char version of eaq: copies one pointer word.
        /// </summary>
        internal static unsafe void eau(char** _Obj, char** a)
        {
            *((int*)_Obj + 0) = *((int*)a + 0);
        }

        internal static unsafe std.ha* eav(std.ha* _Val)
        {
            return _Val;
        }

        internal static unsafe std.hb* eaw(std.hb* _Val)
        {
            return _Val;
        }

        internal static uint eax(uint _Count)
        {
            return _Count;
        }

        internal static unsafe void* eay(uint _Bytes)
        {
            if (_Bytes >= 4096u)
            {
                return ebw(_Bytes);
            }
            if (_Bytes != 0)
            {
                return @new(_Bytes);
            }
            return null;
        }

        /// <summary>
        /// Converts a wide-char count to bytes; the check runs first because 2147483647 * 2 =
        /// 4294967294 still fits in a uint while any larger count would wrap.
        /// </summary>
        internal static uint eaz(uint _Count)
        {
            if (_Count > 2147483647u)
            {
                dwg();
            }
            return _Count << 1;
        }

        internal static unsafe std.ha._Bxty* ebl(std.ha._Bxty* a)
        {
            return a;
        }

        internal static unsafe std.hb._Bxty* ebm(std.hb._Bxty* a)
        {
            return a;
        }

        internal static unsafe std.hj* ebo(std.hj* _Arg)
        {
            return _Arg;
        }

        internal static unsafe std.go* ebp(std.go* _Arg)
        {
            return _Arg;
        }

        internal static unsafe sbyte** ebq(sbyte** _Val)
        {
            return _Val;
        }

        internal static unsafe void* ebr(sbyte** _It)
        {
            return _It;
        }

        internal static unsafe sbyte** ebs(sbyte** _Arg)
        {
            return _Arg;
        }

        internal static unsafe char** ebt(char** _Val)
        {
            return _Val;
        }

        internal static unsafe void* ebu(char** _It)
        {
            return _It;
        }

        internal static unsafe char** ebv(char** _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// Large-block allocator: asks for 35 extra bytes, rounds the address up to a 32-byte
        /// boundary and stores the raw pointer in the word just below the returned address. The gap
        /// between raw and aligned address is always between 4 and 35 bytes, so the stored word and
        /// the requested bytes both fit.
        /// </summary>
        internal static unsafe void* ebw(uint _Bytes)
        {
            uint _Offset;
            void* _Vptr;
            uint n = _Bytes + 35u;
            // If adding 35 wraps past the top of uint, the sum is no larger than _Bytes (e.g.
            // 0xFFFFFFF0 + 35 becomes 0x13), and dwg is called.
            if (n <= _Bytes)
            {
                dwg();
            }
            // A zero result from @new is routed to _invalid_parameter_noinfo_noreturn instead of
            // being aligned.
            uint num = (uint)@new(n);
            if (num != 0)
            {
                // Rounds up to 32: raw 0x1004 plus 35 is 0x1027, masked to 0x1020, leaving 28
                // bytes below it, of which the top 4 hold the raw pointer.
                _Offset = num + 35u & 4294967264u;
                _Vptr = (void*)_Offset;
                *((int*)_Vptr - 1) = (int)num;
                return _Vptr;
            }
            else
            {
                _invalid_parameter_noinfo_noreturn();
            }
            return null;
        }

        internal static unsafe void* @new(uint __unnamed000, void* _Where, ag.__clr_placement_new_t __unnamed002)
        {
            return _Where;
        }

        /// <summary>
        /// Thin wrapper that returns DeleteFileW's result as is: nonzero on success, zero on
        /// failure.
        /// </summary>
        internal static unsafe int DeleteFile(char* lpFileName)
        {
            return DeleteFileW(lpFileName);
        }

        /// <summary>
        /// Writes _C into _N consecutive wide chars, stepping 2 bytes each time, and returns the
        /// original start; _N of zero writes nothing and adds no terminator.
        /// </summary>
        internal static unsafe char* wmemset(char* _S, char _C, uint _N)
        {
            char* ptr = _S;
            while (_N > 0u)
            {
                *ptr = _C;
                ptr = (char*)((int)ptr + 2);
                _N--;
            }
            return _S;
        }

        internal static uint ebz(uint _Len)
        {
            return _Len;
        }

        internal static unsafe void eca(std._Iterator_base0* a, void* A_0)
        {
        }

        /// <summary>
        /// Tests the attribute word, the first field of the find-data record, against dwMask; a
        /// null record gives false. The AutoDeleter argument is unused.
        /// </summary>
        internal static unsafe bool ecc(ModuleCheckPX.AutoDeleter* a, _WIN32_FIND_DATAW* lpFindFileData, uint dwMask)
        {
            if (lpFindFileData == null)
            {
                return false;
            }
            int _Param_1 = (int)(((*((int*)lpFindFileData + 0) & dwMask) != 0 ? 1 : 0));
            return _Param_1 != 0;
        }

        /// <summary>
        /// Extracts bit 4 (value 0x10, the Win32 directory attribute) from the attribute word; a
        /// null record counts as not a directory.
        /// </summary>
        internal static unsafe bool ecd(ModuleCheckPX.AutoDeleter* a, _WIN32_FIND_DATAW* lpFindFileData)
        {
            uint u;
            if (lpFindFileData == null)
            {
                u = 0u;
            }
            else
            {
                u = (byte)(*((int*)lpFindFileData + 0) >> 4 & 1);
            }
            return u != 0;
        }

        /// <summary>
        /// True only for a directory entry named "." or "..". The file name starts at short index
        /// 22 (byte 44) of WIN32_FIND_DATAW, and 46 is the '.' character.
        /// </summary>
        internal static unsafe bool ece(ModuleCheckPX.AutoDeleter* a, _WIN32_FIND_DATAW* lpFindFileData)
        {
            ushort num;
            bool flag = false;
            if (lpFindFileData != null)
            {
                byte u = (byte)(*((int*)lpFindFileData + 0) >> 4 & 1);
                if (u != 0 && *((short*)lpFindFileData + 22) == 46)
                {
                    num = *((ushort*)lpFindFileData + 23);
                    // Second char zero means "."; second char '.' followed by zero means "..".
                    // E.g. ".git" has 'g' at index 23 and fails both tests.
                    if (num == 0 || num == 46 && *((short*)lpFindFileData + 24) == 0)
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Reads the wide string embedded at byte offset 12 of the AutoDeleter, converts it to a
        /// managed string and creates that directory. DirectoryInfo.Create leaves an existing
        /// directory alone, so repeat calls still return the same path.
        /// </summary>
        internal static unsafe string ecj(ModuleCheckPX.AutoDeleter* a)
        {
            std.er* pstring = (std.er*)((int)a + 12);
            string pchar = new string(FormatCheck.Module1.ecv(pstring));
            new System.IO.DirectoryInfo(pchar).Create();
            return pchar;
        }

        /// <summary>
        /// Returns an iterator at the next free slot (word 1), while ecm returns one at the first
        /// element (word 0).
        /// </summary>
        internal static unsafe std.nt* ecl(std.nv* a, std.nt* b)
        {
            *((int*)b + 0) = *((int*)a + 1);
            return b;
        }

        internal static unsafe std.nt* ecm(std.nv* a, std.nt* b)
        {
            *((int*)b + 0) = *((int*)a + 0);
            return b;
        }

        /// <summary>
        /// Discards the pointer that eco returns.
        /// </summary>
        internal static unsafe void ecn(std.nv* a, std.er* _Val)
        {
            FormatCheck.Module1.eco(a, _Val);
        }

        /// <summary>
        /// Appends _Val: when the next free slot differs from end of storage there is room and ecp
        /// builds in place; otherwise edx receives the current free-slot position to handle a full
        /// container.
        /// </summary>
        internal static unsafe std.er* eco(std.nv* a, std.er* b)
        {
            std.er* pvoid;
            uint psz = (uint)*((int*)a + 0x1);
            if ((int)psz != *((int*)a + 0x2))
            {
                pvoid = (std.er*)FormatCheck.Module1.ecp(a, b);
            }
            else
            {
                int _Make = (int)psz;
                pvoid = (std.er*)FormatCheck.Module1.edx(a, _Make, b);
            }
            return (std.er*)pvoid;
        }

        internal static unsafe void ecq(std.nv* a)
        {
            FormatCheck.Module1.edc(a);
        }

        /// <summary>
        /// Empty container: begin, free slot and end of storage all zero, so eev reports a capacity
        /// of zero.
        /// </summary>
        internal static unsafe std.nv* ecr(std.nv* a)
        {
            *((int*)a + 0) = 0;
            *((int*)a + 1) = 0;
            *((int*)a + 2) = 0;
            return a;
        }

        /// <summary>
        /// Resize: a new size no larger than the current length only truncates through edd; a
        /// larger one appends the difference of _Ch through edh, e.g. length 5 to 8 appends 3
        /// chars.
        /// </summary>
        internal static unsafe void ecs(std.er* a, uint _Newsize, char _Ch)
        {
            uint psz = (uint)*((int*)a + 0x4);
            if (_Newsize <= psz)
            {
                FormatCheck.Module1.edd(a, _Newsize);
            }
            else
            {
                int _Newsize1 = (int)(_Newsize - psz);
                FormatCheck.Module1.edh(a, (uint)_Newsize1, _Ch);
            }
        }

        /// <summary>
        /// Current length from word 4; ecu reads the same word.
        /// </summary>
        internal static unsafe uint ect(std.er* a)
        {
            return (uint)*((int*)a + 0x4);
        }

        internal static unsafe uint ecu(std.er* a)
        {
            return (uint)*((int*)a + 0x4);
        }

        internal static unsafe char* ecv(std.er* a)
        {
            int pchar = (int)a;
            if (8u <= *((int*)a + 0x5))
            {
                pchar = *((int*)a + 0);
            }
            return (char*)pchar;
        }

        /// <summary>
        /// Address of char _Off in the active buffer, scaled by 2 bytes per char; _Off 3 lands 6
        /// bytes past the start.
        /// </summary>
        internal static unsafe char* ecw(std.er* a, uint _Off)
        {
            int pchar = (int)a;
            if (8u <= *((int*)a + 0x5))
            {
                pchar = *((int*)a + 0);
            }
            return (char*)((int)(_Off * 2u) + pchar);
        }

        /// <summary>
        /// Stores only the element pointer in the iterator; the container argument is ignored.
        /// </summary>
        internal static unsafe std.nt* ecy(std.nt* a, std.er* A_0, std._Container_base0* A_1)
        {
            *((int*)a + 0) = (int)A_0;
            return a;
        }

        internal static unsafe std.nw* ecz(std.nw* a, std.er* _Parg, std._Container_base0* _Pvector)
        {
            *((int*)a + 0) = (int)_Parg;
            return a;
        }

        internal static unsafe std.nx* eda(std.nv* a)
        {
            return (std.nx*)a;
        }

        internal static unsafe void edb(std.nv* a, std.er* _First, std.er* _Last)
        {
        }

        /// <summary>
        /// Sets the length word and writes a terminating zero right after the last kept char; it
        /// does not check capacity, and ecs calls it only when _Newsize does not exceed the current
        /// length.
        /// </summary>
        internal static unsafe void edd(std.er* a, uint _Newsize)
        {
            int num = (int)a;
            if (8u <= *((int*)a + 0x5))
            {
                num = *((int*)a + 0);
            }
            *((int*)a + 0x4) = (int)_Newsize;
            *((short*)((int)(_Newsize * 2u) + num)) = 0;
        }

        /// <summary>
        /// Fills _Count chars at _New_ptr and then writes a zero at index _Count, so the target
        /// must hold _Count + 1 chars.
        /// </summary>
        internal static unsafe void edf(std.ax.__l2.cv* a, char* _New_ptr, uint _Count, char _Ch)
        {
            char* ptr;
            uint num = _Count;
            ptr = _New_ptr;
            while (num > 0u)
            {
                *ptr = _Ch;
                ptr = (char*)((int)ptr + 2);
                num--;
            }
            *((short*)((int)(_Count * 2u) + (int)_New_ptr)) = 0;
        }

        internal static unsafe char* irj(std.ha* a)
        {
            int pchar = (int)a;
            if (8u <= *((int*)a + 0x5))
            {
                pchar = *((int*)a + 0);
            }
            return (char*)pchar;
        }

        internal static unsafe std.nx* edk(std.ny* a)
        {
            return (std.nx*)a;
        }

        /// <summary>
        /// Same fill as edf but with no terminator, returning the start pointer.
        /// </summary>
        internal static unsafe char* dzz(char* _First, uint _Count, char _Ch)
        {
            char* ptr;
            uint num = _Count;
            ptr = _First;
            while (num > 0u)
            {
                *ptr = _Ch;
                ptr = (char*)((int)ptr + 2);
                num--;
            }
            return (char*)_First;
        }

        /// <summary>
        /// Counts wide chars before the first zero by byte distance halved; "ab" spans 4 bytes and
        /// gives 2, and an empty string gives 0 without entering the loop.
        /// </summary>
        internal static unsafe uint edn(char* _First)
        {
            char* pchar = _First;
            if (*((short*)_First + 0) != 0)
            {
                do
                {
                    pchar = (char*)((int)pchar + 2);
                }
                while (*((short*)pchar + 0) != 0);
            }
            return (uint)((int)pchar - (int)_First >> 1);
        }

        /// <summary>
        /// memmove with _Count * 2 bytes, so overlapping wide-char ranges copy correctly.
        /// </summary>
        internal static unsafe char* edo(char* _First1, char* _First2, uint _Count)
        {
            memmove((void*)_First1, (void*)_First2, _Count << 1);
            return _First1;
        }

        /// <summary>
        /// Dereferences the iterator's single stored word as an element pointer.
        /// </summary>
        internal static unsafe std.er* eds(std.nt* _It)
        {
            return ((std.er*)(*((int*)_It + 0)));
        }

        internal static unsafe std.nz* edt(std.nz* _Val)
        {
            return _Val;
        }

        internal static unsafe std.er* edu(std.er* _Arg)
        {
            return _Arg;
        }

        internal static unsafe std.er* edv(std.er* _Ptr)
        {
            return _Ptr;
        }

        /// <summary>
        /// Zeroes the three container words, like ecr, for a different wrapper type.
        /// </summary>
        internal static unsafe std.ny* edy(std.ny* a, std._Zero_then_variadic_args_t A_0)
        {
            *((int*)a + 0) = 0;
            *((int*)a + 1) = 0;
            *((int*)a + 2) = 0;
            return a;
        }

        internal static unsafe std.er* edz(std.er* _Arg)
        {
            return _Arg;
        }

        internal static unsafe std.er* eea(std.er* _Val)
        {
            return _Val;
        }

        internal static unsafe void eef(std.hj* _Left, std.hj* _Right)
        {
        }

        internal static unsafe std.er* eei(std.nt* a)
        {
            return ((std.er*)(*((int*)a + 0)));
        }

        internal static unsafe std.nz* eej(std.nz* a)
        {
            *((int*)a + 0) = 0;
            *((int*)a + 1) = 0;
            *((int*)a + 2) = 0;
            return a;
        }

        /// <summary>
        /// Growth policy: new capacity is old capacity plus half of it, but never less than
        /// _Newsize. E.g. capacity 10 grows to 15, or to 20 if 20 is requested.
        /// </summary>
        internal static unsafe uint eem(std.nv* a, uint _Newsize)
        {
            uint num = (uint)((*((int*)a + 0x2) - *((int*)a + 0)) / 24);
            uint psz = num >> 1;
            // Checked as max minus half so the sum cannot pass 178956970, the largest count whose
            // 24-byte total (4294967280) still fits in a uint.
            if (num > 178956970u - psz)
            {
                return 178956970u;
            }
            uint num1 = psz + num;
            uint num2;
            if (num1 >= _Newsize)
            {
                num2 = num1;
            }
            else
            {
                num2 = _Newsize;
            }
            return num2;
        }

        /// <summary>
        /// Relays the range and destination to eez, with the container itself passed as the
        /// allocator argument.
        /// </summary>
        internal static unsafe void een(std.nv* a, std.er* _First, std.er* _Last, std.er* _Dest)
        {
            FormatCheck.Module1.eez(_First, _Last, _Dest, (std.nx*)a);
        }

        internal static unsafe std.er* eeo(std.nv* a, std.er* _First, std.er* _Last, std.er* _Dest)
        {
            return FormatCheck.Module1.eez(_First, _Last, _Dest, (std.nx*)a);
        }

        internal static unsafe uint eep(std.nv* a)
        {
            return 178956970u;
        }

        /// <summary>
        /// Element allocation: counts above 178956970 go to dwg, otherwise bytes = count * 24 and
        /// the same 4096-byte split applies; 200 elements give 4800 bytes and take ebw.
        /// </summary>
        internal static unsafe std.er* eeq(std.nx* a, uint _Count)
        {
            void* ptr;
            if (_Count > 178956970u)
            {
                dwg();
            }
            uint n = _Count * 24u;
            if (n >= 4096u)
            {
                ptr = ebw(n);
            }
            else if (n != 0)
            {
                ptr = @new(n);
            }
            else
            {
                ptr = null;
            }
            return (std.er*)ptr;
        }

        internal static unsafe std.nx* eer(std.nx* a)
        {
            return a;
        }

        internal static unsafe std.hj* eet(std.hj* a)
        {
            return a;
        }

        internal static unsafe std.nx* iro(std.nv* a)
        {
            return (std.nx*)a;
        }

        internal static unsafe void eeu(std.nv* a, std.er* _First, std.er* _Last, std.er* _Dest, std.cp __unnamed003)
        {
            FormatCheck.Module1.eez(_First, _Last, _Dest, (std.nx*)a);
        }

        /// <summary>
        /// Capacity in elements, measured from begin to end of storage rather than to the free
        /// slot.
        /// </summary>
        internal static unsafe uint eev(std.nv* a)
        {
            return (uint)(*((int*)a + 0x2) - *((int*)a + 0)) / 24u;
        }

        internal static unsafe uint eew(std.nx* A_0)
        {
            return 178956970u;
        }

        internal static unsafe std.nx* irp(std.ny* a)
        {
            return (std.nx*)a;
        }

        internal static unsafe void eex(std.nt* _First, std.nt* _Last)
        {
        }

        internal static unsafe std.er* efa(std.er** _It)
        {
            return ((std.er*)(*((int*)_It + 0)));
        }

        /// <summary>
        /// Byte size for _Count 24-byte elements, with the same overflow bound as eeq checked
        /// before multiplying.
        /// </summary>
        internal static uint efb(uint _Count)
        {
            if (_Count > 178956970u)
            {
                dwg();
            }
            return _Count * 24u;
        }

        /// <summary>
        /// Copies the running position (word 1) into the start word (word 0) and returns it, so the
        /// start catches up with what has been built so far.
        /// </summary>
        internal static unsafe std.er* efd(std.oc* a)
        {
            int psz = (int)a + 4;
            int _Param_1 = *((int*)psz + 0);
            *((int*)a + 0) = _Param_1;
            return (std.er*)_Param_1;
        }

        /// <summary>
        /// Starts both the start and running position at _Dest and keeps the allocator in word 2.
        /// </summary>
        internal static unsafe std.oc* eff(std.oc* a, std.er* _Dest, std.nx* _Al_)
        {
            *((int*)a + 0) = (int)_Dest;
            *((int*)a + 1) = (int)_Dest;
            *((int*)a + 2) = (int)_Al_;
            return a;
        }

        /// <summary>
        /// Builds one element at the running position through irg, then moves that position forward
        /// by one 24-byte element; the order matters so the new element is placed before the
        /// pointer moves.
        /// </summary>
        internal static unsafe void efg(std.oc* a, std.er* b)
        {
            int psz = (int)a + 4;
            FormatCheck.Module1.irg(*((int*)psz + 0), b);
            *((int*)psz + 0) = *((int*)psz + 0) + 24;
        }

        internal static unsafe std.er* efh(std.er* _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// Builds an element at _Ptr from a through irg; the allocator argument is not used.
        /// </summary>
        internal static unsafe void efi(std.nx* __unnamed000, std.er* _Ptr, std.er* a)
        {
            FormatCheck.Module1.irg(_Ptr, a);
        }

        internal static unsafe void* @new(uint __unnamed000, void* _Where, q.__clr_placement_new_t __unnamed002)
        {
            return _Where;
        }

        internal static unsafe std.go* fby(std.go* a)
        {
            return a;
        }

        /// <summary>
        /// Measures a zero-terminated byte string and passes its length to the three-argument fbz
        /// overload; "abc" gives 3.
        /// </summary>
        internal static unsafe std.ej* fbz(std.ej* a, sbyte* _Ptr)
        {
            sbyte* psbyte = _Ptr;
            sbyte num = *_Ptr;
            while (num != 0)
            {
                psbyte = (sbyte*)((int)psbyte + 1);
                num = *psbyte;
            }
            int num1 = (int)psbyte - (int)_Ptr;
            return FormatCheck.Module1.fbz(a, (sbyte*)_Ptr, (uint)num1);
        }

        internal static unsafe sbyte* irl(std.hb* a)
        {
            int psbyte = (int)a;
            if (16u <= *((int*)a + 0x5))
            {
                psbyte = *((int*)a + 0);
            }
            return (sbyte*)psbyte;
        }

        /// <summary>
        /// Byte length up to the first zero; an empty string returns 0.
        /// </summary>
        internal static unsafe uint fcb(sbyte* _First)
        {
            sbyte* psbyte = _First;
            sbyte num = *_First;
            while (num != 0)
            {
                psbyte = (sbyte*)((int)psbyte + 1);
                num = *psbyte;
            }
            return (uint)((int)psbyte - (int)_First);
        }

        /// <summary>
        /// memmove of _Count raw bytes, safe for overlapping ranges as memmove defines.
        /// </summary>
        internal static unsafe sbyte* fcc(sbyte* _First1, sbyte* _First2, uint _Count)
        {
            memmove((void*)_First1, (void*)_First2, _Count);
            return (sbyte*)_First1;
        }

        internal static unsafe void* @new(uint __unnamed000, void* _Where, ab.__clr_placement_new_t __unnamed002)
        {
            return _Where;
        }

        /// <summary>
        /// True only when the length word is zero.
        /// </summary>
        internal static unsafe bool fch(std.ej* a)
        {
            int u = (int)(*((int*)a + 0x4) == 0 ? 1 : 0);
            return u != 0;
        }

        internal static unsafe sbyte* fci(std.ej* a)
        {
            int psbyte = (int)a;
            if (16u <= *((int*)a + 0x5))
            {
                psbyte = *((int*)a + 0);
            }
            return (sbyte*)psbyte;
        }

        /// <summary>
        /// Resolves _Right's active buffer and length, then hands them to the three-argument fcj
        /// overload.
        /// </summary>
        internal static unsafe std.ej* fcj(std.ej* a, std.ej* _Right)
        {
            sbyte* psbyte = (sbyte*)_Right;
            uint psz = (uint)*((int*)_Right + 0x4);
            if (16u <= *((int*)_Right + 0x5))
            {
                psbyte = (sbyte*)(*((int*)_Right + 0));
            }
            return FormatCheck.Module1.fcj(a, psbyte, psz);
        }

        internal static unsafe uint fck(std.ej* a)
        {
            return (uint)*((int*)a + 0x4);
        }

        /// <summary>
        /// Address _Off bytes into the active byte buffer.
        /// </summary>
        internal static unsafe sbyte* fcl(std.ej* a, uint _Off)
        {
            int psbyte = (int)a;
            if (16u <= *((int*)a + 0x5))
            {
                psbyte = *((int*)a + 0);
            }
            return (sbyte*)((int)psbyte + _Off);
        }

        internal static unsafe std.ej* fcp(std.ej* _Arg)
        {
            return _Arg;
        }

        internal static unsafe std.ej* fcr(std.ej* _Arg)
        {
            return _Arg;
        }

        internal static unsafe uint fcw(std.ej* a)
        {
            return (uint)*((int*)a + 0x4);
        }

        /// <summary>
        /// Address of the last character, base plus length minus one; length 4 gives base + 3.
        /// </summary>
        internal static unsafe sbyte* fcx(std.ej* a)
        {
            int psbyte = (int)a;
            if (16u <= *((int*)a + 0x5))
            {
                psbyte = *((int*)a + 0);
            }
            return (sbyte*)((int)psbyte + *((int*)a + 0x4) - 1);
        }

        internal static unsafe sbyte* fcy(std.ej* a)
        {
            int psbyte = (int)a;
            if (16u <= *((int*)a + 0x5))
            {
                psbyte = *((int*)a + 0);
            }
            return (sbyte*)psbyte;
        }

        internal static unsafe void* @new(uint __unnamed000, void* _Where, am.__clr_placement_new_t __unnamed002)
        {
            return _Where;
        }

        /// <summary>
        /// Loads the XML file at the path fcg returns for that name and returns its root element.
        /// Any load failure surfaces as the exception XDocument.Load throws.
        /// </summary>
        internal static System.Xml.Linq.XNode fcz()
        {
            return System.Xml.Linq.XDocument.Load(FormatCheck.Module1.fcg("ListRelatedTables.xml")).Root;
        }

        /// <summary>
        /// Runs inn on the object first, and frees its 4 bytes only when bit 0 of A_0 is set; the
        /// pointer is returned either way.
        /// </summary>
        internal static unsafe void* fda(FormatCheck.DBAccess* a, uint A_0)
        {
            FormatCheck.Module1.inn(a);
            if ((1u & A_0) != 0)
            {
                FormatCheck.Module1.delete((void*)a, 4u);
            }
            return (void*)a;
        }

        internal static unsafe void* @new(uint __unnamed000, void* _Where, z.__clr_placement_new_t __unnamed002)
        {
            return _Where;
        }

        /// <summary>
        /// fgetc returns -1 at end of file or on error. In that case _Byte is left untouched and
        /// false is returned; otherwise the low byte is stored.
        /// </summary>
        internal static unsafe bool fde(sbyte* _Byte, _iobuf* _File)
        {
            int num = FormatCheck.Module1.fgetc(_File);
            bool flag = num != -1;
            if (!flag)
            {
                return false;
            }
            *(_Byte) = (sbyte)num;
            return flag;
        }

        /// <summary>
        /// True unless fputc reports failure with -1.
        /// </summary>
        internal static unsafe bool fdf(sbyte _Byte, _iobuf* _File)
        {
            int num = FormatCheck.Module1.fputc(_Byte, _File);
            byte u = (byte)(num != -1 ? 1 : 0);
            return u != 0;
        }

        /// <summary>
        /// Casting through byte turns a signed value such as -1 into 255, so a 0xFF byte is pushed
        /// back as data rather than as the -1 end-of-file code.
        /// </summary>
        internal static unsafe bool fdg(sbyte* _Byte, _iobuf* _File)
        {
            int num = FormatCheck.Module1.ungetc((byte)*(_Byte), _File);
            byte u = (byte)(num != -1 ? 1 : 0);
            return u != 0;
        }

        /// <summary>
        /// Runs feb and then ins on the member at byte offset 112, in that order.
        /// </summary>
        internal static unsafe void fdk(std.qf* a)
        {
            std.qf* psz = (std.qf*)((int)a + 112);
            FormatCheck.Module1.feb(psz);
            FormatCheck.Module1.ins((std.fx*)psz);
        }

        /// <summary>
        /// Sets word 0 to zero, byte 4 to 1 and byte 5 to zero.
        /// </summary>
        internal static unsafe std.co* fdl(std.co* a)
        {
            *((int*)a + 0) = 0;
            *((sbyte*)a + 4) = 1;
            *((sbyte*)a + 5) = 0;
            return a;
        }

        /// <summary>
        /// Takes the facet pointer for the locale from ffp. When inq reports false it is stored at
        /// byte offset 56 and iop runs; otherwise that slot is cleared to null.
        /// </summary>
        internal static unsafe void fdm(std.qg* a, std.locale* _Loc)
        {
            std.qg* psz = (std.qg*)((int)a + 56);
            std.gg* pqg = FormatCheck.Module1.ffp(_Loc);
            if (!FormatCheck.Module1.inq((std.codecvt_base*)pqg))
            {
                *((int*)psz + 0) = (int)pqg;
                FormatCheck.Module1.iop((std.gf*)a);
            }
            else
            {
                *((int*)psz + 0) = 0;
            }
        }

        /// <summary>
        /// Picks the setvbuf mode: a null buffer with zero count asks for unbuffered mode (4),
        /// anything else for full buffering (0).
        /// </summary>
        internal static unsafe std.gf* fdo(std.qg* a, sbyte* _Buffer, long _Count)
        {
            int num1;
            uint pvoid;
            if (_Buffer != null || _Count != 0L)
            {
                num1 = 0;
            }
            else
            {
                num1 = 4;
            }
            // Word 0x13 (byte offset 76) holds the stream. When it is null or setvbuf fails, null
            // is returned and fet is not called.
            pvoid = (uint)*((int*)a + 0x13);
            if (pvoid != 0 && FormatCheck.Module1.setvbuf((_iobuf*)pvoid, _Buffer, num1, (uint)_Count) == 0)
            {
                // After a successful setvbuf, fet reinitialises the object with the same stream
                // and flag value 1 before a is returned.
                FormatCheck.Module1.fet(a, *((int*)a + 0x13), (std.qg._Initfl)1);
                return (std.gf*)a;
            }
            return null;
        }
    }
}
