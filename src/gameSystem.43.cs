/*
 * Keeps a character's 3D textures in step with equipped items and runs the customize menu and its
 * equipment-picking submenu. menu_customize_init registers the customize controller, draw and
 * return delegates with add_menu. Selecting an equipment slot there calls menu_soubi_sub_init,
 * which builds the owned-item list with soubi_list_set and pushes the equipment submenu on top.
 * Equipping an item calls kill_menu, and when customize_jump_flg is set it also calls ChrTexReset,
 * whose ChrTexNoKeep call saves the texture numbers that the next reset compares against. The
 * menus share state through fields on app, chiefly itemIdx/itemIdxSta, selEqu, selAsk/selOdr,
 * mnuFlg bit 524288 and customize_jump_flg.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	// =========================================================
	// ローカル変数
	// =========================================================

	// 最近のタッチ方法


	private void ChrTexReset(GameLib app, int chr, int objIdx, int dataIdx)
	{
		// reqTexNum counts reloaded texture slots. texTmp holds five, the most one call can add:
		// one per weapon block plus three for the armor of a nonzero chr.
		int reqTexNum = 0; 
		int newTex; 
		int resTex;
		int[] texTmp = new int[5];
		newTex = 0;
		// Values of 90 and above index wep_tex_chg_tbl from 0, so 95 reads entry 5. Lower values
		// leave newTex at 0.
		if(app.scr_hensu[675+chr] >= 90)
		{
			newTex = wep_tex_chg_tbl[app.scr_hensu[675+chr]-90];
		}
		// A texture is reloaded only when the number saved for dataIdx differs, so a call with
		// unchanged equipment loads nothing and skips set_material.
		if(app.topChaWepTexNo[dataIdx] != newTex)
		{
			resTex = 108;
			// Slot base is 108 for other characters and 132 for chr 0; objIdx is added when
			// loading.
			if(chr == 0)
			{
				resTex = 132;
			}
			string wepPath = GTEXT.TEXT.no5326;
			// sys_save[145] equal to 0 switches to the low-resolution folder.
			if(app.sys_save[145] == 0) { wepPath = "weapon_low"; }
			deleteTexture2(resTex);
			if(app.scr_hensu[675+chr] != -1)
			{
				// The path is folder + "/w0" + chr + "p" + table value, so chr 2 with table value
				// 3 gives ".../w02p3". A value of -1 loads variant p0.
				makeTexture_png(resTex + objIdx, wepPath + "/w0" + chr + "p" + wep_tex_chg_tbl[app.scr_hensu[675 + chr] - 90], 1);
			}
			else
			{
				makeTexture_png(resTex + objIdx, wepPath + "/w0" + chr + "p0", 1);
			}
			texTmp[reqTexNum++] = resTex + objIdx;
		}
		newTex = 0;
		// The second weapon uses scr_hensu[985+chr] with the same 90 offset and is compared with
		// topChaWep2TexNo.
		if(app.scr_hensu[985+chr] >= 90)
		{
			newTex = wep_tex_chg_tbl[app.scr_hensu[985+chr]-90];
		}
		if(app.topChaWep2TexNo[dataIdx] != newTex)
		{
			string wepPath = "weapon";
			if(app.sys_save[145] == 0) { wepPath = "weapon_low"; } 
			resTex = 108;
			deleteTexture2(resTex);
			if(app.scr_hensu[985+chr] != -1)
			{
				makeTexture_png(resTex + objIdx, wepPath + "/w0" + chr + "p" + wep_tex_chg_tbl[app.scr_hensu[985 + chr] - 90], 1);
			}
			else
			{
				makeTexture_png(resTex + objIdx, wepPath + "/w0" + chr + "p0", 1);
			}
			texTmp[reqTexNum++] = resTex + objIdx;
		}
		newTex = 0;
		// Armor uses offset 170 into amr_tex_chg_tbl instead of 90.
		if(app.scr_hensu[683+chr] >= 170)
		{
			newTex = amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170];
		}
		if(app.topChaBodyTexNo[dataIdx] != newTex)
		{
			// chr 0 reloads one texture, at 116+objIdx, from the leg folder. Other characters
			// reload three, at 100, 116 and 124 plus objIdx.
			if(chr == 0)
			{
				string armorPath = "leg";
				if (app.sys_save[145] == 0) {
					armorPath = "leg_low";
				} 
				if(app.scr_hensu[683 + chr] >= 170)
				{
					makeTexture_png(116 + objIdx, armorPath + "/leg00p" + amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170],1);
				}
				else
				{
					makeTexture_png(116 + objIdx, armorPath + GTEXT.TEXT.no5341, 1);
				}
				texTmp[reqTexNum++] = 116 + objIdx;
			}
			else
			{
				string armorPath = "cha";
				if (app.sys_save[145] == 0) { armorPath = "cha_low"; } 
				if(app.scr_hensu[683 + chr] >= 170)
				{
					makeTexture_png(100 + objIdx, armorPath + "/cha0" + chr + "p" + amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170],1);
					makeTexture_png(116 + objIdx, armorPath + "/a0" + chr + "p" + amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170],1);
					makeTexture_png(124 + objIdx, armorPath + "/b0" + chr + "p" + amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170],1);
				}
				else
				{
					makeTexture_png(100 + objIdx, armorPath + "/cha0" + chr + "p0",1);
					makeTexture_png(116 + objIdx, armorPath + "/a0" + chr + "p0",1);
					makeTexture_png(124 + objIdx, armorPath + "/b0" + chr + "p0",1);
				}
				texTmp[reqTexNum++] = 100 + objIdx;
				texTmp[reqTexNum++] = 116 + objIdx;
				texTmp[reqTexNum++] = 124 + objIdx;
			}
		}
		// The material is rebuilt only from the slots reloaded in this call. ChrTexNoKeep then
		// saves the new numbers so the next call sees no difference.
		if(reqTexNum != 0)
		{
			GSYS.set_material(objIdx,-2,0,1,objIdx,texTmp,reqTexNum);
			ChrTexNoKeep(app, chr, dataIdx);
		}
	}


	// =========================================================
	// メニュー関連
	// =========================================================
	private void menu_soubi_sub_init( GameLib app )
	{
		app.joy_wait = 5;

		// カーソル位置初期化
		app.itemIdx = 0;
		app.itemIdxSta = 0;

		// オートスクロールカウンタを初期化
		app.genCnt = 0;

		// メニュー画面フラグ
		app.show_equ_sel = 1;

		// 装備リストの初期設定
		if (app.customize_jump_flg)
		{
			// On a jump from customize, the list is built for character index 0. Otherwise
			// scr_hensu[1211+show_chr] gives the index, which ctrl also uses as level.
			soubi_list_set( app, 0, app.selEqu );
		}
		else
		{
			soubi_list_set( app, app.scr_hensu[1211+app.show_chr], app.selEqu );
		}

		// フリック操作初期化
		menu_flick_init( app );
		// Flick and page-touch state are reset before add_menu so the first ctrl frame starts with
		// no scroll in progress.
		page_window_touch_init( app );

		// メインメニューにコントローラーを登録
		add_menu( new Delegate(menu_soubi_sub_ctrl), new Delegate(menu_soubi_sub_draw), new Delegate(menu_soubi_sub_ret) );
	}

	private void menu_soubi_sub_ctrl( GameLib app )
	{
		int lineIdx;
		int max;
		int flickRet;
		// A page holds eight items in two columns; the cursor logic below moves in steps of 2 and
		// uses itemIdx % 2 for the column.
		int lineMax = 8;
		bool sel = false;

		// ラインiMax
		lineMax = 8;

		// リストの最終行の先頭項目が表示する開始位置の最大
		max = (app.have_item_list_max / lineMax) * lineMax;
		// Start of the last page: 17 items gives 16, while 16 items gives 16, which equals the
		// count, so it drops to 8.
		if (max == app.have_item_list_max)
		{
			max -= lineMax;
		}

		flickRet = menu_flick_chk( app, app.itemIdxSta, max );

		// フリック操作されていない
		if (flickRet == 0)
		{
			// The page count rounds up, so 17 items make 3 pages. A positive result is a 1-based
			// page number, and any nonzero result skips key handling this frame.
			flickRet = page_window_touch_ctrl( app, 480, 428, KEY_DIR_8, KEY_DIR_22, ( app.have_item_list_max + lineMax - 1 ) / lineMax, app.itemIdxSta / lineMax );
			if (flickRet > 0)
			{
				// 別のページがタッチ
				if (flickRet - 1 != app.itemIdxSta / lineMax)
				{
					snd_req_sub( app, KEY_DIR_10, 1 );
					menu_flick_set( app, flickRet - 1 , app.itemIdxSta, lineMax, 0 );
				}
				// 今のページがタッチ
				else
				{
					page_window_touch_init( app );
				}
			}
		}
		// 左クイック操作
		else if (flickRet == 2)
		{
			// 2 jumps to the first page and 3 to the last, with the final argument 1 instead of 0.
			menu_flick_set( app, 0, app.itemIdxSta, lineMax, 1 );
		}
		// 右クイック操作
		else if (flickRet == 3)
		{
			menu_flick_set( app, max / lineMax, app.itemIdxSta, lineMax, 1 );
		}

		// フリック操作中は処理しない
		if (flickRet == 0)
		{
			// The 9999 entry is replaced by nowSoubiIdx for the type checks below.
			int itemSoubiType = app.have_item_list[app.itemIdx];
			if (itemSoubiType == 9999)
			{
				itemSoubiType = app.nowSoubiIdx;
			}

			// Touch selection runs only while no joyCnt bit in 1225 is held. The released key's
			// row plus itemIdxSta gives the list index. A first tap moves the cursor and a second
			// tap on the same item selects it.
			if (((app.joyCnt & 1225) == 0) && ((app.joyOldOffTrg & 4177920) != 0))
			{
				lineIdx = get_sc_key_idx( app.joyOldOffTrg & 4177920 ) + app.itemIdxSta;
				if(app.itemIdx != lineIdx)
				{
					snd_req_sub( app, KEY_DIR_9, 1 );
					app.itemIdx = lineIdx;
				}
				else
				{
					sel = true;
				}
			}


			// 「しらべる」ボタン・方向キー決定
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || sel)
			{
				// 装備対象キャラ
				int level = app.scr_hensu[1211 + app.show_chr];
				// selMnu 7 forces character index 0.
				if (app.selMnu == 7)
				{    // オートバトル編成の場合はリーダー固定
					level = 0;
				}
				
				// 所持リストが表示されている
				if (app.have_item_list_max > 0)
				{
					int Type = soubi_idx_tbl[app.selEqu];

					// The item is equipped if any one of these holds: the entry is 9999, the slot
					// is below 6, item_dat_tbl column 2 is nonzero, chr_soubi_chk returns 0, or
					// the item is already in that slot.
					if (app.have_item_list[app.itemIdx] == 9999 || (
						app.selEqu < 6 )
						|| item_dat_tbl[app.have_item_list[app.itemIdx]][2] != 0
						|| chr_soubi_chk( app, app.show_chr, app.have_item_list[app.itemIdx] ) == 0 
						|| app.scr_hensu[soubi_idx_tbl[app.selEqu] + level] == app.have_item_list[app.itemIdx])
					{
						int mv_item;
						int mv_lv;

						snd_req_sub(app, KEY_DIR_10, 1);

						// 装備取得
						mv_item = app.have_item_list[app.itemIdx];

						// For slots whose item_type_tbl value is 1, the entry indexes
						// scr_hensu[1865+n]. Its low byte plus 90 gives mv_lv, and bits 8–15 move
						// to bits 16–23. For example, low byte 5 and next byte 2 give 2<<16 | 95 =
						// 131167.
						if (mv_item != 9999 && item_type_tbl[app.selEqu] == 1)
						{
							mv_lv = (app.scr_hensu[1865 + app.have_item_list[app.itemIdx]] & 255) + 90;
							mv_item = ((app.scr_hensu[1865 + app.have_item_list[app.itemIdx]] >> 8) & 255) << 16 | mv_lv;
						}

						item_soubi(app, app.selEqu, mv_item, level, -1, 0);

						// The list is rebuilt so it reflects the item just equipped.
						soubi_list_set(app, level, app.selEqu);

						// 武器以外なら必殺技リストを更新
						if (level == 0 && app.selEqu == 4)
						{
							// Item numbers from 226 upward in scr_hensu[755] select key layout
							// KEY_DIR_8 plus that item's column 1; smaller numbers use KEY_DIR_8
							// alone.
							if (app.scr_hensu[755] >= 226)
							{
								hard_key_init(app, KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1], app.hard_key_x, app.hard_key_y, 0, 0);
							}
							else
							{
								hard_key_init(app, KEY_DIR_8, app.hard_key_x, app.hard_key_y, 0, 0);
							}
						}

						// コストをゲージに当てる
						sint_set2(app, app.scr_hensu, 555 + level, 1276 + level, chr_para_get(app, level, 8));

						// Reset the cursor and leave the submenu. kill_menu pops this controller,
						// returning control to the customize menu.
						app.itemIdx = 0;
						app.itemIdxSta = 0;
						app.show_equ_sel = 0;

						app.joy_wait = 5;

						// メインメニューのコントローラーを解除
						kill_menu( );

						// カスタマイズから来た場合はテクスチャを更新
						if (app.customize_jump_flg == true)
						{
							// Both branches pass chr 0, because the else branch runs only when
							// scr_hensu[1219] is 0. Only objIdx differs (0 or 4). dataIdx 1
							// matches the ChrTexNoKeep call in menu_customize_init.
							if (app.scr_hensu[1219] != 0)
							{
								ChrTexReset(app, 0, 0, 1);
							}
							else
							{
								ChrTexReset(app, app.scr_hensu[1219], 4, 1);
							}
							app.customize_jump_flg = false;
						}
					}
				}
			}
			// 項目理解
			else if (app.have_item_list_max > 0 && itemSoubiType >= 260 && itemSoubiType < 290 &&
				((app.joyOldOffTrg & _KEY_DIR_21) != 0 || IsButtonDownSoftKey(103, true)))
			{
				// Entries 260–289 open the yousei list on a release of _KEY_DIR_21 or soft key
				// 103.
				snd_req_sub(app, KEY_DIR_10, 1);
				yousei_list_init(app);
			}
			// 方向キー入力
			else
			{
				lineIdx = app.itemIdx;
				// lineIdx keeps the old cursor so a move can be detected; the argument 2 is the
				// column count.
				item_csr_ctrl3(app, 4, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);

				// カーソル位置に変更が無い場合、左右の途中から途中への移動
				if (lineIdx == app.itemIdx)
				{
					// 左
					if ((app.joyCnt & 1) != 0)
					{
						// 二列一つ上に移動する
						app.itemIdx += lineMax - 2;

						// 二列上が最後の項目を超えていたら所持数1の時の最大値に
						while (app.itemIdx >= app.have_item_list_max)
						{
							app.itemIdx -= 2;
						}

						// 0未満の場合は0に
						if (app.itemIdx < 0)
						{
							app.itemIdx = 0;
						}
					}
					// 右
					else if ((app.joyCnt & 8) != 0)
					{
						// 左右のみなので一項目目か三項目目の設定を保つための減算
						app.itemIdx = app.itemIdxSta + (app.itemIdx % 2);
					}

					// 移動してなかったらノーアクション
					if (lineIdx != app.itemIdx && 0 <= lineIdx && 0 <= app.itemIdx)
					{
						// 移動していたらカーソル移動音
						snd_req_sub(app, KEY_DIR_9, 1);
					}
				}
			}
		}

		// The old page start is kept so the cursor can move by the same amount as the scroll.
		lineIdx = app.itemIdxSta;

		// スクロール計算と矢印操作終了報知
		if (menu_flick_ctrl(app, ref app.itemIdxSta, lineMax) != 0)
		{
			// ページ番号移動要求が出ている場合
			if (0 <= app.menu_flick_jump_idx)
			{
				// A pending page jump puts the cursor at the new page start, or at the requested
				// row if one is set. Both requests are then cleared to -1.
				app.itemIdx = app.itemIdxSta = app.menu_flick_jump_idx;

				// 指定行があった場合
				if (0 <= app.menu_flick_jump_csr)
				{
					app.itemIdx = app.menu_flick_jump_csr;
				}

				app.menu_flick_jump_idx = -1;
				app.menu_flick_jump_csr = -1;
			}
			else
			{
				// Without a jump, the cursor keeps its row on the page: a scroll of +8 also moves
				// itemIdx by 8. The clamp below keeps it on the last item.
				app.itemIdx += app.itemIdxSta - lineIdx;
			}
			if (app.itemIdx >= app.have_item_list_max)
			{
				app.itemIdx = app.have_item_list_max - 1;
			}
		}
	}

	private void menu_soubi_sub_draw( GameLib app )
	{
		int cw = 0;
		int level = app.scr_hensu[1211+app.show_chr];
		int mvdef = 0;

		int soubiType = app.have_item_list[app.itemIdx];
		if (soubiType == 9999)
		{
			soubiType = app.nowSoubiIdx;
		}

		window_draw( app, 0, 0, 960, 70, 8, 0, 100, 100 );

		// A customize jump to a slot type of 6 or above uses a shorter list window and adds the
		// skill panel frames beneath it.
		if (app.customize_jump_flg && soubi_type_tbl[app.selEqu] >= 6)
		{
			window_draw( app, KEY_DIR_ANA_ALL, 74, 860, 400, KEY_DIR_2, 0, 100, 100 );
			if ((app.have_item_list_max > 0) && (app.menu_pos_spd_x == 0))
			{
				window_draw(app, 295, 476, 370, 72, KEY_DIR_18, 0, 100, 100);

				window_draw(app, 317, 484, 58, 58, SYS_KEY_BUTTON_ON, 0, 100, 100);

				window_draw(app, 383, 484, 245, KEY_DIR_14, SYS_KEY_BUTTON_ON, 0, 100, 100);
				window_draw(app, 383, 516, 140, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
				window_draw(app, 528, 516, 100, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);

				window_draw(app, 90, 550, 780, 70, 8, 0, 100, 100);
			}
		}
		else
		{
			window_draw( app, KEY_DIR_ANA_ALL, 74, 860, 445, KEY_DIR_2, 0, 100, 100);
			window_draw( app, 100, 458, 760, KEY_DIR_SHARP, SYS_KEY_BUTTON_ON, 0, 100, 100);
		}

		// パーティ状態枠
		if (!app.customize_jump_flg)
		{
			party_stat_draw( app, app.show_chr, app.show_chr, 0, 0, 0, 0, 1 );
		}

		// 装備
		drag_area_set( 0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0 , 0);

		// ページめくりオブジェクトを表示
		cw = 8;

		// While a page jump is pending, the indicator shows the target page instead of the current
		// scroll.
		if (app.menu_flick_jump_idx >= 0)
		{
			page_window_draw( app, 480, 428, KEY_DIR_8, KEY_DIR_22, ( app.have_item_list_max + cw - 1 ) / cw, app.menu_flick_jump_idx / cw, 0, 960, 0 );
		}
		else
		{
			page_window_draw( app, 480, 428, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + cw - 1) / cw, app.itemIdxSta / cw, app.menu_pos_add_x, 960, 0);
		}

		// 所持リスト表示
		item_list_draw2( app, 86, 86, 380, 80, 408, 84, app.have_item_list, item_nam_tbl, app.itemIdxSta, cw, app.have_item_list_max, 2, app.itemIdx, 0, 5, 0, 14 );


		// 次のページが存在する場合は矢印を表示する
		if( app.have_item_list_max > cw )
		{
			// Scroll arrows appear only when the list is longer than one page.
			menu_allow_draw( app, 10, 893, 0xe4 );
		}

		// 選択できるものが無い
		if (app.have_item_list_max == 0 && app.menu_pos_spd_x == 0)
		{
			__setColor( app, 0xeeee00 );
			setShadowColor(app, 0 );
			if( japan ) {
				drawString_sub(app,"選択できるものがありません", 480, KEY_DIR_14, 1);
			}else{
				drawString_sub(app,"No selectable items.", 480, KEY_DIR_14, 1);
			}
		}
		if (app.have_item_list_max > 0 && app.menu_pos_spd_x == 0)
		{
			int care_m = app.have_item_list[app.itemIdx];
			if (care_m != 9999)
			{
				// Types 0 and 5 decode the entry the same way ctrl does: low byte of
				// scr_hensu[1865+n] plus 90.
				if (soubi_type_tbl[app.selEqu] == 0 || soubi_type_tbl[app.selEqu] == 5)
				{
					care_m = (app.scr_hensu[1865 + app.have_item_list[app.itemIdx]] & 255) + 90;
				}
			}
			__setColor(app, 0xffffff);
			setShadowColor(app, 0);

			// 装備説明文
			if( care_m != 9999 )
			{
				if( care_m >= 0 && care_m < 90+302 )
				{
					for (int i = 0; i < 2;i++ )
					{
						// Each item has two description lines at item_setumei_tbl[2n] and [2n+1],
						// so item 100 uses entries 200 and 201. The check above limits n to below
						// 90+302.
						drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(care_m << 1) + i]), 480, 10 + (i * KEY_DIR_14), 1);
					}
				}
			}
			else if(app.nowSoubiIdx == -1)
			{
				drawString_sub(app, GTEXT.TEXT.no5354, 480, 10, 1);
			}
			else if( app.nowSoubiIdx >= 0 && app.nowSoubiIdx < 90+302)
			{
				for (int i = 0; i < 2; i++)
				{
					drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(app.nowSoubiIdx << 1) + i]), 480, 10 + (i * KEY_DIR_14), 1);
				}
			}
			if (app.customize_jump_flg && soubi_type_tbl[app.selEqu] >= 6)
			{
				if(care_m != 9999 || app.nowSoubiIdx != -1)
				{

					int mae_fontSize = 0;
					int edited = 0;
					if (japan == false)
					{
						mae_fontSize = setFont(0, 999);
						setFont(0, mae_fontSize-2);
						edited = 1;

					}
					int show_care_m;

					if (care_m == 9999)
					{
						// The skill index is the item number minus 240, so item 250 shows skill
						// 10.
						show_care_m = app.nowSoubiIdx - 90 - 150;
					}
					else
					{
						show_care_m = care_m - 90 - 150;
					}

					// スキル名
					__setColor( app, 0xffffff );
					_drawString(skill_name_tbl[show_care_m], 393, 488+edited);

					// skill_handou_get's result minus 100 is shown between two fixed texts; the
					// next line shows ace_shouhi_sp_get for the same skill.
					_drawString(GTEXT.TEXT.no5355 + (skill_handou_get(app, app.show_chr, show_care_m, 1) - 100) + GTEXT.TEXT.no5356, 389, 517+edited);
					_drawString(GTEXT.TEXT.no5357 + ace_shouhi_sp_get(app, btl_tidx_get(app, level), skill_data_tbl[show_care_m][0], show_care_m), 534, 517+edited);

					// ACE説明文

					drawString_sub(app, skl_setumei_chk(app, app.show_chr, skill_setumei_tbl[show_care_m * 2], show_care_m), 480, 560 + edited, 1);
					drawString_sub(app, skl_setumei_chk(app, app.show_chr, skill_setumei_tbl[show_care_m * 2 + 1], show_care_m), 480, 588+edited, 1);

					// ACEアイコン
					draw_ptn_sub2(app, get_skill_icon(app, show_care_m), 320, 487, 80, 80, 0, 100, 100, 0, 0, 0, 0, 0, 0);

					draw_ptn(app, KEY_DIR_ANA_ALL, 577, 521);
					if (japan == false)
					{
						setFont(0, mae_fontSize);
					}
				}
			}
			// いつもの
			else
			{
				soubi_param_draw(app, KEY_DIR_ANA_ALL, 448, level );
			}
		}
		// いつもの
		else if (!app.customize_jump_flg || soubi_type_tbl[app.selEqu] < 6)
		{
			soubi_param_draw(app, KEY_DIR_ANA_ALL, 448, level );
		}

		// Item types 260–289 get a popup naming skill 75 + (type − 260). Type 265 uses skill 80
		// and description entries 160 and 161.
		if ( app.have_item_list_max >0 && app.menu_pos_spd_x == 0 && soubiType >= 90 + 150 + 20 && soubiType < 90 + 150 + 20 + 30)
		{
			int anim = 100;

			if (app.have_item_list_max == 0 || app.menu_pos_spd_x != 0)
			{
				anim = KEY_DIR_ANA_ALL;
			}

			mvdef = draw_win_cur_area( app, KEY_DIR_4, 525, 70, 90, 131072 * 2, anim, 100, anim==100 ? KEY_DIR_21 : 0 );
			draw_ptn_sub2( app, 79, KEY_DIR_6 + mvdef, 536 + mvdef, 100, 100, 0, 100, anim, 0, 0, 0, 0, 0, 0 );
			window_draw( app, 13, 420, 282, 56, 8, 0, 100, 100 );

			window_draw( app, 0, 452, 960, 70, 8, 0, 100, 100 );

			__setColor( app, 0xffffff );
			drawString_sub(app, skill_name_tbl[75 + (soubiType - (90 + 150 + 20))], 154, 428, 1);
			for (int i = 0; i < 2; i++)
			{
				drawString_sub(app, get_quest_setumei_chg(app, skill_setumei_tbl[((75 + (soubiType - (90 + 150 + 20))) << 1) + i]), 480, 10 + (i * KEY_DIR_14) + 452, 1);
			}
		}
	}

	// メインメニューのコントローラーを解除
	private void menu_soubi_sub_ret( GameLib app )
	{
		// The flag is cleared along with the selection flag so the customize screen draws no
		// submenu state after popping.
		app.show_equ_sel = 0;
		app.customize_jump_flg = false;
		kill_menu();
	}

	private void menu_customize_init( GameLib app )
	{
		// selMnu 6 opens equipment customizing with selOpt 1. Any other value opens growth with
		// selOpt 2, which is 1 + selSys.
		app.sftKeyChg = 3;

		app.selOptSta = 0;

		app.selOpt = 0;

		// メニュー選択毎の処置
		if (app.selMnu == 6)
		{
			app.selSys = 0;

			app.selEqu = 0;

			app.selOpt = 1;

			// デフォルトの必殺技のキーの設定

			if (app.scr_hensu[755] >= 226)
			{
				hard_key_init(app, KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1], 0, 0, 0, 0);
			}
			else
			{
				hard_key_init(app, KEY_DIR_8, 0, 0, 0, 0);
			}

			// The model is loaded when scr_hensu[1219] is nonzero or no object is present at index
			// 4.
			if (app.scr_hensu[1219] != 0 || GSYS.cobj_data_obj[4] == null)
			{
				btl_chr_fbx_road_idx(app, 0, 3);
			}

			app.customizeModelLoadFlg = true;

			// Chart 1 takes precedence. Chart 4 is shown only when there is more than one player.
			if (menu_chart_check(app, 1))
			{
				menu_chart_init(app, 1);
			}
			else if (menu_chart_check(app, 4) && app.player_max > 1)
			{
				menu_chart_init(app, 4);
			}
		}
		else
		{
			app.selSys = 1;

			app.selOpt = 1 + app.selSys;

			app.selAsk = app.selEqu = 0;

			hard_key_init(app, KEY_DIR_13, 0, 0, 0, 0);

			if (menu_chart_check(app, 2))
			{
				menu_chart_init(app, 2);
			}
		}

		app.customize_jump_flg = false;

		// The cast keeps the value from btl_narabi_idx_get(app, 0) in show_chr's sbyte field.
		app.show_chr = (sbyte)btl_narabi_idx_get(app, 0);


		// コントローラの登録
		add_menu(new Delegate(menu_customize_ctrl), new Delegate(menu_customize_draw), new Delegate(menu_customize_ret));

		// Saves the current texture numbers for dataIdx 1 as the baseline ChrTexReset compares
		// against after equipping.
		ChrTexNoKeep( app, 0, 1 );
	}

	private void menu_customize_ctrl( GameLib app )
	{
		int idx, cont=0;
		int calc = 0;
		cont = 0;

		// selOpt 1 handles equipment and selOpt 2 handles growth. mnuFlg bit 524288 marks the
		// auto-equip confirmation stage.
		switch (app.selOpt)
		{
		case 1:
			if (menu_chart_check(app, 1))
			{
				menu_chart_ctrl(app, 1);
			}
			else if (menu_chart_check(app, 4) && app.player_max > 1)
			{
				if (app.menu_chart_mode == -1)
				{
					menu_chart_init(app, 4);
				}
				menu_chart_ctrl(app, 4);
			}
			else if ((app.mnuFlg & 524288) == 0)
			{
				if (app.dialogFlg != 0)
				{
					break;
				}

				 cont = 0;

				//決定ボタン押しているときにに備えて初期化
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
				{
					// Pressing select adds the current hard key's bit to the release mask, so the
					// checks below treat it like a tap on that slot.
					app.joyOldOffTrg |= sc_key_tbl[app.hard_key_now];
				}

				// These soft keys set selEqu to 10 or 11 and open the confirmation stage. calc
				// stops further handling this frame.
				if (IsButtonDownSoftKey(KEY_DIR_7, true))
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					app.selAsk = 1;
					app.selOdr = 0;
					app.selEqu = 10;
					app.mnuFlg |= 524288;
					calc = 1;

					// アクティブアニメ
					hard_key_move(app, app.selEqu);
				}
				else if (IsButtonDownSoftKey(KEY_ALL_WORK_IDX, true)) 
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					app.selAsk = 1;
					app.selOdr = 0;
					app.selEqu = 11;
					app.mnuFlg |= 524288;
					calc = 1;

					// アクティブアニメ
					hard_key_move(app, app.selEqu);
				}
				else
				if ((app.joyOldOffTrg & 16760832) != 0)
				{
					idx = get_sc_key_idx(app.joyOldOffTrg & 16760832);
					calc = 1;
					// A tap on another slot moves to it; a tap on the slot already selected sets
					// cont to open it.
					if (app.selEqu != idx)
					{
						app.selEqu = idx;
						hard_key_move(app, app.selEqu);
						snd_req_sub(app, KEY_DIR_9, 1);
					}
					else
					{
						cont = 1;
						calc = 0;
					}
				}
				else
				if ((app.joyOldOffTrg & 16777216) != 0)
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					app.selAsk = 1;
					app.selOdr = 0;
					app.selEqu = 10;
					app.mnuFlg |= 524288;

					// アクティブアニメ
					hard_key_move(app, app.selEqu);
				}
				else
				if ((app.joyOldOffTrg & 33554432) != 0)
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					app.selAsk = 1;
					app.selOdr = 0;
					app.selEqu = 11;
					app.mnuFlg |= 524288;

					// アクティブアニメ
					hard_key_move(app, app.selEqu);
				}

				if (calc != 0)
				{
					break;
				}

				//移動後は入る
				if (cont == 1)
				{
					//必殺技が追加要求になっています
					if (app.selEqu >= 10)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.selAsk = 1;
						app.selOdr = 0;
						app.mnuFlg |= 524288;
					}
					else
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						menu_soubi_sub_init(app);
						app.customize_jump_flg = true;
					}
					break;
				}

				// With no touch or soft-key action, directional keys move the cursor and selEqu
				// follows it.
				hard_key_ctrl(app);

				app.selEqu = app.hard_key_now;
			}
			else
			{
				int big;

				big = 0;

				if( 0 == (app.joyCnt & 1225) )
				{
					if (app.selAsk == 1)
					{
						if ((app.joyOldOffTrg & (long)6291456) != 0)
						{
							// Subtracting 7 turns the touched button into the choice value selOdr.
							big = get_sc_key_idx(app.joyOldOffTrg & (long)6291456) - 7;
							if (app.selOdr != big)
							{
								app.selOdr = big;
								// With touch_mode 0 a new choice only plays the move sound.
								// Otherwise tapping any choice confirms it at once.
								if (touch_mode == 0)
								{
									snd_req_sub(app, KEY_DIR_9, 1);
								}
								else
								{
									cont = 1;
								}
							}
							else
							{
								cont = 1;
							}
						}
					}
					else
					if ((app.joyTrg & (long)67108864) != 0)
					{
						cont = 1;
					}
				}

				if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0 || cont != 0)
				{
					//変化部分
					if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || cont != 0)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						if (app.selAsk == 1)
						{
							// キャンセル
							if (app.selOdr == 0)
							{
								// Choice 0 cancels by clearing the confirmation bit.
								app.mnuFlg &= ~524288;
								break;
							}
							// 実行
							else
							{
								//装備品をサイキョウ装備へ
								if (app.selEqu == 10)
								{
									// selEqu 10 applies saikyou_soubi_set to index 0 only.
									// Otherwise the loop covers the six slots at
									// scr_hensu[1211+i], skipping -1 and indexes of 4 or more.
									saikyou_soubi_set(app, 0, 1);
								}
								else
								{
									for (int i = 0; i < 6; i++)
									{
										//見かたデータ取得
										idx = app.scr_hensu[1211 + i];
										if ((idx != -1) && (idx < 4))
										{
											//装備品をサイキョウ装備へ
											saikyou_soubi_set(app, idx, 0);
										}
									}
								}

								// selAsk 2 is the result stage; the next confirm clears the bit
								// and resets selAsk and selOdr.
								app.selAsk = 2;

								// デフォルトの必殺技のキーの設定
								if (app.scr_hensu[755] < 226)
								{
									break;
								}
								else
								{
									// Only for item numbers from 226 up are keys re-initialised,
									// with the cursor on the last row of that layout (Length − 1).
									hard_key_init(app, KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1], app.hard_key_x, hard_key_tbl[KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1]].Length - 1, 0, 0);
									break;
								}
							}
						}
						else
						if (app.selAsk == 2)
						{
							app.mnuFlg &= ~524288;
							app.selAsk = 0;
							app.selOdr = 0;
						}
					}
					else
					if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.mnuFlg &= ~524288;
						break;
					}
				}
				//OKキャンセル部分
				else
				if ((app.joyCnt & 192) != 0)
				{
					//選択肢が選ばれています
					if (app.selAsk == 1)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						// Addition binds tighter than &, so this toggles selOdr between 0 and 1.
						app.selOdr = app.selOdr + 1 & 1;
					}
				}
			}

			break;

		case 2:

			if (menu_chart_check(app, 2))
			{
				menu_chart_ctrl(app, 2);
				break;
			}
			// options
			if (app.selOptSta == 0)
			{
				cont = 0;
				//決定ボタン押しているときに備えて初期化
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
				{
					app.joyOldOffTrg |= sc_key_tbl[app.hard_key_now];
				}

				// A tap on a stat item selects it and records it in selEquKeep. cont then tries to
				// open the growth screen.
				if ((app.joyOldOffTrg & 507904) != 0)
				{
					app.selEqu = get_sc_key_idx(app.joyOldOffTrg & 507904);
					hard_key_move(app, app.selEqu);

					app.selEquKeep = app.selEqu;
					cont = 1;
					calc = 0;
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_5) != 0 && !AllCustomizeMaxChk(app) && FreeWepChk(app))
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					app.selOptSta = 1;
					app.selAsk = 0;
					calc = 1;

					// アクティブアニメ
					hard_key_move(app, app.selEqu);
				}

				// 移動後は入る
				if (calc == 0)
				{
					if (cont == 1)
					{
						// 成長限界から判定変更
						if (app.scr_hensu[3489 + app.selEqu] != next_para_lv_max(app.selEqu) && get_stat(app, 0, param_idx_get(app.selEqu), 0) < max_para_get(app.selEqu))
						{
							snd_req_sub(app, KEY_DIR_10, 1);
							app.customize_jump_flg = true;
							menu_custom_init(app);
						}
					}
					else
					{

						hard_key_ctrl(app);

						app.selEqu = app.hard_key_now;
						
					}
					break;
				}
			}
			else
			{
				//質問中
				if( 0 == (app.joyCnt & 1225) )
				{
					if ((app.joyOldOffTrg & 50331648) != 0)
					{
						// Subtracting 10 turns the tapped button into the answer value selAsk; a
						// nonzero answer runs auto growth.
						app.selAsk = get_sc_key_idx(app.joyOldOffTrg & 50331648) - 10;
						cont = 1;
					}
				}

				// 対処部分
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || cont == 1)
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					if (app.selAsk!= 0)
					{
						// 全ステータス
						auto_kyouka_set(app);
						// 成長限界値まで上いっぱいに成長させました
						app.dialogFlg = 2;
						app.diaSubStr = GTEXT.TEXT.no5358;
						dialog(app, GTEXT.TEXT.no5359);
						app.selOptSta = 0;
					}
					else
					{
						app.selOptSta = 0;
					}
				}
				else
				if ((app.joyCnt & 192) != 0)
				{
					//選択肢が選ばれています
					app.selAsk = app.selAsk + 1 & 1;
					snd_req_sub(app, KEY_DIR_9, 1);
				}
			}

			break;
		}
	}

	private void menu_customize_draw( GameLib app )
	{
		// Drawing is done entirely by menu_customize_draw_sub with both extra arguments 0.
		menu_customize_draw_sub(app, 0, 0);
	}


}
