public partial class gameSystem
{
  /// <summary>課金メニュー表示</summary>
  private void kakin_menu_draw(GameLib app, int flg)
  {
    // The scratch integers are reused by several branches for unrelated roles; l, for example,
    // holds a layout selector, window attribute bits, an item index or a running item count,
    // depending on the branch that runs.
    int i, j, k, l, idx, ofs_y;
    string s;
    // Holds three strings per group and is read as str[selGrp * 3 + n] with n 0 to 2, so for
    // selGrp 2 the header uses entries 6, 7 and 8.
    string[] str =
    {
      GTEXT.TEXT.no741, GTEXT.TEXT.no742, GTEXT.TEXT.no743, GTEXT.TEXT.no744, GTEXT.TEXT.no745, GTEXT.TEXT.no746,
      GTEXT.TEXT.no8002, GTEXT.TEXT.no8003, GTEXT.TEXT.no8004,
      GTEXT.TEXT.no753, GTEXT.TEXT.no754, GTEXT.TEXT.no755, GTEXT.TEXT.no756, GTEXT.TEXT.no757,
      GTEXT.TEXT.no764, GTEXT.TEXT.no765, GTEXT.TEXT.no766, GTEXT.TEXT.no767
    };
    // Labels for the two confirmation buttons of group 5, indexed by the button number i (0 or 1).
    string[] str3 = { GTEXT.TEXT.no771, GTEXT.TEXT.no772 };
    // Entries 0 and 1 label the two bottom selector buttons; entries 2 and 3 label the two window
    // buttons of non-zero gacha categories (read as str4[i + 2]).
    string[] str4 = { GTEXT.TEXT.no773, GTEXT.TEXT.no774, GTEXT.TEXT.no775, GTEXT.TEXT.no776 };
    // Read in pairs: msg_ofs 0 picks entries 0 and 1, and msg_ofs 2 picks entries 2 and 3.
    string[] str5 = { GTEXT.TEXT.no777, GTEXT.TEXT.no778, GTEXT.TEXT.no779, GTEXT.TEXT.no780 };

    //---
    int data_cnt;
    // Page step for the second drawing pass. It starts at 1, so the following page is shown, and
    // becomes -1 when the drag offset is positive, so the previous page is shown. Being a local,
    // it is reset on every call.
    int inc = 1;

    // Number of page passes the paging loops make: 1 normally, and 2 while menu_pos_add_x is
    // non-zero, so the neighbouring page slides in beside the dragged one.
    int data_num = 1;

    // Bit 0x1000 of flg suppresses the whole menu, including the background; no other bit of flg
    // is read here.
    if ((flg & 0x1000) != 0) return;

    // The background is drawn before the early return further down, so the states that exit there
    // still show it.
    draw_menu_back(app);

    int gatya_no, ofs_x, pos_x, pos_y, page_no, cat_idx;
    // With a non-zero title_jump, both the gacha header and the early return are skipped, and
    // control goes straight to the selSys drawing.
    if (app.title_jump == 0)
    {
      // When scr_hensu[438] is 9 only the header is skipped; the early-return test below still
      // runs.
      if (app.scr_hensu[438] != 9)
      {
        // Because && binds tighter than ||, this reads as (kakin_shop_flg 1 and (no gacha running,
        // or a gacha sub-screen other than items 3 and 4 with selSys non-zero)) or (kakin_shop_flg
        // 0 and mnuFlg 0).
        if (app.kakin_shop_flg == 1
            && (app.kakin_gatya_flg == 0
                || (app.selGrp == 1 && app.selItm != 4 && app.selItm != 3 && app.selSys != 0)) ||
            app.kakin_shop_flg == 0 && app.mnuFlg == 0)
        {
          // The header strip with its counters appears only in the gacha group while a gacha is
          // active.
          if (app.selGrp == 1 && app.kakin_gatya_flg != 0)
          {
            int win_x = KEY_DIR_ANA_ALL;
            int win_y = 74;
            int win_w = 860;
            int win_h = 448;
            window_draw(app, win_x, win_y, win_w, win_h, KEY_DIR_2, 0, 100, 100);

            // While a page is being dragged, the title lines and counters are left out and only
            // the frame window is drawn.
            if (app.menu_pos_add_x == 0)
            {
              __setColor(app, 0xffffff);

              // selItm 5 is the draw animation and result screen, which draws its own top window,
              // so the title pair is skipped there.
              if (app.selItm != 5)
              {
                window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);

                // i is set to 1 only to address row 1 of gatya_category_tbl, the same row later
                // used through cat_idx.
                i = 1;
                int msg_ofs = 0;
                // Category 2 switches to the second pair of str5 strings; every other category
                // uses the first pair.
                if (gatya_category_tbl[i, app.itemIdxSta] == 2)
                {
                  msg_ofs = 2;
                }
                for (i = 0; i < 2; i++)
                {
                  // The two lines sit KEY_DIR_14 apart, starting at y 10.
                  drawString_sub(app, str5[msg_ofs + i], 480, 10 + i * KEY_DIR_14, 1);
                }
              }

              cat_idx = 1;

              int cnt_x = win_x + 330;
              int cnt_y = win_y + 398;
              // The counter box sits 330 right of and 398 below the main window origin.
              window_draw(app, cnt_x, cnt_y, 200, KEY_DIR_28, 0x20000, 0, 100, 100);

              // Category 0 shows a gold counter and a ticket counter; every other category shows
              // only the held count of item 367.
              if (gatya_category_tbl[cat_idx, app.itemIdxSta] == 0)
              {
                int gold_x = cnt_x + KEY_DIR_14,
                  gold_y = cnt_y + 8;

                window_draw(app, gold_x, gold_y, 80, KEY_DIR_6, SYS_KEY_BUTTON_ON, 0, 100, 100);
                draw_ptn_sub(app, 235, gold_x, gold_y, 65, 65, 0);
                this.draw_kazu_img(app, kakin_dat_get(app), 1, gold_x + 66, gold_y + 1, 0, 0, 0);

                int ticket_x = cnt_x + 122,
                  ticket_y = cnt_y + 8;

                window_draw(app, ticket_x, ticket_y, 58, KEY_DIR_6, SYS_KEY_BUTTON_ON, 0, 100, 100);
                draw_ptn_sub(app, 238, ticket_x + 4, ticket_y, 65, 65, 0);

                // Outside the result screen the live ticket count is shown, with a negative result
                // shown as 0. On selItm 5 the cached gatya_ticket_num is shown instead; it is
                // refreshed when the retry dialog opens.
                int ticket_num = app.selItm != 5 ? (GetTicket(app) < 0 ? 0 : GetTicket(app)) : app.gatya_ticket_num;
                this.draw_kazu_img(app, ticket_num, 1, ticket_x + KEY_DIR_26, ticket_y + 1, 0, 0, 0);
              }
              else
              {
                int item_x = cnt_x + 74,
                  item_y = cnt_y + 8;

                window_draw(app, item_x, item_y, 66, KEY_DIR_6, SYS_KEY_BUTTON_ON, 0, 100, 100);
                draw_ptn_sub(app, 239, item_x + 4, item_y, 65, 65, 0);
                this.draw_kazu_img(app, get_have_item_num(app, 367, 0), 1, item_x + KEY_DIR_30, item_y + 1, 0, 0, 0);
              }
            }
          }
        }
      }

      // After the header these states leave the method: shop flag 0 with a menu open, shop flag 2
      // or 3, or the gacha selection top (group 1, item 0, selSys 0) while a gacha is active.
      // Returning here also skips the commerce overlay at the end.
      if (app.kakin_shop_flg == 0 && app.mnuFlg != 0
          || app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3
          || (app.selGrp == 1 && app.selItm == 0 && app.selSys == 0 && app.kakin_gatya_flg > 0))
        return; // 終了
    }

    // selSys 0 is the top page of the paid menu; selSys 1 draws the screens inside the chosen
    // group.
    if (app.selSys == 0)
    {
      // If this save flag is clear, nothing is drawn for the top page and only not_flip_cnt is set
      // to 1.
      if (app.sys_save[KEY_DIR_ASTER] == 0)
      {
        app.not_flip_cnt = 1;
      }
      else
      {
        window_draw(app, 0, 0, 960, 98, 8, 0, 100, 100);
        window_draw(app, KEY_DIR_ANA_ALL, 114, 868, 408, KEY_DIR_2, 0, 100, 100);
        window_draw(app, 310, 96, 340, KEY_DIR_26, KEY_DIR_18, 0, 100, 100);
        draw_ptn(app, 92, 356, 104);
        menu_time_gold_draw(app, 225, 500, 0);

        // l is used here only as the layout selector passed to drawLayoutKakinMenuTop.
        l = 1;
        drawLayoutKakinMenuTop(app, l);
        __setColor(app, 16777215);

        setShadowColor(app, 0);
        // Each group shows its three str entries at y 10, KEY_DIR_24 and 66; in group 2 the third
        // line is drawn in a different colour.
        drawString_sub(app, str[app.selGrp * 3], 480, 10, 1);
        if (app.selGrp == 2)
        {
          drawString_sub(app, str[app.selGrp * 3 + 1], 480, KEY_DIR_24, 1);
          __setColor(app, 16775047);
          drawString_sub(app, str[app.selGrp * 3 + 2], 480, 66, 1);
        }
        else
        {
          drawString_sub(app, str[app.selGrp * 3 + 1], 480, KEY_DIR_24, 1);
          drawString_sub(app, str[app.selGrp * 3 + 2], 480, 66, 1);
        }
      }
    }
    else if (app.selSys == 1)
    {
      // Group 1 is the gacha group; groups 2 and 3 use drawPointIn, group 5 shows a two-button
      // confirmation, and any other group draws nothing in this branch.
      if (app.selGrp == 1)
      {
        // In the gacha group, selItm 8 draws nothing.
        if (app.selItm != 8)
        {
          // Row 1 of gatya_category_tbl holds the category of each gacha; the column is itemIdxSta
          // in the header and selection page, and selEqu on the rate list.
          cat_idx = 1;

          if (app.selItm == 3)
          {
            // ヘルプ
            __setColor(app, 0);
            setShadowColor(app, 0xffffff);

            // Categories other than 1 use the sectioned gatya_help_str; category 1 uses the flat
            // gatya_ace_help list.
            if (gatya_category_tbl[cat_idx, app.itemIdxSta] != 1)
            {
              window_draw(app, 100, KEY_DIR_14, 760, 575, KEY_DIR_18, 0, 100, 100);
              setShadowColor(app, 0xffffff);

              // help_y has four entries, so only the first four sections of gatya_help_str are
              // drawn. Entry 0 of each section is a yellow heading, and the remaining lines follow
              // at y + 8 + i * KEY_DIR_6.
              int[] help_y = { KEY_DIR_ANA_ALL3, 162, 276, 470 };
              int help_idx = 0;
              foreach (int y in help_y)
              {
                __setColor(app, 0xffff00);
                setFont(0, KEY_DIR_10);
                drawString_sub(app, gatya_help_str[help_idx][0], 480, y, 1);
                __setColor(app, 0xffffff);
                setFont(0, KEY_DIR_4);
                // Starts at 1 because element 0 of the section was drawn as the heading.
                for (i = 1; i < gatya_help_str[help_idx].Length; i++)
                {
                  drawString_sub(app, gatya_help_str[help_idx][i], 480, y + 8 + i * KEY_DIR_6, 1);
                }
                help_idx++;
              }

              if (app.gatya_event_flg != 0)
              {
                __setColor(app, 0xffff00);
                drawString_sub(app, GTEXT.TEXT.no799, 480, 569, 1);
              }
            }
            else
            {
              // During an event the last four lines are dropped and the event note no800 is drawn
              // below them. If the list had fewer than four lines, the count would go negative and
              // the loop would draw none.
              int help_num = gatya_ace_help.Length;
              window_draw(app, 104, 114, 762, 334, 2048, 0, 100, 100);

              if (app.gatya_event_flg != 0)
                help_num -= 4;

              for (i = 0; i < help_num; i++)
              {
                drawString_sub(app, gatya_ace_help[i], 480, 76 + i * KEY_DIR_16, 1);
              }

              if (app.gatya_event_flg != 0)
              {
                __setColor(app, 0xffff00);
                drawString_sub(app, GTEXT.TEXT.no800, 480, 449, 1);
              }
            }

            // The shadow colour is reset to 0 after the black-on-white help text.
            setShadowColor(app, 0);
          }
          else if (app.selItm == 4)
          {
            // 提供割合一覧
            int col = 0xffffff;
            // col and shadow_col are the colours restored for the title drawn after the pages.
            int shadow_col = 0;

            window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);

            int list_x = KEY_DIR_ANA_ALL,
              list_y = 74,
              list_w = 860,
              list_h = 448;

            window_draw(app, list_x, list_y, list_w, list_h, KEY_DIR_18, 0, 100, 100);

            // mnuMax is passed as the page count to page_window_draw; idx is reused later as the
            // page number.
            idx = app.mnuMax;

            // The drag area covers the whole screen, shifted by the screen offsets.
            drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);

            int page_y = list_y + 396 + 10;

            // A pending flick jump shows its target page with no drag offset; otherwise the
            // current page is shown with the live drag offset.
            if (app.menu_flick_jump_idx >= 0)
            {
              page_window_draw(app, 480, page_y, KEY_DIR_8, KEY_DIR_22, idx, app.menu_flick_jump_idx, 0, 960, 0);
            }
            else
            {
              page_window_draw(app, 480, page_y, KEY_DIR_8, KEY_DIR_22, idx, app.itemIdxSta, app.menu_pos_add_x, 960, 0);
            }

            pos_x = ofs_x = 0;
            pos_y = ofs_y = 0;
            // While dragging, the pending draws are flushed and a clipped layer the size of the
            // list window, inset by 4, is started. ofs_x becomes -(list_x + screen_ofx), so
            // coordinates that add list_x back land relative to that layer.
            if (app.menu_pos_add_x != 0)
            {
              req_flush(1);
              g2d_req_init(layer_zoom[cam_layer], (float)(ofs_x + list_x + screen_ofx), (float)(ofs_y + list_y - screen_ofy),
                (float)(list_w - 4), (float)(list_h - 4), (float)((list_w - 4) / 2),
                (float)((list_h - 4) / 2));
              ofs_x -= ofs_x + list_x + screen_ofx;
              ofs_y -= ofs_y + list_y + screen_ofy;
              data_num = 2;
            }

            __setColor(app, 0xffffff);
            setShadowColor(app, 0);

            page_no = app.itemIdxSta;
            // Pass 0 draws the current page at the drag offset. Pass 1 draws the neighbour shifted
            // a full 960 width: with menu_pos_add_x 200, inc becomes -1, page_no becomes
            // itemIdxSta - 1 and pos_x is 200 - 960; with -200, page_no becomes itemIdxSta + 1 and
            // pos_x is -200 + 960.
            for (data_cnt = 0; data_cnt < data_num; data_cnt++)
            {
              pos_x = ofs_x + app.menu_pos_add_x;

              if (data_cnt != 0 && app.menu_pos_add_x > 0)
                inc = -1;

              // A flick jump replaces the computed neighbour on the second pass with the jump
              // target.
              if (app.menu_flick_jump_idx >= 0 && data_cnt > 0)
                page_no = app.menu_flick_jump_idx;
              else
                page_no += data_cnt * inc;

              pos_x += 960 * (data_cnt * inc);

              pos_y = ofs_y + list_y + KEY_DIR_2;

              // This page reads the category from column selEqu, while the header and selection
              // page use itemIdxSta.
              if (gatya_category_tbl[cat_idx, app.selEqu] != 1)
              {
                // Pages below gatya_item_page list the items of one rarity each; pages from
                // gatya_item_page on show the rate summary.
                if (page_no < gatya_item_page)
                {
                  setFont(0, KEY_DIR_10);
                  __setColor(app, 0xffffff);

                  if (gatya_category_tbl[cat_idx, app.selEqu] == 0)
                  {
                    drawString_sub(app, GTEXT.TEXT.no801, pos_x + 480, pos_y + 8, 1);
                  }
                  else
                  {
                    drawString_sub(app, GTEXT.TEXT.no802, pos_x + 480, pos_y + 8, 1);
                  }

                  // rare_num is 1, so each list page covers the single rarity whose index equals
                  // page_no.
                  idx = page_no;
                  k = 0;
                  int rare_num = 1;
                  for (i = 0; i < rare_num; i++)
                  {
                    int rare = idx + i;
                    // shop_price_list[rare] is used as the number of items in this rarity; a
                    // rarity with 0 items draws only the footer.
                    if (app.shop_price_list[rare] > 0)
                    {
                      setFont(0, KEY_DIR_10);
                      s = gatya_rare_str_tbl[rare];

                      // Category 0 shifts the rarity label index by one, as the summary page does
                      // through j.
                      if (gatya_category_tbl[cat_idx, app.selEqu] == 0)
                        s = gatya_rare_str_tbl[rare + 1];

                      // k counts grid cells, laid out in two columns: column k % 2 adds col_w and
                      // row k / 2 adds row_h, so k 3 lands in the right column of the second row.
                      int col_num = 2,
                        name_x = list_x + 100,
                        name_y = list_y,
                        col_w = 360,
                        row_h = KEY_DIR_16,
                        rate_x = 354;

                      __setColor(app, 0xffff00);
                      drawString_sub(app,
                        s + GTEXT.TEXT.no803 + this.get_str_large_num(app, gatya_rare_tbl[0][app.selOpt][rare], 1) + GTEXT.TEXT.no804,
                        pos_x + 480,
                        pos_y + KEY_DIR_26 + k / col_num * row_h,
                        1);

                      __setColor(app, 0xffffff);
                      // The rarity's share is split evenly across its items, e.g. 30 / 4 gives
                      // 7.5. A string shorter than 4 characters uses format no805; longer strings
                      // are cut to 4 characters, e.g. 10 / 3 gives 3.33, and use no806.
                      string rate = ((float)gatya_rare_tbl[0][app.selOpt][rare] / (float)app.shop_price_list[rare]).ToString();

                      if (rate.Length < 4)
                        rate = string.Format(GTEXT.TEXT.no805, rate);
                      else
                        rate = string.Format(GTEXT.TEXT.no806, rate.Substring(0, 4));

                      setFont(0, KEY_DIR_4);

                      // Items of rarity rare are read at rare * KEY_DIR_6 + j, so each rarity owns
                      // a row of KEY_DIR_6 entries, and a count above that would read into the
                      // next row.
                      for (j = 0; j < app.shop_price_list[rare]; j++)
                      {
                        // When this check is non-zero, the name gets the no807 prefix and pattern
                        // KEY_DIR_20 is drawn at the same cell.
                        if (tex_fbx_chg_soubi_chk(app.have_item_list[rare * KEY_DIR_6 + j]) != 0)
                        {
                          drawString_sub(app,
                            GTEXT.TEXT.no807 + item_nam_tbl[(int)app.have_item_list[rare * KEY_DIR_6 + j]],
                            pos_x + name_x + k % col_num * col_w,
                            pos_y + name_y + k / col_num * row_h,
                            0);

                          draw_ptn_sub2(app, KEY_DIR_20,
                            pos_x + name_x + k % col_num * col_w, pos_y + name_y + k / col_num * row_h, 70,
                            70, 0, 100, 100,
                            0, 0, 0, 0, 0, 0);
                        }
                        else
                        {
                          drawString_sub(app,
                            item_nam_tbl[(int)app.have_item_list[rare * KEY_DIR_6 + j]],
                            pos_x + name_x + k % col_num * col_w,
                            pos_y + name_y + k / col_num * row_h,
                            0);
                        }

                        drawString_sub(app, rate,
                          pos_x + rate_x + k % col_num * col_w,
                          pos_y + name_y + k / col_num * row_h,
                          0);

                        k++;
                      }

                      // Rounds k up to a whole row and then skips one more row, e.g. k 3 becomes 4
                      // and then 6, leaving a blank line before any further rarity.
                      k = (k + (col_num - 1)) / col_num * col_num;
                      k += col_num;
                    }
                  }

                  // The footer always shows gatya_atk_tbl for this page's index at y 290, followed
                  // by the gatya_list_str lines from y 318.
                  __setColor(app, 0xffff);

                  s = string.Format(GTEXT.TEXT.no808,
                    this.get_str_large_num(app, gatya_atk_tbl[app.selOpt][idx], 1));

                  drawString_sub(app, s, pos_x + 480, pos_y + 290, 1);

                  __setColor(app, 0xffff00);

                  for (i = 0; i < gatya_list_str.Length; i++)
                    drawString_sub(app, gatya_list_str[i], pos_x + 480, 318 + pos_y + i * KEY_DIR_10, 1);

                  __setColor(app, 0xffffff);
                  setFont(0, KEY_DIR_6);
                }
                else
                {
                  // The summary page has two columns, 432 apart: the value from gatya_atk_tbl on
                  // the left and the rarity label on the right.
                  setFont(0, KEY_DIR_10);
                  __setColor(app, 0xffff00);

                  drawString_sub(app, GTEXT.TEXT.no812, pos_x + KEY_DIR_30 + 214, pos_y + KEY_DIR_22, 1);
                  drawString_sub(app, GTEXT.TEXT.no813, pos_x + KEY_DIR_30 + 214 + 432, pos_y + KEY_DIR_22, 1);
                  __setColor(app, 0xffffff);

                  j = 0;
                  if (gatya_category_tbl[cat_idx, app.selEqu] == 0)
                    j = 1;

                  setFont(0, KEY_DIR_4);

                  // One summary row per entry of gatya_atk_tbl[selOpt], spaced KEY_DIR_20 apart.
                  for (i = 0; i < gatya_atk_tbl[app.selOpt].Length; i++)
                  {
                    drawString_sub(app, gatya_rare_str_tbl[i + j], pos_x + KEY_DIR_30 + 214 + 432,
                      pos_y + 80 + i * KEY_DIR_20, 1);

                    drawString_sub(app,
                      string.Format(GTEXT.TEXT.no816, this.get_str_large_num(app, gatya_atk_tbl[app.selOpt][i], 1)),
                      pos_x + KEY_DIR_30 + 214,
                      pos_y + 80 + i * KEY_DIR_20, 1);
                  }
                  setFont(0, KEY_DIR_6);
                }
              }
              else
              {
                // Category 1 has a single layout. k counts cells in rows of four, and l counts the
                // items already drawn from earlier rarities.
                idx = 0;
                k = 0;
                l = 0;
                setFont(0, KEY_DIR_10);

                __setColor(app, 0xffffff);

                drawString_sub(app, GTEXT.TEXT.no819, pos_x + 480, pos_y + KEY_DIR_4, 1);

                // A fixed four rarities are checked; any with a count of 0 is skipped entirely.
                for (i = 0; i < 4; i++)
                {
                  if (app.shop_price_list[idx + i] > 0)
                  {
                    setFont(0, KEY_DIR_10);
                    s = gatya_rare_str_tbl[app.selOpt + i];

                    drawString_sub(app,
                      s + GTEXT.TEXT.no820 + this.get_str_large_num(app, gatya_rare_tbl[3][app.selOpt][i], 1) +
                      GTEXT.TEXT.no821, pos_x + 480, pos_y + 60 + k / 4 * KEY_DIR_16,
                      1);

                    // row_top keeps the heading's row so that item rows are measured from it;
                    // adding 4 moves k to the next row of four cells.
                    int row_top = k;
                    k += 4;
                    setFont(0, KEY_DIR_4);

                    for (j = 0; j < app.shop_price_list[idx + i]; j++)
                    {
                      // The entry read is at (l + j) * 7, so items are seven elements apart and
                      // continue across rarities. Because k was rounded to a multiple of 4, item j
                      // = 5 sits in column 1 of the second item row below the heading.
                      drawString_sub(app, item_nam_tbl[(int)app.have_item_list[l * 7 + j * 7]],
                        pos_x + KEY_DIR_6 + KEY_DIR_16 + k % 4 * 220,
                        pos_y + 60 + KEY_DIR_22 + row_top / 4 * KEY_DIR_16 + j / 4 * KEY_DIR_9,
                        0);

                      if (tex_fbx_chg_soubi_chk(app.have_item_list[l * 7 + j * 7]) != 0)
                      {
                        draw_ptn_sub2(app, KEY_DIR_20,
                          pos_x + KEY_DIR_6 + KEY_DIR_16 + k % 4 * 220 - KEY_DIR_6,
                          pos_y + 60 + KEY_DIR_22 + row_top / 4 * KEY_DIR_16 + j / 4 * KEY_DIR_9 + 1, 70,
                          70, 0, 100, 100,
                          0, 0, 0, 0, 0, 0);
                      }

                      k++;
                    }

                    // After the loop j equals this rarity's count, so l advances past its items.
                    l += j;
                    // Rounds k up to the next multiple of 4, so the next heading starts on a fresh
                    // row.
                    k = (k + 3) / 4 * 4;
                  }
                }

                setFont(0, KEY_DIR_6);
              }
            }

            // Ends the clipped layer so the title below is drawn unclipped and without the drag
            // offset.
            if (app.menu_pos_add_x != 0)
            {
              req_flush(1);
              g2d_req_init(layer_zoom[cam_layer]);
            }

            __setColor(app, col);
            setShadowColor(app, shadow_col);
            s = GTEXT.TEXT.no822;

            if (gatya_category_tbl[cat_idx, app.selEqu] != 1)
            {
              __setColor(app, col);
              __setColor(app, col);
              setShadowColor(app, shadow_col);

              drawString_sub(app, s, 480, 10, 1);
              // The icon sits to the left of the centred title: half the text width plus 5 to the
              // left of the centre.
              draw_ptn_sub2(app, KEY_DIR_20, 480 - get_str_width(s) / 2 - 5, 10, 100, 100, 0,
                100, 100, 0, 0, 0, 0, 0, 0);

              // The page arrows are drawn only for categories other than 1.
              menu_allow_draw(app, 10, 893, 270);
            }
            else
            {
              __setColor(app, col);

              drawString_sub(app, s, 480, KEY_DIR_1, 9);
              draw_ptn_sub2(app, KEY_DIR_20, 480 - get_str_width(s) / 2 - 5, KEY_DIR_SC_DN, 100, 100, 0,
                100, 100, 0, 0, 0, 0, 0, 0);
            }

            setShadowColor(app, 0);
          }
          else if (app.selItm == 5 || app.selItm == 6 || app.selItm == 10)
          {
            // selItm 5 is the animation and result sequence; 6 and 10 show a message dialog and
            // then discard the gacha object.
            setHutiColor(app, 0);
            if (app.selItm == 6 || app.selItm == 10)
            {
              back_mesh_draw(app);
              if (app.kakin_gatya_flg == 1)
              {
                if (app.selItm == 10)
                {
                  // Item 10 names the item reported by gacha_have_max_item_chk. The count passed
                  // is 1 for the first sub position and the consecutive-draw maximum otherwise;
                  // the second argument is 0 here and 1 in the other branch.
                  i = gacha_have_max_item_chk(app, 0, app.selCurSubPos == 0 ? 1 : this.gacha_renzoku_max_get(app));
                  dialog_style_msg_draw2(app, item_nam_tbl[i] + GTEXT.TEXT.no825, GTEXT.TEXT.no826, KEY_DIR_20);
                }
                else
                {
                  dialog_style_msg_draw(app, GTEXT.TEXT.no827, KEY_DIR_20);
                }
              }
              else
              {
                if (app.selItm == 10)
                {
                  i = gacha_have_max_item_chk(app, 1, app.selCurSubPos == 0 ? 1 : this.gacha_renzoku_max_get(app));
                  dialog_style_msg_draw2(app, item_nam_tbl[i] + GTEXT.TEXT.no828, GTEXT.TEXT.no829, KEY_DIR_20);
                }
                else
                {
                  dialog_style_msg_draw(app, GTEXT.TEXT.no830, KEY_DIR_20);
                }
              }

              // Clearing the reference lets later frames, and the null check on the result screen,
              // see that no animation object exists.
              if (GatyaObject != null)
              {
                GatyaObject.Destroy();
                GatyaObject = null;
              }
            }
            else
            {
              // genCnt drives the stages: 0 plays the animation, 1 shows the results, and any
              // other value shows the retry dialog while dialogFlg is 0.
              if (app.genCnt == 0)
              {
                // 演出中
                window_draw(app, 378, KEY_DIR_6, 204, USER_KEY_BUTTON_MAX, KEY_DIR_18, 0, 100, 100);
                __setColor(app, 0xffffff);
                drawString_sub(app, GTEXT.TEXT.no831, 480, KEY_DIR_28, 1);
                // l holds window attribute bits; 0x100000 is added together with yellow text when
                // the sys_save[KEY_DIR_17] flag is set, the same highlight pattern the other
                // buttons use.
                l = 2048;

                setShadowColor(app, 0);
                if (app.sys_save[KEY_DIR_17] != 0)
                {
                  __setColor(app, 0xffff00);
                  l |= 0x100000;
                }

                draw_win_cur_area(app, 387, 550, 186, USER_KEY_BUTTON_MAX, l, 3, 100, KEY_DIR_4);
                drawString_sub_key(app, GTEXT.TEXT.no832, 480, 570, 1, KEY_DIR_4);

                if (GatyaObject != null)
                {
                  // Bits 0x500 of joyTrg, or the _KEY_DIR_4 bit of joyOldOffTrg, skip the
                  // animation: the camera shake is cleared and the object ends its animation.
                  // Either a skip or a finished animation moves the stage to the results.
                  if ((app.joyTrg & 0x500L) != 0L || (app.joyOldOffTrg & _KEY_DIR_4) != 0L)
                  {
                    app.genCnt = 1;
                    cam_shake_set_id = -1;
                    cam_shake_flg = false;
                    cam_shake_time = 0;
                    GatyaObject.EndAnimation();
                  }

                  if (GatyaObject.endAnimation)
                    app.genCnt = 1;
                }
              }
              else if (app.genCnt == 1)
              {
                // 結果表示
                string text = "";
                back_mesh_draw(app);
                window_draw(app, 8, 205, 944, 220, 2048, 0, 100, 100);

                // Without an animation object, a single layout built from code_put_work_str and
                // generate_data is shown; with one, a selectable grid of the returned items is
                // shown.
                if (GatyaObject == null)
                {
                  // A gacha flag other than 1 shifts the rarity label and pattern 496 + gatya_rare
                  // by one.
                  i = 0;
                  if (app.kakin_gatya_flg != 1)
                    i = 1;

                  __setColor(app, 0xffff00);

                  drawString_sub(app,
                    GTEXT.TEXT.no834 + gatya_rare_str_tbl[app.gatya_rare + i] + GTEXT.TEXT.no835,
                    480, 227, 5);

                  draw_ptn(app, 496 + app.gatya_rare + i, 448, 110);
                  window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
                  __setColor(app, 0xffffff);
                  int icon_size = 60;

                  if (app.kakin_gatya_mode == 0)
                  {
                    int name_ofs = KEY_DIR_26;
                    // fontHeight is raised only while the name is drawn; the returned width then
                    // places the icon 60 left of the name's left edge.
                    app.fontHeight = KEY_DIR_22;
                    int name_w = _code_drawString2(app, app.code_put_work_str[0], 480, 270 + name_ofs, 0, 1, 0);
                    app.fontHeight = KEY_DIR_1;

                    draw_ptn_sub(app, 217, 912, 333 + app.sysTim / 4 % 5, 80, 80, 0);

                    // Values of 170 and above are used directly as the item index. Below 170,
                    // scr_hensu[1865 + selUse] packs two bytes: the high byte goes to the slot and
                    // option drawing and the low byte plus 90 gives the item index, e.g. 0x0305
                    // gives options 3 and item 95.
                    if (app.generate_data[0] >= 170)
                      l = app.generate_data[0];
                    else
                    {
                      i = this.get_wep_slot_num(app, (short)(app.scr_hensu[1865 + app.selUse] >> 8 & 0xff));

                      if (i > 0)
                      {
                        // Options are centred by starting 60 further left for each extra slot.
                        this.wep_option_draw(app, 400 - (i - 1) * 60, 330,
                          (short)(app.scr_hensu[1865 + app.selUse] >> 8 & 0xff), 3,
                          100);
                      }

                      l = (short)(app.scr_hensu[1865 + app.selUse] & 0xff) + 90;
                    }

                    __setColor(app, 0xffffff);

                    // Each item has two description lines, at item_setumei_tbl[l * 2] and [l * 2 +
                    // 1].
                    for (j = 0; j < 2; j++)
                      drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(l << 1) + j]), 480,
                        10 + j * KEY_DIR_14, 9);

                    if (app.gatya_icon_show_flg[0])
                    {
                      draw_ptn_sub2(app, get_item_icon(l), 480 - name_w / 2 - 60, 259 + name_ofs - 2, icon_size, icon_size, 0, 100, 100, 0, 0, 0,
                        0, 0,
                        0);
                    }
                  }
                  else
                  {
                    // The block of lines rises by KEY_DIR_2 for each extra result. The icon is
                    // placed beside the last line because text keeps that line after the loop;
                    // with 0 results, text stays empty.
                    for (i = 0; i < app.generate_data[0]; i++)
                    {
                      text = app.code_put_work_str[i] + GTEXT.TEXT.no836;
                      drawString_sub(app, text, 480,
                        311 - (app.generate_data[0] - 1) * KEY_DIR_2 + i * KEY_DIR_18 + 10, 1);
                    }

                    draw_ptn_sub(app, 217, 912, 333 + app.sysTim / 4 % 5, 80, 80, 0);
                    draw_ptn_sub2(app, get_item_icon(app.renzoku_wep_idx_save[0]),
                      480 - get_str_width(text) / 2 - 60,
                      311 - (app.generate_data[0] - 1) * KEY_DIR_2 + 10 - 2, icon_size, icon_size, 0, 100, 100, 0, 0, 0, 0, 0, 0);

                    __setColor(app, 0xffffff);

                    for (j = 0; j < 2; j++)
                    {
                      drawString_sub(app,
                        get_quest_setumei_chg(app, item_setumei_tbl[(app.renzoku_wep_idx_save[0] << 1) + j]),
                        480, 10 + j * KEY_DIR_14, 9);
                    }
                  }

                  // Registers key 14 over the whole screen, so a tap anywhere counts as that key
                  // on the result screen.
                  sys_key_req(14, -screen_ofx, 0 - screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
                }
                else
                {
                  // Forces the animation to its end before the results are read.
                  if (GatyaObject.endFlag == false)
                    GatyaObject.EndAnimation();

                  System.Collections.Generic.List<Gatya.Item> list = GatyaObject.GetList();

                  // The grid splits into two rows of half = ceil(count / 2). With 5 items half is
                  // 3: bit 8 moves select 1 to 4 (allowed while select < 2), and bit 1 moves
                  // select 3 to 0 (allowed while select >= 3).
                  int half = list.Count / 2 + list.Count % 2;

                  if ((app.joyTrg & 0x3FF8000L) != 0L)
                  {
                    this.snd_req_sub(app, KEY_DIR_9, 1);
                    // The key index from get_sc_key_idx, minus one, becomes the selection; the
                    // stepping tests below then read this updated value in the same frame.
                    GatyaObject.select = this.get_sc_key_idx(app.joyTrg & 0x3FF8000L) - 1;
                  }

                  if ((app.joyTrg & 0x80L) != 0L && GatyaObject.select > 0)
                  {
                    this.snd_req_sub(app, KEY_DIR_9, 1);
                    GatyaObject.select--;
                  }
                  else if ((app.joyTrg & 0x40L) != 0L && GatyaObject.select < list.Count - 1)
                  {
                    this.snd_req_sub(app, KEY_DIR_9, 1);
                    GatyaObject.select++;
                  }
                  else if ((app.joyTrg & 1L) != 0L && GatyaObject.select >= half)
                  {
                    this.snd_req_sub(app, KEY_DIR_9, 1);
                    GatyaObject.select -= half;
                  }
                  else if ((app.joyTrg & 8L) != 0L && GatyaObject.select < list.Count - half)
                  {
                    this.snd_req_sub(app, KEY_DIR_9, 1);
                    GatyaObject.select += half;
                  }

                  int rare_ofs = -20;
                  int rare_x = KEY_DIR_23;
                  int rare_y = 78;

                  int sel = GatyaObject.select;

                  for (int it = 0; it < list.Count; it++)
                  {
                    int px = GatyaObject.GetResultPosX(it, 480) + KEY_DIR_1;
                    int py = GatyaObject.GetResultPosY(it, 320) + KEY_DIR_SC_DN;

                    // Outside japan, rarities 2 and 3 are swapped for the label pattern 253 + rare
                    // only; the frame pattern still uses the item's own Rarity.
                    int rare = list[it].Rarity;
                    if (japan == false)
                    {
                      if (rare == 2)
                      {
                        rare = 3;
                      }
                      else if (rare == 3)
                      {
                        rare = 2;
                      }
                    }

                    // The selected item bobs with sysTim / 4 % 4 and takes the icade_col_par_get
                    // colour. Only unselected items register touch key KEY_DIR_1 + it.
                    if (sel == it)
                    {
                      draw_ptn_sub2(app, 496 + list[it].Rarity, px, py + app.sysTim / 4 % 4, 100, 100,
                        0, 100, icade_col_par_get(0), 0,
                        0, 0, 0, 0, 0);

                      draw_ptn_sub2(app, 253 + rare, px + rare_x + rare_ofs, py + rare_y + app.sysTim / 4 % 4, 100, 100, 0,
                        100, icade_col_par_get(0), 0, 0,
                        0, 0, 0, 0);
                    }
                    else
                    {
                      draw_ptn(app, 496 + list[it].Rarity, px, py);
                      draw_ptn_sub2(app, 253 + rare, px + rare_x + rare_ofs, py + rare_y, 100, 100, 0, 100, 100, 0, 0, 0, 0,
                        0, 0);
                      sys_key_req(KEY_DIR_1 + it, px, py, 100, 90, 1, 2);
                    }
                  }

                  draw_ptn(app, 496 + list[sel].Rarity, 448, 110);
                  // Overwrites slot 0 with the selected item's text so the name drawn below
                  // follows the selection.
                  app.code_put_work_str[0] = list[sel].text;
                  __setColor(app, 0xffff00);
                  drawString_sub(app, GTEXT.TEXT.no837 + gatya_rare_str_tbl[list[sel].Rarity] + GTEXT.TEXT.no838,
                    480, 227, 5);
                  window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
                  int icon_size = 60;

                  if (app.kakin_gatya_mode == 0)
                  {
                    int name_ofs = KEY_DIR_26;
                    app.fontHeight = KEY_DIR_22;
                    int name_w = _code_drawString2(app, app.code_put_work_str[0], 480, 270 + name_ofs, 0, 1, 0);
                    app.fontHeight = KEY_DIR_1;

                    // Same decoding as the single-result path, but the scr_hensu index uses the
                    // item's ItemID, and the icon flag is read at sel.
                    if (list[sel].ItemID >= 170)
                    {
                      l = list[sel].ItemID;
                    }
                    else
                    {
                      i = this.get_wep_slot_num(app, (short)(app.scr_hensu[1865 + list[sel].ItemID] >> 8 & 0xff));

                      if (i > 0)
                      {
                        this.wep_option_draw(app, 400 - (i - 1) * 60, 330,
                          (short)(app.scr_hensu[1865 + list[sel].ItemID] >> 8 & 0xff), 3,
                          100);
                      }

                      l = (short)(app.scr_hensu[1865 + list[sel].ItemID] & 0xff) + 90;
                    }

                    __setColor(app, 0xffffff);

                    for (j = 0; j < 2; j++)
                      drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(l << 1) + j]), 480,
                        10 + j * KEY_DIR_14, 9);

                    if (app.gatya_icon_show_flg[sel])
                    {
                      draw_ptn_sub2(app, get_item_icon(l), 480 - name_w / 2 - 60, 259 + name_ofs - 2, icon_size, icon_size, 0, 100, 100, 0, 0, 0,
                        0, 0,
                        0);
                    }
                  }
                  else
                  {
                    __setColor(app, 0xffffff);
                    // In the non-zero mode, the icon and descriptions use ItemID directly, with no
                    // scr_hensu decoding.
                    text = list[sel].text + GTEXT.TEXT.no839;
                    drawString_sub(app, text, 480, 311 - (app.generate_data[0] - 1) * KEY_DIR_2, 1);

                    draw_ptn_sub2(app, get_item_icon(list[sel].ItemID),
                      480 - get_str_width(text) / 2 - 60,
                      311 - (app.generate_data[0] - 1) * KEY_DIR_2 - 2, icon_size, icon_size, 0, 100, 100, 0, 0, 0, 0, 0, 0);

                    __setColor(app, 0xffffff);
                    for (j = 0; j < 2; j++)
                    {
                      drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(list[sel].ItemID << 1) + j]),
                        480, 10 + j * KEY_DIR_14, 9);
                    }
                  }
                }
              }
              else if (app.dialogFlg == 0)
              {
                // もう一度引くか確認
                app.gatya_ticket_num = GetTicket(app);

                if (GatyaObject != null)
                {
                  GatyaObject.Destroy();
                  GatyaObject = null;
                }

                // When ticket_zero is set, the dialog is skipped and selItm returns to the
                // selection page.
                if (ticket_zero)
                {
                  app.selItm = 0;
                }
                else
                {
                  back_mesh_draw(app);
                  sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_26], menu_sel_ans_str_tbl[KEY_DIR_26], 2, app.selPos, KEY_DIR_20, 0,
                    0xffffff);
                  __setColor(app, 0xffffff);
                  drawString_sub(app, GTEXT.TEXT.no840, 480, 242, 1);
                  __setColor(app, 16775047);

                  // Price line: gacha flag 1 uses gatya_10_price_tbl[0] or a fixed text; held
                  // tickets with a single draw show the ticket text; mode 0 uses
                  // gatya_10_price_tbl[1] or gatya_price_tbl[selOpt]; other modes use
                  // gatya_10_price_tbl[2] or gatya_price_tbl[3].
                  if (app.kakin_gatya_flg == 1)
                  {
                    if (app.gatya_renzoku_flg != 0)
                    {
                      drawString_sub(app,
                        string.Format(GTEXT.TEXT.no841, this.get_str_large_num(app, gatya_10_price_tbl[0], 1)),
                        480, 274, 5);
                    }
                    else
                    {
                      drawString_sub(app, GTEXT.TEXT.no842, 480, 274, 5);
                    }
                  }
                  else if (this.GetTicket(app) > 0 && app.gatya_renzoku_flg == 0)
                  {
                    drawString_sub(app, GTEXT.TEXT.no843, 480, 274, 5);
                  }
                  else if (app.kakin_gatya_mode == 0)
                  {
                    if (app.gatya_renzoku_flg != 0)
                    {
                      drawString_sub(app,
                        string.Format(GTEXT.TEXT.no844, this.get_str_large_num(app, gatya_10_price_tbl[1], 1)),
                        480, 274, 5);
                    }
                    else
                    {
                      drawString_sub(app,
                        string.Format(GTEXT.TEXT.no845, this.get_str_large_num(app, gatya_price_tbl[app.selOpt], 1)),
                        480, 274, 5);
                    }
                  }
                  else if (app.gatya_renzoku_flg != 0)
                  {
                    drawString_sub(app,
                      string.Format(GTEXT.TEXT.no846, this.get_str_large_num(app, gatya_10_price_tbl[2], 1)),
                      480, 274, 5);
                  }
                  else
                  {
                    drawString_sub(app,
                      string.Format(GTEXT.TEXT.no847, this.get_str_large_num(app, gatya_price_tbl[3], 1)),
                      480, 274, 5);
                  }
                }
              }

              // Submits the queued 2D draws after any of the selItm 5 stages.
              draw_2d_req_draw(app);
            }
          }
          else
          {
            // ガチャ選択
            int top_x = KEY_DIR_ANA_ALL,
              top_y = 74,
              top_w = 860,
              top_h = 448;

            // The gacha selection page uses the same two-pass drag scheme as the rate list,
            // clipped to its own window.
            ofs_x = pos_x = 0;
            ofs_y = 0;
            data_num = 1;

            drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);

            if (app.menu_pos_add_x != 0)
            {
              req_flush(1);
              g2d_req_init(layer_zoom[cam_layer], (float)(top_x + screen_ofx), (float)(top_y - screen_ofy),
                (float)(top_w - 4), (float)(top_h - 4), (float)((top_w - 4) / 2),
                (float)((top_h - 4) / 2));
              ofs_x -= ofs_x + top_x + screen_ofx;
              ofs_y -= ofs_y + top_y + screen_ofy;
              data_num = 2;
            }

            bool event_on = app.gatya_event_flg != 0;
            gatya_no = app.itemIdxSta;
            int attr;

            for (data_cnt = 0; data_cnt < data_num; data_cnt++)
            {
              pos_x = ofs_x + app.menu_pos_add_x;

              if (data_cnt != 0 && app.menu_pos_add_x > 0)
                inc = -1;

              if (app.menu_flick_jump_idx >= 0 && data_cnt > 0)
                gatya_no = app.menu_flick_jump_idx;
              else
                gatya_no += data_cnt * inc;

              pos_x += 960 * (data_cnt * inc);
              pos_y = ofs_y;

              // Each gacha page shows banner pattern 517 + gatya_no.
              draw_ptn(app, 517 + gatya_no, pos_x + top_x + 74, pos_y + top_y + 8);

              int btn_x = pos_x + top_x + 122,
                btn_y = pos_y + top_y + 228,
                btn_w = 616,
                btn_h = 76,
                btn_step = 86,
                btn_attr = 8,
                btn_str_x = btn_x + 314,
                btn_str_y = btn_y + KEY_DIR_11;

              attr = btn_attr;

              // Category 0 uses picture buttons 522 and 523. During an event, the first button
              // becomes 524 and the second is passed KEY_DIR_16 in place of its colour value.
              if (gatya_category_tbl[1, gatya_no] == 0)
              {
                for (i = 0; i < 2; i++)
                {
                  j = 100;
                  if (app.selCurSubPos == i && app.sys_save[KEY_DIR_17] != 0)
                    j = icade_col_par_get(0);

                  int ptn = 522 + i;
                  if (event_on)
                  {
                    if (i == 0)
                      ptn = 524;
                    if (i == 1)
                      j = KEY_DIR_16;
                  }

                  draw_ptn_sub2(app, ptn, btn_x, btn_y + i * btn_step, 100, 100, 0, 100, j, 0, 0, 0, 0, 0, 0);

                  // The ticket badge appears on the first button only while tickets are held and
                  // no event runs; outside japan it is shifted 9 left.
                  if (i == 0 && GetTicket(app) > 0 && !event_on)
                  {
                    int ticket_x = btn_x + 398,
                      ticket_y = btn_y + KEY_DIR_14;

                    if (japan)
                    {
                      draw_ptn_sub2(app, 535, ticket_x, ticket_y, 100, 100, 0, 100, j, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                      draw_ptn_sub2(app, 535, ticket_x - 9, ticket_y, 100, 100, 0, 100, j, 0, 0, 0, 0, 0, 0);
                    }
                  }

                  // Touch keys 14 and 15 are registered only when idle (selItm 0, no drag, no
                  // dialog); during an event only key 14 is registered.
                  if (app.selItm == 0 && app.menu_pos_add_x == 0 && app.dialogFlg == 0)
                  {
                    if (i == 0 || app.gatya_event_flg == 0)
                      sys_key_req(14 + i, btn_x, btn_y + i * btn_step, btn_w, btn_h, 1, 2);
                  }
                }
              }
              else
              {
                for (i = 0; i < 2; i++)
                {
                  attr = btn_attr;
                  __setColor(app, 0xffffff);
                  if (app.selCurSubPos == i && app.sys_save[KEY_DIR_17] != 0)
                  {
                    attr |= 0x100000;
                    __setColor(app, 0xffff00);
                  }

                  l = 0;
                  if (app.selItm == 0 && app.menu_pos_add_x == 0 && app.dialogFlg == 0)
                    l = 14 + i;

                  // The returned push offset shifts the label so that it moves with the pressed
                  // button.
                  int push = draw_win_cur_area(app, btn_x, btn_y + i * btn_step, btn_w, btn_h, attr, l);
                  drawString_sub(app, str4[i + 2], btn_str_x + push, btn_str_y + i * btn_step + push, 1);
                }
              }
            }

            // The two bottom buttons sit 460 apart with keys KEY_DIR_2 + i when idle. A button is
            // highlighted when selCurSubPos is 3 and selBtl matches it; both are hidden while
            // dragging or during an event.
            if (app.menu_pos_add_x == 0 && !event_on)
            {
              bool cur_on = app.selCurSubPos == 3 && app.sys_save[KEY_DIR_17] != 0;
              bool key_on = app.selItm == 0 && app.dialogFlg == 0;

              int sel_x = 160,
                sel_y = 542,
                sel_w = 180,
                sel_h = KEY_DIR_ANA_ALL,
                sel_attr = SYS_KEY_BUTTON_OFF,
                sel_str_x = sel_x + 90,
                sel_str_y = sel_y + 14,
                sel_step = 460;

              for (i = 0; i < 2; i++)
              {
                __setColor(app, 0xffffff);
                attr = sel_attr;
                l = key_on ? KEY_DIR_2 + i : 0;

                if (app.selBtl == i && cur_on)
                {
                  attr |= 0x100000;
                  __setColor(app, 0xffff00);
                }

                int push = draw_win_cur_area(app, sel_x + i * sel_step, sel_y, sel_w, sel_h, attr, l);
                drawString_sub(app, str4[i], sel_str_x + i * sel_step + push, sel_str_y + push, 1);
              }
            }

            // Closes the clipped layer opened for the drag before the unclipped arrows and dialogs
            // are drawn.
            if (app.menu_pos_add_x != 0)
            {
              req_flush(1);
              g2d_req_init(layer_zoom[cam_layer]);
            }

            if (app.menu_pos_add_x != 0)
            {
              req_flush(1);
              g2d_req_init(layer_zoom[cam_layer]);
            }

            // The page arrows are hidden during an event.
            if (app.gatya_event_flg == 0)
              menu_allow_draw(app, 10, 893, 270);

            setHutiColor(app, 0);

            if (app.selItm == 1 || app.selItm == 9)
            {
              // Confirmation dialogs for selItm 1 and 9 are drawn over the selection page. With
              // genFlg set, a dialog appears only when the gacha flag is 1.
              if (app.dialogFlg == 0)
              {
                if (app.genFlg != 0)
                {
                  back_mesh_draw(app);
                  if (app.kakin_gatya_flg == 1)
                  {
                    sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_ASTER], menu_sel_ans_str_tbl[KEY_DIR_ASTER], 2, app.selEqu, KEY_DIR_6, 0, 0xffffff);
                    __setColor(app, 0xffffff);
                    drawString_sub(app, GTEXT.TEXT.no855, 480, 242, 1);
                    __setColor(app, 0xffff00);
                    drawString_sub(app, GTEXT.TEXT.no856, 480, 274, 5);
                  }
                }
                else if (app.selItm == 9)
                {
                  back_mesh_draw(app);
                  sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_SHARP], menu_sel_ans_str_tbl[KEY_DIR_SHARP], 2, app.selEqu, KEY_DIR_6, 0, 0xffffff);

                  if (app.kakin_gatya_flg == 1)
                  {
                    __setColor(app, 0xffffff);
                    drawString_sub(app, GTEXT.TEXT.no857, 480, 242, 1);
                    __setColor(app, 0xffff00);
                    drawString_sub(app, GTEXT.TEXT.no858, 480, 274, 5);
                  }
                  else
                  {
                    __setColor(app, 0xffffff);
                    // The message uses the same price tables as the retry dialog; for consecutive
                    // draws, 11 is passed as the second number.
                    if (app.gatya_event_flg == 0)
                    {
                      if (GetTicket(app) > 0 && app.gatya_renzoku_flg == 0)
                      {
                        s = GTEXT.TEXT.no859;
                        drawString_sub(app, s, 480, 242, 1);
                        __setColor(app, 0xffff00);
                        drawString_sub(app, GTEXT.TEXT.no860, 480, 274, 5);
                      }
                      else
                      {
                        if (app.kakin_gatya_mode == 0)
                        {
                          if (app.gatya_renzoku_flg == 0)
                          {
                            s = string.Format(GTEXT.TEXT.no861, this.get_str_large_num(app, gatya_price_tbl[app.selOpt], 1));
                          }
                          else
                          {
                            s = string.Format(GTEXT.TEXT.no862, this.get_str_large_num(app, gatya_10_price_tbl[1], 1),
                              this.get_str_large_num(app, 11, 1));
                          }
                        }
                        else if (app.gatya_renzoku_flg == 0)
                        {
                          s = string.Format(GTEXT.TEXT.no863, this.get_str_large_num(app, gatya_price_tbl[3], 1));
                        }
                        else
                        {
                          s = string.Format(GTEXT.TEXT.no864, this.get_str_large_num(app, gatya_10_price_tbl[2], 1),
                            this.get_str_large_num(app, 11, 1));
                        }

                        drawString_sub(app, s, 480, 242, 1);
                        __setColor(app, 0xffff00);
                        drawString_sub(app, GTEXT.TEXT.no865, 480, 274, 5);
                      }
                    }
                    else
                    {
                      drawString_sub(app, GTEXT.TEXT.no866, 480, 258, 1);
                    }
                  }
                }
              }
            }
          }
        }
      }
      else if (app.selGrp == 2)
      {
        // Groups 2 and 3 share drawPointIn and differ only in the argument passed, 1 or 2.
        drawPointIn(app, 1);
      }
      else if (app.selGrp == 3)
      {
        drawPointIn(app, 2);
      }
      else if (app.selGrp == 5)
      {
        if (app.title_jump == 0)
        {
          window_draw(app, 6, 130, 948, 372, KEY_DIR_18, 1, 100, 100);
        }
        else
        {
          window_draw(app, 6, 130, 948, 372, KEY_DIR_18, 1, 100, 100);
        }

        __setColor(app, 16777215);
        this.drawStringCenter(GTEXT.TEXT.no983, 480, 143);
        this.drawStringCenter(GTEXT.TEXT.no984, 480, 177);

        // The third and fourth lines are shown only outside the title jump.
        if (app.title_jump == 0)
        {
          this.drawStringCenter(GTEXT.TEXT.no985, 480, 279);
          this.drawStringCenter(GTEXT.TEXT.no986, 480, 313);
        }

        // Two buttons 80 apart with keys 14 + i. The one matching selAsk is highlighted when
        // sys_save[KEY_DIR_17] is set, and 3 is then passed in place of 0.
        for (i = 0; i < 2; i++)
        {
          __setColor(app, 16777215);
          l = SYS_KEY_BUTTON_OFF;
          j = 0;
          int key_pos = 9;

          if (app.selAsk == i && app.sys_save[KEY_DIR_17] != 0)
          {
            __setColor(app, 16776960);
            setHutiColor(app, 0);
            l |= 0x100000;
            j = 3;
          }

          draw_win_cur_area(app, 224, 332 + i * 80, 513, KEY_DIR_ANA_ALL, l, j, 100, 14 + i);
          drawString_sub_key(app, str3[i], 480, 350 + i * 80 - 5, key_pos, 14 + i);
        }
      }
    }

    // The commerce overlay is drawn last so that it lies over the menu; the early returns above
    // skip it.
    if (isDisplayShopNpCommerce())
      displayShopNpCommerce();
  }
}
