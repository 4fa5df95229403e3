/*
 * Helpers for this part of gameSystem: splitting a speed into signed x and y parts by a direction
 * code, checking whether two characters with paired image numbers share a spot, reading one soft
 * key, and keeping a tap rectangle. setTapMoveCancelArea fills the rectangle, isTapMoveCancelArea
 * tests points against it, and a zero width means it is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class gameSystem
{

    private int muki_spd_x_get(GameLib app, int muki, int spd)
    {
        int num = 0;
        // Codes 0 and 2 give ±spd on x, while 1 and 3 give zero here; any unlisted code also
        // returns 0.
        switch (muki)
        {
            case 0: num = spd; break;
            case 2: num = 0 - spd; break;
            case 7:
            case 4:
                // 49152/65536 is 0.75 in fixed point, so diagonal codes move at three quarters
                // speed: spd 100 gives 75, with truncation.
                num = spd * 49152 / 65536;
                break;
            case 5:
            case 6:
                num = 0 - spd * 49152 / 65536;
                break;
        }
        return num;
    }

    private int muki_spd_y_get(GameLib app, int muki, int spd)
    {
        int num = 0;
        switch (muki)
        {
            case 3: num = spd; break;
            case 1: num = 0 - spd; break;
            case 6:
            case 7:
                num = spd * 49152 / 65536;
                break;
            case 4:
            case 5:
                num = 0 - spd * 49152 / 65536;
                break;
        }
        return num;
    }

    private int swt_on_off_chr_chk(GameLib app, int talk_id, int bk_talk_id)
    {
        int num = 0;
        // -1 means no character, so both ids are checked before indexing the arrays.
        if (talk_id != -1 && bk_talk_id != -1 &&
            ((app.gchr_image_num[talk_id] == USER_KEY_BUTTON_MAX && app.gchr_image_num[bk_talk_id] == 0x41) ||
             (app.gchr_image_num[talk_id] == 0x41 && app.gchr_image_num[bk_talk_id] == USER_KEY_BUTTON_MAX)))
        {
            if (app.gchr_x[talk_id] == app.gchr_x[bk_talk_id] && app.gchr_y[talk_id] == app.gchr_y[bk_talk_id])
            {
                num = 1;
            }
        }
        return num;
    }

    private bool hp_history_btn_chk(int mode)
    {
        bool flag = false;
        if (IsButtonDownSoftKey(KEY_DIR_27, true))
        {
            flag = true;
        }
        return flag;
    }

    private void initTapMoveCancelArea()
    {
        clearTapMoveCancelArea();
        nowTapMoveCancelArea = false;
    }

    private void clearTapMoveCancelArea()
    {
        tapCancelAreaX = 0;
        tapCancelAreaY = 0;
        tapCancelAreaW = 0;
        tapCancelAreaH = 0;
    }

    private void setTapMoveCancelArea(int x, int y, int w, int h)
    {
        // The draw offset is added here, so points passed to isTapMoveCancelArea must be in the
        // same offset space.
        tapCancelAreaX = x + (int)draw_ofx;
        tapCancelAreaY = y + (int)draw_ofy;
        tapCancelAreaW = w;
        tapCancelAreaH = h;
    }

    private bool isTapMoveCancelArea(int x, int y)
    {
        GameLib app = gameLibWork;
        bool flag = false;
        // The range is half-open: with X 10 and W 5, x from 10 to 14 matches.
        if (tapCancelAreaW > 0 && tapCancelAreaX <= x && tapCancelAreaX + tapCancelAreaW > x &&
            tapCancelAreaY <= y && tapCancelAreaY + tapCancelAreaH > y)
        {
            flag = true;
        }
        return flag;
    }
}
