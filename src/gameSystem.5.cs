#if UNITY_5_3_OR_NEWER || UNITY_STANDALONE
using UnityEngine;
#endif

public partial class gameSystem
{
    private void window_draw(GameLib app, int x, int y, int wh, int ht, int mode, int col_num, int rgb_alpha, int alpha = 100)
    {
        if ((mode & 16777216) != 0)
        {
            rgb_alpha = icade_col_par_get(0);
        }
        else
        {
            if ((mode & 2097152) != 0)
            {
                rgb_alpha = KEY_DIR_ANA_ALL;
            }
        }
        if ((mode & 67108864) != 0)
        {
            rgb_alpha /= 2;
        }
        int num;
        int num2;
        int num3;
        int num4;
        bool lit = (mode & 5242880) != 0 && ((mode & 8388608) == 0 || (app.sysTim / 2 & 1) == 0);
        if ((mode & 4194304) == 0)
        {
            if (col_num != 11)
            {
                if ((mode & 1) != 0)
                {
                    num = wh * 65535 / 10;
                    num2 = (ht - 8) * 65535 / 10;
                    num3 = (num * 100 + 58982) / 65535;
                    num4 = (num2 * 100 + 58982) / 65535;
                    draw_ptn_sub2(app, 161, x, y + 4, num3, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if ((mode & KEY_DIR_SC_UP) != 0)
                {
                    num = (wh - KEY_DIR_26) * 65535 / 130;
                    num2 = (ht - KEY_DIR_SC_UP) * 65535 / KEY_DIR_28;
                    num3 = (num * 100 + 58982) / 65535;
                    num4 = (num2 * 100 + 58982) / 65535;
                    draw_ptn_sub2(app, 157, x + KEY_DIR_6, y + 6, num3, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if ((mode & KEY_DIR_2) != 0)
                {
                    num = (wh - KEY_DIR_26 + 87) / 88;
                    num2 = (ht - KEY_DIR_SC_UP + 87) / 88;
                    for (int i = 0; i < num; i++)
                    {
                        for (int j = 0; j < num2; j++)
                        {
                            draw_ptn_clip(app, 158, x + KEY_DIR_6 + i * 88, y + 6 + j * 88, 100, 100, 0, alpha, rgb_alpha, x + KEY_DIR_6, y + 6, wh - KEY_DIR_26, ht - KEY_DIR_SC_UP);
                        }
                    }
                }
                else if ((mode & KEY_DIR_18) != 0)
                {
                    num = (wh - KEY_DIR_26 + KEY_DIR_5) / KEY_DIR_6;
                    num2 = (ht - 10 + KEY_DIR_5) / KEY_DIR_6;
                    for (int k = 0; k < num; k++)
                    {
                        for (int l = 0; l < num2; l++)
                        {
                            draw_ptn_clip(app, 283, x + KEY_DIR_6 + k * KEY_DIR_6, y + 5 + l * KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, x + KEY_DIR_6, y + 5, wh - KEY_DIR_26, ht - 10);
                        }
                    }
                }
                else if ((mode & USER_KEY_BUTTON_MAX) != 0)
                {
                    if (lit)
                    {
                        draw_ptn_sub2(app, 366, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2(app, 364, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                }
                else if ((mode & 128) != 0)
                {
                    if (lit)
                    {
                        draw_ptn_sub2(app, 367, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2(app, 365, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                }
                else if ((mode & SYS_KEY_BUTTON_ON) != 0)
                {
                    num = (wh - KEY_DIR_6) * 65535 / 10;
                    num2 = (ht - KEY_DIR_6) * 65535 / 10;
                    num3 = (num * 100 + 58982) / 65535;
                    num4 = (num2 * 100 + 58982) / 65535;
                    draw_ptn_sub2(app, 93, x + 10, y + 10, num3, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if ((mode & 2048) != 0)
                {
                    num = (wh - KEY_DIR_26) * 65535 / KEY_DIR_6;
                    num2 = (ht - KEY_DIR_26) * 65535 / KEY_DIR_6;
                    num3 = (num * 100 + 58982) / 65535;
                    num4 = (num2 * 100 + 58982) / 65535;
                    draw_ptn_sub2(app, 282, x + KEY_DIR_6, y + KEY_DIR_6, num3, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if ((mode & SYS_KEY_BUTTON_OFF) != 0)
                {
                    num = (wh - KEY_DIR_26) * 65535 / KEY_DIR_6;
                    num3 = (num * 100 + 58982) / 65535;
                    if ((mode & 33554432) != 0)
                    {
                        draw_ptn_sub2(app, 381, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else if (lit)
                    {
                        draw_ptn_sub2(app, 224, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2(app, 221, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                }
                else if ((mode & SYS_KEY_BUTTON_MOVE_END) != 0)
                {
                    draw_ptn_sub2(app, 155, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if ((mode & 4096) != 0)
                {
                    num = (wh - KEY_DIR_SC_UP) * 65535 / KEY_DIR_6;
                    num2 = (ht - KEY_DIR_SC_UP) * 65535 / KEY_DIR_6;
                    num3 = (num * 100 + 58982) / 65535;
                    num4 = (num2 * 100 + 58982) / 65535;
                    draw_ptn_sub2(app, 145, x + 6, y + 6, num3, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if ((mode & 98304) != 0)
                {
                    wh = 160;
                    num = (wh - KEY_DIR_6) * 65535 / KEY_DIR_6;
                    num3 = (num * 100 + 58982) / 65535;
                    if ((mode & 65536) != 0)
                    {
                        if (lit)
                        {
                            draw_ptn_sub2(app, 224, x + KEY_DIR_SC_UP + KEY_DIR_6, y + KEY_DIR_SC_DN, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                        }
                        else
                        {
                            draw_ptn_sub2(app, 221, x + KEY_DIR_SC_UP + KEY_DIR_6, y + KEY_DIR_SC_DN, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                        }
                    }
                    else if (lit)
                    {
                        draw_ptn_sub2(app, 224, x + USER_KEY_BUTTON_MAX, y + KEY_DIR_SC_DN, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2(app, 221, x + USER_KEY_BUTTON_MAX, y + KEY_DIR_SC_DN, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                }
                else if ((mode & 131072) != 0)
                {
                    num = (wh - 80) * 65535 / KEY_DIR_6;
                    num3 = (num * 100 + 58982) / 65535;
                    draw_ptn_sub2(app, 313, x + KEY_DIR_26, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if ((mode & 262144) != 0)
                {
                    if ((mode & 1048576) != 0)
                    {
                        draw_ptn_sub2(app, 359, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2(app, KEY_DIR_14, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                }
                else if ((mode & 524288) != 0)
                {
                    if ((mode & 1048576) != 0)
                    {
                        draw_ptn_sub2(app, 359, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2(app, KEY_DIR_15, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                }
            }
            if ((mode & 1) != 0)
            {
                num = wh * 65535 / 100;
                num3 = (num * 100 + 58982) / 65535;
                draw_ptn_sub2(app, 160, x, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 160, x, y + ht - 4, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & KEY_DIR_14) != 0)
            {
                num = (wh - KEY_DIR_26) * 65535 / KEY_DIR_6;
                num2 = (ht - KEY_DIR_26) * 65535 / KEY_DIR_6;
                num3 = (num * 100 + 58982) / 65535;
                num4 = (num2 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, KEY_DIR_SC_DN, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_4, x + KEY_DIR_6, y + ht - KEY_DIR_6, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_1, x, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_2, x + wh - KEY_DIR_6, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_SC_UP, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 14, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_5, x + wh - KEY_DIR_6, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_3, x, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & 2048) != 0)
            {
                num = (wh - KEY_DIR_26) * 65535 / KEY_DIR_6;
                num2 = (ht - KEY_DIR_26) * 65535 / KEY_DIR_6;
                num3 = (num * 100 + 58982) / 65535;
                num4 = (num2 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, KEY_DIR_7, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_12, x + KEY_DIR_6, y + ht - KEY_DIR_6, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_9, x, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_10, x + wh - KEY_DIR_6, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_6, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_8, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_13, x + wh - KEY_DIR_6, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, KEY_DIR_11, x, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & SYS_KEY_BUTTON_ON) != 0)
            {
                num = (wh - KEY_DIR_6) * 65535 / 10;
                num2 = (ht - KEY_DIR_6) * 65535 / 10;
                num3 = (num * 100 + 58982) / 65535;
                num4 = (num2 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, 200, x + 10, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 205, x + 10, y + ht - 10, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 202, x, y + 10, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 203, x + wh - 10, y + 10, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 199, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 201, x + wh - 10, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 206, x + wh - 10, y + ht - 10, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 204, x, y + ht - 10, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & KEY_DIR_18) != 0)
            {
                num = (wh - KEY_DIR_26) * 65535 / KEY_DIR_6;
                num2 = (ht - KEY_DIR_26) * 65535 / KEY_DIR_6;
                num3 = (num * 100 + 58982) / 65535;
                num4 = (num2 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, 124, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 129, x + KEY_DIR_6, y + ht - KEY_DIR_6, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 126, x, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 127, x + wh - KEY_DIR_6, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 123, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 125, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 130, x + wh - KEY_DIR_6, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 128, x, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & SYS_KEY_BUTTON_OFF) != 0)
            {
                if ((mode & 33554432) != 0)
                {
                    draw_ptn_sub2(app, 380, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    draw_ptn_sub2(app, 382, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else if (lit)
                {
                    draw_ptn_sub2(app, 223, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    draw_ptn_sub2(app, 225, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else
                {
                    draw_ptn_sub2(app, 220, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    draw_ptn_sub2(app, 222, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
            }
            else if ((mode & 4096) != 0)
            {
                num = (wh - KEY_DIR_26) * 65535 / 2;
                num2 = (ht - KEY_DIR_26) * 65535 / 2;
                num3 = (num * 100 + 58982) / 65535;
                num4 = (num2 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, 148, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 153, x + KEY_DIR_6, y + ht - KEY_DIR_6, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 150, x, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 151, x + wh - KEY_DIR_6, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 147, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 149, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 154, x + wh - KEY_DIR_6, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 152, x, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & 16384) != 0)
            {
                num = (wh - KEY_DIR_26) * 65535 / 10;
                num2 = (ht - KEY_DIR_26) * 65535 / 10;
                num3 = (num * 100 + 58982) / 65535;
                num4 = (num2 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, 184, x + KEY_DIR_6, y, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 189, x + KEY_DIR_6, y + ht - KEY_DIR_6, num3, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 186, x, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 187, x + wh - KEY_DIR_6, y + KEY_DIR_6, 100, num4, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 183, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 185, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 190, x + wh - KEY_DIR_6, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 188, x, y + ht - KEY_DIR_6, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & 98304) != 0)
            {
                if (lit)
                {
                    if ((mode & 65536) != 0)
                    {
                        draw_ptn_sub2(app, 223, x + KEY_DIR_SC_UP, y + KEY_DIR_SC_DN, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                        draw_ptn_sub2(app, 360, x + 160, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2(app, 225, x + USER_KEY_BUTTON_MAX + wh - KEY_DIR_6, y + KEY_DIR_SC_DN, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                        draw_ptn_sub2(app, 360, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    }
                }
                else if ((mode & 65536) != 0)
                {
                    draw_ptn_sub2(app, 220, x + KEY_DIR_SC_UP, y + KEY_DIR_SC_DN, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    draw_ptn_sub2(app, 315, x + 160, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
                else
                {
                    draw_ptn_sub2(app, 222, x + USER_KEY_BUTTON_MAX + wh - KEY_DIR_6, y + KEY_DIR_SC_DN, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                    draw_ptn_sub2(app, 315, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                }
            }
            else if ((mode & 131072) != 0)
            {
                draw_ptn_sub2(app, 312, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 314, x + wh - KEY_DIR_26, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
            }
        }
        if ((mode & 885440) == 0)
        {
            if (lit)
            {
                x -= 2;
                y -= 2;
                wh += 2;
                ht += 2;
                int num5 = (wh - KEY_DIR_26) * 65535 / 8;
                int num6 = (ht - KEY_DIR_26) * 65535 / 10;
                int num7 = (num5 * 100 + 58982) / 65535;
                int num8 = (num6 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, 227, x + KEY_DIR_6, y, num7, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 232, x + KEY_DIR_6, y + ht - KEY_DIR_6, num7, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 229, x, y + KEY_DIR_6, 100, num8, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 230, x + wh - KEY_DIR_6, y + KEY_DIR_6, 100, num8, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 226, x, y, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 228, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 233, x + wh - KEY_DIR_6, y + ht - KEY_DIR_6, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 231, x, y + ht - KEY_DIR_6, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
            }
            else if ((mode & 402653184) != 0)
            {
                x -= 2;
                y -= 2;
                wh += 2;
                ht += 2;
                int num5 = (wh - KEY_DIR_26) * 65535 / 8;
                int num6 = (ht - KEY_DIR_26) * 65535 / 10;
                int num7 = (num5 * 100 + 58982) / 65535;
                int num8 = (num6 * 100 + 58982) / 65535;
                draw_ptn_sub2(app, 392, x + KEY_DIR_6, y, num7, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 397, x + KEY_DIR_6, y + ht - KEY_DIR_6, num7, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 394, x, y + KEY_DIR_6, 100, num8, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 395, x + wh - KEY_DIR_6, y + KEY_DIR_6, 100, num8, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 391, x, y, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 393, x + wh - KEY_DIR_6, y, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 398, x + wh - KEY_DIR_6, y + ht - KEY_DIR_6, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2(app, 396, x, y + ht - KEY_DIR_6, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
            }
        }
    }

    private void name_window_draw(GameLib app, int x, int y)
    {
        draw_ptn(app, 309, x, y);
    }

    private void msg_window_draw(GameLib app, int x, int y, int mode)
    {
        window_draw(app, x, y, 961 + screen_ofx * 2, 150, 1, 0, 100);
    }

    private void sel_window_draw(GameLib app, int x, int y, string[] str_tbl, string[] btn_str_tbl, int sel_max, int sel, int key_start, int key_add, int nigyoume_col = 16777215)
    {
        sel_window_draw_sub(app, x, y, str_tbl, btn_str_tbl, null, sel_max, sel, key_start, key_add, 0, 0, 0, 0, nigyoume_col);
    }
}
