internal partial class Module1 {
/// <summary>
/// Puts _Meta back into the input. Backing up inside the get area is tried first, then ungetc on
/// the handle at offset 76, then the one-byte buffer at offset 60. It returns _Meta on success or
/// -1 on failure, except that a successful back-up with _Meta of -1 returns 0.
/// </summary>
internal static unsafe int fdv(std.qg* a, int _Meta) {
// Backing up is allowed only when ioi's pointer is past ioj's pointer and either _Meta is -1 or
// the byte just before ioi's pointer equals _Meta. For example, _Meta 65 matches a preceding 'A'.
if (ioi((std.gf*)a) != null
            && ioj((std.gf*)a) < ioi((std.gf*)a)
            && (-1 == _Meta
            || (byte)(*(ioi((std.gf*)a) - 1)) == _Meta))
            {
iod(((std.gf*)a));
// A -1 request reports 0 so that the caller cannot mistake a success for the -1 failure value.
return (((_Meta == -1)
? 0
: _Meta)
);
}
uint _Cfile = (uint)(*(int*)((byte*)a + 76));
// The fallback paths run only with a nonzero handle at offset 76 and a real character, because a
// -1 has nothing to push.
if (_Cfile != 0 && -1 != _Meta)
            {
// ungetc is tried only when the converter field at offset 56 is zero, which fer sets when no
// conversion is needed.
if (*(int*)((byte*)a + 56) == 0
            && ungetc((byte)_Meta, (int)_Cfile) != -1)
            {
return (_Meta);
}
var _Endp = (sbyte*)((byte*)a + 60);
// The one-byte buffer can hold only one pushed character, so it is not used while reading already
// points into it.
if (ioi(((std.gf*)a)) != _Endp)
            {
*_Endp = (sbyte)_Meta;
// fep switches the get area onto the byte just stored, so the next read returns it.
fep(a);
return (_Meta);
}
}
return (-1);
}
internal static unsafe sbyte fdx(int* _Meta) {
// Keeps only the low byte, so 0x141 becomes 0x41.
return (((sbyte)((*_Meta))));
}
internal static unsafe void fdy(std.qg* a) {
// The unlock is skipped when the handle at offset 76 is zero, which matches fdz skipping the lock.
uint _Stream = (uint)(*(int*)((byte*)a + 76));
if (_Stream != 0)
            {
_unlock_file(_Stream);
}
}
internal static unsafe void fdz(std.qg* a) {
uint _Stream = (uint)(*(int*)((byte*)a + 76));
if (_Stream != 0)
            {
_lock_file(_Stream);
}
}
internal static unsafe sbyte* fed(msclr.interop.details.qh* a) {
// The stored pointer is handed back and the slot is zeroed, so the caller now owns it and fef will
// find nothing left to free.
var tmp0_temp = (sbyte*)(*(int*)a);
*(int*)a = 0;
return (tmp0_temp);
}
internal static unsafe sbyte* fee(msclr.interop.details.qh* a) {
// Unlike fed, this leaves the stored pointer in place.
return ((sbyte*)(*(int*)a));
}
internal static unsafe void fef(msclr.interop.details.qh* a) {
inj(*(int*)a);
}
internal static unsafe msclr.interop.details.qh* feg(msclr.interop.details.qh* a, uint _size) {
(((int*)(((msclr.interop.details.qh*)(a)))))[0] = iox(_size);
return (a);
}
internal static unsafe void feh(std.ej* a, uint _Newsize, sbyte _Ch) {
// Growing passes the difference to fcj with the fill character. For example, size 5 and new size 8
// pass 3.
uint _Mysize = (uint)(*(int*)((byte*)a + 16));
if (_Newsize <= _Mysize) {
fev(a, _Newsize);
} else {
fcj(a, ((_Newsize-_Mysize)), _Ch);
}
}
internal static unsafe sbyte* irr(std.ej* a, uint _Off) {
var _Ptr = (sbyte*)a;
// A capacity field at offset 20 of 16 or more means the text lives in a separate block whose
// pointer sits at offset 0. Below 16 the characters are stored inline at the start of a.
if ((uint)(*(int*)((byte*)a + 20)) >= 16)
                { _Ptr = (sbyte*)(*(int*)a); }
return ((_Ptr+_Off));
}
internal static unsafe long fek(std.hc* a) {
// The result is the sum of the two 64-bit fields at offsets 8 and 0.
return (*(long*)((byte*)a + 8) + *(long*)a);
}
internal static unsafe std.co* fen(std.co* a) {
ffg(a);
return a;
}
internal static unsafe sbyte feo(std.co* a) {
// The flag at offset 4 being zero means the current character has not been fetched yet. It is read
// on demand and cached at offset 5.
if (0 == *((byte*)a + 4)) {
fff(a);
}
return (*((sbyte*)a + 5));
}
internal static unsafe void fep(std.qg* a) {
var _Smallbuf = (sbyte*)((byte*)a + 60);
// The previous begin and end are saved at offsets 80 and 84 only when reading is not already on
// the small buffer. A repeated call therefore keeps the original buffer rather than saving the
// small buffer over it.
if (ioj(((std.gf*)a)) != _Smallbuf) {
*(int*)((byte*)a + 80) = (int)ioj((std.gf*)a);
*(int*)((byte*)a + 84) = (int)iog((std.gf*)a);
}
// The get area becomes the single byte at offset 60: begin and current point at it, and the end is
// one past it.
ioq(((std.gf*)a), _Smallbuf, _Smallbuf, _Smallbuf + 1);
}
internal static unsafe void feq(std.qg* a) {
var _Smallbuf = (sbyte*)((byte*)a + 60);
// The saved area is restored only while reading is on the small buffer, so this undoes fep and
// does nothing otherwise.
if (ioj(((std.gf*)a)) == _Smallbuf) {
var _Savedfirst = (sbyte*)(*(int*)((byte*)a + 80));
ioq(((std.gf*)a), _Savedfirst, _Savedfirst, (sbyte*)(*(int*)((byte*)a + 84)));
}
}
internal static unsafe void fer(std.qg* a, std.gg* _Newcvt) {
// When inq is true, the converter field is cleared, which also re-enables the ungetc path in fdv.
// Otherwise the facet is stored and iop is called.
if (inq(((std.codecvt_base*)_Newcvt))) {
*(int*)((byte*)a + 56) = 0;
} else {
*(int*)((byte*)a + 56) = (int)_Newcvt;
iop(((std.gf*)a));
}
}
internal static unsafe void fev(std.ej* a, uint _Newsize) {
var _Ptr = (sbyte*)a;
if ((uint)(*(int*)((byte*)a + 20)) >= 16)
                { _Ptr = (sbyte*)(*(int*)a); }
*(int*)((byte*)a + 16) = (int)_Newsize;
_Ptr[_Newsize] = 0;
}
internal static unsafe sbyte* few(std.ej* a) {
var _Ptr = (sbyte*)a;
if ((uint)(*(int*)((byte*)a + 20)) >= 16)
                { _Ptr = (sbyte*)(*(int*)a); }
return (_Ptr);
}
internal static unsafe sbyte* iru(std.ej* a) {
var _Ptr = (sbyte*)a;
if ((uint)(*(int*)((byte*)a + 20)) >= 16)
                { _Ptr = (sbyte*)(*(int*)a); }
return (_Ptr);
}
internal static unsafe std.ej* fez(std.ej* a, uint _Off, uint _Count) {
// An offset greater than the length at offset 16 goes to ffm. An offset equal to the length passes
// the check.
if ((uint)(*(int*)((byte*)a + 16)) < _Off) {
ffm();
}
return (ffj(a, _Off, _Count));
}
internal static int ffb() {
// -1 is the end value that fdv and ffc test _Meta against.
return (-1);
}
internal static unsafe int ffc(int* _Meta) {
int _Ch = (*_Meta);
var tmp6_ternary_target = 0;
// Maps the end value -1 to 0 and returns every other value unchanged.
if (-1 == _Ch)
                { tmp6_ternary_target = 0; } else { tmp6_ternary_target = _Ch; };
return (tmp6_ternary_target);
}
internal static unsafe bool ffd(int* _Left, int* _Right) {
return ((((*_Left) == (*_Right))));
}
internal static unsafe int ffe(sbyte* _Ch) {
// Goes through byte so that 0xFF becomes 255 and not -1, which keeps real characters distinct from
// the end value.
return (((int)(((byte)((*_Ch))))));
}
internal static unsafe sbyte fff(std.co* a) {
int _Ch;
uint _State = (uint)(*(int*)a);
// A zero handle or a -1 from ios turns the iterator into an end iterator by zeroing the handle.
// Either way the fetched flag is set.
if (_State != 0 && -1 != (_Ch = ios(_State))) {
*((sbyte*)a + 5) = (sbyte)_Ch;
} else {
*(int*)a = 0;
}
(((byte*)(a))+4)[0] = 1;
return (*((sbyte*)a + 5));
}
internal static unsafe void ffg(std.co* a) {
uint _State = (uint)(*(int*)a);
// After a successful advance the fetched flag is cleared so the next read calls fff. A failed
// advance turns the iterator into an end iterator with the flag set.
if (_State != 0 && -1 != iot(_State)) {
(((byte*)(a))+4)[0] = 0;
} else {
*(int*)a = 0;
(((byte*)(a))+4)[0] = 1;
}
}
internal static unsafe void ffk(std.hb* a, uint _Off) {
if ((uint)(*(int*)((byte*)a + 16)) < _Off) {
ffm();
}
}
internal static unsafe std.co* ffo(std.co* _It) {
return (_It);
}
internal static unsafe bool ffq(std.co* _Left, std.co* _Right) {
return ((ffz(_Left, _Right)
));
}
internal static unsafe bool ffr(std.co* _Left, std.co* _Right) {
return ((!ffz(_Left, _Right)
));
}
internal static unsafe void ffs(std.co* _First, std.co* _Last) {
}
internal static unsafe std.gg* fft(std.gg* _Val) {
return (_Val);
}
internal static unsafe std.qg* ffu(std.qg* _Val) {
return (_Val);
}
internal static unsafe std._Facet_base* ffx(std.ik* a) {
var tmp7_temp = (std._Facet_base*)(*(int*)a);
*(int*)a = 0;
return (tmp7_temp);
}
internal static unsafe bool ffz(std.co* a, std.co* _Right) {
// Both sides are fetched first, because an unfetched iterator may be at the end without its handle
// being cleared yet.
if (0 == *((byte*)a + 4)) {
fff(a);
}
if (0 == *((byte*)_Right + 4)) {
fff(_Right);
}
// Equality only compares whether each handle is zero. Two live iterators are equal regardless of
// position, and two end iterators are also equal.
return ((*(int*)a == 0) == (*(int*)_Right == 0));
}
internal static unsafe std.ej* fga(std.ej* a, uint _Off, sbyte* _Ptr) {
var _Ptr2 = _Ptr;
// Counts bytes up to the zero terminator and passes that length to the four-argument overload.
while (0 != ((sbyte*)(_Ptr2))[0]) {
_Ptr2 = ((sbyte*)(_Ptr2)+1);
}
return (fga(a, _Off, _Ptr, (uint)(_Ptr2 - _Ptr)));
}
internal static unsafe std.ip* fgb(std.im* a) {
return (((std.ip*)(a)));
}
internal static unsafe std.ik* fge(std.ik* a, std._Facet_base* _Ptr) {
*(int*)a = (int)_Ptr;
return (a);
}
internal static unsafe std._Facet_base* fgh(std._Facet_base** _Val, void** _New_val) {
// Swaps in the new value and returns the old one.
var tmp10_temp = (std._Facet_base*)(*(int*)_Val);
*(int*)_Val = *(int*)_New_val;
return (tmp10_temp);
}
internal static unsafe void fgj(std.qk* a) {
uint _Ptr = (uint)(*(int*)a);
// dzb is not called for a zero handle.
if (0 != _Ptr) {
dzb(_Ptr);
}
}
internal static unsafe std.im* fgk(std.im* a, std._Zero_then_variadic_args_t _DoNotUse_op, std._Facet_base** _Ptrs) {
*(int*)a = *(int*)_Ptrs;
return (a);
}
internal static unsafe std.go* fgl(std.go* _Arg) {
return (_Arg);
}
internal static unsafe std._Facet_base** fgm(std._Facet_base** _Arg) {
return (_Arg);
}
internal static unsafe void* @new(uint _Size, void* _Where, ai.__clr_placement_new_t _PlaceNew) {
return (_Where);
}
internal static unsafe void fgo(std.qw* a) {
gdj(((std.qz*)(a)));
}
internal static unsafe bool gde(std.qw* a) {
// The field at offset 36 is the stored pointer. A nonzero value means something is held, and gdo
// checks whether it points back into a itself.
return (*(int*)((byte*)a + 36) != 0);
}
internal static unsafe void gdg(std.qz* a) {
gdj(a);
}
internal static unsafe std.rb* gdi(std.qz* a) {
return ((std.rb*)(*(int*)((byte*)a + 36)));
}
internal static unsafe bool gdl(std.qz* a) {
return (*(int*)((byte*)a + 36) == 0);
}
internal static unsafe std.qz* gdm(std.qz* a) {
*(int*)((byte*)a + 36) = 0;
return (a);
}
internal static unsafe void gdn(std.qz* a, std.rb* _Ptr) {
*(int*)((byte*)a + 36) = (int)_Ptr;
}
internal static unsafe bool gdo(std.qz* a) {
return (*(int*)((byte*)a + 36) == (int)a);
}
internal static unsafe int* gdp(int* _Arg) {
return (_Arg);
}
internal static unsafe void* @new(uint _Size, void* _Where, af.__clr_placement_new_t _PlaceNew) {
return (_Where);
}
internal static unsafe void* @new(uint _Size, void* _Where, ak.__clr_placement_new_t _PlaceNew) {
return (_Where);
}
internal static unsafe void delete(void* _Where, void* _PlaceArgs, ak.__clr_placement_new_t _PlaceDelete) {
return;
}
internal static float ceilf(float _X) {
return ((float)System.Math.Ceiling((double)_X));
}
internal static unsafe uint gdq(uint _Val, byte* _First, uint _Count) {
uint _Idx = 0;
if (0 < _Count) {
do {
// This is an FNV-1a step: XOR the byte in, then multiply by the FNV prime, wrapping modulo 2^32. A
// count of zero returns _Val unchanged.
_Val = ((((_First[_Idx]) ^ _Val)) * 16777619);
_Idx = ((_Idx+1));
} while (_Idx < _Count);
}
return (_Val);
}
internal static sbyte gdr() {
return (127);
}
internal static uint gdu(uint _Value) {
// A _Value of 0 makes _Value-1 wrap to uint.MaxValue before ipj sees it.
return (((ipj(((_Value-1)))+1)));
}
internal static unsafe boost.no* gdv(boost.no* a, sbyte* _m) {
*(int*)a = (int)_m;
return a;
}
internal static unsafe boost.nf* gdw(boost.nf* a, sbyte* _m) {
*(int*)a = (int)_m;
return a;
}
internal static unsafe boost.na* gdx(boost.na* a, int _w) {
(((int*)(a))[0]) = _w;
return a;
}
internal static unsafe boost.source_location* gdy(boost.source_location* a, sbyte* _f, uint _l, sbyte* _fn, uint _c) {
*(int*)a = (int)_f;
*(int*)((byte*)a + 4) = (int)_fn;
(((uint*)(((byte*)(a))+8)))[0] = _l;
(((uint*)(((byte*)(a))+12)))[0] = _c;
return a;
}
internal static unsafe sbyte* gdz(boost.source_location* a) {
return ((sbyte*)(*(int*)a));
}
internal static unsafe sbyte* gea(boost.source_location* a) {
return ((sbyte*)(*(int*)((byte*)a + 4)));
}
internal static unsafe uint geb(boost.source_location* a) {
return ((((uint*)(((byte*)(a))+8))[0]));
}
internal static unsafe void gec(std.exception* A_0) {
return;
}
internal static unsafe boost.typeindex.stl_type_index* ged(boost.typeindex.stl_type_index* a, type_info* data) {
*(int*)a = (int)data;
return a;
}
internal static unsafe type_info* gee(boost.typeindex.stl_type_index* a) {
return ((type_info*)(*(int*)a));
}
internal static unsafe boost._bi.list0* geo(boost._bi.list0* a) {
return (a);
}
internal static unsafe boost.nm* gep(boost.nm* a) {
return (a);
}
internal static unsafe void gev(std.td* a) {
var _Nohint = (std.td*)((byte*)a + 104);
hfg(_Nohint);
ins(((std.fx*)(_Nohint)));
}
internal static unsafe void gey(boost.property_tree.json_parser.json_parser_error* a) {
ger(((boost.property_tree.file_parser_error*)(a)));
}
internal static unsafe bool gfp(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '\n');
}
internal static unsafe bool gfq(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
// Only space, tab, line feed and carriage return count as whitespace.
return ((c == ' ') || (c == '\t') || (c == '\n') || (c == '\r'));
}
internal static unsafe bool gfr(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '-');
}
internal static unsafe bool gfs(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return ((c == '+') || (c == '-'));
}
internal static unsafe bool gft(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '.');
}
internal static unsafe bool gfu(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return ((c == 'e') || (c == 'E'));
}
internal static unsafe bool gfv(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '0');
}
internal static unsafe bool gfw(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return ((c >= '0') && (c <= '9'));
}
internal static unsafe bool gfx(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
// Excludes '0', so a test of this kind can tell apart a leading digit that may start a longer
// number.
return ((c >= '1') && (c <= '9'));
}
internal static unsafe bool gfy(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '"');
}
internal static unsafe bool gfz(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '\\');
}
internal static unsafe bool gga(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '/');
}
internal static unsafe bool ggb(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == ',');
}
internal static unsafe bool ggc(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '[');
}
internal static unsafe bool ggd(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == ']');
}
internal static unsafe bool gge(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == ':');
}
internal static unsafe bool ggf(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '{');
}
internal static unsafe bool ggg(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == '}');
}
internal static unsafe bool ggh(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'a');
}
internal static unsafe bool ggi(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'b');
}
internal static unsafe bool ggj(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'e');
}
internal static unsafe bool ggk(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'f');
}
internal static unsafe bool ggl(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'l');
}
internal static unsafe bool ggm(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'n');
}
internal static unsafe bool ggn(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'r');
}
internal static unsafe bool ggo(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 's');
}
internal static unsafe bool ggp(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 't');
}
internal static unsafe bool ggq(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
return (c == 'u');
}
internal static unsafe int ggr(boost.property_tree.json_parser.detail.external_wide_encoding* a, char c) {
if (((c >= '0') && (c <= '9'))) {
// Masking with 15 gives the value directly for '0' to '9'.
return (((c & 15)));
}
if (((c >= 'A') && (c <= 'F'))) {
// For letters, masking gives 1 to 6 and adding 9 gives 10 to 15. For example, 'C' (0x43) masks to
// 3 and yields 12.
return (((c & 15)+9));
}
if (((c >= 'a') && (c <= 'f'))) {
return (((c & 15)+9));
}
// Any non-hex character returns -1.
return (-1);
}
internal static unsafe char ggs(boost.property_tree.json_parser.detail.wide_wide_encoding* a, char c) {
return (c);
}
internal static bool ggt(uint codepoint) {
// True for high surrogates, 0xD800 through 0xDBFF.
return ((codepoint & 64512) == 55296);
}
internal static bool ggu(uint codepoint) {
// True for low surrogates, 0xDC00 through 0xDFFF.
return ((codepoint & 64512) == 56320);
}
internal static unsafe DocEngineException* hdm(DocEngineException* a, char* what) {
// At most 4095 wide characters are copied into the 4096-character buffer at the start of a, which
// leaves room for the terminator.
wcsncpy_s((char*)a, 4096, what, 4095);
return (a);
}
internal static unsafe void hdw(std.tj* a) {
var _Nohint = (std.tj*)((byte*)a + 104);
heo(_Nohint);
ipn(((std.fw*)(_Nohint)));
}
internal static unsafe void hdy(boost.tl* a) {
hga(((boost.optional_detail.ts*)(a)));
}
internal static unsafe boost.property_tree.th.const_iterator* heb(boost.iterators.detail.tp* a) {
hok(((boost.multi_index.detail.vm**)(a)));
return (((boost.property_tree.th.const_iterator*)(a)));
}
internal static unsafe std.tq* hec(boost.iterators.detail.tp* a) {
return ((std.tq*)(*(int*)a));
}
internal static unsafe bool hed(boost.tl* a) {
// The first byte says whether a value is held, and hee returns the storage that starts at offset
// 4.
return (*(byte*)a != 0);
}
internal static unsafe std.er* hee(boost.tl* a) {
return (((std.er*)(((byte*)(a))+4)));
}
internal static unsafe void hef(boost.optional_detail.ts* a) {
hga(a);
}
internal static unsafe boost.property_tree.th.iterator* heg(boost.iterators.detail.tt* a) {
hok(((boost.multi_index.detail.vm**)(a)));
return (((boost.property_tree.th.iterator*)(a)));
}
internal static unsafe std.tq* heh(boost.iterators.detail.tt* a) {
return ((std.tq*)(*(int*)a));
}
internal static unsafe ushort hel(std.tu* a, ushort _Meta) {
var _Endptr = iqa((std.ge*)a);
if (_Endptr != null && _Endptr > iqb((std.ge*)a)) {
// 65535 acts as the wide end value. A put-back proceeds when the end value is given, when the
// previous character matches, or when bit 2 of the mode at offset 60 is clear.
if (65535 == _Meta || _Meta == *(ushort*)((byte*)_Endptr - 2) || 0 == ((*((int*)(((byte*)(a))+60)))&2)) {
// ipx steps the current position back by one, and the character is overwritten only for a real
// value.
ipx(((std.ge*)a),  - 1);
if ((65535 == _Meta) == false) {
*(ushort*)iqa((std.ge*)a) = _Meta;
}
var tmp11_ternary_target = 0;
if (_Meta == 65535)
                { tmp11_ternary_target = 0; } else { tmp11_ternary_target = _Meta; };
ushort _Ch = ((ushort)(tmp11_ternary_target));
return (_Ch);
}
}
// Returned when the get area is empty or at its start, or when a different character is refused.
return (65535);
}
internal static unsafe std.jo* her(std.dm* a) {
// The result is the pointer stored at offset 0, advanced by 8 bytes.
return ((std.jo*)(*(int*)a + 8));
}
internal static unsafe bool hes(std.jm* a, std.jm* _Right) {
return (*(int*)a != *(int*)_Right);
}
internal static unsafe std.dm* heu(std.tn* a, std.dm* b) {
*(int*)b = *(int*)((byte*)a + 4);
return (b);
}
internal static unsafe std.tg* hew(std.tv* a) {
return ((std.tg*)(*(int*)((byte*)a + 4)));
}
internal static unsafe std.tg* hex(std.tv* a) {
return ((std.tg*)(*(int*)a));
}
internal static unsafe void hey(std.tv* a) {
hgi(a);
}
}
