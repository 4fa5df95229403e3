/*
 * Handles battle-side model bookkeeping. It counts living and flag-marked enemies, finds an
 * occupied area slot from either end, and tears down or rebuilds the 3D models, animators and
 * textures held in the shared GSYS slot tables. Those tables include gobj3d_tbl, cobj_data_obj,
 * obj_animator, obj_renderer, obj_color and keep_read_fbx_name, all indexed by the same slot
 * number: 0 upward for party models, 8 plus the enemy index for enemies, 15 plus a party slot for
 * companions, and 52 plus a party slot for companion shadows. btl_fbx_tex_release in battle sets
 * btl_release_tex_flg, and a later btl_fbx_tex_reset reads that flag to choose between rebuilding
 * battle models and reloading party models.
 */
using UnityEngine;
using System;

partial class gameSystem
{
	#region Neko
	/// <summary>
	/// Returns 1 when the living-enemy count or the flagged-enemy count changed, and writes the new
	/// counts back to app. Example: btl_mst_max was 4, three enemies now live, one of them flagged,
	/// so btl_mst_max becomes 3 and 1 is returned. If all three were flagged, 3-3 is not above 0
	/// and 0 is returned instead.
	/// </summary>
	int emy_zenmetu_chk(GameLib app){
		int i, mParticleFlag=0;
		short zenmetu_chk=0;
		short takara_no=0;
		short mst_max=0;

		zenmetu_chk = 0;
		takara_no = 0;
		mst_max = 0;

		// Counts every character at or below zero HP, players included; the result reaches
		// btl_chr_death only inside the living-count change below.
		for(i=0;i<app.btl_chr_max;i++){
			if(app.btl_chr_hp[i]<=0){
				zenmetu_chk++;
			}
		}

		// Enemies occupy indices btl_ply_max up to btl_chr_max, while monster_dat_tbl and
		// btl_emy_no are indexed from zero per enemy, hence the subtraction.
		for (i = app.btl_ply_max; i < app.btl_chr_max; ++i)
		{
			if(app.btl_chr_hp[i]>0){
				++mst_max;
				if((app.monster_dat_tbl[i-app.btl_ply_max][KEY_DIR_6]&SYS_KEY_BUTTON_ON)!=0){
					if(app.btl_emy_no[i-app.btl_ply_max]<999 || app.btl_emy_no[i-app.btl_ply_max]>=160 || (app.btl_emy_no[i-app.btl_ply_max]>=999 && app.btl_emy_no[i-app.btl_ply_max]<1005 && app.btl_chr_agl[i]==0)){
						takara_no++;
					}
				}
			}
		}
		if(app.btl_mst_max!=mst_max){
			app.btl_mst_max = mst_max;
			if(app.btl_chr_death!=zenmetu_chk){
				app.btl_chr_death=zenmetu_chk;
			}
			mParticleFlag=1;
		}
		if(app.takara_num!=takara_no){
			// The flagged count is narrowed to sbyte when stored.
			app.takara_num=(sbyte)takara_no;
			mParticleFlag=1;
		}
		// A change is not reported once no living enemy is left outside the flagged ones.
		if(mParticleFlag!=0 && (app.btl_mst_max-app.takara_num)<=0){
			mParticleFlag=0;
		}
		return mParticleFlag;
	}

	/// <summary>
	/// With idx_mode 0 it scans areas 0 to 5, otherwise areas 6 to 17. Check mode 0 returns the
	/// first occupied area from the low end. Any other mode scans from the high end and skips
	/// candidates the current command or skill cannot take. The result is -1 when nothing
	/// qualifies.
	/// </summary>
	int get_fast_chr_idx(GameLib app,int idx_mode,int chk_mode){
		int i,lp_sta,lp_max;
		int ret;
		ret=-1;
		lp_sta=0;
		lp_max=6;
		if(idx_mode!=0){
			lp_sta=6;
			lp_max=18;
		}

		if(chk_mode==0){
			for(i=lp_sta;i<lp_max;i++){
				ret=area_chr_idx_get(app,i);
				if(ret!=-1){
					break;
				}
			}
		}else{
			for(i=lp_max-1;i>=lp_sta;i--){
				ret=area_chr_idx_get(app,i);
				if(ret!=-1 && app.btl_com_dat!=3){
					// When btl_com_dat is 1 or skill column 3 is 5, a candidate is rejected if
					// btl_atk_chk returns 0. Otherwise, a candidate whose size is not 2 is
					// rejected for skill column 3 values 4 or 6 when its btl_chr_pos is nonzero.
					// Command 3 bypasses both tests.
					if(((app.btl_com_dat==1 || skill_data_tbl[app.skillIdxSta][3]==5)&& btl_atk_chk(app,ret)==0) || (app.btl_com_dat!=1 && app.btl_chr_size[ret]!=2 && (skill_data_tbl[app.skillIdxSta][3]==4 || skill_data_tbl[app.skillIdxSta][3]==6) && app.btl_chr_pos[ret]!=0)){
						ret =-1;
					}
				}
				// A rejected candidate was reset to -1, so the scan moves on to the next lower
				// area.
				if(ret!=-1){
					break;
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns 0 for every app and mode.
	/// </summary>
	int btl_default_cam_type_get(GameLib app,int mode){
		int ret;
		ret=0;
		return ret;
	}

	/// <summary>
	/// Inside battle, unless non_tex_load_flg is set, it frees enemy and stage resources, then
	/// marks them released for btl_fbx_tex_reset. Outside battle, it frees party slots 0 up to
	/// sys_save[KEY_DIR_29]-1 plus slot 4. Both paths end by unloading unused assets.
	/// </summary>
	public void btl_fbx_tex_release(GameLib app){
		int i;
		if(GSYS.game_btl_flg){
			if(app.non_tex_load_flg==false){
				for(i=140;i<=145;i++){
					if(tex_tbl[i]!=null){
						tex_tbl[i]=null;
					}
				}
				// Enemy slots 8 to 14: animator, renderer and colour entries are cleared along
				// with the GameObject, so the tables hold no reference to a destroyed object.
				for(i=8;i<=14;i++){
					if(GSYS.gobj3d_tbl[i]!=null){
						if(GSYS.gobj3d_tbl[i]!=null){
							GSYS.gobj3d_tbl[i]=null;
						}
						if(GSYS.cobj_data_obj[i]!=null){
							GSYS.obj_animator[i]=null;
							GSYS.obj_renderer[i]=null;
							GSYS.obj_color[i]=Color.black;
							GameObject.Destroy(GSYS.cobj_data_obj[i]);
							GSYS.cobj_data_obj[i]=null;
						}
						GSYS.keep_read_fbx_name[i]="\0";
					}else{
						if(GSYS.cobj_data_obj[i]!=null){
							GSYS.obj_animator[i]=null;
							GSYS.obj_renderer[i]=null;
							GSYS.obj_color[i]=Color.black;
							GameObject.Destroy(GSYS.cobj_data_obj[i]);
							GSYS.cobj_data_obj[i]=null;
							GSYS.keep_read_fbx_name[i]="\0";
						}
					}
				}
				for(i=app.btl_ply_max;i<app.btl_chr_max;i++){ 			//敵モデルKeep Release
					if(app.btl_efe_obj_id_emy[i-app.btl_ply_max]!=null){
						GameObject.Destroy(app.btl_efe_obj_id_emy[i-app.btl_ply_max]);
						app.btl_efe_obj_id_emy[i-app.btl_ply_max]=null;
					}
				}
				// Slots 61 to 66 are kept only when shadow_use_flg is set and sys_save[145] equals
				// 2.
				if((app.shadow_use_flg && app.sys_save[145]==2)==false){
					for(i=61;i<=66;i++){ //Keep Release
						GSYS.obj_renderer[i]=null;
						if(GSYS.gobj3d_tbl[i]!=null){
							GSYS.gobj3d_tbl[i]=null;
						}
						if(GSYS.cobj_data_obj[i]!=null){
							GameObject.Destroy(GSYS.cobj_data_obj[i]);
							GSYS.cobj_data_obj[i]=null;
						}
						GSYS.keep_read_fbx_name[i]="\0";
					}
				}
				if(GSYS.gobj3d_tbl[67]!=null){ 				//Keep Release
					GSYS.gobj3d_tbl[67]=null;
				}
				if(GSYS.cobj_data_obj[67]!=null){
					GSYS.obj_color[67]=Color.black;
					GSYS.obj_renderer[67]=null;
					GameObject.Destroy(GSYS.cobj_data_obj[67]);
					GSYS.cobj_data_obj[67]=null;
				}
				GSYS.keep_read_fbx_name[67]="\0";

				if(GSYS.gobj3d_tbl[68]!=null){ 				//Keep Release
					GSYS.gobj3d_tbl[68]=null;
				}
				if(GSYS.cobj_data_obj[68]!=null){
					GSYS.obj_color[68]=Color.black;
					GSYS.obj_renderer[68]=null;
					GameObject.Destroy(GSYS.cobj_data_obj[68]);
					GSYS.cobj_data_obj[68]=null;
				}
				GSYS.keep_read_fbx_name[68]="\0";

				if(app.btl_map_efe!=null){
					GameObject.Destroy(app.btl_map_efe);
					app.btl_map_efe=null;
				}
			}

			// The name reset and the flags below run even when non_tex_load_flg skipped the
			// teardown above.
			keep_read_tex_name_reset();

			// Setting btl_release_tex_flg makes the next btl_fbx_tex_reset take its rebuild branch
			// rather than reloading party models.
			GSYS.btl_release_tex_flg=true;
			GSYS.btl_release_tex_flg2=false;
			GSYS.emy_tex_png_flg=false;
			// Assets are unloaded only after every reference was nulled. Collect, wait for
			// finalizers, then collect again, so objects freed by finalizers go in the second
			// pass.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect(); 
		}else{
			for(i=0 ; i<app.sys_save[KEY_DIR_29] ; i++){
				// With customizeModelLoadFlg set, slot 0 is skipped here and torn down below
				// together with its textures.
				if(i!=0 || app.customizeModelLoadFlg==false){
					if(GSYS.gobj3d_tbl[i]!=null){
						GSYS.gobj3d_tbl[i]=null;
					}
					if(GSYS.cobj_data_obj[i]!=null){
						GSYS.obj_animator[i]=null;
						GSYS.obj_renderer[i]=null;
						GSYS.obj_color[i]=Color.black;
						GameObject.Destroy(GSYS.cobj_data_obj[i]);
						GSYS.cobj_data_obj[i]=null;
					}
					GSYS.keep_read_fbx_name[i]="\0";
					GSYS.cobj_ply_motion_name[i]="";
					GSYS.keep_read_fbx_name[i]="\0";
				}
			}
			if(app.customizeModelLoadFlg){
				if(GSYS.cobj_data_obj[0]!=null){

					// Slot 0 textures are removed from its materials, and tex_tbl entries 100 and
					// 108 to 132 in steps of 8 are dropped before the object is destroyed.
					GSYS.material_del_tex(0);

					tex_tbl[100]=null;

					tex_tbl[108]=null;
					tex_tbl[116]=null;
					tex_tbl[124]=null;
					tex_tbl[132]=null;

					GSYS.obj_animator[0]=null;
					GSYS.obj_renderer[0]=null;
					GSYS.obj_color[0]=Color.black;
					GameObject.Destroy(GSYS.cobj_data_obj[0]);
					GSYS.cobj_data_obj[0]=null;
					GSYS.keep_read_fbx_name[0]="\0";
					GSYS.cobj_ply_motion_name[0]="";
					GSYS.keep_read_fbx_name[0]="\0";
				}
				if(GSYS.gobj3d_tbl[0]!=null){
					GSYS.gobj3d_tbl[0]=null;
				}
			}
			// Slot 4 is handled whether or not the loop reached it. If the loop already destroyed
			// it, cobj_data_obj[4] is null and this block is skipped.
			if(GSYS.cobj_data_obj[4]!=null){

				GSYS.material_del_tex(4);

				tex_tbl[104]=null;
				tex_tbl[112]=null;
				tex_tbl[120]=null;
				tex_tbl[128]=null;
				tex_tbl[136]=null;


				GSYS.obj_animator[4]=null;
				GSYS.obj_renderer[4]=null;
				GSYS.obj_color[4]=Color.black;
				GameObject.Destroy(GSYS.cobj_data_obj[4]);
				GSYS.cobj_data_obj[4]=null;
				GSYS.keep_read_fbx_name[4]="\0";
				GSYS.cobj_ply_motion_name[4]="";
				GSYS.keep_read_fbx_name[4]="\0";
			}
			if(GSYS.gobj3d_tbl[4]!=null){
				GSYS.gobj3d_tbl[4]=null;
			}

			keep_read_tex_name_reset();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}
	}

	/// <summary>
	/// Undoes btl_fbx_tex_release. If battle resources were released, it rebinds party models,
	/// rebuilds enemy models and the map, and clears btl_release_tex_flg. Otherwise it reloads
	/// party models from resources.
	/// </summary>
	public void btl_fbx_tex_reset(GameLib app){
		int i;

		if(GSYS.btl_release_tex_flg){
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			btl_chr_fbx_reset(app);

			// Party colours are restored with each character's current alpha.
			for(i=0;i<app.btl_ply_max;i++){
				g3d_col_set_chr(app ,app.btl_chr_area[i],app.btl_chr_col[i,0],app.btl_chr_col[i,1],app.btl_chr_col[i,2],app.btl_chr_alpha_now[i] ,0);
			}
		
			for(i=app.btl_ply_max;i<app.btl_chr_max;i++){
				// Only enemies whose image number is below KEY_DIR_14 get a model rebuilt.
				if(app.btl_chr_img_no[i]<KEY_DIR_14){
					btl_emy_model_set(app,i,app.btl_chr_area[i],app.monster_dat_tbl[i-app.btl_ply_max][KEY_DIR_6]);

					// A flagged enemy with btl_chr_agl 0 is given animation 6; any other enemy
					// resumes the motion name stored for its slot, if there is one.
					if((app.monster_dat_tbl[i-app.btl_ply_max][KEY_DIR_6] & SYS_KEY_BUTTON_ON)!=0 && app.btl_chr_agl[i]==0){
						btl_emy_animation_req(i-app.btl_ply_max,6,0.0f,0);
					}else if(GSYS.cobj_ply_motion_name[8+(i-app.btl_ply_max)]!=""){
						btl_obj_animation_req(8+(i-app.btl_ply_max),GSYS.cobj_ply_motion_name[8+(i-app.btl_ply_max)],0.0f,0);
					}
					// The enemy slot is 8 plus the enemy index. Subtracting 6 from the area gives
					// the enemy-side position index, and btl_chr_pos_ofsz is added to z.
					M_postTranslate2(8+i-app.btl_ply_max,emy_pos_get(app,i,app.btl_chr_area[i]-6,0),emy_pos_get(app,i,app.btl_chr_area[i]-6,1),emy_pos_get(app,i,app.btl_chr_area[i]-6,2)+app.btl_chr_pos_ofsz[i]);
					// A nonzero btl_vector_flg_chk mirrors the model by negating its X scale.
					if(btl_vector_flg_chk(app,i)==0){
						M_postScale(8+i-app.btl_ply_max, app.btl_chr_scale[i,0], app.btl_chr_scale[i,1], app.btl_chr_scale[i,2]);
					}else{
						M_postScale(8+i-app.btl_ply_max, app.btl_chr_scale[i,0]*-1.0f, app.btl_chr_scale[i,1], app.btl_chr_scale[i,2]);
					}

					g3d_col_set_chr(app ,app.btl_chr_area[i],app.btl_chr_col[i,0],app.btl_chr_col[i,1],app.btl_chr_col[i,2],app.btl_chr_alpha_now[i] ,0);
				}
			}

			btl_map_png_set(app ,app.keep_btl_field);
			btl_alpha_pos_rreset(app);

			GSYS.btl_release_tex_flg=false;
		}else{
			for(i=0 ; i<app.sys_save[KEY_DIR_29] ; i++){
				if(i!=0 || app.customizeModelLoadFlg==false){

				if(app.sys_save[145]==0){
						// Models come from the low folder when sys_save[145] is 0, otherwise from
						// the cha folder.
						GSYS.fbx_data_read(i,"cha_low/cha0"+i);
					}else{
						GSYS.fbx_data_read(i,"cha/cha0"+i);
					}
					if(GSYS.cobj_data_obj[i]!=null){
						GSYS.cobj_data_obj[i].AddComponent<AnimatorUpdate>();
						// The first Animator found under the loaded object is taken, so the model
						// must contain at least one or indexing [0] throws.
						GSYS.obj_animator[i]=GSYS.cobj_data_obj[i].GetComponentsInChildren<Animator>()[0];
						GSYS.obj_animator[i].speed=1.0f*ply_speed;
						// The start time is srnd modulo 60 divided by 60, giving each model a
						// different phase within one second.
						GSYS.obj_animator[i].PlayInFixedTime(0,-1,((srnd(app))%60)/60.0f);
					}
				}
			}
			if(app.customizeModelLoadFlg){
				// The customised slot 0 is loaded separately through btl_chr_fbx_road_idx with
				// mode 3.
				btl_chr_fbx_road_idx(app,0,3);
			}
			if((app.mnuFlg & KEY_DIR_18)!=0){
				btl_chr_fbx_road_idx(app,btl_tairetu_idx_get(app,app.scr_hensu[1219]),0);
			}
		}
	}

	/// <summary>
	/// Runs only on a retry or a continued battle. For each of the six formation entries in
	/// scr_hensu[1211..1216] it restarts the party model and its companion slot 15 plus that index,
	/// restores their rotation, and reapplies colour with mode 2.
	/// </summary>
	void btl_chr_fbx_reset(GameLib app){
		int i,j,chr_idx;

		if(app.btl_retry_flg!=0 || app.btl_mayose_next_btl_flg!=0){
			for(i=0 ; i<6 ; i++){
				chr_idx = app.scr_hensu[1211+i];
				if(chr_idx != -1){

					if(GSYS.cobj_data_obj[chr_idx]!=null){
						GSYS.obj_animator[chr_idx].Rebind();						//アニメーター再ロード
						GSYS.obj_animator[chr_idx].speed=1.0f*ply_speed;
						GSYS.obj_animator[chr_idx].PlayInFixedTime(0,-1,((srnd(app))%60)/60.0f);

						M_postRotate(chr_idx,app.btl_chr_pos_dat[i,3],app.btl_chr_pos_dat[i,4],app.btl_chr_pos_dat[i,5]);
					}

					// The loop body runs once, with j equal to 0.
					for(j=0;j<1;j++){
							if(GSYS.cobj_data_obj[15+chr_idx+j]!=null){
								GSYS.obj_animator[15+chr_idx+j].Rebind();						//アニメーター再ロード
								GSYS.obj_animator[15+chr_idx+j].speed=1.0f*ply_speed;
								GSYS.obj_animator[15+chr_idx+j].PlayInFixedTime(0,-1,((srnd(app))%60)/60.0f);

								M_postRotate(15+chr_idx+j,app.btl_chr_pos_dat[i,3],app.btl_chr_pos_dat[i,4],app.btl_chr_pos_dat[i,5]);
							}

					}
					g3d_col_set_chr(app ,app.btl_chr_area[i],app.btl_chr_col[i,0],app.btl_chr_col[i,1],app.btl_chr_col[i,2],app.btl_chr_alpha_now[i] ,2);
				}
			}
		}
	}

	/// <summary>
	/// In mode 0, formation idx maps to party slot scr_hensu[1211+idx], and that slot's companion
	/// id comes from scr_hensu[691+slot]. A nonzero mode is itself the companion id and uses slot
	/// 0. Ids start at 260, so id 263 loads otomon03 and reads row 3 of the scale tables.
	/// </summary>
	void btl_nakama_fbx_road_idx(GameLib app,int idx,int mode = 0){
		int chr_idx,chr_idx2;
		int aa,bb;

		if(mode==0){
			chr_idx=app.scr_hensu[691+app.scr_hensu[1211+idx]];
			chr_idx2=app.scr_hensu[1211+idx];
		}else{
			chr_idx=mode;
			chr_idx2=0;
		}
		if(chr_idx!=-1){
			// && binds tighter than ||, so a fresh load happens when neither retry flag is set, or
			// whenever mode is nonzero; otherwise the existing model is rebound.
			if(app.btl_retry_flg==0 && app.btl_mayose_next_btl_flg==0 || mode!=0){
				if(app.sys_save[145]==0){
					GSYS.fbx_data_read(15+chr_idx2,"otomo_low/otomon"+string.Format("{0:D2}",chr_idx-260));
				}else{
					GSYS.fbx_data_read(15+chr_idx2,"otomo/otomon"+string.Format("{0:D2}",chr_idx-260));
				}

				if(GSYS.cobj_data_obj[15+chr_idx2]!=null){
					GSYS.obj_animator[15+chr_idx2]=GSYS.cobj_data_obj[15+chr_idx2].GetComponentsInChildren<Animator>()[0];
					GSYS.obj_animator[15+chr_idx2].speed=1.0f*ply_speed;

					GSYS.obj_animator[15+chr_idx2].PlayInFixedTime(0,-1,((srnd(app))%60)/60.0f);

					app.btl_nakama_scale[idx,0]=btl_nakama_scale_sub[chr_idx-260][0];
					app.btl_nakama_scale[idx,1]=btl_nakama_scale_sub[chr_idx-260][1];
					app.btl_nakama_scale[idx,2]=1;
					if(mode==0){
						M_postRotate(15+chr_idx2,app.btl_chr_pos_dat[idx,3],app.btl_chr_pos_dat[idx,4],app.btl_chr_pos_dat[idx,5]);
					}else{
						// In a nonzero mode the model is turned 180 degrees about Y and scaled
						// here, because btl_nakama_pos_reset below runs only in mode 0.
						M_postRotate(15+chr_idx2,0,180,0);
						M_postScale(15+chr_idx2, app.btl_nakama_scale[idx,0], app.btl_nakama_scale[idx,1], app.btl_nakama_scale[idx,2]);
					}
				}
				// The shadow at 52 plus the slot follows the companion through ObjStalkerXZ, using
				// offsets from columns 2 and 3 of the shadow table. It casts and receives no
				// shadows and is rotated -90 about X to lie flat.
				if((app.shadow_use_flg && app.sys_save[145]==2)==false && mode==0){


					GSYS.fbx_data_read(52+chr_idx2,"cha/S");
					// AddComponent is called without a null check, so the shadow model load must
					// succeed.
					ObjStalkerXZ ost = GSYS.cobj_data_obj[52+chr_idx2].AddComponent<ObjStalkerXZ>();
					ost.tag_obj=GSYS.cobj_data_obj[15+chr_idx2];
					ost.ofsx=btl_nakama_kage_scale_sub[chr_idx-260][2];
					ost.ofsz=btl_nakama_kage_scale_sub[chr_idx-260][3];
					GSYS.obj_renderer[52+chr_idx2]=GSYS.cobj_data_obj[52+chr_idx2].GetComponentsInChildren<Renderer>(true);
					bb = GSYS.obj_renderer[52+chr_idx2].Length;
					for(aa=0;aa<bb;aa++){
						GSYS.obj_renderer[52+chr_idx2][aa].receiveShadows=false;
						GSYS.obj_renderer[52+chr_idx2][aa].castShadows=false;
						GSYS.obj_renderer[52+chr_idx2][aa].useLightProbes=false;
						GSYS.obj_renderer[52+chr_idx2][aa].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off; 
					}

					M_postScale(52+chr_idx2, btl_nakama_kage_scale_sub[chr_idx-260][0], btl_nakama_kage_scale_sub[chr_idx-260][1], 1);
					M_postRotate(52+chr_idx2,-90,0,0);

				}
			}else{
				if(GSYS.cobj_data_obj[15+chr_idx2]!=null){
					GSYS.obj_animator[15+chr_idx2].Rebind();						//アニメーター再ロード
					GSYS.obj_animator[15+chr_idx2].speed=1.0f*ply_speed;
					GSYS.obj_animator[15+chr_idx2].PlayInFixedTime(0,-1,((srnd(app))%60)/60.0f);

					if(GSYS.cobj_data_obj[15+chr_idx2]!=null){
						M_postRotate(15+chr_idx2,app.btl_chr_pos_dat[idx,3],app.btl_chr_pos_dat[idx,4],app.btl_chr_pos_dat[idx,5]);
					}
				}
			}

			if(mode==0){
				btl_nakama_pos_reset(app,idx,idx,app.btl_nakama_scale[idx,0],app.btl_nakama_scale[idx,1],app.btl_nakama_scale[idx,2]);
				if(app.btl_retry_flg!=0 || app.btl_mayose_next_btl_flg!=0){
					if(GSYS.cobj_data_obj[15+chr_idx2]!=null){
						// On a retry, companion animations are stopped after the companion is
						// repositioned.
						nakama_btl_animation_all_stop(app,idx,-1);
					}
				}
			}
			if(GSYS.cobj_data_obj[15+chr_idx2]!=null){
				GSYS.obj_animator[15+chr_idx2].cullingMode = AnimatorCullingMode.AlwaysAnimate;	//無条件でアニメーションを表示
				GSYS.obj_renderer[15+chr_idx2]=GSYS.cobj_data_obj[15+chr_idx2].GetComponentsInChildren<Renderer>(true);
				bb = GSYS.obj_renderer[15+chr_idx2].Length;
				for(aa=0;aa<bb;aa++){
					if((app.shadow_use_flg && app.sys_save[145]==2)==false){
						GSYS.obj_renderer[15+chr_idx2][aa].castShadows=false;
					}
					// The sorting layer follows formation idx: 0 TopLayerY, 2 TopBackY, 3
					// DefaultYBack, any other DefaultY.
					if(idx==0){
						GSYS.obj_renderer[15+chr_idx2][aa].sortingLayerName="TopLayerY";
					}else if(idx==2){
						GSYS.obj_renderer[15+chr_idx2][aa].sortingLayerName="TopBackY";
					}else if(idx==3){
						GSYS.obj_renderer[15+chr_idx2][aa].sortingLayerName="DefaultYBack";
					}else{
						GSYS.obj_renderer[15+chr_idx2][aa].sortingLayerName="DefaultY";
					}
				}

				// SortingGroup components get the same layer, because a group sorts its child
				// renderers together under its own layer.
				UnityEngine.Rendering.SortingGroup[] sg=GSYS.cobj_data_obj[15+chr_idx2].GetComponentsInChildren<UnityEngine.Rendering.SortingGroup>();
				bb = sg.Length;
				for(aa=0;aa<bb;aa++){
					if(idx==0){
						sg[aa].sortingLayerName="TopLayerY";
					}else if(idx==2){
						sg[aa].sortingLayerName="TopBackY";
					}else if(idx==3){
						sg[aa].sortingLayerName="DefaultYBack";
					}else{
						sg[aa].sortingLayerName="DefaultY";
					}
				}
			}
			// Colour is reset to opaque white whenever a companion id exists, even if the model
			// failed to load.
			g3d_col_set(15+chr_idx2 ,new Color(1.0f,1.0f,1.0f,1.0f));
		}
	}

	#endregion Neko
}
