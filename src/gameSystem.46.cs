/*
 * Battle helpers for a partial class that keeps its state in GameLib arrays. Enemy placement
 * checks which grid cells are free for a monster of a given size, and enemy positions are looked
 * up by area and size. Queues for colour, alpha, position, rotation and scale each hold fixed
 * slots: a _set call fills the first free slot, and each call of the matching _chk counts down its
 * wait, interpolates from a start value to the target, applies the result to the scene object and
 * frees the slot when done. The position, rotation and scale queues set chr_move_flg while any
 * slot is active. The file also moves characters at battle end and loads the battle map model.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Returns 1 when at least one placement for a monster of this size has every cell free,
	/// meaning area_chr_chk returns 0 for each of them; otherwise it returns 0. The candidate cells
	/// are 6 + i, where the +1 and +3 offsets treat i as a grid three cells wide.
	/// </summary>
	int area_free_chk(GameLib app, int size, int cnt, int mon_idx){
		int flag = 0;
		int i;

		// Sizes 4 and 2 only test cells in the first rows, so their scan stops after six values of
		// i.
		int roop = 9;
		if(size == 4 || size == 2){
			roop = 6;
		}
		for(i = 0; i < roop; i++){
			// Skipping i % 3 == 2 leaves out the last column, so a +1 neighbour always stays in
			// the same row.
			if(i % 3 != 2){
				if(size == 4){
					// Size 4 takes a vertical pair from the first row: i = 0 checks cells 6 and 9,
					// and i = 1 checks cells 7 and 10.
					if(i / 3 == 0 && area_chr_chk(app, 6 + i, 1, -1) == 0 && area_chr_chk(app, 6 + i + 3, 1, -1) == 0){
						break;
					}
				}
				else if(size == 3){
					// Only i = 4 passes these tests, so size 3 checks just cells 10 and 9.
					if(i % 3 != 0 && i / 3 == 1 && area_chr_chk(app, 6 + i, 1, -1) == 0 && area_chr_chk(app, 6 + i - 1, 1, -1) == 0){
						break;
					}
				}
				else if(size == 1){
					// Size 1 tries i = 1, 4 and 7, which are cells 7, 10 and 13.
					if(i % 3 != 0 && area_chr_chk(app, 6 + i, 1, -1) == 0){
						break;
					}
				}
				else if(size == 2){
					// Size 2 tries only i = 0, the block of cells 6, 7, 9 and 10.
					if(i == 0 && area_chr_chk(app, 6 + i, 1, -1) == 0 && area_chr_chk(app, 6 + i + 1, 1, -1) == 0 && area_chr_chk(app, 6 + i + 3, 1, -1) == 0 && area_chr_chk(app, 6 + i + 1 + 3, 1, -1) == 0){
						break;
					}
				}
				else{
					// Any other size accepts any single free cell among 6, 7, 9, 10, 12 and 13.
					if(area_chr_chk(app, 6 + i, 1, -1) == 0){
						break;
					}
				}
			}
		}
		// i reaches roop only when the loop ends without a break, so a break means a fitting
		// placement was found.
		if(i != roop){
			flag = 1;
		}

		return flag;
	}
	/// <summary>
	/// Clears every one of the 9 table entries that holds idx; passing -1 clears all of them.
	/// </summary>
	void area_data_del(GameLib app, int idx){
		for(int i = 0; i < 9; i++){
			if(app.area_emy_idx_tbl[i] == idx || idx == -1){
				app.area_emy_idx_tbl[i] = -1;
			}
		}
	}
	/// <summary>
	/// Takes the first slot whose column 0 is -1 among KEY_DIR_16 slots. If every slot is busy, the
	/// request is dropped. The columns hold index, r, g, b (0–255), time, wait and the frame
	/// counter.
	/// </summary>
	void btl_chr_color_req_set(GameLib app, int idx, int r, int g, int b, int time, int wait){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_color_req[i,0] == -1){
				app.btl_chr_color_req[i,0] = (short)idx;
				app.btl_chr_color_req[i,1] = (short)r;
				app.btl_chr_color_req[i,2] = (short)g;
				app.btl_chr_color_req[i,3] = (short)b;
				app.btl_chr_color_req[i,4] = (short)time;
				app.btl_chr_color_req[i,5] = (short)wait;
				app.btl_chr_color_req[i,6] = 0;
				break;
			}
		}
	}
	void btl_chr_color_req_chk(GameLib app){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_color_req[i,0] != -1){
				if(app.btl_chr_color_req[i,5] <= 0){
					int idx = app.btl_chr_color_req[i,0];
					// The start colour comes from btl_chr_col, which changes only at completion,
					// so every frame blends from the same start colour. For example, time 10 and
					// counter 4 give a rate of 0.4.
					float rate = 1.0f / app.btl_chr_color_req[i,4] * app.btl_chr_color_req[i,6];
					Color b_col = new Color(app.btl_chr_col[idx,0], app.btl_chr_col[idx,1], app.btl_chr_col[idx,2], app.btl_chr_alpha[idx] / 100.0f);
					Color a_col = new Color(app.btl_chr_color_req[i,1] / 255.0f, app.btl_chr_color_req[i,2] / 255.0f, app.btl_chr_color_req[i,3] / 255.0f, app.btl_chr_alpha[idx] / 100.0f);
					b_col = Color.Lerp(b_col, a_col, rate);
					// The completion test runs before the counter advances. With time 10 and
					// ply_speed 2, the counter goes 0, 2, …, 10, and the call that sees 10 draws
					// the full target colour, stores it and frees the slot.
					if(app.btl_chr_color_req[i,6] >= app.btl_chr_color_req[i,4]){
						if(idx < app.btl_chr_max){
							app.btl_chr_col[idx,0] = a_col.r;
							app.btl_chr_col[idx,1] = a_col.g;
							app.btl_chr_col[idx,2] = a_col.b;
						}
						app.btl_chr_color_req[i,0] = -1;
						app.btl_chr_color_req[i,1] = -1;
						app.btl_chr_color_req[i,2] = -1;
						app.btl_chr_color_req[i,3] = -1;
						app.btl_chr_color_req[i,4] = -1;
						app.btl_chr_color_req[i,5] = -1;
						app.btl_chr_color_req[i,6] = 0;
					}
					else{
						// The counter is clamped to time so that the final rate is exactly 1.
						app.btl_chr_color_req[i,6] += (short)(1 * ply_speed);
						if(app.btl_chr_color_req[i,6] >= app.btl_chr_color_req[i,4]){
							app.btl_chr_color_req[i,6] = app.btl_chr_color_req[i,4];
						}
					}
					g3d_col_set_chr(app, app.btl_chr_area[idx], b_col.r, b_col.g, b_col.b, app.btl_chr_alpha[idx] / 100.0f, 0);
				}
				else{
					// While the wait is still positive, nothing is drawn; the fade starts on the
					// first call after it reaches 0.
					app.btl_chr_color_req[i,5] -= (short)(1 * ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Uses the same slot search as the colour queue. Alpha is a percentage, and the columns hold
	/// index, alpha, time, wait and counter.
	/// </summary>
	void btl_chr_alpha_req_set(GameLib app, int idx, int alpha, int time, int wait){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_alpha_req[i,0] == -1){
				app.btl_chr_alpha_req[i,0] = (short)idx;
				app.btl_chr_alpha_req[i,1] = (short)alpha;
				app.btl_chr_alpha_req[i,2] = (short)time;
				app.btl_chr_alpha_req[i,3] = (short)wait;
				app.btl_chr_alpha_req[i,4] = 0;
				break;
			}
		}
	}
	void btl_chr_alpha_req_chk(GameLib app){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_alpha_req[i,0] != -1){
				if(app.btl_chr_alpha_req[i,3] <= 0){
					int a;
					int idx = app.btl_chr_alpha_req[i,0];
					float alpha;
					if(idx < app.btl_chr_max){
						
						// This is integer arithmetic, so the result truncates toward zero. For
						// example, going from 100 to 0 with counter 3 of time 10 gives a = -30 and
						// an alpha of 0.70.
						a = (app.btl_chr_alpha_req[i,1] - app.btl_chr_alpha[idx]) * app.btl_chr_alpha_req[i,4] / app.btl_chr_alpha_req[i,2];
						alpha = (app.btl_chr_alpha[idx] + a) / 100.0f;
					}else{
						// Indices at or beyond btl_chr_max have no stored alpha, so their fade is
						// treated as starting from 100.
						a = (app.btl_chr_alpha_req[i,1] - 100) * app.btl_chr_alpha_req[i,4] / app.btl_chr_alpha_req[i,2];
						alpha = (100 + a) / 100.0f;
					}
					if(app.btl_chr_alpha_req[i,4] >= app.btl_chr_alpha_req[i,2]){
						
						// The last frame uses the exact target, which avoids leftover truncation
						// from the integer step.
						alpha = app.btl_chr_alpha_req[i,1] / 100.0f;
						if(idx < app.btl_chr_max){
							app.btl_chr_alpha[idx] = app.btl_chr_alpha_req[i,1];
						}
						app.btl_chr_alpha_req[i,0] = -1;
						app.btl_chr_alpha_req[i,1] = -1;
						app.btl_chr_alpha_req[i,2] = -1;
						app.btl_chr_alpha_req[i,3] = -1;
						app.btl_chr_alpha_req[i,4] = 0;
					}
					else{
						app.btl_chr_alpha_req[i,4] += (short)(1 * ply_speed);
						if(app.btl_chr_alpha_req[i,4] >= app.btl_chr_alpha_req[i,2]){
							app.btl_chr_alpha_req[i,4] = app.btl_chr_alpha_req[i,2];
						}
					}
					// Colour stays at the stored btl_chr_col while only alpha moves.
					g3d_col_set_chr(app, app.btl_chr_area[idx], app.btl_chr_col[idx,0], app.btl_chr_col[idx,1], app.btl_chr_col[idx,2], alpha, 0);
				}
				else{
					app.btl_chr_alpha_req[i,3] -= (short)(1 * ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Uses 60 slots. The FOV is kept as a short scaled by 100. The start vector is zeroed here and
	/// captured on the first processed frame of the move.
	/// </summary>
	void btl_chr_trans_req_set(GameLib app, int idx, Vector3 vec, float fov, int time, int wait){
		for(int i = 0; i < 60; i++){
			if(app.btl_chr_trans_req[i,0] == -1){
				app.btl_chr_trans_req[i,0] = (short)idx;
				app.btl_chr_trans_req[i,1] = (short)time;
				app.btl_chr_trans_req[i,2] = (short)wait;
				app.btl_chr_trans_req[i,4] = (short)(fov * 100);
				app.btl_chr_trans_req[i,3] = 0;
				app.btl_chr_trans_reqf[i,0] = vec;
				app.btl_chr_trans_reqf[i,1].x = 0;
				app.btl_chr_trans_reqf[i,1].y = 0;
				app.btl_chr_trans_reqf[i,1].z = 0;
				app.chr_move_flg = true;
				break;
			}
		}
	}
	void btl_chr_trans_req_chk(GameLib app){
		int i;
		int s_idx = 0, idx;
		float rate, rate_plus;
		Vector3 vec = new Vector3(0.0f, 0.0f, 0.0f);
		
		for(i = 0; i < 60; i++){
			if(app.btl_chr_trans_req[i,0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_trans_req[i,2] <= 0){
					idx = app.btl_chr_trans_req[i,0];
					// Index KEY_DIR_8 targets the camera instead of a character: its start comes
					// from kp_cam, and column 5 holds a per-frame FOV step scaled by 100 and
					// truncated to a short.
					if(idx == KEY_DIR_8){
						if(app.btl_chr_trans_req[i,3] == 0){
							app.btl_chr_trans_reqf[i,1] = app.kp_cam;
							app.btl_chr_trans_req[i,5] = (short)((app.btl_chr_trans_req[i,4] - (field_of_view * 100)) / app.btl_chr_trans_req[i,1]);
						}
					}else{
						// Maps the request index to a scene object slot. Indices from KEY_DIR_10
						// upward are offset from KEY_DIR_1, players are looked up through
						// scr_hensu, and enemies start at object 8.
						if(idx >= KEY_DIR_10){
							s_idx = KEY_DIR_1 + (idx - KEY_DIR_10);
						}else if(idx < app.btl_ply_max){
							s_idx = app.scr_hensu[1211 + idx];
						}else{
							s_idx = 8 + idx - app.btl_ply_max;
						}
						// The start is read only when the counter is 0. If the object is missing,
						// the start keeps the zero vector set by the request.
						if(app.btl_chr_trans_req[i,3] == 0 && GSYS.cobj_data_obj[s_idx] != null){
							app.btl_chr_trans_reqf[i,1] = GSYS.cobj_data_obj[s_idx].transform.position;
						}
					}
					rate_plus = 1.0f / app.btl_chr_trans_req[i,1];
					rate = 0.0f;
					// Every pass adds the same amount, so rate = p·(1 + 0.5p), where p =
					// counter/time. For time 10 and counter 4 this gives 0.48. Vector3.Lerp clamps
					// rate at 1, which it reaches once p is about 0.73.
					for(var seg  = 0; seg < app.btl_chr_trans_req[i,3]; seg++){
						rate += rate_plus * 1 * 1;
						rate += rate_plus * 0.5f * 1 - rate_plus * 0.5f * 1 * (app.btl_chr_trans_req[i,1] - app.btl_chr_trans_req[i,3]) / app.btl_chr_trans_req[i,1];
					}

					vec = Vector3.Lerp(app.btl_chr_trans_reqf[i,1], app.btl_chr_trans_reqf[i,0], rate);

					if(idx == KEY_DIR_8 && app.btl_chr_trans_req[i,5] != 0){
						rate = app.btl_chr_trans_req[i,5] / 100.0f;
						// The FOV step is added on every processed frame. The completion branch
						// then sets the exact target, which removes drift from the truncated step.
						field_of_view += rate;
					}
					if(app.btl_chr_trans_req[i,3] >= app.btl_chr_trans_req[i,1]){
						vec = app.btl_chr_trans_reqf[i,0];
						
						if(idx == KEY_DIR_8){
							field_of_view = app.btl_chr_trans_req[i,4] / 100.0f;
						}
						app.btl_chr_trans_req[i,0] = -1;
						app.btl_chr_trans_req[i,1] = -1;
						app.btl_chr_trans_req[i,2] = -1;
						app.btl_chr_trans_req[i,3] = -1;
						app.btl_chr_trans_reqf[i,0].x = 0;
						app.btl_chr_trans_reqf[i,0].y = 0;
						app.btl_chr_trans_reqf[i,0].z = 0;
						app.btl_chr_trans_reqf[i,1].x = 0;
						app.btl_chr_trans_reqf[i,1].y = 0;
						app.btl_chr_trans_reqf[i,1].z = 0;
					}
					else{
						app.btl_chr_trans_req[i,3] += (short)(1 * ply_speed);
						if(app.btl_chr_trans_req[i,3] >= app.btl_chr_trans_req[i,1]){
							app.btl_chr_trans_req[i,3] = app.btl_chr_trans_req[i,1];
						}
					}
					// Camera moves write _cam, while character moves go through M_postTranslate2
					// on the mapped object.
					if(idx == KEY_DIR_8){
						_cam = vec;
					}else{
						M_postTranslate2(s_idx, vec.x, vec.y, vec.z);
					}
				}
				else{
					app.btl_chr_trans_req[i,2] -= (short)(1 * ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Converts the Euler angles to the target quaternion. The identity start is a placeholder
	/// until the chk call captures the real start.
	/// </summary>
	void btl_chr_rotate_req_set(GameLib app, int idx, Vector3 vec, int time, int wait){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_rotate_req[i,0] == -1){
				app.btl_chr_rotate_req[i,0] = (short)idx;
				app.btl_chr_rotate_req[i,1] = (short)time;
				app.btl_chr_rotate_req[i,2] = (short)wait;
				app.btl_chr_rotate_req[i,3] = 0;
				app.btl_chr_rotate_reqf[i,0] = Quaternion.Euler(vec);
				app.btl_chr_rotate_reqf[i,1] = Quaternion.identity;
				app.chr_move_flg = true;
				break;
			}
		}
	}
	/// <summary>
	/// Same as btl_chr_rotate_req_set, except the target is given directly as a quaternion.
	/// </summary>
	void btl_chr_rotate_req_set2(GameLib app, int idx, Quaternion qua, int time, int wait){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_rotate_req[i,0] == -1){
				app.btl_chr_rotate_req[i,0] = (short)idx;
				app.btl_chr_rotate_req[i,1] = (short)time;
				app.btl_chr_rotate_req[i,2] = (short)wait;
				app.btl_chr_rotate_req[i,3] = 0;
				app.btl_chr_rotate_reqf[i,0] = qua;
				app.btl_chr_rotate_reqf[i,1] = Quaternion.identity;
				app.chr_move_flg = true;
				break;
			}
		}
	}
	/// <summary>
	/// Uses the same player and enemy index mapping as the translation queue, but it has no
	/// KEY_DIR_10 branch.
	/// </summary>
	void btl_chr_rotate_req_chk(GameLib app){
		int i;
		int s_idx = 0, idx;
		float rate, rate_plus;
		Quaternion qua = Quaternion.identity;

		for(i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_rotate_req[i,0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_rotate_req[i,2] <= 0){
					idx = app.btl_chr_rotate_req[i,0];
					if(idx == KEY_DIR_8){
						if(app.btl_chr_rotate_req[i,3] == 0){
							app.btl_chr_rotate_reqf[i,1] = app.kp_qua;
						}
					}else{
						if(idx < app.btl_ply_max){
							s_idx = app.scr_hensu[1211 + idx];
						}else{
							s_idx = 8 + idx - app.btl_ply_max;
						}
						if(app.btl_chr_rotate_req[i,3] == 0 && GSYS.cobj_data_obj[s_idx] != null){
							app.btl_chr_rotate_reqf[i,1] = GSYS.cobj_data_obj[s_idx].transform.rotation;
						}
					}
					rate_plus = 1.0f / app.btl_chr_rotate_req[i,1];
					rate = 0.0f;
					// rate = Σ (1 − seg/time)/time. For time 10 and counter 4 this is 0.1·(1 + 0.9
					// + 0.8 + 0.7) = 0.34, and at counter 9 it is 0.54.
					for(var seg  = 0; seg < app.btl_chr_rotate_req[i,3]; seg++){
						rate += rate_plus * 1 - rate_plus * seg / app.btl_chr_rotate_req[i,1];
					}
					qua = Quaternion.Lerp(app.btl_chr_rotate_reqf[i,1], app.btl_chr_rotate_reqf[i,0], rate);
					if(app.btl_chr_rotate_req[i,3] >= app.btl_chr_rotate_req[i,1]){
						// When the counter reaches time, the exact target rotation is used.
						qua = app.btl_chr_rotate_reqf[i,0];
						app.btl_chr_rotate_req[i,0] = -1;
						app.btl_chr_rotate_req[i,1] = -1;
						app.btl_chr_rotate_req[i,2] = -1;
						app.btl_chr_rotate_req[i,3] = -1;
						app.btl_chr_rotate_reqf[i,0] = Quaternion.identity;
						app.btl_chr_rotate_reqf[i,1] = Quaternion.identity;
					}
					else{
						app.btl_chr_rotate_req[i,3] += (short)(1 * ply_speed);
						if(app.btl_chr_rotate_req[i,3] >= app.btl_chr_rotate_req[i,1]){
							app.btl_chr_rotate_req[i,3] = app.btl_chr_rotate_req[i,1];
						}
					}
					if(idx == KEY_DIR_8){
						_rot = qua;
					}else{
						// The rotation is applied only if the scene object exists.
						if(GSYS.cobj_data_obj[s_idx] != null){
							GSYS.cobj_data_obj[s_idx].transform.rotation = qua;
						}
					}
				}
				else{
					app.btl_chr_rotate_req[i,2] -= (short)(1 * ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// The target and start are percentages, with the start taken from the current x scale × 100.
	/// </summary>
	void btl_chr_scale_req_set(GameLib app, int idx, int scale, int time, int wait){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_scale_req[i,0] == -1){
				app.btl_chr_scale_req[i,0] = (short)idx;
				app.btl_chr_scale_req[i,1] = (short)time;
				app.btl_chr_scale_req[i,2] = (short)wait;
				app.btl_chr_scale_req[i,3] = 0;
				app.btl_chr_scale_req[i,4] = (short)scale;
				app.btl_chr_scale_req[i,5] = (short)(app.btl_chr_scale[idx,0] * 100);
				app.chr_move_flg = true;
				break;
			}
		}
	}
	void btl_chr_scale_req_chk(GameLib app){
		int i;
		int idx, s_idx = 0;
		float scale = 0.0f;

		for(i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_scale_req[i,0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_scale_req[i,2] <= 0){
					idx = app.btl_chr_scale_req[i,0];
					if(idx < app.btl_ply_max){
						s_idx = app.scr_hensu[1211 + idx];
					}else{
						s_idx = 8 + idx - app.btl_ply_max;
					}
					// scale is an offset added on top of the stored scale, which stays unchanged
					// until completion. For example, a start of 100, target of 150, time of 10 and
					// counter of 4 give 50/10/100·4 = 0.2.
					scale = (float)(app.btl_chr_scale_req[i,4] - app.btl_chr_scale_req[i,5]) / app.btl_chr_scale_req[i,1] / 100.0f * app.btl_chr_scale_req[i,3];
					if(app.btl_chr_scale_req[i,3] >= app.btl_chr_scale_req[i,1]){
						// At completion the remaining difference is folded into the stored x and
						// y, and the offset is zeroed so the draw below uses the stored values.
						scale = app.btl_chr_scale_req[i,4] / 100.0f - app.btl_chr_scale[idx,0];
						app.btl_chr_scale[idx,0] += scale;
						// When the recorded start is negative, y moves by the opposite of the x
						// change.
						if(app.btl_chr_scale_req[i,5] < 0){
							app.btl_chr_scale[idx,1] += scale * -1;
						}else{
							app.btl_chr_scale[idx,1] += scale;
						}

						scale = 0;
						
						app.btl_chr_scale_req[i,0] = -1;
						app.btl_chr_scale_req[i,1] = -1;
						app.btl_chr_scale_req[i,2] = -1;
						app.btl_chr_scale_req[i,3] = -1;
						app.btl_chr_scale_req[i,4] = 0;
						app.btl_chr_scale_req[i,5] = 0;
					}
					else{
						app.btl_chr_scale_req[i,3] += (short)(1 * ply_speed);
						if(app.btl_chr_scale_req[i,3] >= app.btl_chr_scale_req[i,1]){
							app.btl_chr_scale_req[i,3] = app.btl_chr_scale_req[i,1];
						}
					}

					if(app.btl_chr_scale_req[i,5] < 0){
						M_postScale(s_idx, app.btl_chr_scale[idx,0] + scale, app.btl_chr_scale[idx,1] + scale * -1, app.btl_chr_scale[idx,2]);
					}else{
						M_postScale(s_idx, app.btl_chr_scale[idx,0] + scale, app.btl_chr_scale[idx,1] + scale, app.btl_chr_scale[idx,2]);
					}
					// For enemies, the object at 61 + enemy number is also scaled, using
					// btl_mon_kage_scale_tbl for the image number multiplied by EmyScaleOfsGet.
					if(idx >= app.btl_ply_max){
						float emy_scale = EmyScaleOfsGet(app, idx, app.btl_chr_scale[idx,0] + scale, 0);
						M_postScale(61 + (idx - app.btl_ply_max), btl_mon_kage_scale_tbl[app.btl_chr_img_no[idx]][0] * emy_scale, btl_mon_kage_scale_tbl[app.btl_chr_img_no[idx]][1] * emy_scale, 1);
					}
				}
				else{
					app.btl_chr_scale_req[i,2] -= (short)(1 * ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// The target is a full vector. The start copies the stored scale, with x negated when
	/// btl_vector_flg_chk returns nonzero.
	/// </summary>
	void btl_chr_scale_req_set2(GameLib app, int idx, float scale_x, float scale_y, float scale_z, int time, int wait){
		for(int i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_scale_req2[i,0] == -1){
				app.btl_chr_scale_req2[i,0] = (short)idx;
				app.btl_chr_scale_req2[i,1] = (short)time;
				app.btl_chr_scale_req2[i,2] = (short)wait;
				app.btl_chr_scale_req2[i,3] = 0;
				app.btl_chr_scale_req2f[i,0] = new Vector3(scale_x, scale_y, scale_z);
				if(btl_vector_flg_chk(app, idx) == 0){
					app.btl_chr_scale_req2f[i,1] = new Vector3(app.btl_chr_scale[idx,0], app.btl_chr_scale[idx,1], app.btl_chr_scale[idx,2]);
				}else{
					app.btl_chr_scale_req2f[i,1] = new Vector3(app.btl_chr_scale[idx,0] * -1, app.btl_chr_scale[idx,1], app.btl_chr_scale[idx,2]);
				}
				app.chr_move_flg = true;
				break;
			}
		}
	}
	void btl_chr_scale_req_chk2(GameLib app){
		int i, t;
		int idx, s_idx = 0;
		float scale_plus, rate;
		Vector3 vec;

		for(i = 0; i < KEY_DIR_16; i++){
			if(app.btl_chr_scale_req2[i,0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_scale_req2[i,2] <= 0){
					idx = app.btl_chr_scale_req2[i,0];
					if(idx < app.btl_ply_max){
						s_idx = app.scr_hensu[1211 + idx];
					}else{
						s_idx = 8 + idx - app.btl_ply_max;
					}
					scale_plus = 1.0f / app.btl_chr_scale_req2[i,1];
					rate = 0.0f;
					// Uses the same rate curve as the rotation queue: counter 4 of 10 gives 0.34.
					for(t = 0; t < app.btl_chr_scale_req2[i,3]; t++){
						rate += scale_plus * 1 - scale_plus * t / app.btl_chr_scale_req2[i,1];
					}
					vec = Vector3.Lerp(app.btl_chr_scale_req2f[i,1], app.btl_chr_scale_req2f[i,0], rate);
					if(app.btl_chr_scale_req2[i,3] >= app.btl_chr_scale_req2[i,1]){
						// The last frame applies the target directly. The stored x scale is kept
						// positive; z is never changed by this queue.
						vec = app.btl_chr_scale_req2f[i,0];
						app.btl_chr_scale[idx,0] = absf(app.btl_chr_scale_req2f[i,0].x);
						app.btl_chr_scale[idx,1] = app.btl_chr_scale_req2f[i,0].y;
						rate = 0;
						
						app.btl_chr_scale_req2[i,0] = -1;
						app.btl_chr_scale_req2[i,1] = -1;
						app.btl_chr_scale_req2[i,2] = -1;
						app.btl_chr_scale_req2[i,3] = -1;
						// Vector2.zero converts to a Vector3 of all zeros.
						app.btl_chr_scale_req2f[i,0] = Vector2.zero;
						app.btl_chr_scale_req2f[i,1] = Vector2.zero;
					}
					else{
						app.btl_chr_scale_req2[i,3] += (short)(1 * ply_speed);
						if(app.btl_chr_scale_req2[i,3] >= app.btl_chr_scale_req2[i,1]){
							app.btl_chr_scale_req2[i,3] = app.btl_chr_scale_req2[i,1];
						}
					}
					// z always comes from the stored scale, so the z in the request target is not
					// applied.
					M_postScale(s_idx, vec.x, vec.y, app.btl_chr_scale[idx,2]);
				}
				else{
					app.btl_chr_scale_req2[i,2] -= (short)(1 * ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Uses column 1 of the monster's monster_dat_tbl row as its size.
	/// </summary>
	float emy_pos_get(GameLib app, int emy_idx, int area, int pos){
		return emy_pos_get_sub(app, emy_idx, area, pos, app.monster_dat_tbl[emy_idx - app.btl_ply_max][1]);
	}
	/// <summary>
	/// Picks the row of btl_mon_pos_dat from area, moved to a block chosen by size when area &lt;
	/// 9; other sizes use the plain area row. pos selects the column.
	/// </summary>
	float emy_pos_get_sub(GameLib app, int emy_idx, int area, int pos, int size){
		float a = btl_mon_pos_dat[area, pos];
		if(size == 1 && area < 9){
			a = btl_mon_pos_dat[area + 9, pos];
		}else if(size == 4 && area < 9){
			a = btl_mon_pos_dat[area + KEY_DIR_4, pos];
		}else if(size == 3 && area < 9){
			a = btl_mon_pos_dat[area + KEY_DIR_13, pos];
		}else if(size == 2 && area < 9){
			a = btl_mon_pos_dat[area + KEY_DIR_22, pos];
		}else if(size == 8 && area < 9){
			a = btl_mon_pos_dat[area + KEY_DIR_31, pos];
		}
		// Components 0–2 also get a per-image offset from monster_pos_hosei.
		if(pos < 3){
			a += monster_pos_hosei[app.btl_chr_img_no[emy_idx]][pos];
		}
		return a;
	}
	/// <summary>
	/// In mode 0, when soubi_kouka_chk_sub(app, idx, 125, 1) is nonzero, only a damage display is
	/// requested. In any other case the flag is set and the status counter gets num as both values.
	/// </summary>
	void dcount_dat_set(GameLib app, int idx, int num, int wait, int mode = 0){
		if(mode == 0 && soubi_kouka_chk_sub(app, idx, 125, 1) != 0){
			dam_draw_req(app, idx, 0, 0, KEY_DIR_14, wait);
		}else{
			btl_chr_flg_set(app, idx, 67108864);
			stat_counter_set(app, idx, KEY_DIR_2, num, num);
		}
	}
	/// <summary>
	/// Per-image position offsets, indexed by btl_chr_img_no and then by component 0–2.
	/// </summary>
	float[][] monster_pos_hosei;
	/// <summary>
	/// Rows are areas, in blocks chosen by monster size, and columns are position components.
	/// </summary>
	public float[,] btl_mon_pos_dat;
	/// <summary>
	/// A value of 1.0 in column 0 for a field selects the "bk" map variant in btl_3d_map_read.
	/// </summary>
	float[][] btl_d_light_tbl;
	string[] map_fbx_name_tbl;
	sbyte[] btl_btbg_tbl;
	/// <summary>
	/// Per map_num list of groups. Each group is a replacement map index followed by scr_stop
	/// indices, ended by -1 or -2.
	/// </summary>
	sbyte[][] btl_btbg_chg_tbl;
	/// <summary>
	/// The as cast yields null when nothing loads or the asset is not an animator controller.
	/// </summary>
	RuntimeAnimatorController btl_load_animator_controller(string fname){
		return Resources.Load(fname) as RuntimeAnimatorController;
	}
	void btl_chr_material_load(){
	}
	/// <summary>
	/// Moves visible players (alpha not 0) and, when btl_short_cut_num &lt; KEY_DIR_2, every enemy
	/// to their battle positions lowered by 60. Enemy area numbers start at 6, so 6 is subtracted
	/// to get the table row.
	/// </summary>
	void btl_end_fbx_mov(GameLib app){
		int i;
		int idx;
		float fix_pos;
		for(i = 0; i < app.btl_ply_max; i++){
			if(app.btl_chr_alpha[i] != 0){
				idx = app.scr_hensu[1211 + i];
				fix_pos = app.btl_chr_pos_dat[i,0];
				M_postTranslate2(idx, fix_pos, app.btl_chr_pos_dat[i,1] - 60, app.btl_chr_pos_dat[i,2]);
			}
		}
		if(app.btl_short_cut_num < KEY_DIR_2){
			for(i = app.btl_ply_max; i < app.btl_chr_max; i++){
				M_postTranslate2(8 + i - app.btl_ply_max, emy_pos_get(app, i, app.btl_chr_area[i]-6, 0), emy_pos_get(app, i, app.btl_chr_area[i]-6, 1) - 60, emy_pos_get(app, i, app.btl_chr_area[i]-6, 2) +  app.btl_chr_pos_ofsz[i]);
			}
		}
	}
	/// <summary>
	/// Puts the same objects back at their unlowered positions. Unlike btl_end_fbx_mov, it moves
	/// enemies without the btl_short_cut_num check.
	/// </summary>
	void btl_end_fbx_mov_reset(GameLib app){
		int i;
		int idx;
		float fix_pos;
		for(i = 0; i < app.btl_ply_max; i++){
			if(app.btl_chr_alpha[i] != 0){
				idx = app.scr_hensu[1211 + i];
				fix_pos = app.btl_chr_pos_dat[i,0];
				M_postTranslate2(idx, fix_pos, app.btl_chr_pos_dat[i,1], app.btl_chr_pos_dat[i,2]);
			}
		}
		for(i = app.btl_ply_max; i < app.btl_chr_max; i++){
			M_postTranslate2(8 + i - app.btl_ply_max, emy_pos_get(app, i, app.btl_chr_area[i]-6, 0), emy_pos_get(app, i, app.btl_chr_area[i]-6, 1), emy_pos_get(app, i, app.btl_chr_area[i]-6, 2) + app.btl_chr_pos_ofsz[i]);
		}
	}
	void btl_3d_map_read(GameLib app, int field_num){
		GSYS.obj_color[67] = Color.black;
		// When sys_save[145] is 2 and the field's light flag is 1.0, the "bk" model is loaded into
		// slot 67 and a second background is loaded into slot 68; otherwise only slot 67 is
		// filled.
		if(app.sys_save[145] == 2 && btl_d_light_tbl[field_num][0] == 1.0f){
			GSYS.fbx_data_read(67, "bg_map/" + map_fbx_name_tbl[field_num] + "bk");
			GSYS.obj_color[68] = Color.black;
			GSYS.fbx_data_read(68, "bg_map/btbg_14");
		}else{
			GSYS.fbx_data_read(67, "bg_map/" + map_fbx_name_tbl[field_num]);
		}
		// This reads slot 67's object, so it has to run after fbx_data_read has loaded that slot.
		GSYS.obj_renderer[67] = GSYS.cobj_data_obj[67].GetComponentsInChildren<Renderer>();
		// Only fields 4 and 10 request a particle effect; for other fields btl_map_efe is left
		// unchanged.
		if(field_num == 4){
			if(app.sys_save[145] == 2){
				app.btl_map_efe = app.particleSclipt2.particle_obj_req("bg_map/efe/Fire2");
			}else{
				app.btl_map_efe = app.particleSclipt2.particle_obj_req("bg_map/efe/Fire");
			}
		}else if(field_num == 10){
			app.btl_map_efe = app.particleSclipt2.particle_obj_req("bg_map/efe/debris");
		}

		ObjShaderSet(67, 1);
	}
	void btl_map_png_set(GameLib app, int field_num){
		btl_3d_map_read(app, field_num);
	}
	/// <summary>
	/// Returns the base map for map_num unless the player stands inside a scr_stop rectangle listed
	/// in btl_btbg_chg_tbl, in which case that group's replacement map is returned.
	/// </summary>
	int btl_map_num_set(GameLib app, int map_num){
		int map_col, i, j;
		int new_map_idx = btl_btbg_tbl[map_num];
		int chg_num;
		int stp_idx = 9999;

		if(btl_btbg_chg_tbl[map_num][0] >= 0){
			for(i = 0; i < app.scr_stop_cnt; i++){
		 		// The rectangles are half-open: x is in [col 0, col 2) and y is in [col 1, col 3).
		 		// The first match wins.
		 		if(app.gchr_x[app.plyIdx] >= app.scr_stop[i][0] && app.gchr_x[app.plyIdx] < app.scr_stop[i][2]){
					if(app.gchr_y[app.plyIdx] >= app.scr_stop[i][1] && app.gchr_y[app.plyIdx] < app.scr_stop[i][3]){
						stp_idx = i;
						break;
					}
				}
			}
			if(stp_idx < app.scr_stop_cnt){
				// i is advanced inside the loop: it reads the replacement map, scans the indices
				// up to the terminator, and the for step then skips the terminator. For {5, 0, 2,
				// -1, 7, 3, -2} with stp_idx 3, the result is 7.
				for(i = 0; i < btl_btbg_chg_tbl[map_num].Length; i++){
					chg_num = btl_btbg_chg_tbl[map_num][i++];
					map_col = 0;
					// Each group has to end with -1 or -2, because that is what stops this scan.
					while(btl_btbg_chg_tbl[map_num][i] != -1 && btl_btbg_chg_tbl[map_num][i] != -2){
						i++;
						if(btl_btbg_chg_tbl[map_num][i-1] == stp_idx){
							map_col = -1;
							break;
						}
					}
					if(map_col == -1){
						new_map_idx = chg_num;
						break;
					}
				}
			}
		}
		return new_map_idx;
	}
	/// <summary>
	/// Returns mmode unchanged.
	/// </summary>
	int motion_chg_chk(GameLib app, int idx, int mmode){
		return mmode;
	}
}
