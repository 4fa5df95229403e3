using UnityEngine;
using System;						// 2014/07/04
using System.Collections.Generic;	// 2014/07/04

public partial class gameSystem{
	/// <summary>
	/// Adds to a per-skill use counter in scr_hensu, capped at 9999; indices below 68 share one
	/// block, 68 uses a slot chosen by scr_hensu[1211 + use_idx], and higher indices use a row of
	/// KEY_DIR_16 entries chosen by that same value.
	/// </summary>
	private void use_skill_count_add(gameSystem.GameLib app, int use_idx, int skl_idx, int add = 1){
		if(skl_idx < 68){
			app.scr_hensu[3506 + skl_idx] += (short)add;
			if(app.scr_hensu[3506 + skl_idx] > 9999) app.scr_hensu[3506 + skl_idx] = 9999;
		}
		else if(skl_idx == 68){
			app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]] += (short)add;
			if(app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]] > 9999) app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]] = 9999;
		}
		else{
			app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * KEY_DIR_16 + (skl_idx-75)] += (short)add;
			if(app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * KEY_DIR_16 + (skl_idx-75)] > 9999) app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * KEY_DIR_16 + (skl_idx-75)] = 9999;
		}
	}
	
	/// <summary>
	/// Reads the counter use_skill_count_add writes, with the same index arithmetic, so the two
	/// must change together.
	/// </summary>
	private int use_skill_count_get(gameSystem.GameLib app, int use_idx, int skl_idx){
		if(skl_idx < 68) return app.scr_hensu[3506 + skl_idx];
		if(skl_idx == 68) return app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]];
		return app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * KEY_DIR_16 + (skl_idx - 75)];
	}
	
	// 回避率
	private int skill_handou_get(gameSystem.GameLib app, int use_idx, int skl_idx, int mode){
		int rrr = skill_data_tbl[skl_idx][5] * 10;	// スキルの基礎命中
		
		// 使用数に応じて命中率が低下する
		rrr -= (use_skill_count_get(app, use_idx, skl_idx) / 10) * 5;
		// The floor of 100 applies only when the base is at least 100; with base 12 and 60 uses,
		// 120-30 = 90 is raised back to 100.
		if((int)skill_data_tbl[skl_idx][5] * 10 >= 100 && rrr < 100){
			rrr = 100;	// 命中率100%以下にはならない
		}
		
		// リーシュ対策
		if(app.battle_flg  &&  (app.btl_chr_flg2[use_idx] & 0x04000000) != 0x00  &&  rrr > 100  &&  soubi_kouka_chk(app, use_idx, 281) != 0){
			rrr = 100;
		}
		
		return rrr;
	}
	
	private short[][] skill_data_tbl;	// スキル情報(守備的なのでここにコピー保持しておく)
	private float[] cpos_tbl;
	
	// ２Ｄ画面位置に設定
	private void btl_chr_2d_pos_set(gameSystem.GameLib app, int idx, int obj_idx, int mode = 0){
		Vector3 v3;
		
		v3 = new Vector3(0.0f, 0.0f, 0.0f);
		if(GSYS.cobj_data_obj[obj_idx] != null){
			v3 = gcam.GetComponent<Camera>().WorldToViewportPoint(GSYS.cobj_data_obj[obj_idx].transform.position);
		}
		else{
			if(idx < app.btl_ply_max){
				v3.x = cpos_tbl[idx*2];
				v3.y = cpos_tbl[idx*2 + 1];
			}
			else{
				// Slots from btl_ply_max upward take fallback coordinates by btl_chr_area minus 6.
				v3.x = cpos_tbl[(app.btl_chr_area[idx] - 6)*2];
				v3.y = cpos_tbl[(app.btl_chr_area[idx] - 6)*2 + 1];
			}
		}
		
		app.btl_chr_down_x[idx] = (short)((float)(v3.x) * screen_width);
		// Viewport y runs upward from the bottom, so it is flipped into screen rows.
		app.btl_chr_down_y[idx] = (short)((float)(1.0f - v3.y) * screen_height);
		app.btl_chr_cen_x[idx] = app.btl_chr_down_x[idx];
		// The centre sits half the character height above the foot point.
		app.btl_chr_cen_y[idx] = (short)(app.btl_chr_down_y[idx] - (app.btl_chr_height[idx] >> 1));
		app.btl_chr_cen_xd[idx] = app.btl_chr_cen_x[idx];
	}
}
