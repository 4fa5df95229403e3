/*
 * Helper routines for the game system: the battle-end test, area lookups, portrait ("bustup") slot
 * bookkeeping for text windows, item lists read from script bytes, script-condition waits, frame
 * timers, image controllers, layout drawing, input locking, fixed-point trigonometry and battle
 * and effect resets. Portrait placement keeps its state in charBusupPosion plus first, update and
 * default side fields, and every getter writes back what it chooses. Message waits run in a fixed
 * order: initMessageGameWait, then setParaMessageGameWait per command, then procMessageGameWait,
 * then exitMessageGameWait, which resets the state. Layout drawing walks a LayoutItem array in
 * order, so earlier items set the base frame, press offset and centring rectangle that later items
 * use.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    // 画面全体テキストウィンドウ処理用
    private int[] charBusupPosion;

    // 道具屏幕： テキストスクリーン用

    private MessageGameWaitPara[] messageGameWaitPara;

    //　画像制御用
    private ImgCtrl[] imgCtrl;

    /// <summary>
    /// Version slots, filled by version_data_init; version_data_clear and get_VersionData need that
    /// to have run first.
    /// </summary>
    private VersionData[] ver_data;
    /// <summary>
    /// Angle scale for search_deg4096, used both to wrap negative angles (it is added twice) and to
    /// size each of the 4096 steps.
    /// </summary>
    public int search_fixpi;



    /// <summary>
    /// True when the battle should end. A forced-end flag always ends it. When scr_hensu[478] is
    /// 220–231, only btl_mst_max reaching 0 counts. Otherwise takara_num is subtracted first, so
    /// btl_mst_max 3 with takara_num 3 gives 0 and ends the battle.
    /// </summary>
    private bool BtlWinChk(GameLib app) {
        bool ret = false;

        if (app.scr_hensu[478] >= 220 && app.scr_hensu[478] <= 231) {
            if (app.btl_mst_max <= 0 || app.battle_kyousei_end_flg ||
                (app.scr_hensu[478] == 215 && app.btl_damage_flg &&
                ((app.btl_chr_flg[app.btl_act_que_tbl[0]] & 4) == 0 ||
                (app.other_flg & gameSystem.KEY_DIR_2) != 0))) {
                ret = true;
            }
        } else {
            // When scr_hensu[478] is 215, damage alone can also end the battle: btl_damage_flg
            // must be set, and either the first queued actor lacks bit 4 in btl_chr_flg or
            // other_flg has a KEY_DIR_2 bit.
            if ((app.btl_mst_max - app.takara_num) <= 0 || app.battle_kyousei_end_flg ||
                (app.scr_hensu[478] == 215 && app.btl_damage_flg &&
                ((app.btl_chr_flg[app.btl_act_que_tbl[0]] & 4) == 0 ||
                (app.other_flg & gameSystem.KEY_DIR_2) != 0))) {
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Linear search that returns the first matching index. A miss returns the row length, so
    /// callers must treat Length as "not found": row {5,8,9} gives 1 for 8 and 3 for 7.
    /// </summary>
    private int ChkAreaListIdxGet(int areaCheck, int listMuki) {
        int i = new int();

        for (i = 0; i < chkAreaList[listMuki].Length; i++) {
            if (chkAreaList[listMuki][i] == areaCheck) {
                break;
            }
        }
        return i;
    }

    /// <summary>
    /// Same search over emyAreaList; a miss also returns the row length.
    /// </summary>
    private int EmyAreaListIdxGet(int areaCheck, int listMuki) {
        int i = new int();

        for (i = 0; i < emyAreaList[listMuki].Length; i++) {
            if (emyAreaList[listMuki][i] == areaCheck) {
                break;
            }
        }
        return i;
    }

    #region // 选择模型不显示进入战斗

    /// <summary>
    /// Only the first five model slots are scanned. A non-null model is deleted when its index is
    /// below sys_save[KEY_DIR_29], or in every case when menuMode is nonzero.
    /// </summary>
    private void LoadPlayerModelLayerEnable(GameLib app, int menuMode = 0) {
        for (int nowNum = 0; nowNum < 5; nowNum++) {
            if (GSYS.cobj_data_obj[nowNum] != null) {
                if (nowNum < app.sys_save[gameSystem.KEY_DIR_29] || menuMode != 0) {
                    g3d_del_req(GSYS.cobj_data_obj[nowNum], -1);
                }
            }
        }
    }

    #endregion

    #region // OBJ层指定可能

    // 禁用OBJ图层

    private void ObjLayerDisable(GameLib app, int objIdx) {
        // GetComponentsInChildren includes the root's own Transform but, by default, skips
        // inactive children, so inactive children keep their layer.
        if (GSYS.cobj_data_obj[objIdx] != null) {
            Transform[] TM = GSYS.cobj_data_obj[objIdx].GetComponentsInChildren<Transform>();
            int Ct = TM.Length;
            for (int L = 0; L < Ct; L++) {
                TM[L].gameObject.layer = gameSystem.KEY_DIR_6;
            }
        }
    }

    #endregion

    #region // 角色调整法

    // 变更角色比例

    private float EmyScaleOfsGet(GameLib app, int emyNo, float nowScale, int getIdx = 0) {
        // Gives 1 plus the change from the kept scale: nowScale 1.2 against a kept 1.0 gives 1.2,
        // and an unchanged scale gives exactly 1.
        return 1.0F + (nowScale - app.btl_chr_scale_kp[emyNo, getIdx]);
    }

    #endregion

    #region // 文本窗口位置持有处理

    // 屏幕全体文本窗口处理

    // 文本窗口画像位置持有处理
    private void initBustupPosition(GameLib app) {
        // Bustup state is reset through the shared clear routine, so the start-up and reset states
        // are identical.
        clearUpdateBustupPosition();
    }

    private void clearCharBustupPosition(int chrNum) {
        charBusupPosion[chrNum] = -1;
    }

    /// <summary>
    /// After a reset no character owns a slot, no side has been used yet (first and update are -1),
    /// and side 2 is the default.
    /// </summary>
    private void clearUpdateBustupPosition() {
        for (int loop = 0; loop < charBusupPosion.Length; loop++) {
            clearCharBustupPosition(loop);
        }

        defBustupPosion = 2;
        firstBustupPosion = -1;
        updateBustupPosion = -1;
    }

    private void setUpdateBustupPosition(GameLib app, int chrNum, int pos) {
        // 文本窗口画像位置
        charBusupPosion[chrNum] = pos;
        // A position of 0 or less is stored for the character but leaves the side tracking
        // untouched.
        if (pos > 0) {
            // This equals 1 + pos % 2, so odd slots fold to side 2 and even slots to side 1: pos 3
            // gives 2 and pos 4 gives 1.
            int setPos = 1 + ((pos - 1) + 1) % 2;
            // The first side used is remembered, and the default becomes the opposite side, so
            // later unplaced speakers face the first one.
            if (firstBustupPosion == -1) {
                firstBustupPosion = setPos;
                if (setPos == 1) {
                    defBustupPosion = 2;
                } else {
                    defBustupPosion = 1;
                }
            }
            updateBustupPosion = setPos;
        }
    }

    // 文本窗口画像位置输入
    private int getUpdateBustupPosition(GameLib app, int chrNum) {
        // A character keeps its stored slot. Otherwise, once any side has been used, the answer is
        // the side opposite the first one. Before any use it is the default side. The result is
        // then stored as the character's own.
        int ret;

        if (charBusupPosion[chrNum] != -1) {
            ret = charBusupPosion[chrNum];
        } else {
            if (updateBustupPosion > 0) {
                if (firstBustupPosion == 2) {
                    ret = 1;
                } else {
                    ret = 2;
                }
            } else {
                // Here updateBustupPosion is not positive, so this always yields defBustupPosion.
                ret = (updateBustupPosion > 0) ? updateBustupPosion : defBustupPosion;
            }

            setUpdateBustupPosition(app, chrNum, ret);
        }

        return (ret);
    }

    /// <summary>
    /// A slot is usable when the character already owns it or when no character has reserved it.
    /// </summary>
    private bool isUseCharBustupPosition(int chrNum, int pos) {
        bool ret = false;
        if (charBusupPosion[chrNum] == pos) {
            ret = true;
        } else {
            ret = true;
            for (int loop = 0; loop < charBusupPosion.Length; loop++) {
                if (charBusupPosion[loop] == pos) {
                    ret = false;
                    break;
                }
            }
        }
        return ret;
    }

    // 文本窗口画像位置取得
    private int getBustupPosition(GameLib app, int chrNum, bool make) {
        // Scans bupImg from the top down to index 1, so index 0 is never returned. Two candidates
        // are kept: the highest empty slot (notUsePos) and the highest empty slot not reserved by
        // another character (usePos). A slot already showing chrNum is returned at once.
        int i = new int();
        int retPos = -1, usePos, notUsePos;
        usePos = notUsePos = -1;

        for (i = (app.bupImg.Length - 1); i >= 1; i--) {
            if (notUsePos == -1 && app.bupImg[i] == 0) {
                notUsePos = i;
            }

            if (usePos == -1 && app.bupImg[i] == 0) {
                if (isUseCharBustupPosition(chrNum, i)) {
                    usePos = i;
                }
            } else if (app.bupImg[i] == chrNum) {
                retPos = i;
                break;
            }
        }

        // Without make, -1 means the character is not on screen. With make, the reserved slot
        // wins, then a free unreserved slot, then any free slot, and last a side chosen by
        // getUpdateBustupPosition. New choices are recorded.
        if (make && retPos == -1) {
            // 出力できない時は文本窗口画像位置を進める
            if (usePos != -1) {
                if (charBusupPosion[chrNum] != -1) {
                    retPos = charBusupPosion[chrNum];
                } else {
                    retPos = usePos;

                    setUpdateBustupPosition(app, chrNum, retPos);
                }
            } else if (notUsePos != -1) {
                retPos = notUsePos;

                setUpdateBustupPosition(app, chrNum, retPos);
            } else {
                retPos = getUpdateBustupPosition(app, chrNum);
            }
        }
        return (retPos);
    }

    // 文本窗口画像位置变更
    private void changeBustupPosition(GameLib app, string str, int idx, ref int pos, ref int chr) {
        // str[idx] is the command and the next two characters are the character number. int.Parse
        // throws if they are not digits or if the string is too short.
        int[] ofsPosTbl = { 0, 4, 7 };
        int nextPos;
        char cmd;

        cmd = str[idx];
        chr = int.Parse(str.Substring(idx + 1, 2));

        pos = -1;
        if (cmd >= '0' && cmd <= '9') {
            pos = cmd - '0';

            // Command '3' with character 00 resets all portrait state, but only once some side has
            // been used. pos stays 3 on return.
            if (pos == 3 && chr == 0 && updateBustupPosion != -1) {
                // 文本窗口画像位置出力状態リセット
                clearUpdateBustupPosition();
                return;
            }
        } else if (cmd == 'w') {

            // 文本窗口 生成中を考慮して
            // 文本窗口画像位置は変更しない

            pos = getBustupPosition(app, chr, false);
            // The 'w' command looks up the slot without claiming one and drops the character's
            // reservation. When the character is already drawn there, chr is zeroed so nothing is
            // redrawn.
            if (pos != -1) {
                clearCharBustupPosition(chr);
                if (app.bupImg[pos] == chr) {
                    chr = 0;
                    return;
                }
            }
        } else {
            // The offset is (cmd - 'x') % 3: 'x' gives 0, 'y' 1 and 'z' 2, so 'y' on slot 2 gives
            // pos 3. Characters below 'x' give negative offsets, since C# keeps the sign: 'a'
            // gives -2.
            nextPos = (cmd - 'x') % ofsPosTbl.Length;

            pos = getBustupPosition(app, chr, true);
            pos = pos + nextPos;
        }
    }
    #endregion

    #region // 项目窗口图片切换

    // 道具画面的 文本窗口图片的变化

    private void initTbxPicChange(GameLib app) {
        clearTbxPicChange();
    }

    private void clearTbxPicChange() {
        // All KEY_DIR_18 entries are zeroed and the count is cleared, so stale items never show
        // after a reset.
        for (int loop = 0; loop < gameSystem.KEY_DIR_18; loop++) {
            itemNumTbxTbl[loop] = 0;
        }

        itemNumTbxTblMax = 0;
    }

    // 文本窗口项目数据取得
    private void makeItemNumTbxTbl(GameLib app) {
        // Scanning starts at the low 16 bits of scr_hensu[266]. Each 0xFF marker is checked for a
        // following KEY_DIR_SC_DN byte; when found, the item after the next 0xEC is read. The scan
        // ends at the 0xFE terminator.
        int scrIdx, itemNum;
        int tblIdx = 0;

        scrIdx = app.scr_hensu[266] & 0xFFFF;
        while (true) {
            scrIdx = getIdxScrCode(app, scrIdx, 0xFF);
            if (scrIdx == -1) {
                break;
            }

            if (get_byte_code(app, scrIdx) == gameSystem.KEY_DIR_SC_DN) {
                scrIdx = getIdxScrCode(app, scrIdx, 0xEC);
                if (scrIdx == -1) {
                    break;
                }

                // Items past KEY_DIR_18 are skipped, but scanning goes on to the terminator.
                if (tblIdx < gameSystem.KEY_DIR_18) {
                    itemNum = getItemNumScrData(app, scrIdx);
                    itemNumTbxTbl[tblIdx] = itemNum;
                    tblIdx++;
                    itemNumTbxTblMax = tblIdx;
                }
            }
        }
    }

    // 道具序号的分析
    private int getItemNumScrData(GameLib app, int scrIdx) {
        // Reads a pocket type byte and an index byte; a third byte is read and its value
        // discarded.
        int itemNum;
        int pocketType;
        int itemIdx;

        pocketType = get_byte_code(app, scrIdx);
        itemIdx = get_byte_code(app, scrIdx + 1);
        get_byte_code(app, scrIdx + 2);

        // Pockets 5, 6 and 10 map to fixed numbers regardless of index. Other pockets add the
        // index to their table base, so a base of 300 and index 4 give 304.
        if (pocketType == 5) {
            itemNum = 10000;
        } else if (pocketType == 6) {
            itemNum = 11000;
        } else if (pocketType == 10) {
            itemNum = 12000;
        } else {
            itemNum = item_base_tbl[pocketType] + itemIdx;
        }

        return (itemNum);
    }

    /// <summary>
    /// ItemTbxPicChangeTbl 类获取
    /// mode 0 : ふきだし
    ///      1 : 本体
    ///      2 : 使用しない
    /// </summary>
    private ItemTbxPicChangeTbl getClassItemTbxPicChangeTbl(GameLib app, int num, int mode = 0) {
        // Mode 0 shifts num by tboxIdx before indexing the extracted item table, mode 1 takes num
        // as the item number itself, and any other mode indexes the table directly. The first
        // matching entry wins; null means no entry matched.
        ItemTbxPicChangeTbl temp;
        ItemTbxPicChangeTbl ret = null;
        int i, getItemNum;

        if (mode == 0) {
            if (app.tboxIdx != -1) {
                num -= app.tboxIdx;
            }
            getItemNum = itemNumTbxTbl[num];
        } else if (mode == 1) {
            getItemNum = num;
        } else {
            getItemNum = itemNumTbxTbl[num];
        }

        for (i = 0; i < itemTbxPicChangeTbl.Length; i++) {
            Boolean isHit = false;
            temp = itemTbxPicChangeTbl[i];

            // An itemEd of 0 means an exact match on itemSt. Otherwise the range is half-open, so
            // itemSt 100 with itemEd 200 matches 100 through 199.
            if (temp.itemEd == 0) {
                if (getItemNum == temp.itemSt) {
                    isHit = true;
                }
            } else {
                if (getItemNum >= temp.itemSt && getItemNum < temp.itemEd) {
                    isHit = true;
                }
            }

            if (isHit) {
                ret = temp;
                break;
            }
        }

        return (ret);
    }

    private int getColIdxItemTbxPicChangeTbl(GameLib app, int itemNum, int mode = 0) {
        ItemTbxPicChangeTbl temp;
        int ret = -1;

        temp = getClassItemTbxPicChangeTbl(app, itemNum, mode);

        // -1 means no entry matched the item.
        if (temp != null) {
            ret = temp.colIdx;
        }

        return (ret);
    }
    
    private void initScrSub(GameLib app)
    {
        // Portrait slots, item table and message waits are reset together whenever a script
        // starts.
        initBustupPosition(app);
        initTbxPicChange(app);
        initMessageGameWait(app);
    }
    #endregion

    #region // 单位换算计算系统

    /// <summary>
    /// Any parse failure (null, non-numeric or out of range) yields 0, so callers cannot tell a
    /// failure from a real "0".
    /// </summary>
    private int int_Parse(string numStr)
    {
        int ret = 0;

        try
        {
            ret = int.Parse(numStr);
        }
        catch (Exception)
        {
        }
        return (ret);
    }

    /// <summary>
    /// Returns the index just past the first byte equal to code, or -1 if the 0xFE terminator comes
    /// first. Bytes 3, 0xFF at index 10 give 12 for code 0xFF.
    /// </summary>
    private int getIdxScrCode(GameLib app, int scrIdx, int code)
    {
        int get;

        while (true)
        {
            get = get_byte_code(app, scrIdx);
            scrIdx++;
            if (get == code)
            {
                break;
            }
            else if (get == 0xFE)
            {
                // 該当codeなし
                scrIdx = -1;
                break;
            }
        }
        return (scrIdx);
    }
    #endregion
    #region // 显示脚本检查部分

    private void initMessageGameWait(GameLib app)
    {
        // Only missing entries are created, so existing objects are reused. Two slots are filled,
        // which caps queued conditions at two between resets.
        for (int loop = 0; loop < 2; loop++)
        {
            if (messageGameWaitPara[loop] == null)
            {
                messageGameWaitPara[loop] = new MessageGameWaitPara("", 0, 0);
            }
        }

        messageGameWaitParaCnt = 0;
        actMessageGameWait = false;
        isHideWindowMessageGameWait = false;
    }

    // 脚本状态确认参数的设置
    private void setParaMessageGameWait(GameLib app, string cmd, int dat)
    {
        int nowCnt;

        // Condition commands append an entry, with dat taken as the flag or variable number.
        if (cmd == "FON" || cmd == "FOF" || cmd == "FEQ" || cmd == "FDE" ||
            cmd == "FSE" || cmd == "HEQ" || cmd == "HNE" || cmd == "HDE" || cmd == "HSE")
        {
            nowCnt = messageGameWaitParaCnt;
            messageGameWaitPara[nowCnt].cmd = cmd;
            messageGameWaitPara[nowCnt].idx = dat;
            messageGameWaitParaCnt++;
        }
        else if (cmd == "WIN")
        {
            // WIN with 0 hides the window during the wait; any other value shows it.
            isHideWindowMessageGameWait = (dat == 0);
        }
        else
        {
            // Any other command sets the comparison value on the latest entry, so it must follow a
            // condition command; with none queued the index is -1.
            nowCnt = messageGameWaitParaCnt - 1;
            messageGameWaitPara[nowCnt].dat = dat;
        }
    }

    // 脚本计时器开始
    private void procMessageGameWait(GameLib app)
    {
        // Marks the wait as active and checks every condition without stopping early. If any one
        // fails, scr_hensu[437] is set to 1. With no conditions, or when all pass, it is left
        // untouched.
        int loop;
        string cmd;
        int idx, dat;
        bool result;
        actMessageGameWait = true;

        result = true;

        for (loop = 0; loop < messageGameWaitParaCnt; loop++)
        {
            cmd = messageGameWaitPara[loop].cmd;
            idx = messageGameWaitPara[loop].idx;
            dat = messageGameWaitPara[loop].dat;

            if (!checkScrFlgScrHensu(app, cmd, idx, dat))
            {
                result = false;
            }
        }

        if (!result)
        {
            app.scr_hensu[437] = 1;
        }
    }

    // 脚本取出计计时器处理
    private void exitMessageGameWait(GameLib app)
    {
        // Only an active wait is closed. Unless the window was hidden, bit 8 is ORed into cptDrw,
        // and the wait state is reset.
        if (actMessageGameWait)
        {
            if (!isHideWindowMessageGameWait)
            {
                app.cptDrw |= 8;
            }

            initMessageGameWait(app);
        }
    }

    private Boolean isHideMessageWindow(GameLib app)
    {
        // The hide flag counts only while a wait is active, so a stale WIN setting has no effect
        // outside one.
        Boolean ret = false;

        if (actMessageGameWait)
        {
            ret = isHideWindowMessageGameWait;
        }
        return (ret);
    }

    // 脚本状态确认 / 脚本flg的确认 / 脚本hensu的确认
    private Boolean checkScrFlgScrHensu(GameLib app, string cmd, int idx, int dat)
    {
        // FON and FOF test bit 0 of the flag value. FEQ/HEQ need equality and HNE inequality.
        // FDE/HDE need the value to be at least dat, and FSE/HSE at most dat; for example, HDE
        // passes with a variable of 5 and dat 3. Unknown commands pass.
        Boolean ret = true;

        if (cmd == "FON")
        {
            if (((flg_chk_data_get(app, idx, dat) & 1) == 0))
            {
                ret = false;
            }
        }
        else if (cmd == "FOF")
        {
            if (((flg_chk_data_get(app, idx, dat) & 1) != 0))
            {
                ret = false;
            }
        }
        else if (cmd == "FEQ")
        {
            if (flg_chk_data_get(app, idx, dat) != dat)
            {
                ret = false;
            }
        }
        else if (cmd == "FDE")
        {
            if (flg_chk_data_get(app, idx, dat) < dat)
            {
                ret = false;
            }
        }
        else if (cmd == "FSE")
        {
            if (flg_chk_data_get(app, idx, dat) > dat)
            {
                ret = false;
            }
        }
        else if (cmd == "HEQ")
        {
            if (hensu_chk_data_get(app, idx, dat) != dat)
            {
                ret = false;
            }
        }
        else if (cmd == "HNE")
        {
            if (hensu_chk_data_get(app, idx, dat) == dat)
            {
                ret = false;
            }
        }
        else if (cmd == "HDE")
        {
            if (hensu_chk_data_get(app, idx, dat) < dat)
            {
                ret = false;
            }
        }
        else if (cmd == "HSE")
        {
            if (hensu_chk_data_get(app, idx, dat) > dat)
            {
                ret = false;
            }
        }

        return (ret);
    }
    #endregion
    #region // 计时器使用

    // 计时器使用例
    private void setTimer(ref float tim, float sec)
    {
        // Negative durations are clamped to 0, so such a timer counts as finished at once.
        if (sec < 0)
        {
            sec = 0;
        }
        tim = sec;
    }

    // 计时器使用例
    private void countdownTimer(ref float tim)
    {
        // Subtracts the frame time on each call and stops at 0, so it must be called once per
        // frame for real seconds to elapse.
        if (tim > 0)
        {
            tim = tim - Time.deltaTime;
            if (tim < 0)
            {
                tim = 0;
            }
        }
    }

    // 计时器使用例
    private Boolean isCompletedCountdownTimer(ref float tim)
    {
        // Ticks and then tests, so calling it twice in one frame halves the wait.
        countdownTimer(ref tim);
        return (isCompletedTimer(ref tim));
    }

    // 计时器使用例
    private Boolean isCompletedTimer(ref float tim)
    {
        // Zero counts as finished, matching the clamp in countdownTimer.
        return (tim <= 0);
    }

    #endregion

    #region // 画像控制系统变更

    // 画像控制系统变更

    private void getPosision(ref Pos2Int[] pos, Pos2Int[] ptbl)
    {
        // Copies only as many elements as the shorter array holds; the rest of pos is left as it
        // was.
        for (int loop = 0; loop < pos.Length && loop < ptbl.Length; loop++)
        {
            pos[loop] = ptbl[loop];
        }
    }

    private void getRect(ref RectInt[] rect, RectInt[] rtbl)
    {
        // RectInt is a struct, so each element is copied by value up to the shorter length.
        for (int loop = 0; loop < rect.Length && loop < rtbl.Length; loop++)
        {
            rect[loop] = rtbl[loop];
        }
    }

    private void initImgCtrl()
    {
        // Running controllers are shut down with Exit before each slot gets a fresh ImgCtrl, so
        // every slot is non-null afterwards.
        for (int loop = 0; loop < imgCtrl.Length; loop++)
        {
            if (imgCtrl[loop] != null)
            {
                imgCtrl[loop].Exit();
            }
            imgCtrl[loop] = new ImgCtrl();
        }
    }

    /// <summary>
    /// Mode 1 finds only an active controller with this name. Mode 0 also remembers the first
    /// inactive slot, but an active slot with the same name, found anywhere, overrides it. -1 means
    /// none.
    /// </summary>
    private int getIdxImgCtrl(string name, int mode)
    {
        ImgCtrl temp;
        int idx = -1;

        for (int loop = 0; loop < imgCtrl.Length; loop++)
        {
            temp = imgCtrl[loop];
            if (mode == 0 && idx == -1 && !temp.act)
            {
                idx = loop;
            }
            else if (temp.act && temp.name.Equals(name))
            {
                idx = loop;
                break;
            }

        }
        return (idx);
    }

    private ImgCtrl getClassImgCtrl(string name)
    {
        ImgCtrl temp = null;
        int idx = getIdxImgCtrl(name, 1);

        if (idx != -1)
        {
            temp = imgCtrl[idx];
        }

        return (temp);
    }

    private void reqImgCtrl(string name, Pos2Int pos, Pos2Int sca = null, int alp = 100, int rgb = 0xFFFFFF, float time = 0, string easeType = "easeOutExpo")
    {
        // A repeated request for the same name reuses that slot and restarts it. When every slot
        // is busy with other names, the request is silently dropped.
        int idx = getIdxImgCtrl(name, 0);
        if (idx != -1)
        {
            imgCtrl[idx].Req(name, pos, sca, alp, rgb, time, easeType);
        }
    }

    private void offImgCtrl(string name)
    {
        int idx = getIdxImgCtrl(name, 1);
        if (idx != -1)
        {
            // Exit runs before the slot is replaced, so the finished controller releases what it
            // holds first.
            imgCtrl[idx].Exit();
            imgCtrl[idx] = new ImgCtrl();
        }
    }

    private void execImgCtrl()
    {
        // Advances every active controller; meant to run once per frame.
        for (int loop = 0; loop < imgCtrl.Length; loop++)
        {
            if (imgCtrl[loop].act)
            {
                calcImgCtrl(loop);
            }
        }
    }

    private void calcImgCtrl(string name)
    {
        int idx = getIdxImgCtrl(name, 1);
        if (idx != -1)
        {
            calcImgCtrl(idx);
        }
    }

    private void calcImgCtrl(int idx)
    {
        ImgCtrl temp = imgCtrl[idx];

        if (temp.act)
        {
            temp.MoveCalc();
        }
    }
    #endregion

    #region // 布局描画

    private int getRGBColorCalc(int col, int rgb)
    {
        // Each channel is scaled by rgb as a percent and the alpha byte is forced to FF: 0x804020
        // at 50 gives 0xFF402010.
        int colR = (int)(((col >> 16) & 0x000000FF) * rgb) / 100;
        int colG = (int)(((col >> 8) & 0x000000FF) * rgb) / 100;
        int colB = (int)(((col >> 0) & 0x000000FF) * rgb) / 100;

        return (unchecked((int)0xFF000000) | (colR & 0x000000FF) << 16 | (colG & 0x000000FF) << 8 | (colB & 0x000000FF));
    }

    /// <summary>
    /// Item type 1 sets the base frame for the items after it, 2 draws a pattern, 3 a string and 4
    /// a window; other types are skipped. The press offsets j and k, and a changed sca, carry over
    /// to every later item.
    /// </summary>
    private void drawLayoutItem(GameLib app, LayoutItem[] layout, bool act = true, int sca = 100, int alp = 100, int rgb = 100, int col = 0xFFFFFF, int cols = 0, int dtype = 0, bool active_flg = false, bool dkey_flg = false)
    {
        int i, j, k;
        LayoutItem temp;
        LayoutItem layoutRatio = new LayoutItem();
        RectInt lastRect = new RectInt(0, 0, 0, 0);
        j = k = 0;

        for (i = 0; i < layout.Length; i++)
        {
            temp = layout[i];
            switch (temp.type)
            {
                case 1:
                    layoutRatio = temp;
                    continue;
                case 2:
                    if (dkey_flg)
                    {
                        int preSca = sca;
                        // With dkey_flg, the tap scale may change, and the zoom offsets from
                        // set_ptn_zoom_ofs become the draw offset.
                        sca = get_tap_icon_scale(app, preSca, temp.key);

                        if (sca != preSca)
                        {
                            set_ptn_zoom_ofs(app, temp.key, preSca, sca);
                            j = app.zoom_ofs[0];
                            k = app.zoom_ofs[1];
                        }

                        // A key held down but not newly pressed this frame shifts the item 3
                        // pixels right and down, giving a pressed look.
                        if (temp.key != 0 && ((app.joyTrg & (1L << temp.key)) == 0) &&
                            ((app.joy & (1L << temp.key)) != 0))
                        {
                            j = 3;
                            k = 3;
                        }
                    }
                    drawLayoutPtn(app, temp, layoutRatio, ref lastRect, act, sca, alp, rgb, j, k);
                    continue;
                case 3:
                    // Each text item scales afresh the given colour, or its own in place of the
                    // default 0xFFFFFF (or -1). A cols of 0 stays 0, so drawLayoutStr falls back to
                    // the item's own shadow.
                    int itemCol = getRGBColorCalc((col == 0xFFFFFF || col == -1) ? temp.col : col, rgb);
                    int itemCols = (cols == 0) ? cols : getRGBColorCalc(cols, rgb);

                    drawLayoutStr(app, temp, layoutRatio, ref lastRect, sca, itemCol, itemCols, dtype, j);
                    continue;
                case 4:
                    break;
                default:
                    continue;
            }
            if (temp.key != 0 && ((app.joyTrg & (1L << temp.key)) == 0) &&
                ((app.joy & (1L << temp.key)) != 0))
            {
                j = 3;
                k = 3;
            }
            // The shadow is drawn first and the window over it, both moved by the press offset.
            // The active window gets bit 0x100000 in its pattern, and its colour is scaled by rgb
            // percent.
            draw_win_kage(app, (layoutRatio.x + temp.x + j), (layoutRatio.y + temp.y + k), temp.scax, temp.scay, temp.ptn, 100);
            window_draw(app, (layoutRatio.x + temp.x + j), (layoutRatio.y + temp.y + k), temp.scax, temp.scay, active_flg ? (temp.ptn | 0x100000) : temp.ptn, 2, (temp.rgb * rgb / 100), 100);

            if (temp.key != 0)
            {
                if (act)
                {
                    // The touch area is registered at the unshifted position, so pressing does not
                    // move the hit box.
                    sys_key_req(temp.key, (layoutRatio.x + temp.x), (layoutRatio.y + temp.y), temp.scax, temp.scay, 1, 2);
                }
            }
        }
    }

    private void drawLayoutPtn(GameLib app, LayoutItem li, LayoutItem lir, ref RectInt rect, bool act = true, int sca = 100, int alp = 100, int rgb = 100, int ofsx = 0, int ofsy = 0)
    {
        int x, y, wd, hg, rwd, rhg, ralp, rrgb;
        int scaOfsX = 0, scaOfsY = 0;

        // While the item's key is held, the scale becomes KEY_ALL_WORK_IDX, and the half-size loss
        // re-centres the image: width 100 at scale 90 shifts it by 5.
        if (li.key != 0 && (app.joy & key_idx_flg_tbl[li.key]) != 0)
        {
            sca = gameSystem.KEY_ALL_WORK_IDX;

            int width = get_ptn_width(app, li.ptn);
            int height = get_ptn_height(app, li.ptn);

            scaOfsX = (width - ((width * sca) / 100)) / 2;
            scaOfsY = (height - ((height * sca) / 100)) / 2;
        }

        // Size is the product of three percentages: base 100, item 50 and sca 100 give 50, or half
        // size.
        rwd = (lir.scax * li.scax * sca) / (100 * 100);
        rhg = (lir.scay * li.scay * sca) / (100 * 100);
        wd = (get_ptn_width(app, li.ptn) * rwd) / 100;
        hg = (get_ptn_height(app, li.ptn) * rhg) / 100;

        // -99999 centres on the rectangle of the last keyed item, or on the base point when there
        // is none. Other offsets scale with the item size.
        if (li.x == -99999)
        {
            if (rect.width > 0)
            {
                x = rect.x + ((rect.width - wd) / 2);
            }
            else
            {
                x = lir.x - (wd / 2);
            }
        }
        else
        {
            x = lir.x + (li.x * rwd) / 100;
        }

        if (li.y == -99999)
        {
            if (rect.height > 0)
            {
                y = rect.y + ((rect.height - hg) / 2);
            }
            else
            {
                y = lir.y - (hg / 2);
            }
        }
        else
        {
            y = lir.y + (li.y * rhg) / 100;
        }

        // Alpha and colour also multiply as percentages of base, item and caller.
        ralp = (lir.alp * li.alp * alp) / (100 * 100);
        rrgb = (lir.rgb * li.rgb * rgb) / (100 * 100);

        x += scaOfsX;
        y += scaOfsY;

        draw_ptn_sub2(app, li.ptn, x + ofsx, y + ofsy, rwd, rhg, 0, ralp, rrgb, 0, 0, 0, 0, 0, 0);
        // Only keyed items update the rectangle that later centred items use.
        if (li.key != 0)
        {
            rect = new RectInt(x, y, wd, hg);
            if (act)
            {
                sys_key_req(li.key, x, y, wd, hg, 1, 2);
            }
        }
    }

    private void drawLayoutStr(GameLib app, LayoutItem li, LayoutItem lir, ref RectInt rect, int sca = 100, int col = 0xFFFFFF, int cols = 0, int dtype = 0, int ofs = 0)
    {
        int x, y, wd, hg, size, nowWidth, nowHeight, nowFontSize;
        nowFontSize = font_size;

        // The font size follows the base width and the scale, and the previous size is restored at
        // the end, so the caller's font is untouched.
        wd = (lir.scax * sca) / 100;
        hg = (lir.scay * sca) / 100;
        size = (li.fsize * wd) / 100;

        setFont(0, size);

        if (li.x == -99999)
        {
            // The centre x is the previous rectangle's midpoint. The vertical centre uses
            // font_size as it stands after setFont.
            nowWidth = rect.x + (int)((float)rect.width / 2);
            x = nowWidth;
        }
        else
        {
            x = lir.x + (li.x * wd) / 100;
        }

        if (li.y == -99999)
        {
            nowHeight = (int)((float)(rect.height - font_size)/ 2);
            y = rect.y + nowHeight;
        }
        else
        {
            y = lir.y + (li.y * hg) / 100;
        }

        // 0xFFFFFF or -1 picks the item's own colour, a shadow of 0 the item's shadow, and dtype 0
        // the item's type.
        col = (col == 0xFFFFFF || col == -1) ? li.col : col;
        __setColor(app, col);

        cols = (cols == 0) ? li.cols : cols;
        setShadowColor(app, cols);

        dtype = (dtype == 0) ? li.dtype : dtype;

        // The same ofs moves the text both right and down.
        drawString_sub(app, li.str, x + ofs, y + ofs, dtype);

        setFont(0, nowFontSize);
    }

    private void drawLayoutWin(GameLib app, LayoutItem li, LayoutItem lir, ref RectInt rect, bool act = true, int sca = 100, int alp = 100, int rgb = 100, int sel = 0)
    {
        int x, y, wd, hg, ralp, rrgb;
        int ofsx = 0, ofsy = 0;

        // Window size uses the same percentage product as patterns, but offsets are added
        // unscaled.
        wd = (lir.scax * li.scax * sca) / (100 * 100);
        hg = (lir.scay * li.scay * sca) / (100 * 100);

        if (li.x == -99999)
        {
            if (rect.width > 0)
            {
                x = rect.x + ((rect.width - wd) / 2);
            }
            else
            {
                x = lir.x - (wd / 2);
            }
        }
        else
        {
            x = lir.x + li.x;
        }

        if (li.y == -99999)
        {
            if (rect.height > 0)
            {
                y = rect.y + ((rect.height - hg) / 2);
            }
            else
            {
                y = lir.y - (hg / 2);
            }
        }
        else
        {
            y = lir.y + li.y;
        }

        ralp = (lir.alp * li.alp * alp) / (100 * 100);
        rrgb = (lir.rgb * li.rgb * rgb) / (100 * 100);

        x += ofsx;
        y += ofsy;

        int uiCol = li.col;
        int sca2 = li.ptn;

        // A selected window takes the highlight bit, the alternate colour and full brightness. If
        // it is also inactive, the highlight is dropped and brightness halves to 50.
        if (sel != 0)
        {
            sca2 |= 0x100000;
            uiCol = li.cols;
            rrgb = 100;

            if (!act)
            {
                sca2 &= (~0x100000);
                rrgb = 50;
            }
        }

        window_draw(app, x, y, wd, hg, sca2, uiCol, rrgb, 100);
        if (li.key != 0)
        {
            rect = new RectInt(x, y, wd, hg);
            if (act)
            {
                sys_key_req(li.key, x, y, wd, hg, 1, 2);
            }
        }
    }

    /// <summary>
    /// Returns the first nonzero key found on a pattern or window item, or 0 when none has one.
    /// </summary>
    private int getKeyLayoutItem(LayoutItem[] layout)
    {
        int i, key = 0;

        for (i = 0; i < layout.Length; i++)
        {
            LayoutItem li = layout[i];

            int type = li.type;
            if (type == 2 || type == 4)
            {

                key = li.key;
            }

            if (key != 0)
            {
                break;
            }
        }

        return (key);
    }

    private bool isKeyOnLayoutItem(long keyOn, LayoutItem[] layout)
    {
        bool ret = false;
        int keyIdx = getKeyLayoutItem(layout);

        // Tests bit keyIdx of the key mask, so key 5 checks 0x20.
        if (keyIdx > 0)
        {
            if ((keyOn & ((long)1 << keyIdx)) != 0)
            {
                ret = true;
            }
        }

        return (ret);
    }
    #endregion
    
    #region // 装置按键的输出模式变更可能

    private void initLockJoy()
    {
        isJoyLock = false;
        memJoy = memJoyTrg = memJoyCnt = 0;
    }

    private void checkLockJoy(GameLib app, bool isLock)
    {
        // Locking saves the input state and zeroes it. A second lock while locked would save the
        // zeros. Passing false only clears the flag, so saved input is not restored.
        isJoyLock = isLock;
        if (isLock)
        {
            //memJoy, memJoyTrg, memJoyCntに値を保持させて0にする
            memJoy = app.joy;
            memJoyTrg = app.joyTrg;
            memJoyCnt = app.joyCnt;
            app.joy = 0;
            app.joyTrg = 0;
            app.joyCnt = 0;
        }
    }

    private void returnLockJoy(GameLib app)
    {
        // Input is restored only while the lock flag is still set.
        if (isJoyLock)
        {
            isJoyLock = false;
            app.joy = memJoy;
            app.joyTrg = memJoyTrg;
            app.joyCnt = memJoyCnt;
        }
    }
    #endregion

    #region // 最大文字的长度获得

    private int getStringsWidth(string[] str)
    {
        // The widest line wins; an empty array gives 0.
        int ret = 0;
        int temp;
        for (int loop = 0; loop < str.Length; loop++)
        {
            temp = get_str_width(str[loop]);
            if (ret < temp)
            {
                ret = temp;
            }
        }

        return (ret);
    }
    #endregion

    #region // 版本获取
    // バージョン取得

    private void version_data_init()
    {
        // Each slot gets a new object, so version_data_clear and get_VersionData need this to have
        // run first.
        for (int loop = 0; loop < ver_data.Length; loop++)
        {
            ver_data[loop] = new VersionData();
        }
    }

    private void version_data_clear()
    {
        for (int loop = 0; loop < ver_data.Length; loop++)
        {
            ver_data[loop].clear();
        }
    }

    public VersionData get_VersionData(string label)
    {
        // The first slot whose label matches is returned; null when none does.
        for (int loop = 0; loop < ver_data.Length; loop++)
        {
            if (label == ver_data[loop].label)
            {
                return ver_data[loop];
            }
        }
        return (null);
    }
    #endregion

    #region // 商店连接初始化

    public void CConsumerBridgeInit()
    {
        // The commerce object is rebuilt from japan on each call.
        ConsumerCommerce = new CSteamCommerce(japan);
    }

    #endregion

    #region // 数学计算

    public int fix_div(int x, int y)
    {
        // The product is taken in 64 bits before dividing, so it cannot overflow; the result is
        // truncated. A y of 0 throws DivideByZeroException.
        return ((int)((long)x * BFIXED / y));
    }


    public int fix_mul(int x, int y)
    {
        // 64-bit product scaled back down by BFIXED and truncated to int.
        long ans = (long)((long)x * (long)y) / BFIXED;
        return (int)ans;
    }

    /// <summary>
    /// Arctangent of a fixed-point value, with fix1 standing for 1.0. For |x| &gt; 1 it uses ±π/2
    /// minus atan(1/x), which keeps the series argument within ±1.
    /// </summary>
    public int _atan(int x)
    {
        int n, tbl, esum;
        int fixpi3 = 12867;                 //3.14159 * 4096;
        int fix1 = 1 << KEY_DIR_SC_UP;                       //4096

        if (x > fix1) { tbl = 1; x = fix_div(fix1, x); }
        else if (x < -fix1) { tbl = -1; x = fix_div(fix1, x); }
        else tbl = 0;

        esum = 0;
        // A truncated continued fraction built from the innermost term out: esum = n²x² / (2n+1 +
        // esum) for n = 3, 2, 1. For x = 1.0 this gives about 0.275, so the result is 1/1.275 ≈
        // 0.784, close to π/4.
        for (n = 3; n >= 1; n--)
        {

            int temp1 = fix_mul(n * (1 << KEY_DIR_SC_UP), n * (1 << KEY_DIR_SC_UP));
            int temp2 = fix_mul(temp1, x);
            int temp3 = fix_mul(temp2, x);

            int cnt1 = fix_mul((2 << KEY_DIR_SC_UP), n * (1 << KEY_DIR_SC_UP)) + fix1 + esum;

            esum = fix_div(temp3, cnt1);
        }

        // The constant term is half of fixpi3 when BFIXED equals fix1.
        if (tbl > 0) return fix_div(fixpi3, (2 << KEY_DIR_SC_UP)) - fix_div(x, fix1 + esum);
        else if (tbl < 0) return -fix_div(fixpi3, (2 << KEY_DIR_SC_UP)) - fix_div(x, fix1 + esum);
        else return fix_div(x, fix1 + esum);
    }

    public int _atan2(int y, int x)
    {
        int ans = 0;
        int fixpi3 = 12867;         //3.14159 * 4096
        // The axes are handled before dividing, so x = 0 never reaches fix_div. The origin gives
        // 0, straight up π/2, straight down -π/2, and left π.
        if (x == 0 && y == 0) ans = 0;
        else if (x == 0)
        {
            if (y > 0) ans = fixpi3 / 2;
            else ans = -fixpi3 / 2;
        }
        else if (y == 0 && x < 0) ans = fixpi3;
        else
        {
            // The ratio's atan is moved into the right quadrant. With x < 0 and y > 0 it adds π;
            // with both negative it gives atan(y/x) − π. The result spans −π to π in fixpi3 units.
            int temp1 = fix_div(y, x);
            if (y > 0 && x > 0) ans = _atan(temp1);
            else if (y > 0 && x < 0) ans = _atan(temp1) + fixpi3;
            else if (y < 0 && x < 0) ans = -(_atan(-temp1) + fixpi3);
            else ans = -_atan(-temp1);
        }
        return ans;
    }

    public int search_deg4096(int x1, int y1, int x2, int y2)
    {
        int deg, ans;
        int calcWidth = 100;
        // Each step is search_fixpi·100/128/KEY_DIR_2, in units already scaled by 100 for
        // rounding.
        int calcWidthHalf = (int)(search_fixpi * calcWidth / 128 / KEY_DIR_2);

        deg = _atan2((y2 - y1) * 10, (x2 - x1) * 10); //-π〜π

        // Negative angles are lifted by two search_fixpi, which lands in 0..2π when search_fixpi
        // holds π in _atan2's units.
        if (deg < 0) deg = search_fixpi * 2 + deg;    //0〜2π
        // Adding half a step before dividing rounds to the nearest step, and results of 4096 or
        // more are clamped to 4095.
        ans = (int)((int)((deg * calcWidth) + calcWidthHalf / 2) / (calcWidthHalf));
        if (ans >= 4096) ans = 4095;
        return ans;

    }

    public int get_distance(int x1, int y1, int x2, int y2) //２点間の距離を求める
    {
        // The squared sum is an int, so it holds only while it stays below int.MaxValue; for
        // example, a single-axis gap up to about 46340.
        int ctmp = (x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2);     //２点間の距離の二乗

        return (get_sqrt(ctmp));
    }

    public int get_sqrt(long r)  //整数型で平方根をとる(バビロニア式)
    {
        long old;
        // Inputs of 1 or less are returned unchanged. Otherwise the estimate is halved toward
        // num/r until a step no longer shrinks it: 16 goes 8, 4, 3, 4 and returns 4, and 10 goes
        // 5, 3, 3 and returns 3.
        long num = r - 1;
        if (num > 0)
        {
            do
            {
                old = r;		//r:旧rを記憶
                r = (num / r + r) / 2;  //r:新rを更新
            }
            while (old > r);
        }
        return (int)r;
    }
    #endregion

    /////////////////////////// 战斗处理

    #region // 战斗单位配置坐标补正使用例
    private void btl_chr_work_init()
    {
        int cnt;

        // Clears the first KEY_DIR_SC_UP characters' position and coordinate slots, and the effect
        // centre.
        for (cnt = 0; cnt < gameSystem.KEY_DIR_SC_UP; cnt++)
        {
            gameLibWork.btl_chr_pos[cnt] = 0; // キャラマスタの位置

            gameLibWork.btl_chr_down_x[cnt] = 0; // 足元座標ｘ
            gameLibWork.btl_chr_down_y[cnt] = 0; // 足元座標ｙ
            gameLibWork.btl_chr_cen_x[cnt] = 0; // 中心座標ｘ
            gameLibWork.btl_chr_cen_y[cnt] = 0; // 中心座標ｙ
        }

        gameLibWork.btl_elm_cen_x = 0; // effectの中心座標ｘ
        gameLibWork.btl_elm_cen_y = 0; // effectの中心座標ｙ

        return;
    }

    // 戦闘単位的配置補正
    // x : ゲームからもらった座標  //戦闘単位x座標
    private int pos_x_get(int idx, int x)
    {
        // Only player-side units in position 2 are shifted, by KEY_DIR_29; everything else passes
        // through unchanged.
        if (idx < gameLibWork.btl_ply_max)
        {
            if (gameLibWork.btl_chr_pos[idx] == 2)
            {
                x += gameSystem.KEY_DIR_29; // キャラ位置調整
            }
        }

        return x;
    }

    // y : ゲームからもらった座標 //戦闘単位y座標
    private int pos_y_get(int idx, int y)
    {
        // No y adjustment is applied; the coordinate is returned as given.
        return y; // キャラ位置調整
    }
    #endregion

    #region // 希望视角

    // 希望视角

    // ofs_x  : 标准画面后的场景应该移动的量
    // spd : 以指定的速度样本，进行相机的反射
    private void camera_ofs_set(int ofs_x, int spd)
    {
        // A zero speed is stored as 1, so the stored speed is never 0.
        shared_data.btl_scr_ofs_x_sub = ofs_x;
        shared_data.btl_scr_ofs_spd = spd;

        if (shared_data.btl_scr_ofs_spd == 0)
        {
            shared_data.btl_scr_ofs_spd = 1;
        }
    }
    #endregion

    #region // 效果请求

    // 以下特效缓冲区No效果编号的初始化 / 特效的缓冲区序号的初始化
    private void efe_init(int buff_no)
    {
        // An effect number of -1 marks the slot empty; size returns to 1.0 and the file number to
        // -1.
        shared_data.efe_buff_data_efe_no[buff_no] = -1;
        shared_data.efe_buff_data_x[buff_no] = 0;
        shared_data.efe_buff_data_y[buff_no] = 0;
        shared_data.efe_buff_data_z[buff_no] = 0;
        efe_buff_data_mode[buff_no] = 0;
        efe_buff_data_act_mode[buff_no] = 0;
        efe_buff_data_mo_flg[buff_no] = 1;          /* mo_flgは初期値1でスタート */
        efe_buff_data_efe_file_no[buff_no] = -1;
        efe_buff_data_size[buff_no] = 1.0f;
    }

    // 效果全部初期化
    private void efe_all_reset(int bmp_st, int cut_st)
    {
        int cnt;

        // Resets all 200 buffer slots, then the request count and start index.
        for (cnt = 0; cnt < 200; cnt++)
        {
            efe_init(cnt);
        }

        shared_data.effect_req_cnt = 0;
        shared_data.efe_req_idx_start = 0;
    }

    /* 效果の生存件数のカウンターを復帰 */
    private void effect_req_cnt_reset()
    {
        // Resets only the request count; buffer contents are kept.
        shared_data.effect_req_cnt = 0;
    }
    #endregion

}
