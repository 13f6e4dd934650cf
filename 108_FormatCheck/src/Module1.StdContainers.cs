/*
 * Works on native objects in place through raw pointers and fixed byte offsets, with every pointer
 * slot four bytes wide. The objects handled are counted byte and wide strings with an inline
 * buffer, three-pointer sequences, single-pointer owning slots, list node guards, callable
 * storage, character ranges for number parsing, a locale punctuation facet and a pinned managed
 * canceller. Ownership moves follow one pattern: read a slot, set the source slot to null, then
 * store the value in the destination or return it. This leaves the old owner empty, so its later
 * cleanup does nothing. Many members are typed pass-throughs that return their argument and touch
 * no memory.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1 {
    /// <summary>
    /// Moves a three-pointer block (first, last, end at offsets 0, 4 and 8) from _Right into target
    /// and leaves _Right all null, so only target owns the storage afterwards. All three values are
    /// read before target is written, so passing the same block as both arguments leaves it
    /// unchanged.
    /// </summary>
    internal static unsafe std.akb* MoveConstructVector( std.akb* target, std.akb* _Right )
    {
        std.akd* end = *( std.akd** )( ( byte* )_Right + 8 );
        *( std.akd** )( ( byte* )_Right + 8 ) = null;
        std.akd* last = *( std.akd** )( ( byte* )_Right + 4 );
        *( std.akd** )( ( byte* )_Right + 4 ) = null;
        std.akd* first = *( std.akd** )_Right;
        *( std.akd** )_Right = null;
        *( std.akd** )target = first;
        *( std.akd** )( ( byte* )target + 4 ) = last;
        *( std.akd** )( ( byte* )target + 8 ) = end;
        return target;
    }

    /// <summary>
    /// The owned value is the word at offset 4; the word at offset 0 is not read. A zero word, as
    /// ConstructEmptyHolder leaves it, makes this a no-op, so an empty or already released holder
    /// can be passed safely.
    /// </summary>
    internal static unsafe void ReleaseHolder( std.arm* holder )
    {
        uint node = *( uint* )( ( byte* )holder + 4 );
        if ( node != 0u ) {
            gpy( node );
        }
    }

    /// <summary>
    /// Returns its argument unchanged. Like the other Forward, Move, Identity and Voidify helpers
    /// in this class, it copies nothing and moves no ownership.
    /// </summary>
    internal static unsafe SaxLocalization.SaxLocalizationAssembler* ForwardLocalizationAssembler(
        SaxLocalization.SaxLocalizationAssembler* _Val )
    {
        return _Val;
    }

    internal static unsafe void* VoidifyLocalizationAssembler( SaxLocalization.SaxLocalizationAssembler* _It )
    {
        return ( void* )_It;
    }

    /// <summary>
    /// Writes nothing into target; the tag only selects this overload, and the caller gets the same
    /// address back.
    /// </summary>
    internal static unsafe std.lm* ConstructExactArgs( std.lm* target, std._Exact_args_t tag )
    {
        return target;
    }

    /// <summary>
    /// Reads the int at the start of the list and passes it as the position argument of hgu,
    /// together with the list reinterpreted as std.amf and the value to store.
    /// </summary>
    internal static unsafe std.apt* BuyListNode( std.ala* list, std.ard* value )
    {
        int head = *( int* )list;
        return hgu( ( std.amf* )list, head, value );
    }

    /// <summary>
    /// Hands element construction at _Ptr entirely to fug; the first argument is not read.
    /// </summary>
    internal static unsafe void ConstructGwElement( std.amm* __unnamed000, std.gw* _Ptr, std.gw* value )
    {
        fug( _Ptr, value );
    }

    /// <summary>
    /// Only the pointer is stored, in the first word of target; the key object is not copied, so it
    /// has to stay alive as long as target is used.
    /// </summary>
    internal static unsafe std.arp* StoreSaxErrParamsKey( std.arp* target, FormatCheck.Schema.SaxErrParamsKeys* _Arg )
    {
        *( FormatCheck.Schema.SaxErrParamsKeys** )target = _Arg;
        return target;
    }

    /// <summary>
    /// Builds a key/value pair: byte 0 of target receives only the first byte of the key object
    /// that _Val1 points to, and the member at offset 4 is then handed to gbd. Bytes 1 to 3 of
    /// target are left as they were.
    /// </summary>
    internal static unsafe std.akh* ConstructSaxErrPair( std.akh* target, std.apu* _Val1, std.lm* _Val2,
                                                         std.alf __unnamed002, std.ale __unnamed003 )
    {
        FormatCheck.Schema.SaxErrParamsKeys* key = *( FormatCheck.Schema.SaxErrParamsKeys** )_Val1;
        *( sbyte* )target = *( sbyte* )key;
        gbd( ( std.ht* )( ( byte* )target + 4 ) );
        return target;
    }

    /// <summary>
    /// Reads the key pointer stored in the first word of the tuple, the same slot that
    /// StoreSaxErrParamsKey writes.
    /// </summary>
    internal static unsafe FormatCheck.Schema.SaxErrParamsKeys* GetTupleSaxErrKey( std.apu* _Tuple )
    {
        return *( FormatCheck.Schema.SaxErrParamsKeys** )_Tuple;
    }

    internal static unsafe std.alb* ForwardAlb( std.alb* _Val )
    {
        return _Val;
    }

    internal static unsafe void* VoidifyAlb( std.alb* _It )
    {
        return ( void* )_It;
    }

    internal static unsafe std.ajr* ForwardAjr( std.ajr* _Val )
    {
        return _Val;
    }

    internal static unsafe void* VoidifyAjr( std.ajr* _It )
    {
        return ( void* )_It;
    }

    /// <summary>
    /// Delegates to StringEquals, so the result is true only for strings of equal length with
    /// identical bytes.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool AreStringsEqual( std.fq* _Left, std.fq* _Right )
    {
        return StringEquals( _Left, _Right );
    }

    internal static unsafe std.akc* ForwardAkc( std.akc* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Stores the new pointer in *_Val and returns the one it replaced. _New_val is read through an
    /// untyped double pointer and is left unchanged.
    /// </summary>
    internal static unsafe std.akd* ExchangeAkdPointer( std.akd** _Val, void** _New_val )
    {
        std.akd* old = *_Val;
        *_Val = *( std.akd** )_New_val;
        return old;
    }

    /// <summary>
    /// Copies the three pointers into offsets 0, 4 and 8 of target. Unlike MoveConstructVector, the
    /// source locations are left as they were, so both sides hold the same addresses afterwards.
    /// </summary>
    internal static unsafe std.ake* ConstructVectorData( std.ake* target, std._One_then_variadic_args_t __unnamed000,
                                                         std.akc* _Val1, std.akd** first, std.akd** last,
                                                         std.akd** end )
    {
        *( std.akd** )target = *first;
        *( std.akd** )( ( byte* )target + 4 ) = *last;
        *( std.akd** )( ( byte* )target + 8 ) = *end;
        return target;
    }

    /// <summary>
    /// Same three-slot layout as ConstructVectorData, but the pointers arrive by value.
    /// </summary>
    internal static unsafe std.akm* StoreVectorPointers( std.akm* target, std.akd* _First, std.akd* _Last,
                                                         std.akd* _End )
    {
        *( std.akd** )target = _First;
        *( std.akd** )( ( byte* )target + 4 ) = _Last;
        *( std.akd** )( ( byte* )target + 8 ) = _End;
        return target;
    }

    /// <summary>
    /// Byte strings keep their length at offset 16 and their capacity at offset 20. Below a
    /// capacity of 16, the characters sit inline from offset 0; otherwise offset 0 holds a pointer
    /// to them.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool StringEquals( std.fq* left, std.fq* _Right )
    {
        uint rightSize = *( uint* )( ( byte* )_Right + 16 );
        // Example: capacity 15 means the text is inline, so the object's own address is the data
        // pointer; capacity 31 means the first word is dereferenced instead.
        sbyte* rightData = *( uint* )( ( byte* )_Right + 20 ) < 16u ? ( sbyte* )_Right : *( sbyte** )_Right;
        uint leftSize = *( uint* )( ( byte* )left + 16 );
        sbyte* leftData = *( uint* )( ( byte* )left + 20 ) < 16u ? ( sbyte* )left : *( sbyte** )left;
        // Sizes are passed separately, so embedded zero bytes are compared like any other byte.
        return TraitsEqual( leftData, leftSize, rightData, rightSize );
    }

    internal static unsafe std.ard* ForwardArd( std.ard* _Arg )
    {
        return _Arg;
    }

    internal static unsafe std.apu* ForwardApu( std.apu* _Arg )
    {
        return _Arg;
    }

    internal static unsafe std.akc* MoveAkc( std.akc* _Arg )
    {
        return _Arg;
    }

    internal static unsafe std.akd** ForwardAkdPointer( std.akd** _Arg )
    {
        return _Arg;
    }

    internal static unsafe void FreeListNode( std.arq* guard )
    {
        void* node = *( void** )( ( byte* )guard + 4 );
        if ( node != null ) {
            delete( node, 48u );
        }
    }

    internal static unsafe void AllocateListNode( std.arq* guard )
    {
        *( int* )( ( byte* )guard + 4 ) = 0;
        int allocator = *( int* )guard;
        *( int* )( ( byte* )guard + 4 ) = ( int )hbf( allocator, 1u );
    }

    internal static unsafe std.apt* ReleaseListNode( std.arq* guard )
    {
        std.apt* node = *( std.apt** )( ( byte* )guard + 4 );
        *( std.apt** )( ( byte* )guard + 4 ) = null;
        return node;
    }

    internal static unsafe std.arq* ConstructListNodeGuard( std.arq* guard, std.amf* _Al_ )
    {
        *( std.amf** )guard = _Al_;
        *( std.apt** )( ( byte* )guard + 4 ) = null;
        return guard;
    }

    internal static unsafe void ConstructArdElement( std.amf* __unnamed000, std.ard* _Ptr, std.ard* value )
    {
        hhg( _Ptr, value );
    }

    internal static unsafe void CopyAptPointer( std.apt** _Obj, std.apt** source )
    {
        *_Obj = *source;
    }

    internal static unsafe std.apt* ExchangeAptPointer( std.apt** _Val, void** _New_val )
    {
        std.apt* old = *_Val;
        *_Val = *( std.apt** )_New_val;
        return old;
    }

    internal static unsafe std.arm* ConstructEmptyHolder( std.arm* holder )
    {
        *( int* )holder = 0;
        *( int* )( ( byte* )holder + 4 ) = 0;
        return holder;
    }

    internal static unsafe std.apt** ForwardAptPointer( std.apt** _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Compares _Count bytes as unsigned values and returns -1, 0 or 1 at the first difference. A
    /// zero count returns 0 without reading memory.
    /// </summary>
    internal static unsafe int CompareChars( sbyte* _First1, sbyte* _First2, uint _Count )
    {
        int result = 0;
        for ( uint i = 0u; i < _Count; i++ ) {
            // The cast to byte matters: sbyte -23 becomes 233, so it orders after 'a' (97) instead
            // of before it.
            byte left = ( byte )_First1[ i ];
            byte right = ( byte )_First2[ i ];
            if ( left < right ) {
                result = -1;
                break;
            }
            if ( left > right ) {
                result = 1;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Unequal lengths return false before any byte is read. Two empty strings compare equal, and
    /// the pointers are never dereferenced in that case.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool TraitsEqual( sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size )
    {
        if ( _Left_size != _Right_size ) {
            return false;
        }
        for ( uint i = 0u; i < _Left_size; i++ ) {
            if ( _Left[ i ] != _Right[ i ] ) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Starts from a fixed 32-bit value and, for each byte, XORs the unsigned byte into the hash
    /// and multiplies by a fixed prime, wrapping modulo 2^32. With a zero count the starting value
    /// is returned as is.
    /// </summary>
    internal static unsafe uint HashBytes( sbyte* _First, uint _Count )
    {
        uint hash = 2166136261u;
        for ( uint i = 0u; i < _Count; i++ ) {
            // HashBytes(p, n) gives the same result as AppendHashBytes(2166136261u, p, n), so a
            // hash can be built in pieces by feeding one call's result into the next.
            hash = ( ( byte )_First[ i ] ^ hash ) * 16777619u;
        }
        return hash;
    }

    internal static unsafe std.qn* IdentityQn( std.qn* value )
    {
        return value;
    }

    internal static unsafe bool* ForwardBool( bool* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Continues the byte hash from _Val instead of the fixed start; a zero count returns _Val
    /// unchanged.
    /// </summary>
    internal static unsafe uint AppendHashBytes( uint _Val, byte* _First, uint _Count )
    {
        for ( uint i = 0u; i < _Count; i++ ) {
            _Val = ( _First[ i ] ^ _Val ) * 16777619u;
        }
        return _Val;
    }

    /// <summary>
    /// Has an empty body, so neither argument is changed.
    /// </summary>
    internal static unsafe void SwapContainerBase( std._Container_base0* left, std._Container_base0* right )
    {
    }

    /// <summary>
    /// Rounds up through double, which holds every float exactly: 2.1f gives 3f, and -0.5f gives
    /// negative zero.
    /// </summary>
    internal static float ceilf( float _X )
    {
        return ( float )Math.Ceiling( ( double )_X );
    }

    /// <summary>
    /// Subtracting one before lqc and adding one after makes exact inputs not round up further;
    /// with _Value 0, the unsigned subtraction wraps to uint.MaxValue.
    /// </summary>
    internal static uint CeilingLog2( uint _Value )
    {
        return lqc( _Value - 1u ) + 1u;
    }

    internal static unsafe std._Nontrivial_dummy_type* IdentityNontrivialDummy( std._Nontrivial_dummy_type* value )
    {
        return value;
    }

    internal static unsafe std._Zero_then_variadic_args_t* ForwardZeroThenVariadic( std._Zero_then_variadic_args_t* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Wide strings use the same offsets as byte strings (length at 16, capacity at 20). The inline
    /// threshold is 8 characters, because each char takes two bytes of the same 16-byte buffer.
    /// </summary>
    internal static unsafe std.ht* AssignWideString( std.ht* target, std.ht* _Right )
    {
        uint size = *( uint* )( ( byte* )_Right + 16 );
        // Passes the source's data pointer and length, not the source object, to hib, which
        // performs the assignment into target.
        char* data = *( uint* )( ( byte* )_Right + 20 ) < 8u ? ( char* )_Right : *( char** )_Right;
        return hib( target, data, size );
    }

    internal static unsafe std.ht* ForwardHt( std.ht* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Counts chars up to the first zero char, excluding it: "ab" followed by '\0' gives 2. The
    /// pointer difference is measured in chars, not bytes.
    /// </summary>
    internal static unsafe uint WideLength( char* _First )
    {
        char* current = _First;
        while ( *current != '\0' ) {
            current++;
        }
        return ( uint )( current - _First );
    }

    /// <summary>
    /// Reads the stored length at offset 16, in characters.
    /// </summary>
    internal static unsafe uint WideStringSize( std.ht* text )
    {
        return *( uint* )( ( byte* )text + 16 );
    }

    /// <summary>
    /// Returns the byte size of _Count four-byte elements. The limit 1073741823 is the largest
    /// count whose product with 4 still fits in a uint.
    /// </summary>
    internal static uint GetAllocationSize4( uint _Count )
    {
        // At 1073741823 the shift gives 4294967292; one more element would give 2^32, which wraps
        // to 0.
        if ( _Count > 1073741823u ) {
            fpv();
        }
        return _Count << 2;
    }

    /// <summary>
    /// Same inline-or-pointer choice as WideStringData, applied to the std.hu layout.
    /// </summary>
    internal static unsafe char* WideStringDataHu( std.hu* text )
    {
        return *( uint* )( ( byte* )text + 20 ) < 8u ? ( char* )text : *( char** )text;
    }

    /// <summary>
    /// Copies _Count chars, which is _Count &lt;&lt; 1 bytes (3 chars are 6 bytes). memmove allows
    /// the two ranges to overlap. Returns the destination.
    /// </summary>
    internal static unsafe char* MoveWideChars( char* _First1, char* _First2, uint _Count )
    {
        memmove( ( void* )_First1, ( void* )_First2, _Count << 1 );
        return _First1;
    }

    /// <summary>
    /// Reads the byte length at offset 16.
    /// </summary>
    internal static unsafe uint StringSize( std.fq* text )
    {
        return *( uint* )( ( byte* )text + 16 );
    }

    /// <summary>
    /// Has an empty body; no link between iterator and parent is recorded.
    /// </summary>
    internal static unsafe void AdoptIterator( std._Iterator_base0* iterator, void* parent )
    {
    }

    internal static unsafe char* WideStringData( std.ht* text )
    {
        return *( uint* )( ( byte* )text + 20 ) < 8u ? ( char* )text : *( char** )text;
    }

    /// <summary>
    /// Placement form: allocates nothing and returns _Where as the object's address. The size
    /// argument is not read.
    /// </summary>
    internal static unsafe void* @new( uint __unnamed000, void* _Where, ag.__clr_placement_new_t __unnamed002 )
    {
        return _Where;
    }

    internal static unsafe void DestroyControlledDealsVisualizerInterface(
        FormatCheck.Managed.IControlledDealsVisualizer* visualizer )
    {
    }

    /// <summary>
    /// Copies nothing from source and returns target unchanged.
    /// </summary>
    internal static unsafe FormatCheck.Managed.IControlledDealsVisualizer* AssignControlledDealsVisualizerInterface(
        FormatCheck.Managed.IControlledDealsVisualizer* target, FormatCheck.Managed.IControlledDealsVisualizer* source )
    {
        return target;
    }

    /// <summary>
    /// Bit 0 of flags decides whether the 4-byte block is freed; either way the same address is
    /// returned to the caller.
    /// </summary>
    internal static unsafe void* DeleteControlledDealsVisualizerInterface(
        FormatCheck.Managed.IControlledDealsVisualizer* visualizer, uint flags )
    {
        if ( ( flags & 1u ) != 0u ) {
            delete( ( void* )visualizer, 4u );
        }
        return ( void* )visualizer;
    }

    /// <summary>
    /// The owning slot sits at offset 4 of each object. Comparing the slot addresses skips
    /// self-assignment, which would otherwise null the source slot and then pass hjl a null pointer
    /// for the object's own slot.
    /// </summary>
    internal static unsafe FormatCheck.Managed.ControlledDealsVisualizer* MoveAssignControlledDealsVisualizer(
        FormatCheck.Managed.ControlledDealsVisualizer* target, FormatCheck.Managed.ControlledDealsVisualizer* source )
    {
        std.ary* sourcePointer = ( std.ary* )( ( byte* )source + 4 );
        std.ary* targetPointer = ( std.ary* )( ( byte* )target + 4 );
        if ( targetPointer != sourcePointer ) {
            // The source slot is cleared before hjl runs, so afterwards only target refers to the
            // moved interface.
            FormatCheck.Managed.IControlledDealsVisualizer* moved =
                *( FormatCheck.Managed.IControlledDealsVisualizer** )sourcePointer;
            *( FormatCheck.Managed.IControlledDealsVisualizer** )sourcePointer = null;
            hjl( targetPointer, moved );
        }
        return target;
    }

    /// <summary>
    /// Reads the interface pointer without clearing the slot, so ownership stays with the slot.
    /// </summary>
    internal static unsafe FormatCheck.Managed.IControlledDealsVisualizer* GetControlledDealsVisualizer( std.ary* pointer )
    {
        return *( FormatCheck.Managed.IControlledDealsVisualizer** )pointer;
    }

    /// <summary>
    /// The deleter view shares the pair's address, so no offset is added.
    /// </summary>
    internal static unsafe std.asa* GetImplPairDeleter( std.arz* pair )
    {
        return ( std.asa* )pair;
    }

    internal static unsafe std.asc* GetVisualizerPairDeleter( std.asb* pair )
    {
        return ( std.asc* )pair;
    }

    /// <summary>
    /// No self check is needed: the value is read before the source is cleared, so passing the same
    /// slot twice writes the same pointer back.
    /// </summary>
    internal static unsafe std.ary* MoveConstructVisualizerPointer( std.ary* target, std.ary* _Right )
    {
        FormatCheck.Managed.IControlledDealsVisualizer* moved = *( FormatCheck.Managed.IControlledDealsVisualizer** )_Right;
        *( FormatCheck.Managed.IControlledDealsVisualizer** )_Right = null;
        *( FormatCheck.Managed.IControlledDealsVisualizer** )target = moved;
        return target;
    }

    /// <summary>
    /// Hands the taken pointer to hjl with the target slot; when target and _Right are the same
    /// slot, nothing is done.
    /// </summary>
    internal static unsafe std.ary* MoveAssignVisualizerPointer( std.ary* target, std.ary* _Right )
    {
        if ( target != _Right ) {
            FormatCheck.Managed.IControlledDealsVisualizer* moved =
                *( FormatCheck.Managed.IControlledDealsVisualizer** )_Right;
            *( FormatCheck.Managed.IControlledDealsVisualizer** )_Right = null;
            hjl( target, moved );
        }
        return target;
    }

    /// <summary>
    /// Pointer casts in C# keep the address as is, so this works only if the interface view of the
    /// impl object starts at its first byte.
    /// </summary>
    internal static unsafe std.ary* MoveConstructVisualizerFromImpl( std.ary* target, std.arx* _Right )
    {
        FormatCheck.Managed.ControlledDealsVisualizerImpl* moved =
            *( FormatCheck.Managed.ControlledDealsVisualizerImpl** )_Right;
        *( FormatCheck.Managed.ControlledDealsVisualizerImpl** )_Right = null;
        *( FormatCheck.Managed.IControlledDealsVisualizer** )target = ( FormatCheck.Managed.IControlledDealsVisualizer* )moved;
        return target;
    }

    /// <summary>
    /// Returns the owned pointer and clears the slot, so the caller now owns the object and the
    /// slot's later cleanup has nothing to act on.
    /// </summary>
    internal static unsafe FormatCheck.Managed.ControlledDealsVisualizerImpl* ReleaseImpl( std.arx* pointer )
    {
        FormatCheck.Managed.ControlledDealsVisualizerImpl* released =
            *( FormatCheck.Managed.ControlledDealsVisualizerImpl** )pointer;
        *( FormatCheck.Managed.ControlledDealsVisualizerImpl** )pointer = null;
        return released;
    }

    internal static unsafe std.asa* GetImplDeleter( std.arx* pointer )
    {
        return ( std.asa* )pointer;
    }

    /// <summary>
    /// Same release pattern for the interface slot: the pointer is returned and the slot is set to
    /// null.
    /// </summary>
    internal static unsafe FormatCheck.Managed.IControlledDealsVisualizer* ReleaseVisualizer( std.ary* pointer )
    {
        FormatCheck.Managed.IControlledDealsVisualizer* released =
            *( FormatCheck.Managed.IControlledDealsVisualizer** )pointer;
        *( FormatCheck.Managed.IControlledDealsVisualizer** )pointer = null;
        return released;
    }

    internal static unsafe std.asc* GetVisualizerDeleter( std.ary* pointer )
    {
        return ( std.asc* )pointer;
    }

    internal static unsafe std.asc* ForwardVisualizerDeleter( std.asc* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Only the pointer word is written; nothing is copied from the deleter argument into target.
    /// </summary>
    internal static unsafe std.asb* ConstructVisualizerPair( std.asb* target, std._One_then_variadic_args_t __unnamed000,
                                                             std.asc* _Val1,
                                                             FormatCheck.Managed.IControlledDealsVisualizer** pointer )
    {
        *( FormatCheck.Managed.IControlledDealsVisualizer** )target = *pointer;
        return target;
    }

    internal static unsafe std.ary* ForwardVisualizerPointer( std.ary* _Val )
    {
        return _Val;
    }

    /// <summary>
    /// Stores _Ptr as the owned impl pointer in the slot's only word.
    /// </summary>
    internal static unsafe std.arx* ConstructImplPointer( std.arx* target,
                                                          FormatCheck.Managed.ControlledDealsVisualizerImpl* _Ptr )
    {
        *( FormatCheck.Managed.ControlledDealsVisualizerImpl** )target = _Ptr;
        return target;
    }

    internal static unsafe std.asa* ForwardImplDeleter( std.asa* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Stores the impl pointer at the same address in the interface-typed slot; the same first-byte
    /// rule as in MoveConstructVisualizerFromImpl applies.
    /// </summary>
    internal static unsafe std.asb* ConstructVisualizerPairFromImpl( std.asb* target,
                                                                     std._One_then_variadic_args_t __unnamed000,
                                                                     std.asa* _Val1,
                                                                     FormatCheck.Managed.ControlledDealsVisualizerImpl** pointer )
    {
        *( FormatCheck.Managed.IControlledDealsVisualizer** )target = ( FormatCheck.Managed.IControlledDealsVisualizer* )*pointer;
        return target;
    }

    /// <summary>
    /// Swaps in the new impl pointer and returns the previous one, which the caller must now
    /// dispose of or keep.
    /// </summary>
    internal static unsafe FormatCheck.Managed.ControlledDealsVisualizerImpl* ExchangeImplPointer(
        FormatCheck.Managed.ControlledDealsVisualizerImpl** _Val, void** _New_val )
    {
        FormatCheck.Managed.ControlledDealsVisualizerImpl* old = *_Val;
        *_Val = *( FormatCheck.Managed.ControlledDealsVisualizerImpl** )_New_val;
        return old;
    }

    internal static unsafe FormatCheck.Managed.IControlledDealsVisualizer* ExchangeVisualizerPointer(
        FormatCheck.Managed.IControlledDealsVisualizer** _Val, FormatCheck.Managed.IControlledDealsVisualizer** _New_val )
    {
        FormatCheck.Managed.IControlledDealsVisualizer* old = *_Val;
        *_Val = *_New_val;
        return old;
    }

    internal static unsafe FormatCheck.Managed.IControlledDealsVisualizer* ReplaceVisualizerPointer(
        FormatCheck.Managed.IControlledDealsVisualizer** _Val, void** _New_val )
    {
        FormatCheck.Managed.IControlledDealsVisualizer* old = *_Val;
        *_Val = *( FormatCheck.Managed.IControlledDealsVisualizer** )_New_val;
        return old;
    }

    /// <summary>
    /// Returns target unchanged; nothing is read from source.
    /// </summary>
    internal static unsafe std.asc* ConvertImplDeleter( std.asc* target, std.asa* source )
    {
        return target;
    }

    internal static unsafe FormatCheck.Managed.IControlledDealsVisualizer** ForwardVisualizerAddress(
        FormatCheck.Managed.IControlledDealsVisualizer** _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the impl pointer into the first word of the pair; the source location keeps its
    /// value.
    /// </summary>
    internal static unsafe std.arz* ConstructImplPair( std.arz* target, std._Zero_then_variadic_args_t __unnamed000,
                                                       FormatCheck.Managed.ControlledDealsVisualizerImpl** pointer )
    {
        *( FormatCheck.Managed.ControlledDealsVisualizerImpl** )target = *pointer;
        return target;
    }

    internal static unsafe FormatCheck.Managed.ControlledDealsVisualizerImpl** ForwardImplAddress(
        FormatCheck.Managed.ControlledDealsVisualizerImpl** _Arg )
    {
        return _Arg;
    }

    internal static unsafe FormatCheck.Managed.ControlledDealsVisualizerImpl** MoveImplAddress(
        FormatCheck.Managed.ControlledDealsVisualizerImpl** _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Returns target unchanged; buffer is not read.
    /// </summary>
    internal static unsafe boost.detail.do_not_construct_out_stream_t* ConstructOutStreamPlaceholder(
        boost.detail.do_not_construct_out_stream_t* target, boost.detail.do_not_construct_out_buffer_t* buffer )
    {
        return target;
    }

    /// <summary>
    /// Treats the canceller object as std.asp storage and hands it to iid, so both types share the
    /// same layout from offset 0.
    /// </summary>
    internal static unsafe void DestroyCancellerFunction( std.asn* function )
    {
        iid( ( std.asp* )function );
    }

    /// <summary>
    /// The first int of root is a GCHandle value stored as a 32-bit number. The handle has to be
    /// allocated before this call, and the cast requires its target to be an XmlToPdfCanceller.
    /// </summary>
    [ SecuritySafeCritical ]
    internal static unsafe XmlToPdf.XmlToPdfCanceller GetCanceller( aso* root )
    {
        // The int is widened to IntPtr before conversion, so this layout works only where a handle
        // fits in four bytes.
        IntPtr handlePointer = new IntPtr( *( int* )root );
        GCHandle handle = ( GCHandle )handlePointer;
        return ( XmlToPdf.XmlToPdfCanceller )handle.Target;
    }

    /// <summary>
    /// Replaces the object that the existing handle refers to; the handle itself and the int in
    /// root are not changed.
    /// </summary>
    [ SecurityCritical ]
    [ DebuggerStepThrough ]
    internal static unsafe aso* SetCanceller( aso* root, XmlToPdf.XmlToPdfCanceller t )
    {
        IntPtr handlePointer = new IntPtr( *( int* )root );
        GCHandle handle = ( GCHandle )handlePointer;
        handle.Target = ( object )t;
        return root;
    }

    internal static unsafe void DestroyFunctionStorage( std.asp* function )
    {
        iid( function );
    }

    /// <summary>
    /// Returns the buffer pointer and clears the slot, so ownership of the bytes moves to the
    /// caller.
    /// </summary>
    internal static unsafe sbyte* ReleaseMarshalBuffer( msclr.interop.details.asr* buffer )
    {
        sbyte* released = *( sbyte** )buffer;
        *( sbyte** )buffer = null;
        return released;
    }

    /// <summary>
    /// Reads the buffer pointer and leaves the slot as it is.
    /// </summary>
    internal static unsafe sbyte* GetMarshalBuffer( msclr.interop.details.asr* buffer )
    {
        return *( sbyte** )buffer;
    }

    /// <summary>
    /// Passes the stored word to los as an int; after ReleaseMarshalBuffer that word is zero.
    /// </summary>
    internal static unsafe void FreeMarshalBuffer( msclr.interop.details.asr* buffer )
    {
        los( *( int* )buffer );
    }

    /// <summary>
    /// Stores the result of lrb for the requested size in the buffer's only word, to be released
    /// later by FreeMarshalBuffer or taken over by ReleaseMarshalBuffer.
    /// </summary>
    internal static unsafe msclr.interop.details.asr* ConstructMarshalBuffer( msclr.interop.details.asr* buffer,
                                                                             uint _size )
    {
        *( int* )buffer = ( int )lrb( _size );
        return buffer;
    }

    internal static unsafe uint StringLength( std.fq* text )
    {
        return *( uint* )( ( byte* )text + 16 );
    }

    /// <summary>
    /// Measures the zero-terminated input first, without counting the terminator ("abc" gives 3),
    /// then lets fop assign exactly that many bytes.
    /// </summary>
    internal static unsafe std.fq* AssignCString( std.fq* target, sbyte* _Ptr )
    {
        sbyte* end = _Ptr;
        while ( *end != 0 ) {
            end++;
        }
        int length = ( int )( end - _Ptr );
        return fop( target, _Ptr, ( uint )length );
    }

    /// <summary>
    /// Callable storage keeps its impl pointer at offset 36; null means no callable is stored.
    /// </summary>
    internal static unsafe std.ast* GetFunctionImpl( std.asp* function )
    {
        return *( std.ast** )( ( byte* )function + 36 );
    }

    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool IsFunctionEmpty( std.asp* function )
    {
        return *( std.ast** )( ( byte* )function + 36 ) == null;
    }

    internal static unsafe std.asp* ConstructEmptyFunction( std.asp* function )
    {
        *( std.ast** )( ( byte* )function + 36 ) = null;
        return function;
    }

    internal static unsafe void SetFunctionImpl( std.asp* function, std.ast* _Ptr )
    {
        *( std.ast** )( ( byte* )function + 36 ) = _Ptr;
    }

    /// <summary>
    /// True when the impl pointer points back at the storage itself, meaning the callable was built
    /// inside the object's own bytes and not allocated separately.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool IsFunctionLocal( std.asp* function )
    {
        return *( void** )( ( byte* )function + 36 ) == ( void* )function;
    }

    internal static unsafe FormatCheck.Document* GetDocument( std.asv* holder )
    {
        return *( FormatCheck.Document** )holder;
    }

    internal static unsafe FormatCheck.Document* GetDocumentFromHolder( std.asx* holder )
    {
        return *( FormatCheck.Document** )holder;
    }

    /// <summary>
    /// Hands both objects to iin as std.asp storage; the canceller type is reinterpreted without
    /// any offset.
    /// </summary>
    internal static unsafe void TransferCancellerFunction( std.asn* target, std.asn* _Right )
    {
        iin( ( std.asp* )target, ( std.asp* )_Right );
    }

    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool TryConvertToUnsigned( std.fq* arg, uint* result )
    {
        return iiu( arg, result );
    }

    internal static unsafe std.asp* ForwardFunctionStorage( std.asp* _Arg )
    {
        return _Arg;
    }

    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool StreamToUnsigned( boost.detail.asz* source, uint* output )
    {
        return ije( source, output );
    }

    /// <summary>
    /// A plain two-pointer range: begin at offset 0, end at offset 4.
    /// </summary>
    internal static unsafe boost.detail.asz* ConstructCharRange( boost.detail.asz* range, sbyte* begin, sbyte* end )
    {
        *( sbyte** )range = begin;
        *( sbyte** )( ( byte* )range + 4 ) = end;
        return range;
    }

    /// <summary>
    /// The std.ata layout keeps its finish pointer at offset 8, and GetRangeStart reads offset 4;
    /// this differs from ConstructCharRange's layout.
    /// </summary>
    internal static unsafe sbyte* GetRangeFinish( boost.detail.ata* source )
    {
        return *( sbyte** )( ( byte* )source + 8 );
    }

    internal static unsafe sbyte* GetRangeStart( boost.detail.ata* source )
    {
        return *( sbyte** )( ( byte* )source + 4 );
    }

    /// <summary>
    /// Sets start to two bytes into the object and finish to the address of the start field, so the
    /// initial range covers the bytes at offsets 2 and 3.
    /// </summary>
    internal static unsafe boost.detail.ata* ConstructStreamSource( boost.detail.ata* source )
    {
        sbyte** start = ( sbyte** )( ( byte* )source + 4 );
        *start = ( sbyte* )source + 2;
        *( sbyte** )( ( byte* )source + 8 ) = ( sbyte* )start;
        return source;
    }

    /// <summary>
    /// Points the range at the string's own characters without copying them, so the string must
    /// stay alive and unchanged while the source is read. Always returns true.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool LoadString( boost.detail.ata* source, std.fq* str )
    {
        sbyte* data = *( uint* )( ( byte* )str + 20 ) < 16u ? ( sbyte* )str : *( sbyte** )str;
        *( sbyte** )( ( byte* )source + 4 ) = data;
        *( sbyte** )( ( byte* )source + 8 ) = data + *( int* )( ( byte* )str + 16 );
        return true;
    }

    /// <summary>
    /// Lays out the converter: byte 0 is set to 0, the int at 4 is set to 1, the output pointer is
    /// at 8, and begin and end are at 12 and 16. ConvertDigits reads and moves the last two.
    /// </summary>
    internal static unsafe boost.detail.atc* ConstructUnsignedConverter( boost.detail.atc* converter, uint* value,
                                                                         sbyte* begin, sbyte* end )
    {
        *( sbyte* )converter = 0;
        *( int* )( ( byte* )converter + 4 ) = 1;
        *( uint** )( ( byte* )converter + 8 ) = value;
        *( sbyte** )( ( byte* )converter + 12 ) = begin;
        *( sbyte** )( ( byte* )converter + 16 ) = end;
        return converter;
    }

    /// <summary>
    /// Frees the 8-byte impl block only when _Dealloc is true; otherwise the memory stays
    /// untouched.
    /// </summary>
    internal static unsafe void DeleteFunctionImpl( std.atd* impl, [ MarshalAs( UnmanagedType.U1 ) ] bool _Dealloc )
    {
        if ( _Dealloc ) {
            delete( ( void* )impl, 8u );
        }
    }

    /// <summary>
    /// The callable begins after the impl's first 4-byte word.
    /// </summary>
    internal static unsafe void* GetFunctionTarget( std.atd* impl )
    {
        return ( void* )( ( byte* )impl + 4 );
    }

    internal static unsafe sbyte* StringData( std.fq* text )
    {
        return *( uint* )( ( byte* )text + 20 ) < 16u ? ( sbyte* )text : *( sbyte** )text;
    }

    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool CharsEqual( sbyte* _Left, sbyte* _Right )
    {
        return *_Left == *_Right;
    }

    /// <summary>
    /// Calls ijw once for each position from the stored end back down to begin, including begin
    /// itself, and stops with false at the first failure.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool ConvertDigits( boost.detail.atc* converter )
    {
        sbyte** end = ( sbyte** )( ( byte* )converter + 16 );
        sbyte** begin = ( sbyte** )( ( byte* )converter + 12 );
        // The end field inside the converter is moved back itself, so after a full pass it sits
        // one byte before begin.
        while ( *end >= *begin ) {
            if ( !ijw( converter ) ) {
                return false;
            }
            *end = *end - 1;
        }
        return true;
    }

    internal static unsafe void ConstructBoostTag( boost.atb* tag, void* argument )
    {
    }

    internal static unsafe std.ast* IdentityFunctionImpl( std.ast* impl )
    {
        return impl;
    }

    /// <summary>
    /// Adds _Off to the data pointer without checking it against the length, so the caller must
    /// keep the offset within the buffer.
    /// </summary>
    internal static unsafe sbyte* StringCharAt( std.fq* text, uint _Off )
    {
        sbyte* data = *( uint* )( ( byte* )text + 20 ) < 16u ? ( sbyte* )text : *( sbyte** )text;
        return data + ( int )_Off;
    }

    /// <summary>
    /// The decimal point character is stored at offset 12 of the facet, and the thousands separator
    /// at offset 13.
    /// </summary>
    internal static unsafe sbyte GetDecimalPoint( std.qc* facet )
    {
        return *( sbyte* )( ( byte* )facet + 12 );
    }

    internal static unsafe sbyte GetThousandsSeparator( std.qc* facet )
    {
        return *( sbyte* )( ( byte* )facet + 13 );
    }

    /// <summary>
    /// Frees the three buffers at offsets 8, 16 and 20 with the C runtime free, which accepts null.
    /// The facet object itself is not freed.
    /// </summary>
    internal static unsafe void TidyNumpunct( std.qc* facet )
    {
        free( *( void** )( ( byte* )facet + 8 ) );
        free( *( void** )( ( byte* )facet + 16 ) );
        free( *( void** )( ( byte* )facet + 20 ) );
    }

    /// <summary>
    /// A null facet is skipped; otherwise only the facet's buffers are freed, not the facet.
    /// </summary>
    internal static unsafe void DestroyNumpunctHolder( std.wp* holder )
    {
        std.qc* facet = *( std.qc** )holder;
        if ( facet != null ) {
            TidyNumpunct( facet );
        }
    }

    /// <summary>
    /// Returns the byte unchanged; the other two arguments are not read.
    /// </summary>
    internal static unsafe sbyte MakeLocalChar( sbyte _Byte, sbyte* __unnamed001, _Cvtvec* __unnamed002 )
    {
        return _Byte;
    }

    /// <summary>
    /// The C string's length is found by scanning to its zero byte. ild then compares the two
    /// counted ranges, so the terminator is never part of the comparison.
    /// </summary>
    internal static unsafe int CompareString( std.fq* text, sbyte* _Ptr )
    {
        sbyte* end = _Ptr;
        while ( *end != 0 ) {
            end++;
        }
        int length = ( int )( end - _Ptr );
        uint size = *( uint* )( ( byte* )text + 16 );
        sbyte* data = *( uint* )( ( byte* )text + 20 ) < 16u ? ( sbyte* )text : *( sbyte** )text;
        return ild( data, size, _Ptr, ( uint )length );
    }

    /// <summary>
    /// Both operands are resolved to a data pointer and length using the same inline-buffer rule,
    /// then compared by ild.
    /// </summary>
    internal static unsafe int CompareString( std.fq* text, std.fq* _Right )
    {
        uint rightSize = *( uint* )( ( byte* )_Right + 16 );
        sbyte* rightData = *( uint* )( ( byte* )_Right + 20 ) < 16u ? ( sbyte* )_Right : *( sbyte** )_Right;
        uint size = *( uint* )( ( byte* )text + 16 );
        sbyte* data = *( uint* )( ( byte* )text + 20 ) < 16u ? ( sbyte* )text : *( sbyte** )text;
        return ild( data, size, rightData, rightSize );
    }

    /// <summary>
    /// Only the word at offset 4 is written, with the result of lqp(true); the word at offset 0 is
    /// left as it was.
    /// </summary>
    internal static unsafe std.locale* ConstructDefaultLocale( std.locale* locale )
    {
        *( int* )( ( byte* )locale + 4 ) = ( int )lqp( true );
        return locale;
    }

    internal static unsafe std._Facet_base** ForwardFacetPointer( std._Facet_base** _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the facet pointer into the pair's first word; the source keeps its value.
    /// </summary>
    internal static unsafe std.jg* ConstructFacetPair( std.jg* target, std._Zero_then_variadic_args_t __unnamed000,
                                                       std._Facet_base** pointer )
    {
        *( std._Facet_base** )target = *pointer;
        return target;
    }

    internal static unsafe std.jh* ConstructFacetPointer( std.jh* target, std._Facet_base* _Ptr )
    {
        *( std._Facet_base** )target = _Ptr;
        return target;
    }

    internal static unsafe std.ji* GetFacetDeleter( std.jg* pair )
    {
        return ( std.ji* )pair;
    }

    /// <summary>
    /// Swaps in the new facet pointer and returns the old one; _New_val is not changed.
    /// </summary>
    internal static unsafe std._Facet_base* ExchangeFacetPointer( std._Facet_base** _Val, void** _New_val )
    {
        std._Facet_base* old = *_Val;
        *_Val = *( std._Facet_base** )_New_val;
        return old;
    }

    /// <summary>
    /// Returns the facet and clears the slot, so the slot's later cleanup has nothing to release.
    /// </summary>
    internal static unsafe std._Facet_base* ReleaseFacet( std.jh* pointer )
    {
        std._Facet_base* released = *( std._Facet_base** )pointer;
        *( std._Facet_base** )pointer = null;
        return released;
    }

    internal static unsafe std.fq* ForwardString( std.fq* _Val )
    {
        return _Val;
    }

    internal static unsafe void SwapAllocators( std.fs* _Left, std.fs* _Right )
    {
    }

    /// <summary>
    /// Reads the length at offset 16 as an int, so only a length of exactly zero counts as empty.
    /// </summary>
    [ return: MarshalAs( UnmanagedType.U1 ) ]
    internal static unsafe bool IsStringEmpty( std.fq* text )
    {
        return *( int* )( ( byte* )text + 16 ) == 0;
    }

    internal static unsafe void IgnoreException( std.exception* exception )
    {
    }

    internal static unsafe sbyte* StringCharAtMutable( std.fq* text, uint _Off )
    {
        sbyte* data = *( uint* )( ( byte* )text + 20 ) < 16u ? ( sbyte* )text : *( sbyte** )text;
        return data + ( int )_Off;
    }

    /// <summary>
    /// Writes the new length, then a zero byte at that index, so the text stays terminated.
    /// _Newsize must not exceed the capacity, because nothing is reallocated.
    /// </summary>
    internal static unsafe void TruncateString( std.fq* text, uint _Newsize )
    {
        sbyte* data = *( uint* )( ( byte* )text + 20 ) < 16u ? ( sbyte* )text : *( sbyte** )text;
        *( int* )( ( byte* )text + 16 ) = ( int )_Newsize;
        data[ ( int )_Newsize ] = 0;
    }

    /// <summary>
    /// Example: with length 5, a new size of 2 truncates and writes a zero at index 2, while a new
    /// size of 8 calls ilz to add 3 copies of _Ch. An equal size goes through truncation and only
    /// rewrites the terminator.
    /// </summary>
    internal static unsafe void ResizeString( std.fq* text, uint _Newsize, sbyte _Ch )
    {
        uint size = *( uint* )( ( byte* )text + 16 );
        if ( _Newsize <= size ) {
            TruncateString( text, _Newsize );
        }
        else {
            ilz( text, _Newsize - size, _Ch );
        }
    }

    internal static unsafe void DestroyNds2015VisualizerInterface( FormatCheck.Managed.INds2015Visualizer* visualizer )
    {
    }

    internal static unsafe FormatCheck.Managed.INds2015Visualizer* AssignNds2015VisualizerInterface(
        FormatCheck.Managed.INds2015Visualizer* target, FormatCheck.Managed.INds2015Visualizer* source )
    {
        return target;
    }

    /// <summary>
    /// Same rule as the ControlledDeals variant: bit 0 of flags frees the 4-byte block, and the
    /// address is always returned.
    /// </summary>
    internal static unsafe void* DeleteNds2015VisualizerInterface( FormatCheck.Managed.INds2015Visualizer* visualizer,
                                                                   uint flags )
    {
        if ( ( flags & 1u ) != 0u ) {
            delete( ( void* )visualizer, 4u );
        }
        return ( void* )visualizer;
    }

    /// <summary>
    /// The owning slot is at offset 4. The self-assignment check and the source slot being cleared
    /// before imz runs work as in MoveAssignControlledDealsVisualizer.
    /// </summary>
    internal static unsafe FormatCheck.Managed.Nds2015Visualizer* MoveAssignNds2015Visualizer(
        FormatCheck.Managed.Nds2015Visualizer* target, FormatCheck.Managed.Nds2015Visualizer* source )
    {
        std.atk* sourcePointer = ( std.atk* )( ( byte* )source + 4 );
        std.atk* targetPointer = ( std.atk* )( ( byte* )target + 4 );
        if ( targetPointer != sourcePointer ) {
            FormatCheck.Managed.INds2015Visualizer* moved = *( FormatCheck.Managed.INds2015Visualizer** )sourcePointer;
            *( FormatCheck.Managed.INds2015Visualizer** )sourcePointer = null;
            imz( targetPointer, moved );
        }
        return target;
    }

    /// <summary>
    /// Reads the interface pointer without clearing the slot, so ownership stays with the slot.
    /// </summary>
    internal static unsafe FormatCheck.Managed.INds2015Visualizer* GetNds2015Visualizer( std.atk* pointer )
    {
        return *( FormatCheck.Managed.INds2015Visualizer** )pointer;
    }

    /// <summary>
    /// The deleter view shares the slot's address, so no offset is added; the same holds for the
    /// pair deleter below.
    /// </summary>
    internal static unsafe std.atm* GetNds2015ImplDeleter( std.atl* pointer )
    {
        return ( std.atm* )pointer;
    }

    internal static unsafe std.ato* GetNds2015VisualizerPairDeleter( std.atn* pair )
    {
        return ( std.ato* )pair;
    }
}
