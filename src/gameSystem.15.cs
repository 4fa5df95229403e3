/*
 * Renders the script message window, the speaker name plate and the choice rows, and handles
 * script writes to flags and variables, including trophy unlock checks. Each frame, scr_msg_draw
 * lays out the box by message mode, reveals text character by character from scr_msg_put_cnt, and
 * counts down scr_msg_draw_chk to commit the finished text to history. Writes go through
 * scr_flg_set and scr_hensu_set, which gate protected ranges and run trophy lookups before any
 * side effects. initTrophyTblUnlock must run before those lookups, because the per-kind checks
 * scan only the index lists and counters it fills. Trophies are recorded in scr_flg from slot 6900
 * onward, so each trophy is requested once.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Indices into trophyTbl whose check kind is 0, filled by initTrophyTblUnlock; only the first
	/// cntTrophyTblIdxScrFlag entries are valid.
	/// </summary>
	private int[] trophyTblIdxScrFlag;

	/// <summary>
	/// Indices into trophyTbl whose check kind is 1, valid up to cntTrophyTblIdxScrHensu.
	/// </summary>
	private int[] trophyTblIdxScrHensu;

	/// <summary>
	/// Indices into trophyTbl whose check kind is 2, valid up to cntTrophyTblIdxPrize.
	/// </summary>
	private int[] trophyTblIdxPrize;



	/// <summary>
	/// Quest titles indexed by quest number minus one, which scr_msg_draw reads as scr_hensu[249] -
	/// 1.
	/// </summary>
	private string[] quest_name_tbl = new string[156]
	{
		GTEXT.TEXT.no1,
		GTEXT.TEXT.no2,
		GTEXT.TEXT.no3,
		GTEXT.TEXT.no4,
		GTEXT.TEXT.no5,
		GTEXT.TEXT.no6,
		GTEXT.TEXT.no7,
		GTEXT.TEXT.no8,
		GTEXT.TEXT.no9,
		GTEXT.TEXT.no10,
		GTEXT.TEXT.no11,
		GTEXT.TEXT.no12,
		GTEXT.TEXT.no13,
		GTEXT.TEXT.no14,
		GTEXT.TEXT.no15,
		GTEXT.TEXT.no16,
		GTEXT.TEXT.no17,
		GTEXT.TEXT.no18,
		GTEXT.TEXT.no19,
		GTEXT.TEXT.no20,
		GTEXT.TEXT.no21,
		GTEXT.TEXT.no22,
		GTEXT.TEXT.no23,
		GTEXT.TEXT.no24,
		GTEXT.TEXT.no25,
		GTEXT.TEXT.no26,
		GTEXT.TEXT.no27,
		GTEXT.TEXT.no28,
		GTEXT.TEXT.no29,
		GTEXT.TEXT.no30,
		GTEXT.TEXT.no31,
		GTEXT.TEXT.no32,
		GTEXT.TEXT.no33,
		GTEXT.TEXT.no34,
		GTEXT.TEXT.no35,
		GTEXT.TEXT.no36,
		GTEXT.TEXT.no37,
		GTEXT.TEXT.no38,
		GTEXT.TEXT.no39,
		GTEXT.TEXT.no40,
		GTEXT.TEXT.no41,
		GTEXT.TEXT.no42,
		GTEXT.TEXT.no43,
		GTEXT.TEXT.no44,
		GTEXT.TEXT.no45,
		GTEXT.TEXT.no46,
		GTEXT.TEXT.no47,
		GTEXT.TEXT.no48,
		GTEXT.TEXT.no49,
		GTEXT.TEXT.no50,
		GTEXT.TEXT.no51,
		GTEXT.TEXT.no52,
		GTEXT.TEXT.no53,
		GTEXT.TEXT.no54,
		GTEXT.TEXT.no55,
		GTEXT.TEXT.no56,
		GTEXT.TEXT.no57,
		GTEXT.TEXT.no58,
		GTEXT.TEXT.no59,
		GTEXT.TEXT.no60,
		GTEXT.TEXT.no61,
		GTEXT.TEXT.no62,
		GTEXT.TEXT.no63,
		GTEXT.TEXT.no64,
		GTEXT.TEXT.no65,
		GTEXT.TEXT.no66,
		GTEXT.TEXT.no67,
		GTEXT.TEXT.no68,
		GTEXT.TEXT.no69,
		GTEXT.TEXT.no70,
		GTEXT.TEXT.no71,
		GTEXT.TEXT.no72,
		GTEXT.TEXT.no73,
		GTEXT.TEXT.no74,
		GTEXT.TEXT.no75,
		GTEXT.TEXT.no76,
		GTEXT.TEXT.no77,
		GTEXT.TEXT.no78,
		GTEXT.TEXT.no79,
		GTEXT.TEXT.no80,
		GTEXT.TEXT.no81,
		GTEXT.TEXT.no82,
		GTEXT.TEXT.no83,
		GTEXT.TEXT.no84,
		GTEXT.TEXT.no85,
		GTEXT.TEXT.no86,
		GTEXT.TEXT.no87,
		GTEXT.TEXT.no88,
		GTEXT.TEXT.no89,
		GTEXT.TEXT.no90,
		GTEXT.TEXT.no91,
		GTEXT.TEXT.no92,
		GTEXT.TEXT.no93,
		GTEXT.TEXT.no94,
		GTEXT.TEXT.no95,
		GTEXT.TEXT.no96,
		GTEXT.TEXT.no97,
		GTEXT.TEXT.no98,
		GTEXT.TEXT.no99,
		GTEXT.TEXT.no100,
		GTEXT.TEXT.no101,
		GTEXT.TEXT.no102,
		GTEXT.TEXT.no103,
		GTEXT.TEXT.no104,
		GTEXT.TEXT.no105,
		GTEXT.TEXT.no106,
		GTEXT.TEXT.no107,
		GTEXT.TEXT.no108,
		GTEXT.TEXT.no109,
		GTEXT.TEXT.no110,
		GTEXT.TEXT.no111,
		GTEXT.TEXT.no112,
		GTEXT.TEXT.no113,
		GTEXT.TEXT.no114,
		GTEXT.TEXT.no115,
		GTEXT.TEXT.no116,
		GTEXT.TEXT.no117,
		GTEXT.TEXT.no118,
		GTEXT.TEXT.no119,
		GTEXT.TEXT.no120,
		GTEXT.TEXT.no121,
		GTEXT.TEXT.no122,
		GTEXT.TEXT.no123,
		GTEXT.TEXT.no124,
		GTEXT.TEXT.no125,
		GTEXT.TEXT.no126,
		GTEXT.TEXT.no127,
		GTEXT.TEXT.no128,
		GTEXT.TEXT.no129,
		GTEXT.TEXT.no130,
		GTEXT.TEXT.no131,
		GTEXT.TEXT.no132,
		GTEXT.TEXT.no133,
		GTEXT.TEXT.no134,
		GTEXT.TEXT.no135,
		GTEXT.TEXT.no136,
		GTEXT.TEXT.no137,
		GTEXT.TEXT.no138,
		GTEXT.TEXT.no139,
		GTEXT.TEXT.no140,
		GTEXT.TEXT.no141,
		GTEXT.TEXT.no142,
		GTEXT.TEXT.no143,
		GTEXT.TEXT.no144,
		GTEXT.TEXT.no145,
		GTEXT.TEXT.no146,
		GTEXT.TEXT.no147,
		GTEXT.TEXT.no148,
		GTEXT.TEXT.no149,
		GTEXT.TEXT.no150,
		GTEXT.TEXT.no151,
		GTEXT.TEXT.no152,
		GTEXT.TEXT.no153,
		GTEXT.TEXT.no154,
		GTEXT.TEXT.no155,
		GTEXT.TEXT.no156
	};

	/// <summary>
	/// Per-quest text rows, indexed the same way as quest_name_tbl; element 0 is passed through
	/// get_pname_chg and element 1 is drawn as is.
	/// </summary>
	private string[][] quest_setumei_tbl = new string[][]
	{
		new string[3] { GTEXT.TEXT.no157, GTEXT.TEXT.no158, GTEXT.TEXT.no159 },
		new string[3] { GTEXT.TEXT.no160, GTEXT.TEXT.no161, GTEXT.TEXT.no162 },
		new string[3] { GTEXT.TEXT.no163, GTEXT.TEXT.no164, GTEXT.TEXT.no165 },
		new string[3] { GTEXT.TEXT.no166, GTEXT.TEXT.no167, GTEXT.TEXT.no168 },
		new string[3] { GTEXT.TEXT.no169, GTEXT.TEXT.no170, GTEXT.TEXT.no171 },
		new string[3] { GTEXT.TEXT.no172, GTEXT.TEXT.no173, GTEXT.TEXT.no174 },
		new string[3] { GTEXT.TEXT.no175, GTEXT.TEXT.no176, GTEXT.TEXT.no177 },
		new string[3] { GTEXT.TEXT.no178, GTEXT.TEXT.no179, GTEXT.TEXT.no180 },
		new string[3] { GTEXT.TEXT.no181, GTEXT.TEXT.no182, GTEXT.TEXT.no183 },
		new string[3] { GTEXT.TEXT.no184, GTEXT.TEXT.no185, GTEXT.TEXT.no186 },
		new string[3] { GTEXT.TEXT.no187, GTEXT.TEXT.no188, GTEXT.TEXT.no189 },
		new string[3] { GTEXT.TEXT.no190, GTEXT.TEXT.no191, GTEXT.TEXT.no192 },
		new string[3] { GTEXT.TEXT.no193, GTEXT.TEXT.no194, GTEXT.TEXT.no195 },
		new string[3] { GTEXT.TEXT.no196, GTEXT.TEXT.no197, GTEXT.TEXT.no198 },
		new string[3] { GTEXT.TEXT.no199, GTEXT.TEXT.no200, GTEXT.TEXT.no201 },
		new string[3] { GTEXT.TEXT.no202, GTEXT.TEXT.no203, GTEXT.TEXT.no204 },
		new string[3] { GTEXT.TEXT.no205, GTEXT.TEXT.no206, GTEXT.TEXT.no207 },
		new string[3] { GTEXT.TEXT.no208, GTEXT.TEXT.no209, GTEXT.TEXT.no210 },
		new string[3] { GTEXT.TEXT.no211, GTEXT.TEXT.no212, GTEXT.TEXT.no213 },
		new string[3] { GTEXT.TEXT.no214, GTEXT.TEXT.no215, GTEXT.TEXT.no216 },
		new string[3] { GTEXT.TEXT.no217, GTEXT.TEXT.no218, GTEXT.TEXT.no219 },
		new string[3] { GTEXT.TEXT.no220, GTEXT.TEXT.no221, GTEXT.TEXT.no222 },
		new string[3] { GTEXT.TEXT.no223, GTEXT.TEXT.no224, GTEXT.TEXT.no225 },
		new string[3] { GTEXT.TEXT.no226, GTEXT.TEXT.no227, GTEXT.TEXT.no228 },
		new string[3] { GTEXT.TEXT.no229, GTEXT.TEXT.no230, GTEXT.TEXT.no231 },
		new string[3] { GTEXT.TEXT.no232, GTEXT.TEXT.no233, GTEXT.TEXT.no234 },
		new string[3] { GTEXT.TEXT.no235, GTEXT.TEXT.no236, GTEXT.TEXT.no237 },
		new string[3] { GTEXT.TEXT.no238, GTEXT.TEXT.no239, GTEXT.TEXT.no240 },
		new string[3] { GTEXT.TEXT.no241, GTEXT.TEXT.no242, GTEXT.TEXT.no243 },
		new string[3] { GTEXT.TEXT.no244, GTEXT.TEXT.no245, GTEXT.TEXT.no246 },
		new string[3] { GTEXT.TEXT.no247, GTEXT.TEXT.no248, GTEXT.TEXT.no249 },
		new string[3] { GTEXT.TEXT.no250, GTEXT.TEXT.no251, GTEXT.TEXT.no252 },
		new string[3] { GTEXT.TEXT.no253, GTEXT.TEXT.no254, GTEXT.TEXT.no255 },
		new string[3] { GTEXT.TEXT.no256, GTEXT.TEXT.no257, GTEXT.TEXT.no258 },
		new string[3] { GTEXT.TEXT.no259, GTEXT.TEXT.no260, GTEXT.TEXT.no261 },
		new string[3] { GTEXT.TEXT.no262, GTEXT.TEXT.no263, GTEXT.TEXT.no264 },
		new string[3] { GTEXT.TEXT.no265, GTEXT.TEXT.no266, GTEXT.TEXT.no267 },
		new string[3] { GTEXT.TEXT.no268, GTEXT.TEXT.no269, GTEXT.TEXT.no270 },
		new string[3] { GTEXT.TEXT.no271, GTEXT.TEXT.no272, GTEXT.TEXT.no273 },
		new string[3] { GTEXT.TEXT.no274, GTEXT.TEXT.no275, GTEXT.TEXT.no276 },
		new string[3] { GTEXT.TEXT.no277, GTEXT.TEXT.no278, GTEXT.TEXT.no279 },
		new string[3] { GTEXT.TEXT.no280, GTEXT.TEXT.no281, GTEXT.TEXT.no282 },
		new string[3] { GTEXT.TEXT.no283, GTEXT.TEXT.no284, GTEXT.TEXT.no285 },
		new string[3] { GTEXT.TEXT.no286, GTEXT.TEXT.no287, GTEXT.TEXT.no288 },
		new string[3] { GTEXT.TEXT.no289, GTEXT.TEXT.no290, GTEXT.TEXT.no291 },
		new string[3] { GTEXT.TEXT.no292, GTEXT.TEXT.no293, GTEXT.TEXT.no294 },
		new string[3] { GTEXT.TEXT.no295, GTEXT.TEXT.no296, GTEXT.TEXT.no297 },
		new string[3] { GTEXT.TEXT.no298, GTEXT.TEXT.no299, GTEXT.TEXT.no300 },
		new string[3] { GTEXT.TEXT.no301, GTEXT.TEXT.no302, GTEXT.TEXT.no303 },
		new string[3] { GTEXT.TEXT.no304, GTEXT.TEXT.no305, GTEXT.TEXT.no306 },
		new string[3] { GTEXT.TEXT.no307, GTEXT.TEXT.no308, GTEXT.TEXT.no309 },
		new string[3] { GTEXT.TEXT.no310, GTEXT.TEXT.no311, GTEXT.TEXT.no312 },
		new string[3] { GTEXT.TEXT.no313, GTEXT.TEXT.no314, GTEXT.TEXT.no315 },
		new string[3] { GTEXT.TEXT.no316, GTEXT.TEXT.no317, GTEXT.TEXT.no318 },
		new string[3] { GTEXT.TEXT.no319, GTEXT.TEXT.no320, GTEXT.TEXT.no321 },
		new string[3] { GTEXT.TEXT.no322, GTEXT.TEXT.no323, GTEXT.TEXT.no324 },
		new string[3] { GTEXT.TEXT.no325, GTEXT.TEXT.no326, GTEXT.TEXT.no327 },
		new string[3] { GTEXT.TEXT.no328, GTEXT.TEXT.no329, GTEXT.TEXT.no330 },
		new string[3] { GTEXT.TEXT.no331, GTEXT.TEXT.no332, GTEXT.TEXT.no333 },
		new string[3] { GTEXT.TEXT.no334, GTEXT.TEXT.no335, GTEXT.TEXT.no336 },
		new string[3] { GTEXT.TEXT.no337, GTEXT.TEXT.no338, GTEXT.TEXT.no339 },
		new string[3] { GTEXT.TEXT.no340, GTEXT.TEXT.no341, GTEXT.TEXT.no342 },
		new string[3] { GTEXT.TEXT.no343, GTEXT.TEXT.no344, GTEXT.TEXT.no345 },
		new string[3] { GTEXT.TEXT.no346, GTEXT.TEXT.no347, GTEXT.TEXT.no348 },
		new string[3] { GTEXT.TEXT.no349, GTEXT.TEXT.no350, GTEXT.TEXT.no351 },
		new string[3] { GTEXT.TEXT.no352, GTEXT.TEXT.no353, GTEXT.TEXT.no354 },
		new string[3] { GTEXT.TEXT.no355, GTEXT.TEXT.no356, GTEXT.TEXT.no357 },
		new string[3] { GTEXT.TEXT.no358, GTEXT.TEXT.no359, GTEXT.TEXT.no360 },
		new string[3] { GTEXT.TEXT.no361, GTEXT.TEXT.no362, GTEXT.TEXT.no363 },
		new string[3] { GTEXT.TEXT.no364, GTEXT.TEXT.no365, GTEXT.TEXT.no366 },
		new string[3] { GTEXT.TEXT.no367, GTEXT.TEXT.no368, GTEXT.TEXT.no369 },
		new string[3] { GTEXT.TEXT.no370, GTEXT.TEXT.no371, GTEXT.TEXT.no372 },
		new string[3] { GTEXT.TEXT.no373, GTEXT.TEXT.no374, GTEXT.TEXT.no375 },
		new string[3] { GTEXT.TEXT.no376, GTEXT.TEXT.no377, GTEXT.TEXT.no378 },
		new string[3] { GTEXT.TEXT.no379, GTEXT.TEXT.no380, GTEXT.TEXT.no381 },
		new string[3] { GTEXT.TEXT.no382, GTEXT.TEXT.no383, GTEXT.TEXT.no384 },
		new string[3] { GTEXT.TEXT.no385, GTEXT.TEXT.no386, GTEXT.TEXT.no387 },
		new string[3] { GTEXT.TEXT.no388, GTEXT.TEXT.no389, GTEXT.TEXT.no390 },
		new string[3] { GTEXT.TEXT.no391, GTEXT.TEXT.no392, GTEXT.TEXT.no393 },
		new string[3] { GTEXT.TEXT.no394, GTEXT.TEXT.no395, GTEXT.TEXT.no396 },
		new string[3] { GTEXT.TEXT.no397, GTEXT.TEXT.no398, GTEXT.TEXT.no399 },
		new string[3] { GTEXT.TEXT.no400, GTEXT.TEXT.no401, GTEXT.TEXT.no402 },
		new string[3] { GTEXT.TEXT.no403, GTEXT.TEXT.no404, GTEXT.TEXT.no405 },
		new string[3] { GTEXT.TEXT.no406, GTEXT.TEXT.no407, GTEXT.TEXT.no408 },
		new string[3] { GTEXT.TEXT.no409, GTEXT.TEXT.no410, GTEXT.TEXT.no411 },
		new string[3] { GTEXT.TEXT.no412, GTEXT.TEXT.no413, GTEXT.TEXT.no414 },
		new string[3] { GTEXT.TEXT.no415, GTEXT.TEXT.no416, GTEXT.TEXT.no417 },
		new string[3] { GTEXT.TEXT.no418, GTEXT.TEXT.no419, GTEXT.TEXT.no420 },
		new string[3] { GTEXT.TEXT.no421, GTEXT.TEXT.no422, GTEXT.TEXT.no423 },
		new string[3] { GTEXT.TEXT.no424, GTEXT.TEXT.no425, GTEXT.TEXT.no426 },
		new string[3] { GTEXT.TEXT.no427, GTEXT.TEXT.no428, GTEXT.TEXT.no429 },
		new string[3] { GTEXT.TEXT.no430, GTEXT.TEXT.no431, GTEXT.TEXT.no432 }
	};

	/// <summary>
	/// Display order of quests. scr_msg_draw looks up a quest's position with Array.IndexOf and
	/// shows position + 1 - 72 as its number; quest index 100 sits at position 98, so it shows as
	/// 27.
	/// </summary>
	private short[] quest_narabi_tbl = new short[168]
	{
		96, 0, 1, 2, 3, 4, 6, 7, 5, 8,
		9, 64, 10, 11, 12, 13, 14, 15, 16, 17,
		18, 19, 20, 21, 22, 23, 24, 25, 26, 27,
		28, 29, 30, 31, 32, 33, 34, 35, 36, 37,
		38, 39, 40, 41, 42, 43, 44, 45, 46, 47,
		48, 49, 51, 52, 50, 53, 54, 55, 56, 57,
		58, 59, 60, 61, 62, 63, 65, 66, 67, 68,
		69, 70, 71, 72, 73, 74, 75, 76, 77, 78,
		79, 80, 81, 82, 83, 84, 85, 86, 87, 88,
		89, 90, 91, 92, 95, 93, 94, 99, 100, 101,
		102, 103, 104, 105, 106, 107, 108, 109, 110, 111,
		98, 97, 112, 113, 114, 115, 116, 117, 118, 119,
		120, 121, 122, 123, 124, 125, 126, 127, 128, 129,
		130, 131, 132, 133, 134, 135, 136, 137, 138, 139,
		140, 141, 142, 143, 144, 145, 146, 147, 148, 149,
		150, 151, 152, 153, 154, 155, 156, 157, 158, 159,
		160, 161, 162, 163, 164, 165, 166, 167
	};

	/// <summary>
	/// Name colours passed to __setColor, indexed by name_win_idx; every index of 11 or more uses
	/// the last entry.
	/// </summary>
	private int[] chr_name_col = new int[12] { 11310234, 11310234, 16744448, 11310234, 11310234, 11310234, 11310234, 11310234, 11310234, 11310234, 16744448, 16744448 };

	/// <summary>
	/// Header text for the shop's first message line. The row comes from scr_hensu[250] and the
	/// column from the shop mode in scr_hensu[464].
	/// </summary>
	private string[,] shop_sel_msg_tbl = new string[9, 4]
	{
		{ GTEXT.TEXT.no449, GTEXT.TEXT.no450, GTEXT.TEXT.no454, GTEXT.TEXT.no459 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no451, GTEXT.TEXT.no455, GTEXT.TEXT.no460 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no452, GTEXT.TEXT.no456, GTEXT.TEXT.no461 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no453, GTEXT.TEXT.no457, GTEXT.TEXT.no462 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no449, GTEXT.TEXT.no450, GTEXT.TEXT.no458 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no451, GTEXT.TEXT.no454, GTEXT.TEXT.no459 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no452, GTEXT.TEXT.no455, GTEXT.TEXT.no460 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no453, GTEXT.TEXT.no456, GTEXT.TEXT.no461 },
		{ GTEXT.TEXT.no448, GTEXT.TEXT.no449, GTEXT.TEXT.no450, GTEXT.TEXT.no458 }
	};

	/// <summary>
	/// Flat triples of (variable index, minimum, maximum) read by hensu_min_max_chk; the one triple
	/// clamps variable 5804 to -127..127.
	/// </summary>
	private short[] hensu_min_max_chk_tbl = new short[3]
	{
		5804, -127, 127
	};

	/// <summary>
	/// Draws the speaker name plate unless name_win_cod is 999 or an effect of kind 1, 2 or 3 (low
	/// 7 bits of efe_draw_flg) is showing without mov_next_flg.
	/// </summary>
	private void scr_name_draw(gameSystem.GameLib app)
	{
		int draw_b_x = 16 - screen_ofx + iPhoneXCenter0Get() / 2;
		int draw_b_y = 474 + screen_ofy;
		if (app.name_win_cod != 999)
		{
			// A zero efe_draw_flg, or a pending move, lets the plate draw even while an effect
			// kind is set.
			if (app.efe_draw_flg == 0 || app.mov_next_flg || ((app.efe_draw_flg & 0x7F) != 2 && (app.efe_draw_flg & 0x7F) != 3 && (app.efe_draw_flg & 0x7F) != 1))
			{
				// Skips the plate while effect requests outnumber tefe_lock_cnt, except in the
				// KEY_DIR_MAX phase.
				if (shared_data.effect_req_cnt > app.tefe_lock_cnt && app.gamPha != KEY_DIR_MAX)
				{
					return;
				}
				int b_w = 305;
				int b_h = 36;
				name_window_draw(app, draw_b_x, draw_b_y);
				setFont(0, 24);
				// The text is centred in the 305x36 plate: x is 152 to the right of the plate, and
				// y is 6 below its top (18 - 12).
				int draw_str_x = draw_b_x + b_w / 2;
				int draw_str_y = draw_b_y + (b_h / 2 - 12);
				// Indices past the table use entry 11, so out-of-range speakers cannot index
				// beyond the colour array.
				if (app.name_win_idx < 11)
				{
					__setColor(app, chr_name_col[app.name_win_idx]);
				}
				else
				{
					__setColor(app, chr_name_col[11]);
				}
				setShadowColor(app, 0);
				// Non-Japanese names use a 22-point font shifted down 1 pixel to fit the plate,
				// then the font goes back to 24.
				if (japan)
				{
					drawString_sub(app, get_chr_name(app, app.name_win_idx), draw_str_x, draw_str_y, 9);
				}
				else
				{
					setFont(0, 22);
					drawString_sub(app, get_chr_name(app, app.name_win_idx), draw_str_x, draw_str_y + 1, 9);
					setFont(0, 24);
				}
				app.now_scr_msg[0] = get_chr_name(app, app.name_win_idx);
				if (app.name_win_idx == app.keep_scr_name_idx)
				{
					app.now_scr_msg[0] = "";
				}
				// Leaves the font at 20, which later drawing expects.
				setFont(0, 20);
			}
		}
	}

	/// <summary>
	/// Per-frame message box renderer. It picks the box position from the message mode, draws the
	/// choice rows or the re-shown earlier text, reveals the current text gradually, draws the
	/// continue marker, and commits the text to history when the countdown ends.
	/// </summary>
	private void scr_msg_draw(gameSystem.GameLib app)
	{
		// Line-spacing adjustment, set to font_size - 26 when the font differs from 26; with font
		// 20 it is -6, so rows step 38 - 6 = 32 pixels.
		int i = 0;
		int sn_y_add = 0;
		int SCR_MSG_X = 120 + screen_ofx;
		int posi_y_add = 25;
		msg_bust_clr_flg = 0;
		msg_show_flg = 4;
		app.scr_msg_draw_cnt++;
		// A draw_chk of 100 or more means a fresh message, so the current and saved history lines
		// are cleared before drawing.
		for (int j = 0; j < 5; j++)
		{
			app.scr_keep_msg_line[j] = 0;
			if (app.scr_msg_draw_chk >= 100)
			{
				app.now_scr_msg[j] = "";
				app.save_now_scr_msg[j] = "";
			}
		}
		setFont(0, 26);
		// The up flag and user x are backed up because the re-show case below overwrites them only
		// for layout; they are restored once draw_b_x and draw_b_y are fixed.
		sbyte backup_scr_msg_up_flg = app.scr_msg_up_flg;
		int backup_scr_msg_user_x = app.scr_msg_user_x;
		// This same condition (no shop, plate mode 0 or 2, wait going from 1 to 0, valid message
		// index) marks redisplay of the backed-up message, and it recurs throughout this method.
		if (app.scr_msg_shop_msg_flg == 0 && (app.yad_plate_flg == 0 || app.yad_plate_flg == 2) && app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1)
		{
			app.scr_msg_up_flg = app.bk_scr_msg_up_flg;
			app.scr_msg_user_x = app.bk_scr_msg_user_x;
			app.scr_msg_user_y = app.bk_scr_msg_user_y;
		}
		// An up-shifted box moves 10 pixels up when uin_cnt_max is 2, and 20 otherwise.
		if (app.scr_msg_up_flg != 0)
		{
			if (app.uin_cnt_max == 2)
			{
				posi_y_add -= 10;
			}
			else
			{
				posi_y_add -= 20;
			}
		}
		int draw_b_x = 0 - screen_ofx + SCR_MSG_X;
		int draw_b_y = 490 + screen_ofy + posi_y_add + sn_y_add;
		int b_y_bak = draw_b_y;
		int msg_posi_y2 = draw_b_y;
		int line_hei = 38;
		int msg_y_add = 0;
		int i_set_hei = 38;
		// Wait mode 2 shows choices: the earlier text goes to msg_posi_y2, the rows start at y 195
		// when the choice count (uin_cnt_copy / 2) is 2 and at 180 otherwise, and rows are 80
		// pixels apart.
		if (app.scr_msg_wait == 2)
		{
			int rest_posi_y_add = 25;
			if (app.bk_scr_msg_up_flg != 0)
			{
				rest_posi_y_add -= 20;
			}
			msg_posi_y2 = 490 + screen_ofy + rest_posi_y_add + sn_y_add;
			if (app.uin_cnt_copy / 2 == 2)
			{
				draw_b_y = 195;
			}
			else
			{
				draw_b_y = 180;
			}
			i_set_hei = 80;
		}
		else if (app.scr_msg_user_x >= 0)
		{
			draw_b_x = 0 - screen_ofx + app.scr_msg_user_x + screen_ofx;
			draw_b_y = 490 + screen_ofy + app.scr_msg_user_y;
		}
		else if (app.scr_tbox_msg_flg != 0)
		{
			// Counts the lines to show. When re-showing, it counts the non-empty backed-up lines
			// instead.
			int i2 = app.scr_msg_line + 1;
			if (app.scr_msg_shop_msg_flg == 0 && (app.yad_plate_flg == 0 || app.yad_plate_flg == 2) && app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1)
			{
				i2 = 0;
				for (int j2 = 0; j2 < 4; j2++)
				{
					if (app.bk_scr_msg[j2] != null && app.bk_scr_msg[j2].Length > 0)
					{
						i2++;
					}
				}
			}
			// Centres the box on y 331 by (38 - 6) / 2 = 16 pixels per line; 3 lines give y 283,
			// and the up flag lifts it a further 32.
			draw_b_y = 331 - (i_set_hei + -6) / 2 * i2;
			if (app.tbox_scr_msg_up_flg != 0)
			{
				draw_b_y -= i_set_hei + -6;
			}
			setFont(0, 20);
		}
		app.scr_msg_up_flg = backup_scr_msg_up_flg;
		app.scr_msg_user_x = backup_scr_msg_user_x;
		// Both saved layout fields are restored here, before any choice or text drawing reads
		// them.
		app.scr_keep_msg_idx2 = 9999;
		// Choice rows are drawn only in wait mode 2, when the selected entry's third uin_posi
		// value is non-zero.
		if (app.scr_msg_wait == 2 && app.uin_posi[app.sel_idx][2] != 0)
		{
			// Fixed choice labels. rest_str[sel_line][j3] picks the label for row j3, so a
			// sub-array needs at least as many entries as the rows drawn with it.
			string[][] rest_str = new string[4][]
			{
				new string[3] { GTEXT.TEXT.no433, GTEXT.TEXT.no434, GTEXT.TEXT.no435 },
				new string[3] { GTEXT.TEXT.no436, GTEXT.TEXT.no437, GTEXT.TEXT.no438 },
				new string[2] { GTEXT.TEXT.no439, GTEXT.TEXT.no440 },
				new string[3] { GTEXT.TEXT.no441, GTEXT.TEXT.no442, GTEXT.TEXT.no443 }
			};
			int num;
			if (app.scr_msg_shop_msg_flg != 0)
			{
				setFont(0, 20);
				__setColor(app, 16777215);
				// Shop mode 3 shows scr_hensu[416] in the top-right counter window; the other shop
				// modes show scr_hensu[469].
				if (app.scr_hensu[464] == 3)
				{
					num = 757;
					int kid_posi_draw_y = 0 - screen_ofy;
					window_draw(app, num, kid_posi_draw_y, 203, 42, 131072, 2, 100, 100);
					draw_ptn_sub(app, 236, num + 20, kid_posi_draw_y + 6, 80, 80, 0);
					__setColor(app, 16777215);
					setFont(0, 24);
					draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 416), 1, num + 122 + 52, kid_posi_draw_y + 5, 0, 0, font_size / 2, 0);
					setFont(0, 20);
				}
				else
				{
					num = 757;
					int kid_posi_draw_y = 0 - screen_ofy;
					window_draw(app, num, kid_posi_draw_y, 210, 42, 131072, 2, 100, 100);
					draw_ptn_sub(app, 234, num + 20, kid_posi_draw_y + 6, 80, 80, 0);
					__setColor(app, 16777215);
					setFont(0, 24);
					draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 469), 1, num + 122 + 52, kid_posi_draw_y + 5, 0, 0, font_size / 2, 0);
					setFont(0, 20);
				}
				setFont(0, 26);
			}
			else if (app.yad_plate_flg == 0)
			{
				back_mesh_draw(app);
			}
			// The quest detail panel for quest scr_hensu[249] - 1. Drawing it pushes the choice
			// rows down by 312 pixels.
			if (app.mes_quest_data_draw != 0)
			{
				int i4 = app.scr_hensu[249] - 1;
				window_draw(app, 190, 28, 580, 50, 8, 2, 100, 100);
				int posi_x = 50;
				int posi_y = 75;
				window_draw(app, posi_x, posi_y, 860, 382, 16, 2, 100, 100);
				window_draw(app, posi_x + 70, posi_y + 10, 720, 230, 32, 2, 100, 100);
				window_draw(app, posi_x + 70, posi_y + 10 + 234, 440, 90, 32, 2, 100, 100);
				draw_ptn_sub(app, 244, posi_x + 70 + 38, posi_y + 10 + 52, 16100, 100, 0);
				draw_ptn_sub(app, 244, posi_x + 70 + 38, posi_y + 10 + 52 + 88, 16100, 100, 0);
				draw_ptn_sub(app, 244, posi_x + 70 + 38, posi_y + 10 + 234 + 42, 9100, 100, 0);
				__setColor(app, 16777215);
				// The number shown is the quest's position in quest_narabi_tbl, made one-based and
				// offset by -72.
				string tmp_str = string.Format(GTEXT.TEXT.no444, get_str_large_num(app, Array.IndexOf(quest_narabi_tbl, (short)i4) + 1 - 72, 2));
				drawString_sub(app, tmp_str, 480, 42, 1);
				posi_x = 120;
				posi_y = 85;
				if (quest_setumei_tbl[i4].Length >= 5)
				{
					for (int div_cnt = 0; div_cnt < 2; div_cnt++)
					{
						drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[i4][div_cnt + 2]), 480, posi_y + 156 + div_cnt * 30, 1);
					}
				}
				drawString_sub(app, get_pname_chg(app, quest_name_tbl[i4]), posi_x + 360, posi_y + 18, 1);
				if (quest_setumei_tbl[i4].Length >= 2)
				{
					__setColor(app, 16761856);
					drawString_sub(app, GTEXT.TEXT.no445, posi_x + 198, posi_y + 64, 1);
					drawString_sub(app, GTEXT.TEXT.no446, posi_x + 198 + 324, posi_y + 64, 1);
					__setColor(app, 16777215);
					drawString_sub(app, get_pname_chg(app, quest_setumei_tbl[i4][0]), posi_x + 198, posi_y + 104, 1);
					drawString_sub(app, quest_setumei_tbl[i4][1], posi_x + 198 + 324, posi_y + 104, 1);
				}
				posi_x = 120;
				posi_y = 319;
				__setColor(app, 16761856);
				drawString_sub(app, GTEXT.TEXT.no447, posi_x + 220, posi_y + 14, 1);
				if (quest_setumei_tbl[i4].Length >= 8)
				{
					__setColor(app, 16777215);
					drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[i4][5]), posi_x + 220, posi_y + 52, 1);
				}
				setFont(0, 26);
				draw_b_y += 312;
			}
			// Plate modes show the same counter window as the non-3 shop modes.
			if (app.yad_plate_flg != 0)
			{
				num = 757;
				int kid_posi_draw_y = 0 - screen_ofy;
				window_draw(app, num, kid_posi_draw_y, 210, 42, 131072, 2, 100, 100);
				draw_ptn_sub(app, 234, num + 20, kid_posi_draw_y + 6, 80, 80, 0);
				__setColor(app, 16777215);
				draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 469), 1, num + 122 + 52, kid_posi_draw_y + 5, 0, 0, font_size / 2, 0);
			}
			// Fewer choices start lower on the screen: with 2 rows, the offset is (4 - 2) * 36 =
			// 72 pixels.
			int sel_set_hei = (4 - app.uin_cnt_copy / 2) * 36;
			for (int j3 = 0; j3 < app.uin_cnt_copy / 2; j3++)
			{
				// In shop modes 0, 1 and 3, rows use the fixed labels. Modes 0 and 1 use label set
				// 1, or set 3 when scr_hensu[448] is set, and mode 3 uses set 2. The shop path
				// skips the generic row drawing via continue.
				if (app.scr_msg_shop_msg_flg == 1)
				{
					if (app.scr_hensu[464] == 0 || app.scr_hensu[464] == 1 || app.scr_hensu[464] == 3)
					{
						int sel_i_plus = 100;
						int sel_line = 0;
						if (app.scr_hensu[464] == 0 || app.scr_hensu[464] == 1)
						{
							sel_line = 1;
							if (app.scr_hensu[448] != 0)
							{
								sel_line = 3;
							}
						}
						if (app.scr_hensu[464] == 3)
						{
							sel_line = 2;
						}
						__setColor(app, 16777215);
						int shop_sel_w = 512;
						int limit_flg_set = 1;
						setHutiColor(app, 0);
						// The highlight bit on the selected row is added only when sys_save[31] is
						// non-zero.
						if (j3 == app.sel_idx && app.sys_save[31] != 0)
						{
							shop_sel_w |= 1048576;
							__setColor(app, 16776960);
						}
						draw_win_cur_area(app, 0, 136 + sel_set_hei + j3 * 88, 960, 60, shop_sel_w, sel_i_plus, 100, 14 + j3);
						drawString_sub_key(app, rest_str[sel_line][j3], 480, 148 + sel_set_hei + j3 * 88, limit_flg_set, 14 + j3);
						continue;
					}
				}
				int sel_w = 512;
				// A pending scr_msg_sel_wait gives the selected row a different flag value than
				// the ordinary highlight.
				if (j3 == app.sel_idx)
				{
					if (app.scr_msg_sel_wait > 0)
					{
						sel_w |= 9437184;
					}
					else if (app.sys_save[31] != 0)
					{
						sel_w |= 1048576;
					}
				}
				int gm_plus = app.uin_cnt_max - 2;
				window_draw(app, 40, draw_b_y - 10 + j3 * i_set_hei, 880, 54, sel_w, 2, 100, 100);
				// While history is displayed, the row frames are drawn but no touch areas are
				// registered.
				if (app.rireki_disp_flg != 0)
				{
					continue;
				}
				int quest_mesdata = app.scr_hensu[249] - 1;
				// For quests 110 and up shown in the panel, the first row gets no touch area until
				// SubQuestClearCheck passes for quest - 100.
				if (j3 != 0 || quest_mesdata < 110 || app.mes_quest_data_draw == 0 || SubQuestClearCheck(app, quest_mesdata - 100))
				{
					int rest_posi_w = draw_b_y - 10 + j3 * i_set_hei;
					int rest_posi_h = 54;
					// Registers each row's touch area under id 14 + row, 8 pixels taller than the
					// row frame.
					sys_key_req(14 + j3, 0, rest_posi_w - 4, 960, rest_posi_h + 8, 1, 2);
				}
			}
			if (app.scr_msg_shop_msg_flg == 0 && (app.yad_plate_flg == 0 || app.yad_plate_flg == 2) && app.scr_tbox_msg_flg == 0 && app.mes_quest_data_draw == 0)
			{
				// Redraws the backed-up lines above the choices with uin_cnt_max forced to 0,
				// restoring it after each line.
				for (int j4 = 0; j4 < 4; j4++)
				{
					if (app.bk_scr_msg[j4] != null && app.bk_scr_msg[j4].Length > 0)
					{
						int bak_col_num = app.uin_cnt_max;
						app.uin_cnt_max = 0;
						app.cur_msg_len = (short)get_str_width(app.bk_a_msg[j4]);
						// Lines containing the C7 code get extra width for the item icon, so the
						// measured length matches what is drawn.
						if (app.bk_scr_msg[j4].IndexOf("C7") >= 0)
						{
							app.cur_msg_len += (short)getItemIconSize();
						}
						if (font_size != 26)
						{
							i = font_size - 26;
						}
						_code_drawString(app, app.bk_scr_msg[j4], 0, 65535, draw_b_x, msg_posi_y2 + j4 * (line_hei + i), 0, 65533, 0, 0);
						app.uin_cnt_max = (short)bak_col_num;
					}
				}
			}
			shared_data.sys_window_flg |= 32;
		}
		else
		{
			// Wait mode 5 leaves sys_window_flg untouched. Other non-choice modes set bit 1 and
			// may re-show the backed-up text at the box position.
			if (app.scr_msg_wait != 5)
			{
				shared_data.sys_window_flg |= 1;
				if (app.scr_msg_shop_msg_flg == 0)
				{
					if (app.yad_plate_flg == 0 || app.yad_plate_flg == 2)
					{
						if (app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1)
						{
							// The voice request flag is swapped for its backup during the redraw,
							// then restored, and the backup is cleared.
							int col_num = app.scr_voice_req_flg;
							app.scr_voice_req_flg = app.scr_voice_req_flg_bk;
							for (int j5 = 0; j5 < 4; j5++)
							{
								if (app.bk_scr_msg[j5] != null && app.bk_scr_msg[j5].Length > 0)
								{
									app.cur_msg_len = (short)get_str_width(app.bk_a_msg[j5]);
									if (app.bk_scr_msg[j5].IndexOf("C7") >= 0)
									{
										app.cur_msg_len += (short)getItemIconSize();
									}
									if (font_size != 26)
									{
										i = font_size - 26;
									}
									_code_drawString(app, app.bk_scr_msg[j5], 0, 65535, draw_b_x, draw_b_y + j5 * (i_set_hei + i), 0, 65533, 0, 0);
								}
							}
							app.scr_voice_req_flg = (short)col_num;
							app.scr_voice_req_flg_bk = 0;
						}
					}
				}
			}
		}
		int line_set = app.scr_msg_put_cnt / 20;
		int msg_num = 0;
		app.scr_keep_msg_idx2 = 1;
		int ch = 0;
		int cw = 0;
		app.uin_cnt = 0;
		for (int i5 = 0; i5 < 4 && i5 <= app.scr_msg_line; i5++)
		{
			if (i5 == 0 || line_set > msg_num)
			{
				cw++;
				int msg_data_cnt = line_set - msg_num;
				if (msg_data_cnt >= app.scr_msg_cnt[i5])
				{
					msg_data_cnt = app.scr_msg_cnt[i5];
					ch++;
				}
				// The first line of a shop message, plate mode 1, or scr_hensu[438] == 5 also
				// prints a header from shop_sel_msg_tbl at the unshifted box y. Shop mode 0 maps
				// to column 1, mode 1 to column 2, and others to column 3.
				if (i5 == 0 && (app.scr_msg_shop_msg_flg != 0 || app.yad_plate_flg == 1 || app.scr_hensu[438] == 5))
				{
					int tmp_jud2 = 0;
					if (app.yad_plate_flg != 0)
					{
						tmp_jud2 = 0;
					}
					else if (app.scr_hensu[464] == 0)
					{
						tmp_jud2 = 1;
					}
					else if (app.scr_hensu[464] == 1)
					{
						tmp_jud2 = 2;
					}
					else
					{
						tmp_jud2 = 3;
					}
					if (app.yad_plate_flg == 0)
					{
						_code_drawString(app, shop_sel_msg_tbl[app.scr_hensu[250], tmp_jud2], 0, 65535, draw_b_x, b_y_bak, 0, 65535, 0, 0);
					}
				}
				app.cur_msg_len = (short)get_str_width(((object)app.a_msg[i5]).ToString());
				if (app.scr_msg[i5].IndexOf("C7") >= 0)
				{
					app.cur_msg_len += (short)getItemIconSize();
				}
				if (font_size != 26 && app.scr_msg_wait != 2)
				{
					i = font_size - 26;
				}
				int quest_mes_data_num = app.scr_hensu[249] - 1;
				// The same gate as the touch areas: a locked quest's first line is drawn with
				// quest_gray_flg set, and the flag is reset right after so it doesn't leak to
				// other draws.
				if (i5 != 0 || quest_mes_data_num < 110 || app.mes_quest_data_draw == 0 || SubQuestClearCheck(app, quest_mes_data_num - 100))
				{
					app.quest_gray_flg = false;
				}
				else
				{
					app.quest_gray_flg = true;
				}
				_code_drawString(app, app.scr_msg[i5], 0, 65535, draw_b_x + msg_y_add, draw_b_y + i5 * (i_set_hei + i), 0, msg_data_cnt, 0, 0);
				app.quest_gray_flg = false;
				msg_num += app.scr_msg_cnt[i5];
				line_set = app.scr_msg_put_cnt / 20;
				app.scr_keep_msg_idx2++;
			}
			// When all text is revealed, a countdown above 4 drops to 4, provided it was below 900
			// or every visited line was complete. This moves the history commit closer.
			if (app.scr_msg_put_cnt >= app.scr_msg_cnt_max && ((app.scr_msg_draw_chk >= 0 && app.scr_msg_draw_chk < 900) || ch == cw) && app.scr_msg_draw_chk != 0 && app.scr_msg_draw_chk > 4)
			{
				app.scr_msg_draw_chk = 4;
			}
		}
		app.uin_cnt_copy = app.uin_cnt;
		// The continue marker needs wait mode 1, scr_hensu[258] clear, no move pending, full
		// reveal, and either no effect or the effect's high bit set with no null message or key
		// wait 2.
		if (app.scr_msg_wait == 1 && app.scr_hensu[258] == 0 && (app.efe_draw_flg == 0 || (app.msg_null_flg == 0 && (app.efe_draw_flg & 0x80) != 0) || ((app.efe_draw_flg & 0x80) != 0 && app.efe_draw_key_wait == 2)) && !app.mov_next_flg && app.scr_msg_put_cnt == app.scr_msg_cnt_max)
		{
			if (app.scr_tbox_msg_flg == 0)
			{
				// The marker bobs 0 to 4 pixels, stepping every 4 sysTim ticks.
				draw_ptn(app, 217, 904, 490 + screen_ofy + 116 - 34 + sn_y_add - 12 + app.sysTim / 4 % 5);
			}
			else
			{
				draw_ptn(app, 217, 825, 354 + app.sysTim / 4 % 5);
			}
		}
		mes_chr_make_chk(app);
		// Counts down each frame. Once the countdown reaches 4, the commit happens three calls
		// later: the current text is copied to the save lines for msg_rireki_set, then both sets
		// of lines are cleared.
		if (app.scr_msg_draw_chk != 0 && app.scr_msg_draw_chk > 0)
		{
			app.scr_msg_draw_chk--;
			if (app.scr_msg_draw_chk == 0)
			{
				for (int j6 = 0; j6 < 5; j6++)
				{
					app.save_now_scr_msg[j6] = app.now_scr_msg[j6];
				}
				msg_rireki_set(app);
				for (int j7 = 0; j7 < 5; j7++)
				{
					app.save_now_scr_msg[j7] = (app.now_scr_msg[j7] = "");
				}
				app.scr_msg_draw_flg_cnt = 0;
				app.scr_msg_draw_flg_cnt_max = 0;
			}
		}
		setFont(0, 20);
	}

	/// <summary>
	/// Runs _code_drawString over each message line with zeroed counters, so the draw's code
	/// handling fills the counters without reveal pacing. A positive scr_msg_wait_time stops the
	/// pass by forcing the loop index to 4.
	/// </summary>
	private void scr_msg_code_set(gameSystem.GameLib app)
	{
		app.mes_fuki_cnt = 0;
		int way_mes_num = 0;
		app.mes_flg_cnt = (app.mes_hen_cnt = (app.mes_befe_cnt = (app.item_set_cnt = (app.item_clr_cnt = (app.top_msg_set_cnt = (app.tefe_set_cnt = 0))))));
		for (int font_no = 0; font_no < 4 && font_no <= app.scr_msg_line; font_no++)
		{
			if (app.scr_msg_wait_time > 0)
			{
				font_no = 4;
				continue;
			}
			app.cur_msg_len = (short)get_str_width(((object)app.a_msg[font_no]).ToString());
			if (app.scr_msg[font_no].IndexOf("%C7") >= 0)
			{
				app.cur_msg_len += (short)getItemIconSize();
			}
			// The first pass over a non-empty line marks scr_keep_msg_code_flg and uses the
			// 1048575 limit; later passes use 65534.
			if (way_mes_num == 0 && app.scr_keep_msg_code_flg[font_no] == 0 && app.scr_msg[font_no].Length > 0)
			{
				app.scr_keep_msg_code_flg[font_no] = 1;
				_code_drawString(app, app.scr_msg[font_no], 0, 65535, app.scr_msg_x, app.scr_msg_y + font_no * app.fontHeight, 0, 1048575, 0, 0);
			}
			else
			{
				_code_drawString(app, app.scr_msg[font_no], 0, 65535, app.scr_msg_x, app.scr_msg_y + font_no * app.fontHeight, 0, 65534, 0, 0);
			}
		}
	}

	/// <summary>
	/// Sorts trophyTbl indices into the three lists by check kind 0, 1 or 2. Other kinds are left
	/// out, and each list must hold as many entries as its kind has.
	/// </summary>
	private void initTrophyTblUnlock()
	{
		cntTrophyTblIdxScrFlag = 0;
		cntTrophyTblIdxScrHensu = 0;
		cntTrophyTblIdxPrize = 0;
		for (int i = 0; i < trophyTbl.Length; i++)
		{
			if (trophyTbl[i].check == 0)
			{
				trophyTblIdxScrFlag[cntTrophyTblIdxScrFlag] = i;
				cntTrophyTblIdxScrFlag++;
			}
			else if (trophyTbl[i].check == 1)
			{
				trophyTblIdxScrHensu[cntTrophyTblIdxScrHensu] = i;
				cntTrophyTblIdxScrHensu++;
			}
			else if (trophyTbl[i].check == 2)
			{
				trophyTblIdxPrize[cntTrophyTblIdxPrize] = i;
				cntTrophyTblIdxPrize++;
			}
		}
	}

	/// <summary>
	/// Returns true on the first flag trophy that unlocks for this flag index and value; later
	/// matches wait for another write.
	/// </summary>
	private bool checkScrFlagTrophyTblUnlock(int idx, int data)
	{
		bool ret = false;
		for (int i = 0; i < cntTrophyTblIdxScrFlag; i++)
		{
			if (checkTrophyTblUnlock(trophyTblIdxScrFlag[i], idx, data))
			{
				ret = true;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Same as the flag scan, but over the variable-kind trophy list.
	/// </summary>
	private bool checkScrHensuTrophyTblUnlock(int idx, int data)
	{
		bool ret = false;
		for (int i = 0; i < cntTrophyTblIdxScrHensu; i++)
		{
			if (checkTrophyTblUnlock(trophyTblIdxScrHensu[i], idx, data))
			{
				ret = true;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Same scan over the prize-kind list.
	/// </summary>
	private bool checkPrizeTrophyTblUnlock(int idx, int data)
	{
		bool ret = false;
		for (int i = 0; i < cntTrophyTblIdxPrize; i++)
		{
			if (checkTrophyTblUnlock(trophyTblIdxPrize[i], idx, data))
			{
				ret = true;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// A trophy unlocks when its idx and data match the write. Its extra condition must also hold:
	/// a jidx of -1 means none, otherwise scr_flg (jcheck 0) or scr_hensu (jcheck 1) at jidx must
	/// equal jdata. setTrophyTblUnlock, run last, still needs the trophy not yet recorded.
	/// </summary>
	private bool checkTrophyTblUnlock(int tidx, int idx, int data)
	{
		gameSystem.GameLib refer_data = gameLibWork;
		bool ret = false;
		if (tidx >= 0 && tidx < trophyTbl.Length && trophyTbl[tidx].idx == idx && trophyTbl[tidx].data == data && (trophyTbl[tidx].jidx == -1 || (trophyTbl[tidx].jcheck == 0 && refer_data.scr_flg[trophyTbl[tidx].jidx] == (sbyte)trophyTbl[tidx].jdata) || (trophyTbl[tidx].jcheck == 1 && refer_data.scr_hensu[trophyTbl[tidx].jidx] == (short)trophyTbl[tidx].jdata)) && setTrophyTblUnlock(tidx))
		{
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Unlocks the first not-yet-recorded trophy of the given check kind and stops. Each call
	/// grants at most one trophy.
	/// </summary>
	private bool requestTrophyTblUnlock(int check)
	{
		bool ret = false;
		for (int i = 0; i < trophyTbl.Length; i++)
		{
			if (trophyTbl[i].check == check && setTrophyTblUnlock(i))
			{
				ret = true;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// scr_flg[6900 + tidx] records an earned trophy. Only a zero marker triggers trophy_req, so
	/// repeated calls for the same trophy return false.
	/// </summary>
	private bool setTrophyTblUnlock(int tidx)
	{
		gameSystem.GameLib local_data = gameLibWork;
		bool ret = false;
		if (tidx >= 0 && tidx < trophyTbl.Length && local_data.scr_flg[6900 + tidx] == 0)
		{
			trophy_req(tidx);
			local_data.scr_flg[6900 + tidx] = 1;
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Grants the kind-3 trophy when flag 500..509 changes to 3 and all ten flags are then 3. fmem
	/// is the low byte before the write, so rewriting 3 does nothing.
	/// </summary>
	private void scr_flg_set_analytics_achivement_chk(gameSystem.GameLib app, int idx, int fmem)
	{
		int data = app.scr_flg[idx] & 0xFF;
		if (data != fmem && idx >= 500 && idx <= 509 && data == 3)
		{
			bool chk_flg = true;
			for (int i = 500; i <= 509; i++)
			{
				if (app.scr_flg[i] != 3)
				{
					chk_flg = false;
					break;
				}
			}
			if (chk_flg)
			{
				requestTrophyTblUnlock(3);
			}
		}
	}

	/// <summary>
	/// Writes only flags 53..599 and flag 27 while scr_unprotect_flg is not 1; other indices are
	/// ignored.
	/// </summary>
	private void scr_flg_set(gameSystem.GameLib app, int idx, int data)
	{
		if ((idx < 53 || idx > 599) && idx != 27 && app.scr_unprotect_flg != 1)
		{
			return;
		}
		int mem = app.scr_flg[idx] & 0xFF;
		app.scr_flg[idx] = (sbyte)data;
		// A successful flag trophy unlock returns before the switch and the analytics check, so
		// those side effects don't run for that write.
		if (checkScrFlagTrophyTblUnlock(idx, data))
		{
			return;
		}
		switch (idx)
		{
		case 65:
			world_flg_ride_map_set(app, 3, data);
			// Setting flag 65 to 1 also sets flag 31 to 2, after the ride map update for slot 3.
			if (data == 1)
			{
				app.scr_flg[31] = 2;
			}
			break;
		case 54:
			world_flg_ride_map_set(app, 1, data);
			break;
		case 58:
			world_flg_ride_map_set(app, 2, data);
			break;
		case 74:
			if (app.sys_save[30] == 0 && data != 0)
			{
				fairy_init(app);
			}
			break;
		case 62:
			// When flag 62 is 2 and scr_hensu[460] has run out, it resets the ship offset to 96,
			// clears flags 62 and 58, sets flag 37 to 2 and clears ride slot 2.
			if (app.scr_flg[62] == 2 && app.scr_hensu[460] <= 0)
			{
				app.air_ship_ofy = 96;
				app.scr_flg[62] = 0;
				app.scr_flg[37] = 2;
				app.scr_flg[58] = 0;
				world_flg_ride_map_set(app, 2, 0);
			}
			break;
		case 122:
		case 125:
		case 128:
		case 131:
			// Each of these four flags increments counter 3487 by 1 on any write, even an
			// unchanged value.
			Update_Counter(app, 3487, 1);
			break;
		}
		scr_flg_set_analytics_achivement_chk(app, idx, mem);
	}

	private void scr_hensu_set_analytics_achivement_chk(gameSystem.GameLib app, int idx, int hmem)
	{
		int data = app.scr_hensu[idx];
	}

	/// <summary>
	/// The trophy check runs first, for every index, including the special and rejected ones below.
	/// </summary>
	private void scr_hensu_set(gameSystem.GameLib app, int idx, int data)
	{
		checkScrHensuTrophyTblUnlock(idx, data);
		int buy_hen_flg = 0;
		// Variables 5820..5859 bypass the protection check at the end.
		if (idx >= 5820 && idx < 5860)
		{
			buy_hen_flg = 1;
		}
		// 5821 stores any value except 99, but always passes the value to set_party_work.
		if (idx == 5821)
		{
			if (data != 99)
			{
				app.scr_hensu[idx] = (short)data;
			}
			set_party_work(app, data);
			return;
		}
		// 5999 only ever raises not_flip_cnt; smaller values are ignored.
		if (idx == 5999)
		{
			if (app.not_flip_cnt < data)
			{
				app.not_flip_cnt = (short)data;
			}
			return;
		}
		// 4080 and 4081 form a pair: write the trophy number to 4080 first, then write 4081 to
		// call scr_trophy_set with that number and the new value.
		if (idx == 4080)
		{
			code_trophy_num = data;
			return;
		}
		if (idx == 4081)
		{
			scr_trophy_set(app, code_trophy_num, data);
			return;
		}
		// 9999 sets scr_unprotect_flg, which opens every index here and in scr_flg_set while it is
		// 1.
		if (idx == 9999)
		{
			app.scr_unprotect_flg = (sbyte)data;
			return;
		}
		// The old value is kept so the analytics check can compare it with the new one.
		if ((idx >= 0 && idx <= 429) || app.scr_unprotect_flg == 1 || buy_hen_flg != 0)
		{
			int hmem = app.scr_hensu[idx];
			app.scr_hensu[idx] = (short)data;
			scr_hensu_set_analytics_achivement_chk(app, idx, hmem);
		}
	}

	/// <summary>
	/// Parses the comma-separated values in parentheses for move command cod from menustr at
	/// str_num_idx into the move tables for slot pcnt and entry idxcnt. Values past pmax are read
	/// but dropped.
	/// </summary>
	private void scr_eve_move_para_set(gameSystem.GameLib app, string menustr, string cp_str, char cod, int pcnt, int idxcnt, int pmax)
	{
		int para_num = 0;
		// For V, slot 0 holds the command letter itself, and pmax grows by one to allow for it.
		if (cod == 'V')
		{
			app.wk_move_cmd_para[pcnt][idxcnt][0] = (short)cod;
			para_num++;
			pmax++;
		}
		app.str_num_idx++;
		app.str_end_cod = '\0';
		// The loop ends only when str_num_get leaves ')' in str_end_cod; each pass takes one
		// value.
		while (app.str_end_cod != ')')
		{
			int tmp_jud_new = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
			if (para_num < pmax)
			{
				switch (cod)
				{
				case 'D':
				case 'F':
				case 'U':
					app.wk_move_fset_para[pcnt][idxcnt][para_num] = (short)tmp_jud_new;
					break;
				case 'H':
					app.wk_move_hset_para[pcnt][idxcnt][para_num] = (short)tmp_jud_new;
					break;
				case 'V':
					if (para_num < 2)
					{
						app.wk_move_cmd_para[pcnt][idxcnt][para_num] = (short)tmp_jud_new;
					}
					break;
				// Effect values keep their low byte in slot para_num. For effect 17, parameter 3
				// also puts bits 8-15 in slot 5 and bits 16-23 in slot 6. For effects 11 and 12,
				// bits 8-15 of parameter 2 go to slot 5 and those of parameter 3 to slot 6; value
				// 0x1234 as parameter 2 gives 0x12 in slot 5 and 0x34 in slot 2.
				case 'E':
					if (para_num == 3 && app.wk_move_efe_para[pcnt][0] == 17)
					{
						app.wk_move_efe_para[pcnt][5] = (sbyte)((tmp_jud_new >> 8) & 0xFF);
						app.wk_move_efe_para[pcnt][6] = (sbyte)((tmp_jud_new >> 16) & 0xFF);
					}
					else if (app.wk_move_efe_para[pcnt][0] == 12 || app.wk_move_efe_para[pcnt][0] == 11)
					{
						if (para_num == 2)
						{
							app.wk_move_efe_para[pcnt][5] = (sbyte)((tmp_jud_new >> 8) & 0xFF);
						}
						else if (para_num == 3)
						{
							app.wk_move_efe_para[pcnt][6] = (sbyte)((tmp_jud_new >> 8) & 0xFF);
						}
					}
					app.wk_move_efe_para[pcnt][para_num] = (sbyte)tmp_jud_new;
					break;
				}
			}
			para_num++;
		}
		app.str_end_cod = cp_str[app.str_num_idx];
		app.str_num_idx++;
		// D and U write a terminating entry at the slot after the last value: 0 for D and 1 for U.
		switch (cod)
		{
		case 'D':
			app.wk_move_fset_para[pcnt][idxcnt][para_num] = 0;
			break;
		case 'U':
			app.wk_move_fset_para[pcnt][idxcnt][para_num] = 1;
			break;
		}
	}

	/// <summary>
	/// Clamps hiki to the range listed for variable hikisu; unlisted variables pass through. For
	/// 5804, -200 becomes -127, 300 becomes 127, and 50 stays 50.
	/// </summary>
	private int hensu_min_max_chk(int hikisu, int hiki)
	{
		int arr_len = hensu_min_max_chk_tbl.Length / 3;
		for (int i = 0; i < arr_len; i++)
		{
			if (hensu_min_max_chk_tbl[i * 3] != hikisu)
			{
				continue;
			}
			if (hensu_min_max_chk_tbl[i * 3 + 1] > hiki)
			{
				hiki = hensu_min_max_chk_tbl[i * 3 + 1];
				break;
			}
			if (hensu_min_max_chk_tbl[i * 3 + 2] >= hiki)
			{
				break;
			}
			hiki = hensu_min_max_chk_tbl[i * 3 + 2];
			break;
		}
		return hiki;
	}

	/// <summary>
	/// Draws base_str with its control codes removed and returns the measured width. The colour is
	/// capped at 9 and packed into the flag word with bold and centring; the previous fill and
	/// outline colours are restored afterwards.
	/// </summary>
	private int _code_drawString2(gameSystem.GameLib app, string base_str, int x, int y, int col_num, int cen_flg, int bold_num)
	{
		System.Text.StringBuilder str_buff = new System.Text.StringBuilder();
		System.Text.StringBuilder get_text_buff = new System.Text.StringBuilder();
		System.Text.StringBuilder text_buff = new System.Text.StringBuilder();
		int old_col = shared_data.now_col;
		int old_huti_col = app.huti_col;
		if (col_num > 9)
		{
			col_num = 9;
		}
		text_buff.Length = 0;
		text_buff.Append(base_str);
		del_com_str(app, str_buff, get_text_buff, text_buff);
		// The width is measured on str_buff, the text with codes stripped, while get_text_buff is
		// what gets drawn.
		short msg_len_ret = (app.cur_msg_len = (short)get_str_width(((object)str_buff).ToString()));
		if (base_str.IndexOf("C7") >= 0)
		{
			app.cur_msg_len += (short)getItemIconSize();
		}
		_code_drawString(app, ((object)get_text_buff).ToString(), 0, 65535, x, y, (bold_num << 12) | (col_num << 8) | (cen_flg & 1), 65535, 0, 0);
		__setColor(app, old_col);
		setHutiColor(app, old_huti_col);
		return msg_len_ret;
	}

	/// <summary>
	/// Packs draw options into one word: the put flag at bit 15, bold at bit 12, colour at bit 8,
	/// and centring at bit 0. Centred, colour 3, bold 2, put 1 gives 32768 + 8192 + 768 + 1 =
	/// 41729.
	/// </summary>
	private int get_put_flg(int cen_flg, int col_num = 0, int bold_num = 0, int put_flg = 0)
	{
		return ((put_flg & 1) << 15) | (bold_num << 12) | (col_num << 8) | (cen_flg & 1);
	}
}
