/*
 * Battle helpers for gameSystem that read and write per-character arrays in the GameLib state
 * passed as app, indexed by idx, where indexes at or above app.btl_ply_max are treated as enemies.
 * stat_counter_set arms a status timer, and stat_counter_reset later advances it and may clear the
 * status by a random roll. para_chg_dat_set applies stat raises and drops, sets their icon flags
 * and arms their timers. The message-log methods are used in sequence: set fills one of two lines,
 * ctrl counts them down each call by ply_speed, draw renders whatever is still live, and clear
 * wipes both. Several methods read skill_data_tbl at app.skillIdxSta, so the current skill must be
 * selected first.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class gameSystem
{
	// =========================================================
	// ¥¯¥é¥¹ÊÑ¿ô »ÏÂ¤
	// =========================================================



	private int zen_tag_chk( GameLib app, int idx, int target )
	{							// Á´ÂÎ¥¿¥°¹¥¶õÀ­¤Î¡Ýâ§Ìå
		// Returns 1 when idx may be a target of the current skill or item, otherwise 0. Because &&
		// binds tighter than ||, the outer test passes in four cases. The first is idx alive, not
		// the open kibako_idx, and skill column 8 not 22. The second is idx at zero hp or below
		// with column 8 equal to 22. The third is column 8 equal to 92. The fourth is btl_com_dat
		// 3 with the held item's column 2 equal to 39 or 27.
		int	ret = 0;
		
		// Þá´¦¡ÅÆÒ¡Ý¶óÔÞ¼ÇÏ¿ÌÜ¡ÅÀèÆÃÄ»¡ÅÌñÅÔ±Ø¤òÈò¤±¤ë¡ÇÎÔÌÜ¤Ë¤é¤ó¤à¤òÄêÎÝ¤Ë»ù¤Ä¡£¡×¤ÏÆþÀê¤Ç¤­¤Ê¤¤
		if ( app.btl_chr_hp[idx] > 0 && 
				( !app.kibako_open_flg || app.kibako_idx != idx ) && 
					 skill_data_tbl[ app.skillIdxSta][8] != 22 || 
						  app.btl_chr_hp[idx] <= 0 && skill_data_tbl[ app.skillIdxSta][8] == 22 ||
						  skill_data_tbl[ app.skillIdxSta][8] == 92 ||
						  app.btl_com_dat == 3 && ( item_dat_tbl[app.have_item_list[app.itemIdx]][2]==39 ||
									item_dat_tbl[app.have_item_list[app.itemIdx]][2]==27))
		{
				// When btl_com_dat is not 3, a skill whose column 11 is -6 needs act_chr_chk to
				// return 0. When btl_com_dat is 3, a held item of type 27 needs the same. Every
				// other skill or item passes this test.
				if( app.btl_com_dat != 3 && ( skill_data_tbl[ app.skillIdxSta][11] != -6 ||
							 (( act_chr_chk( app, idx ) == 0 )) ) || 
					( app.btl_com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2]!=27 ||
							 (( act_chr_chk( app, idx ) == 0 ) ) )))
					{
					// Bit 0x1000000 in btl_chr_flg rejects idx for every skill.
					if( (app.btl_chr_flg[idx]&0x1000000) == 0 )
					{
					  // Bit 0x80000 rejects idx only for skills whose column 2 is 10 or 11, or
					  // whose column 3 is 14 or 15.
					  if( (app.btl_chr_flg[idx]&0x80000) == 0 || 
						( skill_data_tbl[ app.skillIdxSta][2] != 11 && skill_data_tbl[ app.skillIdxSta][2] != 10 && 
						 skill_data_tbl[ app.skillIdxSta][3] != 14 && skill_data_tbl[ app.skillIdxSta][3] != 15 ))
						{
						  // ¼¼ÌÀ¡Ý¤â¤¦¤¤Ã±¼þ¤Ø¤Î¥¿¥°Íß¤ßÆþ¤ì(3/26¶áÄù»þÅÀ³°¤¹ÍÑ¼þ)
						  if( app.skillIdxSta < 68 )
						  {
							// ¸ø¼°¤È¡È¥È¥ê¥Ã¥×¥ë¥¢¥¿¥Ã¥¯¡É¤Ï¼þ¤ê¤ÎÅ¸³«¤â¤Ê¤¤
							if( skill_data_tbl[app.skillIdxSta][3] == 13 || skill_data_tbl[app.skillIdxSta][3] == 11 ||
								skill_data_tbl[app.skillIdxSta][3] == 8 || skill_data_tbl[app.skillIdxSta][3] == 6 ||
								( skill_data_tbl[app.skillIdxSta][2] == 2 && skill_data_tbl[app.skillIdxSta][3] == 12 ||
								skill_data_tbl[app.skillIdxSta][2] == 1 && skill_data_tbl[app.skillIdxSta][3] == 12 ))
							{
								// Åä¤²ÆÜ¹¶¤Ï¼þ¤ê¤â¡Ã¥é¥¤¥ó¡Â¤ÊãÊÛ¤Î¡Ã²õÈè¡Â¤ÎÈ½Äê¤¬¤ªÉõÂ­¤¬Éé¤±¤ë
								if( skill_data_tbl[app.skillIdxSta][2] == 11 || idx != app.btl_act_que_tbl[0] )
								{
									// Skill indexes below 68 whose column 3 is 13, 11, 8 or 6, or
									// is 12 with column 2 of 1 or 2, accept idx only when column 2
									// is 11 or idx is not the actor at btl_act_que_tbl[0].
									ret = 1;
								}
							}
							else
							{
								// Any other column 3 shape accepts idx once the earlier filters
								// pass.
								ret = 1;
							}
						  }
						  else
						  {
							// Skill indexes 68 and above skip the column 3 shape test entirely.
							ret = 1;
						  }
						}
					}
				}
		}
		return	ret;
	}


	/// <summary>
	/// Returns 1 when this call cleared the status, otherwise 0. val stays -1 until the counter
	/// reaches its start count, and while it is -1 no roll is made.
	/// </summary>
	private int stat_counter_reset( GameLib app, int idx, int cnt_flg, int stat_flg, int mode )
	{
		int	val, val2;
		int ret = 0;
		
		// ¾ò³°¤Ï¥«¥¦¥ó¥È¤·¤Ê¤¤
		val = -1;
		// A max count of 99 stops the counter from advancing.
		if( app.btl_stat_chk_max_cnt[idx][cnt_flg] != 99 )
		{
			app.btl_chr_stat_counter[idx][cnt_flg]++;
		}

		if( app.btl_chr_stat_counter[idx][cnt_flg] >= app.btl_stat_chk_start_cnt[idx][cnt_flg] )
		{
			// Worked example with start 2 and max 4: val2 = 100/3 = 33. At counter 2, val =
			// 100-1*33 = 67, and a roll of 1..100 above 67 clears the status (33%). At counter 3,
			// val = 34 (66%). At counter 4, val = 1 (99%). With start equal to max, val2 is 100
			// and val reaches 0, so the status always clears.
			val2 = 100/(app.btl_stat_chk_max_cnt[idx][cnt_flg] - app.btl_stat_chk_start_cnt[idx][cnt_flg]+1);
			val = 100-(app.btl_chr_stat_counter[idx][cnt_flg]+1 - app.btl_stat_chk_start_cnt[idx][cnt_flg])*val2;
			// A val of 95 or more becomes 100, which no roll of 1..100 can beat, so those early
			// steps never clear.
			if( val >= 95 )	val = 100;

		}

		// 5,15,23,40¤Ê¤é¤ÐÇÛ³¢¤ò¥¯¥ê¥¢
		if( val != -1 && (srnd(app)%100+1 > val) )
		{
			// mode picks how stat_flg is removed. Mode 0 uses btl_statu_reset. Modes 1 to 3 clear
			// the bits from btl_chr_flg, btl_chr_flg2 or btl_chr_flg3. Any other mode clears no
			// bits but still resets the counter and returns 1.
			if( mode == 0 )	btl_statu_reset( app, idx, stat_flg );				// cnt_flg¤Ï¥«¥¦¥ó¥ÈÊÑ¿ô¥»¥Ã¥È¤·¤Ê¤¤
			else if( mode == 1 )	app.btl_chr_flg[idx] &= ~stat_flg;			// cnt_flg¤Ï¥«¥¦¥ó¥ÈÊÑ¿ô¥»¥Ã¥È¤·¤Ê¤¤
			else if( mode == 2 )	app.btl_chr_flg2[idx] &= ~stat_flg;			// cnt_flg¤Ï¥«¥¦¥ó¥ÈÊÑ¿ô¥»¥Ã¥È¤·¤Ê¤¤
			else if( mode == 3 )	app.btl_chr_flg3[idx] &= ~stat_flg;			// cnt_flg¤Ï¥«¥¦¥ó¥ÈÊÑ¿ô¥»¥Ã¥È¤·¤Ê¤¤
			// Zeroing the start and max counts disarms the timer for this slot.
			stat_counter_set( app, idx, cnt_flg, 0, 0 );

			// For enemies only, each listed stat_flg value that was cleared sets its own bit in
			// btl_chr_flg3. A value not listed sets nothing.
			if( idx >= app.btl_ply_max )
			{
				if( stat_flg == SYS_KEY_BUTTON_MOVE_END )	app.btl_chr_flg3[idx] |= 0x2000;
				else if( stat_flg == SYS_KEY_BUTTON_OFF )	app.btl_chr_flg3[idx] |= 0x1000;
				else if( stat_flg == 0x0800 )	app.btl_chr_flg3[idx] |= 0x80000;
				else if( stat_flg == 0x1000 )	app.btl_chr_flg3[idx] |= 0x2000000;
				else if( stat_flg == 0x8000 )	app.btl_chr_flg3[idx] |= 0x10000000;
				else if( stat_flg == 0x2000 )	app.btl_chr_flg3[idx] |= 0x40000000;
				else if( stat_flg == 0x42000000 )	app.btl_chr_flg3[idx] |= 0x20000000;
			}

			ret = 1;
		}

		return ret;
	}

	/// <summary>
	/// Always returns 0; neither argument is read.
	/// </summary>
	private int fusegu_chk( GameLib app, int idx )	// ¤³¤Î¤Ö¤à¤ÇÉÊÆþºÊÆ°¤ò½Ð¤·¤¿
	{
		return 0;
	}

	/// <summary>
	/// Returns 1 while idx is alive and has a pending damage-display request: an entry for idx
	/// whose column 3 is not -1, whose column 4 is 0, and whose req_dam_tbl_num is negative.
	/// </summary>
	private int dam_draw_now_chk( GameLib app, int idx, int mode )
	{
		int ii;
		int ret = 0;

		// At zero hp or below the table is not scanned.
		if( app.btl_chr_hp[idx] <= 0 )	return 0;

		// Only the first dam_req_idx_max entries are checked, and the first match ends the scan.
		for( ii = 0; ii < app.dam_req_idx_max; ii++ )
		{
			if( app.req_dam_tbl[ii][0] == idx && app.req_dam_tbl[ii][3] != -1 && 
				app.req_dam_tbl[ii][4] == 0 && app.req_dam_tbl_num[ii] < 0 )
			{
				ret = 1;
				break;
			}
		}
		return	ret;
	}

	// mode 0 ¿Í´Ö 1 ²»¤ÎÇÛ³¢
	private void stat_counter_set( GameLib app, int idx, int cnt_idx, int chk_start_time, int chk_end_time )
	{
		// For enemies on counter slots 0 to 6, nonzero times are replaced with 2 when btl_esc_flg
		// is false or flg2 bit 0x400000 is set. They are replaced with 3 when the current skill
		// has column 8 of 101 and column 12 of 200. A zero time stays zero, so a disarmed timer is
		// never armed by this step.
		if( idx >= app.btl_ply_max && cnt_idx <= 6 )
		{
			if( !app.btl_esc_flg )
			{
				if( chk_start_time != 0 )	chk_start_time = 2;
				if( chk_end_time != 0 )	chk_end_time = 2;
			}
			else if( (app.btl_chr_flg2[idx]&0x400000) != 0 )
			{
				if( chk_start_time != 0 )	chk_start_time = 2;
				if( chk_end_time != 0 )	chk_end_time = 2;
			}
			else if( skill_data_tbl[app.skillIdxSta][8] == 101 && skill_data_tbl[app.skillIdxSta][12] == 200 )
			{		// ¹ö¤¦¤ª¤ò¡õ¤¸¤ã¤Þ¤¬¤¤¤ê
				if( chk_start_time != 0 )	chk_start_time = 3;
				if( chk_end_time != 0 )	chk_end_time = 3;
			}
		}

		// The counter restarts from 0. stat_counter_reset compares it against the start and max
		// counts stored here as sbyte values.
		app.btl_chr_stat_counter[idx][cnt_idx] = 0;
		app.btl_stat_chk_start_cnt[idx][cnt_idx] = (sbyte)chk_start_time;
		app.btl_stat_chk_max_cnt[idx][cnt_idx] = (sbyte)chk_end_time;
	}

	// mode 0¡§¤Á¤«¤é 1¡§¤Á¤«¤é 2¡§¤Þ¤â 3¡§¤Þ¤® 4¤Ê¤É
	private int para_chg_dat_set(GameLib app,int idx, int chg_num, int wait, int mode, int s_tim, int e_tim, int d_flg, int max, int miss_flg )
	{
		// Modes 0 to 3 raise btl_chr_add_agl, btl_chr_add_str, btl_chr_add_def or btl_chr_add_mnd
		// up to max. Modes 4 to 7 lower the same fields down to max. Returns 1 when a
		// damage-display request was issued, otherwise 0.
		int	val2;
		int err = 1;
		int	flg_hdl = 0;
		// attack_hit_flg ends up true only if a modifier actually changed, and callers can read it
		// as the outcome.
		app.attack_hit_flg = false;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
		// err 0 blocks every change: equipment effect 55 always blocks. For a negative chg_num,
		// effect 60, effect 207 or flg3 bit 0x100 also blocks.
		if( soubi_kouka_chk_sub(app, idx, 55, 1 ) != 0 )	err = 0;
		else if( chg_num < 0 && (soubi_kouka_chk_sub(app, idx, 60, 1 ) != 0 || ( app.btl_chr_flg3[idx]&0x100 ) != 0 || soubi_kouka_chk_sub(app, idx, 207, 1) != 0 )  )
			err = 0;

		// ¤·°Ù¤¬½ÐÍè¤Ê¤¤¤È¤«¤ÏÊÑ²½¤·¤Ê¤¤
		if( app.btl_chr_def[idx] != -1 && err == 1 )
		{
			// Changes also require btl_chr_def[idx] to be something other than -1.
			switch( mode )
			{
			case 0:		// ¤Á¤«¤é¦ø
				// Upper clamp example: current 3, chg_num 4, max 5 gives 3+4 > 5, so chg_num -= 2
				// and the total becomes 5. A total already at or above max leaves chg_num at 0 or
				// below, so nothing is applied.
				if( app.btl_chr_add_agl[idx]+chg_num > max )
				{
					chg_num -= app.btl_chr_add_agl[idx]+chg_num-max;
				}

				if( chg_num > 0 )
				{
					app.btl_chr_add_agl[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					// Each stat pairs a low bit (0x01 to 0x08) with a high bit (0x10 to 0x80). The
					// sign of the new total decides which bit gets argument 0. A total of exactly
					// zero passes 1 to both.
					if( app.btl_chr_add_agl[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x01, 0 );
					    btl_stat_flg_set( app, idx, 0x10, 1 );
					}
					else if( app.btl_chr_add_agl[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x01, 1 );
					    btl_stat_flg_set( app, idx, 0x10, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x01, 1 );
					    btl_stat_flg_set( app, idx, 0x10, 1 );
					}

					// Equipment effects lengthen both timer values: 326 for agl and mnd raises,
					// 325 for str and def raises. Drops subtract 328 (agl, mnd) or 327 (str, def).
					// The timer slots are 10 for agl, 8 for str, 9 for def and 11 for mnd.
					val2 = soubi_kouka_chk_sub(app,idx, 326, 1 );
					if( val2 != 0 )
					{
						s_tim += val2;
						e_tim += val2;
					}

					// ±¿¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 10, s_tim, e_tim );	
				}
				break;
			case 1:		// ¤Á¤«¤é²°
				
				if( app.btl_chr_add_str[idx]+chg_num > max )
				{
					chg_num -= app.btl_chr_add_str[idx]+chg_num-max;
				}

				if( chg_num > 0 )
				{
					app.btl_chr_add_str[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					if( app.btl_chr_add_str[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x02, 0 );
					    btl_stat_flg_set( app, idx, 0x20, 1 );
					}
					else if( app.btl_chr_add_str[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x02, 1 );
					    btl_stat_flg_set( app, idx, 0x20, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x02, 1 );
					    btl_stat_flg_set( app, idx, 0x20, 1 );
					}

					val2 = soubi_kouka_chk_sub(app,idx,325,1);
					if( val2 != 0 )
					{
						s_tim += val2;
						e_tim += val2;
					}

					// ¶¯¤µ¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 8, s_tim, e_tim );	
				}
				break;
			case 2:		// ¤Á¤«¤é¿É
				
				if( app.btl_chr_add_def[idx]+chg_num > max )
				{
					chg_num -= app.btl_chr_add_def[idx]+chg_num-max;
				}
				if( chg_num > 0 )
				{
					app.btl_chr_add_def[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					if( app.btl_chr_add_def[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x04, 0 );
					    btl_stat_flg_set( app, idx, 0x40, 1 );
					}
					else if( app.btl_chr_add_def[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x04, 1 );
					    btl_stat_flg_set( app, idx, 0x40, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x04, 1 );
					    btl_stat_flg_set( app, idx, 0x40, 1 );
					}
					
					val2 = soubi_kouka_chk_sub(app,idx, 325, 1);
					if( val2 != 0 )
					{
						s_tim += val2;
						e_tim += val2;
					}

					// ¼ì¤µ¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 9, s_tim, e_tim );	
				}
				
				break;
			case 3:		// ¤Á¤«¤éÌâ
				
				if( app.btl_chr_add_mnd[idx]+chg_num > max )
				{
					chg_num -= app.btl_chr_add_mnd[idx]+chg_num-max;
				}
				if( chg_num > 0 )
				{
					app.btl_chr_add_mnd[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					if( app.btl_chr_add_mnd[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x08, 0 );
					    btl_stat_flg_set( app, idx, 0x80, 1 );
					}
					else if( app.btl_chr_add_mnd[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x08, 1 );
					    btl_stat_flg_set( app, idx, 0x80, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x08, 1 );
					    btl_stat_flg_set( app, idx, 0x80, 1 );
					}

					val2 = soubi_kouka_chk_sub(app,idx, 326, 1);
					if( val2 != 0 )
					{
						s_tim += val2;
						e_tim += val2;
					}

					// Ëâ¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 11, s_tim, e_tim );	
				}
				// btl_chr_add_mdef is copied from btl_chr_add_mnd even when the clamp left nothing
				// to apply.
				app.btl_chr_add_mdef[idx] = app.btl_chr_add_mnd[idx];
				break;
			case 4:		// ¤Þ¤¸¤ëÌâ
				
				// Lower clamp example: current -3, chg_num -4, max -5 gives -7 < -5, so chg_num -=
				// -2, becomes -2, and the total lands on -5.
				if( app.btl_chr_add_agl[idx]+chg_num < max )
				{
					chg_num -= app.btl_chr_add_agl[idx]+chg_num-max;
				}
				if( chg_num < 0 )
				{
					app.btl_chr_add_agl[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					if( app.btl_chr_add_agl[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x01, 0 );
					    btl_stat_flg_set( app, idx, 0x10, 1 );
					}
					else if( app.btl_chr_add_agl[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x01, 1 );
					    btl_stat_flg_set( app, idx, 0x10, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x01, 1 );
					    btl_stat_flg_set( app, idx, 0x10, 1 );
					}

					val2 = soubi_kouka_chk_sub(app,idx, 328, 1);
					if( val2 != 0 )
					{
						s_tim -= val2;
						e_tim -= val2;
					}

					// ±¿¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 10, s_tim, e_tim );	

					// When btl_esc_flg is false, the stored drop timers are cut to a third plus
					// one. For example, 6 becomes 3 and the enemy override of 2 becomes 1.
					if( !app.btl_esc_flg )
					{
						app.btl_stat_chk_start_cnt[idx][10] =(sbyte)(app.btl_stat_chk_start_cnt[idx][10]/3+1);
						app.btl_stat_chk_max_cnt[idx][10] = (sbyte)(app.btl_stat_chk_max_cnt[idx][10]/3+1);
					}
				}
				break;
			case 5:		// ¤Þ¤¸¤ë²°
				
				if( app.btl_chr_add_str[idx]+chg_num < max )
				{
					chg_num -= app.btl_chr_add_str[idx]+chg_num-max;
				}
				if( chg_num < 0 )
				{
					app.btl_chr_add_str[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					if( app.btl_chr_add_str[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x02, 0 );
					    btl_stat_flg_set( app, idx, 0x20, 1 );
					}
					else if( app.btl_chr_add_str[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x02, 1 );
					    btl_stat_flg_set( app, idx, 0x20, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x02, 1 );
					    btl_stat_flg_set( app, idx, 0x20, 1 );
					}

					val2 = soubi_kouka_chk_sub(app,idx, 327, 1);
					if( val2 != 0 )
					{
						s_tim -= val2;
						e_tim -= val2;
					}

					// ¶¯¤µ¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 8, s_tim, e_tim );	

					if( !app.btl_esc_flg )
					{
						app.btl_stat_chk_start_cnt[idx][8] =(sbyte)(app.btl_stat_chk_start_cnt[idx][8]/3+1);
						app.btl_stat_chk_max_cnt[idx][8] = (sbyte)(app.btl_stat_chk_max_cnt[idx][8]/3+1);
					}
				}
				break;
			case 6:		// ¤Þ¤¸¤ë¿É
				
				if( app.btl_chr_add_def[idx]+chg_num < max )
				{
					chg_num -= app.btl_chr_add_def[idx]+chg_num-max;
				}
				if( chg_num < 0 )
				{
					app.btl_chr_add_def[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					if( app.btl_chr_add_def[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x04, 0 );
					    btl_stat_flg_set( app, idx, 0x40, 1 );
					}
					else if( app.btl_chr_add_def[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x04, 1 );
					    btl_stat_flg_set( app, idx, 0x40, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x04, 1 );
					    btl_stat_flg_set( app, idx, 0x40, 1 );
					}

					val2 = soubi_kouka_chk_sub(app,idx, 327, 1);
					if( val2 != 0 )
					{
						s_tim -= val2;
						e_tim -= val2;
					}

					// ¼ì¤µ¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 9, s_tim, e_tim );	

					if( !app.btl_esc_flg )
					{
						app.btl_stat_chk_start_cnt[idx][9] =(sbyte)(app.btl_stat_chk_start_cnt[idx][9]/3+1);
						app.btl_stat_chk_max_cnt[idx][9] = (sbyte)(app.btl_stat_chk_max_cnt[idx][9]/3+1);
					}
				}
				break;
			case 7:		// ¤Þ¤¸¤ëÌâ
				
				if( app.btl_chr_add_mnd[idx]+chg_num < max )
				{
					chg_num -= app.btl_chr_add_mnd[idx]+chg_num-max;
				}

				if( chg_num < 0 )
				{
					app.btl_chr_add_mnd[idx] += (short)chg_num;
					app.attack_hit_flg = true;	// ·â¤¬ÊÑÂØ¤·¤¿¤ÐÀ®¸ù¤¹¤ë¤«¤é
					if( app.btl_chr_add_mnd[idx] > 0 )
					{
						btl_stat_flg_set( app, idx, 0x08, 0 );
					    btl_stat_flg_set( app, idx, 0x80, 1 );
					}
					else if( app.btl_chr_add_mnd[idx] < 0 )
					{
						btl_stat_flg_set( app, idx, 0x08, 1 );
					    btl_stat_flg_set( app, idx, 0x80, 0 );
					}
					else
					{
						btl_stat_flg_set( app, idx, 0x08, 1 );
					    btl_stat_flg_set( app, idx, 0x80, 1 );
					}

					val2 = soubi_kouka_chk_sub(app, idx, 328, 1);
					if( val2 != 0 )
					{
						s_tim -= val2;
						e_tim -= val2;
					}

					// Ëâ¤¬ÊÑ²½¤·¤¿
					stat_counter_set( app, idx, 11, s_tim, e_tim );	

					if( !app.btl_esc_flg )
					{
						app.btl_stat_chk_start_cnt[idx][11] =(sbyte)(app.btl_stat_chk_start_cnt[idx][11]/3+1);
						app.btl_stat_chk_max_cnt[idx][11] = (sbyte)(app.btl_stat_chk_max_cnt[idx][11]/3+1);
					}
				}
				app.btl_chr_add_mdef[idx] = app.btl_chr_add_mnd[idx];
				break;
			}

			// With no change, only drop modes with a nonzero miss_flg request a display, and they
			// pass d_flg as 0.
			if( !app.attack_hit_flg )
			{
				if( miss_flg != 0 && mode >= 4 )
				{		// miss»¼¾¢¤éÅ¾Á÷ 11/20¶áÄù»þÅÀ¤Ç¤ÏÏ¢¤ó¤ÞþÙÄ¹¶·Ì£
					dam_draw_req( app, idx, 0, 0, 20, wait );
					flg_hdl = 1;
				}
			}
			else
			{
				// A successful change requests a display with d_flg. For enemies it also sets the
				// icon timer at slot idx - btl_ply_max to 100.
				dam_draw_req(app, idx, 0, d_flg, 20, wait);
				flg_hdl = 1;
				if( idx >= app.btl_ply_max )
				{
					app.stat_icon_draw_time[idx - app.btl_ply_max] = 100;
				}
			}
		}
		else
		{
			// When the change was blocked or btl_chr_def is -1, the path matches the no-change
			// case.
			if( miss_flg != 0 && mode >= 4 )
			{		// miss»¼¾¢¤éÅ¾Á÷ 11/20¶áÄù»þÅÀ¤Ç¤ÏÏ¢¤ó¤ÞþÙÄ¹¶·Ì£
				dam_draw_req( app, idx,0, 0, 20, wait );
				flg_hdl = 1;
			}
		}

		return(flg_hdl);
	}

	private int target_set_chk( GameLib app, int idx )
	{
		int ii;
		int ret = 0;
		
		// Returns 1 when idx is among the first tag_set_idx_max entries of btl_tag_set_tbl.
		for( ii = 0; ii < app.tag_set_idx_max; ii++ )
		{
			if( app.btl_tag_set_tbl[ii] == idx )
			{
				ret = 1;
				break;
			}
		}

		return	ret;
	}

	private int pos_x_get(GameLib app, int idx, int x )
	{	// (¥¹¥¿¥ó¥Ü¥¿¡ÅÍõ¥¹¥¿¥ó¥Ü¥¿)¡âÃæÁ°È¾»ëÅÀ¤«¤é¤Î°ÌÃÖ¤ò»»½Ð¤¹¤ë
		// Returns x unchanged; app and idx are not read.
		return	x;
	}

	private int pos_y_get(GameLib app, int idx, int y )
	{	// (¥¹¥¿¥ó¥Ü¥¿¡ÅÍõ¥¹¥¿¥ó¥Ü¥¿)¡âÃæÁ°È¾»ëÅÀ¤«¤é¤Î°ÌÃÖ¤ò»»½Ð¤¹¤ë
		// Returns y unchanged, like pos_x_get.
		return	y;
	}

	private void btl_que_chr_sort(GameLib app, int idx )
	{						// OEDÉô²½¡Ã¥¤¥ó¥Ç¥Ã¥¯¥¹¤ÎÊÑ¤ï¤Ã¤¿Íß¼Ì°Æ¤Ï¤³¤Á¤é

		// Re-inserts idx into btl_act_que_tbl so that entries with a higher btl_act_que_time_cnt
		// come first. A negative hp returns early, while exactly 0 is still sorted.
		int	n,val;
		// 2.22ÂÐ¶ý¤Ï¤É¤ó¤Î¥¿¥¤¥ß¥ó¥°¤Ç¤â¤ä¤çÇÔÇÑ¾õÂÖ¤Ç½êÍ­¼Ô¡Ä¥­¥ë¤·¤¿¸å¤â¤Ò¤Ã¤é¤é
		if( app.btl_chr_hp[idx] < 0 )	return;

		// The old position is read before btl_que_chr_del removes idx, because the loop uses it as
		// a stop point.
		val = que_tbl_pos_get(app,idx);

		// ºÇ½é¤Ë¸Ä¿ô¤òÂ­¤¹
		btl_que_chr_del(app,idx);

		// Starting at the last living slot (btl_chr_max - btl_chr_death - 1), entries with a lower
		// count than idx move back one slot. idx is written into the first slot whose
		// predecessor's count is not lower, or at its old position val.
		for( n = app.btl_chr_max-app.btl_chr_death-1; n > 0; n-- )
		{
			if( app.btl_act_que_time_cnt[idx] > app.btl_act_que_time_cnt[app.btl_act_que_tbl[n-1]] &&
				n != val )
			{
				app.btl_act_que_tbl[n] = app.btl_act_que_tbl[n-1];
			}
			else
			{
				app.btl_act_que_tbl[n] = (short)idx;
				break;
			}
		}
	}

	private void rand_ijyou_set( GameLib app, int idx, int mode, int wait )	// ÌÌÇò¤¤¤¸¤ê
	{
		int	val;
		int	val2;
		int	jj;
		int	bbb;
		int	max;
		bool	flg13;
		bool[] flgs = new bool[10];

		for( val = 0; val < flgs.Length; val++ )
		{
			flgs[val] = false;					// ¥Õ¥é¥°½é´ü²½
		}

		// With max 4, srnd % 7 yields 0 to 6. Results 0–1, 2–3 and 4–5 each have 2/7 odds, and 6
		// has 1/7. flgs marks drawn values so a repeat is redrawn, and with jj at 1 the loop runs
		// once.
		max = 4;			// ´õËÜ´¶ÏÂÍ­Í­¤ÏÆþÎÏ
		jj = 1;							// ¥¹¥­¥ë¤ÇÊÑ¤¨¤é¤ì¤ë
			val2 = 0;
			// The ailment always lands on idx itself, and efe_pos_set fills app.efe_pos before any
			// effect is placed.
			val = idx;

			// ÍÊËö¤Î¾ì½ê¸ÇÄê
			efe_pos_set( app, idx, 0 );

			bbb = 0;
			while( bbb < jj )
			{						// ²áµî¤Ë½ÐÀÚ¤ê¸ÂÄø¹à¤Ü¤·¤¿·ÀÍ×
				//02/28 É½Æ®¤¬Ê¬¤¤²õ¶·¤â·ÀÍ×
				// 02/28 29Æü22»þ¡¢ºÆÈ½Äê¶·¤â¤¢¤ë
				while( flgs[(val2=(srnd(app)%(max*2-1)))] );
				// Cleared before each btl_status_set, so the counter and effect below follow only
				// when that call reports success.
				app.attack_hit_flg = false;
				// Each bucket pairs a status code with its timer slot, always armed with 3 and 3:
				// 0x0A with slot 2, 0x0F with slot 5, 0x09 with slot 1, and 0x0D with slot 32.
				if( val2 < 2 )
				{
					btl_status_set( app, val, 0x0A, 100 );
					
					if( app.attack_hit_flg )
					{
						stat_counter_set( app, val, 2, 3, 3 );

						// »£¤Î¤¹¤¯¤Ê¤µ
						effect_request2( 11, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], val+1, wait,  btl_efe_size_get( app, val ),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),1 );
					}
				}
				else if( val2 < 4 )
				{
					btl_status_set( app, val, 0x0F, 100 );

					
					if( app.attack_hit_flg )
					{
						stat_counter_set( app, val, 5, 3, 3 );

						effect_request2( 14, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], val+1, wait,  btl_efe_size_get( app, val ),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),1 );
					}
				}
				else if( val2 < 6 )
				{
						btl_status_set( app, val, 0x09, 100 );

					
					if( app.attack_hit_flg )
					{
						stat_counter_set( app, val, 1, 3, 3 );

						effect_request2( 10, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], val+1, wait,  btl_efe_size_get( app, val ),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),1 );
					}
				}
				else
				{
						// flg13 records whether bit 0x2000 status was already present before 0x0D
						// is applied.
						flg13 = false;
						if( btl_stat_chk( app, val, 0x2000 ) != 0 )	flg13 = true;

						btl_status_set( app, val, 0x0D, 100 );

					
					if( app.attack_hit_flg )
					{
						// Bit 0x8000000 is added only when the status is newly applied, and
						// btl_chr_stat bit 0x40000 is always added on success.
						if( !flg13 )	app.btl_chr_flg[val] |= 0x8000000;

						stat_counter_set( app, val, 32, 3, 3 );

						effect_request2( 0x0D, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], val+1, wait,  btl_efe_size_get( app, val ),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),1 );

						app.btl_chr_stat[val] |= 0x40000;
					}
				}
				flgs[val2] = true;
				bbb++;
			}
	}

	private void btl_msg_log_set(GameLib app, string msg, string msg2, int time)
	{
		// msg and msg2 fill the no1300 format. The +10 below applies only for positive times, so a
		// time of 0 keeps the line hidden.
		app.btl_msg_log_tbl = string.Format(GTEXT.TEXT.no1300, msg, msg2);
		app.btl_msg_log_time = (short)time;

		// »þ´Ö¤¬Á´¤¯¤Ê¤¯¤Æ¤âÉ½¼¨¤·¤¿¤Ã¤ÝÆÈ¼«É½¼¨
		if( time > 0 )	app.btl_msg_log_time += (int)0x0a;

		app.btl_skl_msg_flg = false;		// 12/25¶áÄù»þÅÀÊÌÅì¤Ê¤Ï¤º
		// moji_time gets time+10 even when time is 0.
		app.moji_time = time+10;
	}

	private void btl_msg_log_set2(GameLib app, string msg, int time )
	{
		// In auto mode both lines are wiped and the text goes to the first line with an empty
		// msg2. Otherwise only the second line is replaced.
		if( app.btl_auto_flg )
		{
			btl_msg_log_clear(app);

			btl_msg_log_set(app, msg, "", time);
		}
		else
		{
			app.btl_msg_log_tbl2 = msg;
			app.btl_msg_log_time2 = (short)time;
			// »þ´Ö¤¬Á´¤¯¤Ê¤¯¤Æ¤âÉ½¼¨¤·¤¿¤Ã¤ÝÆÈ¼«É½¼¨
			if( time > 0 )	app.btl_msg_log_time2 += (int)0x0a;

			// time is also reassigned here, but only moji_time carries the +10 value out.
			app.moji_time = time = time + 10;
		}
	}

	private void btl_msg_log_ctrl( GameLib app )
	{
		if (app.btl_msg_log_time > 0)
		{
			// Counts down by ply_speed each call, truncated to short; for example, a time of 40 at
			// speed 2 lasts 20 calls. On expiry the text is emptied, and for the first line
			// btl_skl_msg_flg is also reset.
			app.btl_msg_log_time -= (short)(((1.0f)*ply_speed));
			if (app.btl_msg_log_time <= 0)
			{
				app.btl_msg_log_time = 0;
				app.btl_msg_log_tbl = "";
				app.btl_skl_msg_flg = false;
			}
		}
		if (app.btl_msg_log_time2 > 0)
		{
			app.btl_msg_log_time2 -= (short)(((1.0f)*ply_speed));
			if (app.btl_msg_log_time2 <= 0)
			{
				app.btl_msg_log_time2 = 0;
				app.btl_msg_log_tbl2 = "";
			}
		}

	}

	private void btl_msg_log_draw( GameLib app )
	{
		int	val;
		int val2 = 0;
		int val3;

		// ÌÌÇò¤¤¤¸¤ê -- 28
		val = 0x1c;
		val3 = 0;
		// When moji_time is nonzero, btl_moji_flg bit 0x200 is set and bit 0x1000000 is clear, the
		// log is pushed down one 28-pixel row.
		if( app.moji_time != 0 && (app.btl_moji_flg & 0x200) != 0 && (app.btl_moji_flg & 0x1000000) == 0 )
				val3 = 0x1c;
		if( app.btl_msg_log_time != 0 || app.btl_msg_log_time2 != 0 )
		{
			// Two live lines double val, so the panel's scale argument val*100/28 is 200 instead
			// of 100.
			if( app.btl_msg_log_time != 0 && app.btl_msg_log_time2 != 0 )	val += 0x1c;

			// The panel is drawn at x 0x14 and y 0x40 minus screen_ofy plus the push-down.
			draw_ptn_sub2(app,11, 0x14, 0x40-screen_ofy+(int)val3, 500, val*100/0x1c, 0, 100, 100, 0, 0, 0, 0, 0, 0 );		// ¤³¤ì¤Ç²ÄÊÑÂ®Å¤òÄ´À°
		}

		if( app.btl_msg_log_time != 0 )
		{
			val2 = 1;
			if( app.btl_skl_msg_flg )	val2 = 6;

			val = 0;
			_code_drawString2(app, app.btl_msg_log_tbl,480, 0x44 + val + val3-screen_ofy, val2, 1, 0 );
		}
		if( app.btl_msg_log_time2 != 0 )
		{
			val = 0;
			// The second line sits one row (0x1c) below the first when both are live, and
			// otherwise takes the first row's place. Both lines start at y 0x44, and
			// btl_skl_msg_flg switches the first line's style argument from 1 to 6.
			if( app.btl_msg_log_time != 0 )	val = 0x1c;
			val2 = 1;
			_code_drawString2(app, app.btl_msg_log_tbl2,480, 0x44 + val + val3-screen_ofy, val2, 1, 0 );
		}

	}

	private void btl_msg_log_clear( GameLib app )
	{
		// Wipes both lines and resets the skill, code-draw and auto-speed flags.
		app.btl_msg_log_tbl = "";
		app.btl_msg_log_time = 0;
		app.btl_msg_log_tbl2 = "";
		app.btl_msg_log_time2 = 0;
		app.btl_skl_msg_flg = false;		// É½¼¨Â®Å¤òÄ´À°¤¹¤ë¤«¤é
		app.btl_code_msg_draw_flg = false;
		app.auto_moji_non_kasoku_flg = false;
	}


	// mode¡§0:¿Í´Ö¤ò¶¯À©¥ª¡¼¥È 1:·ÀÍ×¤Ê¤é¥ª¡¼¥È°ú¤¤¤È¤­
	//       2:¿Í´Ö¤ò¶¯À©¤¹¤ë¤«¤é¥¿¥°¤ò°ÜÆ°¡ª
	//	hp_chk_mode ¡§0 ¿Í´Ö¤¬À¸¤­¤Æ¤¤¤ë¤«¡¦¥¿¥°¤¬ÁêÂÐ¤òºÇÍ¥Àè¤Ë¸«¤Æ¤¤¤ë 1 ¿Í´Ö¤¬»à¤ó¤Ç¤¤¤ë
	//		¹ÃÎó¤Ç¤â¤É¤¦¤¨¡¼¤¿¡¼¤Ê¤Î¤È¤«¤´¤ä¤«¤¹¤Ê¤È¤Á
	//		·ÀÍ×¡§ÆÇ¾²¬¡¿¥°¹Ä¸þ¤¤¤Æ¤¤¤ë¿Í´Ö
	// forward_chk_flg ¡§0 Á°¸æÈ½Äê¤·¤Ê¤¤ 1¡§Á°¿Í´Ö
	private int fast_area_tag_get(GameLib app, int mode,int hp_chk_mode, int forward_chk_flg )
	{
		int ii,val;
		int ret = -1;
		
		// Mode 0 returns -1. Any other mode starts from btl_ply_max and returns the first enemy
		// found in area slots 6 to 17.
		if( mode != 0 )
		{
			ret = app.btl_ply_max;		// ¥¿¥°½é´ü¤Á

			// Slots returning -1 and characters with flg bit 0x20000 are skipped.
			for( ii = 6; ii < 18; ii++ )
			{
				val = area_emy_idx_get( app, ii );
				if( val != -1 && (app.btl_chr_flg[val]&0x20000) == 0 )
				{
					// hp_chk_mode 0 wants hp above 0, and 1 wants hp at or below 0. Any other
					// value matches nothing and leaves the default result.
					if( (hp_chk_mode == 0 && app.btl_chr_hp[val] > 0) || (hp_chk_mode == 1 && app.btl_chr_hp[val] <= 0) )
					{
						// A nonzero forward_chk_flg also requires btl_chr_pos to be 0.
						if( forward_chk_flg == 0 || app.btl_chr_pos[val] == 0)
						{
							ret = val;
							break;
						}
					}
				}
			}
		}
		return	ret;
	}

	// ¾èÃÖ¹¶·â
	private void fast_tag_set(GameLib app, int mode )
	{
		int chk;
		// Skill column 3 is the value passed on to fast_tag_set_sub.
		chk = skill_data_tbl[ app.skillIdxSta][3];

		// ¿¼¤¤¶¯Åß¤¬¤ß¤ÎÆ®·âÄç¤Ï¾ëÃÖ´ö
		if( (app.btl_chr_flg2[app.btl_act_que_tbl[0]]&0x4000000) != 0 && 
				skill_data_tbl[app.skillIdxSta][2] == 10 &&
				soubi_kouka_chk(app, app.btl_act_que_tbl[0], 310) != 0 )
		{
			// It is overridden to 12 when the acting character has flg2 bit 0x4000000, the skill's
			// column 2 is 10, and equipment effect 310 is present.
			chk = 12;
		}

		fast_tag_set_sub(app, mode, 0, chk );

		return;
	}
}
