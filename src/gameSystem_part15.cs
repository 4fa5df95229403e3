/*
 * Runs the battle phases of the game loop. pha_btl_ini3 sets up a battle's opening (party
 * start-move, voice data, BGM chosen by battle id, light and fog for the battle field) and sets
 * gamPha to 34. pha_btl then runs once per call: it steps the battle logic, eases the ambient
 * light, draws map, characters, flashes, effects, combo and damage counters and HUD, and checks
 * for game end. pha_btl_end_ini and pha_btl_end tear the battle down, clamp and refill party
 * HP/MP, restore the party order and move on to phase 71, while pha_btl_game_over runs the retry
 * prompt. State is shared through the GameLib app (scr_hensu, scr_flg, sys_save) and the camera
 * fields _cam/_rot, which ini3 writes to camPosTrans and pha_btl reads back before drawing.
 */
using System;

public partial class gameSystem {
  
  /// <summary>
  /// Each party model, found by character id scr_hensu[1211+i], is placed 5 units toward -x, and a
  /// move request back to its captured spot is queued with wait btl_start_mov_wait, so the party
  /// slides into place when the battle opens.
  /// </summary>
  void pha_btl_ini3( GameLib app ) {
    int		i;
    int		j;
    
    app.gamPha = 34;
    
    // The start-move plays only when btl_short_cut_num is below 2; otherwise the wait is 0 and
    // models stay where they are.
    if( app.btl_short_cut_num < 2 ) {
      app.btl_start_mov_wait = 2;
      
      for( i = 0; i < app.btl_chr_max; i++ ){
        if( i < app.btl_ply_max ){
          if(GSYS.cobj_data_obj[app.scr_hensu[1211 + i]] != null) {
            // pos is read before the shift, so the queued request targets the original spot: a
            // model at x=3 is drawn at -2 and asked to move back to 3.
            UnityEngine.Vector3 pos = GSYS.cobj_data_obj[app.scr_hensu[1211 + i]].transform.position;
            M_postTranslate2(app.scr_hensu[1211 + i], pos.x-5, pos.y, pos.z);
            btl_chr_trans_req_set( app, i, pos, 20, app.btl_start_mov_wait, 0);
            for (j = 0; j < 1; j++) {
              // The companion object sits at the character's object index plus 1, and its move
              // request uses id 10 plus that index, which keeps it apart from the party slot ids 0
              // to btl_ply_max-1.
              if(GSYS.cobj_data_obj[1 + app.scr_hensu[1211 + i] + j] != null) {
                pos = GSYS.cobj_data_obj[1 + app.scr_hensu[1211 + i] + j].transform.position;
                // For a party member with area below 4 and 0 HP, the companion's target y is
                // lowered by column 1 of the btl_nakama_pos_dat_sub row scr_hensu[691+id]-260,
                // less 0.05; that id entry must be at least 260 or the row index goes negative.
                if( app.btl_chr_area[i] < 4 && app.btl_chr_hp[i] == 0 ){
                  pos.y -= btl_nakama_pos_dat_sub[ app.scr_hensu[ 691 + app.scr_hensu[1211 + i] ] - 260][1] - 0.05f;
                }
                M_postTranslate2(1 + app.scr_hensu[1211 + i] + j, pos.x-5, pos.y, pos.z);
                btl_chr_trans_req_set( app, 10+app.scr_hensu[1211 + i] + j, pos, 20, app.btl_start_mov_wait, 0);
              }
            }
          }
        }
      }
    } else {
      app.btl_start_mov_wait = 0;
    }
    // scr_hensu[478] serves as the battle id here and in the BGM lookup below; voice data is
    // loaded only when the battle is not a retry.
    if( app.btl_retry_flg == 0 ){													//	フィールドパターンセット
      btl_voi_data_set( app, app.scr_hensu[ 478 ] );
    }
    app.btl_in_voi_req_flg = false;
    
    if( app.fuiuchi_flg ) app.btl_in_voi_req_flg = true;
    
    app.btl_gcam_type = -1;
    app._up = new UnityEngine.Vector3( 0.0f, 1.0f, 0.0f );
    set_3d_camera( app, 0, 0, 0, 0 );
    
    /* 戦闘開始演出 */
    
    app.btl_start_mov = true;
    app.gcam_angle =  6.0f;
    app.gcam_angle_add = -0.01f;
    app.chr_move_flg = false;
    app.kp_ye_cam = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
    player_move_flg = 0;
    
    GSYS.btl_release_tex_flg2 = false;
    btl_chr_icade_reset( app );
    
    semi_auto_com_chk( app );
    
    // Collect, wait for finalizers, then collect again, so objects released by finalizers are
    // reclaimed before the loading screen is drawn.
    System.GC.Collect();
    System.GC.WaitForPendingFinalizers();
    System.GC.Collect();
    
    draw_now_loading(app, app.sysTim, b_icade_col_par_get());
    
    GSYS.res_unload_req_flg = 1;
    
    app. bk_bgm2 = shared_data. bgm_no;	// 夜明けの歌（原本のBGMの値　bgm_no ^ 0x80）を特別に保存
    
    
    // Linear search of column 0 of btl_bgm_bos_tbl for the battle id; on a hit i stays below num
    // and column 1 is played and kept, on a miss i equals num and BGM 1 is used.
    int num = btl_bgm_bos_tbl.GetLength(0);
    for (i = 0; i < num; i++) {
      if( btl_bgm_bos_tbl[i, 0] == app.scr_hensu[478] ) break;
    }
    if( i < num ) {
      bgm_req(app, btl_bgm_bos_tbl[ i, 1 ] );
      app.keep_bgm_no = (sbyte)btl_bgm_bos_tbl[ i, 1 ];
    } else {
      bgm_req( app, 1 );
      app.keep_bgm_no = 1;
    }
    // Party members already at 0 HP with area below 4 are put into death state 3 so they begin the
    // battle downed.
    for( i = 0; i < app.btl_ply_max; i++ ){
      if(app.btl_chr_area[i] < 4 && app.btl_chr_hp[i] == 0 ) {
        btl_death_set( app, i, 3 );
      }
    }
    app.now_loading_type = 0;
    // On the mayose next-battle path only map object 67 is reactivated, and the light and fog
    // setup below is skipped.
    if( app.btl_mayose_next_btl_flg != 0 ){
      GSYS.cobj_data_obj[67].SetActive(true);
    }else{
      
      if( app.sys_save[145] != 0 ){		// 環境設定：高品質/通常
        app.d_light.enabled = true;
        // The btl_d_light_tbl row for keep_btl_field gives the rotation in columns 1 to 3, the
        // intensity in column 4 and the colour in columns 9 to 11 as 0 to 255 values scaled to 0
        // to 1 (255 becomes 1.0).
        app.d_light.transform.rotation = UnityEngine.Quaternion.Euler( new UnityEngine.Vector3( btl_d_light_tbl[ app.keep_btl_field ][1],
                                                                                                btl_d_light_tbl[ app.keep_btl_field ][2],
                                                                                                btl_d_light_tbl[ app.keep_btl_field ][3] ) );
        app.d_light.intensity = btl_d_light_tbl[ app.keep_btl_field ][4];
        app.d_light.color = new UnityEngine.Color(btl_d_light_tbl[app.keep_btl_field][9] / 255.0f, btl_d_light_tbl[app.keep_btl_field][10] / 255.0f, btl_d_light_tbl[app.keep_btl_field][11] / 255.0f);
        // The light uses layer 2 only when sys_save[145] is 2 and column 0 of the row is 1; every
        // other case uses layer 1.
        if(app.sys_save[145] == 2 && btl_d_light_tbl[app.keep_btl_field][0] == 1) {
          app.d_light.cullingMask = 1 << 2;
        }
        else {
          app.d_light.cullingMask = 1 << 1;
        }
      }
      
      // Fog starts only at setting 2 and when column 0 of the btl_fog_tbl row is not -1; columns 2
      // to 4 are scaled from 0-255 to 0-1, and btl_map_draw later moves the end distance around
      // column 1.
      if(app.sys_save[145] == 2 && btl_fog_tbl[app.keep_btl_field][0] != -1) {
        FogControl.FogInit(btl_fog_tbl[app.keep_btl_field][0], btl_fog_tbl[app.keep_btl_field][1], btl_fog_tbl[app.keep_btl_field][2]/255.0f, btl_fog_tbl[app.keep_btl_field][3]/255.0f, btl_fog_tbl[app.keep_btl_field][4]/255.0f);
      }
    }
    app.not_flip_cnt = 2;
    
    // The camera is set from _cam/_rot here, and pha_btl reads both back each call, so the two
    // values carry the camera between phases.
    camPosTrans.position = _cam;
    camPosTrans.rotation = _rot;
    
    iCamera.SetMove();

    return ;
  }

  
  
  /// <summary>
  /// Per-call battle phase: advances logic, draws the 3D scene and HUD, then handles sound and game
  /// end; when gamPha is 256 the drawing block is skipped and the screen is filled black.
  /// </summary>
  void pha_btl( GameLib app ) {
    int		i;
    int		j, k;
    float ambavalue = 1.0f;
    
    //  上画面転送要求
    app.cptDrw |= 2;

    // btl_main runs only when bit 2048 of btl_moji_flg is clear or a retry flag is set, and srnd
    // is called before each step.
    if( (app.btl_moji_flg & 2048) == 0 || app.btl_retry_flg != 0 || app.mayose_btl_retry_flg ) {
      srnd( app );
      
      i = 0;
      btl_main( app );
      
      i++;
    }
    
    
    // If btl_main started a game load, the flag is cleared and the method returns, skipping all
    // drawing for this call.
    if (app.game_load_flg != 0) {
      app.game_load_flg = 0;
      return;
    }
    
    if( app.gamPha != 256 ) {
      ran_critical_flash_chk( app );
      
      // Bit 512 of other_flg is cleared only when bit 256 is set and atk_btl_wait has reached 0.
      if (((app.other_flg & 256) != 0) && app.atk_btl_wait == 0 ) {
        app.other_flg &= ~512;				//	BUTTON OFF
      }
      
      app.chr_move_flg = false;
      
      //アンビエントライトの戦闘ごとの設定
      if(app.skl_effect_on) {
        // While skl_effect_on is set the light dims as the timer t counts down: 1-(6-t)*0.035, so
        // t=6 gives 1.0 and t=0 gives 0.79, or 0.895 in fields 11 and 13 at half rate. Once the
        // effect ends and t is nonzero it rises from 0.3+(6-t)*0.035 (0.65 base in those fields)
        // until t reaches 0; with neither branch taken ambavalue stays 1.0.
        if(app.sys_save[145] != 0 && (app.keep_btl_field == 11 || app.keep_btl_field == 13)) {
          //草原と海では暗くならない
          ambavalue = 1.0f - (6.0f - app.ambient_light_chg_tim) * 0.0175f;
        }
        else {
          ambavalue = 1.0f - (6.0f - app.ambient_light_chg_tim) * 0.035f;
        }
        if(app.ambient_light_chg_tim != 0) {
          app.ambient_light_chg_tim--;
        }
      }
      else if(app.ambient_light_chg_tim != 0) {
        if(app.sys_save[145] != 0 && (app.keep_btl_field == 11 || app.keep_btl_field == 13)) {
          //草原と海では暗くならない
          ambavalue = 0.65f + (6.0f - app.ambient_light_chg_tim) * 0.0175f;
        }
        else {
          ambavalue = 0.3f + (6.0f - app.ambient_light_chg_tim) * 0.035f;
        }
        app.ambient_light_chg_tim--;
      }
      
      // Position, rotation and field of view are read back from the live camera each call, so
      // draw3d_camera2 always uses the current iCamera state.
      _cam = camPosTrans.position;
      _rot = camPosTrans.rotation;
      field_of_view = iCamera.GetFieldOfView();
      
      // btl_map_draw is called here with mode 0 and again after the characters with mode 1; both
      // calls push ambavalue to the map and adjust the fog distance.
      btl_map_draw( app, 0, ambavalue, 0 );
      
      draw3d_start(0, 0, 960, 640, false);//片目ずつの描画にかかる処理の最初に貼る
      // Camera射影行列変更
      draw3d_camera2( _cam, _rot, app._up, field_of_view );
      
      // Map obj
      g3d_req(GSYS.cobj_data_obj[67], -1);
      
      // Map obj effect
      if(app.btl_map_efe != null) g3d_req(app.btl_map_efe, -1);
      
      // 背景
      if(GSYS.cobj_data_obj[68] != null) {			// 背景追加対応
        // マップを上向きに表示する
        draw3d_start(0, 0, 960, 640, false);//片目ずつの描画にかかる処理の最初に貼る
        // Camera射影行列変更
        draw3d_camera2( _cam, _rot, app._up, field_of_view );
        
        // Background object 68 is optional and is drawn after the 3D setup and camera are
        // repeated.
        g3d_req(GSYS.cobj_data_obj[68], -1);
      }
      
      
      // 海面上下
      if(app.sys_save[145] != 0) {
        // In fields 11 and 13 at quality above 0, the first material named btbg11_water or
        // btbg13_water among object 67's renderers gets a float set to 0.2 plus the
        // ping_pong_num_get value over 100, and findRender ends the search after that match.
        if(app.keep_btl_field == 11 || app.keep_btl_field == 13) {
          bool findRender = false;
          string waterObjName = "btbg11_water";
          if(app.keep_btl_field == 13) {
            waterObjName = "btbg13_water";
          }
          int num = GSYS.obj_renderer[67].Length;
          for (i = 0; i < num; i++) {
            UnityEngine.Material[] hMaterials = GSYS.obj_renderer[67][i].sharedMaterials;
            for (k = 0; k < hMaterials.Length; k++) {
              if (hMaterials[k].name == waterObjName) {
                hMaterials[k].SetFloat(GTEXT.TEXT.no1482, 0.2f + ping_pong_num_get(app, 60, 60, 3) / 100.0f);
                findRender = true;
                break;
              }
              GSYS.obj_renderer[67][i].sharedMaterials = hMaterials;
              if(findRender) break;
            }
          }
        }
      }
      
      
      // The request checks run in a fixed order (colour, alpha, move, rotate, scale, compound
      // scale, animation) before btl_char_disp, so the characters drawn reflect this call's
      // requests.
      app.chr_move_flg = false;
      btl_chr_color_req_chk(app); // キャラ色要求チェック
      
      btl_chr_alpha_req_chk(app);// キャラ透明度要求チェック
      
      btl_chr_trans_req_chk(app); // キャラ移動要求チェック
      
      btl_chr_rotate_req_chk(app); // キャラ回転要求チェック
      
      btl_chr_scale_req_chk(app); // キャラスケール要求チェック
      
      btl_chr_scale_req_chk2(app);//キャラ複合スケール変化
      
      btl_obj_animation_chk(app);

      btl_char_disp( app );	// 戦闘キャラクター表示処理
      
      
      btl_map_draw( app, 0, ambavalue, 1 );
      
      //フラッシュ描画
      draw_2d_req_draw_sub( app, 3, 0 );
      
      // Three flash slots: an active slot fills the screen with its colour packed as 0xRRGGBB
      // whenever its timer is a multiple of 4. With num 2 and timer 0 it fills at 0 (num 1),
      // counts 1 to 4, fills at 4 (num 0), then turns off: two fills four ticks apart.
      for( i = 0; i < 3; i++ ){
        if( cam_flush_flg[i] ){
          if( (cam_flush_tim[i] % 4) == 0 ){
            __setColor(app, (int)(cam_flush_col[i].r * 255) << 16 |
                      (int)(cam_flush_col[i].g * 255) <<  8 |
                      (int)(cam_flush_col[i].b * 255) <<  0);
            _fillRect(-screen_ofx, -screen_ofy, screen_width, screen_height);
            cam_flush_num[i]--;
          }
          if( cam_flush_num[i] != 0 ){
            cam_flush_tim[i]++;
          }else{
            cam_flush_flg[i] = false;
          }
        }
      }
      
      //エフェクトを描画
      efe_control();
      
      dam_draw(app);
      
      // The shown combo count catches up to skl_combo_draw_num_sub by at most 2 per call: shown 3
      // and target 8 go 5, 7, 8.
      if(app.skl_combo_draw_num_sub > app.skl_combo_draw_num) {
        app.skl_combo_draw_num++;
        if(app.skl_combo_draw_num_sub > app.skl_combo_draw_num) {
          app.skl_combo_draw_num++;
        }
      }
      
      // The action queue is drawn only while neither results nor battle end has started, and only
      // when btl_short_cut_num is below 2.
      if( (app.result_start_flg == false)&&(app.btl_end_flg == false) ) {
        if( app.btl_short_cut_num < 2 ) {
          que_tbl_move_draw( app );
        }
      }
      
      
      if( app.btl_jump != 1 ) {
        btl_cock_draw( app );
      }
      
      if(app.skl_combo_draw_num >= 1) {
        ////コンボ数表示位置補正
        int comboestmp = 0;
        // Panel width is the text width plus adjustment as a percentage of 184, capped at 114:
        // width 200 gives 108, so the panel starts 184*108/100 = 198 left of the right edge. On
        // iphoneX both the width and the text shift by 7/10 of iPhoneXCenter0Get.
        string combotxt = get_str_large_num(app, app.skl_combo_draw_num, 1) + GTEXT.TEXT.no1483;
        int combotxtwidth = (str_getWidth(combotxt) + font_width_adjustment) * 100 / 184;
        if(combotxtwidth > 114) combotxtwidth = 114;
        
        if(iphoneX == 1) {
          comboestmp = iPhoneXCenter0Get() * 7 / 10;
          combotxtwidth += comboestmp;
        }
        
        draw_ptn_sub( app, 10, 960 + screen_ofx - 184 * combotxtwidth / 100, 0 - screen_ofy, combotxtwidth, 100, 0 );
        __setColor(app, 0x00FFFFFF);
        drawStringRight(GTEXT.TEXT.no1484, 960 + screen_ofx - comboestmp, 4 - screen_ofy);
        
        //数字を表示
        draw_kazu_str_sub( app, app.skl_combo_draw_num, 1, 960 + screen_ofx - font_size*4 - comboestmp, 4 - screen_ofy, 1, 0, font_size - 8, 0 );
      }
      
      //ダメージを表示
      if( app.btl_total_dam2 > 1 ) {
        ////ダメージ数表示位置補正
        int offsetTmp = 0;
        // The damage panel counts digits at half the font size each, and moves down 42 when the
        // combo panel is shown so the two stack.
        int digit = font_size / 2;
        int totalDamScl = kazu_keta_get(app, app.btl_total_dam2);
        string dmgTxt = GTEXT.TEXT.no1485;
        int dmgTxtWidth = (str_getWidth(dmgTxt) + totalDamScl * digit + font_width_adjustment) * 100 / 184;
        if(dmgTxtWidth > 114) dmgTxtWidth = 114;
        
        if(iphoneX == 1) {
          offsetTmp = iPhoneXCenter0Get() / 5;
          dmgTxtWidth += offsetTmp;
        }
        int adjustmentPosY = 0;
        if(app.skl_combo_draw_num >= 1) {
          adjustmentPosY = 14*3;
        }
        draw_ptn_sub( app, 10, 960 + screen_ofx - 184 * dmgTxtWidth / 100, 0 - screen_ofy + adjustmentPosY, dmgTxtWidth, 100, 0 );
        __setColor(app, 0x00FFFFFF);
        drawStringRight(dmgTxt, 960 + screen_ofx - 4 - totalDamScl*digit - offsetTmp, 4 - screen_ofy+ adjustmentPosY);
        draw_kazu_str_sub( app, app.btl_total_dam2, 1, 960 + screen_ofx - 4 - digit - offsetTmp, 4 - screen_ofy+ adjustmentPosY, 0, 0, digit, 0 );
      }
    }

    //ten_sei = 999999 にしてターン経過で行動できない対応
    if(app.btl_pha == 14 && app.btl_retry_flg == 0) {
      // With no retry, btl_moji_disp runs exactly once per call: here when btl_pha is 14,
      // otherwise after obj_ani_end_chk.
      btl_moji_disp(app);
    }
    
    cock_disp(app);
    cock_waku_draw( app, 1 );
    
    if( app.btl_pha == 24 ) {					// 演出で最初にアクション順を計算していると、表示が遅れる（動画では特に顕著。ニサチャレがまだ最奥）ので、
      btl_chart_draw( app );						// 入場演出中は表示しない
    }
    
    obj_ani_end_chk( app );
    
    //7_8戦闘突然BGM停止対応
    if(app.btl_pha != 14 && app.btl_retry_flg == 0) {
      // btl_pha = 15はスキル発動表示
      btl_moji_disp( app );											//	スキル演出表示処理を呼び出し
    }
    
    // Sound requests are processed only outside gamPha 256; in 256 the screen is blacked out and
    // the event work is reset instead.
    if( app.gamPha != 256 ) {
      snd_req_chk( app );
    }else if( app.gamPha == 256 ){						// 全滅したらBGM停止（夜明けの歌から戻ったら不要なのかもしれない）
      __setColor(app, 0);
      _fillRect(0, 0, 960, 640);
      
      btl_eve_work_init( app );
    }
    
    game_end_chk( app );
    
    // game_end_chk runs on every call, and btl_pause_flg is cleared afterward.
    app.btl_pause_flg = 0;

  }
  
  
  
  /// <summary>
  /// Moves to phase 37, blacks the screen, clears game_btl_flg and stops the fog and camera move
  /// that pha_btl_ini3 started with FogInit and SetMove.
  /// </summary>
  void pha_btl_end_ini( GameLib app ) {
    app.gamPha = 37;
    
    __setColor( app, 0 );
    _fillRect(0, 0, 960, 640);
    
    GSYS.game_btl_flg = false;
    draw_now_loading(app, app.sysTim, icade_col_par_get( 0 ));
    
    FogControl.FogEnd();
    iCamera.EndMove();
    
    LoadPlayerModelLayerEnable(app, 0);
  }
  
  
  
  void pha_btl_end( GameLib app ) {
    int		i;
    
    //	移動中の場合、街がロード済みなら移動前のピタ画面が描画されてしまう為
    //	game_map_load_flgが1になるタイミングで、mapＶｅｒをカウントしてみる(移動の影響で変わる為)
    app.sync_time = 240;
    
    snd_stop( app, 1 );
    app.result_start_flg = false;
    
    // With scr_hensu[437] at 0 the map BGM is requested and soft keys and joy_wait are set;
    // otherwise 437 is forced to 1 and the BGM is stopped.
    if( app.scr_hensu[437] == 0 ) {
      app.sftKeyChg = 2;
      app.sftKeyChg2 = 0;
      app.sftKeyChg2 = 5;
      map_bgm_req_set( app );
      app.joy_wait = 12;
    }else{
      app.scr_hensu[437] = 1;
      bgm_stop( app );
    }
    
    // Enemy slots run from btl_ply_max to btl_chr_max-1, and btl_efe_obj_id_emy is indexed from 0
    // by subtracting btl_ply_max; each entry is nulled after Destroy so no later pass sees the
    // object again.
    for( i = app.btl_ply_max; i < app.btl_chr_max; i++ ){
      if( (app.btl_efe_obj_id_emy[i-app.btl_ply_max] != null) ) {
        //	バトル終了時に敵の地面エフェクトを消しておく
        UnityEngine.Object.Destroy(app.btl_efe_obj_id_emy[i - app.btl_ply_max]);
        app.btl_efe_obj_id_emy[i-app.btl_ply_max] = null;
      }
    }
    
    // For each party member (id scr_hensu[1211+i]), HP (the 555/1276 slots via sint_set2) is
    // clamped to parameter 8 and MP (571) to the sum of 579, 715 and 891, and HP at or below 0
    // becomes 1. With mpUp at 100 both are then refilled: cap 30+10+5 = 45 and MP 50 gives 45.
    for( i = 0; i < app.btl_ply_max; i++ ){
      //	ＨＰが最大ＨＰを越えていた場合、最大にしておく
      if( chr_para_get( app, app.scr_hensu[1211+i], 6 ) > chr_para_get( app, app.scr_hensu[1211+i], 8 ) ) {
        sint_set2( app, app.scr_hensu, 555+app.scr_hensu[1211+i], 1276+app.scr_hensu[1211+i], chr_para_get( app, app.scr_hensu[1211+i], 8 ) );
      }
      //	ＭＰが（スキル+装備+戦闘時使用）を越えていた場合、最大にしておく
      if( app.scr_hensu[571+app.scr_hensu[1211+i]] > app.scr_hensu[579+app.scr_hensu[1211+i]] + app.scr_hensu[715+app.scr_hensu[1211+i]] + app.scr_hensu[891+app.scr_hensu[1211+i]] ) {
        // The sum is cast to short, so the three MP parts must total within short range.
        app.scr_hensu[571+app.scr_hensu[1211+i]] = (short)(app.scr_hensu[579+app.scr_hensu[1211+i]] + app.scr_hensu[715+app.scr_hensu[1211+i]] + app.scr_hensu[891+app.scr_hensu[1211+i]]);
      }
      //	ＨＰが０以下の場合、とりあえず１に設定
      if( sint_get2( app, app.scr_hensu, 555+app.scr_hensu[1211+i], 1276+app.scr_hensu[1211+i] ) <= 0 ) {
        sint_set2( app, app.scr_hensu, 555+app.scr_hensu[1211+i], 1276+app.scr_hensu[1211+i], 1 );
      }
      
      //MP回復力設定 %単位
      int mpUp = 100;
      if(mpUp != 0) {
        sint_set2( app, app.scr_hensu, 555+app.scr_hensu[1211+i], 1276+app.scr_hensu[1211+i], chr_para_get( app, app.scr_hensu[1211+i], 8 ) * mpUp / 100 );
        app.scr_hensu[571+app.scr_hensu[1211+i]] = (short)((app.scr_hensu[579+app.scr_hensu[1211+i]] + app.scr_hensu[715+app.scr_hensu[1211+i]] + app.scr_hensu[891+app.scr_hensu[1211+i]]) * mpUp / 100);
      }
    }
    //	パーティ並びを元に戻す
    for( i = 0; i < 6; i++ ){
      // The saved party order is restored only after the HP/MP loop, because that loop reads
      // 1211+i in battle order.
      app.scr_hensu[430+i]  = app.keep_chr_narabi[i];
      app.scr_hensu[1211+i] = app.keep_chr_tairetu[i];
    }
    
    //各キャラクターの１７項目目は、味方キャラクターのテーブル番号＞260より不要であれば処理を外す
    checkAllPartyHpMpStatusRecovery();
    GSYS.res_unload_req_flg = 1;

    btl_chr_img_init( app );
    btl_voi_all_release();
    
    // The next phase is 71 with genCnt at 5, and player_max is recounted after the order restore.
    app.gamPha = 71;
    app.genCnt = 5;
    app.player_max = (sbyte)player_num_get( app );
    
    app.battle_end_flg = false;
    
    // Flag 198 (a revival paid with points) also requests one quick save; phase 71 charges the
    // points and clears it. Flag 142 is left alone.
    if( (app.scr_flg[142] != 0)||(app.scr_flg[198] != 0) ){
      game_q_save_flg = 1;
    }
    
    if( app.map_portal_pha != 0 ) {
      app.map_portal_pha = 0;
    }
    
    // In a mayose battle with scr_hensu[1238] at 220 or more, kakin_dat_add is called with -10.
    if( app.mayose_btl_flg && app.scr_hensu[1238] >= 220 ){
      kakin_dat_add( app, -10, 1 );
    }
    
    // Speed is saved as an offset from 1 and truncated toward zero: 2.0 stores 1 and 1.5 stores 0.
    app.sys_save[144] = (sbyte)(ply_speed - 1.0f);
    
    __setColor(app, 0);
    _fillRect(0, 0, 960, 640);
    draw_now_loading(app, app.sysTim, icade_col_par_get(0));
  }
  
  
  
  /// <summary>
  /// Per-call game-over screen; genCnt grows each call, and once it passes 5 the question opens
  /// with q_selAsk at 1.
  /// </summary>
  void pha_btl_game_over( GameLib app ) {
    shared_data.sys_window_flg = 2;
    
    app.genCnt++;
    
    if( app.q_active == 0 ) {
      if( app.genCnt > 5 ){
        app.q_active = 1;
        app.selAsk = 0;
        app.q_selAsk = 1;
      }
    }
    
    __setColor(app, 0);
    _fillRect(0, 0, 960, 640);
    
    req_flush( 1 );
    g2d_req_init(1);
    
    __setColor(app, 0x00FFFFFF);
    setFont( 0, 18 );
    
    if( app.q_active2 == 0 ){
      _drawStringWidthCenter(GTEXT.TEXT.no1486, 480, 204 + app.fonty);
    }
    
    // If item 379 is held, its count is shown; otherwise kakin_dat_get plus btl_shouhi_agp_num is
    // shown.
    if( (get_have_item_num( app, 379, 1 ) > 0)) {
      _drawStringWidthCenter(GTEXT.TEXT.no1487 + get_str_large_num( app, get_have_item_num( app, 379, 1 ), 1 ), 480, 489 + app.fonty);
    } else {
      _drawStringWidthCenter(GTEXT.TEXT.no1488 + (kakin_dat_get( app ) + app.btl_shouhi_agp_num), 480, 489+ app.fonty);
    }
    
    /* 無課金モードの場合、返答を削除 */
    if( app.scr_flg[73] != 0 ){			// 無課金モード
      _drawStringWidthCenter(GTEXT.TEXT.no1489, 480, 530+ app.fonty);
      _drawStringWidthCenter(GTEXT.TEXT.no1490, 480, 562+ app.fonty);
    }
    
    setFont( 0, 14 );
    
    // With q_active2 at 0 q_select drives the main question; when nonzero a two-row confirm
    // submenu from ask_str2 is drawn at y 312+i*82 with the selected row highlighted.
    if( app.q_active == 1 ){
      app.sftKeyChg = 0;
      if( app.q_active2 != 0 && app.efe_draw_flg == 0 ){
        app.sftKeyChg = 3;
      }
      
      if( app.q_active2 == 0 || app.efe_draw_flg != 0 ){
        q_select( app );
      }
      
      if( app.q_active2 != 0 ){
        int	i;
        int	ud_flg = 0;
        int	sys_key_add, draw_mode, draw_col, shift;
        
        setFont( 0, 22 );
        
        if( app.q_active2 == 1 ){
          if( (get_have_item_num( app, 379, 1 ) > 0) ){
            _drawStringWidthCenter(GTEXT.TEXT.no1491, 480, 126+ app.fonty);
          }else{
            _drawStringWidthCenter(GTEXT.TEXT.no1492, 480, 126+ app.fonty);
          }
        }else if( app.q_active2 == 2 ){
          _drawStringWidthCenter(GTEXT.TEXT.no1493, 480, 126+ app.fonty);
          __setColor(app, 0x00FF0000);
          _drawStringWidthCenter(GTEXT.TEXT.no1494, 480, 250+ app.fonty);
          __setColor(app, 0x00FFFFFF);
        }else if( app.q_active2 == 3 ){
          if( app.btl_esc_flg || ( app.scr_hensu[437] != 0 && app.scr_hensu[438] != 2 ) ){
            _drawStringWidthCenter(GTEXT.TEXT.no1495, 480, 126+ app.fonty);
            __setColor(app, 0x00FF0000);
            _drawStringWidthCenter(GTEXT.TEXT.no1496, 480, 250+ app.fonty);
          }else{
            _drawStringWidthCenter(GTEXT.TEXT.no1497, 480, 126+ app.fonty);
          }
          __setColor(app, 0x00FFFFFF);
        }
        
        _drawStringWidthCenter(GTEXT.TEXT.no1498, 480, 188+ app.fonty);
        
        setFont( 0, 14 );
        
        for( i = 0; i < 2;i ++ ){
          sys_key_add = 0x20000000;
          draw_mode = 0;
          draw_col  = 1;
          __setColor(app, 0x00FFFFFF);
          // The selected row adds 0x00100000 to its key value and is drawn yellow with draw_mode 3
          // and draw_col bit 4.
          if( i == app.q_selAsk ){
            sys_key_add |= 0x00100000;
            __setColor(app, 0x00FFFF00);
            draw_mode = 3;
            draw_col |= 4;
            setHutiColor( app, 0 );
          }
          
          app.sys_key_req_hosei_flg = 0;
          draw_win_cur_area( app, 80, 312 + i * 82 - 7, 800, 66, sys_key_add, draw_mode, 100, 14 + i );
          app.sys_key_req_hosei_flg = 1;
          drawString_sub_key( app, ask_str2[i], 480, 318 + i * 82, draw_col, 14 + i );
        }
        
        if( app.efe_draw_flg == 0 ) {
          // When no joyCnt bit in 1225 is held and bit 14 or 15 is released, get_sc_key_idx picks
          // the row. Picking the row already selected sets ud_flg 1, which confirms like bit 11;
          // picking the other row moves the cursor with sound 9 and ud_flg 2 skips the button
          // checks for this call.
          if( (app.joyCnt & 1225) == 0 ){
            if( (app.joyOldOffTrg & (1<<14 | 1<<15)) != 0 ){
              shift = app.q_selAsk;
              app.q_selAsk = (sbyte)get_sc_key_idx( app.joyOldOffTrg & (1<<14 | 1<<15) );
              if( shift == app.q_selAsk ){
                ud_flg = 1;
              }else{
                snd_req_sub(app, 9,1);
                ud_flg = 2;
              }
            }
          }
          
          if( ud_flg != 2 ) {
            // Bit 10 returns to the main question. A confirm on row 0 starts effect 14 and on row
            // 1 returns, and joyCnt bits 0x9 toggle the row through &1.
            if( (app.joyTrg & 1<<10) != 0 ){
              snd_req_sub( app, 10, 1 );
              app.q_active2 = 0;
            }else if( (app.joyTrg & 1<<11) != 0 || ud_flg != 0 ){
              snd_req_sub( app, 10, 1 );
              if( app.q_selAsk == 0 ){
                efe_set(app,14,5,0,0,0);
                app.sftKeyChg = 0;
              }else{
                app.q_active2 = 0;
              }
            }else if( (app.joyCnt & 0x9) != 0 ){
              snd_req_sub( app, 9, 1 );
              app.q_selAsk = (sbyte)((app.q_selAsk+1)&0x01);
            }
          }
        }
      }
    }
    
    //サブウィンドウ
    cock_waku_draw( app, 1 );
    
    //エフェクト描画
    if( app.efe_draw_flg != 0 ){
      disp_efe_ctrl( app );
      
      // While effects run, bit 128 of efe_draw_flg blacks the screen and calls btl_game_over_end,
      // otherwise efe_draw; with no effects and gamPha not 25 the screen is blacked and
      // scr_flg[59] is cleared.
      if( (app.efe_draw_flg & 128) != 0 ){																//	バックを塗りつぶし
        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);
        btl_game_over_end( app );
      }else{
        efe_draw( app );
      }
    }else{
      if( app.gamPha != 25 ){
        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);
        
        app.scr_flg[59] = 0;
      }
    }
  }
  
  
  
  /// <summary>
  /// item_show_mode 1 selects the item menu; any other value shows the status/skill menu.
  /// </summary>
  void btl_skill_item_menu( gameSystem.GameLib app ) {
    if( app.item_show_mode == 1 ) {
      menu_item_draw( app );
    }else{
      menu_stat_skill_draw( app );
    }
  }



  void btl_map_draw( GameLib app, int ofs_x, float ab_col, int mode ) {

    if( Glb.Wk.game_system.gameLibWork.sys_save[145] != 0 ){											// 環境設定：高品質/通常
      // At quality above 0 map object 67 is tinted grey by ab_col, so the ambient easing in
      // pha_btl darkens the field.
      g3d_col_set_sub3( GSYS.cobj_data_obj[67], new UnityEngine.Color(ab_col, ab_col, ab_col,1.0f), "ray", 67 );//フィールドのアンビエントライトとバーテックスカラーを仲良しさせる？
    }

    //霧の範囲調整
    if(app.sys_save[145] == 2 && btl_fog_tbl[app.keep_btl_field][0] != -1) {
      // The fog end distance oscillates around column 1 of the field's btl_fog_tbl row minus 15,
      // by the ping_pong_num_get value.
      FogControl.FogEndDistance = btl_fog_tbl[app.keep_btl_field][1] - 15.0f + ping_pong_num_get(app, (16), 30, 4);
    }
  }

  
//Lv1.5 システムから拝借
  void def_action_set( GameLib app ) {
    int		def_flg;
    int		item_idx;
    int		val;
    bool     invalid_chk;
    
    // The defender is btl_act_que_tbl[0], the head of the action queue; def_flg holds its
    // character id and drives the guard animation.
    def_flg = app.scr_hensu[1211+app.btl_act_que_tbl[0]];
    
    app.btl_chr_flg[app.btl_act_que_tbl[0]] |= 1;
    
    btl_animation_req( def_flg, 2, 0, 0, 0);				//	待機アニメ・防御アニメ
    
    val = 0;
    invalid_chk = false;
    // Only party members (area below 4) check equipment. Each of str, def, mnd and agl not at 11
    // looks up its own effect bit (0x20, 0x40, 0x80, 0x100), and each hit gets an offset that
    // grows by 12: if str and mnd both fire, str gets 0 and mnd gets 12, and agl takes the current
    // offset without adding to it.
    if( app.btl_chr_area[app.btl_act_que_tbl[0]] < 4 ){
      if( app.btl_chr_add_str[app.btl_act_que_tbl[0]] != 11 ){					//	力が100ではない？
        item_idx = soubi_kouka_chk( app, app.btl_act_que_tbl[0], 0x00000020 );
        if( item_idx != 0 ) {
          para_chg_dat_set( app, app.btl_act_que_tbl[0],			//	キャラ番号
                           item_idx,												//	発動する特殊効果
                           0, 1, 5, 5, 12, 11, 1 );					//	ダメージ軽減：ボディ：同属にかぶらない
          invalid_chk = true;
          val += 12;
        }
      }
      
      if( app.btl_chr_add_def[app.btl_act_que_tbl[0]] != 11 ){					//	防が100ではない？
        item_idx = soubi_kouka_chk( app, app.btl_act_que_tbl[0], 0x00000040 );
        if( item_idx != 0 ) {
          para_chg_dat_set( app, app.btl_act_que_tbl[0],			//	キャラ番号
                           item_idx,												//	発動する特殊効果
                           val, 2, 5, 5, 13, 11, 1 );					//	ダメージ軽減：ボディ：同属にかぶらない
          invalid_chk = true;
          val += 12;
        }
      }
      
      if( app.btl_chr_add_mnd[app.btl_act_que_tbl[0]] != 11 ){					//	心が100ではない？
        item_idx = soubi_kouka_chk( app, app.btl_act_que_tbl[0], 0x00000080 );
        if( item_idx != 0 ) {
          para_chg_dat_set( app, app.btl_act_que_tbl[0],			//	キャラ番号
                           item_idx,												//	発動する特殊効果
                           val, 3, 5, 5, 14, 11, 1 );					//	ダメージ軽減：ボディ：同属にかぶらない
          invalid_chk = true;
          val += 12;
        }
      }
      
      if( app.btl_chr_add_agl[app.btl_act_que_tbl[0]] != 11 ){					//	速が100ではない？
        item_idx = soubi_kouka_chk( app, app.btl_act_que_tbl[0], 0x00000100 );
        if( item_idx != 0 ) {
          para_chg_dat_set( app, app.btl_act_que_tbl[0],			//	キャラ番号
                           item_idx,												//	発動する特殊効果
                           val, 0, 5, 5, 11, 11, 1 );					//	ダメージ軽減：ボディ：同属にかぶらない
          invalid_chk = true;
        }
      }
      
      // If any of the four stats is not 11, the 0x200 effect is checked with mode 1 and applied to
      // all stats through para_all_up_set.
      if( app.btl_chr_add_agl[app.btl_act_que_tbl[0]] != 11 || app.btl_chr_add_str[app.btl_act_que_tbl[0]] != 11
         || app.btl_chr_add_def[app.btl_act_que_tbl[0]] != 11 || app.btl_chr_add_mnd[app.btl_act_que_tbl[0]] != 11 ){	//	速、力、防、心のいずれか１つでも100でない？
        item_idx = soubi_kouka_chk_sub( app, app.btl_act_que_tbl[0], 0x00000200, 1 );
        if( item_idx != 0 ) {
          para_all_up_set( app, app.btl_act_que_tbl[0], item_idx, 0 );			//	今ある項目を全て＋１０％変化する（残り時間が０になったら元に戻す）
          invalid_chk = true;
        }
      }
    }
    
    // The equipment message is queued once when any of the effects above fired.
    if( invalid_chk ) {
      item_kouka_msg_set( app, app.kouka_hatudou_soubi, 1 );
    }
    app.not_flip_cnt = 2;
  }

  
  int btl_com_dat_get( GameLib app, int skl_dat ) {
    int		com_dat=2;
    
    // The result is 2 by default; this test comes first, so a skill with column 9 at 118 gives 2
    // even when column 2 is 4. The later tests give 9 for column 2 at 2 or 4, for column 2 at 9,
    // 10 or 11 with column 1 at 0, or for column 9 at 119.
    if( skill_data_tbl[skl_dat][9] == 118 || skill_data_tbl[skl_dat][12] == -9 || skill_data_tbl[skl_dat][2] == 1 ) {
      com_dat = 2;
      
      //	ＰＴ回復効果であっても回復力、味方攻撃力が付いていれば、１体２体で嬉しいものではないので特別に回復ドットのアニメにする
    }else if( skill_data_tbl[skl_dat][2] == 2 || skill_data_tbl[skl_dat][2] == 4 ) {
      com_dat = 9;
    }else if( ( skill_data_tbl[skl_dat][2] == 9 || skill_data_tbl[skl_dat][2] == 11 || skill_data_tbl[skl_dat][2] == 10 ) && skill_data_tbl[skl_dat][1] == 0 ) {
      com_dat = 9;
    }else if( skill_data_tbl[skl_dat][9] == 119 ) {
      com_dat = 9;
    }
    return( com_dat );
  }


  //LV1.5　DSから
  int exp_up_item_use_chk( GameLib app, int item_no ) {
    // Returns 1 by default and 0 in the cases below; only the first matching flag branch is
    // tested.
    int		ret = 1;
    
    if( item_effect_no_tbl[item_no][0] == -1 ) {			//	何もせずに溜まる経験値等の項目に対してはチェックしない
      ret = 0;
    }else if( ( item_effect_no_tbl[item_no][2] & 0x00100000 ) != 0 ) {			//	薬効果はリストに未使用
      
      // With flag 0x00100000 the result is 0 when drop_item_use_time_chk is nonzero; with
      // 0x00200000 it is called but the result stays 1.
      if( drop_item_use_time_chk( app ) != 0 ) {
        ret = 0; }
      
    }else if( ( item_effect_no_tbl[item_no][2] & 0x00200000 ) != 0 ) {
      
      drop_item_use_time_chk( app );
      
    }else if( ( item_effect_no_tbl[item_no][2] & 0x00000800 ) != 0 ) {			//	経験値アップの効果が出るのは、強敵対戦闘の期間戦闘中のみ対象
      // Exp and gold items give 0 in the listed battle ids or while scr_flg[142] is set; otherwise
      // items 68 to 70 test exp_up_item_use[0..2] and 71 to 73 test gold_up_item_use[0..2], so
      // item 69 with slot 1 set gives 0.
      if( app.scr_hensu[478] == 164 || app.scr_hensu[478] == 167 || app.scr_hensu[478] == 999 || app.scr_hensu[478] == 216 || app.scr_hensu[478] == 999 || app.scr_flg[142] != 0 ) {
        ret = 0;
      }else if( item_effect_no_tbl[item_no][3] == 0 ) {						//	大経験値取得
        if( item_no == 68 && app.exp_up_item_use[0] != false ) {
          ret = 0;
        }else if( item_no == 69 && app.exp_up_item_use[1] != false ) {
          ret = 0;
        }else if( item_no == 70 && app.exp_up_item_use[2] != false ) {
          ret = 0;
        }
      }else if( item_effect_no_tbl[item_no][3] == 2 ) {						//	お金大取得
        if( item_no == 71 && app.gold_up_item_use[0] != false ) {
          ret = 0;
        }else if( item_no == 72 && app.gold_up_item_use[1] != false ) {
          ret = 0;
        }else if( item_no == 73 && app.gold_up_item_use[2] != false ) {
          ret = 0;
        }
      }
    }
    
    return( ret );
  }

  


  
  /// <summary>
  /// Returns 0 for skills whose column 2 is 9 or 11, or whose column 8 or 9 matches any ng_skill
  /// entry (column 9 at 60 gives 0); every other skill returns 1.
  /// </summary>
  int non_repeat_skill_chk( GameLib app, int skill_no ) {
    int		i,len;
    int		ret = 1;
    short[]		ng_skill = {84, 108, 202, 92, 60, 107, 99, 159, 147, 156,
      178, 150, 227, 139, 103, 237, 75, 98, 61, 182,
      102, 217, 259, 262, 263 };
    
    if( skill_no >= 68 && skill_no < 68 ) {	//	滅世は対象外
      ret = 0;
    }else if( skill_data_tbl[skill_no][2] == 9 || skill_data_tbl[skill_no][2] == 11 ) {	//	ＬＰＰなら対象外
      ret = 0;
    }else{
      len = ng_skill.Length;
      
      for( i = 0; i < len; i++ ) {
        if( skill_data_tbl[skill_no][8] == ng_skill[i] || skill_data_tbl[skill_no][9] == ng_skill[i] ) {
          ret = 0;
          break;
        }
      }
    }
    
    return( ret );
  }

  
  
  /// <summary>
  /// Passes 0 as the last argument to soubi_kouka_chk_sub; def_action_set uses this for the
  /// single-stat masks and calls the sub directly with 1 for 0x200.
  /// </summary>
  int soubi_kouka_chk( GameLib app, int idx, int chk_kouka ) {
    return( soubi_kouka_chk_sub( app, idx, chk_kouka, 0 ) );
  }
}
