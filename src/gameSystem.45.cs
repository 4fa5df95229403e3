using System;
using UnityEngine;

public partial class gameSystem
{

	/// <summary>
	/// Draws one skill entry: its name, unless otomon_zukan_flg is set; for most skills three
	/// detail lines; and the icon. When otomon_zukan_flg is set only the icon is drawn.
	/// </summary>
	void skill_data_draw(GameLib app, int x, int y, int show_chr, int skill_no, int skill_idx, int rgb_col, int option, int str_mode, int sel_grp)
	{
		int skill_no_2;
		int chr_ofs = app.scr_hensu[1211 + show_chr];
		int line_ofs = 0;
		skill_no_2 = skill_no;
		if (app.otomon_zukan_flg == false)
		{
			drawString_sub(app, skill_name_tbl[skill_no_2], (x + 88) + 10, ((y + 0x0C) + 4) + line_ofs, str_mode);
			// A yellow current color is switched to white so that the detail lines below are not
			// drawn in it.
			if (shared_data.now_col == 0xffff00)
			{
				__setColor(app, 0xffffff);
			}
			// Skill numbers 0x45 through 0x4a (69–74) skip the three detail lines.
			if (((skill_no < 0x45) || (skill_no >= 0x4b)))
			{
				int before_font_size = 0;
				int add_fosize = 0;
				// Outside Japanese mode the detail text is drawn two sizes smaller and one pixel
				// lower; the size returned by the first setFont call is restored afterwards.
				if (japan == false)
				{
					before_font_size = setFont(0, 999);
					setFont(0, before_font_size - 2);
					add_fosize = 1;
				}
				// skill_handou_get returns a value based at 100, so a result of 130 is shown as
				// 30.
				_drawString((GTEXT.TEXT.no5502 + (skill_handou_get(app, show_chr, skill_no, 1) - 100)) + GTEXT.TEXT.no5503, (x + 88) + 6, ((y + 0x2B) + 1) + add_fosize);
				_drawString(GTEXT.TEXT.no5504 + use_skill_count_get(app, show_chr, skill_no) + GTEXT.TEXT.no5505, (x + 88) + 6, (y + 0x45) + 1 + add_fosize);
				_drawString((GTEXT.TEXT.no5506 + ace_shouhi_sp_get(app, btl_tidx_get(app, chr_ofs), skill_data_tbl[skill_no][0], skill_no)), (((x + 0x58) + 6) + 0x91), (((y + 0x2B) + 1) + add_fosize));
				draw_ptn(app, KEY_DIR_ANA_ALL, ((((x + 0x58) + 6) + 0x91) + KEY_DIR_29), (((y + 0x2B) + 1) + 4));
				if (japan == false)
				{
					setFont(0, before_font_size);
				}
			}
			else
			{
				line_ofs += KEY_DIR_5;
			}
		}
		// The icon is drawn in every case, at the same spot whichever branch ran above.
		draw_ptn_sub2(app, get_skill_icon(app, skill_no_2), (x + KEY_DIR_8) + 3, (y + KEY_DIR_9) + 3, 80, 80, 0, 100, rgb_col, 0, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// Draws max page markers spaced ofx apart and centred on x. The leftmost left edge is x -
	/// width/2 - (max-1)*(ofx/2); with x=480, width=20, ofx=30, max=3 the markers start at 440, 470
	/// and 500. Each marker is drawn twice, once offset by 2 px and then at its true place.
	/// </summary>
	void page_window_draw(GameLib app, int x, int y, int width, int ofx, int max, int sel, int add, int dist, int icon_mode = 0)
	{
		int idx;
		// Percent scale that stretches pattern 208 to the requested width; a 40 px pattern with
		// width 20 gives 50.
		int char_scale = (width * 100) / ((int) get_ptn_width(app, 208));
		for (idx = 0; idx < max; idx++)
		{
			draw_ptn_sub2(app, 208, (((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (idx * ofx)) + 2, (y + 2), char_scale, 100, 0, 0x32, 0, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 208, (((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (idx * ofx)), y, char_scale, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			// With no slide in progress, the selected marker gets an overlay: pattern 0xd1 in icon
			// mode 0, otherwise pattern 210.
			if ((idx == sel) && (add == 0))
			{
				if (icon_mode == 0)
				{
					draw_ptn_sub2(app, 0xd1, (((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (idx * ofx)), y, char_scale, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				}
				else
				{
					draw_ptn_sub2(app, 210, (((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (idx * ofx)), y, char_scale, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				}
			}
		}
		// During a slide the overlay is drawn add/dist of one spacing to the left of sel. With
		// ofx=30, dist=10 and add=5 this is (30*65535)/10*5/65535 = 15 px. dist must be non-zero
		// whenever add is.
		if (add != 0)
		{
			if (icon_mode == 0)
			{
				draw_ptn_sub2(app, 0xd1, (((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (sel * ofx)) - ((ofx * 0xffff) / dist * add / 0xffff), y, char_scale, 100, 0, 0x32, 100, 0, 0, 0, 0, 0, 0);
			}
			else
			{
				draw_ptn_sub2(app, 210, (((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (sel * ofx)) - ((ofx * 0xffff) / dist * add / 0xffff), y, char_scale, 100, 0, 0x32, 100, 0, 0, 0, 0, 0, 0);
			}
		}
	}

	/// <summary>
	/// -1 in both fields means no touch slot and no marker are being tracked by
	/// page_window_touch_ctrl.
	/// </summary>
	void page_window_touch_init(GameLib app)
	{
		page_window_touch_id = -1;
		page_window_touch_idx = -1;
	}

	/// <summary>
	/// Hit-tests the same marker layout as page_window_draw, shifted by the screen offsets, with a
	/// hit box 0x1c px tall. It returns 1 + the tracked marker index when the check in the else
	/// branch succeeds, and otherwise 0.
	/// </summary>
	int page_window_touch_ctrl(GameLib app, int x, int y, int width, int ofx, int max, int sel)
	{
		int i;
		int j = 0;
		int k;
		int ret = 0;
		x += screen_ofx;
		y += screen_ofy;
		// Only touches that are down now but were up last frame are examined, and only in the
		// tracked slot if one is already being tracked.
		for (i = 0; i < 3; i++)
		{
			if (((touch_pos_x[i] != -1) && (last_touch_pos_x[i] == -1)) && ((page_window_touch_id == -1) || (page_window_touch_id == i)))
			{
				for (j = 0; j < max; j++)
				{
					k = ((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (j * ofx);
					if ((first_touch_pos_x[i] > k) && ((first_touch_pos_x[i] < (k + width)) && ((first_touch_pos_y[i] > y) && (first_touch_pos_y[i] < (y + 0x1c)))))
					{
						break;
					}
					else if (((page_window_touch_id != -1) && (touch_pos_x[i] > k)) && ((touch_pos_x[i] < (k + width)) && ((touch_pos_y[i] > y) && (touch_pos_y[i] < (y + 0x1c)))))
					{
						break;
					}
				}
				// A hit leaves i < 3 and j set to the marker index; otherwise i ends at 3 and j at
				// max.
				if (j < max)
				{
					break;
				}
			}
		}
		if (i < 3)
		{
			if (page_window_touch_id == -1)
			{
				page_window_touch_id = i;
				page_window_touch_idx = j;
			}
			else if ((page_window_touch_idx != -1) && (page_window_touch_idx != j))
			{
				page_window_touch_idx = -1;
			}
		}
		else
		{
			// On a call with no fresh hit, the tracked slot's last-frame position must lie inside
			// the marker that was first touched. Tracking is cleared whether or not it does.
			if (page_window_touch_idx != -1)
			{
				for (i = 0; i < 3; i++)
				{
					if ((last_touch_pos_x[i] != -1) && (page_window_touch_id == i))
					{
						for (j = 0; j < max; j++)
						{
							k = ((x - (width / 2)) - ((max - 1) * (ofx / 2))) + (j * ofx);
							if (((last_touch_pos_x[i] > k) && (last_touch_pos_x[i] < (k + width))) && ((last_touch_pos_y[i] > y) && (last_touch_pos_y[i] < (y + 0x1c))))
							{
								break;
							}
						}
						if ((j < max) && (page_window_touch_idx == j))
						{
							break;
						}
					}
				}
				if (i < 3)
				{
					ret = page_window_touch_idx + 1;
				}
			}
			page_window_touch_id = -1;
			page_window_touch_idx = -1;
		}
		return ret;
	}

	/// <summary>
	/// Registers the control, draw and return handlers; the control and draw handlers below have
	/// empty bodies.
	/// </summary>
	void menu_madou_labo_init(GameLib app)
	{
		add_menu(new Delegate(menu_madou_labo_ctrl), new Delegate(menu_madou_labo_draw), new Delegate(menu_madou_labo_ret));
	}

	void menu_madou_labo_ctrl(GameLib app)
	{
	}

	void menu_madou_labo_draw(GameLib app)
	{
	}

	void menu_madou_labo_ret(GameLib app)
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.sub_cock_draw_cancel_flg = 0;
		app.selCurPos = 0;
		draw_2d_req_init(app);
		// Rebuilds the selection around app.selMnu before the menu is removed with kill_menu.
		sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
		kill_menu();
		GSYS.res_unload_req_flg = 1;
		// The second Collect reclaims objects whose finalizers ran during
		// WaitForPendingFinalizers.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}

	void menu_nakama_init(GameLib app)
	{
		add_menu(new Delegate(menu_nakama_ctrl), new Delegate(menu_nakama_draw), new Delegate(menu_nakama_ret));
	}

	void menu_nakama_ctrl(GameLib app)
	{
	}

	void menu_nakama_draw(GameLib app)
	{
	}

	void menu_nakama_ret(GameLib app)
	{
		kill_menu();
	}

	void menu_farm_init(GameLib app)
	{
	}

	void menu_farm_ctrl(GameLib app)
	{
	}

	void menu_farm_draw(GameLib app)
	{
	}

	void menu_farm_ret(GameLib app)
	{
	}

	/// <summary>
	/// Looks at six slots. For each slot whose sys_save flag is 0 and whose counter is positive it
	/// calls takara_op_chk, and returns the first non-zero result, or 0.
	/// </summary>
	int farm_syuukaku_chk(GameLib app)
	{
		int ret = 0;
		for (int i = 0; i < 6; i++)
		{
			if ((app.sys_save[0x81 + i] == 0) && (app.scr_hensu[0xe70 + i] > 0))
			{
				ret = takara_op_chk(app, i);
				if (ret != 0)
				{
					break;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Returns 1 if emy_no appears anywhere in tougijyou_senyou_monster, and 0 otherwise, including
	/// for an empty table.
	/// </summary>
	int tougijyou_monster_chk(int emy_no)
	{
		int idx;
		int length = tougijyou_senyou_monster.Length;
		int ret = 0;
		for (idx = 0; idx < length; idx++)
		{
			if (tougijyou_senyou_monster[idx] == emy_no)
			{
				ret = 1;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Dims the screen, draws a full-width message band with centred text, and shows the bobbing
	/// prompt pattern only once selectWait has run out.
	/// </summary>
	void dialog_style_msg_draw(GameLib app, string str, int key)
	{
		back_mesh_draw(app);
		window_draw(app, 0, 0xdc, 960, 0xd8, KEY_DIR_18, 0, 100, 100);
		__setColor(app, 0xffffff);
		drawString_sub(app, str, 480, 0x13d, 1);
		if (app.selectWait <= 0)
		{
			// The prompt's y takes five values in a cycle, moving to the next every 4 ticks of
			// sysTim.
			draw_ptn(app, 0xd9, 0x386, 0x16e + ((app.sysTim / 4) % 5));
		}
		if (key != 0)
		{
			// Registers the key over the whole visible area, extended past the 960x640 base screen
			// by the screen offsets.
			sys_key_req(key, -screen_ofx, 0 - screen_ofy, screen_width, 640 + (screen_ofy * 2), 1, 2);
		}
	}

	/// <summary>
	/// Two-line form of dialog_style_msg_draw: the lines are 0x1c px apart, and the prompt is drawn
	/// whatever the value of selectWait.
	/// </summary>
	void dialog_style_msg_draw2(GameLib app, string str, string str2, int key)
	{
		back_mesh_draw(app);
		window_draw(app, 0, 0xdc, 960, 0xd8, KEY_DIR_18, 0, 100, 100);
		__setColor(app, 0xffffff);
		drawString_sub(app, str, 480, 0x12f, 1);
		drawString_sub(app, str2, 480, 0x14b, 1);
		draw_ptn(app, 0xd9, 0x386, 0x16e + ((app.sysTim / 4) % 5));
		if (key != 0)
		{
			sys_key_req(key, -screen_ofx, 0 - screen_ofy, screen_width, 640 + (screen_ofy * 2), 1, 2);
		}
	}

	/// <summary>
	/// Draws the scroll-up arrow at x and the scroll-down arrow at x2, each scaled and offset by
	/// the tap-icon zoom. The up arrow drifts left and the down arrow drifts right by 0–3 px. Each
	/// has a 0x44x0x3c touch area.
	/// </summary>
	void menu_allow_draw(GameLib app, int x, int x2, int y)
	{
		int scale = get_tap_icon_scale(app, 100, KEY_DIR_SC_UP);
		set_ptn_zoom_ofs(app, 0xf2, 100, scale);
		draw_ptn_sub2(app, 0xf2, ((x - (app.sysTim / 4) % 4) + app.zoom_ofs[0]), y + app.zoom_ofs[1], scale, scale, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_UP, x - 10, y - 2, 0x44, 0x3c, 1, 2);
		scale = get_tap_icon_scale(app, 100, KEY_DIR_SC_DN);
		set_ptn_zoom_ofs(app, 0xf3, 100, scale);
		draw_ptn_sub2(app, 0xf3, ((x2 + (app.sysTim / 4) % 4) + app.zoom_ofs[0]), y + app.zoom_ofs[1], scale, scale, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_DN, x2, y - 2, 0x44, 0x3c, 1, 2);
	}

	/// <summary>
	/// Draws a window-style button with centred text and optionally registers it as a touch key.
	/// The size always ends up equal to win_width and win_height.
	/// </summary>
	int menu_button_draw(GameLib app, int x, int y, int win_width, int win_height, int act_flg, int col, int key, int key_non_chk, string b_str, int btn_mode = 0, int def_font_col = 0xffffff)
	{
		int win_idx;
		int font_col = 100;
		int Cwidth = 0xc0;
		int Cheight = 0x32;
		win_idx = (btn_mode == 0) ? SYS_KEY_BUTTON_OFF : 0x800;
		if (win_width != Cwidth)
		{
			Cwidth = win_width;
		}
		if (win_height != Cheight)
		{
			Cheight = win_height;
		}
		// key is a bit index. When the key is held but not newly pressed this frame, the button is
		// drawn 3 px down and right.
		if (((key != 0) && ((app.joyTrg & (1L << key)) == 0L)) && ((app.joy & (1L << key)) != 0L))
		{
			x += 3;
			y += 3;
		}
		__setColor(app, def_font_col);
		setShadowColor(app, 0);
		// The button is drawn active when act_flg is set and either the saved setting at
		// KEY_DIR_17 or key_non_chk is non-zero. Active adds bit 0x100000 to the window index, and
		// gives yellow text when col is above KEY_DIR_ANA_ALL.
		if (((app.sys_save[KEY_DIR_17] != 0) || (key_non_chk != 0)) && (act_flg != 0))
		{
			if (col > KEY_DIR_ANA_ALL)
			{
				__setColor(app, 0xffff00);
			}
			win_idx |= 0x100000;
		}
		else if (font_col != 100)
		{
			__setColor(app, 0xffff00);
		}
		// A col at or below KEY_DIR_ANA_ALL gives grey text and is passed to window_draw where 100
		// is passed otherwise.
		if (col <= KEY_DIR_ANA_ALL)
		{
			__setColor(app, 0x949494);
			window_draw(app, x, y, Cwidth, Cheight, win_idx, 0, col, 100);
		}
		else
		{
			window_draw(app, x, y, Cwidth, Cheight, win_idx, 0, 100, 100);
		}
		// Text is centred horizontally and placed half a font height above the vertical centre,
		// less 1 px.
		drawString_sub_font(app, b_str, x + (Cwidth / 2), ((y + (Cheight / 2)) - (font_size / 2)) - 1, 9, font_col);
		if (key != 0)
		{
			sys_key_req(key, x, y, Cwidth, Cheight, 1, 2);
		}
		return font_col;
	}

	/// <summary>
	/// Counts the list entries whose scr_flg state (400 + item) is 2, using the list as it stands
	/// after set_quest_list(app, 0). It then counts those in state 3 after set_quest_list(app, 1).
	/// </summary>
	void quest_clear_reset(GameLib app)
	{
		set_quest_list(app, 0);
		app.quest_clear_num = 0;
		int i = 0;
		while (i < app.have_item_list_max)
		{
			if (app.scr_flg[400 + app.have_item_list[i]] == 2)
			{
				app.quest_clear_num++;
			}
			i++;
		}
		set_quest_list(app, 1);
		app.quest_clear_num2 = 0;
		i = 0;
		while (i < app.have_item_list_max)
		{
			if (app.scr_flg[400 + app.have_item_list[i]] == 3)
			{
				app.quest_clear_num2++;
			}
			i++;
		}
	}

	/// <summary>
	/// list[idx] must be a header entry of -2 or less; -2 selects row 0 of mon_zukan_kaihou_tbl, -3
	/// row 1, and so on. Each row holds three values: a type, an index and a threshold. Unknown
	/// types count as unlocked.
	/// </summary>
	int zukan_list_kaihou_chk(GameLib app, short[] list, int idx, int max)
	{
		int flg = 0;
		int idx3;
		int idx2 = (list[idx] * -1) - 2;
		if (mon_zukan_kaihou_tbl[idx2 * 3] == 0)
		{
			if (app.scr_hensu[mon_zukan_kaihou_tbl[(idx2 * 3) + 1]] >= mon_zukan_kaihou_tbl[(idx2 * 3) + 2])
			{
				flg = 1;
			}
		}
		else if (mon_zukan_kaihou_tbl[idx2 * 3] == 1)
		{
			if (app.scr_flg[mon_zukan_kaihou_tbl[(idx2 * 3) + 1]] >= mon_zukan_kaihou_tbl[(idx2 * 3) + 2])
			{
				flg = 1;
			}
		}
		else if (mon_zukan_kaihou_tbl[idx2 * 3] == 2)
		{
			// Type 2 checks one bit-field entry, index + 1, of the scr_hensu area at 0x1D9.
			if (sint_bit_get(app, app.scr_hensu, 0x1D9, 3, mon_zukan_kaihou_tbl[(idx2 * 3) + 1] + 1) != 0)
			{
				flg = 1;
			}
		}
		else if (mon_zukan_kaihou_tbl[idx2 * 3] == -1)
		{
			for (idx3 = idx + 1; idx3 < max; idx3++)
			{
				if (list[idx3] >= 0)
				{
					flg = 1;
					break;
				}
				if (list[idx3] <= -2)
				{
					break;
				}
			}
		}
		else
		{
			flg = 1;
		}
		return flg;
	}

	/// <summary>
	/// Returns 1 if any non-negative entry follows idx before the next entry of -2 or less, and 0
	/// otherwise.
	/// </summary>
	int zukan_list_kaihou_chk2(GameLib app, short[] list, int idx, int max)
	{
		int idx2;
		int ret = 0;
		for (idx2 = idx + 1; idx2 < max; idx2++)
		{
			if (list[idx2] >= 0)
			{
				ret = 1;
				break;
			}
			if (list[idx2] <= -2)
			{
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// In mode 0, each of s_max slots stands for two rarity points. With rare=3, slot 0 is full,
	/// slot 1 gets the KEY_DIR_22 pattern with KEY_DIR_21 over it, and slot 2 gets KEY_DIR_22
	/// alone. Any other mode draws rare full stars centred on x.
	/// </summary>
	void draw_star_ptn(GameLib app, int x, int y, int rare, int s_max, int mode = 0, int scale = 100)
	{
		int idx;
		int width = (KEY_DIR_12 * scale) / 100;
		if (mode == 0)
		{
			for (idx = 0; idx < s_max; idx++)
			{
				if (idx * 2 < rare)
				{
					if (rare - (idx * 2) == 1)
					{
						draw_ptn_sub(app, KEY_DIR_22, x + (idx * width), y, scale, scale, 0);
						draw_ptn_sub(app, KEY_DIR_21, x + (idx * width), y, scale, scale, 0);
					}
					else
					{
						draw_ptn_sub(app, KEY_DIR_20, x + (idx * width), y, scale, scale, 0);
					}
				}
				else
				{
					draw_ptn_sub(app, KEY_DIR_22, x + (idx * width), y, scale, scale, 0);
				}
			}
		}
		else
		{
			for (idx = 0; idx < rare; idx++)
			{
				draw_ptn_sub(app, KEY_DIR_20, x - (width / 2) - ((rare - 1) * (width / 2)) + (idx * width), y, scale, scale, 0);
			}
		}
	}

	int trophy_housyuu_hen_get(int hidx)
	{
		return trophy_housyuu_get_hen_tbl[hidx];
	}

	/// <summary>
	/// Covers the whole 960x640 base screen with one translucent fill; the dialog and chart screens
	/// draw over it.
	/// </summary>
	void back_mesh_draw(GameLib app)
	{
		fillRectRGB(0, 0, 960, 640, 0x7f000000, 0, 1);
	}

	/// <summary>
	/// Sets up the cursor grid at the cell holding key. max_x is the longest row and max_y is the
	/// row count. The break only leaves the inner loop, so the last row containing key wins. If key
	/// is absent the cursor starts at 0,0.
	/// </summary>
	void hard_key_data_init(GameLib app, int key_tbl_idx, int key)
	{
		int idx_2;
		int idx;
		int idx_3;
		int idx_4;
		int idx_5;
		int length = hard_key_tbl[key_tbl_idx].Length;
		idx_5 = 0;
		for (idx_2 = 0; idx_2 < length; idx_2++)
		{
			if (idx_5 < hard_key_tbl[key_tbl_idx][idx_2].Length)
			{
				idx_5 = hard_key_tbl[key_tbl_idx][idx_2].Length;
			}
		}
		idx_3 = idx_4 = 0;
		for (idx = 0; idx < length; idx++)
		{
			for (idx_2 = 0; idx_2 < hard_key_tbl[key_tbl_idx][idx].Length; idx_2++)
			{
				if (hard_key_tbl[key_tbl_idx][idx][idx_2] == key)
				{
					idx_3 = idx_2;
					idx_4 = idx;
					break;
				}
			}
		}
		hard_key_init(app, key_tbl_idx, idx_3, idx_4, idx_5, length);
	}

	/// <summary>
	/// Copies rows 0 to hard_max_y-1 of the table selected by app.hard_key_idx, so hard_key_idx and
	/// hard_max_y must be set before this is called, as hard_key_init does.
	/// </summary>
	void hard_key_tbl_clone(GameLib app, int key_tbl_idx)
	{
		app.hard_key_tbl_clone = null;
		app.hard_key_tbl_clone = new short[app.hard_max_y][];
		for (int j = 0; j < app.hard_max_y; j++)
		{
			app.hard_key_tbl_clone[j] = new short[hard_key_tbl[app.hard_key_idx][j].Length];
		}
		for (int j = 0; j < app.hard_max_y; j++)
		{
			Array.Copy(hard_key_tbl[app.hard_key_idx][j], 0, app.hard_key_tbl_clone[j], 0, hard_key_tbl[app.hard_key_idx][j].Length);
		}
	}

	/// <summary>
	/// Cursor position and limits are stored as sbyte, so they must stay within -128..127. A max of
	/// 0 is taken from the table itself.
	/// </summary>
	void hard_key_init(GameLib app, int key_tbl_idx, int fast_x, int fast_y, int max_x, int max_y)
	{
		app.hard_key_x = (sbyte) fast_x;
		app.hard_key_y = (sbyte) fast_y;
		app.hard_key_idx = (sbyte) key_tbl_idx;
		if (max_x != 0)
		{
			app.hard_max_x = (sbyte) max_x;
		}
		else
		{
			app.hard_max_x = (sbyte) hard_key_tbl[app.hard_key_idx][app.hard_key_y].Length;
		}
		if (max_y != 0)
		{
			app.hard_max_y = (sbyte) max_y;
		}
		else
		{
			app.hard_max_y = (sbyte) hard_key_tbl[app.hard_key_idx].Length;
		}
		app.hard_key_now = hard_key_tbl[app.hard_key_idx][app.hard_key_y][app.hard_key_x];
		hard_key_tbl_clone(app, key_tbl_idx);
		int length = app.hard_key_tbl_clone.Length;
		int idx = 0;
		// A row whose first cell is 100–199 is rewritten as party slots 150 + base, where base
		// stops rising at the party size. With a first cell of 100, two members and four cells,
		// the row becomes 150, 151, 151, 151.
		while (idx < length)
		{
			if ((app.hard_key_tbl_clone[idx][0] >= 100) && (app.hard_key_tbl_clone[idx][0] < 200))
			{
				int party_num = player_num_get(app);
				int base_num = app.hard_key_tbl_clone[idx][0] - 100;
				int length2 = app.hard_key_tbl_clone[idx].Length;
				for (int idx2 = 0; idx2 < length2; idx2++)
				{
					app.hard_key_tbl_clone[idx][idx2] = (short) (base_num + 150);
					if ((idx2 + 1) < party_num)
					{
						base_num++;
					}
				}
			}
			idx++;
		}
		// A cursor that starts in a party row moves to the column of the shown character.
		if ((app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] >= 150) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] < 200))
		{
			app.hard_key_x = app.show_chr;
			app.hard_key_now = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
		}
		hard_key_code_chk(app);
	}

	/// <summary>
	/// Moves the cursor to the first cell, scanning row by row, whose clone value equals chg_num.
	/// If no cell matches, the cursor stays where it is.
	/// </summary>
	void hard_key_move(GameLib app, int chg_num)
	{
		for (int idx = 0; idx < app.hard_key_tbl_clone.Length; idx++)
		{
			int length = app.hard_key_tbl_clone[idx].Length;
			int idx2;
			for (idx2 = 0; idx2 < length; idx2++)
			{
				if (chg_num == app.hard_key_tbl_clone[idx][idx2])
				{
					app.hard_key_y = (sbyte) idx;
					app.hard_key_x = (sbyte) idx2;
					break;
				}
			}
			if (idx2 != length)
			{
				break;
			}
		}
		if ((app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] >= 150) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] < 200))
		{
			app.hard_key_x = app.show_chr;
		}
		app.hard_key_now = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
		hard_key_code_chk(app);
	}

	/// <summary>
	/// Rebuilds the clone from the current cursor position and limits, which picks up party rows
	/// again.
	/// </summary>
	void hard_key_reset(GameLib app)
	{
		hard_key_init(app, app.hard_key_idx, app.hard_key_x, app.hard_key_y, app.hard_max_x, app.hard_max_y);
	}

	/// <summary>
	/// Moves the cursor one step for joyCnt bit 0x80 (x-1), 0x40 (x+1), 1 (y-1) or 8 (y+1),
	/// wrapping at the edges. It keeps stepping past cells that resolve to the starting value or
	/// hold -1, and stops when it comes back to the start.
	/// </summary>
	void hard_key_ctrl(GameLib app)
	{
		int start_pos;
		int start_num;
		int old_x = app.hard_key_x;
		int old_y = app.hard_key_y;
		if ((app.joyCnt & 0x80L) != 0L)
		{
			start_pos = app.hard_key_x;
			start_num = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
			while (true)
			{
				app.hard_key_x--;
				if (app.hard_key_x < 0)
				{
					// The horizontal wrap uses whichever is shorter, the current row's length or
					// hard_max_x.
					if (app.hard_max_x > app.hard_key_tbl_clone[app.hard_key_y].Length)
					{
						app.hard_key_x = (sbyte) (app.hard_key_tbl_clone[app.hard_key_y].Length - 1);
					}
					else
					{
						app.hard_key_x = (sbyte)(app.hard_max_x - 1);
					}
				}
				if (start_pos == app.hard_key_x)
				{
					break;
				}
				if ((hard_key_tbl_num_get(app, app.hard_key_x, app.hard_key_y) != start_num) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] != -1))
				{
					break;
				}
			}
		}
		else if ((app.joyCnt & 0x40L) != 0L)
		{
			start_pos = app.hard_key_x;
			start_num = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
			while (true)
			{
				app.hard_key_x++;
				if (app.hard_max_x > app.hard_key_tbl_clone[app.hard_key_y].Length)
				{
					if (app.hard_key_x >= app.hard_key_tbl_clone[app.hard_key_y].Length)
					{
						app.hard_key_x = 0;
					}
				}
				else if (app.hard_key_x >= app.hard_max_x)
				{
					app.hard_key_x = 0;
				}
				if (start_pos == app.hard_key_x)
				{
					break;
				}
				if ((hard_key_tbl_num_get(app, app.hard_key_x, app.hard_key_y) != start_num) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] != -1))
				{
					break;
				}
			}
		}
		else if ((app.joyCnt & 1L) != 0L)
		{
			start_pos = app.hard_key_y;
			start_num = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
			while (true)
			{
				app.hard_key_y--;
				if (app.hard_key_y < 0)
				{
					app.hard_key_y = (sbyte)(app.hard_max_y - 1);
				}
				if (start_pos == app.hard_key_y)
				{
					break;
				}
				if ((hard_key_tbl_num_get(app, app.hard_key_x, app.hard_key_y) != start_num) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] != -1))
				{
					break;
				}
			}
			// Stepping vertically into a party row puts the cursor on the shown character's
			// column.
			if ((app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] >= 150) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] < 200))
			{
				app.hard_key_x = app.show_chr;
			}
		}
		else if ((app.joyCnt & 8L) != 0L)
		{
			start_pos = app.hard_key_y;
			start_num = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
			while (true)
			{
				app.hard_key_y++;
				if (app.hard_key_y >= app.hard_max_y)
				{
					app.hard_key_y = 0;
				}
				if (start_pos == app.hard_key_y)
				{
					break;
				}
				if ((hard_key_tbl_num_get(app, app.hard_key_x, app.hard_key_y) != start_num) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] != -1))
				{
					break;
				}
			}
			if ((app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] >= 150) && (app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x] < 200))
			{
				app.hard_key_x = app.show_chr;
			}
		}
		app.hard_key_now = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
		hard_key_code_chk(app);
		// The move sound plays only if the cursor position actually changed.
		if ((old_x != app.hard_key_x) || (old_y != app.hard_key_y))
		{
			snd_req_sub(app, KEY_DIR_9, 1);
		}
	}

	/// <summary>
	/// Turns party codes 150–199 into member indexes 0–49. Values of 200 or more are links: v=605
	/// points to row (605-200)/200=2 and column 605%200=5. The cursor jumps there, repeating until
	/// it reaches a value below 200.
	/// </summary>
	void hard_key_code_chk(GameLib app)
	{
		if ((app.hard_key_now >= 150) && (app.hard_key_now < 200))
		{
			app.hard_key_now = (short) (app.hard_key_now - 150);
			return;
		}
		while (app.hard_key_now >= 200)
		{
			app.hard_key_y = (sbyte) ((app.hard_key_now - 200) / 200);
			app.hard_key_x = (sbyte) (app.hard_key_now % 200);
			app.hard_key_now = app.hard_key_tbl_clone[app.hard_key_y][app.hard_key_x];
		}
	}

	/// <summary>
	/// Resolves links as hard_key_code_chk does, without moving the cursor; party codes are
	/// returned still offset by 150.
	/// </summary>
	int hard_key_tbl_num_get(GameLib app, int key_x, int key_y)
	{
		int ret = app.hard_key_tbl_clone[key_y][key_x];
		while (ret >= 200)
		{
			key_y = (sbyte) ((ret - 200) / 200);
			key_x = (sbyte) (ret % 200);
			ret = app.hard_key_tbl_clone[key_y][key_x];
		}
		return ret;
	}

	/// <summary>
	/// True while bit mode+1 of the chart flags is clear; menu_chart_set sets that bit.
	/// </summary>
	bool menu_chart_check(GameLib app, int mode)
	{
		return sint_bit_get(app, app.scr_hensu, KEY_DIR_3, 2, mode + 1) == 0;
	}

	void menu_chart_set(GameLib app, int mode)
	{
		sint_bit_set(app, app.scr_hensu, KEY_DIR_3, 2, mode + 1, 1);
	}

	/// <summary>
	/// Starts at page 0, loads that page's image into slot KEY_DIR_16, and blocks menu cancel and
	/// the return soft key until the chart ends.
	/// </summary>
	void menu_chart_init(GameLib app, int mode)
	{
		app.not_flip_cnt = 2;
		app.menu_chart_mode = mode;
		menu_ret_cancel_flg = 1;
		app.soft_key_ret_hide = 1;
		app.menu_chart_cnt = 0;
		image_ptn_set_name_png(app, "set1", KEY_DIR_16, null, -1, MenuChart[mode][app.menu_chart_cnt].Image, KEY_ALL_WORK_IDX);
		app.chartWait = 0;
	}

	/// <summary>
	/// mode must match app.menu_chart_mode. After each page turn, input is ignored for 5 calls.
	/// </summary>
	void menu_chart_ctrl(GameLib app, int mode)
	{
		if (app.menu_chart_mode != -1)
		{
			if (app.chartWait > 0)
			{
				app.chartWait--;
			}
			else
			{
				int stylusFlg = 0;
				// A stylus release counts only when none of the 0x4c9 bits are held.
				if (((app.joyCnt & 0x4c9L) == 0L) && ((app.joyOldOffTrg & 0x4000L) != 0L))
				{
					stylusFlg = 1;
				}
				if (((app.joyTrg & 0x400L) != 0L) || (stylusFlg != 0))
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					app.menu_chart_cnt++;
					app.chartWait = 5;
					// Moving past the last page frees the image, records the chart as seen, and
					// restores the cancel and soft-key state.
					if (app.menu_chart_cnt >= MenuChart[mode].Length)
					{
						image_delete(app, KEY_DIR_16);
						menu_chart_set(app, mode);
						app.menu_chart_cnt = -1;
						app.menu_chart_mode = -1;
						menu_ret_cancel_flg = 0;
						app.soft_key_ret_hide = 0;
						app.not_flip_cnt = 2;
					}
					else
					{
						// A page's image is reloaded only when its name differs from the previous
						// page's.
						if (MenuChart[mode][app.menu_chart_cnt - 1].Image != MenuChart[mode][app.menu_chart_cnt].Image)
						{
							image_delete(app, KEY_DIR_16);
							image_ptn_set_name_png(app, "set1", KEY_DIR_16, null, -1, MenuChart[mode][app.menu_chart_cnt].Image, KEY_ALL_WORK_IDX);
						}
					}
				}
			}
		}
	}

	void menu_chart_draw(GameLib app)
	{
		if (app.menu_chart_mode != -1)
		{
			if (app.menu_chart_cnt >= 0)
			{
				int mode = app.menu_chart_mode;
				MenuChartData data = MenuChart[mode][app.menu_chart_cnt];
				back_mesh_draw(app);
				SprReq(shared_data.all_img[KEY_DIR_16], 480 - (Iget_image_width(shared_data.all_img[KEY_DIR_16]) / 2), 0, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0);
				window_draw(app, 0, 0x1de, 960, 150, KEY_DIR_18, 0, 100, 100);
				draw_ptn(app, 0xd9, 0x380, 0x228 + ((app.sysTim / 8) % 5));
				__setColor(app, 0xffffff);
				// The text lines are spaced KEY_DIR_28 apart and the whole block is shifted up by
				// (lines-1)*KEY_DIR_7 from 0x21e.
				for (int line = 0; line < data.str.Length; line++)
				{
					int line_ofs = line * KEY_DIR_28;
					line_ofs -= (data.str.Length - 1) * KEY_DIR_7;
					drawString_sub(app, get_pname_chg(app, data.str[line]), 480, 0x21e + line_ofs, 1);
				}
				sys_key_req(14, -screen_ofx, 0 - screen_ofy, screen_width, 640 + (screen_ofy * 2), 1, 2);
			}
		}
	}

	void set_3d_camera(GameLib app, int type, int mode, int time, int wait)
	{
		set_3d_camera_sub(app, type, mode, time, wait, Vector3.zero);
	}

	/// <summary>
	/// Reads row type of btl_cam_dat: columns 0–2 are the position, 3–5 Euler angles in degrees,
	/// and 6 the field of view. A request for the type already set changes nothing.
	/// </summary>
	void set_3d_camera_sub(GameLib app, int type, int mode, int time, int wait, Vector3 ofs_tvec)
	{
		if (app.btl_gcam_type != type)
		{
			float x;
			float y;
			float num2 = y = x = 0f;
			_cam = new Vector3(x + btl_cam_dat[type, 0], y + btl_cam_dat[type, 1], num2 + btl_cam_dat[type, 2]);
			_rot = Quaternion.Euler(btl_cam_dat[type, 3], btl_cam_dat[type, 4], btl_cam_dat[type, 5]);
			field_of_view = btl_cam_dat[type, 6];
			app.btl_gcam_type = type;
		}
	}

	/// <summary>
	/// area is based at 6, so area 7 writes entry 1. Size 4 also writes the entry three places on,
	/// size 3 the entry one place back, and size 2 all nine entries.
	/// </summary>
	void area_emy_idx_set(GameLib app, int area, int idx, int size)
	{
		area -= 6;
		if (size == 4)
		{
			app.area_emy_idx_tbl[area] = (sbyte)idx;
			app.area_emy_idx_tbl[area + 3] = (sbyte)idx;
		}
		else if (size == 3)
		{
			app.area_emy_idx_tbl[area] = (sbyte)idx;
			app.area_emy_idx_tbl[area - 1] = (sbyte)idx;
		}
		else if (size == 2)
		{
			for (int i = 0; i < 9; i++)
			{
				app.area_emy_idx_tbl[i] = (sbyte)idx;
			}
		}
		else
		{
			app.area_emy_idx_tbl[area] = (sbyte)idx;
		}
	}
}
