using UnityEngine;

/****************************************************************************
戦闘サブ
*****************************************************************************/

public partial class gameSystem
{
	//	エフェクト要求時の行動キャラ（efe_control が読み出す）
	byte		now_act_ply_obj_idx;
	GameObject	now_act_ply_obj;
	string		now_ply_motion_name = "";
	Vector3		now_act_ply_pos;
	Vector3		now_act_ply_scale = Vector3.one;
	byte		now_act_ply_obj_idx2;
	GameObject	now_act_ply_obj2;
	string		now_ply_motion_name2 = "";
	Vector3		now_act_ply_pos2;
	GameObject	now_tag_obj;
	Vector3		now_tag_pos;
	byte[]		kp_now_act_ply_obj_idx = new byte[200];
	GameObject[]	kp_now_act_ply_obj = new GameObject[200];
	string[]	kp_now_ply_motion_name = new string[200];
	Vector3[]	kp_now_act_ply_pos = new Vector3[200];
	Vector3[]	kp_now_act_ply_scale = new Vector3[200];

	sbyte		menu_stat_img_set_flg;

	/******************************
	バトルモデル（起動時の読み込み）
	*******************************/
	void loadBtlModel( GameLib app )
	{
		GSYS.btl_release_tex_flg2 = false;
		btl_chr_material_load();
	}

	/******************************
	戦闘キャラ画像（モデル）解放
	*******************************/
	void btl_chr_img_init( GameLib app )
	{
		int		i;

		for( i = 0; i < 4; i++ ) {
			if( GSYS.cobj_data_obj[8 + i] != null ) {
				Object.Destroy( GSYS.cobj_data_obj[8 + i] );
				GSYS.cobj_data_obj[8 + i] = null;
			}
			if( GSYS.cobj_data_obj[61 + i] != null ) {
				Object.Destroy( GSYS.cobj_data_obj[61 + i] );
				GSYS.cobj_data_obj[61 + i] = null;
			}
		}
		if( app.btl_map_efe != null ) {
			Object.Destroy( app.btl_map_efe );
			app.btl_map_efe = null;
		}
	}

	/******************************
	戦闘キャラ表示
	*******************************/
	void btl_char_disp( GameLib app )
	{
		int		i;

		for( i = 0; i < app.btl_chr_max; i++ ) {
			if( i < app.btl_ply_max ) {
				if( app.scr_hensu[1211 + i] >= 0 && GSYS.cobj_data_obj[app.scr_hensu[1211 + i]] != null ) {
					g3d_req( GSYS.cobj_data_obj[app.scr_hensu[1211 + i]], -1 );
				}
			}else if( app.btl_chr_hp_write[i] > 0 || app.btl_chr_hp[i] > 0 ) {
				if( GSYS.cobj_data_obj[8 + i - app.btl_ply_max] != null ) {
					g3d_req( GSYS.cobj_data_obj[8 + i - app.btl_ply_max], -1 );
				}
			}
		}
	}

	/******************************
	戦闘コックピット（コマンド窓・対象・敵ＨＰ）
	*******************************/
	void btl_cock_draw( GameLib app )
	{
		int		i, y;

		if( app.btl_result_flg || app.btl_end_flg ) {
			return;
		}
		for( i = app.btl_ply_max; i < app.btl_chr_max; i++ ) {
			if( app.btl_chr_hp[i] > 0 ) {
				emy_hp_bar_draw( app, i );
			}
		}
		if( app.btl_pha == 6 || app.btl_pha == 7 ) {
			tag_sel_draw( app );
		}
		if( app.btl_pha == 2 || app.btl_pha == 6 || app.btl_pha == 7 ) {
			window_draw( app, 20, 300, 300, 20 + app.btl_com_csr_max * 36, 0, 1, 100 );
			setFont( 0, 18 );
			for( i = 0; i < app.btl_com_csr_max; i++ ) {
				y = 310 + i * 36;
				if( i == app.btl_com_csr ) {
					__setColor( app, 0x00FFFF00 );
				}else{
					__setColor( app, 0x00FFFFFF );
				}
				if( app.btl_com_kind[i] == 3 ) {
					drawString_sub( app, item_nam_tbl[app.have_item_list[app.btl_com_skl_list[i]]], 40, y, 0 );
				}else if( app.btl_com_kind[i] == 4 || app.btl_com_kind[i] == 6 ) {
					drawString_sub( app, btl_com_str[app.btl_com_kind[i]], 40, y, 0 );
				}else{
					drawString_sub( app, skill_name_tbl[app.btl_com_skl_list[i]], 40, y, 0 );
				}
			}
		}
	}

	/******************************
	戦闘メッセージ表示
	*******************************/
	void btl_moji_disp( GameLib app )
	{
		btl_msg_log_ctrl( app );
		btl_msg_log_draw( app );
	}

	/******************************
	リザルト表示
	*******************************/
	void btl_pha_result_draw( GameLib app )
	{
		int		i, chr;

		window_draw( app, 180, 120, 600, 400, 0, 1, 100 );
		setFont( 0, 22 );
		__setColor( app, 0x00FFFFFF );
		draw_kazu_str_sub( app, app.btl_get_exp + app.btl_get_exp_bonus, 1, 700, 150, 1, 0, font_size / 2, 0 );
		draw_kazu_str_sub( app, app.btl_get_gold + app.btl_get_gold_bonus, 1, 700, 200, 1, 0, font_size / 2, 0 );
		for( i = 0; i < app.btl_ply_max; i++ ) {
			chr = app.scr_hensu[1211 + i];
			if( chr < 0 || chr >= 4 ) continue;
			drawString_sub( app, app.ply_name_tbl[chr], 220, 260 + i * 50, 0 );
			draw_kazu_str_sub( app, app.scr_hensu[899 + chr], 1, 700, 260 + i * 50, 1, 0, font_size / 2, 0 );
		}
		for( i = 0; i < app.get_item_cnt; i++ ) {
			drawString_sub( app, item_nam_tbl[app.getItem[i]], 220, 460 - ( app.get_item_cnt - 1 - i ) * 30, 0 );
		}
	}

	/******************************
	パーティのステータス表示（戦闘中）
	*******************************/
	void ply_stat_one_draw_sub( GameLib app, int flg )
	{
		int		sel = -1;

		if( app.battle_flg && app.btl_pha == 2 ) {
			sel = app.btl_act_que_tbl[0];
		}
		party_stat_draw( app, sel, -1, 0, 0, 0, 0, flg );
	}

	/// <summary>
	/// Draws the party panels, 196 pixels wide and centred on x = 480, with name, HP, SP and an HP
	/// gauge. Member idx is drawn in yellow (99 marks every member, -1 none). In battle the panels
	/// show the battle slots and their drawn HP and SP, elsewhere the party order.
	/// </summary>
	void party_stat_draw( GameLib app, int idx, int sel, int mode, int chk, int ofs_x, int ofs_y, int flg )
	{
		int		i, n = 0, chr, hp, hpmax, sp, x, y;
		bool	btl = app.battle_flg && app.btl_ply_max > 0;

		for( i = 0; i < 4; i++ ) {
			if( ( btl ? app.scr_hensu[1211 + i] : app.scr_hensu[430 + i] ) >= 0 && ( !btl || i < app.btl_ply_max ) ) n++;
		}
		x = 382 - ( n - 1 ) * 98 + ofs_x;
		y = 530 + ofs_y;
		setFont( 0, 14 );
		for( i = 0; i < 4; i++ ) {
			if( btl ) {
				if( i >= app.btl_ply_max ) break;
				chr = app.scr_hensu[1211 + i];
				hp = app.btl_chr_hp_write[i];
				hpmax = app.btl_chr_hp_max[i];
				sp = app.btl_chr_sp_write[i];
			}else{
				chr = app.scr_hensu[430 + i];
				if( chr < 0 ) continue;
				hp = chr_para_get( app, chr, 6 );
				hpmax = chr_para_get( app, chr, 8 );
				sp = chr_para_get( app, chr, 7 );
			}
			if( chr < 0 || chr >= app.ply_name_tbl.Length ) continue;
			__setColor( app, ( idx == i || idx == 99 ) ? 0x00FFFF00 : 0x00FFFFFF );
			drawString_sub( app, app.ply_name_tbl[chr], x, y, 0 );
			__setColor( app, hp <= hpmax / 5 ? 0x00FF8000 : 0x00FFFFFF );
			draw_kazu_str_sub( app, hp, 1, x + 150, y + 22, 1, 0, font_size / 2, 0 );
			__setColor( app, 0x00FFFFFF );
			draw_kazu_str_sub( app, sp, 1, x + 150, y + 44, 1, 0, font_size / 2, 0 );
			stat_gauge_draw_sub( app, hp, hpmax, x, y + 70, 0, 100, 100 );
			x += 196;
		}
	}

	/// <summary>
	/// A gauge of num out of num_max, 120 pixels wide by 6 high at 100% rates, green on grey.
	/// </summary>
	void stat_gauge_draw_sub( GameLib app, int num, int num_max, int x, int y, int mode, int rate_w, int rate_h )
	{
		int		w = 120 * rate_w / 100;
		int		h = 6 * rate_h / 100;
		int		len;

		if( num_max <= 0 ) num_max = 1;
		if( num < 0 ) num = 0;
		len = (int)( (long)w * num / num_max );
		if( len > w ) len = w;
		__setColor( app, 0x00404040 );
		_fillRect( x, y, w, h );
		__setColor( app, num * 5 <= num_max ? 0x00FF4000 : 0x0040FF40 );
		_fillRect( x, y, len, h );
	}

	/******************************
	ダメージ数字
	*******************************/
	/// <summary>
	/// A damage number centred on x; col 1 is a critical hit (yellow).
	/// </summary>
	void draw_btl_kazu_img( GameLib app, long dam, int keta, int x, int y, int col, int align, int mode )
	{
		if( col == 1 ) {
			__setColor( app, 0x00FFFF00 );
		}else{
			__setColor( app, 0x00FFFFFF );
		}
		drawString_sub( app, dam.ToString(), x, y, 1 );
	}

	/// <summary>
	/// Long numbers drop in one digit at a time: digit n shows after n frames of the request.
	/// btl_dam_moji holds the digits that damage_bunkai_set split out.
	/// </summary>
	void btl_kazu_ani_draw( GameLib app, int i, int x, int y, int keta, int col, int align )
	{
		int		n;
		int		w = font_size / 2;
		int		sx = x - keta * w / 2;

		if( col == 1 ) {
			__setColor( app, 0x00FFFF00 );
		}else{
			__setColor( app, 0x00FFFFFF );
		}
		for( n = 0; n < keta && n < 9; n++ ) {
			if( app.btl_dam_moji[i][n][0] < 0 ) continue;
			if( app.req_dam_tbl[i][7] < n ) break;
			draw_kazu_str_sub( app, app.btl_dam_moji[i][n][0], 1, sx + n * w, y - app.btl_dam_moji[i][n][2], 0, 0, w, 0 );
			if( app.btl_dam_moji[i][n][2] > 0 ) app.btl_dam_moji[i][n][2]--;
		}
	}

	/// <summary>
	/// Splits the damage into digits, highest first, and returns the digit count.
	/// </summary>
	int damage_bunkai_set( GameLib app, int work, long damage )
	{
		int		n, keta;
		string	str;

		if( damage < 0 ) damage *= -1;
		str = damage.ToString();
		keta = str.Length;
		for( n = 0; n < 9; n++ ) {
			if( n < keta ) {
				app.btl_dam_moji[work][n][0] = (sbyte)( str[n] - '0' );
				app.btl_dam_moji[work][n][1] = (sbyte)n;
				app.btl_dam_moji[work][n][2] = 6;
			}else{
				app.btl_dam_moji[work][n][0] = -1;
				app.btl_dam_moji[work][n][1] = -1;
				app.btl_dam_moji[work][n][2] = 0;
			}
		}
		return keta;
	}

	/******************************
	ダメージ要求
	*******************************/
	long dam_draw_req_sub( GameLib app, int idx, long damage, int wait, int flg )
	{
		return dam_draw_req( app, idx, damage, flg, 28, wait );
	}

	/// <summary>
	/// Caps a damage amount at 9999999 (mode 0) or, for recovery (mode 1), at 999999.
	/// </summary>
	long damage_counter_stop( GameLib app, long damage, int mode = 0 )
	{
		long	max = 9999999L;

		if( mode == 1 ) max = 999999L;
		if( damage > max ) damage = max;
		if( damage < -max ) damage = -max;
		return damage;
	}

	long damage_counter_stop2( GameLib app, long damage, int mode )
	{
		return damage_counter_stop( app, damage, 0 );
	}

	/// <summary>
	/// A hit on an enemy counts toward the combo; the drawn count is raised by dam_draw.
	/// </summary>
	void skl_combo_num_add( GameLib app, int idx )
	{
		app.skl_combo_num++;
		if( app.skl_combo_num > 999 ) {
			app.skl_combo_num = 999;
		}
	}

	/// <summary>
	/// Extra hits of a multi-hit weapon: the damage is drawn like a normal hit, and below the
	/// threshold it is drawn as 0.
	/// </summary>
	void plu_hit_dam_set( GameLib app, int idx, long damage, int wait, int val, int mode, int atk, int flg )
	{
		damage = dam_draw_req_sub( app, idx, damage * -1L, wait, flg ) * -1L;
		app.btl_damage_point = damage;
		app.all_damage_point = damage;
		if( damage != 0 ) {
			skl_combo_num_add( app, atk );
		}
	}

	/// <summary>
	/// Damage of a combo partner's strike: half the attacker's normal hit.
	/// </summary>
	void renkei_dam_set( GameLib app, int idx, int atk )
	{
		long	dam;

		if( app.btl_chr_hp[idx] <= 0 ) return;
		dam = btl_damage_get( app, atk, idx, 0, -1 ) / 2;
		if( dam < 1 ) dam = 1;
		dam_draw_req_sub( app, idx, dam * -1L, KEY_DIR_16, 2 );
		app.btl_chr_flg2[atk] &= ~0x80000;
	}

	/// <summary>
	/// Damage of hit hit_no after the per-hit checks. Guarding is already taken off by
	/// btl_damage_get, so the damage stays as it is.
	/// </summary>
	long nor_atk_dam_chk_chk( GameLib app, int atk, int idx, long damage, int hit_no )
	{
		return damage;
	}

	/******************************
	通常攻撃データ設定
	*******************************/
	void btl_attack_dat_set( GameLib app )
	{
		app.btl_com_dat = 1;
		app.skillIdxSta = 0;
		app.btl_effect = 13;
		app.nor_atk_num = 1;
		app.keep_atk_wait = 0;
		app.btlaniTime = 0;
		app.atk_hit_draw_flg = app.atk_hit_draw_flg2 = false;
	}

	/// <summary>
	/// Target of a normal attack. A dead enemy target moves to the first living one of the
	/// target's side. The target is stored in btl_tag_set_tbl.
	/// </summary>
	int nor_atk_tag_set( GameLib app, int idx, int tag )
	{
		int		i, top, max;

		if( tag < 0 || tag >= app.btl_chr_max || app.btl_chr_hp[tag] <= 0 ) {
			top = ( idx < app.btl_ply_max ) ? app.btl_ply_max : 0;
			max = ( idx < app.btl_ply_max ) ? app.btl_chr_max : app.btl_ply_max;
			for( i = top; i < max; i++ ) {
				if( app.btl_chr_hp[i] > 0 ) {
					tag = i;
					break;
				}
			}
		}
		btl_target_reset( app );
		return btl_target_set( app, tag );
	}

	void nor_atk_flg_reset( GameLib app )
	{
		int		i;

		for( i = 0; i < app.btl_chr_max; i++ ) {
			app.nor_atk_hit_flg[i] = false;
			app.nor_atk_cri_flg[i] = false;
		}
		app.atk_hit_draw_flg = app.atk_hit_draw_flg2 = false;
		app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg_chk2 = false;
	}

	/// <summary>
	/// Returns 1 when idx can be struck by a normal attack (it is alive).
	/// </summary>
	int btl_atk_chk( GameLib app, int idx )
	{
		if( app.btl_chr_hp[idx] <= 0 ) return 0;
		return 1;
	}

	/// <summary>
	/// Percent of the enemy's drawn size. btl_chr_make already scales btl_chr_width and
	/// btl_chr_height by the model scale, so it is 100.
	/// </summary>
	int emy_draw_rate_get( GameLib app, int idx )
	{
		return 100;
	}

	/// <summary>
	/// Returns 1 while idx is hidden from normal attacks; nothing hides a fighter here.
	/// </summary>
	int ace_shade_chk( GameLib app, int idx, int mode )
	{
		return 0;
	}

	/// <summary>
	/// Percent chance of a follow-up attack after a kill.
	/// </summary>
	int datk_rand_get( GameLib app, int idx )
	{
		return soubi_kouka_chk_sub( app, idx, 86, 1 );
	}

	/// <summary>
	/// Returns 1 when the script battle made idx unable to die (its bit in btl_chr_no_death, set
	/// by the ND command).
	/// </summary>
	int non_death_chk( GameLib app, int idx )
	{
		if( (app.btl_chr_no_death & ( 1 << idx )) != 0 ) {
			return 1;
		}
		return 0;
	}

	/******************************
	ステータスフラグ（mode 0 付与、1 解除）
	*******************************/
	void btl_stat_flg_set( GameLib app, int idx, int flg, int mode )
	{
		if( mode == 0 ) {
			app.btl_chr_stat[idx] |= (short)flg;
		}else{
			app.btl_chr_stat[idx] &= (short)~flg;
		}
	}

	void btl_chr_flg_set( GameLib app, int idx, int flg )
	{
		app.btl_chr_flg[idx] |= flg;
	}

	void btl_chr_flg_set3( GameLib app, int idx, int flg )
	{
		app.btl_chr_flg3[idx] |= flg;
	}

	void bad_stat_del( GameLib app, int idx )
	{
		app.btl_chr_stat[idx] &= unchecked((short)~0xBF00);
		app.btl_chr_flg3[idx] &= ~(4194304 | 8388608 | 131072 | 32768);
	}

	/******************************
	復活（rate は最大ＨＰの％）
	*******************************/
	void revival_set( GameLib app, int idx, int rate )
	{
		int		hp = app.btl_chr_hp_max[idx] * rate / 100;

		if( hp < 1 ) hp = 1;
		app.btl_chr_hp[idx] = hp;
		app.btl_chr_hp_write[idx] = hp;
		app.btl_chr_stat[idx] = 0;
		//	行動順の最後に戻す
		if( app.btl_chr_death > 0 ) app.btl_chr_death--;
		app.btl_act_que_tbl[app.btl_chr_max - app.btl_chr_death - 1] = (short)idx;
		if( idx < app.btl_ply_max ) {
			btl_animation_req( app.scr_hensu[1211 + idx], 0, 0.1f, 0, 0 );
			sint_set2( app, app.scr_hensu, 555 + app.scr_hensu[1211 + idx], 1276 + app.scr_hensu[1211 + idx], hp );
		}
		app.btl_pha = KEY_DIR_18;
	}

	/******************************
	能力アップ・ダウン（全項目）
	*******************************/
	void para_all_up_set( GameLib app, int idx, int num, int wait )
	{
		para_chg_dat_set( app, idx, num, wait, 1, 5, 5, KEY_DIR_SC_UP, KEY_DIR_11, 1 );
		para_chg_dat_set( app, idx, num, wait, 2, 5, 5, KEY_DIR_SC_DN, KEY_DIR_11, 1 );
		para_chg_dat_set( app, idx, num, wait, 3, 5, 5, 14, KEY_DIR_11, 1 );
		para_chg_dat_set( app, idx, num, wait, 0, 5, 5, 11, KEY_DIR_11, 1 );
	}

	/// <summary>
	/// Lowers every stat of idx by num when a roll under rate lands; returns how many changed.
	/// </summary>
	int para_all_down_set( GameLib app, int idx, int num, int rate, int wait, int mode, int miss )
	{
		int		cnt = 0;

		if( srnd( app ) % 100 >= rate ) return 0;
		cnt += para_chg_dat_set( app, idx, num * -1, wait, 5, 5, 5, KEY_DIR_2, -25, 1 ) != 0 ? 1 : 0;
		cnt += para_chg_dat_set( app, idx, num * -1, wait + KEY_DIR_2, 6, 5, 5, KEY_DIR_3, -25, 1 ) != 0 ? 1 : 0;
		cnt += para_chg_dat_set( app, idx, num * -1, wait + KEY_DIR_2 * 2, 4, 5, 5, KEY_DIR_1, -25, 1 ) != 0 ? 1 : 0;
		cnt += para_chg_dat_set( app, idx, num * -1, wait + KEY_DIR_2 * 3, 7, 5, 5, KEY_DIR_4, -25, 1 ) != 0 ? 1 : 0;
		return cnt;
	}

	/******************************
	ミニ化
	*******************************/
	void btl_mini_dat_set( GameLib app, int idx, int mode )
	{
		app.btl_chr_flg2[idx] |= 0x42000000;
		btl_chr_scale_req_set( app, idx, (int)( app.btl_chr_scale_kp[idx, 0] * 50f ), 30, 0 );
	}

	void btl_mini_pos_reset( GameLib app, int idx )
	{
		if( idx < app.btl_ply_max ) {
			btl_chr_2d_pos_set( app, idx, app.scr_hensu[1211 + idx] );
		}else{
			btl_chr_2d_pos_set( app, idx, 8 + idx - app.btl_ply_max );
		}
	}

	/******************************
	通常攻撃エフェクト
	*******************************/
	int btl_nor_atk_efe_set( GameLib app, int idx, int tag, int mode, Vector3 ofs )
	{
		efe_pos_set( app, tag - 1, 0 );
		return effect_request2( 440, app.efe_pos[0] + (int)( ofs.x * 100 ), app.efe_pos[1] + (int)( ofs.y * 100 ), app.efe_pos[2] + (int)( ofs.z * 100 ), tag, 0, 1.0f, new Vector3( 0, 0, 0 ), new Vector3( 0, 0, 0 ), 1 );
	}

	/******************************
	モンスター構成
	*******************************/
	void now_monster_set( GameLib app, int grp )
	{
		int		i;

		for( i = 0; i < 4; i++ ) {
			if( grp >= 0 && grp < monster_group_tbl.Length && i < monster_group_tbl[grp].Length && monster_group_tbl[grp][i] >= 0 ) {
				app.now_monster_group_tbl[i] = monster_group_tbl[grp][i];
			}else{
				app.now_monster_group_tbl[i] = -1;
			}
		}
	}

	/// <summary>
	/// Copies each member's row of monster_data_tbl into monster_dat_tbl, in the order the group
	/// lists them.
	/// </summary>
	void monster_set( GameLib app, int grp )
	{
		int		i, j, k = 0;

		for( i = 0; i < 4; i++ ) {
			if( app.now_monster_group_tbl[i] < 0 ) continue;
			for( j = 0; j < app.monster_dat_tbl[k].Length && j < monster_data_tbl[app.now_monster_group_tbl[i]].Length; j++ ) {
				app.monster_dat_tbl[k][j] = monster_data_tbl[app.now_monster_group_tbl[i]][j];
			}
			app.btl_emy_lv[k] = (short)app.monster_dat_tbl[k][3];
			k++;
		}
	}

	void btl_mon_name_get( GameLib app, int grp )
	{
		int		i, k = 0;

		for( i = 0; i < 4; i++ ) {
			app.btl_mon_name[i] = "";
		}
		for( i = 0; i < 4; i++ ) {
			if( app.now_monster_group_tbl[i] < 0 ) continue;
			if( app.now_monster_group_tbl[i] < monster_name_tbl.Length ) {
				app.btl_mon_name[k] = monster_name_tbl[app.now_monster_group_tbl[i]];
			}
			k++;
		}
	}

	/// <summary>
	/// Fills the enemy's five special-move slots from row tbl_no of monster_skill_tbl. Only the
	/// first num entries are taken; empty entries stay -120.
	/// </summary>
	void monster_skill_tbl_set( GameLib app, int emy_no, int tbl_no, int num )
	{
		int		i;

		if( tbl_no < 0 || tbl_no >= monster_skill_tbl.Length ) return;
		app.btl_mst_skl_tbl_no[emy_no] = (sbyte)( tbl_no + 1 );
		for( i = 0; i < num && i < 5; i++ ) {
			if( i < monster_skill_tbl[tbl_no].Length && monster_skill_tbl[tbl_no][i] > 0 ) {
				app.btl_emy_skill[emy_no][i] = monster_skill_tbl[tbl_no][i];
			}else{
				app.btl_emy_skill[emy_no][i] = -120;
			}
		}
	}

	/******************************
	パーティの作戦（自動戦闘の行動率）
	*******************************/
	void btl_brain_set( GameLib app )
	{
		int		i, j, s;

		for( i = 0; i < 4; i++ ) {
			s = app.scr_hensu[1174 + i];
			if( s < 0 || s >= btl_brain_dat_tbl.Length ) s = 0;
			for( j = 0; j < 14; j++ ) {
				app.job_brain_tbl[i, j] = btl_brain_dat_tbl[s][j];
			}
		}
	}

	/******************************
	スキル使用データ設定
	*******************************/
	void btl_skill_use_dat_set( GameLib app, int list_idx, int tag )
	{
		int		act = app.btl_act_que_tbl[0];
		int		sp;

		if( list_idx >= 0 ) {
			app.skillIdxSta = app.have_item_list[list_idx];
		}
		app.btl_com_dat = 2;
		sp = skill_data_tbl[app.skillIdxSta][0];
		if( act < app.btl_ply_max ) {
			sp = ace_shouhi_sp_get( app, act, sp, app.skillIdxSta );
		}
		app.btl_chr_sp[act] -= sp;
		if( app.btl_chr_sp[act] < 0 ) app.btl_chr_sp[act] = 0;
		app.btl_chr_sp_write[act] = app.btl_chr_sp[act];
		if( act < app.btl_ply_max ) {
			app.scr_hensu[571 + app.scr_hensu[1211 + act]] = (short)app.btl_chr_sp[act];
		}
		btl_target_reset( app );
		skl_target_set( app, tag, skill_data_tbl[app.skillIdxSta][3] );
		app.Attack_Target = (short)tag;
	}

	/// <summary>
	/// Sets the targets of a skill with target type tag on idx: types 1 (all enemies) and 3 (all
	/// allies) take every living member of idx's side, any other type idx alone.
	/// </summary>
	void skl_target_set_sub( GameLib app, int idx, int tag, int mode )
	{
		int		i, top, max;

		if( tag == 1 || tag == 3 ) {
			top = ( idx < app.btl_ply_max ) ? 0 : app.btl_ply_max;
			max = ( idx < app.btl_ply_max ) ? app.btl_ply_max : app.btl_chr_max;
			for( i = top; i < max; i++ ) {
				if( app.btl_chr_hp[i] > 0 ) {
					btl_target_set_sub( app, i, mode );
				}
			}
		}else{
			btl_target_set_sub( app, idx, mode );
		}
	}

	/// <summary>
	/// Lists in have_item_list the skills the member chr has learned (bit field at 763 + chr * 15)
	/// that can be used in battle: not passive (column 2 below 9). zoku_bits is not tested.
	/// </summary>
	void use_skill_list_set( GameLib app, int zoku_bits, int chr, int use_mode )
	{
		int		i;

		app.have_item_list_max = 0;
		if( chr < 0 || chr >= 4 ) return;
		for( i = 1; i < skill_data_tbl.Length && i < skill_name_tbl.Length && app.have_item_list_max < app.have_item_list3.Length; i++ ) {
			if( sint_bit_get( app, app.scr_hensu, 763 + chr * 15, 15, i + 1 ) == 0 ) continue;
			if( skill_data_tbl[i][2] >= 9 ) continue;
			app.have_item_list3[app.have_item_list_max] = 0;
			app.have_item_list[app.have_item_list_max++] = (short)i;
		}
	}

	/// <summary>
	/// Picks from have_item_list into bh_item_list the skills of kind kind_a or kind_b (column 2).
	/// </summary>
	void have_skill_list_data_get( GameLib app, int kind_a, int kind_b )
	{
		int		i;

		app.bh_item_list_max = 0;
		for( i = 0; i < app.have_item_list_max; i++ ) {
			if( skill_data_tbl[app.have_item_list[i]][2] == 1 || skill_data_tbl[app.have_item_list[i]][2] == kind_a || skill_data_tbl[app.have_item_list[i]][2] == kind_b ) {
				app.bh_item_list[app.bh_item_list_max++] = (short)i;
			}
		}
	}

	/// <summary>
	/// Lists the affordable attack skills (mode 1) or self-target skills (mode 0) for action.
	/// </summary>
	void have_skill_list_data_get_sub( GameLib app, int action, int mode, int chr_idx )
	{
		int		i, s;

		app.bh_item_list_max = 0;
		for( i = 0; i < app.have_item_list_max; i++ ) {
			s = app.have_item_list[i];
			if( app.btl_chr_sp[chr_idx] < skill_data_tbl[s][0] ) continue;
			if( mode == 0 ) {
				if( skill_data_tbl[s][3] != 2 ) continue;
			}else{
				if( skill_data_tbl[s][2] == 1 || skill_data_tbl[s][3] == 2 || skill_data_tbl[s][3] == 3 ) continue;
			}
			app.bh_item_list[app.bh_item_list_max++] = (short)i;
		}
	}

	/// <summary>
	/// The living party member whose HP is at or below rate percent. Mode -1 returns the lowest
	/// such member (or -1), mode 0 returns how many there are. Rate 0 looks for downed members.
	/// </summary>
	int hp_down_chr_get( GameLib app, int rate, int mode )
	{
		int		i, cnt = 0, ret = -1;
		long	low = long.MaxValue, r;

		for( i = 0; i < app.btl_ply_max; i++ ) {
			if( rate == 0 ) {
				if( app.btl_chr_hp[i] > 0 ) continue;
				r = 0;
			}else{
				if( app.btl_chr_hp[i] <= 0 ) continue;
				r = (long)app.btl_chr_hp[i] * 100 / ( app.btl_chr_hp_max[i] == 0 ? 1 : app.btl_chr_hp_max[i] );
				if( r > rate ) continue;
			}
			cnt++;
			if( r < low ) {
				low = r;
				ret = i;
			}
		}
		return ( mode == 0 ) ? cnt : ret;
	}

	/// <summary>
	/// The best healing skill in bh_item_list: mode 1 only party-wide heals (target type 3), mode
	/// 0 any heal. Returns the have_item_list index, or -1.
	/// </summary>
	int best_heel_skill_get( GameLib app, int tag, int mode, int chr_idx )
	{
		int		i, s, ret = -1, pw = -1;

		for( i = 0; i < app.bh_item_list_max; i++ ) {
			s = app.have_item_list[app.bh_item_list[i]];
			if( skill_data_tbl[s][2] != 1 ) continue;
			if( mode == 1 && skill_data_tbl[s][3] != 3 ) continue;
			if( app.btl_chr_sp[chr_idx] < skill_data_tbl[s][0] ) continue;
			if( skill_data_tbl[s][7] > pw ) {
				pw = skill_data_tbl[s][7];
				ret = app.bh_item_list[i];
			}
		}
		return ret;
	}

	/// <summary>
	/// A party member with a bad status (0xBF00); mode 1 also leaves the curing skill's list index
	/// in itemIdx. Returns -1 when nobody needs curing or no skill cures.
	/// </summary>
	int stat_abnormal_chr_get( GameLib app, int mode )
	{
		int		i, j, s;

		for( i = 0; i < app.btl_ply_max; i++ ) {
			if( app.btl_chr_hp[i] <= 0 || (app.btl_chr_stat[i] & 0xBF00) == 0 ) continue;
			if( mode == 0 ) return i;
			for( j = 0; j < app.bh_item_list_max; j++ ) {
				s = app.have_item_list[app.bh_item_list[j]];
				if( skill_data_tbl[s][8] == 6 ) {
					app.itemIdx = app.bh_item_list[j];
					app.Attack_Target = (short)i;
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// A party buff (column 2 of 4) from bh_item_list: leaves its list index in itemIdx and
	/// returns the first living member, or -1.
	/// </summary>
	int skill_all_up_kouka_tag_chk( GameLib app, int mode )
	{
		int		i;

		for( i = 0; i < app.bh_item_list_max; i++ ) {
			if( skill_data_tbl[app.have_item_list[app.bh_item_list[i]]][2] == 4 ) {
				app.itemIdx = app.bh_item_list[i];
				return btl_tag_next_get( app, -1, 0, 1 );
			}
		}
		return -1;
	}

	/******************************
	アイテム（戦闘中）
	*******************************/
	/// <summary>
	/// Lists in have_item_list the held items numbered below top, num_max kinds, usable in
	/// battle (item_effect_no_tbl column 0 not -1).
	/// </summary>
	void btl_item_list_set( GameLib app, int top, int mode, int num_max )
	{
		int		i;

		app.have_item_list_max = 0;
		for( i = 0; i < top && i < item_effect_no_tbl.Length && app.have_item_list_max < num_max; i++ ) {
			if( item_effect_no_tbl[i][0] == -1 ) continue;
			if( get_have_item_num( app, i, mode ) <= 0 ) continue;
			app.have_item_list[app.have_item_list_max++] = (short)i;
		}
	}

	void btl_item_use_dat_set( GameLib app, int list_idx, int mode, int tag )
	{
		app.btl_com_dat = 3;
		app.btl_effect = 14;
		app.itemIdx = (short)list_idx;
		app.btl_damage_point = item_effect_no_tbl[app.have_item_list[list_idx]][3];
		btl_target_reset( app );
		skl_target_set( app, tag, item_effect_no_tbl[app.have_item_list[list_idx]][1] );
	}

	void semi_auto_dat_set( GameLib app, int chr_idx, int com, int dat )
	{
		btl_main_char_cmd_keep( app, chr_idx, com, dat, app.Attack_Target, 0, 0 );
	}

	/// <summary>
	/// The first support item (item_effect_no_tbl column 2 bits 0xF000) held, as a list index; the
	/// target is the acting member. -1 when none.
	/// </summary>
	short support_item_tag_set( GameLib app )
	{
		int		i;

		for( i = 0; i < app.have_item_list_max; i++ ) {
			if( (item_effect_no_tbl[app.have_item_list[i]][2] & 0xF000) != 0 ) {
				app.Attack_Target = app.btl_act_que_tbl[0];
				return (short)i;
			}
		}
		return -1;
	}

	/// <summary>
	/// In semi-auto mode the party acts by its strategy, so battles start in auto.
	/// </summary>
	void semi_auto_com_chk( GameLib app )
	{
		if( app.btl_auto_flg_keep ) {
			app.btl_auto_flg = true;
		}
	}

	/// <summary>
	/// The heal amount of skill skl used with magic power mnd: column 11 percent of mnd, plus
	/// column 12 flat.
	/// </summary>
	int heal_hp_damage_get( GameLib app, int mnd, int skl, int idx, int mode )
	{
		int		heal = mnd * ( skill_data_tbl[skl][11] == 0 ? 100 : skill_data_tbl[skl][11] ) / 100 + skill_data_tbl[skl][12];

		if( heal < 1 ) heal = 1;
		return heal;
	}

	/******************************
	武器入手（戦闘）
	*******************************/
	/// <summary>
	/// Puts weapon item_no at level lv into the bag, or into shop slot -shop_no - 1 when shop_no is
	/// negative. Returns the list index, or -1 when the bag is full.
	/// </summary>
	int btl_wep_get( GameLib app, int item_no, int lv, int num, int shop_no, int mode )
	{
		if( shop_no < 0 ) {
			return shop_wep_data_set( app, item_no, shop_no * -1 - 1, (short)lv );
		}
		return add_have_wep_item( app, item_no, mode, (short)lv );
	}

	/******************************
	並び・隊列
	*******************************/
	/// <summary>
	/// Battle slot of member chr (its place in scr_hensu 1211..1216), or -1.
	/// </summary>
	int btl_tairetu_idx_get( GameLib app, int chr )
	{
		int		i;

		for( i = 0; i < 6; i++ ) {
			if( app.scr_hensu[1211 + i] == chr ) return i;
		}
		return -1;
	}

	/// <summary>
	/// Member in formation slot idx, or -1.
	/// </summary>
	int btl_tairetu_idx_get2( GameLib app, int idx )
	{
		if( idx < 0 || idx >= 6 ) return -1;
		return app.scr_hensu[1211 + idx];
	}

	/// <summary>
	/// Party order index of member chr (its place in scr_hensu 430..435), or -1.
	/// </summary>
	int btl_narabi_idx_get( GameLib app, int chr )
	{
		int		i;

		for( i = 0; i < 6; i++ ) {
			if( app.scr_hensu[430 + i] == chr ) return i;
		}
		return -1;
	}

	int btl_narabi_idx_get2( GameLib app, int chr )
	{
		int		i;

		for( i = 0; i < 4; i++ ) {
			if( app.scr_hensu[430 + i] == chr ) return i;
		}
		return -1;
	}

	/// <summary>
	/// Battle slot of a script character code: 210 + member number for a party member, 218 + n
	/// for the n-th enemy, which follows the formation.
	/// </summary>
	int btl_chr_idx_get( GameLib app, int chr )
	{
		if( chr >= 218 ) {
			return tairetu_num_get( app ) + chr - 218;
		}
		return btl_tairetu_idx_get( app, chr - 210 );
	}

	/// <summary>
	/// Formation set by the script: member chr moves to the front of the formation.
	/// </summary>
	void jinkei_set( GameLib app, int chr )
	{
		int		i, idx = btl_tairetu_idx_get( app, chr );

		if( idx <= 0 ) return;
		for( i = idx; i > 0; i-- ) {
			app.scr_hensu[1211 + i] = app.scr_hensu[1211 + i - 1];
		}
		app.scr_hensu[1211] = (short)chr;
	}

	/******************************
	敵エリア
	*******************************/
	/// <summary>
	/// Enemy slot placed in battle area area (6..14), from area_emy_idx_tbl; -1 when empty.
	/// </summary>
	int area_emy_idx_get( GameLib app, int area )
	{
		if( area < 6 || area - 6 >= app.area_emy_idx_tbl.Length ) {
			return -1;
		}
		return app.area_emy_idx_tbl[area - 6];
	}

	/******************************
	フィールドの全体ダメージ（床・毒）
	*******************************/
	/// <summary>
	/// Takes dmg percent of max HP (at least 1, leaving 1) from member idx, or from everyone when
	/// idx is -1. Returns 1 when someone was hurt.
	/// </summary>
	int party_dmg( GameLib app, int idx, int dmg )
	{
		int		i, chr, hp, d, ret = 0;

		for( i = 0; i < 4; i++ ) {
			chr = app.scr_hensu[430 + i];
			if( chr < 0 || ( idx != -1 && chr != idx ) ) continue;
			hp = chr_para_get( app, chr, 6 );
			if( hp <= 1 ) continue;
			d = chr_para_get( app, chr, 8 ) * dmg / 100;
			if( d < 1 ) d = 1;
			hp -= d;
			if( hp < 1 ) hp = 1;
			sint_set2( app, app.scr_hensu, 555 + chr, 1276 + chr, hp );
			ret = 1;
		}
		return ret;
	}

	/******************************
	スクリプト待ち条件
	*******************************/
	/// <summary>
	/// Clears the wait conditions of a script battle. Each W command of msg_game_set moves to the
	/// next slot before filling it, so the index starts at -1.
	/// </summary>
	void btl_wait_jyoken_reset( GameLib app )
	{
		int		i;

		for( i = 0; i < app.scr_btl_wait.Length; i++ ) {
			app.scr_btl_wait[i] = -1;
			app.scr_btl_wait_dat[i] = 0;
			app.scr_btl_wait_chr[i] = -1;
			app.scr_btl_wait_label[i] = -1;
		}
		app.scr_btl_wait_idx = -1;
		app.btl_chr_no_death = 0;
		app.btl_chr_one_death = 0;
	}

	/******************************
	補助スキル
	*******************************/
	void get_skill_tbl_clear( GameLib app )
	{
		int		i, j;

		for( i = 0; i < app.btl_get_skill.Length; i++ ) {
			for( j = 0; j < app.btl_get_skill[i].Length; j++ ) {
				app.btl_get_skill[i][j] = -1;
				app.btl_get_skill_idx[i][j] = -1;
			}
		}
		app.get_bskill_num = -1;
	}

	void bskill_exp_add( GameLib app, int idx, int skl )
	{
		use_skill_count_add( app, idx, skl );
	}

	/// <summary>
	/// Marks learned every skill of member chr whose learning level (skill_data_tbl column 15) the
	/// member has reached. Column 14 holds the member number plus one.
	/// </summary>
	void bskill_master_chk( GameLib app, int chr, int mode )
	{
		int		i;

		if( chr < 0 || chr >= 4 ) return;
		for( i = 1; i < skill_data_tbl.Length; i++ ) {
			if( skill_data_tbl[i][14] != chr + 1 ) continue;
			if( app.scr_hensu[899 + chr] >= skill_data_tbl[i][15] ) {
				sint_bit_set( app, app.scr_hensu, 763 + chr * 15, 15, i + 1, 1 );
			}
		}
	}

	/// <summary>
	/// Power percent of a learned skill: 100.
	/// </summary>
	int bskill_pw_get( GameLib app, int chr, int skl, int pw, int mode )
	{
		return 100;
	}

	void bcombo_data_init( GameLib app )
	{
		app.bcombo_num_idx = 0;
		app.bcombo_num_max = 0;
		app.bcombo_ply_flg = false;
		app.bcombo_ply_flg2 = false;
	}

	/// <summary>
	/// Grows every customise parameter (0..4) to its level limit.
	/// </summary>
	void auto_kyouka_set( GameLib app )
	{
		int		i;

		for( i = 0; i < 5; i++ ) {
			app.scr_hensu[3489 + i] = (short)next_para_lv_max( i );
		}
		ace_soubi_hensu_chk( app );
	}

	/// <summary>
	/// Clears the equipment values of members whose slots are empty.
	/// </summary>
	void ace_soubi_hensu_chk( GameLib app )
	{
		int		i;

		for( i = 0; i < 4; i++ ) {
			if( app.scr_hensu[627 + i] < 0 ) app.scr_hensu[627 + i] = -1;
			if( app.scr_hensu[755 + i] < 0 ) app.scr_hensu[755 + i] = -1;
		}
	}

	/// <summary>
	/// Adds num to the bonus part of one stat of member idx: kind 0 HP, 1 SP, 2 attack, 3 defence,
	/// 4 evasion, 5 stance (the added entries that chr_para_get sums).
	/// </summary>
	void stat_add_set( GameLib app, int idx, int kind, int num, int mode )
	{
		switch( kind ) {
		case 0:
			sint_set2( app, app.scr_hensu, 707 + idx, 1292 + idx, sint_get2( app, app.scr_hensu, 707 + idx, 1292 + idx ) + num );
			break;
		case 1:
			app.scr_hensu[715 + idx] += (short)num;
			break;
		case 2:
			app.scr_hensu[723 + idx] += (short)num;
			break;
		case 3:
			app.scr_hensu[731 + idx] += (short)num;
			break;
		case 4:
			app.scr_hensu[747 + idx] += (short)num;
			break;
		case 5:
			app.scr_hensu[739 + idx] += (short)num;
			break;
		}
	}

	/******************************
	メニュー：ステータス・スキル
	*******************************/
	/// <summary>
	/// Opens the status screen on the first member: its model and its skill list, moved with
	/// the list cursor of the item menu.
	/// </summary>
	void menu_stat_init( GameLib app )
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.show_chr = 0;
		app.selPos = 0;
		app.selGrp = 2;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.menu_stat_skill_flg = true;
		app.player_max = (sbyte)player_num_get( app );
		menu_stat_img_set( app, app.scr_hensu[1211 + app.show_chr] );
		use_skill_list_set( app, 0, app.scr_hensu[1211 + app.show_chr], 3 );
		add_menu( new Delegate( menu_item_ctrl ),
				  new Delegate( menu_stat_skill_draw ),
				  new Delegate( menu_stat_top_ret ) );
	}

	/// <summary>
	/// The skill list of the status menu; in battle with the tab row and target indicator.
	/// </summary>
	void menu_stat_skill_draw( GameLib app )
	{
		if( app.battle_flg ) {
			chr_skill_draw( app, 1 );
		}else{
			chr_skill_draw( app, 0 );
		}
	}

	/// <summary>
	/// Tabs of member j's skill list: one per usable attribute, then the member's own skills and
	/// the other skills.
	/// </summary>
	int skill_tab_num_get( GameLib app, int j )
	{
		return app.use_zoku_max + 2;
	}

	/// <summary>
	/// Returns true for the tab of skills taught by trust; no member has such skills here.
	/// </summary>
	bool trust_skill_tab_chk( GameLib app, int j, int tab )
	{
		return false;
	}

	/// <summary>
	/// The description text of skill skl for member chr; the table text is shown as it is.
	/// </summary>
	string skl_setumei_chk( GameLib app, int chr, string str, int skl )
	{
		return str;
	}

	void cock_half_wait_init( GameLib app )
	{
		app.cock_half_wait = 0;
	}

	/******************************
	フィールドのプレイヤーアクション
	*******************************/
	void ply_status_init( GameLib app )
	{
		app.ply_act_flg = -1;
		app.ply_act_num = -1;
	}

	void ply_act_init( GameLib app, int idx, int act )
	{
		app.ply_act_flg = act;
		app.ply_act_num = idx;
	}

	/// <summary>
	/// One step of the running action: the action ends at once and the player stands.
	/// </summary>
	int ply_act_go( GameLib app, int num )
	{
		app.ply_act_flg = -1;
		return 0;
	}

	/// <summary>
	/// Mode 0: an action is running; mode 2: the player may step on a moving floor (no action).
	/// </summary>
	bool ply_status_chk( GameLib app, int mode )
	{
		if( mode == 0 ) {
			return app.ply_act_flg > 0;
		}
		return app.ply_act_flg <= 0;
	}

	// The skill list's form: 0 when point covers the cost of skill skl for fighter chr.
	int skill_use_chk(GameLib app, int chr, int skl, int idx, int kind, int point, int mode)
	{
		if (point < ace_shouhi_sp_get(app, chr, skill_data_tbl[skl][0], skl)) {
			return 1;
		}
		return 0;
	}
}
