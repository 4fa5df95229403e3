public partial class gameSystem
{
	// Key numbers. KEY_DIR_n is touch key 14 + n (sc_key_tbl[n] == 1L << (14 + n)); the window
	// sheet in window_draw runs 12 TL, 13 T, 14 TR, 15 L, 16 R, 17 BL, 18 B, 19 BR (mode 28) and
	// 20 .. 27 (mode 2048) in the same order.
	public const int KEY_DIR_SC_UP = 12;		// CSteamBridge.EButton.Home; btl_chr_stat_counter[12]
	public const int KEY_DIR_SC_DN = 13;		// paint_sub case 12 -> field phase 13
	public const int KEY_DIR_1 = 15;		// nibble mask: (wait & 15) << 4 | chr & 15
	public const int KEY_DIR_2 = 16;		// move_pos_x[16]; colour byte shift << 16
	public const int KEY_DIR_3 = 17;
	public const int KEY_DIR_4 = 18;		// help menu phases 14/18
	public const int KEY_DIR_5 = 19;		// option menu phases 17/19
	public const int KEY_DIR_6 = 20;		// wk_move_efe_para[20]; boot gamMod case 20
	public const int KEY_DIR_7 = 21;		// load menu phases 20/21
	public const int KEY_DIR_8 = 22;		// page_window_draw(.., 22, 36, ..)
	public const int KEY_DIR_9 = 23;
	public const int KEY_DIR_10 = 24;		// alpha byte shift << 24
	public const int KEY_DIR_11 = 25;		// save menu phases 24/25; sys_save[25] = scr_flg[140]
	public const int KEY_DIR_12 = 26;
	public const int KEY_DIR_13 = 27;
	public const int KEY_DIR_14 = 28;		// sys_save[28] > 1 with sys_save[51] (auto walk)
	public const int KEY_DIR_15 = 29;		// _KEY_DIR_15 is a bit of the 566231040 mask
	public const int KEY_DIR_16 = 30;		// top_msg_tbl[30]
	public const int KEY_DIR_17 = 31;		// sys_save[31]: cursor highlight on
	public const int KEY_DIR_18 = 32;		// window_draw(app, 0, 0, 960, 640, 32, ..)
	public const int KEY_DIR_19 = 33;
	public const int KEY_DIR_20 = 34;		// battle phase 34
	public const int KEY_DIR_21 = 35;		// sys_key_req(key, x - 35, y - 35, 70, 70, ..)
	public const int KEY_DIR_22 = 36;
	public const int KEY_DIR_23 = 37;		// scr_flg[37]: ride (2 = air ship, scr_flg_set case 62)
	public const int KEY_DIR_24 = 38;
	public const int KEY_DIR_25 = 39;		// game over phases 38/39; ride 1 facing scr_flg[39]
	public const int KEY_DIR_26 = 40;		// world map phase 40; window corners wh - 40
	public const int KEY_DIR_27 = 41;		// world map phases 40/41
	public const int KEY_DIR_28 = 42;
	public const int KEY_DIR_29 = 43;		// prologue phases 42/43
	public const int KEY_DIR_30 = 44;		// credits: phase 50 -> 44
	public const int KEY_DIR_31 = 45;		// image 45 holds sys02_ptn
	public const int KEY_DIR_MENU = 46;		// scr_flg 41..46 / 47..52 party blocks; st_bup02 image
	public const int KEY_DIR_ASTER = 47;		// scr_flg[47 + i], i < 6, follows the 41..46 block
	public const int KEY_DIR_SHARP = 48;		// '0': depth >= 48 && depth <= 57
	public const int KEY_DIR_ANA_ALL = 50;		// scr_stop[50]
	public const int KEY_DIR_ANA_ALL2 = 51;		// sys_save[51] beside sys_save[28] (auto walk)
	public const int KEY_DIR_ANA_ALL3 = 52;		// kind_limit 26, 52, 67: two alphabets
	public const int KEY_DIR_ANA_ALL4 = 53;		// third volume key after 51, 52
	public const int KEY_SENSOR_INIT = 54;		// scr_flg_set case 54: ride 1 (world_flg_ride_map_set 1)
	public const int KEY_DIR_ALL = 55;		// reset list 54, 55, 56, 62..; sync_time 55
	public const int KEY_DIR_MAX = 56;		// map layer image 56; window x 56 + 848 + 56 = 960
	public const int KEY_DIR_MOVE = 57;		// image 57 freed with the field images
	public const int USER_KEY_BUTTON_MAX = 64;	// right direction bit (1 up, 8 down, 64, 128 left)
	public const int KEY_ALL_WORK_IDX = 120;	// worp_para[120]
	public const int DEF_KEY_MOVE = 201;		// 1 | 8 | 64 | 128
	public const int SYS_KEY_BUTTON_ON = 256;	// map_emy_data[256]
	public const int SYS_KEY_BUTTON_OFF = 512;	// status bit 512 <-> flg3 0x1000 (status 9)
	public const int SYS_KEY_BUTTON_MOVE_END = 1024;	// status bit 1024 <-> flg3 0x2000 (status 10)
	public const int KEY_MANUVA = 100;		// percent, as the other boosts of btl_info

	// Key bits: _KEY_DIR_x == 1L << KEY_DIR_x.
	public const long _KEY_DIR_SOFT1 = 256L;	// joyTrg & 1280 (select or back)
	public const long _KEY_DIR_SELECT = 1024L;	// _KEY_DIR_SELECT + 0x80 + 0x40 + 0x08 + 0x01 == 1225
	// The page keys: the shop tests joyTrg & 524288 and & 1048576 beside soft keys 104 and 105, where
	// gameSystem.20.cs and .40.cs test these names beside the same soft keys.
	public const long _KEY_DIR_SC_UP = 1L << 19;
	public const long _KEY_DIR_SC_DN = 1L << 20;
	public const long _KEY_DIR_0 = 1L << 14;
	public const long _KEY_DIR_1 = 1L << KEY_DIR_1;
	public const long _KEY_DIR_2 = 1L << KEY_DIR_2;
	public const long _KEY_DIR_3 = 1L << KEY_DIR_3;
	public const long _KEY_DIR_4 = 1L << KEY_DIR_4;
	public const long _KEY_DIR_5 = 1L << KEY_DIR_5;
	public const long _KEY_DIR_6 = 1L << KEY_DIR_6;
	public const long _KEY_DIR_7 = 1L << KEY_DIR_7;
	public const long _KEY_DIR_8 = 1L << KEY_DIR_8;
	public const long _KEY_DIR_9 = 1L << KEY_DIR_9;
	public const long _KEY_DIR_14 = 1L << KEY_DIR_14;
	public const long _KEY_DIR_15 = 1L << KEY_DIR_15;
	public const long _KEY_DIR_17 = 1L << KEY_DIR_17;
	public const long _KEY_DIR_20 = 1L << KEY_DIR_20;
	public const long _KEY_DIR_21 = 1L << KEY_DIR_21;
	public const long _KEY_DIR_22 = 1L << KEY_DIR_22;
	public const long _KEY_DIR_23 = 1L << KEY_DIR_23;
	public const long _KEY_DIR_24 = 1L << KEY_DIR_24;
	public const long _KEY_DIR_25 = 1L << KEY_DIR_25;
	public const long _KEY_DIR_MENU = 1L << KEY_DIR_MENU;
	public const long _KEY_DIR_ANA_ALL2 = 1L << KEY_DIR_ANA_ALL2;
	public const long _KEY_DIR_ANA_ALL3 = 1L << KEY_DIR_ANA_ALL3;
	public const long _KEY_DIR_ANA_ALL4 = 1L << KEY_DIR_ANA_ALL4;
	public const long _KEY_DIR_NUM = 16760832L;	// keys 14 .. 23, the ten top menu entries

	// Battle command and request kinds.
	public enum COM_COM
	{
		PLAYER = 1,		// attack: combo hits need btl_com_dat == 1
		PLAYER_SKILL = 2,	// btl_com_dat_get gives 2 or 9
		PLAYER_MAGIC = 9,
	}

	public enum COM_ACT
	{
		SKILL = 1,		// main_koudou_data[0, 1] == 1 with the skill in column 3
	}

	public enum REQUEST_TARGET
	{
		ANIME = 2,		// the normal attack: type 2 turned into a heal sets nor_atk_heel_flg (btl_dam)
		DRAIN = 8,		// type 8 leaves 1 HP, as the drain does
	}

	public enum SYS_FLAG_FLG
	{
		// "not living": btl_chr_hp <= 0 || (btl_chr_flg & 16777216) (btl_sub), as in btl_tuigeki_chk.
		BF_WEAK_ATTACK_HIT = 0x1000000,
		// 536879104 (0x20002000) clears both guard bits at once in gameSystem.53.cs, as this pair
		// does at the end of a turn; 0x20000000 guards against attacks and 0x2000 against skills.
		HIT_GUARD = 0x20000000,
		HIT_CHK = 0x2000,
		// btl_chr_flg2: the joint-attack bit that btl_sub sets (0x00080000) and that the turn end
		// clears together with renkei_atk_chr_idx.
		NAKAMA_KAIGETU = 0x80000,
		// Nothing sets these by name or by a literal that matches their use: each takes a bit that
		// no other code uses on its flag word, so its test stays false.
		HIT_FRONT = 0x2,
		BF_NOT_ANIME_CHG = 0x4,
		BF_DOUBLE_ATTACK_REQ = 0x40,
		LAST_TAG_SET = 0x10,
	}
}
