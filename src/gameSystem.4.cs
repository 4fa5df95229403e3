/*
 * Runs the field map's character layer for each frame: moving characters toward targets, tracking
 * which 60-pixel map cells they occupy, probing in front of a character for other characters and
 * warps, drawing characters in depth order, and loading image sets. run_scr drives the update
 * pass. For each live character it thinks or applies a scripted move, then clears bit 0x2000 at
 * the previous object position and sets it at the new one. This keeps get_atr_data, hit_chk and
 * talk_chk in step with where characters will stand. chr_idx_search links talk and warp checks:
 * reaching the warp character's slot loads that warp's destination and parameters into app.
 */
using UnityEngine;
using UnityEngine.UI;
public partial class gameSystem
{
	/// <summary>
	/// Set by char_disp each draw pass: -1, or the lowest-indexed visible character with spc_type 1
	/// or 2 within 60 px of the player on both axes, since the scan runs downward and later matches
	/// overwrite earlier ones.
	/// </summary>
	private int gchr_rinsetu_idx;
	/// <summary>
	/// Moves character num one step toward gchr_object_x/y, each axis limited to gchr_spd. Returns
	/// 2 on arrival, else 255. Example: x 100, target 130, speed 12 gives 112, 124, then 130 (last
	/// step 6), returning 2 on the third call.
	/// </summary>
	private int gchr_move_add(gameSystem.GameLib app, int num)
	{
		int result = 2;
		// A pushed character with think_cnt left waits out its counter without moving and reports
		// "still moving".
		if (app.pshChr == num && app.gchr_think_cnt[num] != 0)
		{
			app.gchr_think_cnt[num] -= 1;
			return 255;
		}
		short dx = (short)((int)app.gchr_object_x[num] - (int)app.gchr_x[num]);
		short dy;
		short step_x = dx;
		short step_y = dy = (short)((int)app.gchr_object_y[num] - (int)app.gchr_y[num]);
		// The step size is computed from absolute values and clamped, then given back the sign of
		// dx/dy, so a step never passes the target.
		if (step_x < 0)
		{
			step_x *= -1;
		}
		if (step_y < 0)
		{
			step_y *= -1;
		}
		if (step_x > app.gchr_spd[num])
		{
			step_x = app.gchr_spd[num];
		}
		if (step_y > app.gchr_spd[num])
		{
			step_y = app.gchr_spd[num];
		}
		if (dx < 0)
		{
			step_x *= -1;
		}
		if (dy < 0)
		{
			step_y *= -1;
		}
		app.gchr_x[num] += step_x;
		app.gchr_y[num] += step_y;
		this.gctrl_play_pos_set(app, num);
		if ((int)app.gchr_x[num] != (int)app.gchr_object_x[num] || (int)app.gchr_y[num] != (int)app.gchr_object_y[num])
		{
			result = 255;
		}
		// On arrival of the player, bit 4 of player_walk_end_flg is set; run_scr compares the
		// whole flag with 7 before firing queued NPC events.
		if (result == 2)
		{
			if (num == app.plyIdx)
			{
				app.player_walk_end_flg |= 4;
			}
		}
		return result;
	}
	/// <summary>
	/// Picks bits out of hit according to direction muki 0-3, using shifts of 0, 2 or 4. Any other
	/// muki yields 0.
	/// </summary>
	private int get_muki_atr(gameSystem.GameLib app, int hit, int muki)
	{
		int atr = 0;
		switch (muki)
		{
		case 0:
			atr = (hit >> 2 & KEY_DIR_SC_UP | (hit & 3));
			break;
		case 1:
			atr = (hit >> 4 & KEY_DIR_1);
			break;
		case 2:
			atr = (hit >> 4 & KEY_DIR_SC_UP | hit >> 2 & 3);
			break;
		case 3:
			atr = (hit & KEY_DIR_1);
			break;
		}
		return atr;
	}
	/// <summary>
	/// Covers every cell touched by the pixel rectangle from x to x+sizX-1. Example: x 50, sizX 60
	/// spans 50..109, cells 0 and 1. Cells outside the map are skipped.
	/// </summary>
	private void set_hit_atr(gameSystem.GameLib app, short x, short y, int sizX, int sizY, bool flg)
	{
		// Bit 0x2000 of map_data marks a cell a character stands on (gctrl_gchr_init clears it).
		for (int cx = x / 60; cx <= (x + sizX - 1) / 60; cx++)
		{
			for (int cy = y / 60; cy <= (y + sizY - 1) / 60; cy++)
			{
				if (cx >= 0 && cy >= 0 && cx < (int)app.map_size_x && cy < (int)app.map_size_y)
				{
					if (flg)
					{
						app.map_data[cx][cy] |= 0x2000;
					}
					else
					{
						app.map_data[cx][cy] &= ~0x2000;
					}
				}
			}
		}
	}
	/// <summary>
	/// Moves the cell under (x,y) chrDis/map_cel_size cells toward muki and stores that cell's
	/// pixel origin in hitX/hitY. Returns 255 off the map, else the low byte of map_data.
	/// </summary>
	private int hit_chk2(gameSystem.GameLib app, short x, short y, sbyte muki, short chrDis)
	{
		x = this.muki_pos_get(app, 0, (short)((int)x / (int)app.map_cel_size), muki, (int)chrDis / (int)app.map_cel_size);
		y = this.muki_pos_get(app, 1, (short)((int)y / (int)app.map_cel_size), muki, (int)chrDis / (int)app.map_cel_size);
		app.hitX = (short)((int)x * (int)app.map_cel_size);
		app.hitY = (short)((int)y * (int)app.map_cel_size);
		if ((int)x < 0 || (int)x >= app.map_size_x || (int)y < 0 || (int)y >= app.map_size_y)
		{
			return 255;
		}
		return (int)app.map_data[(int)x][(int)y] & 255;
	}
	/// <summary>
	/// Same probe with a fixed 60-px cell. Returns 256 off the range checked here, else
	/// get_atr_data's occupancy value.
	/// </summary>
	private int hit_chk(gameSystem.GameLib app, short x, short y, sbyte muki, short chrDis)
	{
		x = this.muki_pos_get(app, 0, (short)((int)x / 60), muki, (int)chrDis / 60);
		y = this.muki_pos_get(app, 1, (short)((int)y / 60), muki, (int)chrDis / 60);
		app.hitX = (short)((int)x * 60);
		app.hitY = (short)((int)y * 60);
		// This range allows up to twice the map size. Cells from map_size up to that limit pass
		// here and read as 0 through get_atr_data's own bounds test.
		if ((int)x < 0 || (int)x >= (int)app.map_size_x * 2 || (int)y < 0 || (int)y >= (int)app.map_size_y * 2)
		{
			return 256;
		}
		return (int)this.get_atr_data(app, (int)x * 60, (int)y * 60);
	}
	/// <summary>
	/// Returns 0xAA for an occupied cell and 0 otherwise. x and y are pixels, divided by 60 to get
	/// the cell.
	/// </summary>
	private short get_atr_data(gameSystem.GameLib app, int x, int y)
	{
		// A cell with a character reads as occupied in all four quarters (0x2|0x8|0x20|0x80).
		if (x / 60 < (int)app.map_size_x && y / 60 < (int)app.map_size_y && (app.map_data[x / 60][y / 60] & 0x2000) != 0)
		{
			return 0xAA;
		}
		return 0;
	}
	/// <summary>
	/// Returns 1 if any scanned cell's low byte equals ptn. Mode 0 steps x by 2 and y by 1, other
	/// modes step both by 2, over size*2 cells from the start cell. Example: size_x 2 with mode 0
	/// reads columns +0 and +2. No bounds check is made, so the area must lie inside map_data.
	/// </summary>
	private int map_ptn_chk(gameSystem.GameLib app, int x, int y, int size_x, int size_y, int ptn, int mode)
	{
		x /= (int)app.map_cel_size;
		y /= (int)app.map_cel_size;
		if (mode == 0)
		{
			for (int i = 0; i < size_x * 2; i += 2)
			{
				for (int j = 0; j < size_y * 2; j++)
				{
					if (((int)app.map_data[x + i][y + j] & 255) == ptn)
					{
						return 1;
					}
				}
			}
		}
		else
		{
			for (int k = 0; k < size_x * 2; k += 2)
			{
				for (int l = 0; l < size_y * 2; l += 2)
				{
					if (((int)app.map_data[x + k][y + l] & 255) == ptn)
					{
						return 1;
					}
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Returns the index of a character at the probed point, or -1. Modes 0 and 3 probe (x,y)
	/// itself. Other modes probe one 60-px cell ahead in muki.
	/// </summary>
	private int talk_chk(gameSystem.GameLib app, short x, short y, sbyte muki, int mode)
	{
		switch (mode)
		{
		case 0:
		case 3:
			break;
		default:
			x = this.muki_pos_get(app, 0, x, muki, 60);
			y = this.muki_pos_get(app, 1, y, muki, 60);
			break;
		}
		// Direction 0 with distance 0 reads the probed cell only. It also leaves its origin in
		// hitX/hitY.
		int hit = this.hit_chk(app, x, y, 0, 0);
		// Outside modes 0, 3 and 5, a cell without the occupancy bits (170 = 0xAA) ends the search
		// before characters are scanned.
		if (mode != 0 && mode != 3 && mode != 5 && (hit & 170) == 0)
		{
			return -1;
		}
		int idx = this.chr_idx_search(app, app.plyIdx, x, y, mode);
		if (idx != -1)
		{
			// Modes 0 and 3 accept only character types 2, 9, 11 and 12. Every other mode accepts
			// only the remaining types.
			bool talk_type = app.gchr_char_type[idx] == 2 || app.gchr_char_type[idx] == 11 || app.gchr_char_type[idx] == 9 || app.gchr_char_type[idx] == 12;
			if (mode == 0 || mode == 3)
			{
				if (talk_type)
				{
					return idx;
				}
			}
			else if (!talk_type)
			{
				return idx;
			}
		}
		return -1;
	}
	/// <summary>
	/// True when warp i's origin lies strictly within 24 px of (x,y) on both axes; a difference of
	/// exactly 24 fails.
	/// </summary>
	private bool worp_hani_chk(gameSystem.GameLib app, int x, int y, int i)
	{
		int dx = (int)app.worp_x[i] - x;
		int dy = (int)app.worp_y[i] - y;
		return dx > -24 && dx < 24 && dy > -24 && dy < 24;
	}
	/// <summary>
	/// Only type-1 characters, or the player while scr_flg[37] is 0, can trigger warps. Any other
	/// caller sets the warp character's flag to KEY_DIR_3 and gets -1.
	/// </summary>
	private int worp_hit_chk(gameSystem.GameLib app, int num, short x, short y, int mode)
	{
		if ((num != app.plyIdx && app.gchr_char_type[num] != 1) || (num == app.plyIdx && app.scr_flg[37] != 0))
		{
			app.gchr_flg[(int)app.worp_chr_idx] = KEY_DIR_3;
			return -1;
		}
		// Takes the first active warp whose rectangle fully contains the character's rectangle
		// placed at (x,y). Mode 1 also accepts the nearness test.
		for (int i = 0; i < (int)app.worp_chr_cnt; i++)
		{
			if (app.worp_flg[i] != 0 && ((x >= app.worp_x[i] && (int)x + (int)app.gchr_atr_size_x[num] <= (int)app.worp_x[i] + (int)app.worp_atr_size_x[i] && y >= app.worp_y[i] && (int)y + (int)app.gchr_atr_size_y[num] <= (int)app.worp_y[i] + (int)app.worp_atr_size_y[i]) || (mode == 1 && this.worp_hani_chk(app, (int)x, (int)y, i))))
			{
				// A type-1 character gets the warp index itself. Others get the warp character's
				// slot, and the matched warp is kept in worp_hit_idx for worp_hit_para_set.
				if (app.gchr_char_type[num] == 1)
				{
					return i;
				}
				app.worp_hit_idx = i;
				return (int)app.worp_chr_idx;
			}
		}
		return -1;
	}
	/// <summary>
	/// Reads warp worp_hit_idx (set by worp_hit_chk) and makes the warp character a copy of it.
	/// </summary>
	private void worp_hit_para_set(gameSystem.GameLib app)
	{
		int worp_hit_idx = app.worp_hit_idx;
		app.gchr_flg[(int)app.worp_chr_idx] = 1;
		// Spawn, previous, target and current positions are all set to the warp origin, so the
		// character has no movement pending.
		app.gchr_make_x[(int)app.worp_chr_idx] = (app.gchr_old_x[(int)app.worp_chr_idx] = (app.gchr_object_x[(int)app.worp_chr_idx] = (app.gchr_x[(int)app.worp_chr_idx] = app.worp_x[worp_hit_idx])));
		app.gchr_make_y[(int)app.worp_chr_idx] = (app.gchr_old_y[(int)app.worp_chr_idx] = (app.gchr_object_y[(int)app.worp_chr_idx] = (app.gchr_y[(int)app.worp_chr_idx] = app.worp_y[worp_hit_idx])));
		app.gchr_muki[(int)app.worp_chr_idx] = app.worp_muki[worp_hit_idx];
		app.gchr_atr_size_x[(int)app.worp_chr_idx] = app.worp_atr_size_x[worp_hit_idx];
		app.gchr_atr_size_y[(int)app.worp_chr_idx] = app.worp_atr_size_y[worp_hit_idx];
		app.worp_snd_flg = 1;
		app.makParCnt = (int)app.worp_para_cnt[worp_hit_idx];
		for (int i = 0; i < app.makParCnt; i++)
		{
			app.makParDat[i] = app.worp_para[worp_hit_idx][i];
		}
		// A map name of 0 means none. Otherwise the stored value is one less. Only results 1
		// through 8 are also copied to scr_hensu[1275].
		if ((int)app.worp_map_name[worp_hit_idx] > 0)
		{
			app.scr_hensu[421] = (short)((int)app.worp_map_name[worp_hit_idx] - 1);
			if (app.scr_hensu[421] <= 8 || app.scr_hensu[421] == 8)
			{
				if (app.scr_hensu[421] > 0)
				{
					app.scr_hensu[1275] = (short)app.scr_hensu[421];
				}
			}
		}
		// A positive bit number is recorded in scr_hensu[429]. It is also set once in the bit
		// field read by sint_bit_get at 473.
		if ((int)app.worp_bit_num[worp_hit_idx] > 0)
		{
			app.scr_hensu[429] = app.worp_bit_num[worp_hit_idx];
			if (this.sint_bit_get(app, app.scr_hensu, 473, 3, (int)app.worp_bit_num[worp_hit_idx]) == 0)
			{
				this.sint_bit_set(app, app.scr_hensu, 473, 3, (int)app.worp_bit_num[worp_hit_idx], 1);
			}
		}
	}
	private void worp_chr_clr(gameSystem.GameLib app)
	{
		// Only slots 1 to 189 are touched; index 0 and larger values return unchanged.
		if ((int)app.worp_chr_idx <= 0 || (int)app.worp_chr_idx >= 190)
		{
			return;
		}
		app.gchr_flg[(int)app.worp_chr_idx] |= KEY_DIR_2;
	}
	/// <summary>
	/// Scans characters for one that my at (x,y) would hit. Returns its index, -1 for none, or 256
	/// when a type-1 searcher stands on a warp (modes 0 and 4).
	/// </summary>
	private int chr_idx_search(gameSystem.GameLib app, int my, short x, short y, int mode)
	{
		int worp_idx = -1;
		if (mode == 0 || mode == 4)
		{
			worp_idx = this.worp_hit_chk(app, my, x, y, 0);
			if (worp_idx >= 0 && app.gchr_char_type[my] == 1)
			{
				return 256;
			}
		}
		int idx;
		int step;
		int end;
		// Modes 0, 3 and 4 scan from the last character down, and every other mode scans upward
		// from 0. When several match, the mode therefore decides which one wins.
		if (mode != 0 && mode != 3 && mode != 4)
		{
			idx = 0;
			step = 1;
			end = (int)app.eveChrCnt;
		}
		else
		{
			idx = (int)(app.eveChrCnt - 1);
			step = -1;
			end = -1;
		}
		while (true)
		{
			bool hit = false;
			// These modes use full containment of my's rectangle in a candidate's object-position
			// rectangle. Other modes use the distance between points offset by 16 px, below 60.
			if (mode <= 1 || mode == 3 || mode == 4)
			{
				// Reaching the warp character's slot returns it. Outside mode 4, and when it is
				// not already ply_atr_now_eve, the warp's destination and parameters are loaded
				// first.
				if (worp_idx >= 0 && idx == worp_idx)
				{
					if (mode != 4 && worp_idx != (int)app.ply_atr_now_eve)
					{
						this.worp_hit_para_set(app);
					}
					return worp_idx;
				}
				if (x >= (int)app.gchr_object_x[idx] && (int)x + (int)app.gchr_atr_size_x[my] <= (int)app.gchr_object_x[idx] + (int)app.gchr_atr_size_x[idx] && y >= (int)app.gchr_object_y[idx] && (int)y + (int)app.gchr_atr_size_y[my] <= (int)app.gchr_object_y[idx] + (int)app.gchr_atr_size_y[idx])
				{
					hit = true;
				}
			}
			else if (this.sub_dis_get(app, x + 16, y + 16, (int)app.gchr_x[idx] + 16, (int)app.gchr_y[idx] + 16) < 60)
			{
				hit = true;
			}
			// my itself, characters failing gchr_chk_life and those with KEY_DIR_18 set are passed
			// over even when they overlap.
			if (idx != my && this.gchr_chk_life(app, idx) && (app.gchr_flg[idx] & KEY_DIR_18) == 0 && hit)
			{
				break;
			}
			idx += step;
			if (idx == end)
			{
				return -1;
			}
		}
		return idx;
	}
	/// <summary>
	/// Moves pos by size along one axis: cod 0 is x, cod 1 is y. muki 0 adds to x, 1 subtracts from
	/// y, 2 subtracts from x, and 3 adds to y. For the other axis pos comes back unchanged.
	/// </summary>
	private short muki_pos_get(gameSystem.GameLib app, int cod, short pos, sbyte muki, int size)
	{
		if (((int)muki & 1) == cod)
		{
			if (((int)muki + 1 & 2) == 0)
			{
				pos += (short)size;
			}
			else
			{
				pos -= (short)size;
			}
		}
		return pos;
	}
	/// <summary>
	/// One frame of field update. The order matters: the script runs first, a pending map change
	/// ends the frame, and so do an empty character list and an effect wait.
	/// </summary>
	private void run_scr(gameSystem.GameLib app)
	{
		this.run_scr_work_clr(app);
		this.scr_go(app, 0);
		if (this.map_chg_chk(app))
		{
			return;
		}
		if (app.eveChrCnt == 0)
		{
			return;
		}
		if (app.efe_wait_pha != 0)
		{
			if (app.efe_wait_pha == 2)
			{
				this.efe_wait_set(app, 3);
			}
			this.disp_efe_ctrl(app);
			app.map_rewrite_flg = 1;
			return;
		}
		// Moving and icy floors only act when no message is shown or pending and no menu is open.
		// scr_flg[177] value 3 is reset to 0 at that point.
		if ((int)app.scr_msg_idx == -1 && app.scr_msg_wait == 0 && app.mnuFlg == 0)
		{
			this.jidou_yuka_mov_chk(app);
			this.ice_yuka_mov_chk(app);
			if (app.scr_flg[177] == 3)
			{
				app.scr_flg[177] = 0;
			}
		}
		// A queued NPC event starts only with no script event active (scr_hensu[251] 0) and the
		// player standing at its target. It is copied into the event variables and the queue is
		// cleared so it fires once.
		if ((int)app.npc_eve_req != -1 && (int)app.scr_hensu[251] == 0 && (int)app.player_walk_end_flg != 7 && app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[app.plyIdx])
		{
			app.scr_hensu[254] = 0;
			app.scr_hensu[261] = 200;
			app.scr_hensu[262] = (short)((int)app.npc_eve_req);
			app.scr_hensu[251] = 4;
			app.scr_flg[36] = 1;
			app.npc_eve_req = -1;
		}
		this.fukidasi_ctrl(app, 100);
		// A script lock or an open menu cancels route following and clears the zoom targets to -1.
		if (this.Scr_lock_chk(app) || app.mnuFlg != 0)
		{
			GSYS.route_ctrl_init(1);
			this.zoom_tx = (this.zoom_ty = -1);
			this.ply_next_pos_init(app);
		}
		if (!this.Scr_lock_chk(app))
		{
			if (app.encounter_init_flg != 0)
			{
				if (app.map_emy_flg != 0)
				{
					this.encounter_init(app);
				}
				app.encounter_init_flg = 0;
			}
			if (app.mnuFlg != 0)
			{
				// With a menu open only counters advance for live characters without
				// KEY_DIR_SHARP. Thinking, movement and occupancy wait until the menu closes.
				for (int i = 0; i < (int)app.eveChrCnt; i++)
				{
					if (app.gchr_flg[i] != 0 && (app.gchr_flg[i] & KEY_DIR_SHARP) == 0)
					{
						this.gchr_cnt_ctrl(app, i);
					}
				}
				if (app.mnuFlg == KEY_DIR_18)
				{
					app.map_rewrite_flg = 1;
				}
				this.menu_ctrl(app);
				return;
			}
			if (app.scr_msg_wait == 0 && app.efe_draw_flg != 0 && (app.efe_draw_flg & 128) == 0)
			{
				this.disp_efe_ctrl(app);
				app.map_rewrite_flg = 1;
				// -9 is ~8, so bit 8 of cptDrw is cleared.
				app.cptDrw &= -9;
				// Bit 128 is tested again after disp_efe_ctrl has run. When it is now set, the
				// effect is finished: effect mode 1 switches gamPha and both effect fields are
				// cleared.
				if ((app.efe_draw_flg & 128) != 0)
				{
					int map_effect_mode = (int)app.map_effect_mode;
					if (map_effect_mode == 1)
					{
						app.gamPha = KEY_DIR_18;
					}
					app.map_effect_mode = 0;
					app.efe_draw_flg = 0;
				}
				return;
			}
			if ((int)app.scr_hensu[462] != 0)
			{
				if ((int)app.shop_sel_flg < KEY_DIR_8)
				{
					app.sftKeyChg = 3;
				}
				this.select_shop_item(app, (int)app.scr_hensu[462]);
				return;
			}
			this.gctrl_player_main(app);
			if (app.scr_msg_wait != 0)
			{
				this.ply_next_pos_init(app);
			}
		}
		else
		{
			this.ply_next_pos_init(app);
			if (app.scr_hensu[460] <= 0)
			{
				this.shared_data.key_spr_not_draw = 0;
			}
		}
		if (app.mnuFlg != 0)
		{
			return;
		}
		int cnt_stop = 0;
		app.map_rewrite_flg = 1;
		// The lock state is read once, so every character in this pass sees the same value.
		bool locked = this.Scr_lock_chk(app);
		this.view_scrl_ctrl(app);
		for (int j = 0; j < (int)app.eveChrCnt; j++)
		{
			if (app.gchr_flg[j] != 0)
			{
				int think = 0;
				// Other characters always enter the think step. The player enters only when locked
				// or when move_play_chk allows it.
				if (j != app.plyIdx || locked || this.move_play_chk(app, j))
				{
					think = 1;
					if (this.move_char_chk(app, j) || (app.scr_msg_idx == -1 && app.scr_msg_wait == 0))
					{
						think = this.gchr_think(app, j, 0);
						if (j == app.plyIdx)
						{
							app.map_rewrite_flg = 1;
						}
					}
				}
				// When thinking did not take over (think 0), a pending move code is applied.
				// Coordinates other than -1 set the target directly; otherwise gchr_move walks
				// chr_mov_dis in direction chr_mov_cod.
				if (think == 0 && this.chr_mov_code_get(app, j))
				{
					if ((int)app.chr_mov_x != -1 && (int)app.chr_mov_y != -1)
					{
						app.gchr_object_x[j] = app.chr_mov_x;
						app.gchr_object_y[j] = app.chr_mov_y;
						app.gchr_spd[j] = app.chr_mov_spd;
					}
					else
					{
						this.gchr_move(app, j, (sbyte)app.chr_mov_cod, (short)app.chr_mov_dis, 2, (int)app.chr_mov_spd, 1);
					}
					if ((int)app.sys_save[30] == 0 && j == app.plyIdx && (int)app.scr_hensu[254] == 41)
					{
						this.fairy_move_chk(app, (int)app.chr_mov_spd, (int)app.chr_mov_dis);
					}
				}
				if ((app.gchr_flg[j] & KEY_DIR_SHARP) == 0)
				{
					// Types 2, 11 and 12 never mark cells. Others clear the cells of last frame's
					// position before counters run.
					if (app.gchr_char_type[j] != 2 && app.gchr_char_type[j] != 11 && app.gchr_char_type[j] != 12)
					{
						this.set_hit_atr(app, app.gchr_old_x[j], app.gchr_old_y[j], (int)app.gchr_atr_size_x[j], (int)app.gchr_atr_size_y[j], false);
					}
					if (cnt_stop == 0)
					{
						this.gchr_cnt_ctrl(app, j);
					}
					// A character is re-marked at its new target unless it is of types 2, 11 or
					// 12, became KEY_DIR_SHARP during gchr_cnt_ctrl, or has flag 8 with hp 0 or
					// less while scr_flg[15] is 0.
					if (app.gchr_char_type[j] != 2 && app.gchr_char_type[j] != 11 && app.gchr_char_type[j] != 12 && (app.gchr_flg[j] & KEY_DIR_SHARP) == 0 && (app.scr_flg[15] != 0 || (app.gchr_flg[j] & 8) == 0 || app.gchr_hp[j] > 0))
					{
						this.set_hit_atr(app, app.gchr_object_x[j], app.gchr_object_y[j], (int)app.gchr_atr_size_x[j], (int)app.gchr_atr_size_y[j], true);
					}
				}
				// The target becomes the previous position, so next frame's clear removes exactly
				// the cells marked here.
				app.gchr_old_x[j] = app.gchr_object_x[j];
				app.gchr_old_y[j] = app.gchr_object_y[j];
			}
		}
		if ((int)app.sys_save[30] == 0)
		{
			this.fairy_ctrl(app);
		}
	}
	/// <summary>
	/// Decrements the action counter on every call, stopping at 0. Returns false for a character
	/// with flag 16384 and hp 0, and true with flag 8192 set. Otherwise true once the counter is 0
	/// and the script is unlocked. Example: counter 2 gives false, then true.
	/// </summary>
	private bool tnk_act_chk(gameSystem.GameLib app, int num)
	{
		bool result = false;
		if (app.gchr_act_cnt[num] != 0)
		{
			app.gchr_act_cnt[num] -= 1;
		}
		if ((app.gchr_flg[num] & 16384) != 0 && (int)app.gchr_hp[num] == 0)
		{
			return result;
		}
		if ((app.gchr_flg[num] & 8192) != 0 || (app.gchr_act_cnt[num] == 0 && !this.Scr_lock_chk(app)))
		{
			result = true;
		}
		return result;
	}
	private void paint_scr(gameSystem.GameLib app)
	{
		int[] order = new int[]
		{
			1,
			0
		};
		// With no characters the 960x640 screen is filled white (16777215 is 0xFFFFFF) when
		// scr_flg[101] is 2, else black.
		if (app.eveChrCnt == 0)
		{
			if ((int)app.scr_flg[101] == 2)
			{
				this.__setColor(app, 16777215);
			}
			else
			{
				this.__setColor(app, 0);
			}
			this._fillRect(0, 0, 960, 640);
			return;
		}
		this.gctrl_v2_ctrl_draw(app);
		if (this.msg_game_ctrl(app) == 0)
		{
			this.cock_disp(app);
			return;
		}
		// Normally effects are drawn before the cockpit. With a menu open the cockpit is drawn
		// first and effects go on top.
		if (app.mnuFlg != 0)
		{
			order[0] = 0;
			order[1] = 1;
		}
		for (int i = 0; i < 2; i++)
		{
			if (order[i] == 0)
			{
				this.cock_disp(app);
			}
			else
			{
				this.efe_control();
				this.shared_data.draw_3d_flg = 0;
				this.draw_req_effect(0, 500);
				this.draw_req_effect(3, 500);
				this.shared_data.draw_counter = 0;
			}
		}
	}
	/// <summary>
	/// Returns gchridx when both axis distances from the player are at most size, else 0. Example:
	/// size 60 accepts a distance of 60 and rejects 61.
	/// </summary>
	private int rinsetu_chk(gameSystem.GameLib app, int gchridx, int size)
	{
		int dx = (int)(app.gchr_x[app.plyIdx] - app.gchr_x[gchridx]);
		if (dx < 0)
		{
			dx *= -1;
		}
		if (dx > size)
		{
			return 0;
		}
		int dy = (int)(app.gchr_y[app.plyIdx] - app.gchr_y[gchridx]);
		if (dy < 0)
		{
			dy *= -1;
		}
		if (dy > size)
		{
			return 0;
		}
		return gchridx;
	}
	/// <summary>
	/// Draws visible characters. Those one cell wide (atr size 60..119) are y-sorted with the
	/// fairies. Types 2, 11, 12 and 14 and wider ones are drawn at once, before the sorted group.
	/// Type 15, image 48 and the player hidden by scr_flg[37] 2 are drawn by the two char_disp_sub
	/// methods instead.
	/// </summary>
	private void char_disp(gameSystem.GameLib app)
	{
		short[] data;
		// 193 leaves room for three fairy entries beyond 190 character slots; fairies exist only
		// when sys_save[30] is 0.
		if ((int)app.sys_save[30] == 0)
		{
			data = new short[193];
		}
		else
		{
			data = new short[190];
		}
		int cnt = 0;
		this.gchr_rinsetu_idx = -1;
		for (int i = (int)(app.eveChrCnt - 1); i >= 0; i--)
		{
			if (this.gchr_chk_life(app, i) && this.chk_scr_area(app, i, (int)app.gchr_x[i], (int)app.gchr_y[i], 0) && app.gchr_char_type[i] != 15)
			{
				if (i != app.plyIdx || app.scr_flg[37] != 2)
				{
					if (app.gchr_image_num[i] != 48)
					{
						sbyte spc_type = app.gchr_spc_type[i];
						if (spc_type == 1 || spc_type == 2)
						{
							if (this.rinsetu_chk(app, i, 60) != 0)
							{
								this.gchr_rinsetu_idx = i;
							}
						}
						if ((int)(app.gchr_atr_size_x[i] / 60) == 1 && app.gchr_char_type[i] != 2 && app.gchr_char_type[i] != 12 && app.gchr_char_type[i] != 11 && app.gchr_char_type[i] != 14)
						{
							if ((int)app.sys_save[30] == 0 && i == app.plyIdx && (int)app.scr_flg[74] != 0)
							{
								// Fairy slot j is queued as 9999+j, just ahead of the player, for
								// each fairy_narabi entry that is not negative.
								for (int j = 2; j >= 0; j--)
								{
									if ((int)app.fairy_narabi[j] >= 0)
									{
										data[cnt++] = (short)(9999 + j);
									}
								}
							}
							data[cnt++] = (short)i;
						}
						else
						{
							this.gchr_disp(app, i);
						}
					}
				}
			}
		}
		// A bubble sort by ascending y that swaps only on strictly smaller y, so equal y keeps the
		// queue order. Example: y 200, 120, 150 becomes 120, 150, 200, and lower characters are
		// drawn last, over higher ones.
		for (int k = 0; k < cnt - 1; k++)
		{
			for (int l = cnt - 1; l > k; l--)
			{
				int y1;
				if ((int)app.sys_save[30] == 0 && (int)data[l] >= 9999)
				{
					y1 = (int)app.fairy_y[(int)data[l] - 9999];
				}
				else
				{
					y1 = (int)app.gchr_y[(int)data[l]];
				}
				int y2;
				if ((int)app.sys_save[30] == 0 && (int)data[l - 1] >= 9999)
				{
					y2 = (int)app.fairy_y[(int)data[l - 1] - 9999];
				}
				else
				{
					y2 = (int)app.gchr_y[(int)data[l - 1]];
				}
				if (y1 < y2)
				{
					int tmp = (int)data[l];
					data[l] = data[l - 1];
					data[l - 1] = (short)tmp;
				}
			}
		}
		for (int m = 0; m < cnt; m++)
		{
			if ((int)app.sys_save[30] == 0 && (int)data[m] >= 9999)
			{
				this.fairy_draw(app, (int)data[m] - 9999);
			}
			else
			{
				this.gchr_disp(app, (int)data[m]);
			}
		}
	}
	/// <summary>
	/// Draws exactly the player-hidden and image-48 characters that char_disp skips.
	/// </summary>
	private void char_disp_sub(gameSystem.GameLib app)
	{
		for (int i = (int)(app.eveChrCnt - 1); i >= 0; i--)
		{
			if ((i == app.plyIdx && app.scr_flg[37] == 2) || app.gchr_image_num[i] == 48)
			{
				if (this.gchr_chk_life(app, i) && this.chk_scr_area(app, i, (int)app.gchr_x[i], (int)app.gchr_y[i], 0))
				{
					this.gchr_disp(app, i);
				}
			}
		}
	}
	/// <summary>
	/// Draws the type-15 characters that char_disp skips.
	/// </summary>
	private void char_disp_sub2(gameSystem.GameLib app)
	{
		for (int i = (int)(app.eveChrCnt - 1); i >= 0; i--)
		{
			if (app.gchr_char_type[i] == 15 && this.gchr_chk_life(app, i) && this.chk_scr_area(app, i, (int)app.gchr_x[i], (int)app.gchr_y[i], 0))
			{
				this.gchr_disp(app, i);
			}
		}
	}
	/// <summary>
	/// Warps the player to map cell (chipx, chipy) facing muki. While efe_wait_pha is 1 the
	/// destination is only stored in the efe_wait_worp fields and nothing moves.
	/// </summary>
	private void chara_worp(gameSystem.GameLib app, short chipx, short chipy, sbyte muki)
	{
		if ((int)app.scr_hensu[422] == 0)
		{
			app.q_save_flg = true;
		}
		if ((int)app.efe_wait_pha == 1)
		{
			app.efe_wait_worp_x = chipx;
			app.efe_wait_worp_y = chipy;
			app.efe_wait_worp_muki = muki;
			return;
		}
		this.gctrl_chara_worp(app, app.plyIdx, chipx, chipy, muki);
		this.ply_next_pos_init(app);
		if ((int)app.sys_save[30] == 0)
		{
			this.fairy_init(app);
		}
		app.scr_flg[28] = 16;
	}
	/// <summary>
	/// Packs the player's spawn x, y and direction as three entries in makParDat.
	/// </summary>
	private void worp_pos_para_set(gameSystem.GameLib app)
	{
		app.makParCnt = 3;
		app.makParDat[0] = (short)((int)app.gchr_make_x[(int)app.plyIdx]);
		app.makParDat[1] = (short)((int)app.gchr_make_y[(int)app.plyIdx]);
		app.makParDat[2] = (short)((int)app.gchr_make_muki[(int)app.plyIdx]);
	}
	/// <summary>
	/// True when character num at (x,y) overlaps, by a margin of ofs+60 px, any of the
	/// scr_hensu[451]+1 view areas. Example: area 0..960, ofs 0 and size 60 count x above -120 and
	/// below 1020 as visible.
	/// </summary>
	private bool chk_scr_area(gameSystem.GameLib app, int num, int x, int y, int ofs)
	{
		int size_x = (int)app.gchr_atr_size_x[num];
		int size_y = (int)app.gchr_atr_size_y[num];
		// A character without a size is treated as one 60x60 cell.
		if (size_x <= 0)
		{
			size_x = (size_y = 60);
		}
		for (int i = 0; i <= (int)app.scr_hensu[451]; i++)
		{
			int area_x = (int)app.v2_scr_x[i];
			int area_y = (int)app.v2_scr_y[i];
			int area_w = (int)app.v2_scr_put_dot_size_x[i];
			int area_h = (int)app.v2_scr_put_dot_size_y[i];
			// When zoomed, or with zoom_normal_flg set, each area grows by half a screen on the
			// left and 380 px above. It widens by a screen width and 640 px, then is clamped to
			// the scroll limits.
			if (this.layer_zoom[1] != 1f || this.zoom_normal_flg != 0)
			{
				area_x = (int)app.v2_scr_x[i] - this.screen_width / 2;
				area_y = (int)app.v2_scr_y[i] - 380;
				area_w = (int)app.v2_scr_put_dot_size_x[i] + this.screen_width;
				area_h = (int)app.v2_scr_put_dot_size_y[i] + 640;
				if (area_x < (int)app.scr_min_x)
				{
					area_x = (int)app.scr_min_x;
				}
				if (area_y < (int)app.scr_min_y)
				{
					area_y = (int)app.scr_min_y;
				}
				if (area_x + area_w > (int)app.scr_max_x)
				{
					area_w = (int)((int)app.scr_max_x - area_x);
				}
				if (area_y + area_h > (int)app.scr_max_y)
				{
					area_h = (int)((int)app.scr_max_y - area_y);
				}
			}
			if (x + size_x > area_x - ofs - 60 && x < area_x + ofs + area_w + 60 && y + size_y > area_y - ofs - 60 && y < area_y + ofs + area_h + 60)
			{
				return true;
			}
		}
		// A fallback test against the main scroll view, applied only when scr_flg[13] is set.
		return app.scr_flg[13] != 0 && x + size_x > (int)app.scr_x - ofs - 60 && x < app.view_x + ofs + app.scr_put_dot_size_x + 60 && y + size_y > (int)app.scr_y - ofs - 60 && y < (int)app.scr_y + ofs + (int)app.scr_put_dot_size_y + 60;
	}
	private void bonus_status_up(gameSystem.GameLib app, int up_no, int idx)
	{
		// Maps up_no 0-5 to one stat_add_set call each; 3 and 5 pass 2 as the third argument, the
		// rest 1. Other values do nothing.
		switch (up_no)
		{
		case 0:
			this.stat_add_set(app, idx, 2, 1, 1);
			return;
		case 1:
			this.stat_add_set(app, idx, 3, 1, 1);
			return;
		case 2:
			this.stat_add_set(app, idx, 5, 1, 1);
			return;
		case 3:
			this.stat_add_set(app, idx, 0, 2, 1);
			return;
		case 4:
			this.stat_add_set(app, idx, 4, 1, 1);
			return;
		case 5:
			this.stat_add_set(app, idx, 1, 2, 1);
			return;
		default:
			return;
		}
	}
	/// <summary>
	/// Each set bit of flg loads one resource group. Bits are handled in a fixed order: 1, 256,
	/// 128, 16, 2, 32, 64.
	/// </summary>
	private void char_font_set(gameSystem.GameLib app, int flg)
	{
		if ((flg & 1) != 0)
		{
			this.image_ptn_set_name_png(app, "set", 18, this.nsys00_ptn, 0, 7, 120);
		}
		if ((flg & 256) != 0)
		{
			this.image_ptn_set_name_png(app, "set", 45, this.sys02_ptn, 496, 18, 120);
			this.image_ptn_set_name_png(app, "set", 8, null, -1, 12, 120);
			app.sys_img_read = true;
			this.image_ptn_set_name_png(app, "set1", 39, null, -1, 25, 120);
		}
		if ((flg & 128) != 0)
		{
			// Cell counts round up to whole 60-px cells. Example: a width of 960 gives 16, and
			// 1000 gives 17.
			app.map_put_size_x = (short)((this.screen_width + 59) / 60);
			app.map_put_size_y = (short)((this.screen_height + 59) / 60);
			app.map_cel_size = 60;
			app.map_cel_line_x = (short)((this.screen_width + 59) / 60);
			this.mov_yuka_chk_init(app);
			this.app_image_load();
			this.menu_bup_img_set(app);
			this.map_chr_img_set(app, 0);
		}
		if ((flg & 16) != 0)
		{
			this.shared_data.cut_cen_idx = 0;
			app.cut_cen_data_flg = true;
			// Loads with mode 2 when the slot's scr_hensu entry is set (not -1) and at least
			// sys_save[43], or when the index is 4 and itself at least sys_save[43]. Otherwise
			// mode 1. cut_cen_data_flg is true only during this call.
			if ((int)app.scr_hensu[1211 + (int)app.ply_fbx_load_idx] != -1 && (int)app.scr_hensu[1211 + (int)app.ply_fbx_load_idx] >= (int)app.sys_save[43])
			{
				this.btl_chr_fbx_road_idx(app, (int)app.ply_fbx_load_idx, 2);
			}
			else if ((int)app.ply_fbx_load_idx == 4 && (int)app.ply_fbx_load_idx >= (int)app.sys_save[43])
			{
				this.btl_chr_fbx_road_idx(app, (int)app.ply_fbx_load_idx, 2);
			}
			else
			{
				this.btl_chr_fbx_road_idx(app, (int)app.ply_fbx_load_idx, 1);
			}
			app.cut_cen_data_flg = false;
		}
		if ((flg & 2) != 0)
		{
			int tbl_len = this.chr_ptn_idx_tbl.Length;
			// Slot i gets the first entry of table row i, from 1 upward. Slot 1 is then forced to
			// 56.
			for (int i = 1; i < tbl_len; i++)
			{
				app.image_ptn[i] = this.chr_ptn_idx_tbl[i][0];
			}
			app.image_ptn[1] = 56;
		}
		if ((flg & 32) != 0)
		{
			this.image_ptn_set_name_png(app, "set1", 49, this.kumo01_ptn, 567, 24, 120);
			this.image_ptn_set_name_png(app, "set1", 11, null, -1, 22, 120);
			if (app.map_op_del_flg)
			{
				this.image_ptn_set_name_png(app, "set1", 39, null, -1, 25, 120);
				this.image_ptn_set_name_png(app, "set", 45, this.sys02_ptn, 496, 18, 120);
				this.image_ptn_set_name_png(app, "set", 8, null, -1, 12, 120);
				this.app_image_load();
				this.map_chr_img_set(app, (int)app.scr_hensu[460]);
			}
		}
		if ((flg & 64) != 0)
		{
			if (app.scr_hensu[460] == 0)
			{
				this.image_ptn_set_name_png(app, "set1", 11, null, -1, 22, 120);
			}
			else
			{
				this.image_ptn_set_name_png(app, "set1", 11, null, -1, 20, 120);
			}
			// Row scr_hensu[460] - 1 holds the type; with scr_hensu[460] of 0 there is no row, as in
			// map_top_obj_chk, and the type-0 pattern is used.
			if (app.scr_hensu[460] > 0 && this.top_obj_make_area_tbl[(int)(app.scr_hensu[460] - 1)][0] == 2)
			{
				this.image_ptn_set_name_png(app, "set1", 49, this.kumo02_ptn, 570, 26, 120);
			}
			else
			{
				this.image_ptn_set_name_png(app, "set1", 49, this.kumo00_ptn, 567, 27, 120);
			}
			if (app.map_op_del_flg)
			{
				this.image_ptn_set_name_png(app, "set1", 39, null, -1, 25, 120);
				this.image_ptn_set_name_png(app, "set", 45, this.sys02_ptn, 496, 18, 120);
				this.image_ptn_set_name_png(app, "set", 8, null, -1, 12, 120);
				this.app_image_load();
				this.map_chr_img_set(app, (int)app.scr_hensu[460]);
			}
		}
	}
	/// <summary>
	/// Scales each channel by rgb_alpha percent and packs the three into 0xRRGGBB. Example: r 200
	/// at 50 gives 100. Each result keeps only its low 8 bits, so 200 at 150 gives 300 &amp; 255 =
	/// 44.
	/// </summary>
	private int color16_change(int r, int g, int b, int rgb_alpha)
	{
		return (r * rgb_alpha / 100 & 255) << 16 | (g * rgb_alpha / 100 & 255) << 8 | (b * rgb_alpha / 100 & 255);
	}
}
