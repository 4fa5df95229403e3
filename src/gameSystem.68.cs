/*
 * Holds the working state of the nested GameLib class as public fields, almost all fixed-size
 * arrays that are created and zero-filled each time an instance is constructed. The fields cover
 * message and dialog text, per-combatant battle stats and animation requests, field characters,
 * warps, map rows, script variables and flags, and per-slot movement data. No methods appear here,
 * so every field is read and written directly by index from elsewhere in GameLib. Arrays that
 * share a length, such as the 12 btl_chr_ slots, 190 gchr_ slots, 16 move_ slots and 120 worp_
 * slots, line up as parallel tables addressed by one index. Jagged fields allocate only their
 * outer level, so each inner row is null until something assigns it.
 */
using UnityEngine;

public partial class gameSystem
{
    public partial class GameLib
    {       
        /// <summary>
        /// The two-entry tables here start as null strings and zeros. Any index used across
        /// soft_label, menu_return, menu_end and c_menu_return must be 0 or 1.
        /// </summary>
        public string[] soft_label = new string[2];
        public sbyte[] menu_return = new sbyte[2];
        public sbyte[] menu_end = new sbyte[2];
        public sbyte[] c_menu_return = new sbyte[2];
        /// <summary>
        /// All 200 entries start false at construction, so each index reads as not set until other
        /// code raises it.
        /// </summary>
        public bool[] texture_load_flg = new bool[200];
        /// <summary>
        /// Each of these five entries starts as an empty string. The other string arrays below,
        /// such as now_scr_msg, start with null entries, so members like Length can be called on
        /// dia_sub_str entries before the first assignment but not on theirs.
        /// </summary>
        public string[] dia_sub_str = new string[]{"","","","",""};
        public string[] now_scr_msg = new string[5];
        public string[] save_now_scr_msg = new string[5];
        /// <summary>
        /// scr_keep_msg, scr_keep_msg_code_flg and scr_keep_name_idx all have 150 entries, so one
        /// index reaches a kept message, its code flag and its name index together.
        /// scr_keep_msg_line has only 5.
        /// </summary>
        public string[] scr_keep_msg = new string[150];
        public int[] scr_keep_msg_code_flg = new int[150];
        public int[] scr_keep_msg_line = new int[5];
        public short[] scr_keep_name_idx = new short[150];
        public int[] scr_msg_draw_flg = new int[5];
        /// <summary>
        /// Each sbyte entry holds only -128 to 127. A larger value written through an unchecked
        /// cast wraps, so 200 is stored as -56.
        /// </summary>
        public sbyte[] sys_save = new sbyte[452];
        public short[] menu_save_otomo_img_keep = new short[3];
        public short[] btl_act_que_tbl = new short[12];
        public short[] btl_chr_pos = new short[12];
        public short[] btl_chr_area = new short[12];
        public short[] btl_chr_down_x = new short[12];
        public short[] btl_chr_down_y = new short[12];
        public short[] btl_chr_cen_x = new short[12];
        public short[] btl_chr_cen_y = new short[12];
        public short[] btl_chr_cen_xd = new short[12];
        /// <summary>
        /// Only the 256-entry outer arrays are allocated here. Each row of map_emy_data,
        /// map_ex_data, map_ex2_data and map_ex_data_hit is null until assigned, and indexing a
        /// null row throws NullReferenceException.
        /// </summary>
        public sbyte[][] map_emy_data = new sbyte[256][];
        public short[][] map_ex_data = new short[256][];
        public short[][] map_ex2_data = new short[256][];
        public short[][] map_ex_data_hit = new short[256][];
        /// <summary>
        /// Every v2_ scroll and mini-scroll table has exactly two int entries. An index shared
        /// across them must therefore be 0 or 1.
        /// </summary>
        public int[] v2_scr_x = new int[2];
        public int[] v2_scr_y = new int[2];
        public int[] v2_scr_min_x = new int[2];
        public int[] v2_scr_min_y = new int[2];
        public int[] v2_scr_max_x = new int[2];
        public int[] v2_scr_max_y = new int[2];
        public int[] v2_scr_put_size_x = new int[2];
        public int[] v2_scr_put_size_y = new int[2];
        public int[] v2_scr_ofs_x = new int[2];
        public int[] v2_scr_ofs_y = new int[2];
        public int[] v2_scr_put_dot_size_x = new int[2];
        public int[] v2_scr_put_dot_size_y = new int[2];
        public int[] v2_mini_scr_x = new int[2];
        public int[] v2_mini_scr_y = new int[2];
        public int[] v2_mini_scr_put_size_x = new int[2];
        public int[] v2_mini_scr_put_size_y = new int[2];
        public int[] v2_mini_scr_put_dot_size_x = new int[2];
        public int[] v2_mini_scr_put_dot_size_y = new int[2];
        /// <summary>
        /// The outer array has 50 entries, and each inner short row stays null until assigned.
        /// </summary>
        public short[][] scr_stop = new short[50][];

        public string[] any_str = new string[4];

        /// <summary>
        /// These start as empty strings rather than null, so string members can be called before
        /// the first dialog text is stored.
        /// </summary>
        public string diaStr = "";
        public string diaSubStr = "";
        public string diaTtlStr = "";

        /// <summary>
        /// all_ptn has exactly four times as many entries as all_idx (4 × 1643 = 6572).
        /// </summary>
        public short[] all_ptn = new short[6572];
        public short[] all_idx = new short[1643];
        public sbyte[] img_type_tbl = new sbyte[70];
        public sbyte[] resDat = new sbyte[1200];
        public short[] efe_draw_slide_x = new short[32];
        public short[] efe_draw_slide_spd = new short[32];
        public short[] mov_yuka_x = new short[2];
        public short[] mov_yuka_y = new short[2];
        public short[] mov_yuka_chk_chr = new short[2];
        public sbyte[] trwWlk = new sbyte[2];
        /// <summary>
        /// This is 524288 sbyte entries, or 512 KiB, allocated and zero-filled with every GameLib
        /// instance.
        /// </summary>
        public sbyte[] any_buff = new sbyte[524288]; //エラー落ち防止
        /// <summary>
        /// shop_item_list, shop_price_list and shop_buy_num_list share 450 entries with
        /// have_item_list and menu_one_page_data. Prices are int, while item numbers and counts are
        /// short and cannot exceed 32767.
        /// </summary>
        public short[] shop_item_list = new short[450];
        public int[] shop_price_list = new int[450];
        public short[] shop_buy_num_list = new short[450];
        /// <summary>
        /// This is a rectangular [23,3] table, so all 69 cells exist from construction. Its first
        /// dimension matches the 23 entries of btl_obj_ani_req.
        /// </summary>
        public sbyte[,] chr_ani_end_req = new sbyte[23,3];
        /// <summary>
        /// Each entry starts as the default of gameSystem.ObjAniReq: null if that type is a class,
        /// or a zeroed value if it is a struct.
        /// </summary>
        public gameSystem.ObjAniReq[] btl_obj_ani_req = new gameSystem.ObjAniReq[23];
        public short[] have_item_list = new short[450];
        public short[] have_item_list2 = new short[150];
        public short[] have_item_list3 = new short[50];
        /// <summary>
        /// Only the 102 outer entries exist, and every warp row is null until assigned.
        /// </summary>
        public sbyte[][] map_worp = new sbyte[102][];
        public short[] tmp_hensu = new short[1360];
        public short[][] sav_tmp_dat = new short[10][];
        public string[][] sav_tmp_dat_name = new string[10][];
        /// <summary>
        /// The length is read from skill_name_tbl when the instance is constructed. A field
        /// initializer cannot read instance members, so skill_name_tbl must be static. Reassigning
        /// it later does not resize this array.
        /// </summary>
        public short[] bh_item_list = new short[skill_name_tbl.Length];
        public sbyte[] auto_brain_hosei_chk = new sbyte[6];
        public sbyte[] brain_action_time = new sbyte[6];
        public short[] btbg_act_koma = new short[30];
        public string[] ply_name_tbl = new string[8];
        public sbyte[,] job_brain_tbl = new sbyte[4,14];
        public sbyte[] sort_chr_tbl = new sbyte[6];
        public short[] input_name = new short[18];
        public sbyte[][] map_item_max_keep_tbl = new sbyte[4][];
        public sbyte[] tbox_map_idx_tbl = new sbyte[32];
        public short[] btl_emy_lv = new short[4];
        /// <summary>
        /// monster_dat_tbl has four null int rows until they are assigned. monster_dat_tbl_uni is a
        /// flat table of 21 ints that exists at once.
        /// </summary>
        public int[][] monster_dat_tbl = new int[4][];
        public int[] monster_dat_tbl_uni = new int[21];
        public short[] now_monster_group_tbl = new short[4];
        /// <summary>
        /// Rectangular tables such as this [4,3] one are allocated in full, unlike the jagged [n][]
        /// fields, so every cell is usable immediately and starts at zero.
        /// </summary>
        public short[,] now_monster_group_keep_tbl = new short[4,3];
        public int[] efe_para_fix = new int[4];
        public int[] e_pos = new int[2];
        public short[,] main_koudou_data = new short[2,6];
        /// <summary>
        /// There are 300 row slots, each null until a short row is assigned. texture_load_flg above
        /// has only 200 entries.
        /// </summary>
        public short[][] _tex_size = new short[300][];
        /// <summary>
        /// srnd_x, srnd_y, srnd_z and srnd_w each hold two long values. They all start at zero.
        /// </summary>
        public long[] srnd_x = new long[2];
        public long[] srnd_y = new long[2];
        public long[] srnd_z = new long[2];
        public long[] srnd_w = new long[2];
        /// <summary>
        /// Each Animator slot is null until a component reference is stored. y_anime_type,
        /// y_joy_off_time and farm_yend_efe_wait run parallel with three byte entries each, limited
        /// to 0 to 255.
        /// </summary>
        public Animator[] y_anime = new Animator[3];
        public byte[] y_anime_type = new byte[3];
        public byte[] y_joy_off_time = new byte[3];
        public byte[] farm_yend_efe_wait = new byte[3];
        
        /// <summary>
        /// getItem, getItemEmyLv, getItemRareLv, getItemWepOfs and getWepSetIdx are five parallel
        /// 30-entry short tables, so one index spans all five.
        /// </summary>
        public short[] getItem = new short[30];
        public short[] getItemEmyLv = new short[30];
        public short[] getItemRareLv = new short[30];
        public short[] getItemWepOfs = new short[30];
        public short[] getWepSetIdx = new short[30];
        /// <summary>
        /// This is a flat table of 114 shorts, all zero at construction.
        /// </summary>
        public short[] image_ptn = new short[114];
        public short[] keep_wep_tbl = new short[4];
        public short[] keep_amr_tbl = new short[4];
        public short[] keep_ace_tbl = new short[4];
        public short[] keep_ace2_tbl = new short[4];
        public short[] keep_ace3_tbl = new short[4];
        /// <summary>
        /// ret_btl_pha has eight int entries. keep_death_hp has one int per index 0 to 3.
        /// </summary>
        public int[] ret_btl_pha = new int[8];
        public int[] keep_death_hp = new int[4];
        /// <summary>
        /// The 100 outer entries exist, but every int row stays null until assigned.
        /// </summary>
        public int[][] draw_2d_req_efe_tbl = new int[100][];
        public short[] steal_item_no = new short[16];
        /// <summary>
        /// A one-element array: any code that holds this array reference sees writes to its single
        /// slot, which a plain short field passed by value would not give.
        /// </summary>
        public short[] atk_nakama_idx = new short[1];
        public short[] btl_emy_no = new short[4];

        public short[] takara_spd = new short[4];
        /// <summary>
        /// takara_item_idx is [4,2], while the _kp and _kp2 copies are [4,3]. Both shapes share
        /// four rows with takara_spd and takara_kara_flg.
        /// </summary>
        public short[,] takara_item_idx = new short[4,2];
        public short[,] takara_item_idx_kp = new short[4,3];
        public short[,] takara_item_idx_kp2 = new short[4,3];
        public bool[] takara_kara_flg = new bool[4];
        public bool[,] takara_kara_flg_kp = new bool[4,3];
        /// <summary>
        /// kp_btl_chr_flg3 has the 12 rows of btl_chr_flg3 below, plus three columns per row.
        /// </summary>
        public int[,] kp_btl_chr_flg3 = new int[12,3];

        /// <summary>
        /// The six rows of btl_get_skill and btl_get_skill_idx are null until assigned.
        /// get_skill_tbl_idx below also has six entries.
        /// </summary>
        public short[][] btl_get_skill = new short[6][];
        public short[][] btl_get_skill_idx = new short[6][];
        /// <summary>
        /// menu_chart_mode, menu_chart_cnt and tboxAkiSelect start at -1 rather than the default 0,
        /// so a stored 0 can be told apart from the initial value.
        /// </summary>
        public int menu_chart_mode = -1;
        public int menu_chart_cnt = -1;
        /// <summary>
        /// chartWait starts at 5, not zero.
        /// </summary>
        public int chartWait = 5;
        public int tboxAkiSelect = -1;
        public short[] mon_set_area_tbl = new short[4];
        public short[,] kp_mon_set_area_tbl = new short[4,3];
        public short[] rand_mag_dat = new short[2];
        public sbyte[] req_sound = new sbyte[2];
        /// <summary>
        /// lvup_cnt, lvup_ani, nakama_lvup_cnt, nakama_lvup_ani and btl_mon_ev_cnt each have four
        /// null sbyte rows until assigned.
        /// </summary>
        public sbyte[][] lvup_cnt = new sbyte[4][];
        public sbyte[][] lvup_ani = new sbyte[4][];
        public sbyte[][] nakama_lvup_cnt = new sbyte[4][];
        public sbyte[][] nakama_lvup_ani = new sbyte[4][];
        public sbyte[] get_skill_tbl_idx = new sbyte[6];
        public sbyte[][] btl_mon_ev_cnt = new sbyte[4][];
        /// <summary>
        /// This is a three-level jagged array: only the 3000 outer entries are allocated, and both
        /// inner levels stay null until assigned.
        /// </summary>
        public sbyte[][][] btl_dam_moji = new sbyte[3000][][];
        public short[] count_atk_chr = new short[12];
        public short[] count_atk_skl = new short[12];
        public sbyte[] active_taiki = new sbyte[12];
        public sbyte[] btl_emy_atk_tag = new sbyte[4];
        public short[] keep_chr_narabi = new short[6];
        public sbyte[] keep_chr_tairetu = new sbyte[6];

        /// <summary>
        /// All bool tables in this group start false at construction.
        /// </summary>
        public bool[] btl_wbreak_use = new bool[6];
        public sbyte[] stat_icon_draw_time = new sbyte[4];

        public bool[] exp_up_item_use = new bool[3];
        public bool[] gold_up_item_use = new bool[3];
        public bool[] fa_tuika_dam_flg = new bool[6];
        public bool[,] fa_tuika_dam_flg2 = new bool[4,4];
        public bool[] tuigeki_chk_flg = new bool[12];
        /// <summary>
        /// steal_end_chk and btl_mon_ev_chk have four outer entries each, with null bool rows until
        /// assigned.
        /// </summary>
        public bool[][] steal_end_chk = new bool[4][];
        public bool[][] btl_mon_ev_chk = new bool[4][];
        public bool[] death_dam_req_flg = new bool[6];
        public bool[] action_two_flg = new bool[12];
        public bool[] buki_kouka_chk_flg = new bool[12];
        public bool[] dam_bar_write_flg = new bool[4];
        public bool[] dam_tenmetu_flg = new bool[4];

        public sbyte[] tag_lock_idx = new sbyte[4];
        public string[] steal_msg = new string[16];
        public short[] steal_wep_set_idx = new short[16];
        /// <summary>
        /// The hp and sp tables are int, so their values can exceed short range. The stat tables
        /// from btl_chr_str down to btl_chr_agl_keep are short and top out at 32767.
        /// </summary>
        public int[] btl_chr_hp = new int[12];
        public int[] btl_chr_hp_write = new int[12];
        public int[] btl_chr_hp_max = new int[12];
        public int[] btl_chr_sp = new int[12];
        public int[] btl_chr_sp_max = new int[12];
        public int[] btl_chr_sp_write = new int[12];
        public int[] btl_chr_bp_write = new int[12];
        /// <summary>
        /// The rbullet tables are sbyte and hold only -128 to 127 per slot.
        /// </summary>
        public sbyte[] btl_chr_rbullet = new sbyte[12];
        public sbyte[] btl_chr_write_rbullet = new sbyte[12];
        public sbyte[] btl_chr_write_rbullet_wait = new sbyte[12];
        public int[] btl_chr_flg = new int[12];
        public int[] btl_chr_flg2 = new int[12];
        public int[] btl_chr_flg3 = new int[12];
        /// <summary>
        /// dam_keep_tbl holds longs, which are wider than the int btl_chr_hp entries. Assigning one
        /// back needs an explicit cast that drops high bits in an unchecked context.
        /// </summary>
        public long[] dam_keep_tbl = new long[12];
        public short[] btl_chr_str = new short[12];
        public short[] btl_chr_atk2 = new short[12];
        public short[] btl_chr_def = new short[12];
        public short[] btl_chr_def2 = new short[12];
        public short[] btl_chr_mnd = new short[12];
        public short[] btl_chr_mnd2 = new short[12];
        public short[] btl_chr_mdef = new short[12];
        public short[] btl_chr_mdef2 = new short[12];
        public short[] btl_chr_agl = new short[12];
        public short[] btl_chr_agl2 = new short[12];
        public int[] btl_chr_stat = new int[12];
        public short[] btl_chr_size = new short[12];
        public short[] btl_chr_turn = new short[12];
        public short[] btl_chr_skill = new short[12];
        public short[] btl_chr_img_no = new short[12];
        public short[] btl_chr_col_no = new short[12];
        public short[] btl_chr_add_str = new short[12];
        public short[] btl_chr_add_def = new short[12];
        public short[] btl_chr_add_agl = new short[12];
        public short[] btl_chr_add_mnd = new short[12];
        public short[] btl_chr_add_mdef = new short[12];
        public short[] btl_chr_add_str2 = new short[12];
        public short[] btl_chr_add_def2 = new short[12];
        public short[] btl_chr_add_agl2 = new short[12];
        public short[] btl_chr_add_mnd2 = new short[12];
        public short[] btl_chr_add_mdef2 = new short[12];
        /// <summary>
        /// The _keep stat tables have the same 12 slots and short type as btl_chr_str, btl_chr_def,
        /// btl_chr_mnd, btl_chr_mdef and btl_chr_agl, so values move between them without
        /// conversion.
        /// </summary>
        public short[] btl_chr_str_keep = new short[12];
        public short[] btl_chr_def_keep = new short[12];
        public short[] btl_chr_mnd_keep = new short[12];
        public short[] btl_chr_mdef_keep = new short[12];
        public short[] btl_chr_agl_keep = new short[12];
        public short[] btl_chr_width = new short[12];
        public short[] btl_chr_height = new short[12];
        /// <summary>
        /// btl_chr_pos_ofsz and btl_chr_alpha_now are float, while btl_chr_alpha is short.
        /// </summary>
        public float[] btl_chr_pos_ofsz = new float[12];
        public short[] btl_chr_alpha = new short[12];
        public float[] btl_chr_alpha_now = new float[12];
        /// <summary>
        /// These float [12,3] colour and scale tables start at 0 in every cell. A scale row read
        /// before it is filled therefore describes zero size on all three axes.
        /// </summary>
        public float[,] btl_chr_col = new float[12,3];
        public float[,] btl_chr_scale = new float[12,3];
        public float[,] btl_nakama_scale = new float[12,3];
        public float[,] btl_chr_scale_kp = new float[12,3];
        public int[] btl_tame_hp_write = new int[4];
        public int[] btl_tame_hp_max = new int[4];
        public short[] btl_tame_skill = new short[4];

        /// <summary>
        /// GameObject slots are null until assigned. Unity overloads == so that a destroyed object
        /// also compares equal to null.
        /// </summary>
        public GameObject[] btl_efe_obj_id = new GameObject[8];
        public GameObject[] btl_efe_obj_id_emy = new GameObject[4];
        public GameObject[] btl_efe_obj_id_wb = new GameObject[12];
        public GameObject[] btl_efe_obj_id_ijou = new GameObject[12];

        /// <summary>
        /// btl_chr_stat_counter, btl_stat_chk_start_cnt and btl_stat_chk_max_cnt each have 12 outer
        /// entries, with null rows until assigned.
        /// </summary>
        public sbyte[][] btl_chr_stat_counter = new sbyte[12][];
        public sbyte[][] btl_stat_chk_start_cnt = new sbyte[12][];
        public sbyte[][] btl_stat_chk_max_cnt = new sbyte[12][];
        public sbyte[] btl_chr_skill_tag = new sbyte[12];
        public sbyte[] btl_chr_skill_nakama = new sbyte[12];
        public sbyte[] bom_set_nakama_keep = new sbyte[12];
        /// <summary>
        /// This is a rectangular [12,3] table, fully allocated.
        /// </summary>
        public sbyte[,] btl_keep_d_count = new sbyte[12,3];

        public short[] btl_up_damage = new short[12];
        public short[] btl_chr_lv = new short[12];
        public sbyte[] btl_mst_tag_thk = new sbyte[4];
        public sbyte[] btl_ply_zoku = new sbyte[6];
        public sbyte[] btl_mst_zoku = new sbyte[4];
        public sbyte[] btl_mst_skl_tbl_no = new sbyte[4];
        public sbyte[] btl_ref_draw_time = new sbyte[12];
        public sbyte[] skill_fore_use_flg = new sbyte[4];
        public sbyte[] btl_chr_vector = new sbyte[12];
        public short[] over_kill_num = new short[12];

        /// <summary>
        /// These tables share the 12 battle slots. The sbyte ones hold -128 to 127 per entry.
        /// </summary>
        public sbyte[] renkei_atk_chr_idx = new sbyte[12];
        public sbyte[] skl_count = new sbyte[12];
        public sbyte[] madmaddo_idx = new sbyte[12];
        public sbyte[] kabau_idx = new sbyte[12];
        public bool[] nor_atk_hit_flg = new bool[12];
        public bool[] nor_atk_cri_flg = new bool[12];
        public bool[] renkei_atk_hit_flg = new bool[12];
        public bool[] renkei_atk_clr_flg = new bool[12];
        public short[] kabau_wait_st = new short[12];
        public short[] kabau_wait_add = new short[12];
        public float[] kp_add_mini_ofs_x = new float[12];
        public float[] kp_add_fuyuu_ofs_y = new float[12];

        public short[] use_zoku_tbl = new short[6];
        /// <summary>
        /// Each request table is a fixed pool of rows, such as 30 rows of 5 shorts here. Every cell
        /// starts at zero.
        /// </summary>
        public short[,] btl_chr_alpha_req = new short[30,5];
        public short[,] btl_chr_color_req = new short[30,7];
        /// <summary>
        /// btl_chr_trans_req and btl_chr_trans_reqf both have 60 rows, and btl_chr_rotate_req and
        /// btl_chr_rotate_reqf both have 30, so one row index reaches both halves of each request.
        /// Vector3 cells start at (0,0,0).
        /// </summary>
        public short[,] btl_chr_trans_req = new short[60,6];
        public Vector3[,] btl_chr_trans_reqf = new Vector3[60,2];
        public short[,] btl_chr_rotate_req = new short[30,4];
        /// <summary>
        /// A default Quaternion is (0,0,0,0), not the identity rotation. An unfilled cell therefore
        /// does not represent "no rotation".
        /// </summary>
        public Quaternion[,] btl_chr_rotate_reqf = new Quaternion[30,2];
        public short[,] btl_chr_scale_req = new short[30,6];
        public short[,] btl_chr_scale_req2 = new short[30,4];
        public Vector3[,] btl_chr_scale_req2f = new Vector3[60,2];
        /// <summary>
        /// This is a rectangular [6,6] float table, fully allocated and zero-filled.
        /// </summary>
        public float[,] btl_chr_pos_dat = new float[6,6];
        public short[] btl_chr_senjyutu_set = new short[6];
        /// <summary>
        /// req_dam_tbl_num, req_dam_tbl and btl_tag_set_tbl share 3000 entries with btl_dam_moji,
        /// so one index reaches all four.
        /// </summary>
        public long[] req_dam_tbl_num = new long[3000];
        /// <summary>
        /// Only the 3000 outer entries exist, and each short row is null until assigned.
        /// </summary>
        public short[][] req_dam_tbl = new short[3000][];
        public short[] btl_tag_set_tbl = new short[3000];
        public short[][] btl_emy_skill = new short[4][];
        public sbyte[] btl_chr_death_turn = new sbyte[4];
        public string[] btl_mon_name = new string[4];
        public long[] btl_chr_drain_damage = new long[12];
        public short[] tuigeki_tag_keep = new short[12];
        public bool[] btl_kaihi_flg = new bool[12];
        public bool[] btl_bkaihi_flg = new bool[12];
        public short[] btl_mst_thk = new short[4];
        public int[] btl_act_que_time_cnt = new int[12];
        /// <summary>
        /// keep_act_que_tbl gives two shorts for each of the 12 entries of btl_act_que_tbl.
        /// </summary>
        public short[,] keep_act_que_tbl = new short[12,2];
        public short[] btl_act_que_tbl_back = new short[12];
        public string[] sys_msg = new string[2];
        public bool[,] kp_leader_emy_flg = new bool[4,3];
        public bool[,] kp_kachin_emy_flg = new bool[4,3];
        public bool[,] kp_bom_emy_flg = new bool[4,3];
        public bool[,] kp_big_emy_flg = new bool[4,3];

        /// <summary>
        /// The move_ tables provide 16 slots. Scalars per slot are flat arrays of 16. Jagged [16][]
        /// tables hold a row per slot, and those rows are null until assigned.
        /// </summary>
        public int[] MoveChr = new int[16];
        public int[] move_pos_idx = new int[16];
        public int[] move_pos_cnt = new int[16];
        public int[] move_lop_flg = new int[16];
        public int[] move_wait_time = new int[16];
        public short[] move_chr_spd_mem = new short[16];
        public short[][] move_pos_x = new short[16][];
        public short[][] move_pos_y = new short[16][];
        public short[][] move_spd = new short[16][];
        public short[][] move_wait = new short[16][];
        public sbyte[][] move_muki = new sbyte[16][];
        public sbyte[][] move_jmp = new sbyte[16][];
        public sbyte[][] move_pyon_cnt = new sbyte[16][];
        public int[][] move_flg_set = new int[16][];
        public int[][] move_flg_clr = new int[16][];
        public sbyte[][] move_pyon_rot = new sbyte[16][];
        public sbyte[][] move_ang = new sbyte[16][];
        public sbyte[][] move_ang_cnt = new sbyte[16][];
        public sbyte[][] move_alpha = new sbyte[16][];
        public sbyte[][] move_alpha_time = new sbyte[16][];
        public sbyte[][] move_pyon_rot_frame = new sbyte[16][];
        public sbyte[][] move_draw_ofx = new sbyte[16][];
        public sbyte[][] move_draw_ofy = new sbyte[16][];
        public sbyte[][] move_blend_add = new sbyte[16][];
        public sbyte[][] move_blend_add_cnt = new sbyte[16][];
        public sbyte[][] move_blend_add_time = new sbyte[16][];
        public int[][] move_pos_z = new int[16][];
        public int[][] move_zspd = new int[16][];
        public int[] move_alpha_obj = new int[16];
        public int[] move_alpha_now = new int[16];
        public int[] move_alpha_spd = new int[16];
        public sbyte[] move_blend_add_base = new sbyte[16];
        public int[] move_blend_add_cnt_max = new int[16];
        public int[] move_blend_add_cnt_now = new int[16];
        public int[] move_blend_add_spd = new int[16];
        /// <summary>
        /// The wk_move_ tables have 20 entries and the element type of one move_ row, one level
        /// flatter. For example, wk_move_pos_x is short[20] where move_pos_x is short[16][].
        /// </summary>
        public short[] wk_move_pos_x = new short[20];
        public short[] wk_move_pos_y = new short[20];
        public short[] wk_move_spd = new short[20];
        public short[] wk_move_wait = new short[20];
        public sbyte[] wk_move_muki = new sbyte[20];
        public sbyte[] wk_move_jmp = new sbyte[20];
        public sbyte[] wk_move_pyon_cnt = new sbyte[20];
        public int[] wk_move_flg_set = new int[20];
        public int[] wk_move_flg_clr = new int[20];
        public sbyte[] wk_move_pyon_rot = new sbyte[20];
        /// <summary>
        /// move_pru_cnt follows the same [16][] layout as the other move_ rows, and wk_move_pru_cnt
        /// has 20 entries.
        /// </summary>
        public sbyte[][] move_pru_cnt = new sbyte[16][];
        public sbyte[] wk_move_pru_cnt = new sbyte[20];
        public sbyte[] wk_move_ang = new sbyte[20];
        public sbyte[] wk_move_ang_cnt = new sbyte[20];
        public sbyte[] wk_move_alpha = new sbyte[20];
        public sbyte[] wk_move_alpha_time = new sbyte[20];
        public sbyte[] wk_move_pyon_rot_frame = new sbyte[20];
        public sbyte[] wk_move_draw_ofx = new sbyte[20];
        public sbyte[] wk_move_draw_ofy = new sbyte[20];
        public sbyte[] wk_move_blend_add = new sbyte[20];
        public sbyte[] wk_move_blend_add_cnt = new sbyte[20];
        public sbyte[] wk_move_blend_add_time = new sbyte[20];
        public int[] wk_move_pos_z = new int[20];
        public int[] wk_move_zspd = new int[20];
        public short[] wk_move_kubifuri_cnt = new short[20];
        public short[] wk_move_kubifuri_wait = new short[20];
        public short[] wk_move_kubifuri_img = new short[20];
        /// <summary>
        /// move_kubifuri_cnt, move_kubifuri_wait and move_kubifuri_img are [16][] with null rows.
        /// They pair with the flat 20-entry wk_move_kubifuri tables above.
        /// </summary>
        public short[][] move_kubifuri_cnt = new short[16][];
        public short[][] move_kubifuri_wait = new short[16][];
        public short[][] move_kubifuri_img = new short[16][];
        /// <summary>
        /// wk_scr_gosub and wk_scr_gosub_key are parallel 10-entry int tables.
        /// </summary>
        public int[] wk_scr_gosub = new int[10];
        public int[] wk_scr_gosub_key = new int[10];
        /// <summary>
        /// move_efe_para and move_snd_para are three-level arrays: 16 outer entries whose lower
        /// levels are null until assigned. Their wk_ counterparts are two-level with 20 entries.
        /// </summary>
        public sbyte[][][] move_efe_para = new sbyte[16][][];
        public sbyte[][] wk_move_efe_para = new sbyte[20][];

        public sbyte[][][] move_snd_para = new sbyte[16][][];
        public sbyte[][] wk_move_snd_para = new sbyte[20][];

        /// <summary>
        /// This is a four-level jagged array. Only the 16 outer entries exist, and the three lower
        /// levels stay null until assigned.
        /// </summary>
        public short[][][][] move_fset_para = new short[16][][][];
        public short[][][] wk_move_fset_para = new short[20][][];
        public short[][][][] move_hset_para = new short[16][][][];
        public short[][][] wk_move_hset_para = new short[20][][];
        public short[][][][] move_cmd_para = new short[16][][][];
        public short[][][] wk_move_cmd_para = new short[20][][];
        public short[][] move_ptn_num = new short[16][];
        public short[] wk_move_ptn_num = new short[20];
        /// <summary>
        /// scr_btl_wait, scr_btl_wait_chr, scr_btl_wait_dat and scr_btl_wait_label are four
        /// parallel tables of four entries each.
        /// </summary>
        public short[] scr_btl_wait = new short[4];
        public short[] scr_btl_wait_chr = new short[4];
        public int[] scr_btl_wait_dat = new int[4];
        public int[] scr_btl_wait_label = new int[4];
        public int[] btl_que_chr_pos_ini = new int[12];
        public short[] toki_btl_skl_use_select = new short[12];
        /// <summary>
        /// The gchr_ tables, plus the mst_ tables and makFlgIdx with the same count, all have 190
        /// entries, so one index spans them. Growing the character count means resizing every one
        /// of them.
        /// </summary>
        public int[] gchr_atr_size_x = new int[190];
        public int[] gchr_atr_size_y = new int[190];
        public int[] gchr_flg = new int[190];
        public int[] gchr_flg2 = new int[190];
        public short[] gchr_x = new short[190];
        public short[] gchr_y = new short[190];
        public short[] gchr_ofy = new short[190];
        public sbyte[] gchr_ofy_tim = new sbyte[190];
        /// <summary>
        /// Here z is int, while gchr_x and gchr_y are short. The same split holds for the old,
        /// object, bef and make positions below.
        /// </summary>
        public int[] gchr_z = new int[190];
        public short[] gchr_old_x = new short[190];
        public short[] gchr_old_y = new short[190];
        public int[] gchr_old_z = new int[190];
        public short[] gchr_object_x = new short[190];
        public short[] gchr_object_y = new short[190];
        public int[] gchr_object_z = new int[190];
        public short[] gchr_bef_x = new short[190];
        public short[] gchr_bef_y = new short[190];
        public int[] gchr_bef_z = new int[190];
        public short[] gchr_add_pru = new short[190];
        public short[] gchr_kubifuri_cnt = new short[190];
        public short[] gchr_kubifuri_wait = new short[190];
        public short[] gchr_kubifuri_ptn = new short[190];
        public sbyte[] gchr_add_pru_cnt = new sbyte[190];
        public sbyte[] gchr_rot_add = new sbyte[190];
        public sbyte[] gchr_rot_muki = new sbyte[190];
        public short[] gchr_image_num = new short[190];
        public sbyte[] gchr_char_type = new sbyte[190];
        public sbyte[] gchr_muki = new sbyte[190];
        public sbyte[] gchr_move_muki = new sbyte[190];
        public sbyte[] gchr_move_type = new sbyte[190];
        public sbyte[] gchr_atr_type = new sbyte[190];
        public sbyte[] gchr_ofs_x = new sbyte[190];
        public sbyte[] gchr_ofs_y = new sbyte[190];
        public short[] gchr_make_x = new short[190];
        public short[] gchr_make_y = new short[190];
        public int[] gchr_make_z = new int[190];
        public short[] gchr_spd = new short[190];
        public sbyte[] gchr_ptn_cnt = new sbyte[190];
        public sbyte[] gchr_make_muki = new sbyte[190];
        public sbyte[] gchr_old_move = new sbyte[190];
        public sbyte[] gchr_think_cnt = new sbyte[190];
        public sbyte[] gchr_act_cnt = new sbyte[190];
        public sbyte[] gchr_muki_chg = new sbyte[190];
        public sbyte[] gchr_eve = new sbyte[190];
        public sbyte[] gchr_fuk = new sbyte[190];
        public sbyte[] gchr_fuk_mode = new sbyte[190];
        public sbyte[] gchr_fuk_move_cnt = new sbyte[190];
        public sbyte[] gchr_fuk_life_time = new sbyte[190];
        public sbyte[] gchr_ang_cnt = new sbyte[190];
        public sbyte[] gchr_ang_idx = new sbyte[190];
        public sbyte[] gchr_ang = new sbyte[190];
        public sbyte[] gchr_make_ang = new sbyte[190];
        /// <summary>
        /// gchr_hp and gchr_hp_max are short, so hit points here stop at 32767, unlike the int
        /// btl_chr_hp battle table.
        /// </summary>
        public short[] gchr_hp_max = new short[190];
        public short[] gchr_bas_spd = new short[190];
        public sbyte[] gchr_rot_add_frame = new sbyte[190];
        public sbyte[] gchr_rot_add_frame_add = new sbyte[190];
        public int[] gchr_add_z = new int[190];
        public int[] gchr_add_zspd = new int[190];
        public sbyte[] gchr_stp_cnt = new sbyte[190];
        public short[] gchr_hp = new short[190];
        public sbyte[] gchr_spc_type = new sbyte[190];
        public int[] gchr_para1 = new int[190];
        public sbyte[] gchr_blend_add_cnt = new sbyte[190];
        public sbyte[] gchr_blend_add_num = new sbyte[190];
        /// <summary>
        /// The bup tables, and the face, mouth and tere tables below, each have three entries.
        /// </summary>
        public short[] bupNum = new short[3];
        public short[] bupPosX = new short[3];
        public short[] bupPosY = new short[3];
        public sbyte[] bupOldNum = new sbyte[3];
        public sbyte[] bupImg = new sbyte[3];
        public short[] bupCnt = new short[3];
        public short[] bupChr = new short[3];

        public sbyte[] face_type = new sbyte[3];
        public sbyte[] mouth_type = new sbyte[3];
        public sbyte[] face_sub_type = new sbyte[3];
        public sbyte[] mouth_sub_type = new sbyte[3];
        public sbyte[] tere_type = new sbyte[3];
        public byte[] topChaWepTexNo = new byte[2];
        public byte[] topChaWep2TexNo = new byte[2];
        public byte[] topChaBodyTexNo = new byte[2];
        /// <summary>
        /// The worp_ tables, worp_x_ofs, worp_y_ofs and makWorpIdx all have 120 entries, so one
        /// index spans them.
        /// </summary>
        public sbyte[] worp_flg = new sbyte[120];
        public short[] worp_x = new short[120];
        public short[] worp_y = new short[120];
        public int[] worp_atr_size_x = new int[120];
        public int[] worp_atr_size_y = new int[120];
        public sbyte[] worp_image_num = new sbyte[120];
        public sbyte[] worp_muki = new sbyte[120];
        public sbyte[] worp_height = new sbyte[120];
        public sbyte[] worp_para_cnt = new sbyte[120];

        /// <summary>
        /// Each warp's int parameter row is null until assigned, and worp_para_cnt is sbyte.
        /// </summary>
        public int[][] worp_para = new int[120][];
        public sbyte[] worp_map_name = new sbyte[120];
        public sbyte[] worp_bit_num = new sbyte[120];
        public int[] worp_target_atr_size_x = new int[120];
        public int[] worp_target_atr_size_y = new int[120];
        public bool[] kibako_open_chr_flg = new bool[4];
        public sbyte[] btl_req_wait_time = new sbyte[12];
        public sbyte[] stan_chk_flg = new sbyte[12];
        public int[] disp_pri_tbl = new int[12];
        public bool[] btl_req_wait_time_chk = new bool[12];
        public short[] center_trans_idx_keep = new short[13];
        /// <summary>
        /// menu_title starts as an empty string rather than null.
        /// </summary>
        public string menu_title = "";
        /// <summary>
        /// The fairy position, narabi, muki and rotation tables have three entries. fairy_vec_log,
        /// fairy_vec_dis, fairy_log_x and fairy_log_y have four.
        /// </summary>
        public short[] fairy_x = new short[3];
        public short[] fairy_y = new short[3];
        public short[] fairy_obj_x = new short[3];
        public short[] fairy_obj_y = new short[3];
        public short[] fairy_narabi = new short[3];
        public sbyte[] fairy_muki = new sbyte[3];
        public sbyte[] fairy_vec_log = new sbyte[4];
        public int[] fairy_vec_dis = new int[4];
        public sbyte[] fairy_disp_muki = new sbyte[3];
        public sbyte[] fairy_rot_cnt = new sbyte[3];
        public int[] fairy_log_x = new int[4];
        public int[] fairy_log_y = new int[4];

        /// <summary>
        /// The mak tables size their index lists to match other groups: 190 for gchr_ slots and 120
        /// for worp_ slots. makMedalIdx is a one-element array.
        /// </summary>
        public int[] makFlgIdx = new int[190];
        public int[] makWorpIdx = new int[120];
        public int[] makMstIdx = new int[10];
        public int[] makObjIdx = new int[60];
        public int[] makMedalIdx = new int[1];
        public int[] makParDat = new int[64];
        /// <summary>
        /// This is 280000 sbyte entries, zero-filled at construction, with each entry limited to
        /// -128 to 127.
        /// </summary>
        public sbyte[] scr_data = new sbyte[280000];
        public int[] scr_label = new int[200];
        /// <summary>
        /// scr_hensu, mem_hensu, mem_hensu_q and mem_hensu_btl share a length of 6000 shorts, which
        /// is 12000 bytes each.
        /// </summary>
        public short[] scr_hensu = new short[6000];
        public short[] mem_hensu = new short[6000];
        
        //UDPのクエリの場合はここが初期化されている事もあったため、条件つきでQ専用のをもつ
        public short[] mem_hensu_q = new short[6000];
        
        //戦闘開始時と戦闘ここお知後はQ用のみ使う
        public short[] mem_hensu_btl = new short[6000];
        
        //マップがロードされてから使用していく変数。セーブされるが、消えるときは消える
        public sbyte[] scr_flg = new sbyte[7000];
        /// <summary>
        /// scr_flg, mem_flg, mem_flg_q and mem_flg_btl share a length of 7000 sbyte entries.
        /// </summary>
        public sbyte[] mem_flg = new sbyte[7000];
        
        //UDPのクエリの場合はここが初期化されている事もあったためQ専用をもつ
        public sbyte[] mem_flg_q = new sbyte[7000];
        
        //戦闘開始時と戦闘ここお知後はQ用のみ使う
        public sbyte[] mem_flg_btl = new sbyte[7000];
        
        /// <summary>
        /// scr_msg, bk_scr_msg, bk_a_msg and scr_msg_cnt have four entries. The string arrays start
        /// with null entries.
        /// </summary>
        public string[] scr_msg = new string[4];
        public string[] bk_scr_msg = new string[4];
        public string[] bk_a_msg = new string[4];
        public int[] ret_idx = new int[8];
        /// <summary>
        /// The four short rows are null until assigned.
        /// </summary>
        public short[][] uin_posi = new short[4][];
        public string[] rnd_msg_tmp = new string[4];

        public short[] tefe_lock_tbl = new short[200];

        /// <summary>
        /// top_msg_tbl and top_msg both have 30 entries, so one index reaches a short row and its
        /// string. The rows and strings start null.
        /// </summary>
        public short[][] top_msg_tbl = new short[30][];
        public string[] top_msg = new string[30];
        
        /// <summary>
        /// The world_obj_ tables have 20 entries. The three byte tables hold only 0 to 255.
        /// </summary>
        public short[] world_obj_time = new short[20];
        public byte[] world_obj_idx = new byte[20];
        public byte[] world_obj_ani_time = new byte[20];
        public byte[] world_obj_ani_idx = new byte[20];

        /// <summary>
        /// The msg_if_jmp_ tables are parallel two-entry tables, and msg_num has 20.
        /// </summary>
        public int[] msg_num = new int[20];
        public int[] msg_if_jmp_map = new int[2];
        public int[] msg_if_jmp_lavel = new int[2];
        public int[] msg_if_jmp_x = new int[2];
        public int[] msg_if_jmp_y = new int[2];
        public int[] msg_if_jmp_muki = new int[2];
        public short[] msg_if_jmp_lavel_adr = new short[2];
        public int[] scr_msg_cnt = new int[4];
        /// <summary>
        /// code_put_work and code_put_work_str are parallel 10-entry tables, one int and one string
        /// per index.
        /// </summary>
        public int[] code_put_work = new int[10];
        public string[] code_put_work_str = new string[10];
        public string[] menu_one_page_data = new string[450];
        public sbyte[] area_emy_idx_tbl = new sbyte[9];
        /// <summary>
        /// All five StringBuilders exist from construction, so Append works at once. Clear empties
        /// one without allocating a new builder.
        /// </summary>
        public System.Text.StringBuilder[] a_msg = new System.Text.StringBuilder[]{ new System.Text.StringBuilder(), new System.Text.StringBuilder(), new System.Text.StringBuilder(), new System.Text.StringBuilder(), new System.Text.StringBuilder()};
        public sbyte[] opt_sound_chg_flg = new sbyte[3];

        /// <summary>
        /// The map_top_obj_ tables share 400 entries. map_top_obj_use is sbyte, while positions,
        /// speeds and times are int.
        /// </summary>
        public sbyte[] map_top_obj_use = new sbyte[400];
        public int[] map_top_obj_x = new int[400];
        public int[] map_top_obj_y = new int[400];
        public int[] map_top_obj_ptn = new int[400];
        public int[] map_top_obj_spdx = new int[400];
        public int[] map_top_obj_spdy = new int[400];
        public int[] map_top_obj_time = new int[400];
        public short[] map_top_obj_alpha = new short[400];
        public short[] map_top_obj_work = new short[400];
        public int[] kakoi_num = new int[5];
        
        /// <summary>
        /// The kotei_flo_ tables are five parallel 16-entry short tables.
        /// </summary>
        public short[] kotei_flo_num = new short[16];
        public short[] kotei_flo_x = new short[16];
        public short[] kotei_flo_y = new short[16];
        public short[] kotei_flo_sx = new short[16];
        public short[] kotei_flo_sy = new short[16];
        
        /// <summary>
        /// The top_draw_ tables are parallel two-entry tables.
        /// </summary>
        public int[] top_draw_idx = new int[2];
        public int[] top_draw_x = new int[2];
        public int[] top_draw_y = new int[2];
        public short[] top_draw_pat = new short[2];
        public int[] top_draw_alpha = new int[2];
        public int[] top_draw_rgb_alpha = new int[2];
        public int[] top_draw_kage = new int[2];
        public short[] top_draw_mode = new short[2];
        public short[] top_draw_img_mode = new short[2];
        /// <summary>
        /// kakin_hensuD, kakin_hensuD2 and kakin_hensuD3 have 100 short entries, and kakin_hensu
        /// has 20.
        /// </summary>
        public short[] kakin_hensuD = new short[100];
        public short[] kakin_hensuD2 = new short[100];
        public short[] keep_msg_game = new short[3];
        public int[,] eat_keep_data = new int[4,2]; // 食べ物自動使用用
        /// <summary>
        /// que_keep_data has the same [4,2] shape as eat_keep_data.
        /// </summary>
        public int[,] que_keep_data = new int[4,2];
        public short[] custom_idx_list = new short[5];
        public short[] slot_param_mode = new short[4];
        public short[] slot_param_lv = new short[4];
        public short[] kakin_hensu = new short[20];
        public int[] custom_exp_list = new int[150];
        public short[] tbox_wep_param = new short[10];
        public int[] efe_pos = new int[3];
        public int[] zoom_ofs = new int[2];
        public bool[] push_button_mode = new bool[5]; //長押し対応ボタン(maxpl用)
        public short[] mst_no_keep_tbl = new short[4];
        public short[] skill_gousei = new short[2];
        public short[] generate_data = new short[21]; //防具生成処理用ワーク(maxpl用)
        public short[] kakin_hensuD3 = new short[100];
        /// <summary>
        /// renzoku_wep_rare_save, renzoku_wep_idx_save and the two [11,20] tables below have 11
        /// rows, as does gatya_icon_show_flg.
        /// </summary>
        public short[] renzoku_wep_rare_save = new short[11]; //出た武器のレア度保存域(maxpl用)
        public int[] renzoku_wep_idx_save = new int[11]; //出た武器のindex保存域(maxpl用)
        public short[,] renzoku_item_no_save = new short[11,20]; //出たアイテムの番号保存域(maxpl用)
        public short[,] renzoku_item_num_save = new short[11,20]; //出たアイテムの個数保存域(maxpl用)
        /// <summary>
        /// ticket_hensuD1, ticket_hensu and ticket_hensuD2 are sbyte tables of 20 entries.
        /// </summary>
        public sbyte[] ticket_hensuD1 = new sbyte[20];
        public sbyte[] ticket_hensu = new sbyte[20];
        public string gatya_nakama_str = ""; //ﾓﾝｽﾀｰ登場時のｼﾝﾎﾞﾙ表示用ｶﾞﾁｬの名前が入る。
        public bool[] gatya_icon_show_flg = new bool[11]; //ﾓﾝｽﾀｰ登場時のｼﾝﾎﾞﾙ表示用ｶﾞﾁｬの表示状況。
        public short[] zukan_emy_skill = new short[9];
        public sbyte[] ticket_hensuD2 = new sbyte[20];
        /// <summary>
        /// map_data, map_data_put, map_atr_cnt and map_dat_height allocate only their 256 outer
        /// entries. Each row is null until assigned.
        /// </summary>
        public int[][] map_data = new int[256][];
        public int[][] map_data_put = new int[256][];
        public sbyte[][] map_atr_cnt = new sbyte[256][]; //1回測定したら時間を見て再度使うか決める為
        public sbyte[][] map_dat_height = new sbyte[256][];
        /// <summary>
        /// ply_pos_buf and bk_ply_pos_buf have 12 null short rows until assigned.
        /// </summary>
        public short[][] ply_pos_buf = new short[12][];
        public short[][] bk_ply_pos_buf = new short[12][];
        public short[] ply_sub_jmp_pos = new short[6];
        /// <summary>
        /// These continue the 190-entry gchr_ tables, with speeds stored as int.
        /// </summary>
        public int[] gchr_spd_x = new int[190];
        public int[] gchr_spd_y = new int[190];
        public short[] gchr_stat_idx = new short[190];
        public short[] gchr_dmg = new short[190];
        /// <summary>
        /// This is a short table, so an accumulated value cannot exceed 32767.
        /// </summary>
        public short[] gchr_dam_acm = new short[190]; //ダメージの累計値
        public short[] gchr_str = new short[190];
        public short[] gchr_def = new short[190];
        public short[] gchr_change = new short[190];
        public short[] gchr_wait_cnt = new short[190];
        public short[] mst_mov_par1 = new short[190];
        public short[] mst_mov_par2 = new short[190];
        public short[] gchr_think_val = new short[190];
        public sbyte[] gchr_bur_chr = new sbyte[190];
        public sbyte[] gchr_talk_flg = new sbyte[190];
        public sbyte[] gchr_spc = new sbyte[190];
        public sbyte[] gchr_alpha = new sbyte[190];
        public sbyte[] gchr_think_dat = new sbyte[190];
        public sbyte[] gchr_dam_cnt = new sbyte[190];
        public sbyte[] gchr_mtk_cnt = new sbyte[190];
        public sbyte[] gchr_atk_cnt = new sbyte[190];
        public sbyte[] gchr_out_cnt = new sbyte[190];
        public sbyte[] gchr_dam_sub = new sbyte[190];
        public sbyte[] gchr_weight = new sbyte[190];
        public sbyte[] gchr_dam_atb = new sbyte[190];
        public sbyte[] mst_nxt_stp = new sbyte[190];
        public sbyte[] mst_mov_typ = new sbyte[190];
        public sbyte[] mst_mov_tim = new sbyte[190];
        public sbyte[] gchr_rot_cnt = new sbyte[190];
        /// <summary>
        /// Each of the 190 height rows is null until assigned.
        /// </summary>
        public sbyte[][] gchr_height = new sbyte[190][];
        /// <summary>
        /// The ply_fmov_ tables are two-entry tables, with positions and speeds stored as int.
        /// </summary>
        public int[] ply_fmov_x = new int[2];
        public int[] ply_fmov_y = new int[2];
        public int[] ply_fmov_spd = new int[2];
        public int[] ply_fmov_spd_x = new int[2];
        public int[] ply_fmov_spd_y = new int[2];
        public sbyte[] ply_fmov_muki = new sbyte[2];
        public long[] suberi_key = new long[2]; // 引っかかっている時に滑り出や躓き状態になっている場合は入力を無効に(maxpl用)
        public long[] chr_ptn_lock = new long[2];
        public short[] chr_ptn_lock_wait = new short[2];
        public short[] ply_spd_chg = new short[2];
        public short[] ply_dam = new short[2];
        /// <summary>
        /// These add more two-entry v2_ scroll tables, so an index across them must be 0 or 1.
        /// </summary>
        public int[] v2_scr_now_x = new int[2];
        public int[] v2_scr_now_y = new int[2];
        public int[] v2_add_scr_x = new int[2];
        public int[] v2_add_scr_y = new int[2];
        public int[] v2_old_scr_x = new int[2];
        public int[] v2_old_scr_y = new int[2];

        public int[] worp_x_ofs = new int[120];
        public int[] worp_y_ofs = new int[120];
        /// <summary>
        /// lift_chr_num and lift_chr_flg are parallel 10-entry int tables.
        /// </summary>
        public int[] lift_chr_num = new int[10];
        public int[] lift_chr_flg = new int[10];
        /// <summary>
        /// The gchr_up_disp_ tables are seven parallel eight-entry short tables.
        /// </summary>
        public short[] gchr_up_disp_img = new short[8];
        public short[] gchr_up_disp_pat = new short[8];
        public short[] gchr_up_disp_x = new short[8];
        public short[] gchr_up_disp_y = new short[8];
        public short[] gchr_up_disp_pri = new short[8];
        public short[] gchr_up_disp_alp = new short[8];
        public short[] gchr_up_disp_zom = new short[8];
        public short[] throw_chk_pos = new short[2];
        public short[] ply_efe_zan_x = new short[2];
        public short[] ply_efe_zan_y = new short[2];
        public sbyte[] ply_efe_zan_vec = new sbyte[2];
        /// <summary>
        /// The ply_rec_ and ply_fsh_ tables have two entries. The counters are sbyte.
        /// </summary>
        public short[] ply_rec_hp = new short[2];
        public short[] ply_rec_mp = new short[2];
        public short[] ply_rec_hpDec = new short[2];
        public short[] ply_rec_mpDec = new short[2];
        public sbyte[] ply_rec_hpCnt = new sbyte[2];
        public sbyte[] ply_rec_mpCnt = new sbyte[2];
        public sbyte[] ply_fsh_hpCnt = new sbyte[2];
        public sbyte[] ply_fsh_mpCnt = new sbyte[2];
        public short[] chr_eve_pos_fall_x = new short[2];
        public short[] chr_eve_pos_fall_y = new short[2];
        public short[] ply_act_mov_pos = new short[6];
        public short[] ply_act_mov_sub = new short[6];
        public int[] oldMapX = new int[2];
        public int[] oldMapY = new int[2];

        /// <summary>
        /// mst_eve_thk, mst_eve_num and mst_eve_pat share 20 entries. The brk_ tables share 10.
        /// </summary>
        public sbyte[] mst_eve_thk = new sbyte[20];
        public int[] mst_eve_num = new int[20];
        public int[] mst_eve_pat = new int[20];
        public sbyte[] brk_hit_atr = new sbyte[10];
        public sbyte[] brk_hit_cnt = new sbyte[10];
        public short[] brk_chr_x = new short[10];
        public short[] brk_chr_y = new short[10];
        public sbyte[] ply_slw_efe_cnt = new sbyte[2];
        public int[] ply_slw_cnt = new int[2];

        public short[] ply_rep_pos_flg = new short[2];
        
        /// <summary>
        /// atrWlk, atrWlkCnt and chgWlk are parallel 1500-entry short tables.
        /// </summary>
        public short[] atrWlk = new short[1500];
        public short[] atrWlkCnt = new short[1500];
        public short[] chgWlk = new short[1500];
        public int[] draw_chr_line_fall = new int[2]; // セリフ表示
        /// <summary>
        /// These join draw_chr_line_fall as parallel two-entry int tables.
        /// </summary>
        public int[] draw_chr_zoom_fall = new int[2];
        public int[] draw_chr_zoom_idx_fall = new int[2];
        public int[] draw_fall_line_fall = new int[2];
    }
}
