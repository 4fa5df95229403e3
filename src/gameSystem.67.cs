public partial class gameSystem
{
    /// <summary>
    /// Public and writable from any class, starting at 0; nothing here limits its range, so it
    /// holds whatever int was last assigned to it for as long as the process runs, since static
    /// fields are never reset between calls.
    /// </summary>
    public static int iphoneX = 0;
    /// <summary>
    /// A separate int from iphoneX, also starting at 0; the two are independent fields, so setting
    /// one never changes the other.
    /// </summary>
    public static int iphoneX_flg = 0;
    /// <summary>
    /// Starts at -1 rather than 0, so any check for a value of 0 or more fails until the field is
    /// first assigned.
    /// </summary>
    private static int back_sys_key_mode = -1;
    /// <summary>
    /// Also starts at -1, like back_sys_key_mode and _titleSelNum, so it stays below every
    /// non-negative value until something writes to it.
    /// </summary>
    private static int final_gage_len = -1;
    /// <summary>
    /// A plain int at 0; being private static, it can only change through members of gameSystem,
    /// and the change then holds for every later call.
    /// </summary>
    private static int first_exec_flg = 0;
    /// <summary>
    /// Zero at start, independent of dialog_trg and the dialog text fields below; none of them is
    /// derived from another.
    /// </summary>
    private static int dialog_draw_out = 0;
    /// <summary>
    /// A long, unlike the int flags around it, so it is as wide as the 64-bit key mask tables
    /// below, whose larger entries do not fit in an int.
    /// </summary>
    private static long dialog_trg = 0L;
    /// <summary>
    /// Starts at -1, so it cannot be mistaken for selection index 0 until it is first assigned.
    /// </summary>
    private static int _titleSelNum = -1;
    /// <summary>
    /// A private int at 0, changed only through gameSystem members.
    /// </summary>
    private static int gchr_tbox_flg = 0;
    /// <summary>
    /// Built once at type initialization with 33 entries, the same count as TrophyTitleTbl, so an
    /// index valid in one is valid in the other. Each entry passes six ints to TrophyTbl. The first
    /// argument takes only 0, 1, 2 or 3, and the single entry with 3 has -1 in all five other
    /// places. Most rows end in three -1 values; the three rows whose fourth and fifth arguments
    /// are 0 and 149 differ only in the sixth, which steps 10, 20, 30. Rows whose first argument is
    /// 2 come in runs of three that share the second argument and count the third 1, 2, 3.
    /// </summary>
    private static TrophyTbl[] trophyTbl = new TrophyTbl[]
    {
        new TrophyTbl(0, 400, 1, -1, -1, -1),
        new TrophyTbl(0, 400, 2, -1, -1, -1),
        new TrophyTbl(1, 1, 27, -1, -1, -1),
        new TrophyTbl(0, 405, 2, -1, -1, -1),
        new TrophyTbl(0, 426, 2, -1, -1, -1),
        new TrophyTbl(1, 2, 220, -1, -1, -1),
        new TrophyTbl(1, 4083, 18, -1, -1, -1),
        new TrophyTbl(1, 4083, 23, 0, 149, 10),
        new TrophyTbl(1, 4083, 23, 0, 149, 20),
        new TrophyTbl(1, 4083, 23, 0, 149, 30),
        new TrophyTbl(2, 160, 1, -1, -1, -1),
        new TrophyTbl(2, 160, 2, -1, -1, -1),
        new TrophyTbl(2, 160, 3, -1, -1, -1),
        new TrophyTbl(2, 161, 1, -1, -1, -1),
        new TrophyTbl(2, 161, 2, -1, -1, -1),
        new TrophyTbl(2, 161, 3, -1, -1, -1),
        new TrophyTbl(2, 162, 1, -1, -1, -1),
        new TrophyTbl(2, 162, 2, -1, -1, -1),
        new TrophyTbl(2, 162, 3, -1, -1, -1),
        new TrophyTbl(2, 163, 1, -1, -1, -1),
        new TrophyTbl(2, 163, 2, -1, -1, -1),
        new TrophyTbl(2, 163, 3, -1, -1, -1),
        new TrophyTbl(2, 164, 1, -1, -1, -1),
        new TrophyTbl(2, 164, 2, -1, -1, -1),
        new TrophyTbl(2, 164, 3, -1, -1, -1),
        new TrophyTbl(2, 165, 1, -1, -1, -1),
        new TrophyTbl(2, 165, 2, -1, -1, -1),
        new TrophyTbl(2, 165, 3, -1, -1, -1),
        new TrophyTbl(3, -1, -1, -1, -1, -1),
        new TrophyTbl(0, 134, 1, -1, -1, -1),
        new TrophyTbl(0, 134, 2, -1, -1, -1),
        new TrophyTbl(0, 134, 3, -1, -1, -1),
        new TrophyTbl(0, 134, 4, -1, -1, -1)
    };
    /// <summary>
    /// A private int starting at 0; as a static field it keeps its last value for the life of the
    /// process.
    /// </summary>
    private static int scr_snd_memo = 0;
    /// <summary>
    /// Thirty-two single-bit masks where entry i equals 1L &lt;&lt; (14 + i): entry 0 is 16384 (bit
    /// 14) and entry 31 is 35184372088832 (bit 45). They equal key_idx_flg_tbl entries 14 to 45 one
    /// for one, so sc_key_tbl[i] == key_idx_flg_tbl[i + 14]. Entries from index 17 on are bit 31 or
    /// higher and exceed int range, so the table must stay long; casting an entry to int loses it.
    /// Because each entry has exactly one bit, OR-ing any subset gives a mask from which each entry
    /// can be tested again with &amp;.
    /// </summary>
    private static long[] sc_key_tbl = new long[]
    {
        16384L, 32768L, 65536L, 131072L, 262144L, 524288L, 1048576L, 2097152L,
        4194304L, 8388608L, 16777216L, 33554432L, 67108864L, 134217728L, 268435456L, 536870912L,
        1073741824L, 2147483648L, 4294967296L, 8589934592L, 17179869184L, 34359738368L, 68719476736L, 137438953472L,
        274877906944L, 549755813888L, 1099511627776L, 2199023255552L, 4398046511104L, 8796093022208L, 17592186044416L, 35184372088832L
    };
    /// <summary>
    /// Twelve three-letter English month abbreviations with index 0 for January, so a 1-based month
    /// such as DateTime.Month needs 1 subtracted first: month 3 reads month_en[2], "Mar", and month
    /// 12 reads month_en[11]. Passing the month number unchanged would shift every name by one and
    /// throw IndexOutOfRangeException for 12. readonly fixes only the array reference; its elements
    /// can still be overwritten.
    /// </summary>
    private static readonly string[] month_en = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
    /// <summary>
    /// Public and writable from any class, starting at 0, with no range check of its own.
    /// </summary>
    public static int kakin_point_add_req = 0;
    /// <summary>
    /// DateTime.Now is evaluated once, when gameSystem's static fields are initialised, not on each
    /// read; until code assigns a new time it holds that moment, so any elapsed-time comparison
    /// against it measures from type initialization. DateTime.Now is local time, so changes to the
    /// clock or time zone can make a later Now fall before or jump past this value.
    /// </summary>
    private static System.DateTime photon_www_time_out = System.DateTime.Now;
    /// <summary>
    /// A long, so a count above int's 2,147,483,647 limit fits without overflow; it starts at 0.
    /// </summary>
    private static long www_load_size = 0L;
    /// <summary>
    /// Eight int arrays of 50 slots each, from def_face_name down to def_face_mouth_sub_type, all
    /// zero-filled at start. They share a size and a name prefix, so code that treats one index as
    /// a single record across them must keep all eight in step when adding or moving entries. Any
    /// index outside 0 to 49 throws IndexOutOfRangeException in each of them.
    /// </summary>
    private static int[] def_face_name = new int[50];
    /// <summary>
    /// Same 50-slot length as def_face_name; enlarging one of the eight def_face arrays without the
    /// others leaves indexes 50 and above valid in some but not all.
    /// </summary>
    private static int[] def_face_chr = new int[50];
    private static int[] def_face_posi = new int[50];
    private static int[] def_face_type = new int[50];
    private static int[] def_face_mouth = new int[50];
    /// <summary>
    /// Zero-filled like its neighbours; every slot reads 0 until written.
    /// </summary>
    private static int[] def_face_tere = new int[50];
    private static int[] def_face_sub_type = new int[50];
    /// <summary>
    /// The last of the eight def_face arrays, also 50 ints; its length is the literal 50, not taken
    /// from any shared constant.
    /// </summary>
    private static int[] def_face_mouth_sub_type = new int[50];
    /// <summary>
    /// A private int starting at 0.
    /// </summary>
    private static int deb_pic_num = 0;
    /// <summary>
    /// Starts at 0, as does screen_shot_timer2 below; the two are separate counters, so updating
    /// one leaves the other unchanged.
    /// </summary>
    private static int screen_shot_timer = 0;
    /// <summary>
    /// Independent of screen_shot_timer; both start at 0.
    /// </summary>
    private static int screen_shot_timer2 = 0;
    /// <summary>
    /// A short that is readonly rather than const: its value 7 is read from this field at run time.
    /// Arithmetic with a short is done in int, so storing a result such as MENU_OPEN_TIME - 1 back
    /// into a short needs an explicit cast.
    /// </summary>
    public static readonly short MENU_OPEN_TIME = 7;
    /// <summary>
    /// Starts as an empty string rather than null, as does sys_dialog_msg, so Length checks and
    /// concatenation on either work before the first assignment.
    /// </summary>
    private static string sys_dialog_titile = "";
    /// <summary>
    /// Paired with the title field above; the two are assigned independently, so one may hold new
    /// text while the other still holds the old.
    /// </summary>
    private static string sys_dialog_msg = "";
    /// <summary>
    /// A readonly int, not const, holding 23; code in other assemblies reads the current value at
    /// run time instead of a copy compiled in.
    /// </summary>
    private static readonly int DrawLineMax = 23;
    /// <summary>
    /// 12 is half of 23 rounded up: two moves of PageMoveLine cover 24, one more than DrawLineMax.
    /// </summary>
    private static readonly int PageMoveLine = 12;
    /// <summary>
    /// Holds 22, one less than DrawLineMax's 23; the two are separate literals, so changing one
    /// does not adjust the other.
    /// </summary>
    private static readonly int DrawLineSize = 22;
    /// <summary>
    /// 624, a readonly int like the three fields above it; no value here is computed from another,
    /// so each must be changed on its own.
    /// </summary>
    private static readonly int WindowMaxH = 624;
    /// <summary>
    /// 4096, equal to 1L &lt;&lt; 12. As a long, products with it are computed in 64 bits, so an
    /// int multiplied by it overflows only past long range. Dividing a negative long by it
    /// truncates toward zero, so -1 / 4096 gives 0, whereas an arithmetic shift right by 12 gives
    /// -1. It is public static and not readonly, so any class can replace the value.
    /// </summary>
    public static long BFIXED = 4096L;
    /// <summary>
    /// Public static but not readonly, holding 150. It sizes sys_touch_on_buff, sys_touch_off_buff
    /// and key_reset_buff below; C# runs static field initializers in the order they appear in the
    /// source text, and this declaration comes first, so those arrays get 150. If it were declared
    /// after them they would be sized from the default 0. Assigning a new value later resizes no
    /// array already created, so loops bounded by this field and the arrays it sized can then
    /// disagree.
    /// </summary>
    public static int SYS_TOUCH_MAX = 150;
    /// <summary>
    /// Public and writable, starting at 1, the multiplicative identity, so a product with it is
    /// unchanged until the field is reassigned.
    /// </summary>
    public static int APL_SIZE_PAR = 1;
    /// <summary>
    /// Every efe_buff_data_* array, together with all_efe_time, efe_ply_mode, efe_ani_cnt and
    /// efe_ani_idx, has 200 slots, so an index from 0 to 199 reaches the same slot in each of them.
    /// The element types differ: sbyte holds -128 to 127, short holds up to 32767, and
    /// efe_buff_data_size is float. Each length is the literal 200, so resizing one means changing
    /// every declaration.
    /// </summary>
    private static short[] efe_buff_data_efe_file_no = new short[200];
    /// <summary>
    /// An sbyte array: a value stored here must stay within -128 to 127, and a cast such as
    /// (sbyte)(127 + 1) wraps to -128 in unchecked code.
    /// </summary>
    private static sbyte[] efe_buff_data_wait_cnt = new sbyte[200];
    /// <summary>
    /// Zero-filled sbytes, like the other sbyte arrays here, so each slot reads 0 until written.
    /// </summary>
    private static sbyte[] efe_buff_data_end_flg = new sbyte[200];
    private static sbyte[] efe_buff_data_efe_ani_end_idx = new sbyte[200];
    /// <summary>
    /// Shares its 200-slot indexing with efe_buff_data_act_mode and efe_ply_mode, all sbyte, so a
    /// value above 127 cannot be stored in any of them without wrapping.
    /// </summary>
    private static sbyte[] efe_buff_data_mode = new sbyte[200];
    /// <summary>
    /// A short rather than an sbyte, so values up to 32767 fit here, where efe_buff_data_wait_cnt
    /// stops at 127.
    /// </summary>
    private static short[] efe_buff_data_mk_wait = new short[200];
    private static sbyte[] efe_buff_data_act_mode = new sbyte[200];
    private static sbyte[] efe_buff_data_mo_flg = new sbyte[200];
    /// <summary>
    /// float rather than integer; slots start at 0.0f, so any size read before it is written is
    /// zero.
    /// </summary>
    private static float[] efe_buff_data_size = new float[200];
    /// <summary>
    /// A short array of the same 200-slot length as the efe_buff_data arrays; its upper limit is
    /// 32767.
    /// </summary>
    private static short[] all_efe_time = new short[200];
    private static sbyte[] efe_ply_mode = new sbyte[200];
    /// <summary>
    /// An array of 200 sbyte[] references that all start as null: new sbyte[200][] allocates only
    /// the outer array. Each inner array must be created before its elements are read or written,
    /// or a NullReferenceException is thrown, and inner arrays may have different lengths.
    /// </summary>
    private static sbyte[][] efe_ani_cnt = new sbyte[200][];
    /// <summary>
    /// Same shape as efe_ani_cnt and equally null in every slot until each receives its own array;
    /// the two outer arrays are separate, so filling slot k in one leaves slot k in the other null.
    /// </summary>
    private static sbyte[][] efe_ani_idx = new sbyte[200][];
    /// <summary>
    /// 100 ints, half the 200 slots of the effect arrays above, so it cannot be indexed with the
    /// full 0 to 199 range those use.
    /// </summary>
    private static int[] buf_req_efe_tbl = new int[100];
    /// <summary>
    /// Thirty-three string literals, the same count as trophyTbl, so both accept indexes 0 to 32.
    /// Unlike most text tables here they are literals rather than GTEXT.TEXT references, so they
    /// are fixed at compile time and do not follow any text held in GTEXT. The field is not
    /// readonly, so both the array reference and its elements can be replaced.
    /// </summary>
    private static string[] TrophyTitleTbl = new string[]
    {
        "いつもの壁修理", "自分探しの旅", "有名研究家登場", "大妖精の住まう地へ", "海を渡る", "スカイ復活", "大妖精の世界", "家族の絆", "研究の日々", "最高の相棒",
        "ならし完了", "グッドバランス", "ベストパフォーマンス", "駆け出しトレジャーハンター", "中堅トレジャーハンター", "ベテラントレジャーハンター", "連撃使い", "連撃名人", "究極の連撃", "力自慢",
        "パワー全開", "破壊王", "錬成マニア", "錬成職人", "錬成の匠", "妖精好き", "妖精研究者", "妖精博士", "お助けヒーロー", "ブロンズマスター",
        "シルバーマスター", "ゴールドマスター", "アリーナマスター"
    };
    /// <summary>
    /// The three retry values here are readonly ints, not const, so other assemblies read their
    /// current values at run time instead of copies compiled in.
    /// </summary>
    public static readonly int PhaGetEntTimerWait = 250;
    /// <summary>
    /// 100, less than half of PhaGetEntTimerWait's 250.
    /// </summary>
    public static readonly int GetEntRetryWait = 100;
    /// <summary>
    /// 1, the smallest positive count; only 0 lies below it among non-negative values.
    /// </summary>
    public static readonly int GetEntRetryMax = 1;
    /// <summary>
    /// A readonly 47; any integer division of it truncates, so 47 / 2 is 23, not 23.5.
    /// </summary>
    public static readonly int BASE_FONT_SIZE = 47;
    /// <summary>
    /// Public and writable, starting at 0, independent of text_font_start_flg.
    /// </summary>
    public static int font_reset_flg = 0;
    /// <summary>
    /// Also public and starting at 0; the two font fields have no link to each other in their
    /// declarations.
    /// </summary>
    public static int text_font_start_flg = 0;
    /// <summary>
    /// Thirteen names; nor_ama_key below has the same length and order, so one index selects a
    /// pair. The first four are direction names beginning with an underscore, in the order Up,
    /// Down, Right, Left, with Right before Left; the other nine end in "Button".
    /// </summary>
    private static string[] ama_key = new string[] { "_ButtonUp", "_ButtonDown", "_ButtonRight", "_ButtonLeft", "AButton", "BButton", "XButton", "YButton", "RBButton", "LBButton", "LTButton", "RTButton", "HomeButton" };
    /// <summary>
    /// Same length and order as ama_key. Entries 4 to 12 are single letters, A B X Y R L P S H,
    /// while entries 0 to 3, at the positions of the direction names, are empty strings. Index 8
    /// holds R beside RBButton, 9 holds L beside LBButton, 10 holds P beside LTButton and 11 holds
    /// S beside RTButton.
    /// </summary>
    private static string[] nor_ama_key = new string[] { "", "", "", "", "A", "B", "X", "Y", "R", "L", "P", "S", "H" };
    /// <summary>
    /// Twelve ints: positions 0 and 1 hold -1, and positions 2 to 11 hold 0 to 9 except that 3 and
    /// 2 are swapped at positions 4 and 5. Its length of 12 is one less than ama_key's 13, so the
    /// two cannot be read with the same full index range. A -1 result is negative and throws if
    /// used directly as an array index.
    /// </summary>
    private static int[] iphone_key_tbl = new int[] { -1, -1, 0, 1, 3, 2, 4, 5, 6, 7, 8, 9 };
    /// <summary>
    /// A private int starting at 0.
    /// </summary>
    private static int first_ms_chk = 0;
    /// <summary>
    /// Zero at start; a private static, so only gameSystem members change it.
    /// </summary>
    private static int sys_key_clr_time = 0;
    /// <summary>
    /// A long, so it can hold the same 64-bit masks as the key tables around it without losing bits
    /// above 31.
    /// </summary>
    private static long l2r2_flg = 0L;
    /// <summary>
    /// Fifty-nine long masks. Entries 0 to 5 combine bits: 1 (bit 0), 65 (bits 0 and 6), 129 (bits
    /// 0 and 7), 8 (bit 3), 72 (bits 3 and 6) and 136 (bits 3 and 7). From entry 6 on, entry i is
    /// 1L &lt;&lt; i, up to entry 54 at 18014398509481984; entries 55 to 58 are 0. So entry 1
    /// equals entry 0 | entry 6, and entry 5 equals entry 3 | entry 7. A zero entry adds nothing
    /// when OR-ed and makes any &amp; test with it come out 0.
    /// </summary>
    private static long[] key_idx_flg_tbl = new long[]
    {
        1L, 65L, 129L, 8L, 72L, 136L, 64L, 128L, 256L, 512L,
        1024L, 2048L, 4096L, 8192L, 16384L, 32768L, 65536L, 131072L, 262144L, 524288L,
        1048576L, 2097152L, 4194304L, 8388608L, 16777216L, 33554432L, 67108864L, 134217728L, 268435456L, 536870912L,
        1073741824L, 2147483648L, 4294967296L, 8589934592L, 17179869184L, 34359738368L, 68719476736L, 137438953472L, 274877906944L, 549755813888L,
        1099511627776L, 2199023255552L, 4398046511104L, 8796093022208L, 17592186044416L, 35184372088832L, 70368744177664L, 140737488355328L, 281474976710656L, 562949953421312L,
        1125899906842624L, 2251799813685248L, 4503599627370496L, 9007199254740992L, 18014398509481984L, 0L, 0L, 0L, 0L
    };
    /// <summary>
    /// Four readonly ints in two pairs, J_ and E_, each with a 4DIR and an 8DIR value; all four are
    /// separate literals, not computed from each other, so each must be changed on its own.
    /// </summary>
    public static readonly int J_DIR_4DIR = 566;
    public static readonly int J_DIR_8DIR = 458;
    /// <summary>
    /// The E_ pair of values: 607 for 4DIR, 417 for 8DIR.
    /// </summary>
    public static readonly int E_DIR_4DIR = 607;
    public static readonly int E_DIR_8DIR = 417;
    /// <summary>
    /// A readonly 10; as an int, any integer division by it truncates, so 25 / 10 gives 2.
    /// </summary>
    public static readonly int DRAG_HOSEI_SPD = 10;
    /// <summary>
    /// Thirty-three rows of five shorts. Rows come in pairs sharing the first column (24 to 39)
    /// with the second column 0 then 1, and the fourth column always equals the second. For first
    /// columns 24 to 27 the third column is 0 to 3; for 28 to 39 it lies between 4198 and 4204. The
    /// fifth column is 1 up to first column 33 and 2 from 34 to 39. Only the last row has -1 in the
    /// first column and zeros elsewhere, so a scan that stops on -1 ends there.
    /// </summary>
    private static short[][] icade_key_code_tbl = new short[][]
    {
        new short[] { 24, 0, 0, 0, 1 }, new short[] { 25, 0, 1, 0, 1 }, new short[] { 26, 0, 2, 0, 1 }, new short[] { 27, 0, 3, 0, 1 },
        new short[] { 24, 1, 0, 1, 1 }, new short[] { 25, 1, 1, 1, 1 }, new short[] { 26, 1, 2, 1, 1 }, new short[] { 27, 1, 3, 1, 1 },
        new short[] { 28, 0, 4198, 0, 1 }, new short[] { 28, 1, 4198, 1, 1 }, new short[] { 29, 0, 4201, 0, 1 }, new short[] { 29, 1, 4201, 1, 1 },
        new short[] { 30, 0, 4200, 0, 1 }, new short[] { 30, 1, 4200, 1, 1 }, new short[] { 31, 0, 4199, 0, 1 }, new short[] { 31, 1, 4199, 1, 1 },
        new short[] { 32, 0, 4204, 0, 1 }, new short[] { 32, 1, 4204, 1, 1 }, new short[] { 33, 0, 4202, 0, 1 }, new short[] { 33, 1, 4202, 1, 1 },
        new short[] { 34, 0, 4198, 0, 2 }, new short[] { 34, 1, 4198, 1, 2 }, new short[] { 35, 0, 4200, 0, 2 }, new short[] { 35, 1, 4200, 1, 2 },
        new short[] { 36, 0, 4202, 0, 2 }, new short[] { 36, 1, 4202, 1, 2 }, new short[] { 37, 0, 4201, 0, 2 }, new short[] { 37, 1, 4201, 1, 2 },
        new short[] { 38, 0, 4204, 0, 2 }, new short[] { 38, 1, 4204, 1, 2 }, new short[] { 39, 0, 4203, 0, 2 }, new short[] { 39, 1, 4203, 1, 2 },
        new short[] { -1, 0, 0, 0, 0 }
    };
    /// <summary>
    /// An int starting at 0, separate from the bool below; changing one does not update the other.
    /// </summary>
    private static int waitPadButton = 0;
    /// <summary>
    /// Starts false; it is a bool and cannot hold a count, unlike waitPadButton above.
    /// </summary>
    private static bool nowWaitPadButton = false;
    /// <summary>
    /// A readonly 3 that sizes the first dimension of touch_posi_work. That declaration comes after
    /// this one, and static field initializers run in the order they appear in the source text, so
    /// 3 is already set when the array is made. key_newx, key_newy, key_newidx and key_flgp also
    /// have 3 slots, but from the literal 3, so a change here does not resize them.
    /// </summary>
    public static readonly int TOUCH_CTRL_MAX = 3;
    /// <summary>
    /// A rectangular long array of TOUCH_CTRL_MAX × 5, that is 3 × 5 = 15 zero-filled cells;
    /// GetLength(0) returns 3, GetLength(1) returns 5 and Length returns 15.
    /// </summary>
    public static long[,] touch_posi_work = new long[TOUCH_CTRL_MAX, 5];
    /// <summary>
    /// Starts true, independent of japanBtn below, so the two can differ.
    /// </summary>
    public static bool japan = true;
    /// <summary>
    /// Also starts true; it is a separate public field from japan.
    /// </summary>
    public static bool japanBtn = true;
    /// <summary>
    /// A long starting at 0, wide enough for the 64-bit key masks above.
    /// </summary>
    public static long old_key = 0L;
    /// <summary>
    /// Created once at type initialization and reachable from anywhere through this public static
    /// field; assigning a new GameWork to it changes what every later reader sees.
    /// </summary>
    public static GameWork gameWork = new GameWork();
    /// <summary>
    /// Made by its own new expression at type initialization and publicly writable.
    /// </summary>
    public static KATAMUKI_KEY _katamuki_key_work = new KATAMUKI_KEY();
    /// <summary>
    /// _sys_katamuki and _sys_now_katamuki are each created by their own new expression, so they
    /// start as distinct objects rather than one shared instance.
    /// </summary>
    public static KATAMUKI _sys_katamuki = new KATAMUKI();
    public static KATAMUKI _sys_now_katamuki = new KATAMUKI();
    /// <summary>
    /// 3-D int arrays of 2 × SYS_TOUCH_MAX × 3, which is 900 cells with SYS_TOUCH_MAX at 150; the
    /// off buffer below has the same shape. sys_touch_on_cnt and sys_touch_off_cnt each have 2
    /// entries, matching this first dimension.
    /// </summary>
    public static int[,,] sys_touch_on_buff = new int[2, SYS_TOUCH_MAX, 3];
    /// <summary>
    /// Same 2 × 150 × 3 shape as sys_touch_on_buff; both take their middle size from SYS_TOUCH_MAX
    /// at the moment their initializers run.
    /// </summary>
    public static int[,,] sys_touch_off_buff = new int[2, SYS_TOUCH_MAX, 3];
    /// <summary>
    /// Two ints, one for each first-dimension row of sys_touch_on_buff; both start at 0.
    /// </summary>
    public static int[] sys_touch_on_cnt = new int[2];
    public static int[] sys_touch_off_cnt = new int[2];
    /// <summary>
    /// Sized by SYS_TOUCH_MAX, so 150 zero-filled ints; a later change to SYS_TOUCH_MAX does not
    /// resize it.
    /// </summary>
    public static int[] key_reset_buff = new int[SYS_TOUCH_MAX];
    /// <summary>
    /// The four key buffers here are long[2] arrays, so each slot can hold a full 64-bit mask from
    /// sc_key_tbl or key_idx_flg_tbl without truncation.
    /// </summary>
    public static long[] sys_on_key_buff = new long[2];
    public static long[] sys_off_key_buff = new long[2];
    public static long[] last_sys_key_buff = new long[2];
    public static long[] up_sys_key_buff = new long[2];
    /// <summary>
    /// 120 × 15 = 1,800 longs. The same 120 appears as the first size of sys_req_release_req,
    /// sys_key_ana, sys_button_set_idx, sys_button_set_move, sys_buton_old_posi, sys_key_proc and
    /// sys_key_draw_proc, always as the literal 120, so resizing means changing each declaration.
    /// </summary>
    public static long[,] sys_button_key = new long[120, 15];
    /// <summary>
    /// 120 longs, one per row of sys_button_key, zero at start.
    /// </summary>
    public static long[] sys_req_release_req = new long[120];
    /// <summary>
    /// 120 × 2 ints, 240 cells, all 0 at start.
    /// </summary>
    public static int[,] sys_key_ana = new int[120, 2];
    /// <summary>
    /// 120 ints sharing their index range with the other sys_button arrays.
    /// </summary>
    public static int[] sys_button_set_idx = new int[120];
    /// <summary>
    /// A 3-D int array of 120 × 3 × 2, 720 cells.
    /// </summary>
    public static int[,,] sys_button_set_move = new int[120, 3, 2];
    /// <summary>
    /// 120 × 3 ints, 360 cells; the middle size 3 here matches the middle size of
    /// sys_button_set_move.
    /// </summary>
    public static int[,] sys_buton_old_posi = new int[120, 3];
    /// <summary>
    /// 120 ints; sys_key_draw_proc below has the same length, so one index fits both.
    /// </summary>
    public static int[] sys_key_proc = new int[120];
    public static int[] sys_key_draw_proc = new int[120];
    /// <summary>
    /// A long starting at 0.
    /// </summary>
    public static long old_ev_time = 0L;
    /// <summary>
    /// key_newx, key_newy, key_newidx and key_flgp each hold 3 ints, from the literal 3 rather than
    /// TOUCH_CTRL_MAX, so they share indexes 0 to 2 with touch_posi_work's first dimension only
    /// while that constant stays 3.
    /// </summary>
    public static int[] key_newx = new int[3];
    public static int[] key_newy = new int[3];
    public static int[] key_newidx = new int[3];
    public static int[] key_flgp = new int[3];
    /// <summary>
    /// Both old-count fields are long and start at 0; they are separate values, so updating one
    /// leaves the other as it was.
    /// </summary>
    public static long sys_key_old_cnt = 0L;
    public static long sys_key_old_cnt_w = 0L;
    /// <summary>
    /// An int starting at 0.
    /// </summary>
    public static int key_up_down_flg = 0;
    /// <summary>
    /// Entry n is 10 to the power n for n from 1 to 7, running from 10 up to 10,000,000, while
    /// entry 0 holds 0, not 1. For n of 1 or more, entry n is the smallest number with n + 1
    /// digits: num_keta_tbl[4] is 10000, the first five-digit value. There is no entry 8, so index
    /// 8 throws even though 100,000,000 would still fit in an int.
    /// </summary>
    public static int[] num_keta_tbl = new int[] { 0, 10, 100, 1000, 10000, 100000, 1000000, 10000000 };
    /// <summary>
    /// 221 text references, GTEXT.TEXT.no6563 through no6783 in unbroken order, so index i reads
    /// no(6563 + i) and index 220 reads no6783. As a static initializer it fetches each string once
    /// when gameSystem is initialised; assigning new text to GTEXT.TEXT afterwards does not change
    /// these elements.
    /// </summary>
    private static readonly string[] skill_name_tbl = new string[]
    {
        GTEXT.TEXT.no6563, GTEXT.TEXT.no6564, GTEXT.TEXT.no6565, GTEXT.TEXT.no6566, GTEXT.TEXT.no6567, GTEXT.TEXT.no6568, GTEXT.TEXT.no6569,
        GTEXT.TEXT.no6570, GTEXT.TEXT.no6571, GTEXT.TEXT.no6572, GTEXT.TEXT.no6573, GTEXT.TEXT.no6574, GTEXT.TEXT.no6575, GTEXT.TEXT.no6576, GTEXT.TEXT.no6577, GTEXT.TEXT.no6578, GTEXT.TEXT.no6579,
        GTEXT.TEXT.no6580, GTEXT.TEXT.no6581, GTEXT.TEXT.no6582, GTEXT.TEXT.no6583, GTEXT.TEXT.no6584, GTEXT.TEXT.no6585, GTEXT.TEXT.no6586, GTEXT.TEXT.no6587, GTEXT.TEXT.no6588, GTEXT.TEXT.no6589,
        GTEXT.TEXT.no6590, GTEXT.TEXT.no6591, GTEXT.TEXT.no6592, GTEXT.TEXT.no6593, GTEXT.TEXT.no6594, GTEXT.TEXT.no6595, GTEXT.TEXT.no6596, GTEXT.TEXT.no6597, GTEXT.TEXT.no6598, GTEXT.TEXT.no6599,
        GTEXT.TEXT.no6600, GTEXT.TEXT.no6601, GTEXT.TEXT.no6602, GTEXT.TEXT.no6603, GTEXT.TEXT.no6604, GTEXT.TEXT.no6605, GTEXT.TEXT.no6606, GTEXT.TEXT.no6607, GTEXT.TEXT.no6608, GTEXT.TEXT.no6609,
        GTEXT.TEXT.no6610, GTEXT.TEXT.no6611, GTEXT.TEXT.no6612, GTEXT.TEXT.no6613, GTEXT.TEXT.no6614, GTEXT.TEXT.no6615, GTEXT.TEXT.no6616, GTEXT.TEXT.no6617, GTEXT.TEXT.no6618, GTEXT.TEXT.no6619,
        GTEXT.TEXT.no6620, GTEXT.TEXT.no6621, GTEXT.TEXT.no6622, GTEXT.TEXT.no6623, GTEXT.TEXT.no6624, GTEXT.TEXT.no6625, GTEXT.TEXT.no6626, GTEXT.TEXT.no6627, GTEXT.TEXT.no6628, GTEXT.TEXT.no6629,
        GTEXT.TEXT.no6630, GTEXT.TEXT.no6631, GTEXT.TEXT.no6632, GTEXT.TEXT.no6633, GTEXT.TEXT.no6634, GTEXT.TEXT.no6635, GTEXT.TEXT.no6636, GTEXT.TEXT.no6637, GTEXT.TEXT.no6638, GTEXT.TEXT.no6639,
        GTEXT.TEXT.no6640, GTEXT.TEXT.no6641, GTEXT.TEXT.no6642, GTEXT.TEXT.no6643, GTEXT.TEXT.no6644, GTEXT.TEXT.no6645, GTEXT.TEXT.no6646, GTEXT.TEXT.no6647, GTEXT.TEXT.no6648, GTEXT.TEXT.no6649,
        GTEXT.TEXT.no6650, GTEXT.TEXT.no6651, GTEXT.TEXT.no6652, GTEXT.TEXT.no6653, GTEXT.TEXT.no6654, GTEXT.TEXT.no6655, GTEXT.TEXT.no6656, GTEXT.TEXT.no6657, GTEXT.TEXT.no6658, GTEXT.TEXT.no6659,
        GTEXT.TEXT.no6660, GTEXT.TEXT.no6661, GTEXT.TEXT.no6662, GTEXT.TEXT.no6663, GTEXT.TEXT.no6664, GTEXT.TEXT.no6665, GTEXT.TEXT.no6666, GTEXT.TEXT.no6667, GTEXT.TEXT.no6668, GTEXT.TEXT.no6669,
        GTEXT.TEXT.no6670, GTEXT.TEXT.no6671, GTEXT.TEXT.no6672, GTEXT.TEXT.no6673, GTEXT.TEXT.no6674, GTEXT.TEXT.no6675, GTEXT.TEXT.no6676, GTEXT.TEXT.no6677, GTEXT.TEXT.no6678, GTEXT.TEXT.no6679,
        GTEXT.TEXT.no6680, GTEXT.TEXT.no6681, GTEXT.TEXT.no6682, GTEXT.TEXT.no6683, GTEXT.TEXT.no6684, GTEXT.TEXT.no6685, GTEXT.TEXT.no6686, GTEXT.TEXT.no6687, GTEXT.TEXT.no6688, GTEXT.TEXT.no6689,
        GTEXT.TEXT.no6690, GTEXT.TEXT.no6691, GTEXT.TEXT.no6692, GTEXT.TEXT.no6693, GTEXT.TEXT.no6694, GTEXT.TEXT.no6695, GTEXT.TEXT.no6696, GTEXT.TEXT.no6697, GTEXT.TEXT.no6698, GTEXT.TEXT.no6699,
        GTEXT.TEXT.no6700, GTEXT.TEXT.no6701, GTEXT.TEXT.no6702, GTEXT.TEXT.no6703, GTEXT.TEXT.no6704, GTEXT.TEXT.no6705, GTEXT.TEXT.no6706, GTEXT.TEXT.no6707, GTEXT.TEXT.no6708, GTEXT.TEXT.no6709,
        GTEXT.TEXT.no6710, GTEXT.TEXT.no6711, GTEXT.TEXT.no6712, GTEXT.TEXT.no6713, GTEXT.TEXT.no6714, GTEXT.TEXT.no6715, GTEXT.TEXT.no6716, GTEXT.TEXT.no6717, GTEXT.TEXT.no6718, GTEXT.TEXT.no6719,
        GTEXT.TEXT.no6720, GTEXT.TEXT.no6721, GTEXT.TEXT.no6722, GTEXT.TEXT.no6723, GTEXT.TEXT.no6724, GTEXT.TEXT.no6725, GTEXT.TEXT.no6726, GTEXT.TEXT.no6727, GTEXT.TEXT.no6728, GTEXT.TEXT.no6729,
        GTEXT.TEXT.no6730, GTEXT.TEXT.no6731, GTEXT.TEXT.no6732, GTEXT.TEXT.no6733, GTEXT.TEXT.no6734, GTEXT.TEXT.no6735, GTEXT.TEXT.no6736, GTEXT.TEXT.no6737, GTEXT.TEXT.no6738, GTEXT.TEXT.no6739,
        GTEXT.TEXT.no6740, GTEXT.TEXT.no6741, GTEXT.TEXT.no6742, GTEXT.TEXT.no6743, GTEXT.TEXT.no6744, GTEXT.TEXT.no6745, GTEXT.TEXT.no6746, GTEXT.TEXT.no6747, GTEXT.TEXT.no6748, GTEXT.TEXT.no6749,
        GTEXT.TEXT.no6750, GTEXT.TEXT.no6751, GTEXT.TEXT.no6752, GTEXT.TEXT.no6753, GTEXT.TEXT.no6754, GTEXT.TEXT.no6755, GTEXT.TEXT.no6756, GTEXT.TEXT.no6757, GTEXT.TEXT.no6758, GTEXT.TEXT.no6759,
        GTEXT.TEXT.no6760, GTEXT.TEXT.no6761, GTEXT.TEXT.no6762, GTEXT.TEXT.no6763, GTEXT.TEXT.no6764, GTEXT.TEXT.no6765, GTEXT.TEXT.no6766, GTEXT.TEXT.no6767, GTEXT.TEXT.no6768, GTEXT.TEXT.no6769,
        GTEXT.TEXT.no6770, GTEXT.TEXT.no6771, GTEXT.TEXT.no6772, GTEXT.TEXT.no6773, GTEXT.TEXT.no6774, GTEXT.TEXT.no6775, GTEXT.TEXT.no6776, GTEXT.TEXT.no6777, GTEXT.TEXT.no6778, GTEXT.TEXT.no6779,
        GTEXT.TEXT.no6780, GTEXT.TEXT.no6781, GTEXT.TEXT.no6782, GTEXT.TEXT.no6783
    };
    /// <summary>
    /// 210 references, GTEXT.TEXT.no6784 through no6993 in unbroken order, index i reading no(6784
    /// + i). Like skill_name_tbl, each string is captured once at type initialization and does not
    /// follow later changes to GTEXT.TEXT.
    /// </summary>
    private static readonly string[] skill_setumei_tbl = new string[]
    {
        GTEXT.TEXT.no6784, GTEXT.TEXT.no6785, GTEXT.TEXT.no6786, GTEXT.TEXT.no6787, GTEXT.TEXT.no6788, GTEXT.TEXT.no6789,
        GTEXT.TEXT.no6790, GTEXT.TEXT.no6791, GTEXT.TEXT.no6792, GTEXT.TEXT.no6793, GTEXT.TEXT.no6794, GTEXT.TEXT.no6795, GTEXT.TEXT.no6796, GTEXT.TEXT.no6797, GTEXT.TEXT.no6798, GTEXT.TEXT.no6799,
        GTEXT.TEXT.no6800, GTEXT.TEXT.no6801, GTEXT.TEXT.no6802, GTEXT.TEXT.no6803, GTEXT.TEXT.no6804, GTEXT.TEXT.no6805, GTEXT.TEXT.no6806, GTEXT.TEXT.no6807, GTEXT.TEXT.no6808, GTEXT.TEXT.no6809,
        GTEXT.TEXT.no6810, GTEXT.TEXT.no6811, GTEXT.TEXT.no6812, GTEXT.TEXT.no6813, GTEXT.TEXT.no6814, GTEXT.TEXT.no6815, GTEXT.TEXT.no6816, GTEXT.TEXT.no6817, GTEXT.TEXT.no6818, GTEXT.TEXT.no6819,
        GTEXT.TEXT.no6820, GTEXT.TEXT.no6821, GTEXT.TEXT.no6822, GTEXT.TEXT.no6823, GTEXT.TEXT.no6824, GTEXT.TEXT.no6825, GTEXT.TEXT.no6826, GTEXT.TEXT.no6827, GTEXT.TEXT.no6828, GTEXT.TEXT.no6829,
        GTEXT.TEXT.no6830, GTEXT.TEXT.no6831, GTEXT.TEXT.no6832, GTEXT.TEXT.no6833, GTEXT.TEXT.no6834, GTEXT.TEXT.no6835, GTEXT.TEXT.no6836, GTEXT.TEXT.no6837, GTEXT.TEXT.no6838, GTEXT.TEXT.no6839,
        GTEXT.TEXT.no6840, GTEXT.TEXT.no6841, GTEXT.TEXT.no6842, GTEXT.TEXT.no6843, GTEXT.TEXT.no6844, GTEXT.TEXT.no6845, GTEXT.TEXT.no6846, GTEXT.TEXT.no6847, GTEXT.TEXT.no6848, GTEXT.TEXT.no6849,
        GTEXT.TEXT.no6850, GTEXT.TEXT.no6851, GTEXT.TEXT.no6852, GTEXT.TEXT.no6853, GTEXT.TEXT.no6854, GTEXT.TEXT.no6855, GTEXT.TEXT.no6856, GTEXT.TEXT.no6857, GTEXT.TEXT.no6858, GTEXT.TEXT.no6859,
        GTEXT.TEXT.no6860, GTEXT.TEXT.no6861, GTEXT.TEXT.no6862, GTEXT.TEXT.no6863, GTEXT.TEXT.no6864, GTEXT.TEXT.no6865, GTEXT.TEXT.no6866, GTEXT.TEXT.no6867, GTEXT.TEXT.no6868, GTEXT.TEXT.no6869,
        GTEXT.TEXT.no6870, GTEXT.TEXT.no6871, GTEXT.TEXT.no6872, GTEXT.TEXT.no6873, GTEXT.TEXT.no6874, GTEXT.TEXT.no6875, GTEXT.TEXT.no6876, GTEXT.TEXT.no6877, GTEXT.TEXT.no6878, GTEXT.TEXT.no6879,
        GTEXT.TEXT.no6880, GTEXT.TEXT.no6881, GTEXT.TEXT.no6882, GTEXT.TEXT.no6883, GTEXT.TEXT.no6884, GTEXT.TEXT.no6885, GTEXT.TEXT.no6886, GTEXT.TEXT.no6887, GTEXT.TEXT.no6888, GTEXT.TEXT.no6889,
        GTEXT.TEXT.no6890, GTEXT.TEXT.no6891, GTEXT.TEXT.no6892, GTEXT.TEXT.no6893, GTEXT.TEXT.no6894, GTEXT.TEXT.no6895, GTEXT.TEXT.no6896, GTEXT.TEXT.no6897, GTEXT.TEXT.no6898, GTEXT.TEXT.no6899,
        GTEXT.TEXT.no6900, GTEXT.TEXT.no6901, GTEXT.TEXT.no6902, GTEXT.TEXT.no6903, GTEXT.TEXT.no6904, GTEXT.TEXT.no6905, GTEXT.TEXT.no6906, GTEXT.TEXT.no6907, GTEXT.TEXT.no6908, GTEXT.TEXT.no6909,
        GTEXT.TEXT.no6910, GTEXT.TEXT.no6911, GTEXT.TEXT.no6912, GTEXT.TEXT.no6913, GTEXT.TEXT.no6914, GTEXT.TEXT.no6915, GTEXT.TEXT.no6916, GTEXT.TEXT.no6917, GTEXT.TEXT.no6918, GTEXT.TEXT.no6919,
        GTEXT.TEXT.no6920, GTEXT.TEXT.no6921, GTEXT.TEXT.no6922, GTEXT.TEXT.no6923, GTEXT.TEXT.no6924, GTEXT.TEXT.no6925, GTEXT.TEXT.no6926, GTEXT.TEXT.no6927, GTEXT.TEXT.no6928, GTEXT.TEXT.no6929,
        GTEXT.TEXT.no6930, GTEXT.TEXT.no6931, GTEXT.TEXT.no6932, GTEXT.TEXT.no6933, GTEXT.TEXT.no6934, GTEXT.TEXT.no6935, GTEXT.TEXT.no6936, GTEXT.TEXT.no6937, GTEXT.TEXT.no6938, GTEXT.TEXT.no6939,
        GTEXT.TEXT.no6940, GTEXT.TEXT.no6941, GTEXT.TEXT.no6942, GTEXT.TEXT.no6943, GTEXT.TEXT.no6944, GTEXT.TEXT.no6945, GTEXT.TEXT.no6946, GTEXT.TEXT.no6947, GTEXT.TEXT.no6948, GTEXT.TEXT.no6949,
        GTEXT.TEXT.no6950, GTEXT.TEXT.no6951, GTEXT.TEXT.no6952, GTEXT.TEXT.no6953, GTEXT.TEXT.no6954, GTEXT.TEXT.no6955, GTEXT.TEXT.no6956, GTEXT.TEXT.no6957, GTEXT.TEXT.no6958, GTEXT.TEXT.no6959,
        GTEXT.TEXT.no6960, GTEXT.TEXT.no6961, GTEXT.TEXT.no6962, GTEXT.TEXT.no6963, GTEXT.TEXT.no6964, GTEXT.TEXT.no6965, GTEXT.TEXT.no6966, GTEXT.TEXT.no6967, GTEXT.TEXT.no6968, GTEXT.TEXT.no6969,
        GTEXT.TEXT.no6970, GTEXT.TEXT.no6971, GTEXT.TEXT.no6972, GTEXT.TEXT.no6973, GTEXT.TEXT.no6974, GTEXT.TEXT.no6975, GTEXT.TEXT.no6976, GTEXT.TEXT.no6977, GTEXT.TEXT.no6978, GTEXT.TEXT.no6979,
        GTEXT.TEXT.no6980, GTEXT.TEXT.no6981, GTEXT.TEXT.no6982, GTEXT.TEXT.no6983, GTEXT.TEXT.no6984, GTEXT.TEXT.no6985, GTEXT.TEXT.no6986, GTEXT.TEXT.no6987, GTEXT.TEXT.no6988, GTEXT.TEXT.no6989,
        GTEXT.TEXT.no6990, GTEXT.TEXT.no6991, GTEXT.TEXT.no6992, GTEXT.TEXT.no6993
    };
    /// <summary>
    /// Sixteen sbyte values in no sorted order, with 0, 1, 2 and 3 in sequence at positions 4 to 7.
    /// As sbyte each is at most 127, and C# widens it to int implicitly when it is used as an array
    /// index.
    /// </summary>
    private static sbyte[] opt_dat_idx_nor = new sbyte[] { 26, 7, 24, 11, 0, 1, 2, 3, 14, 13, 29, 23, 31, 35, 36, 38 };
    /// <summary>
    /// Eleven offsets spreading out from 0 in steps of 60 and alternating sides: index 1 is +60, 2
    /// is -60, 3 is +120, and so on up to index 10 at -300. After index 0, odd indexes are positive
    /// and even ones negative, so indexes 2k-1 and 2k mirror each other about 0.
    /// </summary>
    public static int[] gatya_offset_X_11 = new int[] { 0, 60, -60, 120, -120, 180, -180, 240, -240, 300, -300 };
    /// <summary>
    /// Eleven zeros, the same length as gatya_offset_X_11, so X and Y share indexes; every Y offset
    /// reads 0 until assigned.
    /// </summary>
    public static int[] gatya_offset_Y_11 = new int[11];
    /// <summary>
    /// Ten offsets in steps of 80 starting at ±40 and alternating sides: index 0 is +40, 1 is -40,
    /// 2 is +120, up to index 9 at -360. Unlike the 11-entry table, no entry is 0, and each value
    /// stands 80 from its nearest neighbour on the line: -40 to +40, then +40 to +120.
    /// </summary>
    public static int[] gatya_offset_X_10 = new int[] { 40, -40, 120, -120, 200, -200, 280, -280, 360, -360 };
    /// <summary>
    /// Ten zeros, matching gatya_offset_X_10's length.
    /// </summary>
    public static int[] gatya_offset_Y_10 = new int[10];
    /// <summary>
    /// 243 and 244; together with gatya_efe_num's 245 these three numbers also appear as
    /// "ef243(Clone)", "ef244(Clone)" and "ef245(Clone)" in gatya_efe_names.
    /// </summary>
    public static int[] gatya_start_effect = new int[] { 243, 244 };
    /// <summary>
    /// Public and writable, starting at 245, one above the last value in gatya_start_effect.
    /// </summary>
    public static int gatya_efe_num = 245;
    /// <summary>
    /// A float 3.8f; 3.8 has no exact binary form, so the stored value is about 3.7999999523, and
    /// an == test against the double 3.8 is false.
    /// </summary>
    public static float gatya_start_wait = 3.8f;
    /// <summary>
    /// Seventeen strings, each "ef", a three-digit number and "(Clone)". The first ten numbers lie
    /// between 411 and 432 in no sorted order; the last seven run 243 to 249 in order.
    /// </summary>
    public static string[] gatya_efe_names = new string[]
    {
        "ef411(Clone)", "ef412(Clone)", "ef413(Clone)", "ef417(Clone)", "ef414(Clone)", "ef422(Clone)", "ef415(Clone)", "ef427(Clone)", "ef416(Clone)", "ef432(Clone)",
        "ef243(Clone)", "ef244(Clone)", "ef245(Clone)", "ef246(Clone)", "ef247(Clone)", "ef248(Clone)", "ef249(Clone)"
    };
    /// <summary>
    /// Four readonly request strings. The first three end with '?', so appending a query string
    /// completes a request, while the fourth ends at a page name with no '?'.
    /// </summary>
    private static readonly string[] cgi_tbl = new string[]
    {
        "http://www.rpg-portal.example/cgi/au_af_download_chk.cgi?",
        "http://www.rpg-portal.example/cgi/au_af_download_chk.cgi?",
        "http://www.rpg-portal.example/cgi/Soap/soap_kakin.php?",
        "http://www.rpg-portal.example/au/au_hermit_kakinkiyaku.htm"
    };
    /// <summary>
    /// Both rendou tables end in -1, a value no other entry in either table holds, so a loop
    /// reading up to the -1 visits 0 alone in this table.
    /// </summary>
    private static short[] rendou_tbl_L = new short[] { 0, -1 };
    /// <summary>
    /// Reading up to the closing -1 yields 5, 6, 7, 8, 4 in that order; 4 comes last, not first.
    /// </summary>
    private static short[] rendou_tbl_R = new short[] { 5, 6, 7, 8, 4, -1 };
    /// <summary>
    /// 40 rows of six shorts. In every row columns 1 and 5 are -1 and column 3 is 1. Column 0 runs
    /// from 5 to 800, column 4 takes only 1, 3, 8 or 99, and column 2 holds a different number in
    /// each row. Row 0 reads {600, -1, 373, 1, 3, -1}. A short holds up to 32767, and arithmetic on
    /// entries is done in int, so storing a result back into the table needs a cast.
    /// </summary>
    private static short[,] kakin_item_para = new short[,]
    {
        { 600, -1, 373, 1, 3, -1 }, { 300, -1, 374, 1, 3, -1 }, { 300, -1, 375, 1, 3, -1 }, { 300, -1, 376, 1, 3, -1 },
        { 200, -1, 377, 1, 1, -1 }, { 5, -1, 24, 1, 99, -1 }, { 10, -1, 74, 1, 99, -1 }, { 20, -1, 75, 1, 99, -1 },
        { 40, -1, 58, 1, 99, -1 }, { 90, -1, 59, 1, 99, -1 }, { 60, -1, 60, 1, 99, -1 }, { 30, -1, 30, 1, 99, -1 },
        { 10, -1, 31, 1, 99, -1 }, { 20, -1, 32, 1, 99, -1 }, { 15, -1, 82, 1, 99, -1 }, { 30, -1, 363, 1, 99, -1 },
        { 30, -1, 386, 1, 99, -1 }, { 60, -1, 365, 1, 8, -1 }, { 400, -1, 207, 1, 3, -1 }, { 400, -1, 208, 1, 3, -1 },
        { 100, -1, 209, 1, 1, -1 }, { 100, -1, 210, 1, 1, -1 }, { 200, -1, 211, 1, 1, -1 }, { 100, -1, 379, 1, 99, -1 },
        { 600, -1, 102, 1, 1, -1 }, { 600, -1, 103, 1, 1, -1 }, { 600, -1, 122, 1, 1, -1 }, { 600, -1, 123, 1, 1, -1 },
        { 600, -1, 142, 1, 1, -1 }, { 600, -1, 143, 1, 1, -1 }, { 600, -1, 162, 1, 1, -1 }, { 600, -1, 163, 1, 1, -1 },
        { 800, -1, 104, 1, 1, -1 }, { 800, -1, 105, 1, 1, -1 }, { 800, -1, 124, 1, 1, -1 }, { 800, -1, 125, 1, 1, -1 },
        { 800, -1, 144, 1, 1, -1 }, { 800, -1, 145, 1, 1, -1 }, { 800, -1, 164, 1, 1, -1 }, { 800, -1, 165, 1, 1, -1 }
    };
    /// <summary>
    /// Thirty-seven rows, each a list of one to six GTEXT strings; rows differ in length, so a
    /// column must be checked against opt_dat_str[row].Length before reading. The last six rows
    /// reference the same two texts, no8106 and no8107. Public and not readonly, so rows can be
    /// swapped out from any class.
    /// </summary>
    public static string[][] opt_dat_str = new string[][]
    {
        new string[] { GTEXT.TEXT.no1634 },
        new string[] { GTEXT.TEXT.no1635 },
        new string[] { GTEXT.TEXT.no1636 },
        new string[] { GTEXT.TEXT.no1638 },
        new string[] { GTEXT.TEXT.no1639, GTEXT.TEXT.no1640 },
        new string[] { GTEXT.TEXT.no1643 },
        new string[] { GTEXT.TEXT.no1644, GTEXT.TEXT.no1645 },
        new string[] { GTEXT.TEXT.no1646, GTEXT.TEXT.no1647 },
        new string[] { GTEXT.TEXT.no1648, GTEXT.TEXT.no1649 },
        new string[] { GTEXT.TEXT.no1650 },
        new string[] { GTEXT.TEXT.no1651, GTEXT.TEXT.no1652 },
        new string[] { GTEXT.TEXT.no1653, GTEXT.TEXT.no1654, GTEXT.TEXT.no1655, GTEXT.TEXT.no1656 },
        new string[] { GTEXT.TEXT.no1657, GTEXT.TEXT.no1658, GTEXT.TEXT.no1659, GTEXT.TEXT.no1660, GTEXT.TEXT.no1661, GTEXT.TEXT.no1662 },
        new string[] { GTEXT.TEXT.no1663, GTEXT.TEXT.no1664 },
        new string[] { GTEXT.TEXT.no1666, GTEXT.TEXT.no1667 },
        new string[] { GTEXT.TEXT.no1668, GTEXT.TEXT.no1669 },
        new string[] { GTEXT.TEXT.no1670, GTEXT.TEXT.no1671 },
        new string[] { GTEXT.TEXT.no1674, GTEXT.TEXT.no1675 },
        new string[] { GTEXT.TEXT.no1676, GTEXT.TEXT.no1677 },
        new string[] { GTEXT.TEXT.no1678, GTEXT.TEXT.no1679, GTEXT.TEXT.no1680, GTEXT.TEXT.no1681, GTEXT.TEXT.no1682 },
        new string[] { GTEXT.TEXT.no1683, GTEXT.TEXT.no1684 },
        new string[] { GTEXT.TEXT.no1685, GTEXT.TEXT.no1686 },
        new string[] { GTEXT.TEXT.no1689, GTEXT.TEXT.no1690 },
        new string[] { GTEXT.TEXT.no1691, GTEXT.TEXT.no1692 },
        new string[] { GTEXT.TEXT.no1693, GTEXT.TEXT.no1694, GTEXT.TEXT.no1695, GTEXT.TEXT.no1696, GTEXT.TEXT.no1697, GTEXT.TEXT.no1698 },
        new string[] { GTEXT.TEXT.no1699, GTEXT.TEXT.no1700 },
        new string[] { GTEXT.TEXT.no1703, GTEXT.TEXT.no1704, GTEXT.TEXT.no1705 },
        new string[] { GTEXT.TEXT.no1706, GTEXT.TEXT.no1707 },
        new string[] { GTEXT.TEXT.no1708, GTEXT.TEXT.no1709 },
        new string[] { GTEXT.TEXT.no1710, GTEXT.TEXT.no1711, GTEXT.TEXT.no1712 },
        new string[] { GTEXT.TEXT.no1713, GTEXT.TEXT.no1714, GTEXT.TEXT.no1715 },
        new string[] { GTEXT.TEXT.no8106, GTEXT.TEXT.no8107 },
        new string[] { GTEXT.TEXT.no8106, GTEXT.TEXT.no8107 },
        new string[] { GTEXT.TEXT.no8106, GTEXT.TEXT.no8107 },
        new string[] { GTEXT.TEXT.no8106, GTEXT.TEXT.no8107 },
        new string[] { GTEXT.TEXT.no8106, GTEXT.TEXT.no8107 },
        new string[] { GTEXT.TEXT.no8106, GTEXT.TEXT.no8107 }
    };
    /// <summary>
    /// Forty-two GTEXT texts in unbroken order, no1825 through no1866, so index i reads no(1825 +
    /// i). Public and not readonly, so both the reference and its elements can be replaced from
    /// outside.
    /// </summary>
    public static string[] sftKeyTbl = new string[]
    {
        GTEXT.TEXT.no1825, GTEXT.TEXT.no1826, GTEXT.TEXT.no1827, GTEXT.TEXT.no1828, GTEXT.TEXT.no1829,
        GTEXT.TEXT.no1830, GTEXT.TEXT.no1831, GTEXT.TEXT.no1832, GTEXT.TEXT.no1833, GTEXT.TEXT.no1834, GTEXT.TEXT.no1835, GTEXT.TEXT.no1836, GTEXT.TEXT.no1837, GTEXT.TEXT.no1838, GTEXT.TEXT.no1839,
        GTEXT.TEXT.no1840, GTEXT.TEXT.no1841, GTEXT.TEXT.no1842, GTEXT.TEXT.no1843, GTEXT.TEXT.no1844, GTEXT.TEXT.no1845, GTEXT.TEXT.no1846, GTEXT.TEXT.no1847, GTEXT.TEXT.no1848, GTEXT.TEXT.no1849,
        GTEXT.TEXT.no1850, GTEXT.TEXT.no1851, GTEXT.TEXT.no1852, GTEXT.TEXT.no1853, GTEXT.TEXT.no1854, GTEXT.TEXT.no1855, GTEXT.TEXT.no1856, GTEXT.TEXT.no1857, GTEXT.TEXT.no1858, GTEXT.TEXT.no1859,
        GTEXT.TEXT.no1860, GTEXT.TEXT.no1861, GTEXT.TEXT.no1862, GTEXT.TEXT.no1863, GTEXT.TEXT.no1864, GTEXT.TEXT.no1865, GTEXT.TEXT.no1866
    };
    /// <summary>
    /// Forty-two texts, no1867 through no1908, index i reading no(1867 + i); the same length as
    /// sftKeyTbl, so one index fits both tables.
    /// </summary>
    public static string[] e_sftKeyTbl = new string[]
    {
        GTEXT.TEXT.no1867, GTEXT.TEXT.no1868, GTEXT.TEXT.no1869,
        GTEXT.TEXT.no1870, GTEXT.TEXT.no1871, GTEXT.TEXT.no1872, GTEXT.TEXT.no1873, GTEXT.TEXT.no1874, GTEXT.TEXT.no1875, GTEXT.TEXT.no1876, GTEXT.TEXT.no1877, GTEXT.TEXT.no1878, GTEXT.TEXT.no1879,
        GTEXT.TEXT.no1880, GTEXT.TEXT.no1881, GTEXT.TEXT.no1882, GTEXT.TEXT.no1883, GTEXT.TEXT.no1884, GTEXT.TEXT.no1885, GTEXT.TEXT.no1886, GTEXT.TEXT.no1887, GTEXT.TEXT.no1888, GTEXT.TEXT.no1889,
        GTEXT.TEXT.no1890, GTEXT.TEXT.no1891, GTEXT.TEXT.no1892, GTEXT.TEXT.no1893, GTEXT.TEXT.no1894, GTEXT.TEXT.no1895, GTEXT.TEXT.no1896, GTEXT.TEXT.no1897, GTEXT.TEXT.no1898, GTEXT.TEXT.no1899,
        GTEXT.TEXT.no1900, GTEXT.TEXT.no1901, GTEXT.TEXT.no1902, GTEXT.TEXT.no1903, GTEXT.TEXT.no1904, GTEXT.TEXT.no1905, GTEXT.TEXT.no1906, GTEXT.TEXT.no1907, GTEXT.TEXT.no1908
    };
    /// <summary>
    /// Two entries, so only indexes 0 and 1 are valid; the texts are the consecutive ids no1909 and
    /// no1910.
    /// </summary>
    private static string[] ask_str = new string[] { GTEXT.TEXT.no1909, GTEXT.TEXT.no1910 };
    /// <summary>
    /// Also two entries, no1911 and no1912.
    /// </summary>
    private static string[] ask_str2 = new string[] { GTEXT.TEXT.no1911, GTEXT.TEXT.no1912 };
    /// <summary>
    /// Two entries, no1913 and no1914, the ids right after ask_str2's.
    /// </summary>
    private static string[] esc_ask_str = new string[] { GTEXT.TEXT.no1913, GTEXT.TEXT.no1914 };
    /// <summary>
    /// Thirty texts, no1915 through no1944, index i reading no(1915 + i); map_str_sub below has the
    /// same 30 rows.
    /// </summary>
    private static string[] map_str = new string[]
    {
        GTEXT.TEXT.no1915, GTEXT.TEXT.no1916, GTEXT.TEXT.no1917, GTEXT.TEXT.no1918, GTEXT.TEXT.no1919,
        GTEXT.TEXT.no1920, GTEXT.TEXT.no1921, GTEXT.TEXT.no1922, GTEXT.TEXT.no1923, GTEXT.TEXT.no1924, GTEXT.TEXT.no1925, GTEXT.TEXT.no1926, GTEXT.TEXT.no1927, GTEXT.TEXT.no1928, GTEXT.TEXT.no1929,
        GTEXT.TEXT.no1930, GTEXT.TEXT.no1931, GTEXT.TEXT.no1932, GTEXT.TEXT.no1933, GTEXT.TEXT.no1934, GTEXT.TEXT.no1935, GTEXT.TEXT.no1936, GTEXT.TEXT.no1937, GTEXT.TEXT.no1938, GTEXT.TEXT.no1939,
        GTEXT.TEXT.no1940, GTEXT.TEXT.no1941, GTEXT.TEXT.no1942, GTEXT.TEXT.no1943, GTEXT.TEXT.no1944
    };
    /// <summary>
    /// Thirty one-element arrays, no1945 through no1974, one per map_str index; [i][0] is the only
    /// valid inner index, and [i][1] throws IndexOutOfRangeException.
    /// </summary>
    private static string[][] map_str_sub = new string[][]
    {
        new string[] { GTEXT.TEXT.no1945 }, new string[] { GTEXT.TEXT.no1946 }, new string[] { GTEXT.TEXT.no1947 }, new string[] { GTEXT.TEXT.no1948 }, new string[] { GTEXT.TEXT.no1949 },
        new string[] { GTEXT.TEXT.no1950 }, new string[] { GTEXT.TEXT.no1951 }, new string[] { GTEXT.TEXT.no1952 }, new string[] { GTEXT.TEXT.no1953 }, new string[] { GTEXT.TEXT.no1954 },
        new string[] { GTEXT.TEXT.no1955 }, new string[] { GTEXT.TEXT.no1956 }, new string[] { GTEXT.TEXT.no1957 }, new string[] { GTEXT.TEXT.no1958 }, new string[] { GTEXT.TEXT.no1959 },
        new string[] { GTEXT.TEXT.no1960 }, new string[] { GTEXT.TEXT.no1961 }, new string[] { GTEXT.TEXT.no1962 }, new string[] { GTEXT.TEXT.no1963 }, new string[] { GTEXT.TEXT.no1964 },
        new string[] { GTEXT.TEXT.no1965 }, new string[] { GTEXT.TEXT.no1966 }, new string[] { GTEXT.TEXT.no1967 }, new string[] { GTEXT.TEXT.no1968 }, new string[] { GTEXT.TEXT.no1969 },
        new string[] { GTEXT.TEXT.no1970 }, new string[] { GTEXT.TEXT.no1971 }, new string[] { GTEXT.TEXT.no1972 }, new string[] { GTEXT.TEXT.no1973 }, new string[] { GTEXT.TEXT.no1974 }
    };
    /// <summary>
    /// 136 texts, no1975 through no2110 in unbroken order, so index i reads no(1975 + i) and index
    /// 135 reads no2110.
    /// </summary>
    private static string[] chr_name_tbl = new string[]
    {
        GTEXT.TEXT.no1975, GTEXT.TEXT.no1976, GTEXT.TEXT.no1977, GTEXT.TEXT.no1978, GTEXT.TEXT.no1979,
        GTEXT.TEXT.no1980, GTEXT.TEXT.no1981, GTEXT.TEXT.no1982, GTEXT.TEXT.no1983, GTEXT.TEXT.no1984, GTEXT.TEXT.no1985, GTEXT.TEXT.no1986, GTEXT.TEXT.no1987, GTEXT.TEXT.no1988, GTEXT.TEXT.no1989,
        GTEXT.TEXT.no1990, GTEXT.TEXT.no1991, GTEXT.TEXT.no1992, GTEXT.TEXT.no1993, GTEXT.TEXT.no1994, GTEXT.TEXT.no1995, GTEXT.TEXT.no1996, GTEXT.TEXT.no1997, GTEXT.TEXT.no1998, GTEXT.TEXT.no1999,
        GTEXT.TEXT.no2000, GTEXT.TEXT.no2001, GTEXT.TEXT.no2002, GTEXT.TEXT.no2003, GTEXT.TEXT.no2004, GTEXT.TEXT.no2005, GTEXT.TEXT.no2006, GTEXT.TEXT.no2007, GTEXT.TEXT.no2008, GTEXT.TEXT.no2009,
        GTEXT.TEXT.no2010, GTEXT.TEXT.no2011, GTEXT.TEXT.no2012, GTEXT.TEXT.no2013, GTEXT.TEXT.no2014, GTEXT.TEXT.no2015, GTEXT.TEXT.no2016, GTEXT.TEXT.no2017, GTEXT.TEXT.no2018, GTEXT.TEXT.no2019,
        GTEXT.TEXT.no2020, GTEXT.TEXT.no2021, GTEXT.TEXT.no2022, GTEXT.TEXT.no2023, GTEXT.TEXT.no2024, GTEXT.TEXT.no2025, GTEXT.TEXT.no2026, GTEXT.TEXT.no2027, GTEXT.TEXT.no2028, GTEXT.TEXT.no2029,
        GTEXT.TEXT.no2030, GTEXT.TEXT.no2031, GTEXT.TEXT.no2032, GTEXT.TEXT.no2033, GTEXT.TEXT.no2034, GTEXT.TEXT.no2035, GTEXT.TEXT.no2036, GTEXT.TEXT.no2037, GTEXT.TEXT.no2038, GTEXT.TEXT.no2039,
        GTEXT.TEXT.no2040, GTEXT.TEXT.no2041, GTEXT.TEXT.no2042, GTEXT.TEXT.no2043, GTEXT.TEXT.no2044, GTEXT.TEXT.no2045, GTEXT.TEXT.no2046, GTEXT.TEXT.no2047, GTEXT.TEXT.no2048, GTEXT.TEXT.no2049,
        GTEXT.TEXT.no2050, GTEXT.TEXT.no2051, GTEXT.TEXT.no2052, GTEXT.TEXT.no2053, GTEXT.TEXT.no2054, GTEXT.TEXT.no2055, GTEXT.TEXT.no2056, GTEXT.TEXT.no2057, GTEXT.TEXT.no2058, GTEXT.TEXT.no2059,
        GTEXT.TEXT.no2060, GTEXT.TEXT.no2061, GTEXT.TEXT.no2062, GTEXT.TEXT.no2063, GTEXT.TEXT.no2064, GTEXT.TEXT.no2065, GTEXT.TEXT.no2066, GTEXT.TEXT.no2067, GTEXT.TEXT.no2068, GTEXT.TEXT.no2069,
        GTEXT.TEXT.no2070, GTEXT.TEXT.no2071, GTEXT.TEXT.no2072, GTEXT.TEXT.no2073, GTEXT.TEXT.no2074, GTEXT.TEXT.no2075, GTEXT.TEXT.no2076, GTEXT.TEXT.no2077, GTEXT.TEXT.no2078, GTEXT.TEXT.no2079,
        GTEXT.TEXT.no2080, GTEXT.TEXT.no2081, GTEXT.TEXT.no2082, GTEXT.TEXT.no2083, GTEXT.TEXT.no2084, GTEXT.TEXT.no2085, GTEXT.TEXT.no2086, GTEXT.TEXT.no2087, GTEXT.TEXT.no2088, GTEXT.TEXT.no2089,
        GTEXT.TEXT.no2090, GTEXT.TEXT.no2091, GTEXT.TEXT.no2092, GTEXT.TEXT.no2093, GTEXT.TEXT.no2094, GTEXT.TEXT.no2095, GTEXT.TEXT.no2096, GTEXT.TEXT.no2097, GTEXT.TEXT.no2098, GTEXT.TEXT.no2099,
        GTEXT.TEXT.no2100, GTEXT.TEXT.no2101, GTEXT.TEXT.no2102, GTEXT.TEXT.no2103, GTEXT.TEXT.no2104, GTEXT.TEXT.no2105, GTEXT.TEXT.no2106, GTEXT.TEXT.no2107, GTEXT.TEXT.no2108, GTEXT.TEXT.no2109,
        GTEXT.TEXT.no2110
    };
    /// <summary>
    /// 392 texts running from no2111, but ids no2484 and no2485 are not in the list. Indexes 0 to
    /// 372 read no(2111 + i); from index 373 on the id is i + 2113, so index 373 reads no2486 and
    /// the last index, 391, reads no2504. Any formula mapping index to id must account for this
    /// step.
    /// </summary>
    private static string[] item_nam_tbl = new string[]
    {
        GTEXT.TEXT.no2111, GTEXT.TEXT.no2112, GTEXT.TEXT.no2113, GTEXT.TEXT.no2114, GTEXT.TEXT.no2115, GTEXT.TEXT.no2116, GTEXT.TEXT.no2117, GTEXT.TEXT.no2118, GTEXT.TEXT.no2119,
        GTEXT.TEXT.no2120, GTEXT.TEXT.no2121, GTEXT.TEXT.no2122, GTEXT.TEXT.no2123, GTEXT.TEXT.no2124, GTEXT.TEXT.no2125, GTEXT.TEXT.no2126, GTEXT.TEXT.no2127, GTEXT.TEXT.no2128, GTEXT.TEXT.no2129,
        GTEXT.TEXT.no2130, GTEXT.TEXT.no2131, GTEXT.TEXT.no2132, GTEXT.TEXT.no2133, GTEXT.TEXT.no2134, GTEXT.TEXT.no2135, GTEXT.TEXT.no2136, GTEXT.TEXT.no2137, GTEXT.TEXT.no2138, GTEXT.TEXT.no2139,
        GTEXT.TEXT.no2140, GTEXT.TEXT.no2141, GTEXT.TEXT.no2142, GTEXT.TEXT.no2143, GTEXT.TEXT.no2144, GTEXT.TEXT.no2145, GTEXT.TEXT.no2146, GTEXT.TEXT.no2147, GTEXT.TEXT.no2148, GTEXT.TEXT.no2149,
        GTEXT.TEXT.no2150, GTEXT.TEXT.no2151, GTEXT.TEXT.no2152, GTEXT.TEXT.no2153, GTEXT.TEXT.no2154, GTEXT.TEXT.no2155, GTEXT.TEXT.no2156, GTEXT.TEXT.no2157, GTEXT.TEXT.no2158, GTEXT.TEXT.no2159,
        GTEXT.TEXT.no2160, GTEXT.TEXT.no2161, GTEXT.TEXT.no2162, GTEXT.TEXT.no2163, GTEXT.TEXT.no2164, GTEXT.TEXT.no2165, GTEXT.TEXT.no2166, GTEXT.TEXT.no2167, GTEXT.TEXT.no2168, GTEXT.TEXT.no2169,
        GTEXT.TEXT.no2170, GTEXT.TEXT.no2171, GTEXT.TEXT.no2172, GTEXT.TEXT.no2173, GTEXT.TEXT.no2174, GTEXT.TEXT.no2175, GTEXT.TEXT.no2176, GTEXT.TEXT.no2177, GTEXT.TEXT.no2178, GTEXT.TEXT.no2179,
        GTEXT.TEXT.no2180, GTEXT.TEXT.no2181, GTEXT.TEXT.no2182, GTEXT.TEXT.no2183, GTEXT.TEXT.no2184, GTEXT.TEXT.no2185, GTEXT.TEXT.no2186, GTEXT.TEXT.no2187, GTEXT.TEXT.no2188, GTEXT.TEXT.no2189,
        GTEXT.TEXT.no2190, GTEXT.TEXT.no2191, GTEXT.TEXT.no2192, GTEXT.TEXT.no2193, GTEXT.TEXT.no2194, GTEXT.TEXT.no2195, GTEXT.TEXT.no2196, GTEXT.TEXT.no2197, GTEXT.TEXT.no2198, GTEXT.TEXT.no2199,
        GTEXT.TEXT.no2200, GTEXT.TEXT.no2201, GTEXT.TEXT.no2202, GTEXT.TEXT.no2203, GTEXT.TEXT.no2204, GTEXT.TEXT.no2205, GTEXT.TEXT.no2206, GTEXT.TEXT.no2207, GTEXT.TEXT.no2208, GTEXT.TEXT.no2209,
        GTEXT.TEXT.no2210, GTEXT.TEXT.no2211, GTEXT.TEXT.no2212, GTEXT.TEXT.no2213, GTEXT.TEXT.no2214, GTEXT.TEXT.no2215, GTEXT.TEXT.no2216, GTEXT.TEXT.no2217, GTEXT.TEXT.no2218, GTEXT.TEXT.no2219,
        GTEXT.TEXT.no2220, GTEXT.TEXT.no2221, GTEXT.TEXT.no2222, GTEXT.TEXT.no2223, GTEXT.TEXT.no2224, GTEXT.TEXT.no2225, GTEXT.TEXT.no2226, GTEXT.TEXT.no2227, GTEXT.TEXT.no2228, GTEXT.TEXT.no2229,
        GTEXT.TEXT.no2230, GTEXT.TEXT.no2231, GTEXT.TEXT.no2232, GTEXT.TEXT.no2233, GTEXT.TEXT.no2234, GTEXT.TEXT.no2235, GTEXT.TEXT.no2236, GTEXT.TEXT.no2237, GTEXT.TEXT.no2238, GTEXT.TEXT.no2239,
        GTEXT.TEXT.no2240, GTEXT.TEXT.no2241, GTEXT.TEXT.no2242, GTEXT.TEXT.no2243, GTEXT.TEXT.no2244, GTEXT.TEXT.no2245, GTEXT.TEXT.no2246, GTEXT.TEXT.no2247, GTEXT.TEXT.no2248, GTEXT.TEXT.no2249,
        GTEXT.TEXT.no2250, GTEXT.TEXT.no2251, GTEXT.TEXT.no2252, GTEXT.TEXT.no2253, GTEXT.TEXT.no2254, GTEXT.TEXT.no2255, GTEXT.TEXT.no2256, GTEXT.TEXT.no2257, GTEXT.TEXT.no2258, GTEXT.TEXT.no2259,
        GTEXT.TEXT.no2260, GTEXT.TEXT.no2261, GTEXT.TEXT.no2262, GTEXT.TEXT.no2263, GTEXT.TEXT.no2264, GTEXT.TEXT.no2265, GTEXT.TEXT.no2266, GTEXT.TEXT.no2267, GTEXT.TEXT.no2268, GTEXT.TEXT.no2269,
        GTEXT.TEXT.no2270, GTEXT.TEXT.no2271, GTEXT.TEXT.no2272, GTEXT.TEXT.no2273, GTEXT.TEXT.no2274, GTEXT.TEXT.no2275, GTEXT.TEXT.no2276, GTEXT.TEXT.no2277, GTEXT.TEXT.no2278, GTEXT.TEXT.no2279,
        GTEXT.TEXT.no2280, GTEXT.TEXT.no2281, GTEXT.TEXT.no2282, GTEXT.TEXT.no2283, GTEXT.TEXT.no2284, GTEXT.TEXT.no2285, GTEXT.TEXT.no2286, GTEXT.TEXT.no2287, GTEXT.TEXT.no2288, GTEXT.TEXT.no2289,
        GTEXT.TEXT.no2290, GTEXT.TEXT.no2291, GTEXT.TEXT.no2292, GTEXT.TEXT.no2293, GTEXT.TEXT.no2294, GTEXT.TEXT.no2295, GTEXT.TEXT.no2296, GTEXT.TEXT.no2297, GTEXT.TEXT.no2298, GTEXT.TEXT.no2299,
        GTEXT.TEXT.no2300, GTEXT.TEXT.no2301, GTEXT.TEXT.no2302, GTEXT.TEXT.no2303, GTEXT.TEXT.no2304, GTEXT.TEXT.no2305, GTEXT.TEXT.no2306, GTEXT.TEXT.no2307, GTEXT.TEXT.no2308, GTEXT.TEXT.no2309,
        GTEXT.TEXT.no2310, GTEXT.TEXT.no2311, GTEXT.TEXT.no2312, GTEXT.TEXT.no2313, GTEXT.TEXT.no2314, GTEXT.TEXT.no2315, GTEXT.TEXT.no2316, GTEXT.TEXT.no2317, GTEXT.TEXT.no2318, GTEXT.TEXT.no2319,
        GTEXT.TEXT.no2320, GTEXT.TEXT.no2321, GTEXT.TEXT.no2322, GTEXT.TEXT.no2323, GTEXT.TEXT.no2324, GTEXT.TEXT.no2325, GTEXT.TEXT.no2326, GTEXT.TEXT.no2327, GTEXT.TEXT.no2328, GTEXT.TEXT.no2329,
        GTEXT.TEXT.no2330, GTEXT.TEXT.no2331, GTEXT.TEXT.no2332, GTEXT.TEXT.no2333, GTEXT.TEXT.no2334, GTEXT.TEXT.no2335, GTEXT.TEXT.no2336, GTEXT.TEXT.no2337, GTEXT.TEXT.no2338, GTEXT.TEXT.no2339,
        GTEXT.TEXT.no2340, GTEXT.TEXT.no2341, GTEXT.TEXT.no2342, GTEXT.TEXT.no2343, GTEXT.TEXT.no2344, GTEXT.TEXT.no2345, GTEXT.TEXT.no2346, GTEXT.TEXT.no2347, GTEXT.TEXT.no2348, GTEXT.TEXT.no2349,
        GTEXT.TEXT.no2350, GTEXT.TEXT.no2351, GTEXT.TEXT.no2352, GTEXT.TEXT.no2353, GTEXT.TEXT.no2354, GTEXT.TEXT.no2355, GTEXT.TEXT.no2356, GTEXT.TEXT.no2357, GTEXT.TEXT.no2358, GTEXT.TEXT.no2359,
        GTEXT.TEXT.no2360, GTEXT.TEXT.no2361, GTEXT.TEXT.no2362, GTEXT.TEXT.no2363, GTEXT.TEXT.no2364, GTEXT.TEXT.no2365, GTEXT.TEXT.no2366, GTEXT.TEXT.no2367, GTEXT.TEXT.no2368, GTEXT.TEXT.no2369,
        GTEXT.TEXT.no2370, GTEXT.TEXT.no2371, GTEXT.TEXT.no2372, GTEXT.TEXT.no2373, GTEXT.TEXT.no2374, GTEXT.TEXT.no2375, GTEXT.TEXT.no2376, GTEXT.TEXT.no2377, GTEXT.TEXT.no2378, GTEXT.TEXT.no2379,
        GTEXT.TEXT.no2380, GTEXT.TEXT.no2381, GTEXT.TEXT.no2382, GTEXT.TEXT.no2383, GTEXT.TEXT.no2384, GTEXT.TEXT.no2385, GTEXT.TEXT.no2386, GTEXT.TEXT.no2387, GTEXT.TEXT.no2388, GTEXT.TEXT.no2389,
        GTEXT.TEXT.no2390, GTEXT.TEXT.no2391, GTEXT.TEXT.no2392, GTEXT.TEXT.no2393, GTEXT.TEXT.no2394, GTEXT.TEXT.no2395, GTEXT.TEXT.no2396, GTEXT.TEXT.no2397, GTEXT.TEXT.no2398, GTEXT.TEXT.no2399,
        GTEXT.TEXT.no2400, GTEXT.TEXT.no2401, GTEXT.TEXT.no2402, GTEXT.TEXT.no2403, GTEXT.TEXT.no2404, GTEXT.TEXT.no2405, GTEXT.TEXT.no2406, GTEXT.TEXT.no2407, GTEXT.TEXT.no2408, GTEXT.TEXT.no2409,
        GTEXT.TEXT.no2410, GTEXT.TEXT.no2411, GTEXT.TEXT.no2412, GTEXT.TEXT.no2413, GTEXT.TEXT.no2414, GTEXT.TEXT.no2415, GTEXT.TEXT.no2416, GTEXT.TEXT.no2417, GTEXT.TEXT.no2418, GTEXT.TEXT.no2419,
        GTEXT.TEXT.no2420, GTEXT.TEXT.no2421, GTEXT.TEXT.no2422, GTEXT.TEXT.no2423, GTEXT.TEXT.no2424, GTEXT.TEXT.no2425, GTEXT.TEXT.no2426, GTEXT.TEXT.no2427, GTEXT.TEXT.no2428, GTEXT.TEXT.no2429,
        GTEXT.TEXT.no2430, GTEXT.TEXT.no2431, GTEXT.TEXT.no2432, GTEXT.TEXT.no2433, GTEXT.TEXT.no2434, GTEXT.TEXT.no2435, GTEXT.TEXT.no2436, GTEXT.TEXT.no2437, GTEXT.TEXT.no2438, GTEXT.TEXT.no2439,
        GTEXT.TEXT.no2440, GTEXT.TEXT.no2441, GTEXT.TEXT.no2442, GTEXT.TEXT.no2443, GTEXT.TEXT.no2444, GTEXT.TEXT.no2445, GTEXT.TEXT.no2446, GTEXT.TEXT.no2447, GTEXT.TEXT.no2448, GTEXT.TEXT.no2449,
        GTEXT.TEXT.no2450, GTEXT.TEXT.no2451, GTEXT.TEXT.no2452, GTEXT.TEXT.no2453, GTEXT.TEXT.no2454, GTEXT.TEXT.no2455, GTEXT.TEXT.no2456, GTEXT.TEXT.no2457, GTEXT.TEXT.no2458, GTEXT.TEXT.no2459,
        GTEXT.TEXT.no2460, GTEXT.TEXT.no2461, GTEXT.TEXT.no2462, GTEXT.TEXT.no2463, GTEXT.TEXT.no2464, GTEXT.TEXT.no2465, GTEXT.TEXT.no2466, GTEXT.TEXT.no2467, GTEXT.TEXT.no2468, GTEXT.TEXT.no2469,
        GTEXT.TEXT.no2470, GTEXT.TEXT.no2471, GTEXT.TEXT.no2472, GTEXT.TEXT.no2473, GTEXT.TEXT.no2474, GTEXT.TEXT.no2475, GTEXT.TEXT.no2476, GTEXT.TEXT.no2477, GTEXT.TEXT.no2478, GTEXT.TEXT.no2479,
        GTEXT.TEXT.no2480, GTEXT.TEXT.no2481, GTEXT.TEXT.no2482, GTEXT.TEXT.no2483, GTEXT.TEXT.no2486, GTEXT.TEXT.no2487, GTEXT.TEXT.no2488, GTEXT.TEXT.no2489,
        GTEXT.TEXT.no2490, GTEXT.TEXT.no2491, GTEXT.TEXT.no2492, GTEXT.TEXT.no2493, GTEXT.TEXT.no2494, GTEXT.TEXT.no2495, GTEXT.TEXT.no2496, GTEXT.TEXT.no2497, GTEXT.TEXT.no2498, GTEXT.TEXT.no2499,
        GTEXT.TEXT.no2500, GTEXT.TEXT.no2501, GTEXT.TEXT.no2502, GTEXT.TEXT.no2503, GTEXT.TEXT.no2504
    };
    /// <summary>
    /// 784 texts, no2505 through no3288 in unbroken order, so index i reads no(2505 + i). That
    /// count is exactly twice item_nam_tbl's 392.
    /// </summary>
    private static string[] item_setumei_tbl = new string[]
    {
        GTEXT.TEXT.no2505, GTEXT.TEXT.no2506, GTEXT.TEXT.no2507, GTEXT.TEXT.no2508, GTEXT.TEXT.no2509,
        GTEXT.TEXT.no2510, GTEXT.TEXT.no2511, GTEXT.TEXT.no2512, GTEXT.TEXT.no2513, GTEXT.TEXT.no2514, GTEXT.TEXT.no2515, GTEXT.TEXT.no2516, GTEXT.TEXT.no2517, GTEXT.TEXT.no2518, GTEXT.TEXT.no2519,
        GTEXT.TEXT.no2520, GTEXT.TEXT.no2521, GTEXT.TEXT.no2522, GTEXT.TEXT.no2523, GTEXT.TEXT.no2524, GTEXT.TEXT.no2525, GTEXT.TEXT.no2526, GTEXT.TEXT.no2527, GTEXT.TEXT.no2528, GTEXT.TEXT.no2529,
        GTEXT.TEXT.no2530, GTEXT.TEXT.no2531, GTEXT.TEXT.no2532, GTEXT.TEXT.no2533, GTEXT.TEXT.no2534, GTEXT.TEXT.no2535, GTEXT.TEXT.no2536, GTEXT.TEXT.no2537, GTEXT.TEXT.no2538, GTEXT.TEXT.no2539,
        GTEXT.TEXT.no2540, GTEXT.TEXT.no2541, GTEXT.TEXT.no2542, GTEXT.TEXT.no2543, GTEXT.TEXT.no2544, GTEXT.TEXT.no2545, GTEXT.TEXT.no2546, GTEXT.TEXT.no2547, GTEXT.TEXT.no2548, GTEXT.TEXT.no2549,
        GTEXT.TEXT.no2550, GTEXT.TEXT.no2551, GTEXT.TEXT.no2552, GTEXT.TEXT.no2553, GTEXT.TEXT.no2554, GTEXT.TEXT.no2555, GTEXT.TEXT.no2556, GTEXT.TEXT.no2557, GTEXT.TEXT.no2558, GTEXT.TEXT.no2559,
        GTEXT.TEXT.no2560, GTEXT.TEXT.no2561, GTEXT.TEXT.no2562, GTEXT.TEXT.no2563, GTEXT.TEXT.no2564, GTEXT.TEXT.no2565, GTEXT.TEXT.no2566, GTEXT.TEXT.no2567, GTEXT.TEXT.no2568, GTEXT.TEXT.no2569,
        GTEXT.TEXT.no2570, GTEXT.TEXT.no2571, GTEXT.TEXT.no2572, GTEXT.TEXT.no2573, GTEXT.TEXT.no2574, GTEXT.TEXT.no2575, GTEXT.TEXT.no2576, GTEXT.TEXT.no2577, GTEXT.TEXT.no2578, GTEXT.TEXT.no2579,
        GTEXT.TEXT.no2580, GTEXT.TEXT.no2581, GTEXT.TEXT.no2582, GTEXT.TEXT.no2583, GTEXT.TEXT.no2584, GTEXT.TEXT.no2585, GTEXT.TEXT.no2586, GTEXT.TEXT.no2587, GTEXT.TEXT.no2588, GTEXT.TEXT.no2589,
        GTEXT.TEXT.no2590, GTEXT.TEXT.no2591, GTEXT.TEXT.no2592, GTEXT.TEXT.no2593, GTEXT.TEXT.no2594, GTEXT.TEXT.no2595, GTEXT.TEXT.no2596, GTEXT.TEXT.no2597, GTEXT.TEXT.no2598, GTEXT.TEXT.no2599,
        GTEXT.TEXT.no2600, GTEXT.TEXT.no2601, GTEXT.TEXT.no2602, GTEXT.TEXT.no2603, GTEXT.TEXT.no2604, GTEXT.TEXT.no2605, GTEXT.TEXT.no2606, GTEXT.TEXT.no2607, GTEXT.TEXT.no2608, GTEXT.TEXT.no2609,
        GTEXT.TEXT.no2610, GTEXT.TEXT.no2611, GTEXT.TEXT.no2612, GTEXT.TEXT.no2613, GTEXT.TEXT.no2614, GTEXT.TEXT.no2615, GTEXT.TEXT.no2616, GTEXT.TEXT.no2617, GTEXT.TEXT.no2618, GTEXT.TEXT.no2619,
        GTEXT.TEXT.no2620, GTEXT.TEXT.no2621, GTEXT.TEXT.no2622, GTEXT.TEXT.no2623, GTEXT.TEXT.no2624, GTEXT.TEXT.no2625, GTEXT.TEXT.no2626, GTEXT.TEXT.no2627, GTEXT.TEXT.no2628, GTEXT.TEXT.no2629,
        GTEXT.TEXT.no2630, GTEXT.TEXT.no2631, GTEXT.TEXT.no2632, GTEXT.TEXT.no2633, GTEXT.TEXT.no2634, GTEXT.TEXT.no2635, GTEXT.TEXT.no2636, GTEXT.TEXT.no2637, GTEXT.TEXT.no2638, GTEXT.TEXT.no2639,
        GTEXT.TEXT.no2640, GTEXT.TEXT.no2641, GTEXT.TEXT.no2642, GTEXT.TEXT.no2643, GTEXT.TEXT.no2644, GTEXT.TEXT.no2645, GTEXT.TEXT.no2646, GTEXT.TEXT.no2647, GTEXT.TEXT.no2648, GTEXT.TEXT.no2649,
        GTEXT.TEXT.no2650, GTEXT.TEXT.no2651, GTEXT.TEXT.no2652, GTEXT.TEXT.no2653, GTEXT.TEXT.no2654, GTEXT.TEXT.no2655, GTEXT.TEXT.no2656, GTEXT.TEXT.no2657, GTEXT.TEXT.no2658, GTEXT.TEXT.no2659,
        GTEXT.TEXT.no2660, GTEXT.TEXT.no2661, GTEXT.TEXT.no2662, GTEXT.TEXT.no2663, GTEXT.TEXT.no2664, GTEXT.TEXT.no2665, GTEXT.TEXT.no2666, GTEXT.TEXT.no2667, GTEXT.TEXT.no2668, GTEXT.TEXT.no2669,
        GTEXT.TEXT.no2670, GTEXT.TEXT.no2671, GTEXT.TEXT.no2672, GTEXT.TEXT.no2673, GTEXT.TEXT.no2674, GTEXT.TEXT.no2675, GTEXT.TEXT.no2676, GTEXT.TEXT.no2677, GTEXT.TEXT.no2678, GTEXT.TEXT.no2679,
        GTEXT.TEXT.no2680, GTEXT.TEXT.no2681, GTEXT.TEXT.no2682, GTEXT.TEXT.no2683, GTEXT.TEXT.no2684, GTEXT.TEXT.no2685, GTEXT.TEXT.no2686, GTEXT.TEXT.no2687, GTEXT.TEXT.no2688, GTEXT.TEXT.no2689,
        GTEXT.TEXT.no2690, GTEXT.TEXT.no2691, GTEXT.TEXT.no2692, GTEXT.TEXT.no2693, GTEXT.TEXT.no2694, GTEXT.TEXT.no2695, GTEXT.TEXT.no2696, GTEXT.TEXT.no2697, GTEXT.TEXT.no2698, GTEXT.TEXT.no2699,
        GTEXT.TEXT.no2700, GTEXT.TEXT.no2701, GTEXT.TEXT.no2702, GTEXT.TEXT.no2703, GTEXT.TEXT.no2704, GTEXT.TEXT.no2705, GTEXT.TEXT.no2706, GTEXT.TEXT.no2707, GTEXT.TEXT.no2708, GTEXT.TEXT.no2709,
        GTEXT.TEXT.no2710, GTEXT.TEXT.no2711, GTEXT.TEXT.no2712, GTEXT.TEXT.no2713, GTEXT.TEXT.no2714, GTEXT.TEXT.no2715, GTEXT.TEXT.no2716, GTEXT.TEXT.no2717, GTEXT.TEXT.no2718, GTEXT.TEXT.no2719,
        GTEXT.TEXT.no2720, GTEXT.TEXT.no2721, GTEXT.TEXT.no2722, GTEXT.TEXT.no2723, GTEXT.TEXT.no2724, GTEXT.TEXT.no2725, GTEXT.TEXT.no2726, GTEXT.TEXT.no2727, GTEXT.TEXT.no2728, GTEXT.TEXT.no2729,
        GTEXT.TEXT.no2730, GTEXT.TEXT.no2731, GTEXT.TEXT.no2732, GTEXT.TEXT.no2733, GTEXT.TEXT.no2734, GTEXT.TEXT.no2735, GTEXT.TEXT.no2736, GTEXT.TEXT.no2737, GTEXT.TEXT.no2738, GTEXT.TEXT.no2739,
        GTEXT.TEXT.no2740, GTEXT.TEXT.no2741, GTEXT.TEXT.no2742, GTEXT.TEXT.no2743, GTEXT.TEXT.no2744, GTEXT.TEXT.no2745, GTEXT.TEXT.no2746, GTEXT.TEXT.no2747, GTEXT.TEXT.no2748, GTEXT.TEXT.no2749,
        GTEXT.TEXT.no2750, GTEXT.TEXT.no2751, GTEXT.TEXT.no2752, GTEXT.TEXT.no2753, GTEXT.TEXT.no2754, GTEXT.TEXT.no2755, GTEXT.TEXT.no2756, GTEXT.TEXT.no2757, GTEXT.TEXT.no2758, GTEXT.TEXT.no2759,
        GTEXT.TEXT.no2760, GTEXT.TEXT.no2761, GTEXT.TEXT.no2762, GTEXT.TEXT.no2763, GTEXT.TEXT.no2764, GTEXT.TEXT.no2765, GTEXT.TEXT.no2766, GTEXT.TEXT.no2767, GTEXT.TEXT.no2768, GTEXT.TEXT.no2769,
        GTEXT.TEXT.no2770, GTEXT.TEXT.no2771, GTEXT.TEXT.no2772, GTEXT.TEXT.no2773, GTEXT.TEXT.no2774, GTEXT.TEXT.no2775, GTEXT.TEXT.no2776, GTEXT.TEXT.no2777, GTEXT.TEXT.no2778, GTEXT.TEXT.no2779,
        GTEXT.TEXT.no2780, GTEXT.TEXT.no2781, GTEXT.TEXT.no2782, GTEXT.TEXT.no2783, GTEXT.TEXT.no2784, GTEXT.TEXT.no2785, GTEXT.TEXT.no2786, GTEXT.TEXT.no2787, GTEXT.TEXT.no2788, GTEXT.TEXT.no2789,
        GTEXT.TEXT.no2790, GTEXT.TEXT.no2791, GTEXT.TEXT.no2792, GTEXT.TEXT.no2793, GTEXT.TEXT.no2794, GTEXT.TEXT.no2795, GTEXT.TEXT.no2796, GTEXT.TEXT.no2797, GTEXT.TEXT.no2798, GTEXT.TEXT.no2799,
        GTEXT.TEXT.no2800, GTEXT.TEXT.no2801, GTEXT.TEXT.no2802, GTEXT.TEXT.no2803, GTEXT.TEXT.no2804, GTEXT.TEXT.no2805, GTEXT.TEXT.no2806, GTEXT.TEXT.no2807, GTEXT.TEXT.no2808, GTEXT.TEXT.no2809,
        GTEXT.TEXT.no2810, GTEXT.TEXT.no2811, GTEXT.TEXT.no2812, GTEXT.TEXT.no2813, GTEXT.TEXT.no2814, GTEXT.TEXT.no2815, GTEXT.TEXT.no2816, GTEXT.TEXT.no2817, GTEXT.TEXT.no2818, GTEXT.TEXT.no2819,
        GTEXT.TEXT.no2820, GTEXT.TEXT.no2821, GTEXT.TEXT.no2822, GTEXT.TEXT.no2823, GTEXT.TEXT.no2824, GTEXT.TEXT.no2825, GTEXT.TEXT.no2826, GTEXT.TEXT.no2827, GTEXT.TEXT.no2828, GTEXT.TEXT.no2829,
        GTEXT.TEXT.no2830, GTEXT.TEXT.no2831, GTEXT.TEXT.no2832, GTEXT.TEXT.no2833, GTEXT.TEXT.no2834, GTEXT.TEXT.no2835, GTEXT.TEXT.no2836, GTEXT.TEXT.no2837, GTEXT.TEXT.no2838, GTEXT.TEXT.no2839,
        GTEXT.TEXT.no2840, GTEXT.TEXT.no2841, GTEXT.TEXT.no2842, GTEXT.TEXT.no2843, GTEXT.TEXT.no2844, GTEXT.TEXT.no2845, GTEXT.TEXT.no2846, GTEXT.TEXT.no2847, GTEXT.TEXT.no2848, GTEXT.TEXT.no2849,
        GTEXT.TEXT.no2850, GTEXT.TEXT.no2851, GTEXT.TEXT.no2852, GTEXT.TEXT.no2853, GTEXT.TEXT.no2854, GTEXT.TEXT.no2855, GTEXT.TEXT.no2856, GTEXT.TEXT.no2857, GTEXT.TEXT.no2858, GTEXT.TEXT.no2859,
        GTEXT.TEXT.no2860, GTEXT.TEXT.no2861, GTEXT.TEXT.no2862, GTEXT.TEXT.no2863, GTEXT.TEXT.no2864, GTEXT.TEXT.no2865, GTEXT.TEXT.no2866, GTEXT.TEXT.no2867, GTEXT.TEXT.no2868, GTEXT.TEXT.no2869,
        GTEXT.TEXT.no2870, GTEXT.TEXT.no2871, GTEXT.TEXT.no2872, GTEXT.TEXT.no2873, GTEXT.TEXT.no2874, GTEXT.TEXT.no2875, GTEXT.TEXT.no2876, GTEXT.TEXT.no2877, GTEXT.TEXT.no2878, GTEXT.TEXT.no2879,
        GTEXT.TEXT.no2880, GTEXT.TEXT.no2881, GTEXT.TEXT.no2882, GTEXT.TEXT.no2883, GTEXT.TEXT.no2884, GTEXT.TEXT.no2885, GTEXT.TEXT.no2886, GTEXT.TEXT.no2887, GTEXT.TEXT.no2888, GTEXT.TEXT.no2889,
        GTEXT.TEXT.no2890, GTEXT.TEXT.no2891, GTEXT.TEXT.no2892, GTEXT.TEXT.no2893, GTEXT.TEXT.no2894, GTEXT.TEXT.no2895, GTEXT.TEXT.no2896, GTEXT.TEXT.no2897, GTEXT.TEXT.no2898, GTEXT.TEXT.no2899,
        GTEXT.TEXT.no2900, GTEXT.TEXT.no2901, GTEXT.TEXT.no2902, GTEXT.TEXT.no2903, GTEXT.TEXT.no2904, GTEXT.TEXT.no2905, GTEXT.TEXT.no2906, GTEXT.TEXT.no2907, GTEXT.TEXT.no2908, GTEXT.TEXT.no2909,
        GTEXT.TEXT.no2910, GTEXT.TEXT.no2911, GTEXT.TEXT.no2912, GTEXT.TEXT.no2913, GTEXT.TEXT.no2914, GTEXT.TEXT.no2915, GTEXT.TEXT.no2916, GTEXT.TEXT.no2917, GTEXT.TEXT.no2918, GTEXT.TEXT.no2919,
        GTEXT.TEXT.no2920, GTEXT.TEXT.no2921, GTEXT.TEXT.no2922, GTEXT.TEXT.no2923, GTEXT.TEXT.no2924, GTEXT.TEXT.no2925, GTEXT.TEXT.no2926, GTEXT.TEXT.no2927, GTEXT.TEXT.no2928, GTEXT.TEXT.no2929,
        GTEXT.TEXT.no2930, GTEXT.TEXT.no2931, GTEXT.TEXT.no2932, GTEXT.TEXT.no2933, GTEXT.TEXT.no2934, GTEXT.TEXT.no2935, GTEXT.TEXT.no2936, GTEXT.TEXT.no2937, GTEXT.TEXT.no2938, GTEXT.TEXT.no2939,
        GTEXT.TEXT.no2940, GTEXT.TEXT.no2941, GTEXT.TEXT.no2942, GTEXT.TEXT.no2943, GTEXT.TEXT.no2944, GTEXT.TEXT.no2945, GTEXT.TEXT.no2946, GTEXT.TEXT.no2947, GTEXT.TEXT.no2948, GTEXT.TEXT.no2949,
        GTEXT.TEXT.no2950, GTEXT.TEXT.no2951, GTEXT.TEXT.no2952, GTEXT.TEXT.no2953, GTEXT.TEXT.no2954, GTEXT.TEXT.no2955, GTEXT.TEXT.no2956, GTEXT.TEXT.no2957, GTEXT.TEXT.no2958, GTEXT.TEXT.no2959,
        GTEXT.TEXT.no2960, GTEXT.TEXT.no2961, GTEXT.TEXT.no2962, GTEXT.TEXT.no2963, GTEXT.TEXT.no2964, GTEXT.TEXT.no2965, GTEXT.TEXT.no2966, GTEXT.TEXT.no2967, GTEXT.TEXT.no2968, GTEXT.TEXT.no2969,
        GTEXT.TEXT.no2970, GTEXT.TEXT.no2971, GTEXT.TEXT.no2972, GTEXT.TEXT.no2973, GTEXT.TEXT.no2974, GTEXT.TEXT.no2975, GTEXT.TEXT.no2976, GTEXT.TEXT.no2977, GTEXT.TEXT.no2978, GTEXT.TEXT.no2979,
        GTEXT.TEXT.no2980, GTEXT.TEXT.no2981, GTEXT.TEXT.no2982, GTEXT.TEXT.no2983, GTEXT.TEXT.no2984, GTEXT.TEXT.no2985, GTEXT.TEXT.no2986, GTEXT.TEXT.no2987, GTEXT.TEXT.no2988, GTEXT.TEXT.no2989,
        GTEXT.TEXT.no2990, GTEXT.TEXT.no2991, GTEXT.TEXT.no2992, GTEXT.TEXT.no2993, GTEXT.TEXT.no2994, GTEXT.TEXT.no2995, GTEXT.TEXT.no2996, GTEXT.TEXT.no2997, GTEXT.TEXT.no2998, GTEXT.TEXT.no2999,
        GTEXT.TEXT.no3000, GTEXT.TEXT.no3001, GTEXT.TEXT.no3002, GTEXT.TEXT.no3003, GTEXT.TEXT.no3004, GTEXT.TEXT.no3005, GTEXT.TEXT.no3006, GTEXT.TEXT.no3007, GTEXT.TEXT.no3008, GTEXT.TEXT.no3009,
        GTEXT.TEXT.no3010, GTEXT.TEXT.no3011, GTEXT.TEXT.no3012, GTEXT.TEXT.no3013, GTEXT.TEXT.no3014, GTEXT.TEXT.no3015, GTEXT.TEXT.no3016, GTEXT.TEXT.no3017, GTEXT.TEXT.no3018, GTEXT.TEXT.no3019,
        GTEXT.TEXT.no3020, GTEXT.TEXT.no3021, GTEXT.TEXT.no3022, GTEXT.TEXT.no3023, GTEXT.TEXT.no3024, GTEXT.TEXT.no3025, GTEXT.TEXT.no3026, GTEXT.TEXT.no3027, GTEXT.TEXT.no3028, GTEXT.TEXT.no3029,
        GTEXT.TEXT.no3030, GTEXT.TEXT.no3031, GTEXT.TEXT.no3032, GTEXT.TEXT.no3033, GTEXT.TEXT.no3034, GTEXT.TEXT.no3035, GTEXT.TEXT.no3036, GTEXT.TEXT.no3037, GTEXT.TEXT.no3038, GTEXT.TEXT.no3039,
        GTEXT.TEXT.no3040, GTEXT.TEXT.no3041, GTEXT.TEXT.no3042, GTEXT.TEXT.no3043, GTEXT.TEXT.no3044, GTEXT.TEXT.no3045, GTEXT.TEXT.no3046, GTEXT.TEXT.no3047, GTEXT.TEXT.no3048, GTEXT.TEXT.no3049,
        GTEXT.TEXT.no3050, GTEXT.TEXT.no3051, GTEXT.TEXT.no3052, GTEXT.TEXT.no3053, GTEXT.TEXT.no3054, GTEXT.TEXT.no3055, GTEXT.TEXT.no3056, GTEXT.TEXT.no3057, GTEXT.TEXT.no3058, GTEXT.TEXT.no3059,
        GTEXT.TEXT.no3060, GTEXT.TEXT.no3061, GTEXT.TEXT.no3062, GTEXT.TEXT.no3063, GTEXT.TEXT.no3064, GTEXT.TEXT.no3065, GTEXT.TEXT.no3066, GTEXT.TEXT.no3067, GTEXT.TEXT.no3068, GTEXT.TEXT.no3069,
        GTEXT.TEXT.no3070, GTEXT.TEXT.no3071, GTEXT.TEXT.no3072, GTEXT.TEXT.no3073, GTEXT.TEXT.no3074, GTEXT.TEXT.no3075, GTEXT.TEXT.no3076, GTEXT.TEXT.no3077, GTEXT.TEXT.no3078, GTEXT.TEXT.no3079,
        GTEXT.TEXT.no3080, GTEXT.TEXT.no3081, GTEXT.TEXT.no3082, GTEXT.TEXT.no3083, GTEXT.TEXT.no3084, GTEXT.TEXT.no3085, GTEXT.TEXT.no3086, GTEXT.TEXT.no3087, GTEXT.TEXT.no3088, GTEXT.TEXT.no3089,
        GTEXT.TEXT.no3090, GTEXT.TEXT.no3091, GTEXT.TEXT.no3092, GTEXT.TEXT.no3093, GTEXT.TEXT.no3094, GTEXT.TEXT.no3095, GTEXT.TEXT.no3096, GTEXT.TEXT.no3097, GTEXT.TEXT.no3098, GTEXT.TEXT.no3099,
        GTEXT.TEXT.no3100, GTEXT.TEXT.no3101, GTEXT.TEXT.no3102, GTEXT.TEXT.no3103, GTEXT.TEXT.no3104, GTEXT.TEXT.no3105, GTEXT.TEXT.no3106, GTEXT.TEXT.no3107, GTEXT.TEXT.no3108, GTEXT.TEXT.no3109,
        GTEXT.TEXT.no3110, GTEXT.TEXT.no3111, GTEXT.TEXT.no3112, GTEXT.TEXT.no3113, GTEXT.TEXT.no3114, GTEXT.TEXT.no3115, GTEXT.TEXT.no3116, GTEXT.TEXT.no3117, GTEXT.TEXT.no3118, GTEXT.TEXT.no3119,
        GTEXT.TEXT.no3120, GTEXT.TEXT.no3121, GTEXT.TEXT.no3122, GTEXT.TEXT.no3123, GTEXT.TEXT.no3124, GTEXT.TEXT.no3125, GTEXT.TEXT.no3126, GTEXT.TEXT.no3127, GTEXT.TEXT.no3128, GTEXT.TEXT.no3129,
        GTEXT.TEXT.no3130, GTEXT.TEXT.no3131, GTEXT.TEXT.no3132, GTEXT.TEXT.no3133, GTEXT.TEXT.no3134, GTEXT.TEXT.no3135, GTEXT.TEXT.no3136, GTEXT.TEXT.no3137, GTEXT.TEXT.no3138, GTEXT.TEXT.no3139,
        GTEXT.TEXT.no3140, GTEXT.TEXT.no3141, GTEXT.TEXT.no3142, GTEXT.TEXT.no3143, GTEXT.TEXT.no3144, GTEXT.TEXT.no3145, GTEXT.TEXT.no3146, GTEXT.TEXT.no3147, GTEXT.TEXT.no3148, GTEXT.TEXT.no3149,
        GTEXT.TEXT.no3150, GTEXT.TEXT.no3151, GTEXT.TEXT.no3152, GTEXT.TEXT.no3153, GTEXT.TEXT.no3154, GTEXT.TEXT.no3155, GTEXT.TEXT.no3156, GTEXT.TEXT.no3157, GTEXT.TEXT.no3158, GTEXT.TEXT.no3159,
        GTEXT.TEXT.no3160, GTEXT.TEXT.no3161, GTEXT.TEXT.no3162, GTEXT.TEXT.no3163, GTEXT.TEXT.no3164, GTEXT.TEXT.no3165, GTEXT.TEXT.no3166, GTEXT.TEXT.no3167, GTEXT.TEXT.no3168, GTEXT.TEXT.no3169,
        GTEXT.TEXT.no3170, GTEXT.TEXT.no3171, GTEXT.TEXT.no3172, GTEXT.TEXT.no3173, GTEXT.TEXT.no3174, GTEXT.TEXT.no3175, GTEXT.TEXT.no3176, GTEXT.TEXT.no3177, GTEXT.TEXT.no3178, GTEXT.TEXT.no3179,
        GTEXT.TEXT.no3180, GTEXT.TEXT.no3181, GTEXT.TEXT.no3182, GTEXT.TEXT.no3183, GTEXT.TEXT.no3184, GTEXT.TEXT.no3185, GTEXT.TEXT.no3186, GTEXT.TEXT.no3187, GTEXT.TEXT.no3188, GTEXT.TEXT.no3189,
        GTEXT.TEXT.no3190, GTEXT.TEXT.no3191, GTEXT.TEXT.no3192, GTEXT.TEXT.no3193, GTEXT.TEXT.no3194, GTEXT.TEXT.no3195, GTEXT.TEXT.no3196, GTEXT.TEXT.no3197, GTEXT.TEXT.no3198, GTEXT.TEXT.no3199,
        GTEXT.TEXT.no3200, GTEXT.TEXT.no3201, GTEXT.TEXT.no3202, GTEXT.TEXT.no3203, GTEXT.TEXT.no3204, GTEXT.TEXT.no3205, GTEXT.TEXT.no3206, GTEXT.TEXT.no3207, GTEXT.TEXT.no3208, GTEXT.TEXT.no3209,
        GTEXT.TEXT.no3210, GTEXT.TEXT.no3211, GTEXT.TEXT.no3212, GTEXT.TEXT.no3213, GTEXT.TEXT.no3214, GTEXT.TEXT.no3215, GTEXT.TEXT.no3216, GTEXT.TEXT.no3217, GTEXT.TEXT.no3218, GTEXT.TEXT.no3219,
        GTEXT.TEXT.no3220, GTEXT.TEXT.no3221, GTEXT.TEXT.no3222, GTEXT.TEXT.no3223, GTEXT.TEXT.no3224, GTEXT.TEXT.no3225, GTEXT.TEXT.no3226, GTEXT.TEXT.no3227, GTEXT.TEXT.no3228, GTEXT.TEXT.no3229,
        GTEXT.TEXT.no3230, GTEXT.TEXT.no3231, GTEXT.TEXT.no3232, GTEXT.TEXT.no3233, GTEXT.TEXT.no3234, GTEXT.TEXT.no3235, GTEXT.TEXT.no3236, GTEXT.TEXT.no3237, GTEXT.TEXT.no3238, GTEXT.TEXT.no3239,
        GTEXT.TEXT.no3240, GTEXT.TEXT.no3241, GTEXT.TEXT.no3242, GTEXT.TEXT.no3243, GTEXT.TEXT.no3244, GTEXT.TEXT.no3245, GTEXT.TEXT.no3246, GTEXT.TEXT.no3247, GTEXT.TEXT.no3248, GTEXT.TEXT.no3249,
        GTEXT.TEXT.no3250, GTEXT.TEXT.no3251, GTEXT.TEXT.no3252, GTEXT.TEXT.no3253, GTEXT.TEXT.no3254, GTEXT.TEXT.no3255, GTEXT.TEXT.no3256, GTEXT.TEXT.no3257, GTEXT.TEXT.no3258, GTEXT.TEXT.no3259,
        GTEXT.TEXT.no3260, GTEXT.TEXT.no3261, GTEXT.TEXT.no3262, GTEXT.TEXT.no3263, GTEXT.TEXT.no3264, GTEXT.TEXT.no3265, GTEXT.TEXT.no3266, GTEXT.TEXT.no3267, GTEXT.TEXT.no3268, GTEXT.TEXT.no3269,
        GTEXT.TEXT.no3270, GTEXT.TEXT.no3271, GTEXT.TEXT.no3272, GTEXT.TEXT.no3273, GTEXT.TEXT.no3274, GTEXT.TEXT.no3275, GTEXT.TEXT.no3276, GTEXT.TEXT.no3277, GTEXT.TEXT.no3278, GTEXT.TEXT.no3279,
        GTEXT.TEXT.no3280, GTEXT.TEXT.no3281, GTEXT.TEXT.no3282, GTEXT.TEXT.no3283, GTEXT.TEXT.no3284, GTEXT.TEXT.no3285, GTEXT.TEXT.no3286, GTEXT.TEXT.no3287, GTEXT.TEXT.no3288
    };
    /// <summary>
    /// Ten texts, no3289 to no3298, the same count as the pages of help_jp and help_en.
    /// </summary>
    private static string[] help_head = new string[]
    {
        GTEXT.TEXT.no3289, GTEXT.TEXT.no3290, GTEXT.TEXT.no3291, GTEXT.TEXT.no3292, GTEXT.TEXT.no3293, GTEXT.TEXT.no3294, GTEXT.TEXT.no3295, GTEXT.TEXT.no3296, GTEXT.TEXT.no3297, GTEXT.TEXT.no3298
    };
    /// <summary>
    /// Three texts, the same count as eng_icade_opt_str.
    /// </summary>
    private static string[] icade_opt_str = new string[] { GTEXT.TEXT.no4118, GTEXT.TEXT.no4119, GTEXT.TEXT.no4120 };
    /// <summary>
    /// Eight texts, no4121 to no4128, the same count as eng_icade_opt_btn_str.
    /// </summary>
    private static string[] icade_opt_btn_str = new string[]
    {
        GTEXT.TEXT.no4121, GTEXT.TEXT.no4122, GTEXT.TEXT.no4123, GTEXT.TEXT.no4124, GTEXT.TEXT.no4125, GTEXT.TEXT.no4126, GTEXT.TEXT.no4127, GTEXT.TEXT.no4128
    };
    /// <summary>
    /// Two rows, each the string "0" followed by one text; the first element is a string, so
    /// numeric use needs parsing, and int.Parse("0") gives 0.
    /// </summary>
    private static readonly string[][] prologue2_str = new string[][]
    {
        new string[] { "0", GTEXT.TEXT.no4129 },
        new string[] { "0", GTEXT.TEXT.no4130 }
    };
    /// <summary>
    /// 260 texts, no4131 through no4390 in unbroken order, index i reading no(4131 + i).
    /// </summary>
    private static readonly string[] monster_name_tbl = new string[]
    {
        GTEXT.TEXT.no4131, GTEXT.TEXT.no4132, GTEXT.TEXT.no4133, GTEXT.TEXT.no4134, GTEXT.TEXT.no4135, GTEXT.TEXT.no4136, GTEXT.TEXT.no4137, GTEXT.TEXT.no4138, GTEXT.TEXT.no4139,
        GTEXT.TEXT.no4140, GTEXT.TEXT.no4141, GTEXT.TEXT.no4142, GTEXT.TEXT.no4143, GTEXT.TEXT.no4144, GTEXT.TEXT.no4145, GTEXT.TEXT.no4146, GTEXT.TEXT.no4147, GTEXT.TEXT.no4148, GTEXT.TEXT.no4149,
        GTEXT.TEXT.no4150, GTEXT.TEXT.no4151, GTEXT.TEXT.no4152, GTEXT.TEXT.no4153, GTEXT.TEXT.no4154, GTEXT.TEXT.no4155, GTEXT.TEXT.no4156, GTEXT.TEXT.no4157, GTEXT.TEXT.no4158, GTEXT.TEXT.no4159,
        GTEXT.TEXT.no4160, GTEXT.TEXT.no4161, GTEXT.TEXT.no4162, GTEXT.TEXT.no4163, GTEXT.TEXT.no4164, GTEXT.TEXT.no4165, GTEXT.TEXT.no4166, GTEXT.TEXT.no4167, GTEXT.TEXT.no4168, GTEXT.TEXT.no4169,
        GTEXT.TEXT.no4170, GTEXT.TEXT.no4171, GTEXT.TEXT.no4172, GTEXT.TEXT.no4173, GTEXT.TEXT.no4174, GTEXT.TEXT.no4175, GTEXT.TEXT.no4176, GTEXT.TEXT.no4177, GTEXT.TEXT.no4178, GTEXT.TEXT.no4179,
        GTEXT.TEXT.no4180, GTEXT.TEXT.no4181, GTEXT.TEXT.no4182, GTEXT.TEXT.no4183, GTEXT.TEXT.no4184, GTEXT.TEXT.no4185, GTEXT.TEXT.no4186, GTEXT.TEXT.no4187, GTEXT.TEXT.no4188, GTEXT.TEXT.no4189,
        GTEXT.TEXT.no4190, GTEXT.TEXT.no4191, GTEXT.TEXT.no4192, GTEXT.TEXT.no4193, GTEXT.TEXT.no4194, GTEXT.TEXT.no4195, GTEXT.TEXT.no4196, GTEXT.TEXT.no4197, GTEXT.TEXT.no4198, GTEXT.TEXT.no4199,
        GTEXT.TEXT.no4200, GTEXT.TEXT.no4201, GTEXT.TEXT.no4202, GTEXT.TEXT.no4203, GTEXT.TEXT.no4204, GTEXT.TEXT.no4205, GTEXT.TEXT.no4206, GTEXT.TEXT.no4207, GTEXT.TEXT.no4208, GTEXT.TEXT.no4209,
        GTEXT.TEXT.no4210, GTEXT.TEXT.no4211, GTEXT.TEXT.no4212, GTEXT.TEXT.no4213, GTEXT.TEXT.no4214, GTEXT.TEXT.no4215, GTEXT.TEXT.no4216, GTEXT.TEXT.no4217, GTEXT.TEXT.no4218, GTEXT.TEXT.no4219,
        GTEXT.TEXT.no4220, GTEXT.TEXT.no4221, GTEXT.TEXT.no4222, GTEXT.TEXT.no4223, GTEXT.TEXT.no4224, GTEXT.TEXT.no4225, GTEXT.TEXT.no4226, GTEXT.TEXT.no4227, GTEXT.TEXT.no4228, GTEXT.TEXT.no4229,
        GTEXT.TEXT.no4230, GTEXT.TEXT.no4231, GTEXT.TEXT.no4232, GTEXT.TEXT.no4233, GTEXT.TEXT.no4234, GTEXT.TEXT.no4235, GTEXT.TEXT.no4236, GTEXT.TEXT.no4237, GTEXT.TEXT.no4238, GTEXT.TEXT.no4239,
        GTEXT.TEXT.no4240, GTEXT.TEXT.no4241, GTEXT.TEXT.no4242, GTEXT.TEXT.no4243, GTEXT.TEXT.no4244, GTEXT.TEXT.no4245, GTEXT.TEXT.no4246, GTEXT.TEXT.no4247, GTEXT.TEXT.no4248, GTEXT.TEXT.no4249,
        GTEXT.TEXT.no4250, GTEXT.TEXT.no4251, GTEXT.TEXT.no4252, GTEXT.TEXT.no4253, GTEXT.TEXT.no4254, GTEXT.TEXT.no4255, GTEXT.TEXT.no4256, GTEXT.TEXT.no4257, GTEXT.TEXT.no4258, GTEXT.TEXT.no4259,
        GTEXT.TEXT.no4260, GTEXT.TEXT.no4261, GTEXT.TEXT.no4262, GTEXT.TEXT.no4263, GTEXT.TEXT.no4264, GTEXT.TEXT.no4265, GTEXT.TEXT.no4266, GTEXT.TEXT.no4267, GTEXT.TEXT.no4268, GTEXT.TEXT.no4269,
        GTEXT.TEXT.no4270, GTEXT.TEXT.no4271, GTEXT.TEXT.no4272, GTEXT.TEXT.no4273, GTEXT.TEXT.no4274, GTEXT.TEXT.no4275, GTEXT.TEXT.no4276, GTEXT.TEXT.no4277, GTEXT.TEXT.no4278, GTEXT.TEXT.no4279,
        GTEXT.TEXT.no4280, GTEXT.TEXT.no4281, GTEXT.TEXT.no4282, GTEXT.TEXT.no4283, GTEXT.TEXT.no4284, GTEXT.TEXT.no4285, GTEXT.TEXT.no4286, GTEXT.TEXT.no4287, GTEXT.TEXT.no4288, GTEXT.TEXT.no4289,
        GTEXT.TEXT.no4290, GTEXT.TEXT.no4291, GTEXT.TEXT.no4292, GTEXT.TEXT.no4293, GTEXT.TEXT.no4294, GTEXT.TEXT.no4295, GTEXT.TEXT.no4296, GTEXT.TEXT.no4297, GTEXT.TEXT.no4298, GTEXT.TEXT.no4299,
        GTEXT.TEXT.no4300, GTEXT.TEXT.no4301, GTEXT.TEXT.no4302, GTEXT.TEXT.no4303, GTEXT.TEXT.no4304, GTEXT.TEXT.no4305, GTEXT.TEXT.no4306, GTEXT.TEXT.no4307, GTEXT.TEXT.no4308, GTEXT.TEXT.no4309,
        GTEXT.TEXT.no4310, GTEXT.TEXT.no4311, GTEXT.TEXT.no4312, GTEXT.TEXT.no4313, GTEXT.TEXT.no4314, GTEXT.TEXT.no4315, GTEXT.TEXT.no4316, GTEXT.TEXT.no4317, GTEXT.TEXT.no4318, GTEXT.TEXT.no4319,
        GTEXT.TEXT.no4320, GTEXT.TEXT.no4321, GTEXT.TEXT.no4322, GTEXT.TEXT.no4323, GTEXT.TEXT.no4324, GTEXT.TEXT.no4325, GTEXT.TEXT.no4326, GTEXT.TEXT.no4327, GTEXT.TEXT.no4328, GTEXT.TEXT.no4329,
        GTEXT.TEXT.no4330, GTEXT.TEXT.no4331, GTEXT.TEXT.no4332, GTEXT.TEXT.no4333, GTEXT.TEXT.no4334, GTEXT.TEXT.no4335, GTEXT.TEXT.no4336, GTEXT.TEXT.no4337, GTEXT.TEXT.no4338, GTEXT.TEXT.no4339,
        GTEXT.TEXT.no4340, GTEXT.TEXT.no4341, GTEXT.TEXT.no4342, GTEXT.TEXT.no4343, GTEXT.TEXT.no4344, GTEXT.TEXT.no4345, GTEXT.TEXT.no4346, GTEXT.TEXT.no4347, GTEXT.TEXT.no4348, GTEXT.TEXT.no4349,
        GTEXT.TEXT.no4350, GTEXT.TEXT.no4351, GTEXT.TEXT.no4352, GTEXT.TEXT.no4353, GTEXT.TEXT.no4354, GTEXT.TEXT.no4355, GTEXT.TEXT.no4356, GTEXT.TEXT.no4357, GTEXT.TEXT.no4358, GTEXT.TEXT.no4359,
        GTEXT.TEXT.no4360, GTEXT.TEXT.no4361, GTEXT.TEXT.no4362, GTEXT.TEXT.no4363, GTEXT.TEXT.no4364, GTEXT.TEXT.no4365, GTEXT.TEXT.no4366, GTEXT.TEXT.no4367, GTEXT.TEXT.no4368, GTEXT.TEXT.no4369,
        GTEXT.TEXT.no4370, GTEXT.TEXT.no4371, GTEXT.TEXT.no4372, GTEXT.TEXT.no4373, GTEXT.TEXT.no4374, GTEXT.TEXT.no4375, GTEXT.TEXT.no4376, GTEXT.TEXT.no4377, GTEXT.TEXT.no4378, GTEXT.TEXT.no4379,
        GTEXT.TEXT.no4380, GTEXT.TEXT.no4381, GTEXT.TEXT.no4382, GTEXT.TEXT.no4383, GTEXT.TEXT.no4384, GTEXT.TEXT.no4385, GTEXT.TEXT.no4386, GTEXT.TEXT.no4387, GTEXT.TEXT.no4388, GTEXT.TEXT.no4389,
        GTEXT.TEXT.no4390
    };
    /// <summary>
    /// Forty texts, no4435 through no4474, the same count as eng_map_str.
    /// </summary>
    private static readonly string[] mini_map_str = new string[]
    {
        GTEXT.TEXT.no4435, GTEXT.TEXT.no4436, GTEXT.TEXT.no4437, GTEXT.TEXT.no4438, GTEXT.TEXT.no4439,
        GTEXT.TEXT.no4440, GTEXT.TEXT.no4441, GTEXT.TEXT.no4442, GTEXT.TEXT.no4443, GTEXT.TEXT.no4444, GTEXT.TEXT.no4445, GTEXT.TEXT.no4446, GTEXT.TEXT.no4447, GTEXT.TEXT.no4448, GTEXT.TEXT.no4449,
        GTEXT.TEXT.no4450, GTEXT.TEXT.no4451, GTEXT.TEXT.no4452, GTEXT.TEXT.no4453, GTEXT.TEXT.no4454, GTEXT.TEXT.no4455, GTEXT.TEXT.no4456, GTEXT.TEXT.no4457, GTEXT.TEXT.no4458, GTEXT.TEXT.no4459,
        GTEXT.TEXT.no4460, GTEXT.TEXT.no4461, GTEXT.TEXT.no4462, GTEXT.TEXT.no4463, GTEXT.TEXT.no4464, GTEXT.TEXT.no4465, GTEXT.TEXT.no4466, GTEXT.TEXT.no4467, GTEXT.TEXT.no4468, GTEXT.TEXT.no4469,
        GTEXT.TEXT.no4470, GTEXT.TEXT.no4471, GTEXT.TEXT.no4472, GTEXT.TEXT.no4473, GTEXT.TEXT.no4474
    };
    /// <summary>
    /// Four texts, no4475 to no4478, directly after mini_map_str's last id.
    /// </summary>
    private static readonly string[] mini_map_str2 = new string[] { GTEXT.TEXT.no4475, GTEXT.TEXT.no4476, GTEXT.TEXT.no4477, GTEXT.TEXT.no4478 };
    /// <summary>
    /// Seven rows of literal labels. Row 0 has eleven: "OFF", then 10％ to 100％, so index k of 1 or
    /// more reads k × 10 percent, and index 7 reads 70％. The percent sign is full-width, not ASCII
    /// '%', so a text match against "70%" fails. Row 4 lists ON before OFF while rows 1 and 5 list
    /// OFF before ON, so index 0 is ON in row 4 but OFF in rows 1 and 5.
    /// </summary>
    public static string[][] eng_opt_dat_str = new string[][]
    {
        new string[] { "OFF", "10％", "20％", "30％", "40％", "50％", "60％", "70％", "80％", "90％", "100％" },
        new string[] { "OFF", "ON" },
        new string[] { "遅い", "普通", "瞬間" },
        new string[] { "普通", "速い" },
        new string[] { "ON", "OFF" },
        new string[] { "OFF", "ON" },
        new string[] { "易しい", "普通" }
    };
    /// <summary>
    /// Forty-one literal labels, one fewer than sftKeyTbl's 42. Entry 0 is an empty string, and
    /// many entries are in half-width katakana. Some labels repeat, 購入 at 30 and 40 and 一覧 at 29
    /// and 33, so finding an index by label text returns the first match.
    /// </summary>
    public static string[] eng_sftKeyTbl = new string[]
    {
        "", "終了", "ﾒﾆｭｰ", "戻る", "やめる", "ﾏｯﾌﾟ", "ｵｰﾄ", "新着", "接続", "ﾀｲﾄﾙ",
        "決定", "1P飛", "習得覧", "ｽﾃｰﾀｽ", "入替", "整頓", "解除", "ｽｷｯﾌﾟ", "次へ", "未解決",
        "ｾｰﾌﾞ", "最強", "消す", "戦術", "削除", "全員", "ｶｰｴﾙﾛｳ", "全回復", "ｽｷﾙ", "一覧",
        "購入", "下へ", "売却", "一覧", "ｻﾌﾞ", "使用", "発動", "時支配", "初期値", "入会",
        "購入"
    };
    /// <summary>
    /// Two labels; the first has an ideographic space (U+3000) between its two kana, so both
    /// entries are three characters long.
    /// </summary>
    private static string[] eng_ask_str = new string[] { "は\u3000い", "いいえ" };
    /// <summary>
    /// Forty literals: indexes 0 to 25 hold names, 26 to 37 and 39 are empty, and 38 is a run of
    /// hyphens.
    /// </summary>
    private static string[] eng_map_str = new string[]
    {
        "ワールドマップ", "フォルス村", "アルブル村", "クルゥール村", "ポワソンの町", "シャーンブルの町", "ソルダートの町", "フリューゲル村", "ゲールの町", "帝都シュトラール",
        "リスペルンの森・西", "フォルス村の抜け道", "リスペルンの森・東", "モールの森・深部", "ブレンネン山脈", "シュラーク洞窟", "ユーベルの森", "ボヌゥール食料庫", "ツァオベラーの塔", "ハイルング研究所",
        "ソルダート要塞", "アオスブルフ火山", "グラール砦", "シュトラール城", "シュトラール墓所", "ゲールの町・地下要塞", "", "", "", "",
        "", "", "", "", "", "", "", "", "--------------", ""
    };
    /// <summary>
    /// One hundred literals: indexes 0 to 73 hold names and 74 to 99 are empty. The same text
    /// appears at 20 and 22, so a reverse lookup by text finds 20. Index 17 holds three full-width
    /// question marks.
    /// </summary>
    private static string[] eng_chr_name_tbl = new string[]
    {
        "ディオン", "シフォン", "エリーゼ", "フォルカー", "エナ", "テオドール教皇", "フリートヘルム帝", "ユリウス皇子", "ヘルマン将軍", "カミル副将軍",
        "アウラ", "シモーヌ", "マルク", "モーリス", "宿屋", "武具屋", "道具屋", "？？？", "ドニ", "放浪の騎士",
        "気高き女戦士", "異装の少女", "気高き女戦士", "生意気な少年", "臆病な男", "気の荒い男", "とらわれの少女", "謎の少女", "帝国の指揮官", "帝国軍兵士ホルガー",
        "帝国軍兵士ゲオルク", "帝国軍兵士ハンス", "帝国軍兵士", "帝国軍兵士１", "帝国軍兵士２", "黒の魔道士", "黒の魔道士リズ", "黒の魔道士ロラン", "白の魔道士", "白の魔道士オイゲン",
        "白の魔道士フーゴ", "ジャック", "エドモン", "コリンナ", "ダニエル", "フィーネ", "アルノー", "アルブル村長", "クルゥール村長", "ポワソン町長",
        "シャーンブル町長", "リッカー町長", "ゲール町長", "村長", "山の見張りエリク", "山の見張りベノワ", "村の見張りダミアン", "村の見張りクロード", "おじいさん", "おばあさん",
        "おじさん", "おばさん", "お兄さん", "お姉さん", "男の子", "女の子", "リッカー", "魔獣", "氷魔獣ペングリオン", "狼",
        "ワイバーン", "ワイバーン２", "ベヒーモス", "ドラゴン", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", ""
    };
    /// <summary>
    /// 334 literals written ten per source line, so a line's first entry sits at a multiple of ten;
    /// index 50 is ツインナイフ and index 269 is the last non-empty entry. Indexes 270 to 333 are empty.
    /// Several entries are 予備 placeholders.
    /// </summary>
    private static string[] eng_item_nam_tbl = new string[]
    {
        "ハーフポーション", "ポーション", "ハイポーション", "スーパーポーション", "メガポーション", "ハーフエーテル", "エーテル", "ハイエーテル", "スーパーエーテル", "メガエーテル",
        "マター", "ハイマター", "スーパーマター", "メガマター", "エリクサー", "ハイエリクサー", "メガエリクサー", "フルケアー", "スモールボム", "スモールフレイム",
        "ミドルボム", "ミドルフレイム", "ビックボム", "ビックフレイム", "メガフレイム", "アタックシード", "ディフェンスシード", "スピードシード", "イントシード", "バリアシード",
        "ラッキーシード", "帰還の指輪", "脱出の指輪", "安らぎの芳香", "ＳＴＲマテリア", "ＶＩＴマテリア", "ＩＮＴマテリア", "ＳＰＤマテリア", "ＨＰマテリア", "ＥＰマテリア",
        "旧ドレイク銀貨", "旧シャマン金貨", "英雄の香水", "勇者の香水", "女神の香水", "予備1(消費)", "予備2(消費)", "予備3(消費)", "予備4(消費)", "予備5(消費)",
        "ツインナイフ", "ブロンズダガー", "アーチャーナイフ", "軍兵用ナイフ", "メルトンダガー", "ピーラーナイフ", "ディバインナイフ", "ブラオドルヒ", "祭典正式短剣", "キーラキーラ",
        "プラチナナイフ", "オーラナイフ", "ソウルナイフ", "一庵正宗", "メタルプギオ", "カオスダガー", "マローダー", "予備1(武器_ナイフ)", "予備2(武器_ナイフ)", "予備3(武器_ナイフ)",
        "ラムクロー", "ブロンズナックル", "ポイズクロー", "アイアンファング", "ドリルナックル", "スチールクロー", "ドラゴンタスク", "カースクロー", "武勇格闘家正式爪", "クリスタルナックル",
        "プラチナクロー", "フレイムナックル", "ソウルクロー", "阿修羅の爪", "ダンピルタスク", "ヴァールナックル", "ヴィシュヌクロー", "予備1(武器_爪)", "予備2(武器_爪)", "予備3(武器_爪)",
        "ハーフクロスボウ", "バンディットボウ", "パワーボウガン", "アーバレスト", "ビークロスボウ", "スチールボウガン", "イーグルボウ", "スリープボウガン", "グランドクロスボウ", "インドラの弓銃",
        "プラチナボウ", "アスピックガン", "ソウルクロスボウ", "アヴァロンボウ", "デストクロスボウ", "シャイニングスター", "ガストラフェテス", "予備1(武器_弓)", "予備2(武器_弓)", "予備3(武器_弓)",
        "ショートソード", "ブロンズセイバー", "サイフォス", "シミター", "カイザーセイバー", "バトルソード", "ディバインソード", "イージスソード", "神殿騎士正式剣", "クリムゾンブレード",
        "プラチナソード", "デュランダル", "ソウルセイバー", "カリバーン", "ブラッディーソード", "ヘルムダルソード", "ドラグバンディル", "予備1(武器_剣)", "予備2(武器_剣)", "予備3(武器_剣)",
        "ランク１(武器_斧)", "ランク２(武器_斧)", "ランク３(武器_斧)", "ロングアクス", "ヘヴィハンマー", "ウォーアクス", "ライオンヴォウジェ", "メタルチョッパー", "ギガントハンマー", "フェザーアクス",
        "プラチナアクス", "アトラスプージ", "ソウルアクス", "メテオアクス", "スカイトマホーク", "バーサーカ", "ダイダロスアクス", "予備1(武器_斧)", "予備2(武器_斧)", "予備3(武器_斧)",
        "コットンウェア", "コットンメイル", "コットンドレス", "レザーガウン", "レザーメイル", "レザードレス", "ライトベスト", "ライトキュイラス", "ウールクローク", "アイアンアクトン",
        "アイアンプレート", "アイアンドレス", "トラッカーベスト", "トラッカーアーマー", "トラッカードレス", "フォースウエア", "フォースメイル", "フォースコート", "シルバーアクトン", "シルバーアーマー",
        "シルバードレス", "アースジャケット", "アースメイル", "アースドレス", "ダークスケイル", "ダークキュイラス", "ブラックドレス", "ホーリーベスト", "ホーリーメイル", "ホーリードレス",
        "ヒーロージャケット", "ヒーローアーマー", "ヒロインドレス", "ソウルベスト", "ソウルメイル", "ソウルドレス", "メナスジャケット", "メナスキュイラス", "メナスドレス", "デビルウェア",
        "デビルスケイル", "デビルドレス", "オーティンベスト", "オーディンアーマー", "オーティンドレス", "トワイライトウェア", "トワイライトメイル", "トワイライトドレス", "予備1(防具)", "予備2(防具)",
        "ホワイトスター", "シャインスター", "ホーリースター", "ブラックスター", "ナイトスター", "ダークスター", "ダブルアタック", "トリプルアタック", "クアッドアタック", "カウンター",
        "パワーカウンター", "ホワイトバリア", "ブラックバリア", "ライフリジェネ", "ライフリジェネ２", "マジックリジェネ", "マジックリジェネ２", "ファイターソル", "シールドソル", "マジックソル",
        "スーパーソル", "ハイパーソル", "クイックマジック", "アクセル", "チェインプール", "チェインブースト", "エンジェルフェザー", "ケースバイ", "スキルキャンセル", "ウツセミ",
        "サーチアイ", "予備1(防具_ジェム)", "予備2(防具_ジェム)", "オールリジェネ", "オールリジェネ２", "ファイターマント", "プロテクトバングル", "ソーサラーリング", "ウイングネックレス", "バトラーマント",
        "シールドバングル", "ワーロードリング", "スピードネックレス", "バーサーカーマント", "ウォールバングル", "スペラーリング", "マッハネックレス", "ムキムキリング", "マジシャンピアス", "マッスルリング",
        "ウィザードピアス", "マントラリング", "ゼウスピアス", "エコマナケープ", "エコエコマナマント", "ヒーラーピアス", "ホーリーピアス", "スニークブーツ", "ピコピコブーツ", "予備1（防具・装飾）",
        "予備2（防具・装飾）", "予備3（防具・装飾）", "予備4（防具・装飾）", "予備5（防具・装飾）", "アマルの地図", "赤い宝石の指輪", "シクラ石の原石", "鉱石の採掘道具", "魔蒼岩", "鍵の束Ａ",
        "鍵の束Ｂ", "鍵の束Ｃ", "牢獄島の鍵", "タフジール石の髪飾り", "過去の政策の資料", "古い文献", "ハルモニア・リヤン", "ハルモニア・ノワル", "ハルモニア・ブラン", "レオパード族のお守り",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", ""
    };
    /// <summary>
    /// Literal texts written two per source line, pair k sitting at indexes 2k and 2k + 1; the
    /// second string of a pair is often empty. Index 0 is the 200 HP recovery line, index 2 the 700
    /// line and index 4 the 2000 line, following the first entries of eng_item_nam_tbl. The table
    /// ends in a long run of empty strings.
    /// </summary>
    private static string[] eng_item_setumei_tbl = new string[]
    {
        "パーティメンバー１人のＨＰを２００回復します。", "",
        "パーティメンバー１人のＨＰを７００回復します。", "",
        "パーティメンバー１人のＨＰを２０００回復します。", "",
        "パーティメンバー１人のＨＰを４０００回復します。", "",
        "パーティメンバー１人のＨＰを８０００回復します。", "",
        "パーティメンバー１人のＥＰを５０回復します。", "",
        "パーティメンバー１人のＥＰを１００回復します。", "",
        "パーティメンバー１人のＥＰを２００回復します。", "",
        "パーティメンバー１人のＥＰを４００回復します。", "",
        "パーティメンバー１人のＥＰを８００回復します。", "",
        "パーティメンバー１人のＨＰを３０００、ＥＰを３００回復します。", "",
        "パーティメンバー１人のＨＰを５０００、ＥＰを５００回復します。", "",
        "パーティメンバー１人のＨＰを７０００、ＥＰを７００回復します。", "",
        "パーティメンバー１人のＨＰを９５００、ＥＰを９５０回復します。", "",
        "パーティメンバー１人の戦闘不能を回復します。復活後はＨＰが２５％回復します。", "",
        "パーティメンバー１人の戦闘不能を回復します。復活後はＨＰが５０％回復します。", "",
        "パーティメンバー１人の戦闘不能を回復します。復活後はＨＰが全快します。", "",
        "パーティメンバー１人の状態異常を完全に治します。", "（戦闘不能を除く）",
        "単体の敵に対し、爆弾で攻撃します。", "",
        "敵全体に対し、爆弾で攻撃します。", "",
        "単体の敵に対し、爆弾で攻撃します。", "",
        "敵全体に対し、爆弾で攻撃します。", "",
        "単体の敵に対し、爆弾で攻撃します。", "",
        "敵全体に対し、爆弾で攻撃します。", "",
        "敵全体に対し、爆弾で攻撃します。", "",
        "戦闘メンバー１人のＡＴＫを１ランクアップさせます。", "２ランクまでアップ可能。",
        "戦闘メンバー１人のＤＥＦを１ランクアップさせます。", "２ランクまでアップ可能。",
        "戦闘メンバー１人のＳＰＤを１ランクアップさせます。", "２ランクまでアップ可能。",
        "戦闘メンバー１人のＩＮＴを１ランクアップさせます。", "２ランクまでアップ可能。",
        "バトルメンバー１人を対象に数ターンマジック攻撃を無効化させます。", "",
        "アイテムのドロップ率が２５％アップします。複数使うと更にアップします。", "ただし、敵を倒すと効果が切れます。",
        "今までに寄ったことのある町村へワープできます。", "※条件によって、出来ない場合があります。",
        "入ってきたダンジョンの入口付近にワープする。", "※条件によって、出来ない場合があります。",
        "暫くの間、エンカウント戦闘が発生しなくなります。", "",
        "パーティメンバー１人のＳＴＲを１～３加算します。", "",
        "パーティメンバー１人のＶＩＴを１～３加算します。", "",
        "パーティメンバー１人のＭＮＤを１～３加算します。", "",
        "パーティメンバー１人のＳＰＤを１～３加算します。", "",
        "パーティメンバー１人の最大ＨＰを１０～１４加算します。", "",
        "パーティメンバー１人の最大ＭＰを５～８加算します。", "",
        "骨董価値のあるコインです。お店に売るとお金に交換できます。", "",
        "骨董価値のあるコインです。お店に売るとかなりのお金に交換できます。", "",
        "戦闘終了時に獲得するＳＰが２倍にアップします。", "※複数消費しても効果は増加しません。",
        "戦闘終了時に獲得するＧＯＬＤが２倍アップします。", "※複数消費しても効果は増加しません。",
        "戦闘終了時に獲得するＥＸＰが２倍アップします。", "※複数消費しても効果は増加しません。",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "予備4", "",
        "予備5", "",
        "使い慣れた短剣。", "",
        "青銅製の短剣。", "",
        "鉄製で扱いやすい短剣。", "通常攻撃成功時、希にクリティカルになる。",
        "上級兵に与えられる特別製の短剣。", "",
        "動きを遅くすると言われる短剣。", "通常攻撃成功時、ＳＰＤを１ランクダウン。",
        "軽く扱いやすい短剣。", "",
        "聖水で清められた細身の短剣。", "ゴースト系の敵には与えるダメージ５０％アップ。",
        "青い刃を持つ短剣。", "通常攻撃時、稀に３倍のダメージなる。",
        "祭典に用いられる特別製の短剣。", "",
        "鉄製で扱いやすい短剣。", "通常攻撃成功時、よくクリティカルになる。",
        "白金で鍛えられた高価な短剣。", "",
        "オーラを纏った短剣。", "通常攻撃時に攻撃範囲が「横１列の敵」になる。",
        "魔力を吹き込み最高の硬度を誇るといわれる短剣。", "",
        "異世界から来たと言われる短剣。", "装備中、装備者のＳＰＤが常に３０％アップ。",
        "銀色に輝く短剣", "メタル系の敵にも普通にダメージを与える事ができる。",
        "生々しい目玉のある短剣。", "通常攻撃成功時、ＳＰＤを１ランクダウン。",
        "伝説の盗賊が愛用したと言われる短剣。", "通常攻撃成功時、アイテムドロップ率アップ。",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "羊の角を加工した武器。", "",
        "青銅製の爪武器。", "",
        "爪に猛毒が塗られた武器。", "通常攻撃成功時、希に猛毒の効果。",
        "鉄製の爪武器。", "",
        "ドリル状の爪を持つ武器。", "通常攻撃成功時、希に2倍のダメージになる。",
        "激しい戦闘用に鍛えられた爪武器。", "",
        "ドラゴンの牙を加工した武器", "",
        "呪いがかけられた爪武器。", "通常攻撃成功時、与えたダメージの１０％分、自分のHPが回復。",
        "有名な格闘家の武器を忠実に再現した武器。", "",
        "水晶を加工した武器。", "ゴースト系の敵には与えるダメージ５０％アップ。",
        "白金で加工された爪武器。", "",
        "淡く熱を持つ爪武器。", "装備中、装備者のＳＰＤが常に２０％アップ。",
        "魔力を吹き込み最高の硬度を誇るといわれる爪武器", "",
        "国を素手で滅ぼしたといわれる阿修羅の爪。", "通常攻撃時に攻撃範囲が「横１列の敵」になる。",
        "吸血鬼の牙を使ったと伝わる武器。", "通常攻撃成功時、希に３倍のダメージもしくはミス。",
        "金色に輝く艶やかな爪武器。", "メタル系の敵にも普通にダメージを与える事ができる。",
        "大地を引き裂くと言われた伝説の爪武器。", "装備中、装備者のHPを常に２０００アップ。",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "檜で作られた小さい射撃武器。", "",
        "一部に金属を用いた射撃武器。", "",
        "反発性の高い素材を使った射撃武器。", "通常攻撃成功時、希にクリティカルの効果。",
        "大型の射撃武器。", "",
        "猛毒を矢先につけ飛ばす射撃武器。", "通常攻撃時、希に猛毒の効果。",
        "戦闘用に強化された射撃武器。", "",
        "必ず獲物を狩ると言われる射撃武器。", "",
        "撃たれた者は眠りにつくと言われる射撃武器。", "通常攻撃成功時、希に睡眠の効果。",
        "重量級の射撃武器。", "",
        "光の速度で矢を打ち出すと言われる射撃武器。", "通常攻撃時に攻撃範囲が「縦１列の敵」になる。",
        "白金で装飾された美しい射撃武器。", "",
        "魔力を奪う不思議な射撃銃。", "通常攻撃成功時、希に与えたダメージの３％分ＭＰが回復。",
        "魔力を吹き込まれた非常に威力のある射撃銃。", "",
        "伝説の地で作られた射撃武器。", "装備中、装備者のＩＮＴが常に３０％アップ。",
        "撃たれた者は理想郷を垣間見るという射撃武器。", "通常攻撃成功時、希に即死（イベント戦闘は無効）",
        "星屑のような光がこぼれ落ちる射撃銃。", "ゴースト系の敵には与えるダメージ５０％アップ。",
        "次元の壁をも打ち抜くと言われる射撃武器。", "通常攻撃時に攻撃範囲が「縦１列の敵」になる。",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "使い慣れたなじみの剣。", "",
        "青銅製の剣。", "",
        "鉄製の短めの剣。", "",
        "鉄製の曲剣。", "",
        "ＨＰを吸収する力を持つ剣。", "通常攻撃成功時、与えたダメージの１０％分、自分のＨＰが回復。",
        "戦闘用に強化された重い剣。", "",
        "聖水で清められた長身の剣。", "ゴースト系の敵には与えるダメージ５０％アップ。",
        "大きな刃をもつ防御に適した剣。", "装備中、ＤＥＦが常に２０％アップ。",
        "神殿騎士用の剣。", "",
        "淡く光を放つ不思議な剣。", "通常攻撃時、稀に２倍のダメージなる。",
        "白金で鍛えられた高価な剣。", "",
        "赤い刃を持つ剣。", "通常攻撃時に攻撃範囲が「縦１列の敵」になる。",
        "魔力を吹き込み最高の硬度を誇るといわれる剣。", "",
        "遙か古の英雄王が手にした剣。", "装備中、装備者のＩＮＴが常に２０％アップ。",
        "血塗られた剣。", "通常攻撃成功時、装備者の最大ＨＰの１５％ＨＰを消費。",
        "漆黒の艶やかな剣。", "メタル系の敵にも普通にダメージを与える事ができる。",
        "勇者に受け継がれし名剣。", "装備中、装備者のＳＰＤが常に３０％アップ。",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "金属製の重たい斧。", "",
        "切ると言うよりたたきつける斧。", "通常攻撃成功時、希にクリティカルの効果。",
        "戦闘に長けた斧。", "",
        "獅子の紋様の入った斧。", "",
        "見た目は普通の斧。", "メタル系の敵に少しダメージを与えられる。",
        "巨人が愛用すると言われる斧。", "通常攻撃成功時、希にクリティカルの効果。",
        "羽根のように軽い斧。", "装備中、装備者のＳＰＤが常に２０％アップ。",
        "白金で作られた斧。", "",
        "とてつもなく攻撃力が高いが呪われた斧。", "戦闘中、行動順番が訪れる度に、装備者の最大ＨＰの３３％を消費。",
        "魔力を吹き込まれ軽いが丈夫な斧。", "",
        "地上に存在しない素材で作られている斧。", "通常攻撃時、攻撃範囲が「前列の敵」になる。",
        "振りかざすと衝撃波が発生する斧。", "通常攻撃時に攻撃範囲が「縦１列の敵」になる。",
        "心を奪われる呪われし斧。", "装備中、装備者の操作できなくなるがＳＰＤが５０％アップ。",
        "鬼神ダイダロスが愛用したという斧。", "通常攻撃時に攻撃範囲が「横１列の敵」になる。",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "旅をするのに適した服。", "",
        "布をかためて形成した安価な鎧。", "",
        "旅をする女性に人気なドレス。", "",
        "厚手の皮を使用した丈夫な服。", "",
        "肉厚の革を使った鎧。", "",
        "皮をうまく使ったデザインドレス。", "",
        "厚めの生地で作られた頑丈な服。", "",
        "防御力を高めた鎧。", "",
        "ウール１００％の可愛いフード付きドレス。", "",
        "一部に鉄が使われた服。", "",
        "鉄製のかなり重い鎧。", "",
        "鉄の装飾が施されたドレス。", "",
        "とても軽い素材で作られた服。", "装備中、装備者のＳＰＤが常に５％アップします。",
        "とても軽い素材で作られた鎧。", "装備中、装備者のＳＰＤが常に５％アップします。",
        "とても軽い素材で作られたドレス。", "装備中、装備者のＳＰＤが常に５％アップします。",
        "鉄糸を特別な編み方で作った丈夫な服。", "",
        "幾重にも鉄を重ね作りあげた鎧。", "",
        "鉄糸で丈夫に作り上げた女性向けの可愛いコート。", "",
        "銀製のパーツで作られた服。", "",
        "銀製の重鎧。", "",
        "銀製の装飾が美しいドレス。", "",
        "魔力の影響で鉄よりも丈夫な服。", "",
        "魔力の影響で鉄よりも丈夫な鎧。", "",
        "魔力の影響で鉄よりも丈夫なドレス。", "",
        "特殊金属製の黒色の軽い鎧。", "",
        "特殊金属で作られた黒色の重鎧。", "",
        "特殊金属糸で作られた黒色のドレス。", "",
        "清められた服。", "ゴースト系の敵からの攻撃を全て軽減する。",
        "清められた鎧。", "ゴースト系の敵からの攻撃を全て軽減する。",
        "清められたドレス。", "ゴースト系の敵からの攻撃を全て軽減する。",
        "ヒーローが身につける服。", "装備中、装備者のＳＰＤが常に１０％アップします。",
        "ヒーローが着こなす鎧。", "装備中、装備者のＳＰＤが常に１０％アップします。",
        "ヒロインが着こなす可愛いドレス。", "装備中、装備者のＳＰＤが常に１０％アップします。",
        "魔力を吹き込まれ軽いが丈夫な服。", "",
        "魔力を吹き込まれ軽いが丈夫な鎧。", "",
        "魔力を吹き込まれ軽いが丈夫なドレス。", "",
        "うっすらと淡く光る謎の服。", "チェインゲージの消費量が半分になります。",
        "うっすらと淡く光る謎の重鎧。", "戦闘中、希に受けるダメージを半分にする。",
        "うっすらと淡く光る謎のドレス。", "戦闘中、希にＭＰを消費しない。",
        "禍々しいオーラを出す服", "戦闘中、ＭＡＸＨＰの３０％以上のダメージを受けると戦闘不能になる。",
        "禍々しいオーラを出す鎧", "戦闘中、ＭＡＸＨＰの３０％以上のダメージを受けると戦闘不能になる。",
        "禍々しいオーラを出すドレス。", "戦闘中、ＭＡＸＨＰの３０％以上のダメージを受けると戦闘不能になる。",
        "艶やかな黒色の軽鎧。", "通常攻撃成功時、よくクリティカルになる。",
        "艶やかな黒色の重鎧。", "通常攻撃成功時、希に即死（イベント戦闘は無効）",
        "艶やかな黒色のドレス。戦闘開始時に、装備者のＡＴＫ・ＤＥＦ・ＭＮＤ・ＳＰＤが", "２ランクアップ。しかし、戦闘中はファントムスキルを使用出来ない。",
        "未知の素材で作られた服。戦闘中、受けるダメージの数値が半減。", "しかし、常に戦闘不能へのカウントダウン３～５が付与。",
        "未知の素材で作られた鎧。戦闘中、ＳＰＤが５０％アップ。", "しかし、常に戦闘不能へのカウントダウン３～５が付与。",
        "未知の素材で作られたドレス。装備中、装備者のＳＴＲ・ＩＮＴが５０％アップ。", "しかし、常に戦闘不能へのカウントダウン３～５が付与。",
        "予備1", "",
        "予備2", "",
        "ホワイトマジックを使用できＲａｎｋ２５までのマジックを習得できます。", "同系ジェムセット時、戦闘終了時に得るポイント＋１。",
        "ホワイトマジックを使用できＲａｎｋ５０までのマジックを習得できます。", "同系ジェムセット時、戦闘終了時に得るポイント＋１。",
        "ホワイトマジックを使用できＲａｎｋ９９までのマジックを習得できます。", "同系ジェムセット時、戦闘終了時に得るポイント＋１。",
        "ブラックマジックを使用できＲａｎｋ２５までのマジックを習得できます。", "同系ジェムセット時、戦闘終了時に得るポイント＋１。",
        "ブラックマジックを使用できＲａｎｋ５０までのマジックを習得できます。", "同系ジェムセット時、戦闘終了時に得るポイント＋１。",
        "ブラックマジックを使用できＲａｎｋ９９までのマジックを習得できます。", "同系ジェムセット時、戦闘終了時に得るポイント＋１。",
        "通常攻撃が２回攻撃になる。", "同系ジェムセット不可。",
        "通常攻撃が３回攻撃になる。", "同系ジェムセット不可。",
        "通常攻撃が４回攻撃になる。", "同系ジェムセット不可。",
        "通常物理攻撃を受ける時、かわして反撃する。", "同系ジェムセット不可。",
        "通常物理攻撃を受ける時、かわさず倍撃で反撃する。", "同系ジェムセット不可。",
        "攻撃系マジックを受けた時、ホワイト系はダメージが半減。", "ブラック系は２５％アップ。\u3000同系ジェムセット不可。",
        "攻撃系マジックを受けた時、ブラック系はダメージが半減。", "ホワイト系は２５％アップ。同系ジェムセット不可。",
        "戦闘中、行動順番が訪れる度にＭＡＸＨＰの５％分、ＨＰ回復。", "同系ジェムの重複セット可能。",
        "戦闘中、行動順番が訪れる度にＭＡＸＨＰの１０％分、ＨＰ回復。", "同系ジェムの重複セット可能。",
        "戦闘中、行動順番が訪れる度にＭＡＸＭＰの５％分、ＭＰ回復。", "同系ジェムの重複セット可能。",
        "戦闘中、行動順番が訪れる度にＭＡＸＭＰの１０％分、ＭＰ回復。", "同系ジェムの重複セット可能。",
        "戦闘中、行動順番が訪れる度にＭＡＸＨＰ・ＭＰの５％分、ＨＰ・ＭＰ回復。", "同系ジェムの重複セット可能。",
        "戦闘中、行動順番が訪れる度にＭＡＸＨＰ・ＭＰの１０％分、ＨＰ・ＭＰ回復。", "同系ジェムの重複セット可能。",
        "戦闘中、装備者のＡＴＫ・ＳＰＤが１ランクアップ。", "同系ジェムの重複セット可能。",
        "戦闘中、装備者のＤＥＦ・ＳＰＤが１ランクアップ。", "同系ジェムの重複セット可能。",
        "戦闘中、装備者のＤＥＦ・ＩＮＴが１ランクアップ。", "同系ジェムの重複セット可能。",
        "戦闘中、装備者のＡＴＫ・ＤＥＦ・ＩＮＴ・ＳＰＤが１ランクアップ。", "同系ジェムセット不可。",
        "戦闘中、装備者のＡＴＫ・ＤＥＦ・ＩＮＴ・ＳＰＤが２ランクアップ。", "同系ジェムセット不可。",
        "戦闘中、マジックの発動、硬直時間が無くなる。", "同系ジェムセット不可。",
        "戦闘中、５０％の確率でダメージを回避か、倍ダメージになる。", "同系ジェムセット不可。",
        "チェインスキル使用時、ゲージを５０％残る。", "同系ジェムセット不可。",
        "チェインスキル参加時、与えるダメージが５０％アップ。", "同系ジェムセット不可。",
        "戦闘中、戦闘不能時に全回復で復活できる。", "同系ジェムセット不可。",
        "戦闘中、通常攻撃時の与えるダメージが", "戦闘開始時の敵数の倍率になる。同系ジェムセット不可。",
        "戦闘中、敵が使用攻撃系スキルを全て無効。", "ただし、通常攻撃を受けると、ＨＰが１になる。同系ジェムセット不可。",
        "戦闘中、どんな攻撃でも最初の１つをかわします。", "",
        "戦闘開始時、先制攻撃率が上がり、", "不意打ちされなくなります。同系ジェムセット不可。",
        "予備1", "",
        "予備2", "",
        "ＳＴＲが少し上昇する戦士のマント。", "",
        "ＶＩＴが少し上昇する防御好きのためのバングル。", "",
        "ＩＮＴが少し上昇する魔法使い用のリング。", "",
        "ＳＰＤが少し上昇するネックレス。", "",
        "ＳＴＲが上昇する戦士のマント。", "",
        "ＶＩＴが上昇する防御好きのためのバングル。", "",
        "ＩＮＴが上昇する魔法使い用のリング。", "",
        "ＳＰＤが上昇するネックレス。", "",
        "ＳＴＲがかなり上昇する戦士のマント。", "",
        "ＶＩＴがかなり上昇する防御好きのためのバングル。", "",
        "ＩＮＴがかなり上昇する魔法使い用のリング。", "",
        "ＳＰＤがかなり上昇するネックレス。", "",
        "ＨＰが少し上昇するリング。", "",
        "ＭＰが少し上昇するリング。", "",
        "ＨＰが上昇するリング。", "",
        "ＭＰが上昇するリング。", "",
        "ＨＰがかなり上昇するリング。", "",
        "ＭＰがかなり上昇するリング。", "",
        "消費ＭＰを２５％カットできるケープ。", "",
        "消費MPを５０％カットできるケープ。", "",
        "HP回復マジック使用時、回復量が２０％アップするピアス。", "",
        "HP回復マジック使用時、回復量が4０％アップするピアス。", "",
        "エンカウントしなくなるブーツ。", "",
        "歩くとピコピコなり敵をおびき寄せるブーツ。", "一歩毎にエンカウントしてしまう。",
        "予備1", "",
        "予備2", "",
        "予備3", "",
        "予備4", "",
        "予備5", "",
        "アマルの剣が封じられている場所を", "示すと噂されている地図。",
        "綺麗な赤い宝石がまった指輪。", "",
        "フリージア国で稀に採れる宝石の原石。", "",
        "ミュゲの洞窟でのみ採れる鉱石を採掘する際に使う専用の道具。", "使い捨てで、鉱石を採ると壊れる。",
        "ミュゲの洞窟でのみ採れる希少な鉱石。", "振動を与えると青色に発光する。",
        "牢獄島の牢の鍵が束ねられた物。", "Ａと書かれたタグが付いている。",
        "牢獄島の牢の鍵が束ねられた物。", "Ｂと書かれたタグが付いている。",
        "牢獄島の牢の鍵が束ねられた物。", "Ｃと書かれたタグが付いている。",
        "牢獄島の出入口にある扉の鍵。", "",
        "希少なタフジール石を使った高価な髪飾り。タフジール石は別名", "爆発石とも呼ばれており衝撃を与えると････",
        "ガルデニア王とフリージア王が政策について話し合った際に使用", "された資料。２人の署名が入れられている。",
        "ガルデニア王の別邸に厳重に保管されていた物。封がされている為", "何について書かれた物かは不明。",
        "賢者エルピスが作り出した聖珠ハルモニアの内の１つ。", "赤色の珠がはめられている。",
        "賢者エルピスが作り出した聖珠ハルモニアの内の１つ。", "青色の珠がはめられている。",
        "賢者エルピスが作り出した聖珠ハルモニアの内の１つ。", "緑色の珠がはめられている。",
        "アルピコッコの里のレオパード達が作ってくれたお守り。", "",
        "古代文字でメモ書きされた羊皮紙。下半分がない", "『王の棺の足元へ眼を向けよ。』と明記されている",
        "古代文字でメモ書きされた羊皮紙。上半分がない", "『２つの導きの光は王の棺と共に。』と明記されている",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", ""
    };
    /// <summary>
    /// Eight literal headings, two fewer than help_head's ten; the fourth contains an ideographic
    /// space (U+3000) between its two words.
    /// </summary>
    private static string[] eng_help_head = new string[] { "基本操作", "ステータス", "マジックとファントムスキル", "ＲＵＮＥ\u3000ＧＥＭ", "戦闘説明 １", "戦闘説明 ２", "移動手段", "その他" };
    /// <summary>
    /// Three literals, the same count as icade_opt_str.
    /// </summary>
    private static string[] eng_icade_opt_str = new string[] { "iCade 使用", "決定/攻撃", "戻る/メニュー" };
    /// <summary>
    /// Eight labels ending in full-width letters Ａ to Ｈ, so index 0 is Ａ and index 7 is Ｈ; the
    /// count matches icade_opt_btn_str.
    /// </summary>
    private static string[] eng_icade_opt_btn_str = new string[] { "ボタンＡ", "ボタンＢ", "ボタンＣ", "ボタンＤ", "ボタンＥ", "ボタンＦ", "ボタンＧ", "ボタンＨ" };
    /// <summary>
    /// Ten pages, the same count as help_head and help_en, each a list of display lines. Lines may
    /// begin with markers in this order: "#" and three digits, a signed integer between dollar
    /// signs such as $10$ or $-210$, "@" and one digit, then "*"; "%P0" appears inside some text.
    /// The markers are part of the strings, so edited text must keep them in the same form and
    /// order. Many lines end in runs of U+3000 padding, and both " " and "" occur as separate
    /// lines.
    /// </summary>
    private static readonly string[][] help_jp = new string[][]
    {
        new string[]
        {
            " ", "@0*■■■ 移動方法 ■■■", " ",
            "#000$10$ ", "#001$10$ ", "#002$10$ キャラクターは", "#003$10$ [↑↓←→／WASD]で", "#004$10$ ４方向または８方向に移動できます。",
            "#005$10$ 斜めに移動したい場合は", "#006$10$ 【設定】⇒【斜め移動モード】を", "#007$10$ 有効にしてください。", "#008$10$ ", "#009$10$ ",
            " ", "*人との会話や、宝箱などを調べたい場合は、その対象に隣接して\u3000\u3000", "*対象に向かって[Enter／スペース]ボタンを押してください。\u3000\u3000\u3000 ", " ",
            "@3*▼先頭キャラの変更▼", "*パーティーが２人以上の場合、フィールド上で[X]を押すと\u3000\u3000\u3000\u3000 ",
            "*先頭キャラを変更できます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "*またメニュー画面左下の「チェンジアイコン」でも変更可能です。\u3000", "*★マークがついているキャラが現在の先頭キャラです。\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "$-210$@2基本", "$-210$上下左右 : ↑↓←→／WASD", "$-210$決定 : Enter／スペース", "$-210$キャンセル : Delete／BackSpace／Esc", "",
            "$-210$@2タイトル", "$-210$ゲーム終了（タイトル) : Delete／BackSpace／Esc", "",
            "$-210$@2オープニング", "$-210$スキップ : Delete／BackSpace／Esc", "",
            "$-210$@2会話イベント", "$-210$会話履歴 : Q", "",
            "$-210$@2フィールド", "$-210$メニュー : F", "$-210$マップ : V", "$-210$セーブ : E", "$-210$ミニマップ切替 : Q", "$-210$先頭キャラ切替 : X", "$-210$ダンジョン脱出 : R", "",
            "$-210$@2戦闘", "$-210$逃げる : Z", "$-210$オート戦闘切替 : X", "$-210$戦闘速度変更 : C", " ",
            "$-210$@2クエスト画面", "$-210$会話履歴 : Z", "$-210$進行中・未解決検索 : Enter／スペース", "",
            "$-210$@2アイテム画面／装備画面", "$-210$守護石の情報 : C", " ",
            "$-210$@2クエスト画面", "$-210$進行中・未解決検索 : Enter／スペース", "",
            "@0*■■■ ステータスについて ■■■", " ",
            "#030$10$@3 ①ＮＥＸＴ", "#031$33$ 次のレベルに必要な経験値", "#032$10$@3 ②各種ステータス",
            "#033$33$ ＨＰ：０になると気絶する", "#034$33$ ＳＴＲ：与える物理ダメージに影響", "#035$33$ ＶＩＴ：受ける物理ダメージに影響", "#036$33$ ＩＮＴ：全魔法ダメージに影響",
            "#037$33$ ＳＰＤ：戦闘中の行動順に影響", "#038$33$ ＡＴＫ：物理攻撃力の総合値", "#039$33$ ＤＥＦ：物理防御力の総合値", " "
        },
        new string[]
        {
            " ", "@0*■■■ 装備について ■■■", " ", "*%P0は非常に多彩な装備変更を行う事ができます。", " ",
            "$10$@3 ①左右アーム", "#040$10$ \u3000左右別々のアームを装備できます。", "#041$10$ \u3000効果も重複して発動します。",
            "#042$10$@3 ②レッグ", "#043$10$ \u3000防御力などがアップします。", "#044$10$@3 ③コア",
            "#045$10$ \u3000コアには魔法チップをセットする事が", "#046$10$ \u3000可能なスロットがあります。", "#047$10$ \u3000セット可能な枠はコアによって異なり、", "#048$10$ \u3000最大４スロットまでです。",
            "#049$10$@3 ④魔法チップ", "$10$ \u3000特定の魔法が使用可能になります。", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ アップグレードについて ■■■", " ",
            "*%P0は特殊な体の影響で、レベルアップであまり成長しません。", "*その代わりに武器を吸収する事でステータスをアップさせられます。", " ",
            "#050$10$ 武器はそれぞれ増加する経験値が\u3000", "#051$10$ 決まっており、レア度が高い武器は", "#052$10$ 経験値が高くなっています。\u3000\u3000\u3000", "#053$10$ ",
            "#054$10$ また、＋強化値が付いた武器は、\u3000", "#055$10$ 増加経験値にボーナスが付きます。", "#056$10$ ",
            "#057$10$ ＬＶの最大は、ＨＰが９９９まで。", "#058$10$ その他のステータスは１００まで\u3000", "#059$10$ となっています。", " ",
            "*ＨＰのＮｅｘｔＥｘｐは最大２００までです。", " "
        },
        new string[]
        {
            " ", "@0*■■■ スキル ■■■", " ", "*スキルは、魔法スキル、物理スキルに分かれます。", " ",
            "$5$ スキルには火・水・木・機の４属性が存在し、", "#130$5$ 一定ＬＶになると、新しいスキルを", "#131$5$ 習得します。どの属性にも属さない", "#132$5$ 無属性スキルもあります。", " ",
            "*属性には優劣関係があり、火は木に、木は水に、\u3000\u3000\u3000\u3000", "*水は火に有効です。機属性は優劣がありません。\u3000\u3000\u3000\u3000", "*有効な属性に対しては、与えるダメージがアップします。", " ",
            "*魔法スキルは、主にＩＮＴの高さに比例して威力が\u3000", "*変化し、物理スキルは、ＡＴＫの高さに比例します。", "",
            "@3*▼敵が使用する物理スキル▼", " ",
            "*敵が使用する物理スキルは、その敵が持つ属性が付与された", "*スキルとなりますので、注意して下さい。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ スキル使用について ■■■", " ",
            "#133$5$ スキルの発動には決まった数の\u3000", "#134$5$ レガシーバレットが必要です。\u3000", "#135$5$ レガシーバレットはターン経過や", "#136$5$ 敵を倒した際などに溜まります。",
            "#137$5$ 戦闘終了後には０の状態に戻ります。", "#138$5$ ", "#139$5$ また、硬直の数値分、次の行動までの", "#140$5$ 待機時間が延長されます。\u3000\u3000\u3000\u3000\u3000",
            "#141$5$ ", "#142$5$ ", " ",
            "@3*▼スキル使用回数▼", "*同じスキルを１０回使うごとに、硬直の数値が", "*少しずつ減少します。", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ 敵の状態異常耐性について ■■■", " ",
            "#158$5$ 魔物は、一度状態異常になった後に", "#159$5$ 耐性を獲得し、その状態異常が", "$5$ 効かなくなってしまいます。", " ",
            "*イベント戦闘に登場する強敵は、特殊な抗体を持ち、", "*状態異常が付与しづらくなっています。\u3000\u3000\u3000\u3000\u3000\u3000",
            "*付与に成功しても、通常より早く治ったりするなどの", "*特性があります。また、石化効果は完全に\u3000\u3000\u3000\u3000\u3000",
            "*無効化されてしまうので、注意して下さい。\u3000\u3000\u3000\u3000", " "
        },
        new string[]
        {
            " ", "@0*■■■ 称号の説明 ■■■", " ",
            "*称号は物語を進める道中で入手することがあります。\u3000\u3000", "*称号は各キャラ固有のもので、装備画面で装備する事で、",
            "*ステータスが変化します。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ 守護石の説明 ■■■", " ",
            "*守護石を装備した状態で戦闘中にスキルを使用すると、\u3000", "*守護石内に宿っている妖精が、ランダムで応援を\u3000\u3000\u3000\u3000",
            "*してくれます。フェアリーバースト発動時は、大きく力を", "*使うため、応援が発動しません。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000",
            "*応援効果はレア度によって種類が増えます。\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "*その他、フェアリーチャージと、フェアリーバーストの\u3000", "*２種類の専用スキルを使用可能になります。\u3000\u3000\u3000\u3000\u3000\u3000", " "
        },
        new string[]
        {
            " ", "@0*■■■ 戦闘画面の説明 ■■■", " ",
            "#000$10$ ①通常攻撃", "#001$10$ ②スキル", "#002$10$ ③アイテム", "#003$10$ ④アムドライブ", "#004$10$ ⑤防御(ダメージを半減)",
            "#005$10$ ⑥オート戦闘", "#006$10$ ⑦逃走：戦闘から逃げる", "#007$33$ (一部の戦闘は逃走できません。)", "#008$10$ ⑧戦闘速度変更", "#009$10$ ⑨行動順番リスト",
            "$10$ ⑩敵ＨＰ、状態、属性、ランク表示", " ",
            "@3* 固定ダメージを与えてくる一部の特殊な敵スキルは", "@3* ｢防御｣コマンドを選択することで大きくダメージを",
            "@3* 減らすことができます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ 魔物ランク ■■■", " ",
            "#010$10$ ランクの高い、少し強い固体が", "#011$10$ 出現する場合があります。", "#012$10$ ランクは敵ＨＰ左のアイコンで", "#013$10$ 表示されており、銅・銀・金の", "#014$10$ ３種類が存在します。", " ",
            "@0*■■■ 特殊魔物 ■■■", " ",
            "@3*▼ギガ魔物▼", "*通常よりも巨大でパラメータもかなり高い危険な魔物です。", "*倒すと通常より多くの経験値やお金がもらえます。\u3000\u3000\u3000\u3000", " ",
            "@0*■■■ 状態変化について ■■■", " ",
            "$-80$\u3000\u3000\u3000\u3000\u3000①猛毒：少しの間ＨＰが減少する",
            "$-80$\u3000\u3000\u3000\u3000\u3000②マヒ：行動できなくなる",
            "$-80$\u3000\u3000\u3000\u3000\u3000③石化：行動ターンにならなくなる",
            "#020$-80$\u3000\u3000\u3000\u3000\u3000\u3000ダメージを受けると気絶する",
            "#021$-80$\u3000\u3000\u3000\u3000\u3000\u3000生存者全員が石化で全滅となる",
            "#022$-80$\u3000\u3000\u3000\u3000\u3000④呪い：ときどき勝手に行動する",
            "#023$-80$\u3000\u3000\u3000\u3000\u3000\u3000ＨＰが回復しなくなる",
            "#024$-80$\u3000\u3000\u3000\u3000\u3000⑤復活：気絶時に１度だけ復活する",
            "#025$-80$\u3000\u3000\u3000\u3000\u3000⑥反射：スキルや通常攻撃などの",
            "#026$-80$\u3000\u3000\u3000\u3000\u3000\u3000ダメージを反射する",
            "#027$-80$\u3000\u3000\u3000\u3000\u3000⑦無効：スキルや通常攻撃などの",
            "#028$-80$\u3000\u3000\u3000\u3000\u3000\u3000ダメージを無効化する",
            "$-80$\u3000\u3000\u3000\u3000\u3000⑧時間差で攻撃が発動する",
            "$-80$\u3000\u3000\u3000\u3000\u3000⑨各種ステータス変化：ＡＴＫ・",
            "$-80$\u3000\u3000\u3000\u3000\u3000\u3000ＤＥＦ・ＳＰＤ・ＩＮＴの増減", " ",
            "@3* 石化効果は強敵に効きません。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@3* すでにその状態異常になっている場合、効果を上書きし、", "@3* 効果時間を延ばす様な事は出来ません。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@3* 猛毒、マヒ、呪い状態は戦闘中にターンが\u3000\u3000\u3000\u3000\u3000\u3000\u3000", "@3* 経過する事でも治ります。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " "
        },
        new string[]
        {
            " ", "@0*■■■ 作戦 ■■■", " ",
            "#030 ", "#031 ", "#032$5$ 【メニュー】⇒【作戦】で設定を", "#033$5$ すると、オート戦闘時に作戦に沿った", "#034$5$ 行動をします。", "#035 ",
            "#036$5$ オートは、オートモード時に", "#037$5$ [X]で解除できます。", "#038 ", "#039 ", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼気絶▼", "*ＨＰが０になると気絶状態になります。味方全員が気絶すると", "*全滅となり、ゲームオーバーになります。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼クリティカル▼", "*攻撃を行った際、一定確率で発生し、ダメージが１．５倍に", "*アップします。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼連続ＨＩＴ▼", "*敵に連続で攻撃を与える事で、与えるダメージが最大で", "*約２．６倍までアップします。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼オーバーキル(ＯＶＥＲ ＫＩＬＬ)▼", "*敵のＨＰが残っていない状態でさらにダメージを与えると、", "*オーバーキルが発生し、獲得するＥＸＰ、ＧＯＬＤに、\u3000\u3000",
            "*発生回数ごとにボーナスがつきます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼先制攻撃▼", "*キャラがすぐに行動できる状態から始まります。", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼不意打ち▼", "*敵がすぐに行動できる状態から始まります。", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼ＥＸＰとＧＯＬＤの増減▼", "*自分達よりも弱い敵から得られるＥＸＰとＧＯＬＤは徐々に", "*少なくなります。最大で５０％まで減少してしまいます。\u3000",
            "*逆に自分達よりも強い敵から得られるＥＸＰとＧＯＬＤは\u3000", "*多くなります。最大で１５０％まで増加します。\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " "
        },
        new string[]
        {
            " ", "@0*■■■ アムドライブシステムについて ■■■", " ",
            "*アムドライブシステムは、武器を覚醒状態にさせ、性能を", "*限界まで引き出すシステムの事です。覚醒状態になると\u3000",
            "*敵に与えるダメージがアップする事に加えて、武器固有の", "*覚醒効果が発動します。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "*アムドライブの起動にはターンを消費しないため、すぐに", "*覚醒状態で行動ができます。起動から３ターン後の自身の",
            "*ターン開始時に覚醒状態が解除されます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000", "",
            "*アムドライブは１戦闘中に１度しか起動できません。\u3000\u3000", "*また、起動にはレガシーバレットを１つ消費します。\u3000\u3000", ""
        },
        new string[]
        {
            " ", "@0*■■■ 妖精のくつした画面について ■■■", " ",
            "#040$5$ 妖精の好物をお供え物として置き、", "#041$5$ しばらく時間がたつと、どこから", "#042$5$ ともなく妖精が来て、お供え物と", "#043$5$ お礼の品を交換してくれます。",
            "#044$5$ その際、近くにくつしたをぶら下げて", "#045$5$ おくと、中に入る習性があります。", "#046$5$ くつしたに入った妖精を", "#047$5$ ｢ツンツン｣してあげると、とても喜び",
            "#048$5$ 追加で何かアイテムを置いて去って", "#049$5$ いきます。", " ",
            "@3*｢ツンツン｣する前にお礼の品を受け取ると逃げてしまうので、", "@3*注意してください。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@3*高級なお供え物であるほどレアな妖精がやってきて、より良い", "@3*お礼の品が貰えます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@3*妖精がくつしたに入るのは、お供え物１つに対して１回だけです。", " ",
            "@3*お礼として貰う品物を所持限界数まで持っていた場合は、\u3000", "@3*受け取った品物がなくなってしまうので注意してください。", " ",
            "@3*時間はゲーム内の時間です。", " "
        },
        new string[]
        {
            " ", "@0*■■■ クエスト ■■■", " ",
            "$10$ 人の頭上に吹き出しが表示されている", "$10$ 場合があります。その人物から依頼を", "$10$ 受けると、クエストが発生します。", "#020 ",
            "#021$10$ クエストを受注すると、", "#022$10$ 【メニュー】⇒【クエスト】から", "#023$10$ クエストのタブを選択することで", "#024$10$ 受けた内容の詳細が閲覧できます。", "#025 ",
            "#026$10$ クエスト条件をクリアしていると、", "#027$10$ 報酬受け取りボタンを選択して、", "$10$ いつでもどこでも報酬を受け取る事が", "$10$ できます。", " ",
            "@3*クエストの報酬アイテムが既に所持限界数まで達していると、\u3000\u3000\u3000", "@3*報酬を受け取れず、クエストがクリア出来ないので注意して下さい。", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ ラブリークエスト ■■■", " ",
            "#041$10$ 物語をすすめると受けられるように", "#042$10$ なる討伐系のクエストです。", "#043$10$ クエスト画面でラブリークエストの", "#044$10$ タブを選択することで、",
            "#045$10$ 内容の詳細が閲覧できます。", "#046 ", "#047$10$ ラブリークエストは２４時間おきに更新され、", "#048$10$ ランダムで選ばれたエリアの魔物を",
            "$10$ 一定数討伐するクエストになります。", "$10$ ", " ",
            "@3*日付の更新はゲーム内の時間ではなく、実際の時間です。", " ",
            "@3*ラブリークエストの報酬受け取り情報はセーブデータ間で共有されます。", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼メインストーリー確認▼", "*【メニュー】⇒【クエスト】⇒【メインストーリー】で\u3000\u3000",
            "*いつでも確認ができます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ", " "
        },
        new string[]
        {
            " ", "@0*----------------------------------------------------------", " ",
            "@0*■■■ 表彰 ■■■", " ",
            "#030 ", "#031 ", "#032$20$ 【メニュー】⇒【表彰】", "#033$20$ から確認ができる表彰システムです。", "#034$20$ 条件を満たすと、報酬がもらえます。", "#035 ",
            "#036$20$ トロフィーアイコンに『！』マークが", "#037$20$ 表示されていると報酬がもらえます。", "#038 ", "#039 ", " ",
            "@2*１つの項目につき貰える報酬は３つです。", "@2*全て受け取るとコンプリートとなり、その後は", "@2*限界値までカウントアップするのみとなります。", " ",
            "@2*累計金の炊飯器スタンプ報酬も受け取れます。", "@2*ただし、魔工石とゴッドチケットは、", "@2*全セーブデータで共有されるため、", "@2*一度だけ受け取れます。", " ",
            "@0*----------------------------------------------------------", "",
            "@0*■■■ 闘技場 ■■■", " ",
            "*ブロンズ、シルバー、ゴールドカップに、各々ＥＡＳＹ、", "*ＮＯＲＭＡＬ、ＨＡＲＤコースの全９コースがあります。", " ",
            "$10$ ブロンズカップのＥＡＳＹから順に", "$10$ 各カップ、コースを勝ち抜くと、", "$10$ コースに見合ったシツジコインを", "$10$ 獲得できます。", "#050 ",
            "#051$10$ ブロンズカップをクリアせず、", "#052$10$ 上位カップには挑めません。", "#053$10$ 難易度についても同様です。", "#054 ",
            "#055$10$ １コースごとに３回連続で戦闘を行い、", "#056$10$ 勝ち抜いてください。ＨＰや状態異常などは、", "#057$10$ 次戦にもそのまま引き継がれるので、", "#058$10$ 注意してください。", "#059 ", " ",
            "*３つのカップを完全制覇した時、新たなる試練が・・・？", " ",
            "@2*報酬アイテム、シツジコインが所持限界数まで達していた場合は", "@2*全ての報酬をもらいきる事ができませんので注意してください。", " ",
            "@0*----------------------------------------------------------", "",
            "@0*■■■ 装備屋のレア武器 ■■■", " ",
            "*各町村の装備屋には、それぞれ３種の＋付き武器が\u3000", "*売られています。これらの武器は１つずつしか\u3000\u3000\u3000",
            "*購入できず、また、値段も高額となっていますが、\u3000", "*普段売っている武器より少しＡＴＫが高い武器です。", " ",
            "*しばらく戦闘を行うと、品揃えが変化しますので、\u3000", "*ときどき確認に行ってみましょう。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ 敵との遭遇率の減少 ■■■", " ",
            "*キャラクターのレベルが上がってくると、マップを移動中に", "*自分たちより弱い敵が逃げて、遭遇しづらくなります。\u3000", "*ただし、好戦的な魔物だけの特殊なエリアも存在します。", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ コンティニュー ■■■", " ",
            "*タイトル画面のコンティニューボタンは、戦闘で全滅を\u3000", "*してしまった場合など、セーブをしていなかった際に\u3000\u3000",
            "*使うと便利な機能です。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "*マップ上で最後に移動した場所が記憶されていますので、", "*直前に近い状態のデータに戻れる可能性があります。\u3000\u3000", " ", " ",
            "@0*----------------------------------------------------------", "",
            "@0*■■■ その他隠し要素 ■■■", " ",
            "*ゲーム中には様々な隠し要素が存在します。", " ",
            "@2*▼緑のお戯れ▼", "*世界のどこかに自分が今どれだけ強いのか、力を試す\u3000", "*場所があるそうです。一定以上の良い記録を出すと、\u3000",
            "*良い事が起きるかも？\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@2*▼裏闘技場▼", "*世界のどこかに真の強者のみが出場する特別な闘技場が", "*存在するそうです。探し出して挑戦してみましょう。\u3000", " ", " ",
            "@2*▼黒と翠のインパルス▼", "*世界のどこかに恐ろしく強い敵が存在します。倒すと\u3000", "*難易度で異なる、特殊効果付きのメダルが貰えます。\u3000", " ",
            "@2*▼ゲームクリア後▼", "*ゲームクリア後のセーブデータは、セーブスロットに\u3000", "*｢◆｣が付きます。このセーブデータでは上記以外にも",
            "*さらなる隠し要素が発生したり、追加のイベントが発生", "*したりします。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ 魔工石 ■■■", " ",
            "*魔工石は貴重なアイテムなどと交換する時に使用します。", "*魔工石は全てのセーブファイルで共有されますが、\u3000\u3000\u3000", "*交換したアイテムはセーブデータ間では共有されません。", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼入手方法について▼", "*魔工石は、ゲーム内で入手することができます。\u3000", " ",
            "*３戦闘行うたびに１０個獲得できますが、戦闘の\u3000", "*ショートカットが発生するとカウントされません。", "*また、表彰の報酬、ラブリークエストでも\u3000\u3000\u3000\u3000",
            "*獲得できます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ 武具、守護石練成 ■■■", " ",
            "*ギフトチケット１枚、もしくは魔工石で様々な効果が付いた武具や", "*妖精を練成します。練成できるものや効果、各々の練成確率は\u3000\u3000",
            "*画面右下の｢リスト｣で確認できます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@2*▼コースの種類▼", "*【チケット練成】：ギフトチケット１枚で１回練成できます。\u3000\u3000", " ",
            "*【武具、守護石練成】：魔工石１００個で１回練成できます。\u3000\u3000", " ",
            "*最初は前半のショップで売っている武器が含まれていますが、\u3000\u3000", "*物語を進めると、それらの武器は後半のショップで売っている\u3000\u3000",
            "*武器に変わります。練成専用武器のラインナップは変化しません。", " ",
            "*また、レアリティ別の確率は最初から変わらず一定です。\u3000\u3000\u3000\u3000", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ ゴッドチケット ■■■", " ",
            "*ゴッドチケット１枚で武具、守護石練成を１回行うことができます。", " ",
            "@2*ゴッドチケットはセーブデータ間で共有されます。", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ 金の炊飯器スタンプ ■■■", " ",
            "*戦闘中に出現する炊飯器魔物からときどき入手できます。\u3000", "*入手した個数によって、【メニュー】⇒【表彰】から\u3000\u3000\u3000",
            "*希少なアイテムや、魔工石、ゴッドチケットを報酬として\u3000", "*受け取れます。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", " ",
            "@2*金の炊飯器スタンプの所持数はセーブデータ間で共有されます。", " "
        }
    };
    /// <summary>
    /// Ten pages in the same topic order as help_jp and with the same marker syntax; page 0 uses
    /// #000 to #009 and #030 to #039 in both languages. Pages differ in line count, so a line index
    /// valid in one language may be out of range in the other. Where help_jp page 1 uses %P0, the
    /// English page has a literal name in its place.
    /// </summary>
    private static readonly string[][] help_en = new string[][]
    {
        new string[]
        {
            " ", "@0*■■■ Controls ■■■", " ",
            "#000$10$ ", "#001$10$ ", "#002$10$ Use [↑↓←→/WASD]", "#003$10$ to move the player character in", "#004$10$ four or eight directions.",
            "#005$10$ If you want to move diagonally, enable", "#006$10$ the Diagonal Mode of the Option menu.", "#007$10$ ", "#008$10$ ", "#009$10$ ", "",
            "*NPCs can be talked to as well as places", "*of interest searched by pressing [Enter/Space].", " ",
            "@3*▼Changing Lead Character▼", "*When there are two or more members in the party, by pressing [X]",
            "*on the field map. This cannot be done when alone or during event scenes.", " ",
            "*Selecting the face icon in the lower left of the menu also has the same effect.", "*The character with the ★ next to them in the menu is the current leader.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Key Controls ■■■", " ",
            "$-210$@2Base Controls", "$-210$Up/Down/Left/Right : ↑↓←→/WASD", "$-210$Confirm : Enter/Space", "$-210$Cancel : Delete/BackSpace/Esc", " ",
            "$-210$@2Title Screen", "$-210$Quit game(Title) : Delete/BackSpace/Esc", " ",
            "$-210$@2Opening", "$-210$Skip : Delete/BackSpace/Esc", " ",
            "$-210$@2Story Event", "$-210$Conversation History : Q", " ",
            "$-210$@2Field", "$-210$Main Menu : F", "$-210$World Map : V", "$-210$Save : E", "$-210$Change Mini Map : Q", "$-210$Change Front Character : X", "$-210$Escape : R", " ",
            "$-210$@2Battle", "$-210$Escape : Z", "$-210$Turn ON/OFF auto-battle : X", "$-210$Change Battle Speed : C", " ",
            "$-210$@2Quest Screen", "$-210$Conversation History : Z", "$-210$Current/Unresolved : Enter/Space", " ",
            "$-210$@2Item Screen/Equipment Screen", "$-210$Shard Status : C", " ",
            "$-210$@2Quest Screen", "$-210$Current/Unresolved : Enter/Space", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Status ■■■", " ",
            "#030$10$@3 ① Next EXP", "#031$33$ Experience needed to level up.", "#032$10$@3 ② Parameters",
            "#033$33$ HP: Hit Points (Swoon when this hits 0.)", "#034$33$ STR: Strength (for physical & skill attacks)", "#035$33$ VIT: Vitality (for physical defense)",
            "#036$33$ INT: Intelligence (for magical attacks & defense)", "#037$33$ SPD: Speed (for battle order)", "#038$33$ ATK: Total physical attack power",
            "#039$33$ DEF: Total physical defense", " "
        },
        new string[]
        {
            " ", "@0*■■■ Equipment ■■■", " ", "*Izen can change his equipment in many ways.", " ",
            "$10$@3 ① Left & Right Arms", "#040$10$ \u3000These can be equipped separately.", "#041$10$ \u3000Effects can also be doubled.",
            "#042$10$@3 ② Legs", "#043$10$ \u3000These increase defense, etc.", "#044$10$@3 ③ Cores",
            "#045$10$ \u3000These have slots into which", "#046$10$ \u3000magic chips can be inserted.", "#047$10$ \u3000The number of chips that can be", "#048$10$ \u3000set differs by core to a max of 4.",
            "#049$10$@3 ④ Magic Chip", "$10$ \u3000Special magic can be used with them.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■  Boost System ■■■", " ",
            "*Due to Izen's specialized body, he experiences little growth as he levels up.", "*Instead, he can increase his parameters by absorbing various weapons.", " ",
            "#050$10$ Weapons each have their own", "#051$10$ experience value and the rarer", "#052$10$ the weapon, the higher that is.", "#053$10$ ",
            "#054$10$ In addition, weapons with a ”+”", "#055$10$ value attached to them come", "#056$10$ with a bonus.", "#057$10$ ",
            "#058$10$ The max level for HP is 999", "#059$10$ while levels for other", "$10$ parameters only go to 100.", " ",
            "*For HP, the max for Next EXP is 200."
        },
        new string[]
        {
            " ", "@0*■■■ Skills ■■■", " ", "*These are divided into 2 groups: magical & physical.", " ",
            "$5$ There are 4 skill elementals, namely fire, water", "#130$5$ earth & mecha. As characters level up, they ", "#131$5$ will learn new skills. There are also skills", "#132$5$ void of any elemental.", " ",
            "*All elementals deal varying degrees of damage and", "*their relation is as follows: Fire>Earth>Water>Fire", "*Mecha does not conform with these.", " ",
            "*Magical skill strength increases mainly in proportion", "*to character INT as does physical to ATK.", "",
            "@3*▼Enemy Physical Skills▼", "*Physical skills used by enemies will have their elemental", "*attached to them. The party should always be cautious", "*of this fact.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Skills ■■■", " ",
            "#133$5$ In order to use skills, a set", "#134$5$ number of ion cells are required.", "#135$5$ Ion cells charge by turns in", "#136$5$ battle, defeating enemies, etc.",
            "#137$5$ These empty after a battle ends.", "#138$5$ ", "#139$5$ Moreover, depending on rebound,", "#140$5$ wait time until a character's next",
            "#141$5$ turn may increase.", "#142$5$ ", " ",
            "@3*▼Skill Use▼", "*With every 10 times a skill is used,", "*its rebound value slightly decreases.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Abnormal Status Resistance ■■■", " ",
            "#158$5$ When an enemy is hit with abnormal", "#159$5$ status once, they will gain", "$5$ resistance to it going forward.", " ",
            "*As for enemies that appear in event battles,", "*they have varying levels of immunity, making", "*it difficult to induce abnormal status effects.",
            "*Even if successful, these are quickly cured.", "*These same enemies are also completely", "*immune to the effects of stone."
        },
        new string[]
        {
            " ", "@0*■■■ Titles ■■■", " ",
            "*These are gained as the story progresses. Titles are", "*character specific and by setting them on the", "* equipment screen, parameters will change.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Shards ■■■", " ",
            "*By using skills in battle with a shards equipped, the fairies", "*that live inside them will randomly support characters.",
            "*Due to the amount of power consumed when using fairy", "*bursts, fairies do not support these actions. Support", "*effect types also increase depending on shard rarity.", " ",
            "*Besides support effects, 2 specialized skill types called", "*fairy charges and fairy bursts can be used.", " "
        },
        new string[]
        {
            " ", "@0*■■■ Battle Screen ■■■", " ",
            "#000$10$ ① Attack: Uses a normal, physical attack.", "#001$10$ ② Skill: Uses learned skills.", "#002$10$ ③ Item: Uses items in the inventory.",
            "#003$10$ ④ Armament Drive: Activates weapons.", "#004$10$ ⑤ Guard: Halves damage.", "#005$10$ ⑥ Auto-Battle: Fights automatically.",
            "#006$10$ ⑦ Flee: Causes the party to run.", "#007$33$ (Event battles cannot be fled.)", "#008$10$ ⑧ Change Battle Speed", "#009$10$ ⑨ Battle Order",
            "$10$ ⑩ Enemy: Shows HP, status & elemental.", " ",
            "@3* Aside from certain enemy skills that deal fixed", "@3* damage, selecting the Guard command can reduce", "@3* damage received by a large margin.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Monster Ranks ■■■", " ",
            "#010$10$ Occasionally, high-ranked and", "#011$10$ slightly powerful monsters will", "#012$10$ appear. Ranks are shown as an", "#013$10$ icon to the left of enemy HP. The",
            "#014$10$ 3 types are: bronze, silver, and gold.", " ",
            "@0*■■■ Special Monsters ■■■", " ",
            "@3*▼Titan Monsters▼", "*Much bigger and more dangerous than normal monsters.", "*Defeating them will net the party extra experience and gold.", " ",
            "@0*■■■ Abnormal Status ■■■", " ",
            "$-80$\u3000\u3000\u3000\u3000\u3000① Poison: Causes incremental HP damage.",
            "$-80$\u3000\u3000\u3000\u3000\u3000② Paralysis: Character cannot move.",
            "$-80$\u3000\u3000\u3000\u3000\u3000③ Stone: Cannot move and loses turn.",
            "#020$-80$\u3000\u3000\u3000\u3000\u3000\u3000 If attacked, character will be swoon.",
            "#021$-80$\u3000\u3000\u3000\u3000\u3000\u3000 If party is stone, the game is over.",
            "#022$-80$\u3000\u3000\u3000\u3000\u3000④ Curse: Sometimes character acts on own.",
            "#023$-80$\u3000\u3000\u3000\u3000\u3000\u3000 HP also cannot be restored.",
            "#024$-80$\u3000\u3000\u3000\u3000\u3000⑤ Revive: Brings back to life once.",
            "#025$-80$\u3000\u3000\u3000\u3000\u3000⑥ Reflect: Bounces back damage from",
            "#026$-80$\u3000\u3000\u3000\u3000\u3000\u3000 skills, and even normal attacks.",
            "#027$-80$\u3000\u3000\u3000\u3000\u3000⑦  Nullify: Damage from skills, normal",
            "#028$-80$\u3000\u3000\u3000\u3000\u3000\u3000 attacks, etc. is negated.",
            "$-80$\u3000\u3000\u3000\u3000\u3000⑧ Time Difference to Unleash Attacks",
            "$-80$\u3000\u3000\u3000\u3000\u3000⑨ Various Parameter Changes: ATK,",
            "$-80$\u3000\u3000\u3000\u3000\u3000\u3000 DEF, SPD & INT up/down.", " ",
            "@3* Stone effects are ineffective on bosses.", " ",
            "@3* When an enemy is affected by abnormal status,", "@3* they will gain resistance to it, and the effect", "@3* cannot be extended.", " ",
            "@3* A character will recover from poison, paralysis &", "@3* curse after a number of turns in battle."
        },
        new string[]
        {
            " ", "@0*■■■ Tactics ■■■", " ",
            "#030$5$ When a tactic has been preset, it", "#031$5$ will be used automatically during", "#032$5$ battle when Auto is selected.", "#033 ",
            "#034$5$ Pressing [X] when in Auto", "#035$5$ mode will disable it.", "#036$5$ ", "#037$5$ ", "#038 ", "#039 ", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Swoon▼", "*When a character's HP reaches 0, they are swoon.", "*If the entire party is swoon, the game will be over.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Critical Attacks▼", "*When conducting normal attacks, critical attacks", "*that deal 1.5x the damage will occasionally result.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Combos▼", "*These consecutive attacks will cause the damage to", "*increase to a maximum of 2.6x.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Overkills▼", "*Attacking an enemy after their HP is exhausted results", "*in an overkill. Depending on this number, an EXP &", "*gold bonus will result.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Preemptive Strike▼", "*This allows the party to take immediate action in battle.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Caught Off Guard▼", "*This allows the enemy to take immediate action in battle.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼EXP & Gold Fluctuation▼", "*The weaker an enemy is compared to the party, the", "*less EXP & gold they will receive for to a minimum of",
            "*50％. The stronger they are, the more EXP & gold up", "*to a maximum of 150％.", " ",
            "@0*----------------------------------------------------------", " "
        },
        new string[]
        {
            " ", "@0*■■■ Armament Drive System ■■■", " ",
            "*This is a system that activates weapons and draws out", "*their maximum potential. In addition to damage dealt to",
            "*enemies increasing when activated, individual weapon", "*effects will also be triggered.", " ",
            "*Since the Armament Drive does not use a turn to", "*activate, action can be taken immediately. After 3", "*consecutive turns, it will deactivate.", "",
            "*The Armament Drive can only be activated once per", "*battle. In addition, 1 ion cell is required to activate it.", ""
        },
        new string[]
        {
            " ", "@0*■■■ Fairy Stockings ■■■", " ",
            "#040$5$ By leaving sweets out and waiting,", "#041$5$ fairies will appear, and give the", "#042$5$ party gifts in return as thanks.", "#043$5$ ",
            "#044$5$ Fairies also like to climb inside", "#045$5$ hanging stockings. Tickling a", "#046$5$ fairy while they are inside one", "#047$5$ will make them happy and they",
            "#048$5$ will give out additional items to", "#049$5$ the party.", " ",
            "@3*Be aware if the party takes a gift before tickling a fairy,", "@3*they will leave.", " ",
            "@3*The better the sweets offered, the rarer the fairy who", "@3*shows up, and the better the gift the party will receive.", " ",
            "@3*A fairy will only appear once for each sweet placed.", " ",
            "@3*Be aware if the party has too much of an item, they", "@3*will lose it if they try to take a gift with the same.", " ",
            "@3*Time for Fairy Stockings does run according to in-game time."
        },
        new string[]
        {
            " ", "@0*■■■ Quests ■■■", " ",
            "$10$ At times, the party will encounter", "$10$ NPCs with an animated mark of", "$10$ frustration above their heads.", "#020$10$ Agreeing to help triggers quests.", "#021 ",
            "#022$10$ After accepting a quest, details", "#023$10$ can be viewed in the Quest section", "#024$10$ of the menu.", "#025 ",
            "#026$10$ Once a quest has been cleared,", "$10$ its reward can be received at any time", "$10$ by selecting the Take Reward button.", "$10$ ",
            "@3*Be aware if the party has too much of an item, it", "@3*cannot be received as a reward for a quest. This", "@3*makes the quest itself unable to be completed.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Extra Quests ■■■", " ",
            "#041$10$ These are extermination quests", "#042$10$ that can be undertaken as the", "#043$10$ story progresses. They can be", "#044$10$ viewed under the Extra Quest",
            "#045$10$ tab in the Quest section of the", "#046$10$ menu. These quests are updated every", "#047$10$ 24 hours and focus on exterminating", "#048$10$ set numbers of monsters in",
            "#049$10$ randomly selected areas.", "$10$ ",
            "@3*Daily updates are not according to in-game time,", "@3*but rather real-world time.", " ",
            "@3*Extra quest rewards are also shared between save files.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Checking the Main Story▼", "*The main story can be checked by viewing the world map", "*or in the Quest section of the menu under Main Story.", "\u3000\u3000\u3000\u3000"
        },
        new string[]
        {
            " ", "@0*----------------------------------------------------------", " ",
            "@0*■■■ Prizes ■■■", " ",
            "#030$20$ This prize system can be", "#031$20$ viewed under the Prize section of", "#032$20$ the menu. Once certain conditions", "#033$20$ have been met, the party will",
            "#034$20$ receive awards.", "#035 ", "#036$20$ If there is an ”!” mark on the", "#037$20$ prizes icon in the menu, it means", "#038$20$ the party has earned an award.", "#039 ", " ",
            "@2*3 awards can be earned for every category. Once all", "@2*have been received, the category will be listed as", "@2*”Complete.” After that, only numbers will be counted.", " ",
            "@2*There are also awards for total crockpot stamps.", "@2*However, in the case of Quartzes or Premium", "@2*Tickets, they are shared between save files, so", "@2*they can only be received once.", " ",
            "@0*----------------------------------------------------------", "",
            "@0*■■■ Battle Arena ■■■", " ",
            "*For each cup, namely, bronze, silver & gold, there are", "*easy, normal & hard modes making a total of 9 courses. ",
            "$10$ Starting with the bronze cup, easy", "$10$ mode is the first course that must", "$10$ be cleared to advance. Following", "$10$ this pattern, the party will receive",
            "$10$ Butler Coins in line with the difficulty.", "#050 ",
            "#051$10$ The party cannot skip to the", "#052$10$ silver or gold cups without first", "#053$10$ completing the bronze cup. This is", "#054$10$ the case for all difficulty modes.", "#055",
            "#056$10$ There are 3 battles for each course.", "#057$10$ HP & status will carry over from one", "#058$10$ battle to the next, so the party must", "#059$10$ be careful at all times.", " ",
            "*Once all 3 cups have been dominated, look out!", " ",
            "@2*Be aware if the party has exceeded the limit for a prize", "@2*item or Butler Coins, they will be unable to receive anymore.", " ",
            "@0*----------------------------------------------------------", "",
            "@0*■■■ Rare Weapons at Equipment Shops ■■■", " ",
            "*3 types of ”+” weapons are sold at equipment shops", "*in each settlement. Only 1 weapon of each type can", "*be purchased and for a hefty price. However, these",
            "*have much greater capacity than normal weapons.", " ",
            "*In addition, as the party continues to fight, the", "*inventory will change, so it might be worth checking", "*out the local equipment shops periodically.",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Encounter Rate Reduction ■■■", " ",
            "*As characters level up, weaker enemies will flee as the", "*party moves about the map, making encounters difficult.", "*However, there are certain areas where monsters are aggressive.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Continue ■■■", " ",
            "*The Continue button on the title screen has a", "*convenient feature built in that allows the game to", "*be resumed even if it was not previously saved or",
            "*if the party was defeated. Moreover, since the last", "*area visited on the map is recorded, it is possible", "*to restore the data fairly close to a previous play.", " ",
            "@0*----------------------------------------------------------", "",
            "@0*■■■ Extra Content ■■■", " ",
            "*A host of extra content can be found throughout the game.", " ",
            "@2*▼Gazillion Challenge▼", "*Somewhere out in the world is a place where one can go to", "*test how strong they have become. If the party is able to meet",
            "*a certain threshold, there may be something in it for them.", " ",
            "@2*▼Secret Battle Arena▼", "*Somewhere the party may happen across this arena for only", "*the most experienced of fighters. But do they really have", "*what it takes to win?", " ",
            "@2*▼Ultimate Opponent▼", "*Somewhere out in the world is the strongest opponent", "*of all. Depending on the difficulty defeated at, the party", "*will receive medals with special effects.", " ",
            "@2*▼Post Game▼", "*The save data will be marked with a ◆ after finishing the", "*game. By using this same data, new events will occur, and", "*secret areas will be unlocked.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Quartzes ■■■", " ",
            "*Quartzes are used to purchase rare items from the in-menu", "*shop, etc. While these points are shared between", "*save files, those things purchased using them are not.", " ",
            "@0*----------------------------------------------------------", " ",
            "@2*▼Ways to Obtain Quartzes▼", "*Earning Quartzes in-game:", " ",
            "*Quartzes can be earned through victories in battle. For every", "*3 battles won, the party will earn 10. This does not apply",
            "*when using the battle shortcut option. Quartzes can also be", "*received as awards and extra quests.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Crockpot Choppers ■■■", " ",
            "*Using Tickets or Quartzes, the party can obtain various", "*weapons and shards. Which can be obtained, their",
            "*effects, along with their acquisition rates can be viewed", "*in the various Item Lists.", " ",
            "@2*▼2 Levels▼", "*Normal: This uses a Ticket to play.", "*Special: This costs 100 Quartzes to play.", " ",
            "*At first, the weapons available have weaker ones", "*thrown into the mix, but as the story progresses, ", "*these will gradually decrease. However, the rate at",
            "*which rare weapons are obtained is constant", "*throughout the game.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Premium Tickets ■■■", "*Crockpot Choppers can be played once for weapons or", "*shards for each one used.", " ",
            "@2*Premium Tickets are shared between save files.", " ",
            "@0*----------------------------------------------------------", " ",
            "@0*■■■ Crockpot Stamps ■■■", " ",
            "*These are occasionally obtained by defeating", "*crockpot monsters. Depending on how many the", "*party has, they can receive rare items, Quartzes, or",
            "*Premium Tickets as an award from the award screen", "*in the lower right of the menu. Crockpot stamps are ", "*also shared between save files.", " "
        }
    };
}
